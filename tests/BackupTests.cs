/*
 * Checks how SystemBackupInfo turns backup dates and event log entries into SELSANIXMessageInfo
 * backup messages. The OS major version chooses which event IDs count, severity follows the
 * outcome, and each message ID is its date's binary form as text.
 */
using System;
using MelsaVex.Helper.Backup;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.MessageHistory;
using Xunit;

namespace SELSANIXHelper.Tests
{
    public class BackupTests
    {
        /// <summary>
        /// 09:30 at 60 minutes east of UTC, which is 08:30 UTC before conversion to local time, as
        /// the theory asserts.
        /// </summary>
        const string Dmtf = "20261210093000.000000+060";

        [Fact]
        public void BackupDatesBecomeSuccessEventsNewestFirst()
        {
            DateTime older = new DateTime(2026, 12, 1, 22, 0, 0);
            DateTime newer = new DateTime(2026, 12, 2, 22, 0, 0);

            // Major version 5 gives no list here, and neither do two empty dates
            // (DateTime.MinValue) on version 6.
            Assert.Null(SystemBackupInfo.GenerateEvents(5, 1, newer, older));
            Assert.Null(SystemBackupInfo.GenerateEvents(6, 1, DateTime.MinValue, DateTime.MinValue));

            // The two dates come back newest first, whichever argument holds which.
            SELSANIXMessageInfo[] both = SystemBackupInfo.GenerateEvents(6, 1, older, newer);
            Assert.Equal(new[] { newer, older }, Array.ConvertAll(both, e => e.datetime));
            Assert.Equal(newer.ToBinary().ToString(), both[0].id);
            Assert.Equal(MsBackupInfoId.Success, both[1].messageInfoID);
            Assert.Equal(new[] { newer, older }, Array.ConvertAll(SystemBackupInfo.GenerateEvents(6, 1, newer, older), e => e.datetime));

            // With version 10 only the non-empty date yields an event, at Information severity.
            SELSANIXMessageInfo only = Assert.Single(SystemBackupInfo.GenerateEvents(10, 0, DateTime.MinValue, older));
            Assert.Equal(enumEventSeverity.Information, only.eventSeverity);
        }

        /// <summary>
        /// Version 6 uses event IDs 4097 to 4104 regardless of type, while version 5 uses 8000 for
        /// a start and 8001 with event type 3 for success and 1 for failure.
        /// </summary>
        [Theory]
        [InlineData(6, 4097u, 0, "MsBackupStarted", enumEventSeverity.Information)]
        [InlineData(6, 4098u, 0, "MsBackupSuccess", enumEventSeverity.Information)]
        [InlineData(6, 4099u, 0, "MsBackupCanceled", enumEventSeverity.Warning)]
        [InlineData(6, 4104u, 0, "MsBackupFailed", enumEventSeverity.Critical)]
        [InlineData(5, 8000u, 4, "MsBackupStarted", enumEventSeverity.Information)]
        [InlineData(5, 8001u, 3, "MsBackupSuccess", enumEventSeverity.Information)]
        [InlineData(5, 8001u, 1, "MsBackupFailed", enumEventSeverity.Critical)]
        public void EventIdsMapToBackupMessages(int osMajor, uint eventId, int eventType, string messageId, enumEventSeverity severity)
        {
            SELSANIXMessageInfo info = SystemBackupInfo.GenerateEvent((ushort)osMajor, 0, eventId, (byte)eventType, Dmtf);

            Assert.Equal(messageId, info.messageInfoID);
            Assert.Equal(severity, info.eventSeverity);
            Assert.Equal(severity, info.eventSeverityForUsage);
            Assert.Equal(new DateTime(2026, 12, 10, 8, 30, 0, DateTimeKind.Utc).ToLocalTime(), info.datetime);
            Assert.Equal(info.datetime.ToBinary().ToString(), info.id);
        }

        [Fact]
        public void UnrelatedEventsAndEmptyDatesGiveNoEvent()
        {
            // Each version ignores the other's IDs, and 8001 with type 4 matches neither outcome.
            // An empty date, which ManagementDateTimeConverter.ToDateTime rejects for not being 25
            // characters long, must also give null.
            Assert.Null(SystemBackupInfo.GenerateEvent(6, 1, 8000, 3, Dmtf));
            Assert.Null(SystemBackupInfo.GenerateEvent(5, 1, 4098, 3, Dmtf));
            Assert.Null(SystemBackupInfo.GenerateEvent(5, 1, 8001, 4, Dmtf));
            Assert.Null(SystemBackupInfo.GenerateEvent(6, 1, 4097, 0, ""));
        }
    }
}
