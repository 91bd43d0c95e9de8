/*
 * Checks IsEqual and IsValid on SecurityAppMonitorConfigDataObject after a serialization round
 * trip, changing one field at a time and putting it back to show which differences break equality.
 */
using MelsaVex.Helper.DataObject;
using Xunit;

namespace SELSANIXHelper.Tests
{
    public class SecurityAppMonitorTests
    {
        static SecurityAppMonitorConfigDataObject Config()
        {
            SecurityAppMonitorConfigDataObject config = new SecurityAppMonitorConfigDataObject();
            config.bIsConfigured = true;
            config.bIsEnabled = true;
            config.Firewall = new MonitoredProcessInfo("{F}", "fw.exe", "Firewall", true, true, false);
            config.AntiVirus = new MonitoredProcessInfo("{V}", "av.exe", "Virus", true, false, true);
            config.AdvProcesses = new[] { new MonitoredProcessInfo("{A}", "a.exe", "A", false, true, true), new MonitoredProcessInfo("{B}", "b.exe", "B", true, true, true) };
            return config;
        }

        [Fact]
        public void ConfigIsEqualAfterTheTripAndNotWithOneFieldChanged()
        {
            SecurityAppMonitorConfigDataObject config = Config();
            SecurityAppMonitorConfigDataObject back = (SecurityAppMonitorConfigDataObject)BaseDataObject.Deserialize(BaseDataObject.Serialize(config));
            Assert.True(config.IsEqual(back));
            Assert.True(back.IsValid());
            Assert.False(config.IsEqual(null));

            back.AdvProcesses[1].bIsSelected = false;
            Assert.False(config.IsEqual(back));
            // SetInfo copies the original entry's fields back, restoring equality.
            back.AdvProcesses[1].SetInfo(config.AdvProcesses[1]);
            Assert.True(config.IsEqual(back));

            // An AntiSpyware entry on one side and null on the other is unequal in both
            // directions.
            back.AntiSpyware = new MonitoredProcessInfo();
            Assert.False(config.IsEqual(back));
            Assert.False(back.IsEqual(config));
            back.AntiSpyware = null;

            // Dropping one advanced process makes the lists differ in length.
            back.AdvProcesses = new[] { back.AdvProcesses[0] };
            Assert.False(config.IsEqual(back));

            back = Config();
            // A validId of 3 makes the config invalid and unequal to an otherwise identical one.
            back.validId = 3;
            Assert.False(back.IsValid());
            Assert.False(config.IsEqual(back));
        }
    }
}
