/*
 * Holds a security-application monitoring configuration (three single MonitoredProcessInfo entries
 * plus an array of them) and converts it to and from XML through the BaseDataObject serialization
 * hooks. SerializeMembers writes the scalar flags as text and each non-null entry as a nested
 * object. DeserializeMembers reads the same element names back, so the names in the two methods
 * must stay identical. IsEqual compares contents field by field and hands each entry to
 * MonitoredProcessInfo.IsEqual.
 */
namespace MelsaVex.Helper.DataObject
{
	public class SecurityAppMonitorConfigDataObject : BaseDataObject
	{
		// ObjectVersion = "1.5"
		public int validId;
		public bool bIsConfigured;
		public bool bIsEnabled;
		public MonitoredProcessInfo Firewall;
		public MonitoredProcessInfo AntiVirus;
		public MonitoredProcessInfo AntiSpyware;
		public MonitoredProcessInfo[] AdvProcesses;

		public SecurityAppMonitorConfigDataObject() : base(6)
		{
			ObjectVersion = "1.5";
		}

		/// <summary>
		/// Only a validId of zero counts as valid; any other value, including one read from XML,
		/// makes this false.
		/// </summary>
		public bool IsValid()
		{
			return (validId == 0);
		}

		//Object content comparison
		public bool IsEqual(SecurityAppMonitorConfigDataObject obj)
		{
			// Two entries match only when both are null or the left one's IsEqual accepts the
			// right. For AdvProcesses the lengths must match, then slots pair by index, so {A,
			// null} equals {A, null} but not {null, A}.
			if (obj == null)
				return false;
			if (validId != obj.validId)
				return false;
			if (bIsConfigured != obj.bIsConfigured)
				return false;
			if (bIsEnabled != obj.bIsEnabled)
				return false;
			if (Firewall != null)
			{
				if (!Firewall.IsEqual(obj.Firewall))
					return false;
			}
			else
			{
				if (obj.Firewall != null)
					return false;
			}
			if (AntiVirus != null)
			{
				if (!AntiVirus.IsEqual(obj.AntiVirus))
					return false;
			}
			else
			{
				if (obj.AntiVirus != null)
					return false;
			}
			if (AntiSpyware != null)
			{
				if (!AntiSpyware.IsEqual(obj.AntiSpyware))
					return false;
			}
			else
			{
				if (obj.AntiSpyware != null)
					return false;
			}
			if (AdvProcesses != null)
			{
				if (obj.AdvProcesses == null)
					return false;
				if (AdvProcesses.GetLength(0) != obj.AdvProcesses.GetLength(0))
					return false;
				int intLength = AdvProcesses.GetLength(0);
				for (int i = 0; i < intLength; i++)
				{
					if (AdvProcesses[i] != null)
					{
						if (!AdvProcesses[i].IsEqual(obj.AdvProcesses[i]))
							return false;
					}
					else
					{
						if (obj.AdvProcesses[i] != null)
							return false;
					}
				}
			}
			else
			{
				if (obj.AdvProcesses != null)
					return false;
			}
			return true;
		}

		//Serialization functions
		protected override void SerializeMembers(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
		{
			AddTextField(doc, root, "validId", validId.ToString());
			AddTextField(doc, root, "IsConfigured", bIsConfigured.ToString());
			AddTextField(doc, root, "IsEnabled", bIsEnabled.ToString());
			// Null entries are left out of the XML rather than written empty; on reading, a null
			// result from GetObjectField leaves the field unassigned.
			if (Firewall != null)
				AddObjectField(doc, root, "Firewall", Firewall);
			if (AntiVirus != null)
				AddObjectField(doc, root, "AntiVirus", AntiVirus);
			if (AntiSpyware != null)
				AddObjectField(doc, root, "AntiSpyware", AntiSpyware);
			if (AdvProcesses != null)
				AddObjectArrayField(doc, root, "AdvProcesses", AdvProcesses);
		}

		protected override bool DeserializeMembers(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
		{
			string strValue = "";

			//validId
			strValue = "";
			// strValue is reset to "" before each read so an empty result skips parsing; int.Parse
			// throws on non-numeric or out-of-range text.
			GetTextField(doc, root, "validId", ref strValue);
			if (strValue != "")
			{
				validId = int.Parse(strValue);
			}

			//IsConfigured
			strValue = "";
			GetTextField(doc, root, "IsConfigured", ref strValue);
			if (strValue != "")
			{
				// bool.Parse accepts the "True"/"False" text that bool.ToString writes, ignoring
				// case, and throws on anything else.
				bIsConfigured = bool.Parse(strValue);
			}

			//IsEnabled
			strValue = "";
			GetTextField(doc, root, "IsEnabled", ref strValue);
			if (strValue != "")
			{
				bIsEnabled = bool.Parse(strValue);
			}

			// Firewall
			XmlDataObject ObjFirewall = null;
			GetObjectField(doc, root, "Firewall", ref ObjFirewall);
			if (ObjFirewall != null)
				Firewall = ObjFirewall as MonitoredProcessInfo;

			// AntiVirus
			XmlDataObject ObjAV = null;
			GetObjectField(doc, root, "AntiVirus", ref ObjAV);
			if (ObjAV != null)
				AntiVirus = ObjAV as MonitoredProcessInfo;

			// AntiSpyware
			XmlDataObject ObjAS = null;
			GetObjectField(doc, root, "AntiSpyware", ref ObjAS);
			if (ObjAS != null)
				AntiSpyware = ObjAS as MonitoredProcessInfo;

			//AdvProcesses
			XmlDataObject[] ObjAP = null;
			GetObjectArrayField(doc, root, "AdvProcesses", ref ObjAP);
			if (ObjAP != null)
			{
				// The array takes the count read, so three stored items give a length-three array;
				// the explicit cast below throws InvalidCastException for an element of another
				// type.
				AdvProcesses = new MonitoredProcessInfo[ObjAP.GetLength(0)];
				int i = 0;
				foreach (XmlDataObject objAdvProcess in ObjAP)
				{
					MonitoredProcessInfo InfoProc = (MonitoredProcessInfo)objAdvProcess;
					AdvProcesses.SetValue(InfoProc, i++);
				}
			}

			return true;
		}

		protected override bool IsRequireCompression()
		{
			return true;
		}

	}

}
