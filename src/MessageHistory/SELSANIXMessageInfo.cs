/*
 * Serializable message-history record that writes its fields to XML as text and reads them back
 * through the XmlDataObject hooks. Values are written with ToString and parsed back by string
 * comparison. Parsing is lenient: a bad date becomes the current time, and unrecognized severities
 * fall back to defaults instead of failing.
 */
using System;
using System.Xml;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.DataObject;

namespace MelsaVex.Helper.MessageHistory
{
    [Serializable()]
    public class SELSANIXMessageInfo : XmlDataObject
    {
        public string id;
        public DateTime datetime;
        /// <summary>
        /// Both severities start as Unknown, but deserialization never restores Unknown; see the
        /// fallbacks below.
        /// </summary>
        public enumEventSeverity eventSeverity = enumEventSeverity.Unknown;
        public enumEventSeverity eventSeverityForUsage = enumEventSeverity.Unknown;
        public string messageInfoID = string.Empty;
        public System.Collections.ArrayList messageInfoParameters = new System.Collections.ArrayList();

        protected override void SerializeMembers(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
        {
            AddTextField(doc, root, "id", id);
            // The date is written with ToString and read back with Convert.ToDateTime, both using
            // the current culture.
            AddTextField(doc, root, "datetime", datetime.ToString());
            AddTextField(doc, root, "eventSeverity", eventSeverity.ToString());
            AddTextField(doc, root, "eventSeverityForUsage", eventSeverityForUsage.ToString());
            AddTextField(doc, root, "messageInfoID", messageInfoID);
            // Parameters are written as a text array only when the list is not null.
            if (messageInfoParameters != null)
            {
                AddTextArrayField(doc, root, "messageInfoParameters", messageInfoParameters.ToArray());
            }
        }

        protected override bool DeserializeMembers(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
        {
            string tempInner = "";
            string[] array = null;

            GetTextField(doc, root, "id", ref id);
            GetTextField(doc, root, "datetime", ref tempInner);
            try
            {
                datetime = System.Convert.ToDateTime(tempInner);
            }
            catch
            {
                // An unparsable date falls back to the current time instead of failing
                // deserialization.
                datetime = System.DateTime.Now;
            }

            GetTextField(doc, root, "eventSeverity", ref tempInner);
            // Only Critical and Information are recognized; any other text, including Warning and
            // Unknown, yields Warning.
            if (tempInner == enumEventSeverity.Critical.ToString())
            {
                eventSeverity = enumEventSeverity.Critical;
            }
            else if (tempInner == enumEventSeverity.Information.ToString())
            {
                eventSeverity = enumEventSeverity.Information;
            }
            else
            {
                eventSeverity = enumEventSeverity.Warning;
            }

            GetTextField(doc, root, "eventSeverityForUsage", ref tempInner);
            if (tempInner == enumEventSeverity.Critical.ToString())
            {
                eventSeverityForUsage = enumEventSeverity.Critical;
            }
            else if (tempInner == enumEventSeverity.Warning.ToString())
            {
                eventSeverityForUsage = enumEventSeverity.Warning;
            }
            else if (tempInner == enumEventSeverity.Information.ToString())
            {
                eventSeverityForUsage = enumEventSeverity.Information;
            }
            else
            {
                // Anything unrecognized, such as Unknown, copies the severity just read, so this
                // field always ends up Critical, Warning or Information.
                eventSeverityForUsage = eventSeverity;
            }

            GetTextField(doc, root, "messageInfoID", ref messageInfoID);

            // Cleared first, so deserializing the same object twice does not duplicate parameters;
            // a missing array leaves the list empty.
            messageInfoParameters.Clear();
            GetTextArrayField(doc, root, "messageInfoParameters", ref array);
            if (array != null)
            {
                foreach (string s in array)
                {
                    messageInfoParameters.Add(s);
                }
            }

            // Always reports success.
            return true;
        }
    }
}
