/*
 * Checks the messages that compliance objects build after a round trip through
 * ComplianceBaseObject.Serialize and Deserialize. It covers daily power-on summaries, power policy
 * service states and status changes, and AMT watchdog event log entries. It also checks how
 * application names and types are found from watchdog UUIDs and how event severity maps to rule
 * level. Most asserts read the deserialized copy, so a field lost in serialization shows up as a
 * missing or wrong message.
 */
using System;
using System.Collections;
using System.Globalization;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.DataObject;
using MelsaVex.Helper.MessageHistory;
using MelsaVex.Helper.Utility;
using Xunit;

namespace SELSANIXHelper.Tests
{
    public class ComplianceTests
    {
        /// <summary>
        /// Helpers offset this date by days, and IDs of 100 plus offset for summaries and 200 plus
        /// offset for statuses let the asserts tell which entry gave which message.
        /// </summary>
        static readonly DateTime Day = new DateTime(2026, 11, 2);

        static PowerCompliancePerDay Summary(int dayOffset, int nonBizMinutes, int bizMinutes, bool satisfied)
        {
            return new PowerCompliancePerDay { date = Day.AddDays(dayOffset), ID = 100 + dayOffset, NonBizPowerOnMinutes = nonBizMinutes, BizPowerOnMinutes = bizMinutes, IsSatisfied = satisfied };
        }

        static PowerOnStatus Status(int dayOffset, HVPowerStatusType status)
        {
            return new PowerOnStatus { date = Day.AddDays(dayOffset), ID = 200 + dayOffset, StatusId = (int)status };
        }

        static SELSANIXMessageInfo[] Messages(ComplianceBaseObject obj)
        {
            // GetMessageList gives an untyped list, so it is copied to a typed array for the
            // asserts.
            return (SELSANIXMessageInfo[])obj.GetMessageList().ToArray(typeof(SELSANIXMessageInfo));
        }

        [Fact]
        public void UnsatisfiedDaysGiveSummaryMessagesNewestFirst()
        {
            PowerComplianceObject power = new PowerComplianceObject();
            power.powerComplianceSummary = new[]
            {
                Summary(0, 30, 120, false),
                Summary(1, 90, 0, false),
                Summary(2, 120, 75, false),
                Summary(3, 500, 500, true),
            };

            // The satisfied day 3 gives no message; the other three come back newest first, led by
            // day 2 with ID 102.
            SELSANIXMessageInfo[] messages = Messages(ComplianceBaseObject.Deserialize(ComplianceBaseObject.Serialize(power)));

            Assert.Equal(3, messages.Length);
            // Parameters give the non-business minutes, then the business minutes: day 2 has 120
            // and 75, that is 2 whole hours (H, "2") and 1 hour 15 minutes (HM, "1", "15"), hence
            // _1H_2HM.
            Assert.Equal(PowerOnMessageInfoId.PowerOnTimeSummaryPerDay + "_1H_2HM", messages[0].messageInfoID);
            Assert.Equal(new object[] { "2", "1", "15" }, messages[0].messageInfoParameters.ToArray());
            Assert.Equal("102", messages[0].id);
            // Day 1 has 90 and 0: 90 is 1 hour 30 minutes (HM), and 0, being under an hour, gives
            // M with "0".
            Assert.Equal(PowerOnMessageInfoId.PowerOnTimeSummaryPerDay + "_1HM_2M", messages[1].messageInfoID);
            Assert.Equal(new object[] { "1", "30", "0" }, messages[1].messageInfoParameters.ToArray());
            // Day 0 has 30 and 120, so 30 minutes (M) and 2 whole hours (H).
            Assert.Equal(PowerOnMessageInfoId.PowerOnTimeSummaryPerDay + "_1M_2H", messages[2].messageInfoID);
            Assert.Equal(new object[] { "30", "2" }, messages[2].messageInfoParameters.ToArray());
            Assert.Equal(enumEventSeverity.Critical, messages[2].eventSeverity);
            // Checked on the original object, not the round-tripped copy.
            Assert.Equal(ComplianceRuleLevel.Gray, power.CheckComplianceRule());
        }

        [Fact]
        public void VersionOnePowerObjectReportsServiceStatesAndConfigChanges()
        {
            PowerComplianceObject power = new PowerComplianceObject();
            // In version 1.0 the service start and stop entries and config changes give messages,
            // while the ConfigChanged status entry of day 3, the newest, gives none.
            power.SetVersion("1.0");
            power.powerComplianceSummary = new[] { Summary(-1, 0, 0, true) };
            power.powerMoniterServiceStatus = new[]
            {
                new PowerMoniterServiceStatus { date = Day, ID = 1, started = true },
                new PowerMoniterServiceStatus { date = Day.AddDays(2), ID = 2, started = false },
            };
            power.powerConfigChanges = new[] { new PowononConfigChanged { date = Day.AddDays(1), ID = 3, changed = true } };
            power.m_powerOnStatus = new[] { Status(3, HVPowerStatusType.ConfigChanged) };

            SELSANIXMessageInfo[] messages = Messages(ComplianceBaseObject.Deserialize(ComplianceBaseObject.Serialize(power)));

            // Newest first: the stop on day 2 (ID 2), the config change on day 1 (ID 3), then the
            // start on day 0 (ID 1); the satisfied summary of day -1 adds nothing.
            Assert.Equal(new[] { "2", "3", "1" }, Array.ConvertAll(messages, m => m.id));
            Assert.Equal(PowerOnMessageInfoId.PowerOnPolicyDisabled, messages[0].messageInfoID);
            Assert.Equal(enumEventSeverity.Warning, messages[0].eventSeverity);
            Assert.Equal(PowerOnMessageInfoId.PowerOnPolicyChanged, messages[1].messageInfoID);
            Assert.Equal(enumEventSeverity.Warning, messages[1].eventSeverity);
            Assert.Equal(PowerOnMessageInfoId.PowerOnPolicyEnabled, messages[2].messageInfoID);
            Assert.Equal(enumEventSeverity.Information, messages[2].eventSeverity);
        }

        [Fact]
        public void PowerStatusEntriesAreFilteredAndMapped()
        {
            // no summary at all: the status entries still give their messages
            PowerComplianceObject power = new PowerComplianceObject();
            // Without version 1.0 this service entry gives no message, as the three asserted IDs
            // show.
            power.powerMoniterServiceStatus = new[] { new PowerMoniterServiceStatus { date = Day, ID = 1, started = true } };
            power.m_powerOnStatus = new[]
            {
                Status(0, HVPowerStatusType.None),
                Status(1, HVPowerStatusType.PolicyAssigned),
                Status(2, HVPowerStatusType.PolicyRemoved),
                Status(3, HVPowerStatusType.PolicyEnabled),
                Status(4, HVPowerStatusType.PolicyDisabled),
                Status(5, HVPowerStatusType.PolicyChangedAndEnabled),
                Status(6, HVPowerStatusType.PolicyChangedAndDisabled),
                Status(7, HVPowerStatusType.ConfigChanged),
                Status(8, HVPowerStatusType.PolicyChangedAndDisabled2Enabled),
                Status(9, HVPowerStatusType.PolicyChangedAndEnabled2Disabled),
            };

            SELSANIXMessageInfo[] messages = Messages(ComplianceBaseObject.Deserialize(ComplianceBaseObject.Serialize(power)));

            // Of the ten statuses only ConfigChanged (207), PolicyChangedAndDisabled2Enabled (208)
            // and PolicyChangedAndEnabled2Disabled (209) give messages; None through
            // PolicyChangedAndDisabled are left out.
            Assert.Equal(new[] { "209", "208", "207" }, Array.ConvertAll(messages, m => m.id));
            // Enabled to disabled is Warning and disabled to enabled is Information; ConfigChanged
            // maps to PolicyChanged, with Warning as its usage severity.
            Assert.Equal(PowerOnMessageInfoId.PowerOnPolicyChangedAndEnabled2Disabled, messages[0].messageInfoID);
            Assert.Equal(enumEventSeverity.Warning, messages[0].eventSeverity);
            Assert.Equal(PowerOnMessageInfoId.PowerOnPolicyChangedAndDisabled2Enabled, messages[1].messageInfoID);
            Assert.Equal(enumEventSeverity.Information, messages[1].eventSeverity);
            Assert.Equal(PowerOnMessageInfoId.PowerOnPolicyChanged, messages[2].messageInfoID);
            Assert.Equal(enumEventSeverity.Warning, messages[2].eventSeverityForUsage);
        }

        [Fact]
        public void AmtEventLogMessagesMapSeverityAndLeaveOutRunning()
        {
            AMTEventLogComplianceObject log = new AMTEventLogComplianceObject();
            log.EventlogList = new ArrayList
            {
                Entry(1, "6A1F3C20-5B7E", EventSeverity.Critical, WatchdogState.Expired),
                Entry(2, "7B2E4D31-6C8F", EventSeverity.Warning, WatchdogState.Stopped),
                Entry(3, "8C3F5E42-7D9A", EventSeverity.Information, WatchdogState.NotStarted),
                Entry(4, "9D4A6F53-8EAB", EventSeverity.Monitor, WatchdogState.Suspended),
                Entry(5, "AE5B7A64-9FBC", EventSeverity.Critical, WatchdogState.Running),
            };

            SELSANIXMessageInfo[] messages = Messages(ComplianceBaseObject.Deserialize(ComplianceBaseObject.Serialize(log)));

            // The Running entry (ID 5) gives no message; the other four come back in ID order.
            Assert.Equal(new[] { "1", "2", "3", "4" }, Array.ConvertAll(messages, m => m.id));
            // The message ID is the weak UUID padded with zero groups to full GUID form.
            Assert.Equal("6A1F3C20-5B7E-0000-0000-000000000000", messages[0].messageInfoID);
            // Critical keeps Critical for display but Warning for usage; Warning stays Warning for
            // both, and Information and Monitor both become Information.
            Assert.Equal(enumEventSeverity.Critical, messages[0].eventSeverity);
            Assert.Equal(enumEventSeverity.Warning, messages[0].eventSeverityForUsage);
            Assert.Equal(enumEventSeverity.Warning, messages[1].eventSeverity);
            Assert.Equal(enumEventSeverity.Warning, messages[1].eventSeverityForUsage);
            Assert.Equal(enumEventSeverity.Information, messages[2].eventSeverity);
            Assert.Equal(enumEventSeverity.Information, messages[3].eventSeverity);
            Assert.Equal(enumEventSeverity.Information, messages[3].eventSeverityForUsage);

            // Serializing under de-DE and reading back under en-US must give the same date to the
            // millisecond, so the stored form may depend neither on culture nor drop the 250 ms.
            ITDEventLogEntry late = Entry(6, "BF6C8B75-A0CD", EventSeverity.Warning, WatchdogState.Expired);
            late.date = new DateTime(2026, 11, 25, 17, 45, 30, 250);
            log.EventlogList = new ArrayList { late };
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                string text = ComplianceBaseObject.Serialize(log);
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                log = (AMTEventLogComplianceObject)ComplianceBaseObject.Deserialize(text);
            }
            finally
            {
                // Restores the thread's culture even when serializing or parsing throws, so later
                // tests run under their usual culture.
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(late.date, ((ITDEventLogEntry)log.EventlogList[0]).date);
        }

        static ITDEventLogEntry Entry(long id, string weakUuid, EventSeverity severity, WatchdogState state)
        {
            // Every entry gets the same date, so the message order in the AMT test cannot come
            // from dates.
            return new ITDEventLogEntry { ID = id, weakUUID = weakUuid, eventseverity = severity, statechange = state, date = Day, eventtype = "t", eventdetail = "d", eventdata = "x" };
        }

        [Fact]
        public void ApplicationInfoComesFromTheMappingTableOrTheWatchdogIds()
        {
            SecurityAppMonitorComplianceObject monitor = new SecurityAppMonitorComplianceObject();
            string name = null;
            ApplicationType type = ApplicationType.Unknown;

            // With no mapping table, the five watchdog GUIDs in AgentPresence resolve to fixed
            // application types; the service watchdog also gets a name, and the firewall one sets
            // name to an empty string.
            Assert.True(monitor.GetApplicationInfoFromUUID(AgentPresence.ItdServiceWatchdog, ref name, ref type));
            Assert.Equal("IT Director Services", name);
            Assert.Equal(ApplicationType.ITDService, type);
            Assert.True(monitor.GetApplicationInfoFromUUID(AgentPresence.ItdFirewallWatchdog, ref name, ref type));
            Assert.Equal(ApplicationType.Firewall, type);
            Assert.Equal("", name);
            Assert.True(monitor.GetApplicationInfoFromUUID(AgentPresence.ItdAntiVirusWatchdog, ref name, ref type));
            Assert.Equal(ApplicationType.AntiVirus, type);
            // The lookup also succeeds on the first 13 characters in lower case, so it matches on
            // that prefix and ignores case.
            Assert.True(monitor.GetApplicationInfoFromUUID(AgentPresence.ItdAntiSpywareWatchdog.Substring(0, 13).ToLower(), ref name, ref type));
            Assert.Equal(ApplicationType.AntiSpyware, type);
            Assert.True(monitor.GetApplicationInfoFromUUID(AgentPresence.ItdAdvancedWatchdog, ref name, ref type));
            Assert.Equal(ApplicationType.AdvancedApp, type);
            // An unknown UUID returns false and resets type to Unknown from its previous
            // AdvancedApp.
            Assert.False(monitor.GetApplicationInfoFromUUID("01234567-89AB-CDEF-0123-456789ABCDEF", ref name, ref type));
            Assert.Equal(ApplicationType.Unknown, type);

            monitor.appMonitorMappingTable = new ArrayList
            {
                new AppMonitorMapping { strGUID = "11111111-2222-3333-4444-555555555555", strFriendlyName = "Guard", appType = ApplicationType.AntiVirus },
            };
            // The mapping table must survive the round trip for the lookup below to find Guard.
            monitor = (SecurityAppMonitorComplianceObject)ComplianceBaseObject.Deserialize(ComplianceBaseObject.Serialize(monitor));
            // A 13-character prefix finds the full GUID entry in the table.
            Assert.True(monitor.GetApplicationInfoFromUUID("11111111-2222", ref name, ref type));
            Assert.Equal("Guard", name);
            Assert.Equal(ApplicationType.AntiVirus, type);
            name = null;
            // Once a mapping table is present, the built-in watchdog GUIDs no longer resolve, and
            // name is left as it was.
            Assert.False(monitor.GetApplicationInfoFromUUID(AgentPresence.ItdFirewallWatchdog, ref name, ref type));
            Assert.Null(name);
        }

        [Fact]
        public void EventSeverityMapsToRuleLevel()
        {
            Assert.Equal(ComplianceRuleLevel.Red, SELSANIXUtility.EventSeverityToComplianceRuleLevel(enumEventSeverity.Critical));
            Assert.Equal(ComplianceRuleLevel.Yellow, SELSANIXUtility.EventSeverityToComplianceRuleLevel(enumEventSeverity.Warning));
            Assert.Equal(ComplianceRuleLevel.Green, SELSANIXUtility.EventSeverityToComplianceRuleLevel(enumEventSeverity.Information));
            Assert.Equal(ComplianceRuleLevel.NotSupport, SELSANIXUtility.EventSeverityToComplianceRuleLevel(enumEventSeverity.Unknown));
        }
    }
}
