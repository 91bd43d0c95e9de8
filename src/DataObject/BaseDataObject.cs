/*
 * Defines an abstract XML data object whose static helpers turn instances into strings and back,
 * with optional compression. Serialize calls the instance's SerializeObject and compresses the
 * text when IsRequireCompression is overridden to return true. The typed Deserialize creates an
 * instance by reflection, decompresses if that instance asks for it, and fills it with
 * DeserializeObject. The untyped Deserialize detects compression by trying to load the text as
 * XML, then resolves the class from the root element name. SerializeNode and DeserializeNode carry
 * ObjectVersion as an attribute on the node.
 */
using System;
using System.Xml;
using System.Reflection;
using MelsaVex.Helper.Logger;
using MelsaVex.Helper.Compression;

namespace MelsaVex.Helper.DataObject
{
    /// <summary>
    /// Integer codes for data object types, held in static fields rather than constants, so any
    /// code can reassign them.
    /// </summary>
    public class DataObjectType
    {
        public static int HVPowerOnTimesLog = 5;
        public static int HVPowerStatusLog = 7;
        public static int GeneralHashtable = 8;
        public static int AmtGeneralInfo = 9;
    }

    public abstract class BaseDataObject : XmlDataObject
    {
        private static SELSANIXLogger logger = SELSANIXLogger.GetLogger();
        private int objectType;
        protected string ObjectVersion = "1.0";

        public BaseDataObject(int type)
        {
            objectType = type;
        }

        /// <summary>
        /// Any exception, including one from a null obj, is logged and turns into an empty string
        /// rather than propagating.
        /// </summary>
        public static string Serialize(BaseDataObject obj)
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

        /// <summary>
        /// Type.GetType with a bare full name searches only the calling assembly and the core
        /// library. An unresolved name gives null, which the next overload logs and answers with
        /// null.
        /// </summary>
        public static BaseDataObject Deserialize(string typeName, string data)
        {
            return Deserialize(System.Type.GetType(typeName), data);
        }

        public static BaseDataObject Deserialize(Type type, string data)
        {
            BaseDataObject obj = null;
            try
            {
                if (type != null)
                {
                    Assembly resAssembly = Assembly.GetAssembly(type);
                    // CreateInstance needs a public parameterless constructor. A type that does
                    // not derive from BaseDataObject fails the cast and ends in the catch block,
                    // returning null.
                    obj = (BaseDataObject)resAssembly.CreateInstance(type.FullName);

                    if (obj != null)
                    {
                        // Add uncompression
                        if (obj.IsRequireCompression())
                        {
                            // logging
                            SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGDEBUG, "Deserialize", "Decompress object : {0}", obj.GetType());

                            // The created instance decides whether decompression happens, so the
                            // caller's data must match that type's compression setting.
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

        /// <summary>
        /// Tries the text as plain XML first; if loading fails, the text is taken as compressed,
        /// decompressed and loaded again. The original data, not the decompressed text, is handed
        /// to the typed overload, which decompresses only when the resolved type asks for it.
        /// </summary>
        public static BaseDataObject Deserialize(string data)
        {
            BaseDataObject obj = null;
            XmlDocument xmldoc = new XmlDocument();
            bool bIsNormal = true;
            string decompressedData = data;

            try
            {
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
                    // The root element name is taken as a simple class name in this namespace, so
                    // a root named Foo resolves to MelsaVex.Helper.DataObject.Foo.
                    string fullName = GetFullName(rootNode.Name);
                    obj = Deserialize(fullName, data);
                }
            }
            catch (Exception e)
            {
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

        protected override void SerializeNode(XmlDocument doc, XmlNode node)
        {
            XmlAttribute verAttr = doc.CreateAttribute("ObjectVersion");
            verAttr.Value = ObjectVersion;
            node.Attributes.SetNamedItem(verAttr);
        }

        protected override void DeserializeNode(XmlDocument doc, XmlNode node)
        {
            XmlNode childnode = node.Attributes.GetNamedItem("ObjectVersion");
            if (childnode != null)
            {
                ObjectVersion = childnode.Value;
            }
            else
            {
                // A node without the attribute is read as version 1.0 rather than keeping whatever
                // ObjectVersion held before.
                ObjectVersion = "1.0";
            }
        }
    }
}
