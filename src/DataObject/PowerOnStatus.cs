/*
 * Stores a timestamp, ID, status code and info text as XML fields, parsing the numbers and the
 * date back only when their text is present.
 */
using System;
using System.Globalization;
using System.Xml;


namespace MelsaVex.Helper.DataObject
{
    [Serializable()]
    public class PowerOnStatus : XmlDataObject
    {
        public DateTime date;
        public long ID;

        public int StatusId;
        public string Info;

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "date", date.ToString("o", CultureInfo.InvariantCulture));
            AddTextField(doc, root, "ID", ID.ToString());
            AddTextField(doc, root, "StatusId", StatusId.ToString());
            AddTextField(doc, root, "Info", Info);
        }
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            // string.IsNullOrEmpty guards against both null and empty text before each parse.
            string tmpNodeText = string.Empty;
            GetTextField(doc, root, "date", ref tmpNodeText);
            if (!string.IsNullOrEmpty(tmpNodeText))
                date = DateTime.Parse(tmpNodeText, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);

            // Reset before every read so that each field starts from an empty string.
            tmpNodeText = string.Empty;
            GetTextField(doc, root, "ID", ref tmpNodeText);
            if (!string.IsNullOrEmpty(tmpNodeText))
                ID = long.Parse(tmpNodeText);

            tmpNodeText = string.Empty;
            GetTextField(doc, root, "StatusId", ref tmpNodeText);
            if (!string.IsNullOrEmpty(tmpNodeText))
                StatusId = Int32.Parse(tmpNodeText);

            tmpNodeText = string.Empty;
            GetTextField(doc, root, "Info", ref tmpNodeText);
            // Info is assigned without a check, so it receives whatever text the read produced,
            // including an empty string.
            Info = tmpNodeText;
            return true;
        }
    }
}
