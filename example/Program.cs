/*
 * Sets logging through registry values, then builds a power-on log and feeds it one minute at a
 * time across two days. The log is initialized with the first day before Feed adds any minutes. It
 * is then serialized to XML and read back, and each day record from the copy is printed before the
 * client id.
 */
using System;
using MelsaVex.Helper.Client;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.DataObject;
using MelsaVex.Helper.Setting;

namespace Example
{
    class Program
    {
        static void Main()
        {
            // Console logging (LogTarget 1) from the INFO level (LogLevel 0) up.
            RegistrySettingMethod.SetValue(RegistrySettingCatalog.LogRoot, "", "LogTarget", 1);
            RegistrySettingMethod.SetValue(RegistrySettingCatalog.LogRoot, "", "LogLevel", 0);

            PowerUsageConfigDataObject config = new PowerUsageConfigDataObject();
            // Set before any Feed call, since every UpdateRecord call receives this config.
            config.bhDef = new HVBizHourDef(HVBizHourType.NormalBizHours, 0, 0);

            // Monday: 30 minutes inside business hours, 90 after them; Tuesday: 60 inside, 10 after.
            DateTime monday = new DateTime(2026, 12, 7);
            HVPowerOnTimesLogDataObject powerLog = new HVPowerOnTimesLogDataObject();
            powerLog.InitPowerOnTimesLog(monday);
            Feed(powerLog, config, monday.AddHours(9), 30);
            Feed(powerLog, config, monday.AddHours(19), 90);
            Feed(powerLog, config, monday.AddDays(1).AddHours(10), 60);
            Feed(powerLog, config, monday.AddDays(1).AddHours(22), 10);

            string xml = BaseDataObject.Serialize(powerLog);
            // The cast assumes Deserialize yields the serialized type; printing readBack shows
            // what survived the round trip.
            HVPowerOnTimesLogDataObject readBack = (HVPowerOnTimesLogDataObject)BaseDataObject.Deserialize(xml);
            foreach (HVPowerOnMinutesRecord record in readBack.m_PmtLog.records)
            {
                Console.WriteLine("{0:yyyy-MM-dd}: business minutes {1}, other minutes {2}, satisfied {3}",
                    record.date, record.bizOnMinutes, record.noneBizOnMinutes, record.isSatisfied);
            }

            Console.WriteLine("Client id: {0}", SELSANIXClient.GetID());
        }

        static void Feed(HVPowerOnTimesLogDataObject powerLog, PowerUsageConfigDataObject config, DateTime start, int minutes)
        {
            // One UpdateRecord per minute: a start at 9:00 with 30 minutes covers 9:00 through
            // 9:29, and zero or negative minutes make no calls.
            for (int i = 0; i < minutes; i++)
            {
                powerLog.UpdateRecord(start.AddMinutes(i), config);
            }
        }
    }
}
