/*
 * Round-trips objects through the ComplianceBaseObject, BaseDataObject, HVBizHourDef and
 * SystemBackupInfo serializers and compares field by field. BaseDataObject text for the monitor
 * config and the hashtable holds no '<', yet AmtGeneralInfoDataObject serializes to XML whose root
 * is named after its type and carries an ObjectVersion attribute; Deserialize reads both forms.
 * Unknown type names and unparseable field text are expected to give null.
 */
using System;
using System.Collections;
using MelsaVex.Helper.Backup;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.DataObject;
using MelsaVex.Helper.MessageHistory;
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
            // FirewallList is an untyped ArrayList; entries must come back as
            // ThirdPartyFirewallInfo in their original order, checked here on the second one.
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

            // The check against '<' separates this form from the plain XML checked in
            // PlainTextNamesItsTypeAndKeepsTheObjectVersion.
            Assert.DoesNotContain("<", text);
            SecurityAppMonitorConfigDataObject configBack = (SecurityAppMonitorConfigDataObject)BaseDataObject.Deserialize(text);
            Assert.True(config.IsEqual(configBack));
        }

        [Fact]
        public void HashtableWithNestedValuesComesBackFromCompressedText()
        {
            GeneralHashtableDataObject table = new GeneralHashtableDataObject();
            // The table mixes a string, a nested Hashtable, a MonitoredProcessInfo and two data
            // objects of one type, so each value has to come back as its own type.
            Hashtable inner = new Hashtable();
            inner["Depth"] = "2";
            table.data["Name"] = "value";
            table.data["Inner"] = inner;
            table.data["Process"] = new MonitoredProcessInfo("{3}", "app.exe", "App", true, false, true);
            table.data["First"] = new SecurityAppMonitorConfigDataObject { Firewall = new MonitoredProcessInfo("{4}", "one.exe", "One", true, true, true) };
            table.data["Second"] = new SecurityAppMonitorConfigDataObject { Firewall = new MonitoredProcessInfo("{5}", "two.exe", "Two", true, true, true) };

            string text = BaseDataObject.Serialize(table);
            Assert.DoesNotContain("<", text);
            GeneralHashtableDataObject back = (GeneralHashtableDataObject)BaseDataObject.Deserialize(text);

            Assert.Equal("value", back.data["Name"]);
            Assert.Equal("2", ((Hashtable)back.data["Inner"])["Depth"]);
            Assert.True(((MonitoredProcessInfo)table.data["Process"]).IsEqual((MonitoredProcessInfo)back.data["Process"]));
            // Two objects of the same type under different keys stay distinct, each keeping its
            // own image name.
            Assert.Equal("one.exe", ((SecurityAppMonitorConfigDataObject)back.data["First"]).Firewall.strImageName);
            Assert.Equal("two.exe", ((SecurityAppMonitorConfigDataObject)back.data["Second"]).Firewall.strImageName);
        }

        [Fact]
        public void PlainTextNamesItsTypeAndKeepsTheObjectVersion()
        {
            AmtGeneralInfoDataObject info = new AmtGeneralInfoDataObject();
            info.AmtVersion = "6.2";
            // Appears as the ObjectVersion attribute on the root element.
            info.SetVersion("2.1");
            string text = BaseDataObject.Serialize(info);
            Assert.StartsWith("<AmtGeneralInfoDataObject ObjectVersion=\"2.1\">", text);

            AmtGeneralInfoDataObject back = (AmtGeneralInfoDataObject)BaseDataObject.Deserialize(text);
            Assert.Equal("6.2", back.AmtVersion);
            Assert.Equal("2.1", back.GetVersion());
            // Without an ObjectVersion attribute the version read back is 1.0.
            Assert.Equal("1.0", BaseDataObject.Deserialize(typeof(AmtGeneralInfoDataObject), "<AmtGeneralInfoDataObject />").GetVersion());
            // An element naming no known data object type yields null.
            Assert.Null(BaseDataObject.Deserialize("<NoSuchDataObject />"));

            // a field that does not parse fails the whole object instead of giving it half filled
            Assert.Null(BaseDataObject.Deserialize("<PowerUsageConfigDataObject><bhDef classname=\"MelsaVex.Helper.DataObject.HVBizHourDef\"><isEnabled>maybe</isEnabled></bhDef></PowerUsageConfigDataObject>"));
            Assert.Null(ComplianceBaseObject.Deserialize("<BackupComplianceObject><bIMSInstalled>maybe</bIMSInstalled></BackupComplianceObject>"));
            Assert.Null(HVBizHourDef.Deserialize(typeof(HVBizHourDef), "<HVBizHourDef><isEnabled>maybe</isEnabled></HVBizHourDef>"));
        }

        [Fact]
        public void BackupInfoKeepsItsEventsAndTheirParameters()
        {
            SystemBackupInfo info = new SystemBackupInfo();
            info.isSupported = true;
            // The first event carries two parameters and the second none, so both a filled and an
            // empty parameter list are checked.
            info.events.Add(Event("1", MsBackupInfoId.Success, enumEventSeverity.Information, "C:", "D:"));
            info.events.Add(Event("2", MsBackupInfoId.Failed, enumEventSeverity.Critical));

            SystemBackupInfo back = SystemBackupInfo.Deserialize(SystemBackupInfo.Serialize(info));

            Assert.True(back.isSupported);
            Assert.Equal(2, back.events.Count);
            SELSANIXMessageInfo first = (SELSANIXMessageInfo)back.events[0];
            SELSANIXMessageInfo second = (SELSANIXMessageInfo)back.events[1];
            Assert.Equal(new object[] { "C:", "D:" }, first.messageInfoParameters.ToArray());
            Assert.Equal(MsBackupInfoId.Success, first.messageInfoID);
            Assert.Equal(enumEventSeverity.Information, first.eventSeverityForUsage);
            // An exact match works because Event gives every message the same constant timestamp.
            Assert.Equal(new DateTime(2026, 12, 1, 10, 30, 0), first.datetime);
            Assert.Equal("2", second.id);
            // Only eventSeverity is checked here and eventSeverityForUsage on the first event;
            // Event sets both to the same severity.
            Assert.Equal(enumEventSeverity.Critical, second.eventSeverity);
            Assert.Empty(second.messageInfoParameters);
        }

        /// <summary>
        /// Builds a message with a constant timestamp and both severity fields set alike; params
        /// lets callers pass zero or more parameters, appended in order.
        /// </summary>
        static SELSANIXMessageInfo Event(string id, string messageId, enumEventSeverity severity, params string[] parameters)
        {
            SELSANIXMessageInfo info = new SELSANIXMessageInfo();
            info.id = id;
            info.datetime = new DateTime(2026, 12, 1, 10, 30, 0);
            info.messageInfoID = messageId;
            info.eventSeverity = severity;
            info.eventSeverityForUsage = severity;
            info.messageInfoParameters.AddRange(parameters);
            return info;
        }
    }
}
