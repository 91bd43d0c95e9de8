/*
 * Models anti-virus compliance: AntiVirusInfo describes one installed product, and
 * AntiVirusComplianceObject holds an overall status plus a list of those products. Both round-trip
 * through XML with the base helpers. The status is written as its enum member name and the list as
 * an object array, whose elements are cast back to AntiVirusInfo on read.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

namespace MelsaVex.Helper.DataObject
{     
     [Serializable]
     public class AntiVirusInfo:XmlDataObject
     {
          public Boolean onAccessScanningEnabled;
          public String displayName;
          public String versionNumber;
          public Boolean productUptoDate;

          protected override void SerializeMembers(XmlDocument doc, XmlNode root)
          {
               AddTextField(doc, root, "onAccessScanningEnabled", onAccessScanningEnabled.ToString());
               AddTextField(doc, root, "displayName", displayName);
               AddTextField(doc, root, "versionNumber", versionNumber);
               AddTextField(doc, root, "productUptoDate", productUptoDate.ToString());
          }

          protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
          {
               String strValue = "";

               GetTextField(doc, root, "onAccessScanningEnabled", ref strValue);
               // Empty text keeps the current value, which is false on a new object; non-boolean
               // text makes Boolean.Parse throw, and it is not caught.
               if (strValue != "") { onAccessScanningEnabled = Boolean.Parse(strValue); }

               GetTextField(doc, root, "displayName", ref displayName);

               GetTextField(doc, root, "versionNumber", ref versionNumber);


               GetTextField(doc, root, "productUptoDate", ref strValue);
               if (strValue != "") { productUptoDate = Boolean.Parse(strValue); }
               return true;
          }
     }

     [Serializable]
     [XmlInclude(typeof(AntiVirusStatus))]
     [XmlInclude(typeof(AntiVirusInfo))]
     public class AntiVirusComplianceObject : ComplianceBaseObject
     {
          public AntiVirusStatus Status;

          /// <summary>
          /// Expected to hold only AntiVirusInfo items; the element name written and read is
          /// "AntiViruseList", spelled like the field, so both sides must change together.
          /// </summary>
          public ArrayList AntiViruseList;  //Arraylist<AntiVirusInfo>

          public AntiVirusComplianceObject() : base(ComplianceType.AntiVirus){ }

          protected override void SerializeMembers(XmlDocument doc, XmlNode root)
          {
               AddTextField(doc, root, "Status", Status.ToString());

               if (AntiViruseList != null)
               { AddObjectArrayField(doc, root, "AntiViruseList", AntiViruseList.ToArray()); }
          }

          protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
          {
               String strValue = "";

               GetTextField(doc, root, "Status", ref strValue);
               // Text that matches none of the five member names leaves Status at its current
               // value.
               if (strValue == AntiVirusStatus.Unknown.ToString()) { Status = AntiVirusStatus.Unknown; }
               else if (strValue == AntiVirusStatus.NoAntiVirus.ToString()) { Status = AntiVirusStatus.NoAntiVirus; }
               else if (strValue == AntiVirusStatus.AntiVirusDisabled.ToString()) { Status = AntiVirusStatus.AntiVirusDisabled; }
               else if (strValue == AntiVirusStatus.AntiVirusEnabled.ToString()) { Status = AntiVirusStatus.AntiVirusEnabled; }
               else if (strValue == AntiVirusStatus.AntiVirusOutofDate.ToString()) { Status = AntiVirusStatus.AntiVirusOutofDate; }

               XmlDataObject[] outObject = null;
               GetObjectArrayField(doc, root, "AntiViruseList", ref outObject);
               if (outObject != null)
               {
                    // A new list replaces the old one only when an array was read, so a previous
                    // list survives when none is returned.
                    AntiViruseList = new ArrayList();
                    foreach (XmlDataObject obj in outObject)
                    {
                         // A direct cast is used, so a non-AntiVirusInfo element throws
                         // InvalidCastException and aborts the read.
                         AntiVirusInfo virusInfo = (AntiVirusInfo)obj;
                         AntiViruseList.Add(virusInfo);
                    }
               }

               return true;
          }
     }

}
