using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using MelsaVex.Helper;
using MelsaVex.Helper.Logger;
using MelsaVex.Helper.DataObject;

namespace MelsaVex.Helper.DataObject
{
    /// <summary>
    /// Weekly business-hour schedule: one HVBizDef per weekday, with whole hours in Start/End and
    /// minutes in StartMin/EndMin.
    /// </summary>
    [XmlRoot("HVBizHourDef")]
    public class HVBizHourDef : XmlDataObject
    {
        public HVBizHourType hourType;

        /// <summary>
        /// When filled by SetBizHourType, the index matches the DayOfWeek value (0 is Sunday, 6 is
        /// Saturday). Deserialized arrays keep whatever order and length the XML held.
        /// </summary>
        public HVBizDef[] bizDays;

        public bool isEnabled;

        /// <summary>
        /// Leaves bizDays null for the deserializer. Do not call SetBizHourType on an object built
        /// this way until bizDays holds seven allocated entries.
        /// </summary>
        public HVBizHourDef()
        { }
        /// <summary>
        /// Overwrites all seven entries with the preset for t. bizDays must have at least seven
        /// non-null elements, otherwise this throws. Every preset uses whole hours with zero
        /// minutes.
        /// </summary>
        public void SetBizHourType(HVBizHourType t)
        {
            this.hourType = t;

            switch (t)
            {
                // Weekdays run 8:00 to 20:00 and the weekend is off, giving 720 minutes per
                // weekday.
                case HVBizHourType.ExtendedNormalBizHours:
                    this.bizDays[0].Start = 0;
                    this.bizDays[0].End = 0;
                    this.bizDays[0].StartMin = 0;
                    this.bizDays[0].EndMin = 0;
                    this.bizDays[0].day = DayOfWeek.Sunday;
                    this.bizDays[0].IsBizDay = false;
                    this.bizDays[1].Start = 8;
                    this.bizDays[1].End = 20;
                    this.bizDays[1].StartMin = 0;
                    this.bizDays[1].EndMin = 0;
                    this.bizDays[1].day = DayOfWeek.Monday;
                    this.bizDays[1].IsBizDay = true;
                    this.bizDays[2].Start = 8;
                    this.bizDays[2].End = 20;
                    this.bizDays[2].StartMin = 0;
                    this.bizDays[2].EndMin = 0;
                    this.bizDays[2].day = DayOfWeek.Tuesday;
                    this.bizDays[2].IsBizDay = true;
                    this.bizDays[3].Start = 8;
                    this.bizDays[3].End = 20;
                    this.bizDays[3].StartMin = 0;
                    this.bizDays[3].EndMin = 0;
                    this.bizDays[3].day = DayOfWeek.Wednesday;
                    this.bizDays[3].IsBizDay = true;
                    this.bizDays[4].Start = 8;
                    this.bizDays[4].End = 20;
                    this.bizDays[4].StartMin = 0;
                    this.bizDays[4].EndMin = 0;
                    this.bizDays[4].day = DayOfWeek.Thursday;
                    this.bizDays[4].IsBizDay = true;
                    this.bizDays[5].Start = 8;
                    this.bizDays[5].End = 20;
                    this.bizDays[5].StartMin = 0;
                    this.bizDays[5].EndMin = 0;
                    this.bizDays[5].day = DayOfWeek.Friday;
                    this.bizDays[5].IsBizDay = true;
                    this.bizDays[6].Start = 0;
                    this.bizDays[6].End = 0;
                    this.bizDays[6].StartMin = 0;
                    this.bizDays[6].EndMin = 0;
                    this.bizDays[6].day = DayOfWeek.Saturday;
                    this.bizDays[6].IsBizDay = false;
                    break;
                // Every day of the week runs 8:00 to 17:00, 540 minutes each.
                case HVBizHourType.NormalWeekendBizHours:
                    this.bizDays[0].Start = 8;
                    this.bizDays[0].End = 17;
                    this.bizDays[0].StartMin = 0;
                    this.bizDays[0].EndMin = 0;
                    this.bizDays[0].day = DayOfWeek.Sunday;
                    this.bizDays[0].IsBizDay = true;
                    this.bizDays[1].Start = 8;
                    this.bizDays[1].End = 17;
                    this.bizDays[1].StartMin = 0;
                    this.bizDays[1].EndMin = 0;
                    this.bizDays[1].day = DayOfWeek.Monday;
                    this.bizDays[1].IsBizDay = true;
                    this.bizDays[2].Start = 8;
                    this.bizDays[2].End = 17;
                    this.bizDays[2].StartMin = 0;
                    this.bizDays[2].EndMin = 0;
                    this.bizDays[2].day = DayOfWeek.Tuesday;
                    this.bizDays[2].IsBizDay = true;
                    this.bizDays[3].Start = 8;
                    this.bizDays[3].End = 17;
                    this.bizDays[3].StartMin = 0;
                    this.bizDays[3].EndMin = 0;
                    this.bizDays[3].day = DayOfWeek.Wednesday;
                    this.bizDays[3].IsBizDay = true;
                    this.bizDays[4].Start = 8;
                    this.bizDays[4].End = 17;
                    this.bizDays[4].StartMin = 0;
                    this.bizDays[4].EndMin = 0;
                    this.bizDays[4].day = DayOfWeek.Thursday;
                    this.bizDays[4].IsBizDay = true;
                    this.bizDays[5].Start = 8;
                    this.bizDays[5].End = 17;
                    this.bizDays[5].StartMin = 0;
                    this.bizDays[5].EndMin = 0;
                    this.bizDays[5].day = DayOfWeek.Friday;
                    this.bizDays[5].IsBizDay = true;
                    this.bizDays[6].Start = 8;
                    this.bizDays[6].End = 17;
                    this.bizDays[6].StartMin = 0;
                    this.bizDays[6].EndMin = 0;
                    this.bizDays[6].day = DayOfWeek.Saturday;
                    this.bizDays[6].IsBizDay = true;
                    break;
                // Every day of the week runs 8:00 to 20:00.
                case HVBizHourType.ExendedNormalWeekendBizHours:
                    this.bizDays[0].Start = 8;
                    this.bizDays[0].End = 20;
                    this.bizDays[0].StartMin = 0;
                    this.bizDays[0].EndMin = 0;
                    this.bizDays[0].day = DayOfWeek.Sunday;
                    this.bizDays[0].IsBizDay = true;
                    this.bizDays[1].Start = 8;
                    this.bizDays[1].End = 20;
                    this.bizDays[1].StartMin = 0;
                    this.bizDays[1].EndMin = 0;
                    this.bizDays[1].day = DayOfWeek.Monday;
                    this.bizDays[1].IsBizDay = true;
                    this.bizDays[2].Start = 8;
                    this.bizDays[2].End = 20;
                    this.bizDays[2].StartMin = 0;
                    this.bizDays[2].EndMin = 0;
                    this.bizDays[2].day = DayOfWeek.Tuesday;
                    this.bizDays[2].IsBizDay = true;
                    this.bizDays[3].Start = 8;
                    this.bizDays[3].End = 20;
                    this.bizDays[3].StartMin = 0;
                    this.bizDays[3].EndMin = 0;
                    this.bizDays[3].day = DayOfWeek.Wednesday;
                    this.bizDays[3].IsBizDay = true;
                    this.bizDays[4].Start = 8;
                    this.bizDays[4].End = 20;
                    this.bizDays[4].StartMin = 0;
                    this.bizDays[4].EndMin = 0;
                    this.bizDays[4].day = DayOfWeek.Thursday;
                    this.bizDays[4].IsBizDay = true;
                    this.bizDays[5].Start = 8;
                    this.bizDays[5].End = 20;
                    this.bizDays[5].StartMin = 0;
                    this.bizDays[5].EndMin = 0;
                    this.bizDays[5].day = DayOfWeek.Friday;
                    this.bizDays[5].IsBizDay = true;
                    this.bizDays[6].Start = 8;
                    this.bizDays[6].End = 20;
                    this.bizDays[6].StartMin = 0;
                    this.bizDays[6].EndMin = 0;
                    this.bizDays[6].day = DayOfWeek.Saturday;
                    this.bizDays[6].IsBizDay = true;
                    break;
                // Weekdays run 8:00 to 17:00 and the weekend is off. CustomBizHours and any value
                // not listed also land here, so passing the custom type to this method replaces
                // existing times with this preset.
                case HVBizHourType.NormalBizHours:
                default:
                    this.bizDays[0].Start = 0;
                    this.bizDays[0].End = 0;
                    this.bizDays[0].StartMin = 0;
                    this.bizDays[0].EndMin = 0;
                    this.bizDays[0].day = DayOfWeek.Sunday;
                    this.bizDays[0].IsBizDay = false;
                    this.bizDays[1].Start = 8;
                    this.bizDays[1].End = 17;
                    this.bizDays[1].StartMin = 0;
                    this.bizDays[1].EndMin = 0;
                    this.bizDays[1].day = DayOfWeek.Monday;
                    this.bizDays[1].IsBizDay = true;
                    this.bizDays[2].Start = 8;
                    this.bizDays[2].End = 17;
                    this.bizDays[2].StartMin = 0;
                    this.bizDays[2].EndMin = 0;
                    this.bizDays[2].day = DayOfWeek.Tuesday;
                    this.bizDays[2].IsBizDay = true;
                    this.bizDays[3].Start = 8;
                    this.bizDays[3].End = 17;
                    this.bizDays[3].StartMin = 0;
                    this.bizDays[3].EndMin = 0;
                    this.bizDays[3].day = DayOfWeek.Wednesday;
                    this.bizDays[3].IsBizDay = true;
                    this.bizDays[4].Start = 8;
                    this.bizDays[4].End = 17;
                    this.bizDays[4].StartMin = 0;
                    this.bizDays[4].EndMin = 0;
                    this.bizDays[4].day = DayOfWeek.Thursday;
                    this.bizDays[4].IsBizDay = true;
                    this.bizDays[5].Start = 8;
                    this.bizDays[5].End = 17;
                    this.bizDays[5].StartMin = 0;
                    this.bizDays[5].EndMin = 0;
                    this.bizDays[5].day = DayOfWeek.Friday;
                    this.bizDays[5].IsBizDay = true;
                    this.bizDays[6].Start = 0;
                    this.bizDays[6].End = 0;
                    this.bizDays[6].StartMin = 0;
                    this.bizDays[6].EndMin = 0;
                    this.bizDays[6].day = DayOfWeek.Saturday;
                    this.bizDays[6].IsBizDay = false;
                    break;
            }
        }
        /// <summary>
        /// Allocates the seven entries before SetBizHourType writes into them. New definitions
        /// start enabled.
        /// </summary>
        public HVBizHourDef(HVBizHourType t, int alertHours, int pDays)
        {
            this.bizDays = new HVBizDef[7];
            for (int i = 0; i < 7; ++i)
                this.bizDays[i] = new HVBizDef();
            this.SetBizHourType(t);
            this.isEnabled = true;
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // hourType is written as the enum name, and DeserializeMembers matches it by exact
            // string.
            AddTextField(doc, root, "hourType", this.hourType.ToString());

            // A null bizDays writes no element. Reading such XML leaves bizDays untouched.
            if (this.bizDays != null)
            {
                AddObjectArrayField(doc, root, "bizDays", this.bizDays);
            }

            AddTextField(doc, root, "isEnabled", this.isEnabled.ToString());
        }
        /// <summary>
        /// Restores fields as stored and does not call SetBizHourType. bizDays is therefore exactly
        /// what the XML holds, even when it disagrees with hourType.
        /// </summary>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            String text = "";

            GetTextField(doc, root, "hourType", ref text);
            if (text == HVBizHourType.ExtendedNormalBizHours.ToString())
            {
                this.hourType = HVBizHourType.ExtendedNormalBizHours;
            }
            else if (text == HVBizHourType.NormalWeekendBizHours.ToString())
            {
                this.hourType = HVBizHourType.NormalWeekendBizHours;
            }
            else if (text == HVBizHourType.ExendedNormalWeekendBizHours.ToString())
            {
                this.hourType = HVBizHourType.ExendedNormalWeekendBizHours;
            }
            else if (text == HVBizHourType.CustomBizHours.ToString())
            {
                this.hourType = HVBizHourType.CustomBizHours;
            }
            else
            {
                // Missing, empty or unrecognised text falls back to NormalBizHours instead of
                // failing.
                this.hourType = HVBizHourType.NormalBizHours;
            }

            XmlDataObject[] tempBizDays = null;
            GetObjectArrayField(doc, root, "bizDays", ref tempBizDays);
            // Every element must be an HVBizDef, or the cast throws InvalidCastException.
            if (tempBizDays != null)
            {
                this.bizDays = new HVBizDef[tempBizDays.GetLength(0)];
                int k = 0;
                foreach (XmlDataObject temp in tempBizDays)
                {
                    HVBizDef realdata = (HVBizDef)temp;
                    this.bizDays.SetValue(realdata, k++);
                }
            }

            // Cleared so a missing isEnabled field is seen as empty instead of reusing the
            // hourType text. In that case isEnabled keeps its current value.
            text = "";
            GetTextField(doc, root, "isEnabled", ref text);
            if (text != "")
            {
                this.isEnabled = Boolean.Parse(text);
            }

            return true;
        }
        /// <summary>
        /// Returns an empty string when serialization throws. The exception message is logged and
        /// not rethrown.
        /// </summary>
        public static string Serialize(HVBizHourDef obj)
        {
            string result = "";
            try
            {
                result = obj.SerializeObject();
            }
            catch (System.Exception e)
            {
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "Serialize", "{0}", e.Message);
            }
            return result;
        }
        /// <summary>
        /// Creates an instance by full name from the type's own assembly. type must be HVBizHourDef
        /// or a subclass with a public parameterless constructor. Returns null when creation or
        /// parsing fails, after logging. A null from CreateInstance also returns null, but without
        /// a log entry.
        /// </summary>
        public static HVBizHourDef Deserialize(Type type, string data)
        {
            HVBizHourDef obj = null;
            try
            {
                Assembly resAssembly = Assembly.GetAssembly(type);

                obj = (HVBizHourDef)resAssembly.CreateInstance(type.FullName);
                if (obj != null)
                {
                    obj.DeserializeObject(data);
                }
            }
            catch (System.Exception e)
            {
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "Deserialize", "{0}", e.Message);
                obj = null;
            }
            return obj;
        }
    }
    /// <summary>
    /// save the power status one time record.
    /// </summary>
    public class HVPowerStatusRecord : XmlDataObject
    {
        /// <summary>
        /// record the time of the status.
        /// </summary>
        [XmlAttribute("date")]
        public DateTime date;

        /// <summary>
        /// record the status.
        /// </summary>
        [XmlAttribute("status")]
        public HVPowerStatusType status;

        /// <summary>
        /// constructor.
        /// </summary>
        public HVPowerStatusRecord()
        { }

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="s"></param>
        public HVPowerStatusRecord(System.DateTime d, HVPowerStatusType s)
        {
            this.date = d;
            this.status = s;
        }

        /// <summary>
        /// serialize.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // The "o" format writes the round-trip form including DateTimeKind, which
            // DateTimeStyles.RoundtripKind restores on read. Local, UTC and unspecified dates
            // therefore come back with the same kind.
            AddTextField(doc, root, "date", this.date.ToString("o", CultureInfo.InvariantCulture));
            AddTextField(doc, root, "status", this.status.ToString());
        }

        /// <summary>
        /// deserialize.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            String text = String.Empty;

            GetTextField(doc, root, "date", ref text);
            // A missing date leaves the current value.
            if (!String.IsNullOrEmpty(text))
            {
                this.date = DateTime.Parse(text, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);
            }
            GetTextField(doc, root, "status", ref text);
            // Status is matched by exact enum name. Any text not listed, including Shutdown itself
            // and a missing field, becomes Shutdown. A value added to HVPowerStatusType needs a
            // branch here, or it reads back as Shutdown.
            if (text == HVPowerStatusType.Started.ToString())
            {
                this.status = HVPowerStatusType.Started;
            }
            else if (text == HVPowerStatusType.Running.ToString())
            {
                this.status = HVPowerStatusType.Running;
            }
            else if (text == HVPowerStatusType.Suspend.ToString())
            {
                this.status = HVPowerStatusType.Suspend;
            }
            else if (text == HVPowerStatusType.Resume.ToString())
            {
                this.status = HVPowerStatusType.Resume;
            }
            else if (text == HVPowerStatusType.Stopped.ToString())
            {
                this.status = HVPowerStatusType.Stopped;
            }
            else if (text == HVPowerStatusType.SystemTimeChanged.ToString())
            {
                this.status = HVPowerStatusType.SystemTimeChanged;
            }
            else if (text == HVPowerStatusType.Unknown.ToString())
            {
                this.status = HVPowerStatusType.Unknown;
            }
            else if (text == HVPowerStatusType.ConfigChanged.ToString())
            {
                this.status = HVPowerStatusType.ConfigChanged;
            }
            else if (text == HVPowerStatusType.PolicyDisabled.ToString())
            {
                this.status = HVPowerStatusType.PolicyDisabled;
            }
            else if (text == HVPowerStatusType.PolicyEnabled.ToString())
            {
                this.status = HVPowerStatusType.PolicyEnabled;
            }
            else if (text == HVPowerStatusType.PolicyChangedAndDisabled2Enabled.ToString())
            {
                this.status = HVPowerStatusType.PolicyChangedAndDisabled2Enabled;
            }
            else if (text == HVPowerStatusType.PolicyChangedAndEnabled2Disabled.ToString())
            {
                this.status = HVPowerStatusType.PolicyChangedAndEnabled2Disabled;
            }
            else if (text == HVPowerStatusType.TimezoneChanged.ToString())
            {
                this.status = HVPowerStatusType.TimezoneChanged;
            }
            else if (text == HVPowerStatusType.AC2DC.ToString())
            {
                this.status = HVPowerStatusType.AC2DC;
            }
            else if (text == HVPowerStatusType.DC2AC.ToString())
            {
                this.status = HVPowerStatusType.DC2AC;
            }
            else if (text == HVPowerStatusType.None.ToString())
            {
                this.status = HVPowerStatusType.None;
            }
            else if (text == HVPowerStatusType.PolicyAssigned.ToString())
            {
                this.status = HVPowerStatusType.PolicyAssigned;
            }
            else if (text == HVPowerStatusType.PolicyRemoved.ToString())
            {
                this.status = HVPowerStatusType.PolicyRemoved;
            }
            else if (text == HVPowerStatusType.PolicyChangedAndEnabled.ToString())
            {
                this.status = HVPowerStatusType.PolicyChangedAndEnabled;
            }
            else if (text == HVPowerStatusType.PolicyChangedAndDisabled.ToString())
            {
                this.status = HVPowerStatusType.PolicyChangedAndDisabled;
            }
            else
            {
                this.status = HVPowerStatusType.Shutdown;
            }
            return true;
        }
    }
    /// <summary>
    /// save one day's power on length records(total).
    /// </summary>
    public class HVPowerOnMinutesRecord : XmlDataObject
    {
        /// <summary>
        /// record the date.
        /// </summary>
        [XmlAttribute("date")]
        public DateTime date;

        /// <summary>
        /// record the power on length within business time.
        /// </summary>
        [XmlAttribute("bizOnMinutes")]
        public int bizOnMinutes;

        /// <summary>
        /// record the power on length within non business time.
        /// </summary>
        [XmlAttribute("noneBizOnMinutes")]
        public int noneBizOnMinutes;

        /// <summary>
        /// the flag tell us that the configuration is satisfied.
        /// </summary>
        [XmlAttribute("isSatisfied")]
        public bool isSatisfied;

        /// <summary>
        /// constructor.
        /// </summary>
        public HVPowerOnMinutesRecord()
        { }

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="d"></param>
        public HVPowerOnMinutesRecord(System.DateTime d)
        {
            // A fresh day starts with zero minutes and counts as satisfied until UpdateRecord
            // finds too many non-business minutes.
            this.date = d;
            this.bizOnMinutes = 0;
            this.noneBizOnMinutes = 0;
            this.isSatisfied = true;
        }

        /// <summary>
        /// serialize.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // UpdateRecord finds a day's record by exact equality with midnight of that day, so
            // the full date must survive the round trip unchanged.
            AddTextField(doc, root, "date", this.date.ToString("o", CultureInfo.InvariantCulture));
            AddTextField(doc, root, "bizOnMinutes", this.bizOnMinutes.ToString());
            AddTextField(doc, root, "noneBizOnMinutes", this.noneBizOnMinutes.ToString());
            AddTextField(doc, root, "isSatisfied", this.isSatisfied.ToString());
        }

        /// <summary>
        /// deserialize.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            String text = "";

            GetTextField(doc, root, "date", ref text);
            if (text != "")
            {
                this.date = DateTime.Parse(text, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);
            }

            // Each field is reset before reading, so a missing field yields 0 (or true for
            // isSatisfied) rather than a value left from an earlier read.
            text = "";
            this.bizOnMinutes = 0;
            GetTextField(doc, root, "bizOnMinutes", ref text);
            if (text != "")
            {
                this.bizOnMinutes = Int32.Parse(text);
            }

            text = "";
            this.noneBizOnMinutes = 0;
            GetTextField(doc, root, "noneBizOnMinutes", ref text);
            if (text != "")
            {
                this.noneBizOnMinutes = Int32.Parse(text);
            }

            text = "";
            this.isSatisfied = true;
            GetTextField(doc, root, "isSatisfied", ref text);
            if (text != "")
            {
                this.isSatisfied = Boolean.Parse(text);
            }
            return true;
        }

    }
    /// <summary>
    /// for the Power on time hours.
    /// </summary>
    [XmlRoot("HVPowerOnTimesLog")]
    public class HVPowerOnTimesLog : XmlDataObject
    {
        /// <summary>
        /// record all the power on time.
        /// </summary>
        [XmlArray("HVPowerOnTimesRecords")]
        public HVPowerOnMinutesRecord[] records;

        /// <summary>
        /// serialization.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // A null array writes no element. On read, an absent element leaves records unchanged.
            if (this.records != null)
            {
                AddObjectArrayField(doc, root, "records", this.records);
            }
        }

        /// <summary>
        /// deserialization.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            XmlDataObject[] tempRecords = null;
            GetObjectArrayField(doc, root, "records", ref tempRecords);
            // Stored order is kept. UpdateRecord relies on records being ascending by date, with
            // one entry per day.
            if (tempRecords != null)
            {
                this.records = new HVPowerOnMinutesRecord[tempRecords.GetLength(0)];
                int k = 0;
                foreach (XmlDataObject temp in tempRecords)
                {
                    HVPowerOnMinutesRecord realdata = (HVPowerOnMinutesRecord)temp;
                    this.records.SetValue(realdata, k++);
                }
            }
            return true;
        }
    }
    /// <summary>
    /// for the Power on status.
    /// </summary>
    [XmlRoot("HVPowerStatusLog")]
    public class HVPowerStatusLog : XmlDataObject
    {
        /// <summary>
        /// save the power status records.
        /// </summary>
        [XmlArray("HVPowerStatusRecords")]
        public HVPowerStatusRecord[] records;

        /// <summary>
        /// serialize.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            if (this.records != null)
            {
                AddObjectArrayField(doc, root, "records", this.records);
            }
        }

        /// <summary>
        /// deserialize.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            XmlDataObject[] tempRecords = null;
            GetObjectArrayField(doc, root, "records", ref tempRecords);
            // Stored order is kept. UpdateRecord in HVPowerStatusLogDataObject reads the last two
            // entries as the most recent.
            if (tempRecords != null)
            {
                this.records = new HVPowerStatusRecord[tempRecords.GetLength(0)];
                int k = 0;
                foreach (XmlDataObject temp in tempRecords)
                {
                    HVPowerStatusRecord realdata = (HVPowerStatusRecord)temp;
                    this.records.SetValue(realdata, k++);
                }
            }
            return true;
        }
    }
}
