/*
 * Models anti-spyware compliance: AntiSpywareInfo describes one installed product, and
 * AntiSpywareComplianceObject pairs an overall status with a list of those products. Both convert
 * to and from XML through the base helpers. The outer object writes its status as the enum member
 * name and its list as an object array, whose elements are rebuilt as AntiSpywareInfo on read.
 * Booleans travel as "True"/"False" text and are parsed back with Boolean.Parse.
 */
using System;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;

namespace MelsaVex.Helper.DataObject
{
     [Serializable]
     public class AntiSpywareInfo : XmlDataObject
     {
          public Boolean productEnabled;
          public String displayName;
          public String versionNumber;
          public String productState;
          public Boolean productUptoDate;

          protected override void SerializeMembers(XmlDocument doc, XmlNode root)
          {
               AddTextField(doc, root, "productEnabled", productEnabled.ToString());
               AddTextField(doc, root, "displayName", displayName);
               AddTextField(doc, root, "versionNumber", versionNumber);
               AddTextField(doc, root, "productState", productState);

               AddTextField(doc, root, "productUptoDate", productUptoDate.ToString());
          }

          protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
          {
               String strValue = "";

               GetTextField(doc, root, "productEnabled", ref strValue);
               // Empty text leaves productEnabled at its current value, which is false on a new
               // object; text that is not a boolean makes Boolean.Parse throw, and nothing here
               // catches it.
               if (strValue != "") { productEnabled = Boolean.Parse(strValue); }

               GetTextField(doc, root, "displayName", ref displayName);

               GetTextField(doc, root, "versionNumber", ref versionNumber);

               GetTextField(doc, root, "productState", ref productState);

               // Cleared so that, if GetTextField leaves the argument untouched, the
               // productEnabled text is not parsed again as productUptoDate.
               strValue = "";

               GetTextField(doc, root, "productUptoDate", ref strValue);
               if (strValue != "") { productUptoDate = Boolean.Parse(strValue); }
               return true;
          }

     }

     [Serializable]
     [XmlInclude(typeof(AntiSpywareInfo))]
     [XmlInclude(typeof(AntiSpywareStatus))]
     public class AntiSpywareComplianceObject : ComplianceBaseObject
     {
          public AntiSpywareStatus Status;
          
          /// <summary>
          /// Every element must be an AntiSpywareInfo: DeserializeMembers casts each one, and a
          /// different type throws InvalidCastException.
          /// </summary>
          public ArrayList AntiSpywareList;  //Arraylist<AntiSpywareInfo>

          public AntiSpywareComplianceObject() : base(ComplianceType.AntiSpyware){}

          protected override void SerializeMembers(XmlDocument doc, XmlNode root)
          {
               AddTextField(doc, root, "Status", Status.ToString());

               // A null list writes no element; DeserializeMembers replaces the list only when it
               // gets a non-null array.
               if (AntiSpywareList != null)
               { AddObjectArrayField(doc, root, "AntiSpywareList", AntiSpywareList.ToArray()); }
          }

          protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
          {
               String strValue = "";

               GetTextField(doc, root, "Status", ref strValue);
               // Maps the stored member name back by comparing it with each member's name in turn;
               // text matching none of the six leaves Status at its current value.
               if (strValue == AntiSpywareStatus.Unknown.ToString()) { Status = AntiSpywareStatus.Unknown; }
               else if (strValue == AntiSpywareStatus.NotSupport.ToString()) { Status = AntiSpywareStatus.NotSupport; }
               else if (strValue == AntiSpywareStatus.NoAntiSpyware.ToString()) { Status = AntiSpywareStatus.NoAntiSpyware; }
               else if (strValue == AntiSpywareStatus.AntiSpywareDisabled.ToString()) { Status = AntiSpywareStatus.AntiSpywareDisabled; }
               else if (strValue == AntiSpywareStatus.AntiSpywareOutofDate.ToString()) { Status = AntiSpywareStatus.AntiSpywareOutofDate; }
               else if (strValue == AntiSpywareStatus.AntiSpywareEnabled.ToString()) { Status = AntiSpywareStatus.AntiSpywareEnabled; }
               
               XmlDataObject[] outObject = null;
               GetObjectArrayField(doc, root, "AntiSpywareList", ref outObject);
               if (outObject != null)
               {
                    AntiSpywareList = new ArrayList();
                    foreach (XmlDataObject obj in outObject)
                    {
                         AntiSpywareInfo spywareInfo = (AntiSpywareInfo)obj;
                         AntiSpywareList.Add(spywareInfo);
                    }
               }

               return true;
          }
     }

}
