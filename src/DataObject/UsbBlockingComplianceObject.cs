/*
 * Holds USB blocking settings for the compliance XML pipeline: two flags, a numeric blocking type
 * and a warning message string. SerializeMembers writes them, and DeserializeMembers reads them
 * back.
 */
using System;
using System.Xml;
using MelsaVex.Helper.Logger;

namespace MelsaVex.Helper.DataObject
{
    [Serializable()]
    public class UsbBlockingComplianceObject : ComplianceBaseObject
    {        
        public bool bEnabled;
        public bool bConfigured;
        public uint nBlockingType;
        public string warningMessageList;

        public UsbBlockingComplianceObject()
            : base(2)
        {
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "bEnabled", bEnabled.ToString());
            AddTextField(doc, root, "bConfigured", bConfigured.ToString());
            AddTextField(doc, root, "nBlockingType", nBlockingType.ToString());
            AddTextField(doc, root, "warningMessageList", warningMessageList);
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            string tmpNodeText = "";
            GetTextField(doc, root, "bEnabled", ref tmpNodeText);
            // A flag whose text comes back empty keeps its current value.
            if (tmpNodeText != "")
                bEnabled = bool.Parse(tmpNodeText);
               
            GetTextField(doc, root, "bConfigured", ref tmpNodeText);
            if (tmpNodeText != "")
                bConfigured = bool.Parse(tmpNodeText);

            GetTextField(doc, root, "nBlockingType", ref tmpNodeText);
            // uint.Parse rejects negative or over-range text with an exception, which is not
            // caught here.
            if (tmpNodeText != "")
                nBlockingType = uint.Parse(tmpNodeText);

            // The message list goes straight into the field with no empty check, unlike the other
            // three fields.
            GetTextField(doc, root, "warningMessageList", ref this.warningMessageList);
            return true;
        }
    }
}
