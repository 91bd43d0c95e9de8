/*
 * Holds disk encryption status flags plus a device list string, and maps them to and from XML
 * fields through the compliance base class's serialization hooks.
 */
using System;
using System.Xml;
using MelsaVex.Helper.Logger;

namespace MelsaVex.Helper.DataObject
{
    [Serializable()]
    public class HDEncryptionComplianceObject : ComplianceBaseObject
    {        
        public bool bEnabled;
        public bool bActivation;
        public string deviceList;

        public HDEncryptionComplianceObject()
            : base(1)
        {
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "bEnabled", bEnabled.ToString());
            AddTextField(doc, root, "bActivation", bActivation.ToString());
            AddTextField(doc, root, "deviceList", deviceList);
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            string tmpNodeText = "";
            // A flag keeps its current value when its text comes back empty.
            GetTextField(doc, root, "bEnabled", ref tmpNodeText);
            if (tmpNodeText != "")
                bEnabled = bool.Parse(tmpNodeText);

            GetTextField(doc, root, "bActivation", ref tmpNodeText);
            if (tmpNodeText != "")
                bActivation = bool.Parse(tmpNodeText);

            // The device list is read straight into the field with no empty check, unlike the two
            // flags above.
            GetTextField(doc, root, "deviceList", ref this.deviceList);
            
            return true;
        }
    }
}
