/*
 * Defines XML-serializable data objects: a general hashtable container, AMT status text,
 * auto-update details and a monitored-process entry. Each class overrides SerializeMembers to
 * write its fields as named XML fields and DeserializeMembers to read the same names back into
 * those fields. The first three derive from BaseDataObject and pass a DataObjectType to its
 * constructor; MonitoredProcessInfo derives from XmlDataObject and adds field-wise comparison and
 * copying.
 */
using System;
using System.Xml;
using MelsaVex.Helper;
using MelsaVex.Helper.Logger;
using MelsaVex.Helper.DataObject;

namespace MelsaVex.Helper.DataObject
{
    /// <summary>
    /// data object class for general Hash table.
    /// </summary>
    public class GeneralHashtableDataObject : BaseDataObject
    {
        /// <summary>
        /// general data container.
        /// </summary>
        public System.Collections.Hashtable data = new System.Collections.Hashtable();

        /// <summary>
        /// constructor.
        /// </summary>
        public GeneralHashtableDataObject()
            : base(DataObjectType.GeneralHashtable)
        { }

        /// <summary>
        /// serialize
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // The whole table is written as one field named "Data", so every key and value goes
            // through the base class's hashtable handling.
            AddHashtableField(doc, root, "Data", data);
        }

        /// <summary>
        /// deserialize
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            // The field is passed by ref, so the base helper can replace the table instance and
            // not just fill the existing one.
            GetHashtableField(doc, root, "Data", ref data);
            // Reports success unconditionally; no check here depends on what the helper found.
            return true;
        }

        /// <summary>
        /// requires compression.
        /// </summary>
        /// <returns></returns>
        protected override bool IsRequireCompression()
        {
            // This override answers true, unlike the AMT class below, which keeps the base class's
            // answer.
            return true;
        }
    }
    /// <summary>
    /// data object for Amt General Information.
    /// </summary>
    public class AmtGeneralInfoDataObject : BaseDataObject
    {
        /// <summary>
        /// All four AMT values are kept and serialized as plain text, including the enabled and
        /// support flags.
        /// </summary>
        public string AmtEnabled;
        public string AmtSupport;
        public string ProvisionState;
        public string AmtVersion;

        /// <summary>
        /// The defaults stand for any field that DeserializeMembers does not overwrite, e.g.
        /// "false" for AmtEnabled.
        /// </summary>
        public AmtGeneralInfoDataObject()
            : base(DataObjectType.AmtGeneralInfo)
        {
            AmtEnabled = "false";
            AmtSupport = "false";
            AmtVersion = "0.0";
            ProvisionState = "default";
            // ObjectVersion is a base-class member, set here so this object carries "1.5" as its
            // version.
            this.ObjectVersion = "1.5";
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "AmtEnabled", AmtEnabled);
            AddTextField(doc, root, "AmtSupport", AmtSupport);
            AddTextField(doc, root, "AmtVersion", AmtVersion);
            AddTextField(doc, root, "ProvisionState", ProvisionState);
        }

        /// <summary>
        /// Reads the same four names that SerializeMembers writes, so renaming a field name must
        /// change both methods.
        /// </summary>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            GetTextField(doc, root, "AmtEnabled", ref AmtEnabled);
            GetTextField(doc, root, "AmtSupport", ref AmtSupport);
            GetTextField(doc, root, "AmtVersion", ref AmtVersion);
            GetTextField(doc, root, "ProvisionState", ref ProvisionState);
            return true;
        }
    }
    public class AutoUpdateDataObject : BaseDataObject
    {
        public string UpdateURL;
        public string NewVersion;

        public AutoUpdateDataObject()
            : base(DataObjectType.AmtGeneralInfo)
        {
            UpdateURL = "";
            NewVersion = "1.0.0.1";
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "NewVersion", NewVersion);
            AddTextField(doc, root, "UpdateURL", UpdateURL);
        }

        /// <summary>
        /// Uses the names "NewVersion" and "UpdateURL", matching SerializeMembers.
        /// </summary>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            GetTextField(doc, root, "NewVersion", ref NewVersion);
            GetTextField(doc, root, "UpdateURL", ref UpdateURL);
            return true;
        }
    }

    /// <summary>
    /// Describes one process entry: an identifier, display name, image name and three flags, all
    /// copied, compared and serialized together.
    /// </summary>
    public class MonitoredProcessInfo : XmlDataObject
    {
        public string strGUID;
        public string strFriendlyName;
        public string strImageName;
        public bool bIsAvailable;
        public bool bIsSelected;
        public bool bIsCheckName;

        public MonitoredProcessInfo()
        {
            strGUID = "";
            strImageName = "";
            strFriendlyName = "";
            bIsAvailable = false;
            bIsSelected = false;
            bIsCheckName = false;
        }

        /// <summary>
        /// Compares all six fields; string != is an ordinal, null-tolerant comparison, so two
        /// entries differing only in letter case (e.g. "App.exe" vs "app.exe") are unequal, and a
        /// null argument gives false.
        /// </summary>
        public bool IsEqual(MonitoredProcessInfo obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (strGUID != obj.strGUID)
            {
                return false;
            }
            if (strFriendlyName != obj.strFriendlyName)
            {
                return false;
            }
            if (strImageName != obj.strImageName)
            {
                return false;
            }
            if (bIsAvailable != obj.bIsAvailable)
            {
                return false;
            }
            if (bIsSelected != obj.bIsSelected)
            {
                return false;
            }
            if (bIsCheckName != obj.bIsCheckName)
            {
                return false;
            }

            return true;
        }

        // just copy the attributes...
        public void SetInfo(MonitoredProcessInfo info)
        {
            // A null info throws NullReferenceException; strings are shared by reference, which is
            // harmless because they are immutable.
            this.strGUID = info.strGUID;
            this.strFriendlyName = info.strFriendlyName;
            this.strImageName = info.strImageName;
            this.bIsAvailable = info.bIsAvailable;
            this.bIsSelected = info.bIsSelected;
            this.bIsCheckName = info.bIsCheckName;
        }
        public MonitoredProcessInfo(string GUID, string imageName, string friendlyName, bool IsAvailable, bool IsSelected, bool IsCheckName)
        {
            strGUID = GUID;
            strImageName = imageName;
            strFriendlyName = friendlyName;
            bIsAvailable = IsAvailable;
            bIsSelected = IsSelected;
            bIsCheckName = IsCheckName;
        }
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "GUID", strGUID);
            AddTextField(doc, root, "FriendlyName", strFriendlyName);
            AddTextField(doc, root, "ImageName", strImageName);
            // bool.ToString writes "True" or "False", which Boolean.Parse in DeserializeMembers
            // reads back.
            AddTextField(doc, root, "IsAvailable", bIsAvailable.ToString());
            AddTextField(doc, root, "IsSelected", bIsSelected.ToString());
            AddTextField(doc, root, "IsCheckName", bIsCheckName.ToString());
        }
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            GetTextField(doc, root, "GUID", ref strGUID);
            GetTextField(doc, root, "FriendlyName", ref strFriendlyName);
            GetTextField(doc, root, "ImageName", ref strImageName);
            // valText is reset to "" before each flag, so an empty result after the lookup leaves
            // that flag at its current value instead of reusing the previous flag's text.
            String valText = "";
            GetTextField(doc, root, "IsAvailable", ref valText);
            // Boolean.Parse accepts only "true" or "false" (any case, surrounding spaces allowed);
            // other text such as "1" throws FormatException out of this method.
            if (valText != "")
                bIsAvailable = Boolean.Parse(valText);

            valText = "";
            GetTextField(doc, root, "IsSelected", ref valText);
            if (valText != "")
                bIsSelected = Boolean.Parse(valText);

            valText = "";
            GetTextField(doc, root, "IsCheckName", ref valText);
            if (valText != "")
                bIsCheckName = Boolean.Parse(valText);
            return true;
        }
    }
}
