/*
 * Test data object with one string and one integer, round-tripped through the BaseDataObject XML
 * hooks under the names "strfield" and "intfield".
 */
namespace MelsaVex.Helper.DataObject
{
	public class TestConfigDataObject : BaseDataObject
	{
		public string strfield;
		public int intfield;

		public TestConfigDataObject()
			: base(4)
		{
			intfield = 0;
			strfield = "";
		}
		//Serialization functions
		protected override void SerializeMembers(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
		{
			AddTextField(doc, root, "strfield", strfield);
			AddTextField(doc, root, "intfield", intfield.ToString());
		}

		protected override bool DeserializeMembers(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
		{
			string strValue = "";
			//strfield
			GetTextField(doc, root, "strfield", ref strfield);
			//intfield
			strValue = "";
			// The integer goes through a temporary string, so an empty value leaves intfield at
			// its constructor value of 0; non-numeric text makes int.Parse throw.
			GetTextField(doc, root, "intfield", ref strValue);
			if (strValue != "")
			{
				intfield = int.Parse(strValue);
			}
			return true;
		}
	}
}
