/*
 * Reads and changes the PROSet automatic profile sync settings kept under a local machine registry
 * key. A private property wraps one DWORD flag value, and the public check combines its enable and
 * block bits with a scan of up to 32 reject list values. Enabling sync deletes the reject list,
 * sets the enable bit, clears the block bit and reads the value back to confirm the write.
 */
namespace MelsaVex.Helper.Utility
{
    using System;
    using System.Management;
    using System.Security.Principal;
    using MelsaVex.Helper;
    using MelsaVex.Helper.RegistryHelper;
    using MelsaVex.Helper.Constant;

    public class IntelPROSetHelper
    {
        /// <summary>
        /// Reads give 0 when the key or value is missing, when the value is not an int, or when the
        /// read throws; writes need full access and swallow every failure.
        /// </summary>
        private static int iAmtSync
        {
            get
            {
                int iValue = 0;
                try
                {
                    SELSANIXRegistryKey reg = SELSANIXRegistry.NativeLocalMachine.OpenSubKey(ProsetInfo.AMTSyncKey);
                    if (reg != null)
                    {
                        iValue = reg.GetValue(ProsetInfo.AmtSync) as int? ?? 0;
                        reg.Close();
                    }
                }
                catch (Exception)
                {
                    iValue = 0;
                }
                return iValue;
            }
            set
            {
                try
                {
                    SELSANIXRegistryKey reg = SELSANIXRegistry.NativeLocalMachine.OpenSubKey(ProsetInfo.AMTSyncKey, SELSANIXRegistry.KEY_ALL_ACCESS);
                    if (reg != null)
                    {
                        reg.SetValue(ProsetInfo.AmtSync, value, Microsoft.Win32.RegistryValueKind.DWord);
                        reg.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static bool IsPROSetAutoSyncProfile()
        {
            bool bEnable = false;
            int iUserCfg = IntelPROSetHelper.iAmtSync;
            if (((iUserCfg & ProsetInfo.UserEnable) == ProsetInfo.UserEnable) &&
                ((iUserCfg & ProsetInfo.UserBlocked) == 0) &&
                (IntelPROSetHelper.IsRejectListEmpty()))
            {
                bEnable = true;
            }
            return bEnable;
        }

        private static bool IsRejectListEmpty()
        {
            SELSANIXRegistryKey reg = SELSANIXRegistry.NativeLocalMachine.OpenSubKey(ProsetInfo.AMTSyncKey);
            if (reg == null)
            {
                return true;
            }

            bool bEmpty = true;
            string ProfileRegKey = String.Empty;
            string ProfileSzData = String.Empty;
            // Entries are the reject list prefix followed by 0 to 31; the first non-empty string
            // ends the scan, and a value that is not a string counts as empty.
            for (int i = 0; i < 32; i++)
            {
                ProfileRegKey = ProsetInfo.AmtRejectList + i.ToString();
                ProfileSzData = reg.GetValue(ProfileRegKey) as string;
                if (!String.IsNullOrEmpty(ProfileSzData))
                {
                    bEmpty = false;
                    break;
                }
            }

            reg.Close();
            return bEmpty;
        }

        /// <summary>
        /// Clear out the current blocked profile list
        /// </summary>
        private static bool ClearRejectList()
        {
            SELSANIXRegistryKey reg = SELSANIXRegistry.NativeLocalMachine.OpenSubKey(ProsetInfo.AMTSyncKey, SELSANIXRegistry.KEY_ALL_ACCESS);
            if (reg == null)
            {
                return true;
            }

            string ProfileRegKey = String.Empty;
            string ProfileSzData = String.Empty;
            for (int i = 0; i < 32; i++)
            {
                ProfileRegKey = ProsetInfo.AmtRejectList + i.ToString();
                // All 32 names and the count value are deleted whether set or not, and true is
                // returned without checking the outcome.
                reg.DeleteValue(ProfileRegKey);
            }

            reg.DeleteValue(ProsetInfo.AmtRejectListNumber);
            reg.Close();
            return true;
        }


        public static bool SetPROSetAutoSyncProfile()
        {
            // Cleared first because IsPROSetAutoSyncProfile reports false while any entry holds
            // text.
            ClearRejectList();

            int iUserCfg = IntelPROSetHelper.iAmtSync;
            // A stored value with the block bit set and the enable bit clear comes out with enable
            // set, block cleared and all other bits kept.
            iUserCfg = iUserCfg | ProsetInfo.UserEnable;
            iUserCfg = iUserCfg & ~(ProsetInfo.UserBlocked);

            iAmtSync = iUserCfg;

            // The setter hides failures, so a fresh read is compared with the intended value.
            return (IntelPROSetHelper.iAmtSync == iUserCfg);
        }

        public static bool IsPROSetInstalled()
        {
            bool bEnable = false;
            SELSANIXRegistryKey reg = SELSANIXRegistry.NativeLocalMachine.OpenSubKey(ProsetInfo.ProsetKey);
            if (reg != null)
            {
                bEnable = true;
                reg.Close();
            }
            return bEnable;
        }
    }
}
