/*
 * Records one day's power-on figures as XML. SerializeMembers writes each field as text, and
 * DeserializeMembers parses it back, skipping any field whose text is empty.
 */
using System;
using System.Globalization;
using System.Xml;


namespace MelsaVex.Helper.DataObject
{
    [Serializable()]
    public class PowerCompliancePerDay : XmlDataObject
    {
        public DateTime date;
        public bool IsBizDay;  //가용영업일여부
        public int BizPowerOnMinutes;  //가용영업일 파워온 실행 시간
        public int NonBizPowerOnMinutes;  //비가용영업일 파워온 실행 시간
        public bool IsSatisfied;  //일별 파워온 적용2을 만족하는지 여부
        public long ID;
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // The "o" round-trip format keeps the date's Kind and, for local times, its offset, so
            // the parse below can restore it.
            AddTextField(doc, root, "date", date.ToString("o", CultureInfo.InvariantCulture));
            AddTextField(doc, root, "IsBizDay", IsBizDay.ToString());
            AddTextField(doc, root, "BizPowerOnMinutes", BizPowerOnMinutes.ToString());
            AddTextField(doc, root, "NonBizPowerOnMinutes", NonBizPowerOnMinutes.ToString());
            AddTextField(doc, root, "IsSatisfied", IsSatisfied.ToString());
            AddTextField(doc, root, "ID", ID.ToString());
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            string tmpNodeText = "";
            GetTextField(doc, root, "date", ref tmpNodeText);
            if (tmpNodeText != "")
                date = DateTime.Parse(tmpNodeText, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);

            GetTextField(doc, root, "IsBizDay", ref tmpNodeText);
            if (tmpNodeText != "")
                IsBizDay = bool.Parse(tmpNodeText);

            GetTextField(doc, root, "BizPowerOnMinutes", ref tmpNodeText);
            // int.Parse throws on text that is not a whole number or exceeds the int range, and
            // nothing here catches it, so the exception reaches the caller.
            if (tmpNodeText != "")
                BizPowerOnMinutes = int.Parse(tmpNodeText);

            GetTextField(doc, root, "NonBizPowerOnMinutes", ref tmpNodeText);
            if (tmpNodeText != "")
                NonBizPowerOnMinutes = int.Parse(tmpNodeText);
            
            GetTextField(doc, root, "IsSatisfied", ref tmpNodeText);
            if (tmpNodeText != "")
                IsSatisfied = bool.Parse(tmpNodeText);

            GetTextField(doc, root, "ID", ref tmpNodeText);
            if (tmpNodeText != "")
                ID = long.Parse(tmpNodeText);
            return true;
        }
        
    }

}
