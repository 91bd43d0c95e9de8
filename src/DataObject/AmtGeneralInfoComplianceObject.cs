/*
 * Carries a device's AMT general information as five text fields and converts them to and from XML
 * through the base class's text-field helpers. Both directions use the same five element names, so
 * a serialized object reads back field for field.
 */
using System;
using System.Xml;

namespace MelsaVex.Helper.DataObject
{
    [Serializable]
    public class AmtGeneralInfoComplianceObject : ComplianceBaseObject
    {
        public String AmtEnabled;
        public String AmtSupport;
        public String AmtVersion;
        public String ProvisionState;
        public String AmtSku;

        public AmtGeneralInfoComplianceObject()
            : base(ComplianceType.AmtGeneralInfo)
        {
             // Assigned after the base constructor has run, so this version string replaces any
             // value the base set.
             ObjectVersion = "1.5";
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "AmtEnabled", AmtEnabled);
            AddTextField(doc, root, "AmtSupport", AmtSupport);
            AddTextField(doc, root, "AmtVersion", AmtVersion);
            AddTextField(doc, root, "ProvisionState", ProvisionState);
            AddTextField(doc, root, "AmtSku", AmtSku);
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            GetTextField(doc, root, "AmtEnabled", ref AmtEnabled);
            GetTextField(doc, root, "AmtSupport", ref AmtSupport);
            GetTextField(doc, root, "AmtVersion", ref AmtVersion);
            GetTextField(doc, root, "ProvisionState", ref ProvisionState);
            GetTextField(doc, root, "AmtSku", ref AmtSku);
            // Returns true whatever the XML held.
            return true;
        }
    }
}
