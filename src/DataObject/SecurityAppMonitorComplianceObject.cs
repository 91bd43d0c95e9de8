/*
 * Identifies monitored security applications and stores their configuration changes and messages
 * for compliance. AppMonitorMapping links an id string to a display name and ApplicationType, and
 * SecurityAppMonitorConfigChanged records a timestamped change of a given kind.
 * SecurityAppMonitorComplianceObject holds the monitor configuration, a table of mappings and a
 * list of message records, serializes each under its own element name, and resolves an id to a
 * name and type from fixed AgentPresence ids and the mapping table. GetMessageList returns the
 * stored message list itself.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml;
using MelsaVex.Helper.MessageHistory;
using MelsaVex.Helper.Constant;

namespace MelsaVex.Helper.DataObject
{
    /// <summary>
    /// Class AppMonitorMapping
    /// Maps a monitored application GUID to its friendly name and type.
    /// </summary>
    [XmlInclude(typeof(ApplicationType)), Serializable]
    public class AppMonitorMapping : XmlDataObject
    {
        /// <summary>
        /// Compared against ids in GetApplicationInfoFromUUID ignoring case, where a partial id
        /// also counts as a match.
        /// </summary>
        public string strGUID;
        public string strFriendlyName;
        public ApplicationType appType;

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // The element names GUID, FriendlyName and AppType differ from the field names, and
            // DeserializeMembers reads these same names.
            AddTextField(doc, root, "GUID", strGUID);
            AddTextField(doc, root, "FriendlyName", strFriendlyName);
            AddTextField(doc, root, "AppType", appType.ToString());
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            GetTextField(doc, root, "GUID", ref strGUID);
            GetTextField(doc, root, "FriendlyName", ref strFriendlyName);

            string tempData = "";
            GetTextField(doc, root, "AppType", ref tempData);
            // Text that matches none of the four names, including an absent value, becomes
            // AdvancedApp.
            if (tempData == ApplicationType.ITDService.ToString())
            {
                appType = ApplicationType.ITDService;
            }
            else if (tempData == ApplicationType.Firewall.ToString())
            {
                appType = ApplicationType.Firewall;
            }
            else if (tempData == ApplicationType.AntiVirus.ToString())
            {
                appType = ApplicationType.AntiVirus;
            }
            else if (tempData == ApplicationType.AntiSpyware.ToString())
            {
                appType = ApplicationType.AntiSpyware;
            }
            else
            {
                appType = ApplicationType.AdvancedApp;
            }

            return true;
        }
    }

    /// <summary>
    /// Class SecurityAppMonitorConfigChanged
    /// Records a change of the security application monitor configuration.
    /// </summary>
    [Serializable]
    public class SecurityAppMonitorConfigChanged : XmlDataObject
    {
        /// <summary>
        /// Stored as decimal text and parsed with Int64.Parse on reading.
        /// </summary>
        public long ID;
        public DateTime date;
        public ConfigChangeType eChangeType;

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "ID", ID.ToString());
            // The round-trip "o" format keeps the DateTime Kind, which RoundtripKind restores on
            // reading.
            AddTextField(doc, root, "date", date.ToString("o", CultureInfo.InvariantCulture));
            AddTextField(doc, root, "type", eChangeType.ToString());
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            string tempData = "";
            GetTextField(doc, root, "ID", ref tempData);
            if (tempData != "")
            {
                ID = Int64.Parse(tempData);
            }
            GetTextField(doc, root, "date", ref tempData);
            if (tempData != "")
            {
                date = DateTime.Parse(tempData, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);
            }

            GetTextField(doc, root, "type", ref tempData);
            // Text that matches none of the seven change kinds leaves eChangeType unchanged.
            if (tempData == ConfigChangeType.Enabled.ToString())
            {
                eChangeType = ConfigChangeType.Enabled;
            }
            else if (tempData == ConfigChangeType.Disabled.ToString())
            {
                eChangeType = ConfigChangeType.Disabled;
            }
            else if (tempData == ConfigChangeType.EnableChange.ToString())
            {
                eChangeType = ConfigChangeType.EnableChange;
            }
            else if (tempData == ConfigChangeType.DisableChange.ToString())
            {
                eChangeType = ConfigChangeType.DisableChange;
            }
            else if (tempData == ConfigChangeType.Changed.ToString())
            {
                eChangeType = ConfigChangeType.Changed;
            }
            else if (tempData == ConfigChangeType.MonitorStart.ToString())
            {
                eChangeType = ConfigChangeType.MonitorStart;
            }
            else if (tempData == ConfigChangeType.MonitorStop.ToString())
            {
                eChangeType = ConfigChangeType.MonitorStop;
            }

            return true;
        }
    }

    /// <summary>
    /// Class SecurityAppMonitorComplianceObject
    /// </summary>
    [XmlInclude(typeof(AppMonitorMapping))]
    [XmlInclude(typeof(SecurityAppMonitorConfigChanged))]
    [XmlInclude(typeof(SecurityAppMonitorConfigDataObject)), Serializable]
    public class SecurityAppMonitorComplianceObject : ComplianceBaseObject
    {
        public SecurityAppMonitorConfigDataObject appMonitorConfig;
        /// <summary>
        /// Holds AppMonitorMapping items; when it is null or empty, GetApplicationInfoFromUUID
        /// falls back to its fixed agent ids.
        /// </summary>
        public ArrayList appMonitorMappingTable;
        /// <summary>
        /// Holds SELSANIXMessageInfo items and is returned as is by GetMessageList.
        /// </summary>
        public ArrayList msgInfoList;
        /// <summary>
        /// Constructor.
        /// </summary>
        public SecurityAppMonitorComplianceObject()
            : base(10)
        {
            // Set after the base constructor has run, so it replaces any version the base assigns.
            ObjectVersion = "1.5";
            
        }

        /// <summary>
        /// Order: a match on the service watchdog id sets ITDService; then, if the table has
        /// entries, the first matching entry overrides name and type; only with no table and no
        /// match yet are the advanced, anti-spyware, anti-virus and firewall ids tried, in that
        /// order. A null or empty uuid returns false and leaves both outputs untouched.
        /// </summary>
        public bool GetApplicationInfoFromUUID(string uuid, ref string applicationName, ref ApplicationType type)
        {
         
            bool retVal = false;

            if (!string.IsNullOrEmpty(uuid))
            {
              
                // A match is equality ignoring case or the uuid appearing anywhere in the known
                // id, e.g. "abc" matches a known id containing "ABC".
                if (string.Compare(AgentPresence.ItdServiceWatchdog.ToUpper(), uuid.ToUpper(), true) == 0 || AgentPresence.ItdServiceWatchdog.ToUpper().Contains(uuid.ToUpper()))
                {
                    applicationName = "IT Director Services";
                    type = ApplicationType.ITDService;
                    retVal = true;
                }

                // With a table present but no matching entry, the result stays as the service
                // check left it, true or false.
                if (appMonitorMappingTable != null && appMonitorMappingTable.Count > 0)
                {
                    
                    foreach (AppMonitorMapping appMonitorMappingEntry in appMonitorMappingTable)
                    {
                        if (string.Compare(appMonitorMappingEntry.strGUID.ToUpper(), uuid.ToUpper(), true) == 0 || appMonitorMappingEntry.strGUID.ToUpper().Contains(uuid.ToUpper()))
                        {
                            applicationName = appMonitorMappingEntry.strFriendlyName;
                            type = appMonitorMappingEntry.appType;
                            retVal = true;
                            break;
                        }

                    }
                }
                else if (!retVal) //lack of mapping table on node
                {
                    // Reached only without a usable mapping table; these branches set an empty
                    // application name.
                    if (string.Compare(AgentPresence.ItdAdvancedWatchdog.ToUpper(), uuid.ToUpper(), true) == 0 || AgentPresence.ItdAdvancedWatchdog.ToUpper().Contains(uuid.ToUpper()))
                    {
                        applicationName = string.Empty;
                        type = ApplicationType.AdvancedApp;
                        retVal = true;
                    }
                    else if (string.Compare(AgentPresence.ItdAntiSpywareWatchdog.ToUpper(), uuid.ToUpper(), true) == 0 || AgentPresence.ItdAntiSpywareWatchdog.ToUpper().Contains(uuid.ToUpper()))
                    {
                        applicationName = string.Empty;
                        type = ApplicationType.AntiSpyware;
                        retVal = true;
                    }
                    else if (string.Compare(AgentPresence.ItdAntiVirusWatchdog.ToUpper(), uuid.ToUpper(), true) == 0 || AgentPresence.ItdAntiVirusWatchdog.ToUpper().Contains(uuid.ToUpper()))
                    {
                        applicationName = string.Empty;
                        type = ApplicationType.AntiVirus;
                        retVal = true;
                    }
                    else if (string.Compare(AgentPresence.ItdFirewallWatchdog.ToUpper(), uuid.ToUpper(), true) == 0 || AgentPresence.ItdFirewallWatchdog.ToUpper().Contains(uuid.ToUpper()))
                    {
                        applicationName = string.Empty;
                        type = ApplicationType.Firewall;
                        retVal = true;
                    }
                    else //if not found , put protocol as unknown..
                     {
                        // No known id matched, so the outputs are reset to an empty name and
                        // Unknown, and false is returned.
                        applicationName = string.Empty;
                        type = ApplicationType.Unknown;
                        retVal = false;
                    }                    

                }                
            }




            return retVal;
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // Each part is written only when it is not null, so a null part produces no element.
            if (appMonitorConfig != null)
            {
                AddObjectField(doc, root, "AppMonitorConfig", appMonitorConfig);
            }

            if (appMonitorMappingTable != null)
            {
                AddObjectArrayField(doc, root, "AppMonitorMapping", appMonitorMappingTable.ToArray());
            }
            if (msgInfoList != null)
            {
                AddObjectArrayField(doc, root, "msgInfoList", msgInfoList.ToArray());
            }
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            XmlDataObject configObj = null;

            GetObjectField(doc, root, "AppMonitorConfig", ref configObj);
            if (configObj != null)
            {
                appMonitorConfig = configObj as SecurityAppMonitorConfigDataObject;
            }

            XmlDataObject[] appMonitorMappingArrayData = null;

            GetObjectArrayField(doc, root, "AppMonitorMapping", ref appMonitorMappingArrayData);
            if (appMonitorMappingArrayData != null)
            {
                appMonitorMappingTable = new ArrayList();
                foreach (XmlDataObject tempObj in appMonitorMappingArrayData)
                {
                    // Each element is cast to AppMonitorMapping, and an element of another type
                    // throws InvalidCastException.
                    AppMonitorMapping tempappMonitorMapping = (AppMonitorMapping)tempObj;
                    appMonitorMappingTable.Add(tempappMonitorMapping);
                }
            }
            appMonitorMappingArrayData = null;
            GetObjectArrayField(doc, root, "msgInfoList", ref appMonitorMappingArrayData);
            if (appMonitorMappingArrayData != null)
            {
                msgInfoList = new ArrayList();

                foreach (XmlDataObject tempObj in appMonitorMappingArrayData)
                {
                  // Each message element is cast to SELSANIXMessageInfo, and an element of another
                  // type throws InvalidCastException.
                  MelsaVex.Helper.MessageHistory.SELSANIXMessageInfo tempUserInfo = (MelsaVex.Helper.MessageHistory.SELSANIXMessageInfo)tempObj;
                  msgInfoList.Add(tempUserInfo);
                     
                }
            }
            // Returns true in every case.
            return true;
        }

       /// <summary>
       /// Returns the stored list itself rather than a copy, so changes made by a caller change
       /// this object; it is null until a list is set or read.
       /// </summary>
       public override System.Collections.ArrayList GetMessageList()
        {

            return this.msgInfoList;
         }
    }


}
