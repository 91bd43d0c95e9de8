using System.Collections;
using MelsaVex.Helper.DataObject;
using Xunit;

namespace SELSANIXHelper.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void ListAndCompressedObjectsComeBackEqual()
        {
            FirewallComplianceObject firewall = new FirewallComplianceObject();
            firewall.Status = FirewallStatus.FirewallEnabled;
            firewall.WindowsFirewallStatus = WindowsFirewallStatus.NotAllConnectionsFiltered;
            firewall.FirewallList = new ArrayList();
            firewall.FirewallList.Add(new ThirdPartyFirewallInfo { enabled = true, displayName = "Wall One", versionNumber = "1.2" });
            firewall.FirewallList.Add(new ThirdPartyFirewallInfo { enabled = false, displayName = "Wall Two", versionNumber = "3.4" });

            FirewallComplianceObject firewallBack = (FirewallComplianceObject)ComplianceBaseObject.Deserialize(ComplianceBaseObject.Serialize(firewall));

            Assert.Equal(FirewallStatus.FirewallEnabled, firewallBack.Status);
            Assert.Equal(WindowsFirewallStatus.NotAllConnectionsFiltered, firewallBack.WindowsFirewallStatus);
            Assert.Equal(2, firewallBack.FirewallList.Count);
            ThirdPartyFirewallInfo second = (ThirdPartyFirewallInfo)firewallBack.FirewallList[1];
            Assert.False(second.enabled);
            Assert.Equal("Wall Two", second.displayName);
            Assert.Equal("3.4", second.versionNumber);

            SecurityAppMonitorConfigDataObject config = new SecurityAppMonitorConfigDataObject();
            config.bIsConfigured = true;
            config.Firewall = new MonitoredProcessInfo("{1}", "fw.exe", "Firewall", true, true, false);
            config.AdvProcesses = new MonitoredProcessInfo[] { new MonitoredProcessInfo("{2}", "adv.exe", "Advanced", false, true, true) };
            string text = BaseDataObject.Serialize(config);

            Assert.DoesNotContain("<", text);
            SecurityAppMonitorConfigDataObject configBack = (SecurityAppMonitorConfigDataObject)BaseDataObject.Deserialize(text);
            Assert.True(config.IsEqual(configBack));
        }
    }
}
