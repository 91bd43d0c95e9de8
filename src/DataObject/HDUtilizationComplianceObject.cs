/*
 * Models disk usage compliance: PartitionDetail records one partition's name, total and free size
 * in megabytes and volume serial number, and HDUtilizationComplianceObject keeps a list of those
 * records. The list is written as an object array and rebuilt on read by casting each element back
 * to PartitionDetail.
 */
using System;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;

namespace MelsaVex.Helper.DataObject
{
     [Serializable]
     public class PartitionDetail : XmlDataObject
     {
          public String Name;
          public uint TotalMegabytes;
          public uint FreeMegabytes;
          public String VolumeSerialNumber;

          protected override void SerializeMembers(XmlDocument doc, XmlNode root)
          {
               // ToString is called on Name and VolumeSerialNumber, so both must be non-null or
               // serialization throws NullReferenceException.
               AddTextField(doc, root, "Name", Name.ToString());
               AddTextField(doc, root, "TotalMegabytes", TotalMegabytes.ToString());
               AddTextField(doc, root, "FreeMegabytes", FreeMegabytes.ToString());
               AddTextField(doc, root, "VolumeSerialNumber", VolumeSerialNumber.ToString());
          }

          protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
          {
               GetTextField(doc, root, "Name", ref Name);
               GetTextField(doc, root, "VolumeSerialNumber", ref VolumeSerialNumber);
               
               String strValue = "";
               
               GetTextField(doc, root, "TotalMegabytes", ref strValue);
               // UInt32.Parse accepts 0 to 4294967295; negative or larger text throws and is not
               // caught here. Empty text keeps the current value.
               if (strValue != "") { TotalMegabytes = UInt32.Parse(strValue); }

               GetTextField(doc, root, "FreeMegabytes", ref strValue);
               if (strValue != "") { FreeMegabytes = UInt32.Parse(strValue); }
               
               return true;
          }
     }

     [Serializable]
     [XmlInclude(typeof(PartitionDetail))]
     public class HDUtilizationComplianceObject : ComplianceBaseObject
     {
          /// <summary>
          /// Expected to hold PartitionDetail items; when it is null, no element is written.
          /// </summary>
          public ArrayList HDDetail;
          public HDUtilizationComplianceObject() : base(ComplianceType.HdUtilization) { }

          protected override void SerializeMembers(XmlDocument doc, XmlNode root)
          {
               if (HDDetail != null)
               { 
                    AddObjectArrayField(doc, root, "HDDetail", HDDetail.ToArray()); 
               }
          }

          protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
          {
               XmlDataObject[] outObject = null;
               GetObjectArrayField(doc, root, "HDDetail", ref outObject);
               if (outObject != null)
               {
                    // Replaced only when an array is read; a non-PartitionDetail element throws
                    // InvalidCastException in the loop below.
                    HDDetail = new ArrayList();
                    foreach (XmlDataObject obj in outObject)
                    {
                         PartitionDetail partitionDetail = (PartitionDetail)obj;
                         HDDetail.Add(partitionDetail);
                    }
               }

               return true;
          }
     }
}
