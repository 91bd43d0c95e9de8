/*
 * Stores a timestamp, a started flag and an ID, written as XML text fields and parsed back only
 * when a field's text is non-empty.
 */
using System;
using System.Globalization;
using System.Xml;


namespace MelsaVex.Helper.DataObject
{
    [Serializable()]
    public class PowerMoniterServiceStatus : XmlDataObject
    {
        public DateTime date;
        public bool started;
        public long ID;
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // The round-trip format, paired with RoundtripKind on reading, keeps the date's Kind
            // across serialization.
            AddTextField(doc, root, "date", date.ToString("o", CultureInfo.InvariantCulture));
            AddTextField(doc, root, "started", started.ToString());
            AddTextField(doc, root, "ID", ID.ToString());
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            string tmpNodeText = "";
            GetTextField(doc, root, "date", ref tmpNodeText);
            if (tmpNodeText != "")
                date = DateTime.Parse(tmpNodeText, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);

            GetTextField(doc, root, "started", ref tmpNodeText);
            if (tmpNodeText != "")
                started = bool.Parse(tmpNodeText);

            GetTextField(doc, root, "ID", ref tmpNodeText);
            // long.Parse throws on non-numeric or out-of-range text, and the exception is not
            // handled here.
            if (tmpNodeText != "")
                ID = long.Parse(tmpNodeText);
            return true;
        }
    }

}
