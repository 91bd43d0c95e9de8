/*
 * Defines two groups of string keys, one for inventory categories and one for individual data
 * fields. Every member is a public static field rather than const or readonly, so an assignment
 * anywhere in the process changes the key for every reader. Most values are identical to their
 * field names, with the exceptions noted below, and some texts repeat across groups.
 */
using System;

namespace MelsaVex.Helper.Constant
{
    /// <summary>
    /// Inventory category keys. MSBackup has the same text as DataFieldConstant.MSBackup, so a
    /// string comparison cannot tell the two uses apart.
    /// </summary>
    public class InventoryTypeConstant
    {
        public static string VPRO = "VPRO";
        public static string BasicInfo = "BasicInfo";
        public static string SWAsset = "SWAsset";
        public static string HWAsset = "HWAsset";
        public static string HDUsage = "HDUsage";
        public static string SecurityCenter = "SecurityCenter";
        public static string SystemRestore = "SystemRestore";
        public static string MicrosoftVolumeEncryption = "MicrosoftVolumeEncryption";
        public static string AMTHardwareAsset = "AMTHardwareAsset";
        public static string FakeAMTHardwareAsset = "FakeAMTHardwareAsset";
        public static string AMTEventLog = "AMTEventLog";
        public static string AMTGeneralInfo = "AMTGeneralInfo";
        public static string AMTWatchDogAgent = "AMTWatchDogAgent";
        public static string AMT3PDS = "AMT3PDS";
        public static string AMTSystem = "AMTSystem";
        public static string MSBackup = "MSBackup";
    }

    /// <summary>
    /// Keys for single data values. PercentFreeSpace, Firewall, AntiSpyware and AntiVirus share
    /// their text with entries of ComplianceRuleSubkey in RegistrySettingCatalog.cs.
    /// </summary>
    public class DataFieldConstant
    {
        public static string HDEncryption = "HDEncryption";
        public static string Backup = "Backup";
        public static string USBBlocking = "USBBlocking";
        public static string PowerUsage = "PowerUsage";
        public static string SecurityAppMonitor = "SecurityAppMonitor";
        /// <summary>
        /// Differs only in letter case from InventoryTypeConstant.AMTGeneralInfo; an ordinal
        /// comparison treats the two as different keys.
        /// </summary>
        public static string AmtGeneralInfo = "AmtGeneralInfo";
        public static string Version = "Version";
        public static string OS_Manufacturer = "OS_Manufacturer";
        public static string OS_Name = "OS_Name";
        public static string OS_Caption = "OS_Caption";
        public static string OS_ServicePackMajorVersion = "OS_ServicePackMajorVersion";
        public static string OS_ServicePackMinorVersion = "OS_ServicePackMinorVersion";
        public static string ITD_Provisioned = "ITD_Provisioned";
        public static string SystemVendor = "SystemVendor";
        public static string SystemName = "SystemName";
        public static string ProcessorManufacturer = "ProcessorManufacturer";
        public static string ProcessorName = "ProcessorName";
        public static string IsAmtSupport = "IsAmtSupport";
        public static string PercentFreeSpace = "PercentFreeSpace";
        public static string FreeMegabytes = "FreeMegabytes";
        public static string Details = "Details";
        public static string Firewall = "Firewall";
        public static string AutomaticUpdating = "AutomaticUpdating";
        public static string AntiSpyware = "AntiSpyware";
        public static string AntiVirus = "AntiVirus";
        public static string SecurityCenterinDomainDisabled = "SecurityCenterinDomainDisabled";
        public static string MachineID = "MachineID";
        public static string HostName = "HostName";
        public static string MacAddress = "MacAddress";
        public static string OS = "OS";
        public static string Battery = "Battery";
        public static string SPMajorVersion = "SPMajorVersion";
        public static string SPMinorVersion = "SPMinorVersion";
        public static string MACIPList = "MACIPList";
        public static string ChassisTypes = "ChassisTypes";
        public static string PT_COMPUTER_SYSTEM_UUID = "PT_COMPUTER_SYSTEM_UUID";
        public static string PT_COMPUTER_SYSTEM_Manufacture = "PT_COMPUTER_SYSTEM_Manufacture";
        public static string PT_COMPUTER_SYSTEM_Product = "PT_COMPUTER_SYSTEM_Product";
        public static string PT_PROCESSOR_Manufacture = "PT_PROCESSOR_Manufacture";
        public static string PT_PROCESSOR_Version = "PT_PROCESSOR_Version";
        public static string PT_PROCESSOR_ID = "PT_PROCESSOR_ID";
        public static string PT_MEMORY_DEVICE_Size = "PT_MEMORY_DEVICE_Size";
        public static string PT_MEDIA_DEVICE_MaxMediaSize = "PT_MEDIA_DEVICE_MaxMediaSize";
        public static string PT_PORTABLE_BATTERY_Present = "PT_PORTABLE_BATTERY_Present";
        public static string PT_PORTABLE_BATTERY_Manufacturer = "PT_PORTABLE_BATTERY_Manufacturer";
        public static string PT_PORTABLE_BATTERY_DeviceName = "PT_PORTABLE_BATTERY_DeviceName";
        public static string PT_VPRO_VERIFICATION_TABLE_vPro = "PT_VPRO_VERIFICATION_TABLE_vPro";
        public static string PT_AMT_INFORMATION_TABLE_AMTEnabled = "PT_AMT_INFORMATION_TABLE_AMTEnabled";
        public static string PT_MEDIA_SERIALNUMBERS = "PT_MEDIA_SERIALNUMBERS";
        public static string AMT_SKU = "AMT_SKU";
        public static string AMT_WatchDog_Log = "AMT_WatchDog_Log";
        public static string AMT_System_Log = "AMT_System_Log";
        /// <summary>
        /// This value and the next four begin with IDT_ while their field names begin with ITD_, so
        /// text lookups must use the value as written here.
        /// </summary>
        public static string ITD_Service_Agent = "IDT_Service_Agent";
        public static string ITD_Firewall_Agent = "IDT_Firewall_Agent";
        public static string ITD_AntiVirus_Agent = "IDT_AntiVirus_Agent";
        public static string ITD_AntiSpyware_Agent = "IDT_AntiSpyware_Agent";
        public static string ITD_Advanced_Agent = "IDT_Advanced_Agent";
        public static string AMT_3PDS_DATA = "AMT_3PDS_DATA";
        public static string PowerState = "PowerState";
        public static string MSBackup = "MSBackup";
    }
}
