/*
 * Gathers facts about the local machine and current user for the rest of the helper library:
 * assembly folder, logon name, hardware and composite identifiers, computer name, IP addresses,
 * platform support and capability flags, PROSet registry state and a severity mapping. The system
 * UUID, the composite identifier, the computer name and the platform SKU are kept in static fields
 * after they are first read, and the UUID and name lookups hold lockThis around their check and
 * fill. The composite identifier joins the system UUID with the serial number of the disk holding
 * the OS, and IsLocalStrongUUID and IsLocalUUID compare callers' strings against the cached values
 * case-insensitively.
 */
namespace MelsaVex.Helper.Utility
{
    using System;
    using System.Security.Principal;
    using System.Management;
    using System.IO;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Text;
    using MelsaVex.Helper.RegistryHelper;
    using MelsaVex.Helper.Logger;
    using MelsaVex.Helper.DataObject;
    using MelsaVex.Helper.Constant;
    using PlatformDetectionWrapper;

    public class SELSANIXUtility
    {
        // get the local system uuid.
        private static Guid SystemUUID = Guid.Empty;
        /// <summary>
        /// Empty means not yet built; once filled it is returned as is for the rest of the process.
        /// </summary>
        private static string SystemStrongUUID = String.Empty;
        /// <summary>
        /// 'LocalHost' is the not-yet-read marker for GetLocalComputerName and is what that method
        /// returns if its first WMI query fails.
        /// </summary>
        private static string computerName = "LocalHost";
        private static Object lockThis = new Object();
        /// <summary>
        /// 0 means the SKU has not been detected yet.
        /// </summary>
        private static int platformSku = 0;

        /// <summary>
        /// Return the current working directory.
        /// </summary>
        /// <returns>
        /// The directory. For example: 'c:\windows\system32'.
        /// </returns>
        public static string GetCurrentDirectory()
        {
            // Uses the executing assembly's file location, not the process working directory, so
            // the result is the folder holding this code's assembly wherever the process started.
            Assembly currentAssem = Assembly.GetExecutingAssembly();
            string sFullFilePath = currentAssem.Location;
            return Path.GetDirectoryName(sFullFilePath);
        }

        public static bool IsLaptop(string strchassistype, bool battery)
        {
            bool bIsLaptop = false;

            // Matches the parenthesised code inside the chassis text, so '(1)' does not match
            // within '(10)'. Codes 9, 10, 11 and 14 give true, codes 0, 1 and 2 defer to the
            // battery flag, and other text such as '(3)' gives false; a null string throws.
            if (strchassistype.Contains("(9)") ||
                strchassistype.Contains("(10)") ||
                strchassistype.Contains("(11)") ||
                strchassistype.Contains("(14)"))
            {
                bIsLaptop = true;
            }
            else if (strchassistype.Contains("(0)") ||
                     strchassistype.Contains("(1)") ||
                     strchassistype.Contains("(2)"))
            {
                bIsLaptop = battery;
            }
            else
            {
                bIsLaptop = false;
            }
            return bIsLaptop;
        }

        public static string GetCurrentLogonUserName()
        {
            string sUserName = String.Empty;

            // WindowsIdentity.Name property will include the domain name information, 
            // like this: DOMAIN\user, however, we only use the user name (user),
            //  so we need to extract the user name only.
            WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
            if (null != currentUser)
            {
                sUserName = currentUser.Name;
                // With Kerberos authentication the name comes back whole, domain part included;
                // otherwise text up to the first backslash is dropped, and a name ending in its
                // only backslash is kept whole.
                if (!String.IsNullOrEmpty(sUserName) &&
                    String.Compare(currentUser.AuthenticationType, "Kerberos", true) != 0)
                {
                    Int32 nIndex = sUserName.IndexOf('\\');
                    if (nIndex >= 0 && nIndex < (sUserName.Length - 1))
                    {
                        sUserName = sUserName.Substring((nIndex + 1));
                    }
                }
            }

            return sUserName;
        }

        public static string GetCurrentLogonUserNameInLower()
        {
            // Inherits the Kerberos rule, so the lower-cased name may still carry a domain prefix;
            // ToLower uses the current culture.
            return SELSANIXUtility.GetCurrentLogonUserName().ToLower();
        }

        public static string ByteStringToString(string str)
        {
            string sPassword = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(str))
                {
                    // Each pair of hex digits becomes one byte, with the two pairs of every
                    // four-digit group swapped: i=0 reads digits 2-3, i=1 reads 0-1 and i=2 reads
                    // 6-7, so 'AABBCCDD' gives bytes BB, AA, DD, CC; an odd last digit is ignored.
                    int ByteLen = str.Length / 2;
                    Byte[] bytPassword = new Byte[ByteLen];
                    for (int i = 0; i < ByteLen; i++)
                    {
                        bytPassword[i] = Byte.Parse(str.Substring((i % 2 == 0) ? (i + 1) * 2 : (i - 1) * 2, 2), System.Globalization.NumberStyles.HexNumber);
                    }
                    sPassword = System.Text.Encoding.ASCII.GetString(bytPassword);
                }
            }
            catch
            {
                // A bad hex pair throws, as does an odd byte count that makes the last even index
                // read past the end, and in either case the input comes back unchanged.
                sPassword = str;
            }
            return sPassword;

        }

        public static string GetLocalSystemStrongUUID()
        {
            try
            {
                // Built only while the cache is empty; an exception below leaves it empty, so the
                // next call starts over.
                if (SystemStrongUUID == String.Empty)
                {
                    string sGuid = GetLocalSystemUUID().ToString();
                    string sHardDriveString = String.Empty;
                    string sSerialNumber = String.Empty;

                    int iHardDriveNumber = 0;
                    ManagementObjectSearcher CsItems = new ManagementObjectSearcher("root\\CIMV2", "SELECT Name FROM Win32_OperatingSystem");
                    foreach (ManagementObject CsItem in CsItems.Get())
                    {
                        sHardDriveString = (string)CsItem["Name"];

                        if (String.IsNullOrEmpty(sHardDriveString))
                        {
                            break;
                        }
                        else
                        {
                            // The OS Name ends with the boot device path; for one ending
                            // '\Harddisk2\Partition1' the text between the 8 characters of
                            // 'Harddisk' and the last backslash is '2'. Only the first object is
                            // read, and unparsable text or an empty Name falls back to drive 0.
                            int StartPos = sHardDriveString.IndexOf("Harddisk") + 8;
                            int LastPos = sHardDriveString.LastIndexOf('\\');

                            if (int.TryParse(sHardDriveString.Substring(StartPos, LastPos - StartPos), out iHardDriveNumber))
                            {
                                break;
                            }
                            else
                            {
                                iHardDriveNumber = 0;
                                break;
                            }
                        }
                    }

                    string sOsVersion = string.Empty;
                    ManagementObjectSearcher VersionItems = new ManagementObjectSearcher("root\\CIMV2", "SELECT Version FROM Win32_OperatingSystem");
                    foreach (ManagementObject VersionItem in VersionItems.Get())
                    {
                        sOsVersion = (string)VersionItem["Version"] == null ? String.Empty : (string)VersionItem["Version"];
                        break;
                    }

                    // Backslashes are escaped once for C# and once for WQL, so the query matches a
                    // Tag of \\.\PHYSICALDRIVE followed by the drive number.
                    string harddiskquery = "SELECT SerialNumber FROM Win32_PhysicalMedia WHERE Tag='\\\\\\\\.\\\\PHYSICALDRIVE" + iHardDriveNumber + "'";
                    ManagementObjectSearcher MediaItems = new ManagementObjectSearcher("root\\CIMV2", harddiskquery);
                    foreach (ManagementObject MediaItem in MediaItems.Get())
                    {
                        // There is no break, so with several matches the last serial wins; a null
                        // SerialNumber throws into the catch and leaves the cache empty.
                        sSerialNumber = MediaItem["SerialNumber"].ToString().Trim();

                        // If Vista && ide Drive && ascii coded string
                        if (!string.IsNullOrEmpty(sOsVersion) && sOsVersion.Length > 3 &&
                            sOsVersion.Substring(0, 1) == "6" &&
                            sOsVersion.Substring(2, 1) == "0" &&
                            sSerialNumber.Length == 40)
                        {
                            sSerialNumber = ByteStringToString(sSerialNumber);
                        }
                        sSerialNumber = sSerialNumber.Trim();
                    }

                    // The result is the GUID text, a '$', the upper-cased serial and a closing
                    // ';'; IsValidStrongUUID finds the GUID part by the '$'.
                    SystemStrongUUID = sGuid + "$" + sSerialNumber.ToUpper() + ";";
                }
                return SystemStrongUUID;
            }
            catch (Exception ex)
            {
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "Utils.GetLocalSystemStrongUUID", "{0}", ex.Message);
                return SystemStrongUUID;
            }
        }

        /// <summary>
        /// This method will check the input string format is UUID or not.
        /// </summary>
        /// <param name="stronguuid">
        /// The UUID string.
        /// </param>
        /// <returns>
        /// Return true if the input UUID is in the right format.
        /// </returns>
        public static bool IsValidStrongUUID(string stronguuid)
        {
            try
            {
                // A GUID in its hyphenated 36-character form plus the '$' is already longer than
                // 36, so 36 characters or fewer fail at once; null throws and gives false.
                if (stronguuid.Length <= 36)
                {
                    return false;
                }
                // Without a '$', IndexOf gives -1 and Substring throws, returning false; the text
                // before '$' must parse as a GUID other than Guid.Empty, and the part after it is
                // not checked.
                string uuid = stronguuid.Substring(0, stronguuid.IndexOf('$'));
                Guid systemGuid = new Guid(uuid);
                return !systemGuid.Equals(Guid.Empty);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// check the input uuid whether it is mine one
        /// </summary>
        /// <param name="struuid">
        ///         uuid to be checked.
        /// </param>
        /// <returns>
        ///         true if it is mine one
        /// </returns>
        public static bool IsLocalStrongUUID(string struuid)
        {
            // Case-insensitive, so lower-case GUID digits or serial text still match the cached
            // value.
            return String.Compare(GetLocalSystemStrongUUID(), struuid, true) == 0;
        }

        /// <summary>
        /// Reads the local system UUID.
        /// </summary>
        public static Guid GetLocalSystemUUID()
        {
            lock (lockThis)
            {
                try
                {
                    // Only the first product is read; if the query yields nothing, or its UUID
                    // text does not parse, the field stays unset and the next call queries again.
                    if (SystemUUID == Guid.Empty)
                    {
                        ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT UUID FROM Win32_ComputerSystemProduct");
                        foreach (ManagementObject queryObj in searcher.Get())
                        {
                            string strTemp = queryObj["UUID"].ToString();
                            SystemUUID = new Guid(strTemp);
                            break;
                        }
                    }
                    return SystemUUID;
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "Utils.GetLocalSystemUUID", "{0}", ex.Message);
                    return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// This method will get the local computer's name.
        /// </summary>
        /// <returns>
        /// Return the local computer's name string.
        /// </returns>
        public static string GetLocalComputerName()
        {
            lock (lockThis)
            {
                try
                {
                    // If WMI itself reports 'LocalHost', the query repeats on every call, since
                    // that value doubles as the marker.
                    if (String.IsNullOrEmpty(computerName) ||
                        String.Compare(computerName, "LocalHost", true) == 0)
                    {
                        ManagementObjectSearcher CsItems = new ManagementObjectSearcher("root\\CIMV2", "SELECT Name FROM Win32_ComputerSystem");
                        foreach (ManagementObject CsItem in CsItems.Get())
                        {
                            computerName = CsItem["Name"].ToString();
                            break;
                        }
                    }
                    return computerName;
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "Utils.GetLocalComputerName", "{0}", ex.Message);
                    return computerName;
                }
            }
        }

        /// <summary>
        /// This method will check the input string format is UUID or not.
        /// </summary>
        /// <param name="struuid">
        /// The UUID string.
        /// </param>
        /// <returns>
        /// Return true if the input UUID is in the right format.
        /// </returns>
        public static bool IsValidUUID(string struuid)
        {
            try
            {
                // Any format the Guid constructor accepts passes, with braces or without hyphens;
                // null or unparsable text and Guid.Empty give false.
                Guid systemGuid = new Guid(struuid);
                return !systemGuid.Equals(Guid.Empty);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// This method will check the input uuid whether it is the local system's uuid.
        /// </summary>
        /// <param name="uuid">
        /// The input uuid.
        /// </param>
        /// <returns>
        /// Return true if the input uuid is the uuid of local system.
        /// </returns>
        public static bool IsLocalUUID(string uuid)
        {
            // Compares against the default hyphenated text, so a valid GUID written with braces
            // does not match.
            return String.Compare(GetLocalSystemUUID().ToString(), uuid, true) == 0;
        }

        /// <summary>
        /// Read the local system IP list.
        /// </summary>
        public static ArrayList GetLocalIPList()
        {
            ArrayList ips = new ArrayList();
            // Only a 0 return is treated as success; the text written into this buffer is split on
            // semicolons, and any other return gives an empty list.
            StringBuilder strIpList = new StringBuilder(65535);
            char[] Spliter = { ';' };
            if (AmtProvUtility.GetLocalIpAddrs(strIpList) == 0)
            {
                String[] strSplitted = strIpList.ToString().Split(Spliter, StringSplitOptions.RemoveEmptyEntries);
                if (strSplitted != null && strSplitted.Length > 0)
                {
                    foreach (String strIp in strSplitted)
                    {
                        // Empty pieces are already dropped by the split; loopback addresses are
                        // left out.
                        if (!String.IsNullOrEmpty(strIp) && !AmtProvUtility.IsLoopbackIp(strIp))
                        {
                            ips.Add(strIp);
                        }
                    }
                }
            }
            return ips;
        }

        /// <summary>
        /// This method will check the IP address belongs to the local subnet or not
        /// </summary>
        public static bool IsLocalIP(string sIP)
        {
            // Loopback counts as local here, though GetLocalIPList leaves it out.
            return (AmtProvUtility.IsLocalIP(sIP) || AmtProvUtility.IsLoopbackIp(sIP));
        }

        /// <summary>
        /// Return the first useable IP address.
        /// The reason for not return all IP address is that
        /// we need to keep the good function with old UI. 
        /// </summary>
        public static string GetFirstIPAdress()
        {
            string sIp = "127.0.0.1";

            // Return the first useable IP address, XP will return Link-Local address as the first one if user in mutiple subnet.
            string localMachineName = System.Net.Dns.GetHostName();
            System.Net.IPHostEntry ips = System.Net.Dns.GetHostEntry(localMachineName);
            if (ips != null)
            {
                foreach (System.Net.IPAddress ip in ips.AddressList)
                {
                    if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        sIp = ip.ToString();
                    }
                }
            }
            return sIp;
        }

        /// <summary>
        /// This method will check the platform is support or not
        /// </summary>
        /// <returns>
        /// Returns true if the platform is supported.
        /// </returns>
        public static bool ValidateItdPlatform()
        {
            PlatformDetection pDetect = new PlatformDetection();
            // True only for HV_ERROR_NONE; every other result gives false.
            return HV_ERROR.HV_ERROR_NONE == pDetect.ValidateItdPlatform();
        }


        public static bool IsProsetInstalled()
        {
            bool prosetInstalled = false;
            // Presence of the key alone counts as installed; no value under it is read.
            SELSANIXRegistryKey prosetInfo = SELSANIXRegistry.LocalMachine.OpenSubKey(ProsetInfo.ProsetKey);
            if (prosetInfo != null)
            {
                prosetInstalled = true;
                prosetInfo.Close();
            }
            return prosetInstalled;
        }

        public static bool IsProsetAutoSyncProfile()
        {
            bool autoSync = false;
            SELSANIXRegistryKey prosetSyncInfo = SELSANIXRegistry.LocalMachine.OpenSubKey(ProsetInfo.AMTSyncKey);
            if (prosetSyncInfo != null)
            {
                int iUserCfg = prosetSyncInfo.GetValue(ProsetInfo.AmtSync) as int? ?? 0;
                // Only the UserAccpet bits are tested, unlike
                // IntelPROSetHelper.IsPROSetAutoSyncProfile, which checks enable and block bits
                // and the reject list; a missing or non-integer value reads as 0 and gives false.
                if ((iUserCfg & ProsetInfo.UserAccpet) == ProsetInfo.UserAccpet)
                {
                    autoSync = true;
                }
                prosetSyncInfo.Close();
            }
            return autoSync;
        }

        public static int GetPlatformCapability()
        {
            int platformCapability = 0;

            // Detection runs once per process, and platform values other than the two named ones
            // store 4; the AMT, local AMT and error-code parts below are applied to a copy on
            // every call, so the cached SKU is never changed.
            if (platformSku == 0)
            {
                PlatformDetection pDetect = new PlatformDetection();
                PlatformValue pValue = pDetect.QueryPlatformType();
                switch (pValue)
                {
                    case PlatformValue.HV_PLATFORM_BEST:
                        platformSku = MelsaVex.Helper.Constant.PlatformSKU.BEST;
                        break;
                    case PlatformValue.HV_PLATFORM_REST:
                        platformSku = MelsaVex.Helper.Constant.PlatformSKU.REST;
                        break;
                    default:
                        platformSku = 4;
                        break;
                }
            }

            platformCapability = platformSku;

            if (AmtProvUtility.IsAMTEnabled)
            {
                MelsaVex.Helper.Constant.PlatformSKU.SetAmtEnabled(ref platformCapability);
            }
            if (AmtProvUtility.IsLocalAMTEnabled)
            {
                MelsaVex.Helper.Constant.PlatformSKU.SetLmsEnabled(ref platformCapability);
            }

            MelsaVex.Helper.Constant.PlatformSKU.SetAmtErrorCode(ref platformCapability, AmtProvUtility.SkuErrorCode);

            return platformCapability;
        }

        public static ComplianceRuleLevel EventSeverityToComplianceRuleLevel(Constant.enumEventSeverity eEventSeverity)
        {
            // Each named severity maps to one level; any other value, including an undefined cast,
            // gives NotSupport.
            switch (eEventSeverity)
            {
                case Constant.enumEventSeverity.Critical:
                    return ComplianceRuleLevel.Red;
                case Constant.enumEventSeverity.Warning:
                    return ComplianceRuleLevel.Yellow;
                case Constant.enumEventSeverity.Information:
                    return ComplianceRuleLevel.Green;
                default:
                    return ComplianceRuleLevel.NotSupport;
            }
        }
    }
}
