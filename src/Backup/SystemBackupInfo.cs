/*
 * Holds a snapshot of backup state (a supported flag, a capture time and a list of message events)
 * and converts it to and from a compressed text form. It also turns raw backup timestamps or
 * single event-log records into SELSANIXMessageInfo events. Serialize gets XML from the inherited
 * SerializeObject, then deflates and Base64-encodes it through SELSANIXCompressionUtil.
 * Deserialize runs the same steps in reverse: it decompresses first, then calls DeserializeObject.
 * SerializeMembers and DeserializeMembers are the overrides that write and read this class's three
 * fields inside the XmlDataObject format. The two static event builders return null, not an empty
 * result, when nothing applies.
 */
using System;
using System.Collections;
using System.Xml;
using MelsaVex.Helper.DataObject;
using MelsaVex.Helper.Logger;
using MelsaVex.Helper.MessageHistory;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.Compression;

namespace MelsaVex.Helper.Backup
{
    [Serializable]
    public class SystemBackupInfo : XmlDataObject
    {
        /// <summary>
        /// False by default, and also the fallback when the stored text can't be parsed back to a
        /// bool.
        /// </summary>
        public bool isSupported = false;
        /// <summary>
        /// Set to the local time when the object is constructed; DeserializeMembers also falls back
        /// to the current time when the stored date fails to parse.
        /// </summary>
        public DateTime curDate = DateTime.Now;
        /// <summary>
        /// Untyped list: DeserializeMembers casts every element it reads to SELSANIXMessageInfo,
        /// and SerializeMembers writes nothing for it when it is null.
        /// </summary>
        public ArrayList events = new ArrayList();


        /// <summary>
        /// Serialize the class
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string Serialize(SystemBackupInfo obj)
        {
            // Returned when SerializeObject throws, including for a null obj, since
            // obj.SerializeObject runs inside the try.
            string outString = "";

            try
            {
                string xml = obj.SerializeObject();
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGINFO, "Serialize SystemBackupInfo", ": {0}", obj.GetType());
                // Compress catches its own errors and hands back the uncompressed XML, so a
                // compression failure yields plain XML here, not the empty string.
                xml = SELSANIXCompressionUtil.Compress(xml);

                return xml;
            }
            catch (Exception ex)
            {
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "Serialize SystemBackupInfo", "{0}", ex.Message);
            }

            return outString;
        }

        /// <summary>
        /// Builds up to two Success events from the last file-backup and full-backup times, ordered
        /// newest first; DateTime.MinValue marks a missing time.
        /// </summary>
        public static SELSANIXMessageInfo[] GenerateEvents(UInt16 u16OsMajorVersion, UInt16 u16OsMinorVersion, DateTime filebackup, DateTime fullbackup)
        {
            // Below major version 6 no events are produced at all, whatever the dates.
            if (u16OsMajorVersion < 6)
                return null;

            ArrayList alEvents = new ArrayList();
            SELSANIXMessageInfo fileEvent = null;
            SELSANIXMessageInfo fullEvent = null;
            if (filebackup != DateTime.MinValue)
            {
                fileEvent = new SELSANIXMessageInfo();
                fileEvent.datetime = filebackup;
                // The id is the 64-bit ToBinary form of the timestamp written as decimal text, so
                // two events with the identical DateTime get the same id.
                fileEvent.id = filebackup.ToBinary().ToString();
                fileEvent.eventSeverity = enumEventSeverity.Information;
                fileEvent.eventSeverityForUsage = enumEventSeverity.Information;
                fileEvent.messageInfoID = MsBackupInfoId.Success;
            }

            if (fullbackup != DateTime.MinValue)
            {
                fullEvent = new SELSANIXMessageInfo();
                fullEvent.datetime = fullbackup;
                fullEvent.id = fullbackup.ToBinary().ToString();
                fullEvent.eventSeverity = enumEventSeverity.Information;
                fullEvent.eventSeverityForUsage = enumEventSeverity.Information;
                fullEvent.messageInfoID = MsBackupInfoId.Success;
            }

            if (fileEvent != null && fullEvent != null)
            {
                // Newest first: a file backup at 10:00 and a full backup at 09:00 give [file,
                // full]; equal times take the else branch and put the full event first.
                if (filebackup > fullbackup)
                {
                    alEvents.Add(fileEvent);
                    alEvents.Add(fullEvent);
                }
                else
                {
                    alEvents.Add(fullEvent);
                    alEvents.Add(fileEvent);
                }
            }
            else if (fileEvent != null)
            {
                alEvents.Add(fileEvent);
            }
            else if (fullEvent != null)
            {
                alEvents.Add(fullEvent);
            }

            // Both dates were MinValue, so the caller gets null rather than an empty array.
            if (alEvents.Count <= 0)
                return null;

            // ToArray with an element type builds a typed SELSANIXMessageInfo[] that the cast
            // accepts.
            return (SELSANIXMessageInfo[])alEvents.ToArray(typeof(SELSANIXMessageInfo));
        }


        /// <summary>
        /// Maps one event-log record to a SELSANIXMessageInfo, or returns null when the date string
        /// is empty or the ID and type pair is not one handled below.
        /// </summary>
        public static SELSANIXMessageInfo GenerateEvent(UInt16 u16OsMajorVersion, UInt16 u16OsMinorVersion, UInt32 u32EventID, byte u8EventType, string strDatetime)
        {
            if (string.IsNullOrEmpty(strDatetime))
                return null;

            SELSANIXMessageInfo eventItem = new SELSANIXMessageInfo();
            // ManagementDateTimeConverter expects a DMTF datetime string; any other text throws,
            // and this method has no catch, so the exception reaches the caller.
            eventItem.datetime = System.Management.ManagementDateTimeConverter.ToDateTime(strDatetime);
            eventItem.id = eventItem.datetime.ToBinary().ToString();

            // Starts true and is cleared by any unmatched case, so the object built above is
            // discarded for unrelated events.
            bool isRelatedEvent = true;
            // Major version 6 and above recognize IDs 4097, 4098, 4099 and 4104; lower versions
            // recognize only 8000 and 8001.
            if (u16OsMajorVersion >= 6)//Vista and later
            {
                switch (u32EventID)
                {
                    case 4097:
                        eventItem.eventSeverity = enumEventSeverity.Information;
                        eventItem.eventSeverityForUsage = enumEventSeverity.Information;
                        eventItem.messageInfoID = MsBackupInfoId.Started;
                        break;
                    case 4098:
                        eventItem.eventSeverity = enumEventSeverity.Information;
                        eventItem.eventSeverityForUsage = enumEventSeverity.Information;
                        eventItem.messageInfoID = MsBackupInfoId.Success;
                        
                        break;
                    case 4099:
                        eventItem.eventSeverity = enumEventSeverity.Warning;
                        eventItem.eventSeverityForUsage = enumEventSeverity.Warning;
                        eventItem.messageInfoID = MsBackupInfoId.Canceled;
                        break;
                    case 4104:
                        eventItem.eventSeverity = enumEventSeverity.Critical;
                        eventItem.eventSeverityForUsage = enumEventSeverity.Critical;
                        eventItem.messageInfoID = MsBackupInfoId.Failed;
                        break;
                    default:
                        isRelatedEvent = false;
                        break;
                }
            }
            else//XP
            {
                switch (u32EventID)
                {
                    case 8000:
                        eventItem.eventSeverity = enumEventSeverity.Information;
                        eventItem.eventSeverityForUsage = enumEventSeverity.Information;
                        eventItem.messageInfoID = MsBackupInfoId.Started;
                        break;

                    case 8001:
                        // For ID 8001 the outcome depends on the type byte: 3 gives Success, 1 or
                        // 2 gives Failed, and any other value counts as unrelated.
                        if (u8EventType == 3)
                        {
                            eventItem.eventSeverity = enumEventSeverity.Information;
                            eventItem.eventSeverityForUsage = enumEventSeverity.Information;
                            eventItem.messageInfoID = MsBackupInfoId.Success;
                        }
                        else if (u8EventType == 1 || u8EventType == 2)
                        {
                            eventItem.eventSeverity = enumEventSeverity.Critical;
                            eventItem.eventSeverityForUsage = enumEventSeverity.Critical;
                            eventItem.messageInfoID = MsBackupInfoId.Failed;
                        }
                        else
                        {
                            isRelatedEvent = false;
                        }
                        break;

                    default:
                        isRelatedEvent = false;
                        break;
                }
            }

            if (!isRelatedEvent)
                return null;

            return eventItem;
        }

        public static SystemBackupInfo Deserialize(string data)
        {
            // Created before the try so the log call can report its type; it is replaced by null
            // on any failure.
            SystemBackupInfo obj = new SystemBackupInfo();

            try
            {

                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGINFO, "Deserialize SystemBackupInfo", ": {0}", obj.GetType());

                // Decompress returns its input unchanged when the input is not Base64 deflate
                // data, so plain XML still reaches DeserializeObject.
                data = SELSANIXCompressionUtil.Decompress(data);
                obj.DeserializeObject(data);
            }
            catch (Exception ex)
            {
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "Deserialize SystemBackupInfo", "{0}", ex.Message);

                // Any exception from decompression or parsing gives the caller null instead of a
                // half-filled object.
                obj = null;
            }

            return obj;
        }

        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            AddTextField(doc, root, "isSupported", this.isSupported.ToString());
            // The date is written with the current culture's default format, which
            // Convert.ToDateTime in DeserializeMembers parses under the current culture.
            AddTextField(doc, root, "curDate", this.curDate.ToString());
            // A null list writes no events element; if no array is read back later, events keeps
            // the empty list from its initializer.
            if (events != null)
            {
                AddObjectArrayField(doc, root, "events", events.ToArray());
            }
        }

        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {

            string strValue = string.Empty;
            GetTextField(doc, root, "isSupported", ref strValue);
            try
            {
                // Any parse failure, including an empty value, falls through to false.
                this.isSupported = Boolean.Parse(strValue);
            }
            catch
            {
                this.isSupported = false;
            }

            strValue = string.Empty;
            GetTextField(doc, root, "curDate", ref strValue);
            try
            {
                // An unparsable or empty date becomes the current time instead of failing the
                // whole read.
                this.curDate = Convert.ToDateTime(strValue);
            }
            catch
            {
                this.curDate = DateTime.Now;
            }

            XmlDataObject[] xmlarrEvents = null;
            GetObjectArrayField(doc, root, "events", ref xmlarrEvents);
            if (xmlarrEvents != null)
            {
                events = new ArrayList();
                SELSANIXMessageInfo ev;
                foreach (XmlDataObject xmlEvent in xmlarrEvents)
                {
                    // Throws InvalidCastException for any other XmlDataObject subtype; this method
                    // does not catch it.
                    ev = (SELSANIXMessageInfo)xmlEvent;
                    events.Add(ev);
                }
            }

            // Returns true whenever it gets here, because field parse problems are absorbed by the
            // fallbacks above.
            return true;
        }
    }
}
