/*
 * Checks FsRedirector's process start and file-system redirection calls, and that the firewall
 * manager's LMS rule succeeds only once the IntelAMT InstallPath value exists.
 */
using System;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.FileSystem;
using MelsaVex.Helper.Setting;
using MelsaVex.Helper.Utility;
using Xunit;

namespace SELSANIXHelper.Tests
{
    public class NativeTests
    {
        [Fact]
        public void StartProcessAndRedirectionRunThroughKernel32()
        {
            // An existing program yields true; a path that does not exist yields false instead of
            // throwing.
            Assert.True(FsRedirector.StartProcess("/bin/true"));
            Assert.False(FsRedirector.StartProcess("/no/such/program"));

            IntPtr oldValue = IntPtr.Zero;
            // oldValue receives the previous redirection state, which is handed back to restore
            // it.
            Assert.True(FsRedirector.EnableNativeFileSystem(ref oldValue));
            Assert.True(FsRedirector.DisableNativeFileSystem(oldValue));
        }

        [Fact]
        public void LmsFirewallRuleNeedsTheAmtInstallPath()
        {
            FirewallMgr firewall = FirewallMgr.GetFwMgr();
            Assert.IsType<VistaPlusFirewallMgr>(firewall);
            try
            {
                // Removed first so the call sees no path, and removed again in finally whatever
                // the outcome.
                RegistrySettingMethod.DeleteValue(RegistrySettingCatalog.IntelAMT, "", "InstallPath");
                Assert.False(firewall.EnableLMSService());

                RegistrySettingMethod.SetValue(RegistrySettingCatalog.IntelAMT, "", "InstallPath", "/opt/intel/amt");
                Assert.True(firewall.EnableLMSService());
            }
            finally
            {
                RegistrySettingMethod.DeleteValue(RegistrySettingCatalog.IntelAMT, "", "InstallPath");
            }
        }
    }
}
