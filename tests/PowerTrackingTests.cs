/*
 * Exercises the minute-by-minute power logs: per-day business and non-business on-minute tallies,
 * collapsing of repeated Running records, the preset business-hour tables, and equality of usage
 * configs. Most checks run on a copy made by a serialize and deserialize round trip, so they cover
 * the serializers as well as the counting.
 */
using System;
using MelsaVex.Helper.DataObject;
using Xunit;

namespace SELSANIXHelper.Tests
{
    public class PowerTrackingTests
    {
        static PowerUsageConfigDataObject Config(HVBizHourType type)
        {
            return new PowerUsageConfigDataObject { bhDef = new HVBizHourDef(type, 0, 0) };
        }

        static void Feed(HVPowerOnTimesLogDataObject log, PowerUsageConfigDataObject config, DateTime start, int minutes)
        {
            // One UpdateRecord call per minute, so minutes is the count of on-minutes fed from
            // start.
            for (int i = 0; i < minutes; i++)
            {
                log.UpdateRecord(start.AddMinutes(i), config);
            }
        }

        [Fact]
        public void PowerOnMinutesAreCountedPerDayAgainstBusinessHours()
        {
            PowerUsageConfigDataObject config = Config(HVBizHourType.NormalBizHours);
            DateTime monday = new DateTime(2026, 12, 7);
            HVPowerOnTimesLogDataObject log = new HVPowerOnTimesLogDataObject();
            Assert.True(log.InitPowerOnTimesLog(monday.AddDays(1).AddHours(12)));
            Assert.False(log.InitPowerOnTimesLog(monday));

            // Ten minutes from 16:55 straddle the end of business hours: the expected tallies
            // count 16:55 through 17:00 as six business minutes and 17:01 through 17:04 as four
            // non-business ones, which the 55-minute evening run raises to 59.
            Feed(log, config, monday.AddDays(1).AddHours(16).AddMinutes(55), 10);
            // 20:00 through 21:00 is 61 calls, all after hours; the Sunday minutes are
            // non-business since Sunday is not a business day in this preset.
            Feed(log, config, monday.AddHours(20), 61);
            Feed(log, config, monday.AddDays(1).AddHours(20), 55);
            Feed(log, config, monday.AddDays(-1).AddHours(10), 5);

            HVPowerOnTimesLogDataObject back = (HVPowerOnTimesLogDataObject)BaseDataObject.Deserialize(BaseDataObject.Serialize(log));
            HVPowerOnMinutesRecord[] records = back.m_PmtLog.records;

            // Records come back ordered by day although they were fed out of order.
            Assert.Equal(new[] { monday.AddDays(-1), monday, monday.AddDays(1) }, Array.ConvertAll(records, r => r.date));
            Assert.Equal(new[] { 0, 0, 6 }, Array.ConvertAll(records, r => r.bizOnMinutes));
            Assert.Equal(new[] { 5, 61, 59 }, Array.ConvertAll(records, r => r.noneBizOnMinutes));
            Assert.Equal(new[] { true, false, true }, Array.ConvertAll(records, r => r.isSatisfied));
        }

        [Fact]
        public void RunningRecordsCollapseAndEveryStatusSurvivesTheTrip()
        {
            DateTime start = new DateTime(2026, 12, 7, 8, 0, 0);
            HVPowerStatusLogDataObject log = new HVPowerStatusLogDataObject();
            log.InitPowerStatusLog(start, HVPowerStatusType.Started);
            for (int i = 1; i <= 4; i++)
            {
                log.UpdateRecord(start.AddMinutes(i), HVPowerStatusType.Running);
            }
            // Four consecutive Running updates collapse to the run's first and last timestamps,
            // giving Started at 8:00, Running at 8:01 and Running at 8:04.
            Assert.Equal(new[] { start, start.AddMinutes(1), start.AddMinutes(4) }, Array.ConvertAll(log.m_PmsLog.records, r => r.date));

            HVPowerStatusType[] statuses = (HVPowerStatusType[])Enum.GetValues(typeof(HVPowerStatusType));
            HVPowerStatusLogDataObject all = new HVPowerStatusLogDataObject();
            // Each enum value once, in value order and with no Init call; no neighbours are equal,
            // so none collapse and every status must come back.
            foreach (HVPowerStatusType status in statuses)
            {
                all.UpdateRecord(start, status);
            }
            HVPowerStatusLogDataObject back = (HVPowerStatusLogDataObject)BaseDataObject.Deserialize(BaseDataObject.Serialize(all));
            Assert.Equal(statuses, Array.ConvertAll(back.m_PmsLog.records, r => r.status));
        }

        [Fact]
        public void BusinessHourPresetsAndCustomHoursSurviveTheTrip()
        {
            // bizDays is indexed by DayOfWeek number: 0 Sunday, 1 Monday, 6 Saturday.
            HVBizDef monday = new HVBizHourDef(HVBizHourType.ExtendedNormalBizHours, 0, 0).bizDays[1];
            Assert.Equal(new object[] { DayOfWeek.Monday, true, 8, 20 }, new object[] { monday.day, monday.IsBizDay, monday.Start, monday.End });
            HVBizDef sunday = new HVBizHourDef(HVBizHourType.NormalBizHours, 0, 0).bizDays[0];
            Assert.False(sunday.IsBizDay);
            HVBizDef saturday = new HVBizHourDef(HVBizHourType.NormalWeekendBizHours, 0, 0).bizDays[6];
            Assert.Equal(new object[] { DayOfWeek.Saturday, true, 8, 17 }, new object[] { saturday.day, saturday.IsBizDay, saturday.Start, saturday.End });
            Assert.Equal(20, new HVBizHourDef(HVBizHourType.ExendedNormalWeekendBizHours, 0, 0).bizDays[0].End);

            HVBizHourDef custom = new HVBizHourDef(HVBizHourType.CustomBizHours, 0, 0);
            // Editing one day's start minute and the enabled flag checks that custom edits, not
            // only the preset type, survive HVBizHourDef's own serializer.
            custom.bizDays[3].StartMin = 30;
            custom.isEnabled = false;
            HVBizHourDef back = HVBizHourDef.Deserialize(typeof(HVBizHourDef), HVBizHourDef.Serialize(custom));

            Assert.Equal(HVBizHourType.CustomBizHours, back.hourType);
            Assert.False(back.isEnabled);
            for (int i = 0; i < 7; i++)
            {
                Assert.True(custom.bizDays[i].Equals(back.bizDays[i]));
            }
        }

        [Fact]
        public void UsageConfigsCompareByPresetOrByEveryCustomDay()
        {
            Assert.True(Config(HVBizHourType.NormalBizHours).Equals(Config(HVBizHourType.NormalBizHours)));
            Assert.False(Config(HVBizHourType.NormalBizHours).Equals(Config(HVBizHourType.ExtendedNormalBizHours)));
            Assert.False(Config(HVBizHourType.NormalBizHours).Equals(null));
            Assert.True(new PowerUsageConfigDataObject().Equals(new PowerUsageConfigDataObject()));
            Assert.False(new PowerUsageConfigDataObject().Equals(Config(HVBizHourType.NormalBizHours)));

            PowerUsageConfigDataObject custom = Config(HVBizHourType.CustomBizHours);
            // The copy has its own bizDays, so editing Friday's end hour changes only the copy and
            // custom configs must then differ day by day.
            PowerUsageConfigDataObject other = (PowerUsageConfigDataObject)BaseDataObject.Deserialize(BaseDataObject.Serialize(custom));
            Assert.True(custom.Equals(other));
            other.bhDef.bizDays[5].End = 18;
            Assert.False(custom.Equals(other));
        }
    }
}
