/*
 * Checks how SELSANIXUtility derives platform validity and a packed capability word from static
 * settings on PlatformDetection and AmtProvUtility, and how PROSet detection and auto-sync follow
 * values under the PROSet registry key. Both tests change process-wide state, so each restores
 * defaults or deletes the key in finally. ProcessCaches.Reset runs before each phase so cached
 * results are recomputed from the new settings.
 */
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.Utility;
using Microsoft.Win32;
using PlatformDetectionWrapper;
using Xunit;

namespace SELSANIXHelper.Tests
{
    public class PlatformTests
    {
        [Fact]
        public void PlatformCapabilityCombinesSkuAmtLmsAndErrorCode()
        {
            ProcessCaches.Reset();
            try
            {
                Assert.False(SELSANIXUtility.ValidateItdPlatform());
                // With the defaults restored in finally, the word is 4 with the NOT_SUPPORT code
                // shifted into bits 16 and up.
                Assert.Equal(4 | ((int)AmtErrorCode.NOT_SUPPORT << 16), SELSANIXUtility.GetPlatformCapability());

                ProcessCaches.Reset();
                PlatformDetection.Platform = PlatformValue.HV_PLATFORM_BEST;
                AmtProvUtility.IsAMTEnabled = true;
                AmtProvUtility.IsLocalAMTEnabled = true;
                AmtProvUtility.SkuErrorCode = (int)AmtErrorCode.ERROR_SUCCESS;

                Assert.True(SELSANIXUtility.ValidateItdPlatform());
                // Low bits carry the SKU, 0x100 and 0x200 are set with both AMT flags true, and no
                // error term appears for ERROR_SUCCESS.
                Assert.Equal((int)ITDSKU.BEST | 0x100 | 0x200, SELSANIXUtility.GetPlatformCapability());

                ProcessCaches.Reset();
                PlatformDetection.Platform = PlatformValue.HV_PLATFORM_REST;
                // IsLocalAMTEnabled stays true from the previous phase, so 0x200 remains while
                // 0x100 drops with IsAMTEnabled false.
                AmtProvUtility.IsAMTEnabled = false;
                AmtProvUtility.SkuErrorCode = (int)AmtErrorCode.LMS_NOT_AVALIABLE;
                Assert.Equal((int)ITDSKU.REST | 0x200 | ((int)AmtErrorCode.LMS_NOT_AVALIABLE << 16), SELSANIXUtility.GetPlatformCapability());
            }
            finally
            {
                PlatformDetection.Platform = PlatformValue.HV_PLATFORM_UNKNOWN;
                AmtProvUtility.IsAMTEnabled = false;
                AmtProvUtility.IsLocalAMTEnabled = false;
                AmtProvUtility.SkuErrorCode = (int)AmtErrorCode.NOT_SUPPORT;
                ProcessCaches.Reset();
            }
        }

        [Fact]
        public void ProsetAutoSyncFollowsTheUserFlagsAndTheRejectList()
        {
            Registry.LocalMachine.DeleteSubKeyTree(ProsetInfo.ProsetKey, false);
            try
            {
                Assert.False(IntelPROSetHelper.IsPROSetInstalled());
                Assert.False(SELSANIXUtility.IsProsetInstalled());
                Assert.False(IntelPROSetHelper.SetPROSetAutoSyncProfile());
                // An empty AMTSync key alone does not count as auto-sync.
                Registry.LocalMachine.CreateSubKey(ProsetInfo.AMTSyncKey).Close();
                Assert.False(IntelPROSetHelper.IsPROSetAutoSyncProfile());
                Assert.False(SELSANIXUtility.IsProsetAutoSyncProfile());
                using (RegistryKey sync = Registry.LocalMachine.CreateSubKey(ProsetInfo.AMTSyncKey))
                {
                    // UserBlocked plus one reject-list entry with count 1 keep auto-sync off even
                    // though PROSet now counts as installed.
                    sync.SetValue(ProsetInfo.AmtSync, ProsetInfo.UserBlocked, RegistryValueKind.DWord);
                    sync.SetValue(ProsetInfo.AmtRejectList + "31", "office", RegistryValueKind.String);
                    sync.SetValue(ProsetInfo.AmtRejectListNumber, 1, RegistryValueKind.DWord);
                }
                Assert.True(IntelPROSetHelper.IsPROSetInstalled());
                Assert.True(SELSANIXUtility.IsProsetInstalled());
                Assert.False(IntelPROSetHelper.IsPROSetAutoSyncProfile());
                Assert.False(SELSANIXUtility.IsProsetAutoSyncProfile());

                // Succeeds and, per the next assertions, leaves AmtSync as the only value,
                // clearing the reject entry and its count.
                Assert.True(IntelPROSetHelper.SetPROSetAutoSyncProfile());

                Assert.True(IntelPROSetHelper.IsPROSetAutoSyncProfile());
                Assert.True(SELSANIXUtility.IsProsetAutoSyncProfile());
                using (RegistryKey sync = Registry.LocalMachine.OpenSubKey(ProsetInfo.AMTSyncKey, true))
                {
                    Assert.Equal(new[] { ProsetInfo.AmtSync }, sync.GetValueNames());
                    // A new reject entry alone turns auto-sync off again.
                    sync.SetValue(ProsetInfo.AmtRejectList + "0", "home", RegistryValueKind.String);
                }
                Assert.False(IntelPROSetHelper.IsPROSetAutoSyncProfile());
                using (RegistryKey sync = Registry.LocalMachine.OpenSubKey(ProsetInfo.AMTSyncKey, true))
                {
                    sync.DeleteValue(ProsetInfo.AmtRejectList + "0");
                    // With the reject entry gone, UserEnable together with UserBlocked still reads
                    // as not auto-sync, so the blocked bit wins.
                    sync.SetValue(ProsetInfo.AmtSync, ProsetInfo.UserEnable | ProsetInfo.UserBlocked, RegistryValueKind.DWord);
                }
                Assert.False(IntelPROSetHelper.IsPROSetAutoSyncProfile());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(ProsetInfo.ProsetKey, false);
            }
        }
    }
}
