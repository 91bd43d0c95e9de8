/*
 * Defines configuration data objects, each constructed with its own numeric identifier for
 * BaseDataObject, plus the per-day business-hour record. The three Intel configuration classes
 * carry no fields, so they write nothing and report every read as successful.
 * PowerUsageConfigDataObject stores an optional HVBizHourDef under "bhDef" and compares two
 * configurations by hour type and, for custom hours, by seven per-day entries. HVBizDef writes its
 * six fields as text, reads them back by the same names and compares them field by field.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace MelsaVex.Helper.DataObject
{
    /// <summary>
    /// Class IntelMSTConfigDataObject
    /// Represents the Intel MST base config object.
    /// </summary>
    public class IntelMSTConfigDataObject : BaseDataObject
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public IntelMSTConfigDataObject()
            : base(0)
        {
        }

        /// <summary>
        /// No fields, so nothing is written; the Danbury and USB classes below follow the same
        /// pattern.
        /// </summary>
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            // Returns true because there is nothing to read.
            return true;
        }
    }

    /// <summary>
    /// Class IntelDanburyConfigDataObject
    /// Represents the Intel Danbury base config object.
    /// </summary>
    public class IntelDanburyConfigDataObject : BaseDataObject
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public IntelDanburyConfigDataObject()
            : base(1)
        {
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            return true;
        }
    }

    /// <summary>
    /// Class IntelUSBConfigDataObject
    /// Represents the Intel USB provision base config object.
    /// </summary>
    public class IntelUSBConfigDataObject : BaseDataObject
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public IntelUSBConfigDataObject()
            : base(2)
        {
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            return true;
        }
    }

    /// <summary>
    /// Class PowerUsageConfigDataObject
    /// Represents the root level object for PowerUsage
    /// </summary>
    public class PowerUsageConfigDataObject : BaseDataObject
    {
        /// <summary>
        /// Null until set or read; while it is null, SerializeMembers writes no bhDef element.
        /// </summary>
        public HVBizHourDef bhDef;
        /// <summary>
        /// Constructor.
        /// </summary>
        public PowerUsageConfigDataObject()
            : base(3)
        {
            bhDef = null;
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            if (bhDef != null)
            {
                AddObjectField(doc, root, "bhDef", bhDef);
            }
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            XmlDataObject tempBizHourDef = null;

            GetObjectField(doc, root, "bhDef", ref tempBizHourDef);
            if (tempBizHourDef != null)
            {
                // The as cast yields null when the stored object is not an HVBizHourDef, which
                // leaves bhDef null.
                bhDef = tempBizHourDef as HVBizHourDef;
            }

            return true;
        }

        /// <summary>
        /// A null argument gives false; if either side lacks bhDef, they are equal only when both
        /// lack it; a different hourType gives false; for CustomBizHours all seven day entries must
        /// be equal; any other matching hourType counts as equal.
        /// </summary>
        public bool Equals(PowerUsageConfigDataObject obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this.bhDef == null || obj.bhDef == null)
            {
                return this.bhDef == obj.bhDef;
            }

            if (this.bhDef.hourType != obj.bhDef.hourType)
            {
                return false;
            }

            if (this.bhDef.hourType == HVBizHourType.CustomBizHours)
            {
                // Requires both bizDays to have entries at indices 0 to 6, otherwise the indexer
                // throws IndexOutOfRangeException.
                for (int i = 0; i < 7; ++i)
                {
                    if (!this.bhDef.bizDays[i].Equals(obj.bhDef.bizDays[i]))
                    {
                        return false;
                    }
                }
            }
            else
            {
                // hourType has already been found equal above, so this branch returns true.
                return this.bhDef.hourType == obj.bhDef.hourType;
            }

            return true;
        }
    }


    /// <summary>
    /// Class HVBizDef
    /// Represents the business day/hour object
    /// </summary>
    public class HVBizDef : XmlDataObject
    {
        [XmlAttribute("day")]
        public DayOfWeek day;
        [XmlAttribute("IsBizDay")]
        public Boolean IsBizDay;
        [XmlAttribute("Start")]
        public Int32 Start;
        [XmlAttribute("StartMin")]
        public Int32 StartMin;
        [XmlAttribute("End")]
        public Int32 End;
        [XmlAttribute("EndMin")]
        public Int32 EndMin;

        /// <summary>
        /// Compares all six fields; def must not be null, since its fields are read directly.
        /// </summary>
        public bool Equals(HVBizDef def)
        {
            return (day == def.day 
                && IsBizDay == def.IsBizDay
                && Start == def.Start
                && StartMin == def.StartMin
                && End == def.End
                && EndMin == def.EndMin);
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // day is written as its English enum name, e.g. "Monday", which DeserializeMembers
            // compares by name.
            AddTextField(doc, root, "day", day.ToString());
            AddTextField(doc, root, "IsBizDay", IsBizDay.ToString());
            AddTextField(doc, root, "Start", Start.ToString());
            AddTextField(doc, root, "StartMin", StartMin.ToString());
            AddTextField(doc, root, "End", End.ToString());
            AddTextField(doc, root, "EndMin", EndMin.ToString());
        }

        /// <summary>
        /// Deserializes HV biz Def object
        /// </summary>
        /// <param name="doc">XML document to read the current object's state from it.</param> 
        /// <param name="root">Root node to start deserializing from.</param>
        /// <returns>true/false value.</returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            string tempData = "";
            GetTextField(doc, root, "day", ref tempData);
            // Sunday is never tested by name, so "Sunday", missing text and any unrecognised text
            // all become Sunday.
            if (tempData == DayOfWeek.Monday.ToString())
            {
                day = DayOfWeek.Monday;
            }
            else if (tempData == DayOfWeek.Tuesday.ToString())
            {
                day = DayOfWeek.Tuesday;
            }
            else if (tempData == DayOfWeek.Wednesday.ToString())
            {
                day = DayOfWeek.Wednesday;
            }
            else if (tempData == DayOfWeek.Thursday.ToString())
            {
                day = DayOfWeek.Thursday;
            }
            else if (tempData == DayOfWeek.Friday.ToString())
            {
                day = DayOfWeek.Friday;
            }
            else if (tempData == DayOfWeek.Saturday.ToString())
            {
                day = DayOfWeek.Saturday;
            }
            else
            {
                day = DayOfWeek.Sunday;
            }
            
            GetTextField(doc, root, "IsBizDay", ref tempData);
            // Boolean.Parse accepts "True" or "False" as written by ToString above, ignoring case,
            // and throws FormatException for other text.
            if (tempData != "")
            {
                IsBizDay = Boolean.Parse(tempData);
            }
            // Each of the four numeric fields is parsed with Int32.Parse only when text is
            // present, and non-numeric text throws.
            GetTextField(doc, root, "Start", ref tempData);
            if (tempData != "")
            {
                Start = Int32.Parse(tempData);
            }
            GetTextField(doc, root, "StartMin", ref tempData);
            if (tempData != "")
            {
                StartMin = Int32.Parse(tempData);
            }
            GetTextField(doc, root, "End", ref tempData);
            if (tempData != "")
            {
                End = Int32.Parse(tempData);
            }
            GetTextField(doc, root, "EndMin", ref tempData);
            if (tempData != "")
            {
                EndMin = Int32.Parse(tempData);
            }

            return true;
        }

    }
}
