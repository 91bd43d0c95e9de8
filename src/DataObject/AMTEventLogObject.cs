/*
 * Defines XML-serializable compliance data for an agent's watchdog status and for a list of agent
 * event-log entries, and turns those entries into message records. Each class writes its fields as
 * named text or object-array elements in SerializeMembers and reads the same names back in
 * DeserializeMembers, so an element name must stay identical in both methods. Enum values are
 * stored as their names and recovered by comparing the text against each known name in turn.
 * AMTEventLogComplianceObject holds ITDEventLogEntry items in EventlogList, and GetMessageList
 * maps each entry whose state change is not Running to a SELSANIXMessageInfo with a severity
 * chosen per entry.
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
    /// Class ITDAgentComplianceObject
    /// Compliance object for IT Director Agent monitoring.
    /// </summary>
    [XmlInclude(typeof(WatchdogState)), Serializable]
    public class ITDAgentComplianceObject : ComplianceBaseObject
    {
        /// <summary>
        /// AgentId and Description are written and read as plain text under elements with the same
        /// names.
        /// </summary>
        public string AgentId;
        public string Description;

        /// <summary>
        /// Both times are stored as text; on reading, non-numeric text or a value above 65535, such
        /// as "70000", makes UInt16.Parse throw.
        /// </summary>
        public UInt16 HeartbeatTime;
        public UInt16 StartupTime;
        public WatchdogState State;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ITDAgentComplianceObject()
            : base(9)
        {
        }

        /// <summary>
        /// Writes the five fields in a fixed order, with State written as its enum name, e.g.
        /// "Running", which DeserializeMembers matches by name.
        /// </summary>
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "AgentId", AgentId);
            AddTextField(doc, root, "Description", Description);
            AddTextField(doc, root, "HeartbeatTime", HeartbeatTime.ToString());
            AddTextField(doc, root, "StartupTime", StartupTime.ToString());
            AddTextField(doc, root, "State", State.ToString());
        }
        /// <summary>
        /// Deserializes IT Director Agent Compliance object
        /// </summary>
        /// <param name="doc">XML document to read the current object's state from it.</param> 
        /// <param name="root">Root node to start deserializing from.</param>
        /// <returns>true/false value.</returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            GetTextField(doc, root, "AgentId", ref AgentId);
            GetTextField(doc, root, "Description", ref Description);

            // Numeric and enum fields are read into this string and parsed only when text was
            // found.
            string tempData = "";
            GetTextField(doc, root, "HeartbeatTime", ref tempData);
            if (tempData != "")
            {
                HeartbeatTime = UInt16.Parse(tempData);
            }
            GetTextField(doc, root, "StartupTime", ref tempData);
            if (tempData != "")
            {
                StartupTime = UInt16.Parse(tempData);
            }

            // The State text is compared with each known enum name in turn; text that matches none
            // of them leaves State as it was.
            GetTextField(doc, root, "State", ref tempData);
            if (tempData != "")
            {
                if (tempData == WatchdogState.Expired.ToString())
                {
                    State = WatchdogState.Expired;
                }
                else if (tempData == WatchdogState.NotStarted.ToString())
                {
                    State = WatchdogState.NotStarted;
                }
                else if (tempData == WatchdogState.Running.ToString())
                {
                    State = WatchdogState.Running;
                }
                else if (tempData == WatchdogState.Stopped.ToString())
                {
                    State = WatchdogState.Stopped;
                }
                else if (tempData == WatchdogState.Suspended.ToString())
                {
                    State = WatchdogState.Suspended;
                }
            }

            // Returns true in every case, so a parse failure shows up as an exception rather than
            // a false result.
            return true;
        }
    }

    /// <summary>
    /// Class ITDEventLogEntry
    /// IT Director Event log in Compliance included uuid and event detail
    /// </summary>
    [XmlInclude(typeof(WatchdogState)), Serializable]
    [XmlInclude(typeof(EventSeverity))]
    public class ITDEventLogEntry : XmlDataObject
    {
        /// <summary>
        /// Combined with a fixed suffix in AMTEventLogComplianceObject.GetMessageList to build the
        /// message id.
        /// </summary>
        public string weakUUID;
        public string eventtype;
        public long ID;
        public string eventdetail;
        public string eventdata;
        public DateTime date;
        public EventSeverity eventseverity;
        /// <summary>
        /// Decides whether GetMessageList reports this entry: entries whose value is Running are
        /// left out.
        /// </summary>
        public WatchdogState statechange;

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "weakUUID", weakUUID);
            AddTextField(doc, root, "eventtype", eventtype);
            AddTextField(doc, root, "eventdetail", eventdetail);
            // eventdata is written under the element name "evnetdata" and DeserializeMembers reads
            // that same name, so both must change together.
            AddTextField(doc, root, "evnetdata", eventdata);
            AddTextField(doc, root, "ID", ID.ToString());
            // The round-trip "o" format with the invariant culture keeps the DateTime Kind, so
            // DeserializeMembers can restore it with RoundtripKind.
            AddTextField(doc, root, "date", date.ToString("o", CultureInfo.InvariantCulture));
            AddTextField(doc, root, "statechange", statechange.ToString());
            AddTextField(doc, root, "eventseverity", eventseverity.ToString());
        }
        /// <summary>
        /// Deserializes IT Director Event log compliance item
        /// </summary>
        /// <param name="doc">XML document to read the current object's state from it.</param> 
        /// <param name="root">Root XML node to start deserializing from.</param>
        /// <returns>true/false value.</returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            GetTextField(doc, root, "weakUUID", ref weakUUID);
            GetTextField(doc, root, "eventtype", ref eventtype);
            GetTextField(doc, root, "eventdetail", ref eventdetail);
            GetTextField(doc, root, "evnetdata", ref eventdata);

            string tempData = "";
            // ID is stored as decimal text and parsed back with Int64.Parse only when text is
            // present.
            GetTextField(doc, root, "ID", ref tempData);
            if (tempData != "")
            {
                ID = Int64.Parse(tempData);
            }
            tempData = "";
            GetTextField(doc, root, "date", ref tempData);
            if (tempData != "")
            {
                // RoundtripKind restores the Utc, Local or Unspecified Kind that the "o" format
                // recorded in SerializeMembers.
                date = DateTime.Parse(tempData, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);
            }
            
            // statechange text that matches none of the five names leaves the field unchanged.
            GetTextField(doc, root, "statechange", ref tempData);
            if (tempData != "")
            {
                if (tempData == WatchdogState.Expired.ToString())
                {
                    statechange = WatchdogState.Expired;
                }
                else if (tempData == WatchdogState.NotStarted.ToString())
                {
                    statechange = WatchdogState.NotStarted;
                }
                else if (tempData == WatchdogState.Running.ToString())
                {
                    statechange = WatchdogState.Running;
                }
                else if (tempData == WatchdogState.Stopped.ToString())
                {
                    statechange = WatchdogState.Stopped;
                }
                else if (tempData == WatchdogState.Suspended.ToString())
                {
                    statechange = WatchdogState.Suspended;
                }
            }

            GetTextField(doc, root, "eventseverity", ref tempData);
            if (tempData != "")
            {
                // Unlike statechange, severity text that matches none of the names falls back to
                // unspecified instead of keeping the old value.
                if (tempData == EventSeverity.Critical.ToString())
                {
                    eventseverity = EventSeverity.Critical;
                }
                else if (tempData == EventSeverity.Information.ToString())
                {
                    eventseverity = EventSeverity.Information;
                }
                else if (tempData == EventSeverity.Monitor.ToString())
                {
                    eventseverity = EventSeverity.Monitor;
                }
                else if (tempData == EventSeverity.NonRecoverable.ToString())
                {
                    eventseverity = EventSeverity.NonRecoverable;
                }
                else if (tempData == EventSeverity.OK.ToString())
                {
                    eventseverity = EventSeverity.OK;
                }
                else if (tempData == EventSeverity.Warning.ToString())
                {
                    eventseverity = EventSeverity.Warning;
                }
                else if (tempData == EventSeverity.unspecified.ToString())
                {
                    eventseverity = EventSeverity.unspecified;
                }
                else
                {
                    eventseverity = EventSeverity.unspecified;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Class AMTEventLogComplianceObject
    /// IT Director Event log compliance list item.
    /// AMTEventLogComplianceObject = 10
    /// </summary>
    [XmlInclude(typeof(ITDEventLogEntry))]
    [Serializable]
    public class AMTEventLogComplianceObject : ComplianceBaseObject
    {

        /// <summary>
        /// Holds ITDEventLogEntry items; both DeserializeMembers and GetMessageList cast every
        /// element to that type.
        /// </summary>
        public ArrayList EventlogList ;


        /// <summary>
        /// Constructor.
        /// </summary>
        public AMTEventLogComplianceObject()
            : base(10)
        {
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            // A null list produces no EventlogList element at all.
            if (EventlogList != null)
            {
                AddObjectArrayField(doc, root, "EventlogList", EventlogList.ToArray());
            }
            
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            XmlDataObject[] eventlogArrayData = null;

            GetObjectArrayField(doc, root, "EventlogList", ref eventlogArrayData);
            if (eventlogArrayData != null)
            {
                // A new list replaces any earlier one, and an element of another type makes the
                // cast throw InvalidCastException.
                EventlogList = new ArrayList();
                foreach(XmlDataObject tempObj in eventlogArrayData)
                {
                    ITDEventLogEntry tempeventlog = (ITDEventLogEntry)tempObj;
                    EventlogList.Add(tempeventlog);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a fresh list on each call from EventlogList, converting each entry to a message
        /// record and keeping only those whose statechange is not Running.
        /// </summary>
        public override System.Collections.ArrayList GetMessageList()
        {
            //create and return temp list here
            System.Collections.ArrayList templist = new System.Collections.ArrayList();
            // Any exception ends the loop and is discarded, so entries converted before it are
            // still returned; a null EventlogList therefore yields an empty list.
            try
            {
               
                for (int i = 0; i < this.EventlogList.Count; i++)
                {
                    ITDEventLogEntry etLog = (ITDEventLogEntry)(this.EventlogList[i]);
                    MelsaVex.Helper.MessageHistory.SELSANIXMessageInfo info = new MelsaVex.Helper.MessageHistory.SELSANIXMessageInfo();

                    info.datetime = etLog.date;
                    info.id = etLog.ID.ToString();
                    // The id is weakUUID with a fixed zero-filled suffix appended, e.g. "ab12"
                    // becomes "ab12-0000-0000-000000000000".
                    info.messageInfoID = etLog.weakUUID + "-0000-0000-000000000000";  
                    // Each case sets two severities: Critical keeps Critical as eventSeverity but
                    // uses Warning for eventSeverityForUsage, while Monitor, NonRecoverable, OK,
                    // unspecified and any other value take Information for both.
                    switch (etLog.eventseverity)
                    {
                        case EventSeverity.Warning:
                            info.eventSeverityForUsage = Constant.enumEventSeverity.Warning;
                            info.eventSeverity = Constant.enumEventSeverity.Warning;
                            break;
                        case EventSeverity.Information:
                            info.eventSeverityForUsage = Constant.enumEventSeverity.Information;
                            info.eventSeverity = Constant.enumEventSeverity.Information;
                            break;
                        case EventSeverity.Critical:
                            info.eventSeverityForUsage = Constant.enumEventSeverity.Warning;
                            info.eventSeverity = Constant.enumEventSeverity.Critical;
                            break;
                        default:
                            info.eventSeverityForUsage = Constant.enumEventSeverity.Information;
                            info.eventSeverity = Constant.enumEventSeverity.Information;
                            break;
                    }

                    // The record is built first and then filtered, e.g. an entry with Stopped is
                    // added while one with Running is dropped.
                    if (etLog.statechange != WatchdogState.Running)
                    {
                        templist.Add(info);
                    }
                }  
            }
            catch (Exception)
            {
                
            }
            return templist;
        }

    }
}
