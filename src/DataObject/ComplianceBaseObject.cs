/*
 * Provides the abstract base for compliance results and static helpers that move them to and from
 * strings. A subclass supplies its fields through SerializeMembers and DeserializeMembers. It may
 * override IsRequireCompression to have Serialize compress and the typed Deserialize decompress,
 * and it may also override GetMessageList and CheckComplianceRule. The string-only Deserialize
 * needs no type: it picks the class from the XML root name, first decompressing when the text is
 * not loadable XML. Errors in Serialize and Deserialize are logged and come back as an empty
 * string or null.
 */
using System;
using System.Collections;
using System.Xml;
using System.Reflection;
using MelsaVex.Helper.Logger;
using MelsaVex.Helper.Compression;

namespace MelsaVex.Helper.DataObject
{
    /// <summary>
    /// Integer codes for compliance categories, held in static fields that any code can reassign.
    /// </summary>
    public class ComplianceType
    {
        public static int AmtGeneralInfo = 3;
        public static int AntiSpyware = 4;
        public static int AntiVirus = 5;
        public static int Firewall = 6;
        public static int HdUtilization = 7;
        public static int PowerOn = 8;
    }

    public abstract class ComplianceBaseObject : XmlDataObject
    {
        private static SELSANIXLogger logger = SELSANIXLogger.GetLogger();
        private int type;
        protected string ObjectVersion = "1.0";

        public ComplianceBaseObject(int type)
        {
            this.type = type;
        }

        /// <summary>
        /// Logs any exception, including one from a null obj, and returns an empty string instead
        /// of throwing.
        /// </summary>
        public static string Serialize(ComplianceBaseObject obj)
        {
            string serializedString = "";
            try
            {
                serializedString = obj.SerializeObject();

                // Add compression
                if (obj.IsRequireCompression())
                {
                    // logging
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGDEBUG, "Serialize", "Compress object : {0}", obj.GetType());

                    serializedString = SELSANIXCompressionUtil.Compress(serializedString);
                }
            }
            catch (Exception e)
            {
                logger.Log(SELSANIXLogLevel.LOGERROR, "Serialize", "{0}", e.Message);
                return "";
            }
            return serializedString;
        }

        public static ComplianceBaseObject Deserialize(string typeName, string data)
        {
            // An unknown type name gives a null Type, which the overload below logs and answers
            // with null.
            return Deserialize(System.Type.GetType(typeName), data);
        }

        public static ComplianceBaseObject Deserialize(Type type, string data)
        {
            ComplianceBaseObject obj = null;
            try
            {
                if (type != null)
                {
                    Assembly resAssembly = Assembly.GetAssembly(type);
                    // Needs a public parameterless constructor, such as the ones the compliance
                    // subclasses declare. A class outside this hierarchy fails the cast and lands
                    // in the catch, giving null.
                    obj = (ComplianceBaseObject)resAssembly.CreateInstance(type.FullName);
                    
                    if (obj != null)
                    {
                        // Add uncompression
                        if (obj.IsRequireCompression())
                        {
                            // logging
                            SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGDEBUG, "Deserialize", "Decompress object : {0}", obj.GetType());

                            // The instance just created decides whether decompression happens,
                            // before DeserializeObject sees the text.
                            data = SELSANIXCompressionUtil.Decompress(data);
                        }

                        obj.DeserializeObject(data);
                    }
                }
                else
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, "Deserialize", "Type is null");
                }
            }
            catch (Exception e)
            {
                logger.Log(SELSANIXLogLevel.LOGERROR, "Deserialize", "{0}", e.Message);
                obj = null;
            }
            return obj;
        }

        public static ComplianceBaseObject Deserialize(string data)
        {
            ComplianceBaseObject obj = null;
            XmlDocument xmldoc = new XmlDocument();
            bool bIsNormal = true;
            string decompressedData = data;

            try
            {
                // A load failure is not an error here; it only marks the text as compressed.
                xmldoc.LoadXml(data);
            }
            catch (Exception)
            {
                bIsNormal = false;
            }

            try
            {
                if (!bIsNormal)
                {
                    decompressedData = SELSANIXCompressionUtil.Decompress(data);
                    xmldoc.LoadXml(decompressedData);
                }
                XmlNode rootNode = xmldoc.DocumentElement;
                if (rootNode != null)
                {
                    string fullName = GetFullName(rootNode.Name);
                    // Passes the original string, and the typed overload runs its own
                    // decompression when the resolved class requires compression.
                    obj = Deserialize(fullName, data);
                }
            }
            catch (Exception e)
            {
                // A failed decompression or second XML load ends here and returns null.
                logger.Log(SELSANIXLogLevel.LOGERROR, "Deserialize", "Fail to Deserialize Compliance Object: {0}", e.Message);
            }

            return obj;
        }

        private static string GetFullName(string name)
        {
            return String.Concat("MelsaVex.Helper.DataObject.", name);
        }

        protected virtual bool IsRequireCompression()
        {
            return false;
        }

        public string GetVersion()
        {
            return ObjectVersion;
        }

        public void SetVersion(string version)
        {
            ObjectVersion = version;
        }

        /// <summary>
        /// Subclasses override this; the base returns null, so callers must handle a null list.
        /// </summary>
        public virtual ArrayList GetMessageList()
        {
            return null;
        }

        /// <summary>
        /// Gray is the answer for any subclass that does not override the rule check.
        /// </summary>
        public virtual ComplianceRuleLevel CheckComplianceRule()
        {
            return ComplianceRuleLevel.Gray;
        }

        protected override void SerializeNode(XmlDocument doc, XmlNode node)
        {
            XmlAttribute verAttr = doc.CreateAttribute("ObjectVersion");
            verAttr.Value = ObjectVersion;
            node.Attributes.SetNamedItem(verAttr);
        }

        /// <summary>
        /// A missing attribute resets the version to 1.0 instead of keeping the current value.
        /// </summary>
        protected override void DeserializeNode(XmlDocument doc, XmlNode node)
        {
            XmlNode childnode = node.Attributes.GetNamedItem("ObjectVersion");
            if (childnode != null)
            {
                ObjectVersion = childnode.Value;
            }
            else
            {
                ObjectVersion = "1.0";
            }
        }
    }
}
