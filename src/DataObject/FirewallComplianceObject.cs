/*
 * Models firewall compliance: ThirdPartyFirewallInfo describes one firewall product, and
 * FirewallComplianceObject holds an overall status, the Windows firewall status and a list of
 * those products. Both statuses are written as enum member names and read back by name comparison,
 * with unrecognised text falling back to Unknown. The product list travels as an object array of
 * ThirdPartyFirewallInfo.
 */
using System;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;

namespace MelsaVex.Helper.DataObject
{
     [Serializable]
     public class ThirdPartyFirewallInfo:XmlDataObject
     {
          public Boolean enabled;         
          public String displayName;
          public String versionNumber;

          protected override void SerializeMembers(XmlDocument doc, XmlNode root)
          {
               AddTextField(doc, root, "enabled", enabled.ToString());
               AddTextField(doc, root, "displayName", displayName);
               AddTextField(doc, root, "versionNumber", versionNumber);
          }

          protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
          {
               String strValue = "";

               GetTextField(doc, root, "enabled", ref strValue);
               // Empty text keeps enabled at its current value; non-boolean text makes
               // Boolean.Parse throw.
               if (strValue != "") { enabled = Boolean.Parse(strValue); }

               GetTextField(doc, root, "displayName", ref displayName);
               GetTextField(doc, root, "versionNumber", ref versionNumber);
               return true;
          }
     }

     [Serializable]
     [XmlInclude(typeof(FirewallStatus))]
     [XmlInclude(typeof(ThirdPartyFirewallInfo))]
     [XmlInclude(typeof(WindowsFirewallStatus))]
     public class FirewallComplianceObject : ComplianceBaseObject
     {
          public FirewallStatus Status;
          public WindowsFirewallStatus WindowsFirewallStatus;

          public FirewallComplianceObject() : base(ComplianceType.Firewall) {}

          protected override void SerializeMembers(XmlDocument doc, XmlNode root)
          {
               // Both enums are stored as member names, for example "FirewallEnabled", which
               // DeserializeMembers compares against.
               AddTextField(doc, root, "Status", Status.ToString());
               AddTextField(doc, root, "WindowsFirewallStatus", WindowsFirewallStatus.ToString());

               // No element is written for a null list; reading then still yields an empty,
               // non-null FirewallList.
               if (FirewallList != null)
               { AddObjectArrayField(doc, root, "FirewallList", FirewallList.ToArray()); }
          }

          protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
          {
               String strValue = "";

               GetTextField(doc, root, "Status", ref strValue);
               // Any unrecognised or empty status text resets Status to Unknown here, unlike the
               // anti-virus and anti-spyware objects.
               if (strValue == FirewallStatus.NoFirewall.ToString()) { Status = FirewallStatus.NoFirewall; }
               else if (strValue == FirewallStatus.FirewallDisabled.ToString()) { Status = FirewallStatus.FirewallDisabled; }
               else if (strValue == FirewallStatus.FirewallOutofDate.ToString()) { Status = FirewallStatus.FirewallOutofDate; }
               else if (strValue == FirewallStatus.FirewallEnabled.ToString()) { Status = FirewallStatus.FirewallEnabled; }
               else { Status = FirewallStatus.Unknown; }

               // Cleared so the Status text cannot be compared again if GetTextField leaves the
               // argument untouched.
               strValue = "";

               GetTextField(doc, root, "WindowsFirewallStatus", ref strValue);
               // The type is written with its full namespace because the field
               // WindowsFirewallStatus shares its name.
               if (strValue == MelsaVex.Helper.DataObject.WindowsFirewallStatus.WindowsFirewallEnabled.ToString()) { WindowsFirewallStatus =MelsaVex.Helper.DataObject.WindowsFirewallStatus.WindowsFirewallEnabled; }
               else if (strValue == MelsaVex.Helper.DataObject.WindowsFirewallStatus.WindowsFirewallDisabled.ToString()) { WindowsFirewallStatus =MelsaVex.Helper.DataObject.WindowsFirewallStatus.WindowsFirewallDisabled; }
               else if (strValue == MelsaVex.Helper.DataObject.WindowsFirewallStatus.NotAllConnectionsFiltered.ToString()) { WindowsFirewallStatus = MelsaVex.Helper.DataObject.WindowsFirewallStatus.NotAllConnectionsFiltered; }
               else { WindowsFirewallStatus =  MelsaVex.Helper.DataObject.WindowsFirewallStatus.Unknown; }
          
               XmlDataObject[] outObject = null;
               // Created before reading, so FirewallList is an empty list rather than null when no
               // array is found.
               FirewallList = new ArrayList();

               GetObjectArrayField(doc, root, "FirewallList", ref outObject);
               if (outObject != null)
               {
                    foreach (XmlDataObject obj in outObject)
                    {
                         // A non-ThirdPartyFirewallInfo element throws InvalidCastException and
                         // leaves the list partly filled.
                         ThirdPartyFirewallInfo firewallInfo = (ThirdPartyFirewallInfo)obj;
                         FirewallList.Add(firewallInfo);
                    }
               }

               return true;
          }

          /// <summary>
          /// Holds ThirdPartyFirewallInfo items only; it is declared after the methods but
          /// serialized under the element name "FirewallList".
          /// </summary>
          public ArrayList FirewallList;  //Arraylist<ThirdPartyFirewallInfo>
     }

}
