/*
 * Holds the identifier strings for power-on and backup messages, the watchdog GUID strings and the
 * PROSet AMT registry names and flags. It also holds the SKU numbers and three helpers that pack
 * AMT and LMS flags and an AMT error code into one capability integer. Some fields are built from
 * others, so their textual order matters.
 */
using System;

namespace MelsaVex.Helper.Constant
{
    public class PowerOnMessageInfoId
    {
        /// <summary>
        /// The tests expect daily summary message IDs made by appending a suffix to this value,
        /// such as PowerOnTimeSummaryPerDay_1H_2HM.
        /// </summary>
        public static string PowerOnTimeSummaryPerDay = "PowerOnTimeSummaryPerDay";
        public static string PowerOnPolicyEnabled = "PowerOnPolicyEnabled";
        public static string PowerOnPolicyDisabled = "PowerOnPolicyDisabled";
        public static string PowerOnPolicyChanged = "PowerOnPolicyChanged";
        public static string PowerOnPolicyChangedAndDisabled2Enabled = "PowerOnPolicyChangedAndDisabled2Enabled";
        public static string PowerOnPolicyChangedAndEnabled2Disabled = "PowerOnPolicyChangedAndEnabled2Disabled";
    }

    public class MsBackupInfoId
    {
        public static string Started = "MsBackupStarted";
        public static string Success = "MsBackupSuccess";
        public static string Canceled = "MsBackupCanceled";
        public static string Failed = "MsBackupFailed";
    }

    public class AgentPresence
    {
        public static string ItdServiceWatchdog = "6A1F3C20-5B7E-4D8A-9C31-2E4F6B8D0A11";
        public static string ItdFirewallWatchdog = "7B2E4D31-6C8F-4E9B-8D42-3F5A7C9E1B22";
        public static string ItdAntiVirusWatchdog = "8C3F5E42-7D9A-4FAC-9E53-4A6B8DAF2C33";
        public static string ItdAntiSpywareWatchdog = "9D4A6F53-8EAB-40BD-AF64-5B7C9EB03D44";
        public static string ItdAdvancedWatchdog = "AE5B7A64-9FBC-41CE-B075-6C8DAFC14E55";
    }

    public class ProsetInfo
    {
        public static string ProsetKey = RegistrySettingCatalog.IntelPROSetAMT;
        /// <summary>
        /// Static initializers run in textual order, so ProsetKey must stay above this line;
        /// otherwise it is still null here and the key becomes just \AMT.
        /// </summary>
        public static string AMTSyncKey = ProsetKey + @"\AMT";
        public static string AmtSync = "AmtSync";
        public static string AmtRejectList = "AmtRejectList";
        public static string AmtRejectListNumber = "AmtRejectListNumber";
        public static int UserEnable = 0x1;
        public static int UserBlocked = 0x2;
        /// <summary>
        /// Equals UserEnable (1) only because UserEnable is initialized first; declared above it,
        /// this would read the default 0.
        /// </summary>
        public static int UserAccpet = UserEnable;
    }

    public class WindowsSubKey
    {
        public static string SoftwarePublishing = @"Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing";
    }

    public class PlatformSKU
    {
        public static int BEST = (int)ITDSKU.BEST;
        public static int REST = (int)ITDSKU.REST;

        public static void SetAmtEnabled(ref int capability)
        {
            capability |= 0x100;
        }

        public static void SetLmsEnabled(ref int capability)
        {
            capability |= 0x200;
        }

        public static void SetAmtErrorCode(ref int capability, int code)
        {
            // Clears bits 16 to 23 and stores the low byte of code there, leaving the AMT and LMS
            // bits alone: capability 0x300 with code 2 gives 0x20300, and code 0x1FF is cut to
            // 0xFF.
            capability = (capability & ~0xFF0000) | ((code & 0xFF) << 16);
        }
    }
}
