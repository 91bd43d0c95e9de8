/*
 * A simple test compliance object holding a boolean result and an information string,
 * round-tripped as two XML text elements.
 */
using System;
using System.Xml;

namespace MelsaVex.Helper.DataObject
{
    [Serializable]
    public class TestComplianceObject : ComplianceBaseObject
    {
        public Boolean bSatisfied;
        public String strInfo;

        /// <summary>
        /// Reports ComplianceType.AmtGeneralInfo to the base class.
        /// </summary>
        public TestComplianceObject()
            : base(ComplianceType.AmtGeneralInfo)
        {
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "bSatisfied", bSatisfied.ToString());
            AddTextField(doc, root, "strInfo", strInfo);
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            String strValue = "";

            GetTextField(doc, root, "bSatisfied", ref strValue);
            // Empty text keeps bSatisfied unchanged; non-boolean text makes Boolean.Parse throw.
            if (strValue != "") { bSatisfied = Boolean.Parse(strValue); }

            GetTextField(doc, root, "strInfo", ref strInfo);
            return true;
        }
    }
}
