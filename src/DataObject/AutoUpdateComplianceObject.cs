/*
 * Holds an available new version string and its update URL, written and read as two XML text
 * elements of the same names.
 */
using System;
using System.Xml;

namespace MelsaVex.Helper.DataObject
{
    [Serializable]
    public class AutoUpdateComplianceObject : ComplianceBaseObject
    {
        public String NewVersion;
        public String UpdateURL;

        /// <summary>
        /// Passes ComplianceType.AmtGeneralInfo to the base, so this object reports the same
        /// compliance type as the AMT general info object.
        /// </summary>
        public AutoUpdateComplianceObject()
            : base(ComplianceType.AmtGeneralInfo)
        {
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "NewVersion", NewVersion);
            AddTextField(doc, root, "UpdateURL", UpdateURL);
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            GetTextField(doc, root, "NewVersion", ref NewVersion);
            GetTextField(doc, root, "UpdateURL", ref UpdateURL);
            return true;
        }
    }
}
