/*
 * Wraps one string setting in an XML-serializable object, sets version "2.0" in the constructor,
 * and writes and reads the setting under the element name "strField".
 */
namespace MelsaVex.Helper.DataObject
{
    public class SecurityAppMonitorConfigDataObject2 : BaseDataObject
    {
        // ObjectVersion = "2.0"
        public string strField = "";

        public SecurityAppMonitorConfigDataObject2()
            : base(6)
        {
            ObjectVersion = "2.0";
        }

        //Serialization functions
        protected override void SerializeMembers(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
        {
            AddTextField(doc, root, "strField", strField);
        }

        /// <summary>
        /// Reads straight into strField by reference, so no parsing step can fail, and the ""
        /// initializer stays the value until GetTextField writes one.
        /// </summary>
        protected override bool DeserializeMembers(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
        {
            //strField
            GetTextField(doc, root, "strField", ref strField);
            return true;
        }

        protected override bool IsRequireCompression()
        {
            return true;
        }
    }
}
