/*
 * Reads, writes, deletes and lists values under HKEY_LOCAL_MACHINE paths built by joining catalog
 * and item, and moves a key tree to and from XML. Every public method holds one static lock and
 * catches all exceptions; it logs the message and returns null or false. ExportValue emits a
 * single "setting" element, or a "settinggroup" tree built by GetSubKeys. ImportValue parses such
 * XML, and SetSubKeys writes it back. GetValueText and the keytype switch in SetSubKeys together
 * form the round trip for byte arrays, string arrays, 32- and 64-bit integers and strings.
 */
using Microsoft.Win32;
using System;
using System.Xml;
using MelsaVex.Helper.Logger;

namespace MelsaVex.Helper.Setting
{
    public class RegistrySettingMethod
    {
        /// <summary>
        /// Shared by all methods, so registry work done through this class runs one call at a time
        /// within the process.
        /// </summary>
        private static object lockThis = new object();
		
        public static object GetValue(string catalog, string item, string key)
        {
            lock (lockThis)
            {
                try
                {
                    // Catalog and item are joined with no separator, so the caller supplies the
                    // backslash, e.g. "Software\\A\\" + "B".
                    RegistryKey regkey = Registry.LocalMachine.OpenSubKey(catalog + item);

                    // When the key is missing, a read creates it empty and returns null.
                    if (regkey == null)
                    {
                        regkey = Registry.LocalMachine.CreateSubKey(catalog + item);
                        regkey.Close();
                        return null;
                    }

                    // Null when the value name does not exist.
                    object obj = regkey.GetValue(key);
                    regkey.Close();
                    return obj;
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "RegistrySetting.GetValue", "{0}", ex.Message);
                    return null;
                }
            }
        }

        public static bool SetValue(string catalog, string item, string key, object value)
        {
            lock (lockThis)
            {
                try
                {
                    RegistryKey regkey = Registry.LocalMachine.OpenSubKey(catalog + item, RegistryKeyPermissionCheck.ReadWriteSubTree);

                    if (regkey == null)
                    {
                        // CreateSubKey builds any missing parent keys and returns a writable key.
                        regkey = Registry.LocalMachine.CreateSubKey(catalog + item);
                    }

                    // RegistryKey.SetValue picks the registry kind from the .NET type, e.g. an int
                    // is stored as a DWORD.
                    regkey.SetValue(key, value);
                    regkey.Close();
                    return true;
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "RegistrySetting.SetValue", "{0}", ex.Message);
                    return false;
                }
            }
        }

        public static bool DeleteValue(string catalog, string item, string key)
        {
            lock (lockThis)
            {
                try
                {
                    RegistryKey regkey = Registry.LocalMachine.OpenSubKey(catalog + item, RegistryKeyPermissionCheck.ReadWriteSubTree);

                    if (regkey == null)
                    {
                        // A missing key counts as success because there is nothing to delete.
                        return true;
                    }

                    // The false argument makes a missing value no error.
                    regkey.DeleteValue(key, false);
                    regkey.Close();
                    return true;
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "RegistrySetting.DeleteValue", "{0}", ex.Message);
                    return false;
                }
            }
        }

        public static string[] EnumValues(string catalog, string item)
        {
            lock (lockThis)
            {
                try
                {
                    // Stays null when the key is missing, so callers get null both for a missing
                    // key and for an error, but an empty array for a key with no values.
                    string[] strValues = null;
                    

                    RegistryKey regkey = Registry.LocalMachine.OpenSubKey(catalog + item, RegistryKeyPermissionCheck.ReadSubTree);
                    if (regkey != null)
                    {
                        strValues = regkey.GetValueNames();
                        regkey.Close();
                    }

                    return strValues;
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "RegistrySetting.EnumValues", "{0}", ex.Message);
                    return null;
                }
            }
        }

        public static string[] EnumKeys(string catalog, string item)
        {
            lock (lockThis)
            {
                try
                {
                    string[] subKeyNames = null;

                    RegistryKey regkey = Registry.LocalMachine.OpenSubKey(catalog + item, RegistryKeyPermissionCheck.ReadSubTree);
                    if (regkey != null)
                    {
                        subKeyNames = regkey.GetSubKeyNames();
                        regkey.Close();
                    }

                    return subKeyNames;
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "RegistrySetting.EnumKeys", "{0}", ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// With a non-empty key, appends one setting for that value; with an empty key, appends the
        /// whole subtree of catalog as a settinggroup. Catalog is the full path under
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        public static bool ExportValue(string catalog, string key, ref XmlDocument doc, ref XmlElement node)
        {
            lock (lockThis)
            {
                try
                {
                    if (String.IsNullOrEmpty(catalog) || (doc == null) || (node == null))
                    {
                        return false;
                    }

                    if (!String.IsNullOrEmpty(key))
                    {
                        XmlElement setting_node = doc.CreateElement("setting");
                        XmlAttribute Attribute_name = doc.CreateAttribute("name");
                        Attribute_name.Value = key;
                        XmlAttribute Attribute_type = doc.CreateAttribute("keytype");
                        XmlAttribute Attribute_value = doc.CreateAttribute("value");


                        // A missing key returns false without adding any element.
                        RegistryKey regkey = Registry.LocalMachine.OpenSubKey(catalog);
                        if (regkey == null)
                        {
                            return false;
                        }

                        object obj = regkey.GetValue(key);

                        if (obj != null)
                        {
                            // The type name, e.g. "System.Int32", becomes the keytype that
                            // SetSubKeys switches on during import.
                            string type_name = obj.GetType().ToString();
                            regkey.Close();

                            Attribute_value.Value = GetValueText(obj);
                            Attribute_type.Value = type_name;
                            setting_node.Attributes.Append(Attribute_type);
                            setting_node.Attributes.Append(Attribute_name);
                            setting_node.Attributes.Append(Attribute_value);
                            node.AppendChild(setting_node);
                            return true;
                        }
                        else
                        {
                            regkey.Close();
                            return false;
                        }
                    }
                    RegistryKey SubKey = Registry.LocalMachine.OpenSubKey(catalog);

                    XmlAttribute cur_Attribute_name = doc.CreateAttribute("name");
                    cur_Attribute_name.Value = GetLastField(catalog);

                    XmlElement cur_setting_node = doc.CreateElement("settinggroup");
                    cur_setting_node.Attributes.Append(cur_Attribute_name);
                    // The group is appended before the key is checked, so a missing key leaves an
                    // empty settinggroup in node while the method returns false.
                    node.AppendChild(cur_setting_node);

                    if (SubKey == null)
                    {
                        return false;
                    }

                    GetSubKeys(SubKey, cur_setting_node, doc);

                    SubKey.Close();

                    return true;
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "RegistrySetting.ExportValue", "{0}", ex.Message);
                    return false;
                }
            }
        }

        public static bool ImportValue(string catalog, String xmlsettings)
        {
            lock (lockThis)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, loading resolves no external resources such as DTDs or
                    // entities.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlsettings);
                    // Whether the root is the exported settinggroup itself or an element wrapping
                    // it, that group's contents land in catalog. In the first case the root is
                    // passed with inGroup true; in the second, the child group is mapped to
                    // catalog.
                    SetSubKeys(doc.DocumentElement, catalog, doc.DocumentElement.Name == "settinggroup");
                    return true;
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "RegistrySetting.ImportValue", "{0}", ex.Message);
                    return false;
                }
            }
        }

        private static void SetSubKeys(XmlElement node, String keyPath, bool inGroup)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                // Skips text, whitespace and comment nodes.
                XmlElement setting_node = child as XmlElement;
                if (setting_node == null)
                {
                    continue;
                }

                if (setting_node.Name == "setting")
                {
                    String name = setting_node.GetAttribute("name");
                    String value = setting_node.GetAttribute("value");
                    // Opens or creates the key as writable for each setting.
                    RegistryKey regkey = Registry.LocalMachine.CreateSubKey(keyPath);
                    // A missing or unlisted keytype falls to the default and is stored as a
                    // string.
                    switch (setting_node.GetAttribute("keytype"))
                    {
                        case "System.Int32":
                            // A Parse failure throws out to ImportValue, which returns false;
                            // settings written before it stay in the registry.
                            regkey.SetValue(name, Int32.Parse(value), RegistryValueKind.DWord);
                            break;
                        case "System.Int64":
                            regkey.SetValue(name, Int64.Parse(value), RegistryValueKind.QWord);
                            break;
                        case "System.Byte[]":
                            regkey.SetValue(name, Convert.FromBase64String(value), RegistryValueKind.Binary);
                            break;
                        case "System.String[]":
                            // An empty value gives an empty array, because Split on "" would yield
                            // one empty string; this matches String.Join over an empty array on
                            // export.
                            regkey.SetValue(name, (value.Length == 0) ? new String[0] : value.Split('\n'), RegistryValueKind.MultiString);
                            break;
                        default:
                            regkey.SetValue(name, value, RegistryValueKind.String);
                            break;
                    }
                    regkey.Close();
                }
                else if (setting_node.Name == "settinggroup")
                {
                    // the outermost group stands for the catalog itself
                    String subKeyPath = inGroup ? keyPath.TrimEnd('\\') + "\\" + setting_node.GetAttribute("name") : keyPath;
                    SetSubKeys(setting_node, subKeyPath, true);
                }
            }
        }

        /// <summary>
        /// Depth first: the key's values become setting elements, then each subkey gets a
        /// settinggroup element that is appended before recursing into it.
        /// </summary>
        private static void GetSubKeys(RegistryKey SubKey, XmlElement node, XmlDocument doc)
        {
            foreach (String key in SubKey.GetValueNames())
            {
                XmlElement setting_node = doc.CreateElement("setting");
                XmlAttribute Attribute_name = doc.CreateAttribute("name");
                Attribute_name.Value = key;
                XmlAttribute Attribute_type = doc.CreateAttribute("keytype");
                XmlAttribute Attribute_value = doc.CreateAttribute("value");

                object obj = SubKey.GetValue(key);

                // A value that reads back null still gets a setting element, but with no
                // attributes.
                if (obj != null)
                {
                    Attribute_value.Value = GetValueText(obj);
                    Attribute_type.Value = obj.GetType().ToString();
                    setting_node.Attributes.Append(Attribute_type);
                    setting_node.Attributes.Append(Attribute_name);
                    setting_node.Attributes.Append(Attribute_value);
                }
                node.AppendChild(setting_node);
            }//end foreach(value)

            foreach (String key in SubKey.GetSubKeyNames())
            {
                if (key != String.Empty)
                {
                    XmlAttribute Attribute_name = doc.CreateAttribute("name");
                    Attribute_name.Value = GetLastField(key);
                    XmlElement setting_node = doc.CreateElement("settinggroup");
                    setting_node.Attributes.Append(Attribute_name);
                    node.AppendChild(setting_node);

                    // Opened read-only; null if the subkey is gone between listing and opening.
                    RegistryKey NewSubKey = SubKey.OpenSubKey(key);

                    if (NewSubKey != null)
                    {
                        GetSubKeys(NewSubKey, setting_node, doc);
                        NewSubKey.Close();
                    }
                }
            }//end foreach(subkey)
        }

        /// <summary>
        /// Byte arrays become Base64, string arrays are joined with newlines, and anything else
        /// uses ToString, e.g. int 42 gives "42".
        /// </summary>
        private static String GetValueText(object obj)
        {
            if (obj is byte[])
            {
                return Convert.ToBase64String((byte[])obj);
            }
            if (obj is String[])
            {
                return String.Join("\n", (String[])obj);
            }
            return String.IsNullOrEmpty(obj.ToString()) ? String.Empty : obj.ToString();
        }

        /// <summary>
        /// Returns the text after the last backslash, e.g. "Software\\A\\B" gives "B" and "A\\"
        /// gives an empty string.
        /// </summary>
        private static String GetLastField(String input)
        {
            if (String.IsNullOrEmpty(input))
            {
                return String.Empty;
            }
            Int32 nIndexOfSlash = input.LastIndexOf('\\');
            if (nIndexOfSlash >= 0)
            {
                return input.Substring(nIndexOfSlash + 1);
            }
            else
            {
                return input;
            }
        }
    }
}
