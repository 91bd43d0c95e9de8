/*
 * Gathers registry key paths and value names for the application's settings, all relative to a
 * hive. SELSANIXClient opens CommonSetting under the local machine and SettingRoot under the
 * current user. The paths ending in a backslash all sit under SettingRoot, while the last two
 * paths lie outside that tree.
 */
namespace MelsaVex.Helper.Constant
{
    public class RegistrySettingCatalog
    {
        public static readonly string ComplianceRule = @"SOFTWARE\Intel\Intel(R) IT Director\Compliance Rules\";
        public static readonly string CommonSetting = @"SOFTWARE\Intel\Intel(R) IT Director\Common\";
        public static readonly string SettingRoot = @"SOFTWARE\Intel\Intel(R) IT Director\";
        public static readonly string MeInfo = @"SOFTWARE\Intel\Intel(R) IT Director\MeInfo\";
        public static readonly string LogRoot = @"SOFTWARE\Intel\Intel(R) IT Director\Log\";
        public static readonly string ISVReferences = @"SOFTWARE\Intel\Intel(R) IT Director\ISVReferences\";
        /// <summary>
        /// Registry key names ignore case, so this mixed-case first segment opens the same key as
        /// SOFTWARE.
        /// </summary>
        public static readonly string IntelPROSetAMT = "SOFTWare\\Intel\\Wireless";
        public static readonly string IntelAMT = @"SOFTWARE\Intel\AMT";
    }

    public class ComplianceRuleSubkey
    {
        public static readonly string PercentFreeSpace = "PercentFreeSpace";
        public static readonly string AutoUpdate = "AutoUpdate";
        public static readonly string Firewall = "Firewall";
        public static readonly string AntiSpyware = "AntiSpyware";
        public static readonly string AntiVirus = "AntiVirus";
        public static readonly string USBWatchDuration = "USBWatchDuration";
        public static readonly string BackupCheckEnabled = "BackupCheckEnabled";
    }
}
