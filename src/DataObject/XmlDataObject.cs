using System;
using System.Collections;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using MelsaVex.Helper.Logger;

namespace MelsaVex.Helper.DataObject
{
    /// <summary>
    /// Subclasses must have a public parameterless constructor if they are to be rebuilt as nested
    /// objects, because the readers create them by class name through Assembly.CreateInstance.
    /// </summary>
    public abstract class XmlDataObject
    {
        /// <summary>
        /// Replaced by a new document on every SerializeObject or DeserializeObject call; the old
        /// one is emptied first.
        /// </summary>
        private XmlDocument xmlDoc;
        /// <summary>
        /// Short runtime class name of the concrete subclass. It is used as the root element name
        /// and as the source tag on every log entry.
        /// </summary>
        private string type;
        private SELSANIXLogger logger;

        public XmlDataObject()
        {
            // GetType() returns the derived type, so a subclass named Foo gets "Foo" here, not
            // "XmlDataObject".
            type = this.GetType().Name;
            xmlDoc = null;
            logger = SELSANIXLogger.GetLogger();
        }

        /// <summary>
        /// AddObjectArrayField also falls back to this name for the wrapper element when it is
        /// given an empty field name.
        /// </summary>
        public string Type
        {
            get { return type; }
        }

        /// <summary>
        /// Returns the markup of a detached root element named after Type. SerializeNode runs
        /// before SerializeMembers, so whatever the node hook appends comes ahead of the member
        /// elements.
        /// </summary>
        protected string SerializeObject()
        {
            if (xmlDoc != null)
            {
                xmlDoc.RemoveAll();
                xmlDoc = null;
            }
            xmlDoc = new XmlDocument();
            XmlNode root = xmlDoc.CreateElement(type);
            // Gives the document a document element copied from root's current, still empty
            // markup. The helpers below append to root itself, not to that copy.
            xmlDoc.InnerXml = root.OuterXml;
            SerializeNode(xmlDoc, root);
            SerializeMembers(xmlDoc, root);
            // The result comes from root, which holds the node and member output, not from xmlDoc.
            return ToString(root, "");
        }

        /// <summary>
        /// Returns the node's full markup, or an empty string for a null node.
        /// </summary>
        private string ToString(XmlNode node, string strPrefix)
        {
            string strXml = "";
            if (node != null)
            {
                strXml = node.OuterXml;
            }
            return strXml;
        }

        /// <summary>
        /// Returns true only if the text parses and DeserializeMembers reports success. Malformed
        /// XML raises XmlException, which is logged and gives false; other exception types are not
        /// caught here.
        /// </summary>
        protected bool DeserializeObject(string data)
        {
            bool bSucceed = false;
            try
            {
                if (xmlDoc != null)
                {
                    xmlDoc.RemoveAll();
                    xmlDoc = null;
                }
                xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the input are not fetched
                // while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(data);
                bSucceed = DeserializeMembers(xmlDoc, xmlDoc.DocumentElement);
                // DeserializeNode runs only after the members have been read successfully, so the
                // node hook can rely on member values that are already set.
                if (bSucceed)
                {
                    DeserializeNode(xmlDoc, xmlDoc.DocumentElement);
                }
            }
            catch (XmlException e)
            {
                logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
            }
            return bSucceed;
        }

        protected abstract void SerializeMembers(XmlDocument doc, XmlNode root);
        protected abstract bool DeserializeMembers(XmlDocument doc, XmlNode root);

        /// <summary>
        /// Optional hook that adds extra content to the root before the members; the base does
        /// nothing. AddObjectField does not call it for nested objects.
        /// </summary>
        protected virtual void SerializeNode(XmlDocument doc, XmlNode root)
        {
        }

        /// <summary>
        /// Optional counterpart run after successful member reading; the base does nothing.
        /// </summary>
        protected virtual void DeserializeNode(XmlDocument doc, XmlNode root)
        {
        }

        /// <summary>
        /// Appends &lt;field&gt;value&lt;/field&gt; under root. Nothing is written if doc or root
        /// is null.
        /// </summary>
        protected void AddTextField(XmlDocument doc, XmlNode root, string field, string value)
        {
            if ((doc != null) && (root != null))
            {
                XmlNode node = doc.CreateElement(field);
                node.InnerText = value;
                root.AppendChild(node);
            }
        }

        /// <summary>
        /// Reads the trimmed inner text of the first node that matches the XPath expression field,
        /// relative to root. For example, &lt;Name&gt;  abc &lt;/Name&gt; yields "abc". value is
        /// reset to "" first, so on a miss it is empty and the result is false. An invalid XPath
        /// expression is logged.
        /// </summary>
        protected bool GetTextField(XmlDocument doc, XmlNode root, string field, ref string value)
        {
            bool bSucceed = false;
            value = "";
            if ((doc != null) && (root != null))
            {
                try
                {
                    XmlNode node = root.SelectSingleNode(field);
                    if (node != null)
                    {
                        value = node.InnerText.Trim();
                        bSucceed = true;
                    }
                }
                catch (XPathException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
            }
            return bSucceed;
        }

        /// <summary>
        /// Writes &lt;field size="n"&gt; with one &lt;Value&gt; child per element, holding that
        /// element's ToString() text. For example, {1, 2} becomes &lt;field
        /// size="2"&gt;&lt;Value&gt;1&lt;/Value&gt;&lt;Value&gt;2&lt;/Value&gt;&lt;/field&gt;. A
        /// null or empty array writes nothing.
        /// </summary>
        protected void AddTextArrayField(XmlDocument doc, XmlNode root, string field, object[] valuelist)
        {
            if ((doc != null) && (root != null) && (valuelist != null))
            {
                int count = valuelist.GetLength(0);
                if (count > 0)
                {
                    try
                    {
                        XmlNode node = doc.CreateElement(field);
                        XmlAttribute attr = doc.CreateAttribute("size");
                        attr.Value = count.ToString();
                        node.Attributes.SetNamedItem(attr);
                        foreach (Object obj in valuelist)
                        {
                            // A null element throws NullReferenceException here. The general catch
                            // logs it, and the field node is then never appended to root.
                            AddTextField(doc, node, "Value", obj.ToString());
                        }
                        root.AppendChild(node);
                    }
                    catch (System.ArgumentException e)
                    {
                        logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                    }
                    catch (System.InvalidOperationException e)
                    {
                        logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                    }
                    catch (Exception e)
                    {
                        logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other readers, this one is public. It returns true only when the field has at
        /// least one &lt;Value&gt; child. The "size" attribute is not read; the array length comes
        /// from the number of Value children.
        /// </summary>
        public bool GetTextArrayField(XmlDocument doc, XmlNode root, string field, ref string[] valuelist)
        {
            bool bSucceed = false;

            if ((doc != null) && (root != null))
            {
                try
                {
                    XmlNode node = root.SelectSingleNode(field);
                    if (node != null)
                    {
                        int i = 0;
                        XmlNodeList nodelist = node.SelectNodes("Value");
                        // With no Value children, the caller's array is left as it was and the
                        // result is false.
                        if ((nodelist != null) && (nodelist.Count > 0))
                        {
                            // allocate array
                            if (valuelist == null)
                            {
                                valuelist = new string[nodelist.Count];
                            }
                            else
                            {
                                // An existing array is cleared, then resized to the child count.
                                // For example, an array of 5 reading 3 values ends as 3 slots, all
                                // overwritten below.
                                Array.Clear(valuelist, 0, valuelist.GetLength(0));
                                Array.Resize(ref valuelist, nodelist.Count);
                            }
                            // Success is set before the copy loop. An exception raised during the
                            // loop is logged, but the method still returns true with the array
                            // partly filled.
                            bSucceed = true;

                            // transfer value list
                            foreach (XmlNode n in nodelist)
                            {
                                valuelist.SetValue(n.InnerText.Trim(), i++);
                            }
                        }
                    }
                }
                catch (XPathException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.ArgumentNullException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.IndexOutOfRangeException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.ArgumentException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
            }
            return bSucceed;
        }

        /// <summary>
        /// Writes &lt;field classname="Namespace.Type"&gt; and lets the nested object append its
        /// members inside it. Nothing is written for a null doc, root or obj.
        /// </summary>
        protected void AddObjectField(XmlDocument doc, XmlNode root, string field, XmlDataObject obj)
        {
            if ((doc != null) && (root != null) && (obj != null))
            {
                try
                {
                    XmlNode node = doc.CreateElement(field);
                    XmlAttribute attr = doc.CreateAttribute("classname");
                    attr.Value = obj.GetType().FullName;
                    node.Attributes.SetNamedItem(attr);
                    // Calls the nested object's SerializeMembers directly, so its SerializeNode
                    // hook is not applied.
                    obj.SerializeMembers(doc, node);
                    root.AppendChild(node);
                }
                catch (System.ArgumentException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.InvalidOperationException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Rebuilds a nested object from the field node's "classname" attribute. obj is set to null
        /// first. The result is false if the node or attribute is missing, the type cannot be
        /// created, or its DeserializeMembers fails.
        /// </summary>
        protected bool GetObjectField(XmlDocument doc, XmlNode root, string field, ref XmlDataObject obj)
        {
            bool bSucceed = false;
            obj = null;
            if ((doc != null) && (root != null))
            {
                try
                {
                    XmlNode node = root.SelectSingleNode(field);
                    if (node != null)
                    {
                        string classname = "";
                        // Retrieve an assembly (class information) of XmlDataObject
                        XmlNode attrnode = node.Attributes.GetNamedItem("classname");
                        if (attrnode != null)
                        {
                            classname = attrnode.Value;

                            // Create an instance of the class by name that inherited XmlDataObject.
                            Assembly assembly = Assembly.GetCallingAssembly();
                            // CreateInstance searches only the assembly of the method calling this
                            // helper and returns null when the name is not found there. The stored
                            // classname must therefore name a type in that assembly.
                            obj = (XmlDataObject)assembly.CreateInstance(classname);
                            if (obj != null)
                            {
                                bSucceed = obj.DeserializeMembers(doc, node);
                            }
                        }
                    }
                }
                catch (XPathException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
            }
            return bSucceed;
        }

        /// <summary>
        /// Wraps the objects in &lt;field size="n"&gt;, with one child per non-null element, named
        /// by that element's short class name and written through AddObjectField.
        /// </summary>
        protected void AddObjectArrayField(XmlDocument doc, XmlNode root, string field, object[] objlist)
        {
            if ((doc != null) && (root != null) && (objlist != null))
            {
                int count = objlist.GetLength(0);
                if (count > 0)
                {
                    // An empty field name falls back to the first element's Type. That cast sits
                    // outside the try block, so a first element that is not an XmlDataObject
                    // throws to the caller.
                    if (field == "")
                    {
                        field = ((XmlDataObject)(objlist.GetValue(0))).Type;
                    }
                    XmlNode fnode = doc.CreateElement(field);
                    if (fnode != null)
                    {
                        try
                        {
                            XmlAttribute attr = doc.CreateAttribute("size");
                            attr.Value = count.ToString();
                            // size counts null elements too, although nulls are skipped below. The
                            // child count can therefore be smaller than size.
                            fnode.Attributes.SetNamedItem(attr);
                            foreach (XmlDataObject obj in objlist)
                            {
                                if (obj != null)
                                {
                                    AddObjectField(doc, fnode, obj.GetType().Name, obj);
                                }
                            }
                        }
                        catch (System.ArgumentException e)
                        {
                            logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                        }
                        catch (System.InvalidOperationException e)
                        {
                            logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                        }

                        // Appended even when the loop logged an exception, so a partly filled
                        // wrapper can be written.
                        root.AppendChild(fnode);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds an array of objects from every child of the field node, using each child's
        /// classname attribute. A child without that attribute is created as the same class as this
        /// object.
        /// </summary>
        protected bool GetObjectArrayField(XmlDocument doc, XmlNode root, string field, ref XmlDataObject[] objlist)
        {
            bool bSucceed = false;

            if ((doc != null) && (root != null))
            {
                try
                {
                    XmlNode node = root.SelectSingleNode(field);
                    if (node != null)
                    {
                        XmlNodeList childnodes = node.ChildNodes;
                        if (childnodes.Count > 0)
                        {
                            if (objlist == null)
                            {
                                objlist = new XmlDataObject[childnodes.Count];
                            }
                            else
                            {
                                Array.Clear(objlist, 0, objlist.GetLength(0));
                                // Same clear-then-resize step as GetTextArrayField. The array
                                // length always becomes the child count.
                                Array.Resize(ref objlist, childnodes.Count);
                            }
                            Assembly assembly = Assembly.GetCallingAssembly();
                            int i = 0;
                            bSucceed = true;
                            foreach (XmlNode child in childnodes)
                            {
                                string classname = this.GetType().FullName;
                                XmlNode attrnode = child.Attributes.GetNamedItem("classname");
                                if (attrnode != null)
                                {
                                    classname = attrnode.Value;
                                }
                                XmlDataObject obj = (XmlDataObject)assembly.CreateInstance(classname);
                                // A class name that cannot be created is skipped without advancing
                                // i, which leaves null slots at the end of the array.
                                if (obj != null)
                                {
                                    // The first child that fails to deserialize stops the loop and
                                    // makes the result false. Objects already placed in the array
                                    // stay there.
                                    if (!obj.DeserializeMembers(doc, child))
                                    {
                                        bSucceed = false;
                                        break;
                                    }
                                    objlist.SetValue(obj, i++);
                                }
                            }
                        }
                    }
                }
                catch (XPathException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.ArgumentNullException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.IndexOutOfRangeException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.ArgumentException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.NotSupportedException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.MissingMethodException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
            }
            return bSucceed;
        }

        /// <summary>
        /// Writes &lt;field classname="System.Collections.Hashtable"&gt; with one
        /// &lt;Element&gt;&lt;Name&gt;key&lt;/Name&gt;&lt;Value&gt;…&lt;/Value&gt;&lt;/Element&gt;
        /// per entry. Entries with an empty key or a null value are skipped.
        /// </summary>
        protected void AddHashtableField(XmlDocument doc, XmlNode root, string field, Hashtable table)
        {
            if ((doc != null) && (root != null) && (table != null))
            {
                try
                {
                    XmlNode fnode = doc.CreateElement(field);
                    XmlAttribute attr = doc.CreateAttribute("classname");
                    attr.Value = typeof(Hashtable).FullName;
                    fnode.Attributes.SetNamedItem(attr);
                    
                    // Keys are enumerated as strings. A key of another type throws
                    // InvalidCastException, which the general catch logs, and then the field is
                    // not appended.
                    foreach (string key in table.Keys)
                    {
                        Object val = table[key];
                        if ((key != "") && (val != null))
                        {
                            XmlNode node = doc.CreateElement("Element");
                            AddTextField(doc, node, "Name", key);
                            // A value that is an XmlDataObject gets a Value element marked with
                            // its classname and xmlobject="true", and its members are written
                            // inside that element.
                            if (typeof(XmlDataObject).IsInstanceOfType(val))
                            {
                                XmlNode vnode = doc.CreateElement("Value");
                                XmlAttribute vattr = doc.CreateAttribute("classname");
                                vattr.Value = val.GetType().FullName;
                                vnode.Attributes.SetNamedItem(vattr);
                                XmlAttribute xobjattr = doc.CreateAttribute("xmlobject");
                                xobjattr.Value = "true";
                                vnode.Attributes.SetNamedItem(xobjattr);
                                ((XmlDataObject)val).SerializeMembers(doc, vnode);
                                node.AppendChild(vnode);
                            }
                            else if (typeof(Hashtable).IsInstanceOfType(val))
                            {
                                // A nested Hashtable recurses with "Value" as the field name, so
                                // it carries the Hashtable classname that the reader checks for.
                                AddHashtableField(doc, node, "Value", (Hashtable)val);
                            }
                            else
                            {
                                // Any other value is stored as ToString() text with no classname,
                                // so it reads back as a string. For example, an int 5 returns as
                                // "5".
                                AddTextField(doc, node, "Value", val.ToString());
                            }
                            fnode.AppendChild(node);
                        }
                    }
                    root.AppendChild(fnode);
                }
                catch (System.ArgumentException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (System.InvalidOperationException e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (Exception e)
                {
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Adds the entries it reads into table and creates table only if it is null, so existing
        /// entries are kept. The result is true whenever doc and root are non-null, even when the
        /// field is absent. It becomes false only if an exception is caught.
        /// </summary>
        protected bool GetHashtableField(XmlDocument doc, XmlNode root, string field, ref Hashtable table)
        {
            bool bSucceed = false;
            if ((doc != null) && (root != null))
            {
                bSucceed = true;
                try
                {
                    XmlNode fnode = root.SelectSingleNode(field);
                    if (fnode != null)
                    {
                        XmlNodeList nodelist = fnode.ChildNodes;
                        if (nodelist.Count > 0)
                        {
                            if (table == null)
                            {
                                table = new Hashtable();
                            }
                            foreach (XmlNode node in nodelist)
                            {
                                string vname = "";
                                Object val = null;
                                // An Element without a Name child leaves val null, so that entry
                                // is dropped.
                                if (GetTextField(doc, node, "Name", ref vname))
                                {
                                    string vclassname = "";
                                    bool bXmlobj = false;

                                    // Retrieve an assembly (class information) from XML document.
                                    XmlNode vnode = node.SelectSingleNode("Value");
                                    if (vnode != null)
                                    {
                                        XmlNode attrnode = vnode.Attributes.GetNamedItem("classname");
                                        if (attrnode != null)
                                        {
                                            vclassname = attrnode.Value;
                                        }
                                        XmlNode xobjattrnode = vnode.Attributes.GetNamedItem("xmlobject");
                                        if (xobjattrnode != null)
                                        {
                                            // The comparison ignores case, so "TRUE" and "True"
                                            // also mark an XmlDataObject value.
                                            bXmlobj = (string.Compare(xobjattrnode.Value, "true", true) == 0);
                                        }
                                        // A classname that is neither an xmlobject type nor
                                        // Hashtable leaves val null, and that entry is dropped.
                                        if (vclassname != "")
                                        {
                                            if (bXmlobj)
                                            {
                                                Assembly assembly = Assembly.GetCallingAssembly();
                                                // As in GetObjectField, the type is looked up only
                                                // in the assembly of the calling method.
                                                val = assembly.CreateInstance(vclassname);
                                                ((XmlDataObject)val).DeserializeMembers(doc, vnode);
                                            }
                                            else if (vclassname == typeof(Hashtable).ToString())
                                            {
                                                // This is another hash table
                                                Hashtable vtable = new Hashtable();
                                                // Reads the nested table from this Element's Value
                                                // node, whose children are Element nodes in the same
                                                // format.
                                                GetHashtableField(doc, node, "Value", ref vtable);
                                                val = vtable;
                                            }
                                        }
                                        else
                                        {
                                            // A Value without a classname is plain text, as
                                            // written for non-object values.
                                            string text = "";
                                            GetTextField(doc, node, "Value", ref text);
                                            val = text;
                                        }
                                    }
                                }
                                if (val != null)
                                {
                                    // Hashtable.Add throws on a duplicate key. The general catch
                                    // turns that into a false result, and the entries added before
                                    // it stay in the table.
                                    table.Add(vname, val);
                                }
                            }
                        }
                    }
                }
                catch (XPathException e)
                {
                    bSucceed = false;
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
                catch (Exception e)
                {
                    bSucceed = false;
                    logger.Log(SELSANIXLogLevel.LOGERROR, type, "{0}", e.Message);
                }
            }
            return bSucceed;
        }
    }
}
