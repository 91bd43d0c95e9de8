/*
 * Carries two backup-related flags through the shared compliance XML pipeline. SerializeMembers
 * writes both flags as text fields, and DeserializeMembers reads them back, leaving a flag at its
 * current value when its field text comes back empty.
 */
using System;
using System.Xml;
using MelsaVex.Helper.Logger;

namespace MelsaVex.Helper.DataObject
{
    [Serializable()]
    public class BackupComplianceObject : ComplianceBaseObject
    {
        public bool bIMSInstalled;
        public bool bRAIDCapable;
        public BackupComplianceObject()
            : base(0)
        {
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "bIMSInstalled", bIMSInstalled.ToString());
            AddTextField(doc, root, "bRAIDCapable", bRAIDCapable.ToString());
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            string tmpNodeText = "";
            GetTextField(doc, root, "bIMSInstalled", ref tmpNodeText);
            if (tmpNodeText != "")
                bIMSInstalled = bool.Parse(tmpNodeText);

            // Reset so that an empty result for the second field is not confused with the first
            // field's text.
            tmpNodeText = "";
            GetTextField(doc, root, "bRAIDCapable", ref tmpNodeText);
            if (tmpNodeText != "")
                bRAIDCapable = bool.Parse(tmpNodeText);            
            return true;
        }
    }
}
