/*
 * Carries power-on compliance data for a machine and turns it into a sorted list of
 * SELSANIXMessageInfo entries. That data covers per-day business and non-business power-on
 * minutes, service start/stop events, configuration changes, status records and a usage
 * configuration. GetMessageList always converts unsatisfied days into Critical messages, then
 * reads events from powerMoniterServiceStatus and powerConfigChanges when GetVersion returns "1.0"
 * and from m_powerOnStatus otherwise. XML serialization writes each array only when it is
 * non-null, and deserialization guards every field with its own try/catch so one bad element
 * resets just that field. CheckComplianceRule returns Gray whatever the data holds.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.MessageHistory;

namespace MelsaVex.Helper.DataObject
{
     /// <summary>
     /// XmlInclude lets XmlSerializer recognise PowerCompliancePerDay items inside the array
     /// fields.
     /// </summary>
     [Serializable]
     [XmlInclude(typeof(PowerCompliancePerDay))]
     public class PowerComplianceObject: ComplianceBaseObject
     {
          public bool bSatisfied;
          public float fOverTime;
          public float fOnTime;

          /// <summary>
          /// One entry per day; each entry whose IsSatisfied is false becomes a Critical message in
          /// GetMessageList.
          /// </summary>
          public PowerCompliancePerDay[] powerComplianceSummary;
          /// <summary>
          /// Read by GetMessageList only when GetVersion returns "1.0"; each entry becomes an
          /// Information or Warning message depending on started.
          /// </summary>
          public PowerMoniterServiceStatus[] powerMoniterServiceStatus;
          public ServiceStatus[] serviceStatus;
          /// <summary>
          /// Read by GetMessageList only when GetVersion returns anything other than "1.0";
          /// StatusId selects the message.
          /// </summary>
          public PowerOnStatus[] m_powerOnStatus;
          /// <summary>
          /// Read only on the "1.0" path, where every entry becomes a PowerOnPolicyChanged Warning.
          /// </summary>
          public PowononConfigChanged[] powerConfigChanges;
          public PowerUsageConfigDataObject powerUsageConfig;

          public PowerComplianceObject():base(ComplianceType.PowerOn)
          {
               // Set after the base constructor has run, so it replaces any version the base
               // assigned.
               ObjectVersion = "1.5";
          }

          /// <summary>
          /// Builds messages in three steps: unsatisfied daily summaries, then version-dependent
          /// service and configuration events, then one sort of the combined list. When every array
          /// is null or empty, the result is an empty list.
          /// </summary>
          public override ArrayList GetMessageList()
          {
               ArrayList messageInfoList = new ArrayList();
               // One counter is reused by every loop below; each for statement resets it to 0.
               int i = 0;

               // Power usage during business hours & non-business hours
               for (i = 0; powerComplianceSummary != null && i < powerComplianceSummary.Length; i++)
               {
                    PowerCompliancePerDay powerComplianceSummaryItem = powerComplianceSummary[i];
                    // Satisfied days produce no message at all.
                    if (!powerComplianceSummaryItem.IsSatisfied)
                    {
                         // Every unsatisfied day is Critical for both eventSeverity and
                         // eventSeverityForUsage, and uses the day's date and ID.
                         SELSANIXMessageInfo messageInfo = new SELSANIXMessageInfo();
                         messageInfo.datetime = powerComplianceSummaryItem.date;
                         messageInfo.eventSeverity = enumEventSeverity.Critical;
                         messageInfo.eventSeverityForUsage = enumEventSeverity.Critical;
                         messageInfo.id = powerComplianceSummaryItem.ID.ToString();

                         // Minutes are split into whole hours and the remainder; for example,
                         // NonBizPowerOnMinutes 135 gives 2 h 15 min and BizPowerOnMinutes 60
                         // gives 1 h 0 min.
                         int iPowerOnHours = powerComplianceSummaryItem.NonBizPowerOnMinutes / 60;
                         int iPowerOnMinutes = powerComplianceSummaryItem.NonBizPowerOnMinutes % 60;
                         int iTotalPowerOnHours = powerComplianceSummaryItem.BizPowerOnMinutes / 60;
                         int iTotalPowerOnMinutes = powerComplianceSummaryItem.BizPowerOnMinutes % 60;

                         messageInfo.messageInfoParameters = new System.Collections.ArrayList();
						 // Defaults only; every branch below overwrites the matching suffix.
						 string partSuffix1 = "_1HM";
						 string partSuffix2 = "_2HM"; 
                         // The suffix records which parameters were pushed: minutes only (_1M),
                         // hours only (_1H), or hours then minutes (_1HM). Zero hours and zero
                         // minutes also push a single "0" and use _1M, so this part always has a
                         // parameter.
                         if (iPowerOnHours == 0 && iPowerOnMinutes != 0)
                         {
                             messageInfo.messageInfoParameters.Add(iPowerOnMinutes.ToString());
                             partSuffix1 = "_1M";
                         }
                         else if (iPowerOnHours != 0 && iPowerOnMinutes == 0)
                         {
                             messageInfo.messageInfoParameters.Add(iPowerOnHours.ToString());
							 partSuffix1 = "_1H";
                         }
                         else if (iPowerOnHours == 0 && iPowerOnMinutes == 0)
                         {
                             messageInfo.messageInfoParameters.Add(iPowerOnMinutes.ToString());
							 partSuffix1 = "_1M";
                         }
						 else
                         {
                             messageInfo.messageInfoParameters.Add(iPowerOnHours.ToString());
                             messageInfo.messageInfoParameters.Add(iPowerOnMinutes.ToString());
							 partSuffix1 = "_1HM";
                         }

                         // The same four cases apply to business-hours time, using _2 suffixes;
                         // its parameters are appended after the non-business ones, so the list
                         // holds two to four values.
                         if (iTotalPowerOnHours == 0 && iTotalPowerOnMinutes != 0)
                         {
                             messageInfo.messageInfoParameters.Add(iTotalPowerOnMinutes.ToString());
							 partSuffix2 = "_2M";
                         }
                         else if (iTotalPowerOnHours != 0 && iTotalPowerOnMinutes == 0)
                         {
                             messageInfo.messageInfoParameters.Add(iTotalPowerOnHours.ToString());
							 partSuffix2 = "_2H";
                         }
                         else if (iTotalPowerOnHours == 0 && iTotalPowerOnMinutes == 0)
                         {
                             messageInfo.messageInfoParameters.Add(iTotalPowerOnMinutes.ToString());
							 partSuffix2 = "_2M";
                         }
                         else
                         {
                             messageInfo.messageInfoParameters.Add(iTotalPowerOnHours.ToString());
                             messageInfo.messageInfoParameters.Add(iTotalPowerOnMinutes.ToString());
							 partSuffix2 = "_2HM";
                         }

                         // Tracing the example above: the parameters become "2", "15", "1" and the
                         // ID is PowerOnTimeSummaryPerDay followed by _1HM_2H.
                         messageInfo.messageInfoID = PowerOnMessageInfoId.PowerOnTimeSummaryPerDay + partSuffix1 + partSuffix2;

                         messageInfoList.Add(messageInfo);
                    }
               }

               // GetVersion must not return null, since Equals is called on its result; any string
               // other than "1.0" takes the status-record path.
               string version = GetVersion();
               if (version.Equals("1.0"))
               {
                    // Power monitoring service started or stopped status item
                    {
                         // A null array simply contributes no messages.
                         if (powerMoniterServiceStatus != null)
                         {
                              for (i = 0; i < powerMoniterServiceStatus.Length; i++)
                              {
                                   SELSANIXMessageInfo messageInfo = new SELSANIXMessageInfo();
                                   messageInfo.datetime = powerMoniterServiceStatus[i].date;
                                   messageInfo.id = powerMoniterServiceStatus[i].ID.ToString();
                                   // Service events carry no parameters, only the entry's date and
                                   // ID.
                                   messageInfo.messageInfoParameters = null;

                                   // A started service is reported as PowerOnPolicyEnabled at
                                   // Information level, and a stopped one as PowerOnPolicyDisabled
                                   // at Warning level.
                                   if (powerMoniterServiceStatus[i].started)
                                   {
                                        messageInfo.eventSeverity = enumEventSeverity.Information;
                                        messageInfo.eventSeverityForUsage = enumEventSeverity.Information;
                                        messageInfo.messageInfoID = PowerOnMessageInfoId.PowerOnPolicyEnabled;
                                   }
                                   else
                                   {
                                        messageInfo.eventSeverity = enumEventSeverity.Warning;
                                        messageInfo.eventSeverityForUsage = enumEventSeverity.Warning;
                                        messageInfo.messageInfoID = PowerOnMessageInfoId.PowerOnPolicyDisabled;
                                   }

                                   messageInfoList.Add(messageInfo);
                              }
                         }
                    }

                    // Power configuration changed
                    {
                         // Each configuration change becomes one parameterless
                         // PowerOnPolicyChanged Warning carrying the change's date and ID.
                         if (powerConfigChanges != null)
                         {
                              for (i = 0; i < powerConfigChanges.Length; i++)
                              {
                                   SELSANIXMessageInfo messageInfo = new SELSANIXMessageInfo();
                                   messageInfo.datetime = powerConfigChanges[i].date;
                                   messageInfo.id = powerConfigChanges[i].ID.ToString();
                                   messageInfo.messageInfoParameters = null;
                                   messageInfo.eventSeverity = enumEventSeverity.Warning;
                                   messageInfo.eventSeverityForUsage = enumEventSeverity.Warning;
                                   messageInfo.messageInfoID = PowerOnMessageInfoId.PowerOnPolicyChanged;
                                   messageInfo.messageInfoParameters = null;
                                   messageInfoList.Add(messageInfo);
                              }
                         }
                    }
               }
               else
               {
                    // a) Power monitoring service started or stopped status item
                    if (m_powerOnStatus != null)
                    {
                         for (i = 0; i < m_powerOnStatus.Length; i++)
                         {
                              PowerOnStatus temp = m_powerOnStatus[i];
                              // Records with StatusId None, PolicyAssigned, PolicyRemoved,
                              // PolicyEnabled, PolicyDisabled, PolicyChangedAndEnabled or
                              // PolicyChangedAndDisabled produce no message; any other value gets
                              // one.
                              if (temp.StatusId != (int)HVPowerStatusType.None && 
                                  temp.StatusId != (int)HVPowerStatusType.PolicyChangedAndEnabled && 
                                  temp.StatusId != (int)HVPowerStatusType.PolicyAssigned && 
                                  temp.StatusId != (int)HVPowerStatusType.PolicyEnabled && 
                                  temp.StatusId != (int)HVPowerStatusType.PolicyRemoved && 
                                  temp.StatusId != (int)HVPowerStatusType.PolicyChangedAndDisabled && 
                                  temp.StatusId != (int)HVPowerStatusType.PolicyDisabled)
                              {
                                   SELSANIXMessageInfo messageInfo = new SELSANIXMessageInfo();

                                   messageInfo.datetime = temp.date;
                                   messageInfo.id = temp.ID.ToString();
                              
                                   // StatusId is an int, so it is cast to HVPowerStatusType to
                                   // pick the severity and message ID.
                                   switch ((HVPowerStatusType)(temp.StatusId))
                                   {
                                        // for Power Configuration Changed
                                        case HVPowerStatusType.ConfigChanged:
                                             messageInfo.eventSeverity = enumEventSeverity.Warning;
                                             messageInfo.eventSeverityForUsage = enumEventSeverity.Warning;
                                             messageInfo.messageInfoID = PowerOnMessageInfoId.PowerOnPolicyChanged;
                                             messageInfo.messageInfoParameters = null;
                                             break;

                                        // for Power Monitoring Service Started or Stopped
                                        case HVPowerStatusType.PolicyDisabled:
                                             messageInfo.eventSeverity = enumEventSeverity.Warning;
                                             messageInfo.eventSeverityForUsage = enumEventSeverity.Warning;
                                             messageInfo.messageInfoID = PowerOnMessageInfoId.PowerOnPolicyDisabled;
                                             messageInfo.messageInfoParameters = null;
                                             break;
                                        case HVPowerStatusType.PolicyEnabled:
                                             messageInfo.eventSeverity = enumEventSeverity.Information;
                                             messageInfo.eventSeverityForUsage = enumEventSeverity.Information;
                                             messageInfo.messageInfoID = PowerOnMessageInfoId.PowerOnPolicyEnabled;
                                             messageInfo.messageInfoParameters = null;
                                             break;

                                        // PolicyChangedAndDisabled2Enabled is reported at
                                        // Information level and PolicyChangedAndEnabled2Disabled
                                        // at Warning level, each with its own message ID.
                                        case HVPowerStatusType.PolicyChangedAndDisabled2Enabled:
                                             messageInfo.eventSeverity = enumEventSeverity.Information;
                                             messageInfo.eventSeverityForUsage = enumEventSeverity.Information;
                                             messageInfo.messageInfoID = PowerOnMessageInfoId.PowerOnPolicyChangedAndDisabled2Enabled;
                                             messageInfo.messageInfoParameters = null;
                                             break;
                                        case HVPowerStatusType.PolicyChangedAndEnabled2Disabled:
                                             messageInfo.eventSeverity = enumEventSeverity.Warning;
                                             messageInfo.eventSeverityForUsage = enumEventSeverity.Warning;
                                             messageInfo.messageInfoID = PowerOnMessageInfoId.PowerOnPolicyChangedAndEnabled2Disabled;
                                             messageInfo.messageInfoParameters = null;
                                             break;                                                   
                                   }
                                   // Added even when no case matched, in which case only datetime
                                   // and id are set.
                                   messageInfoList.Add(messageInfo);
                              }
                         }
                    }
               }
               // All messages, whatever their source, are ordered by PowerOnMessageInfoCompare in
               // one sort before being returned.
               IComparer compareMethod = new PowerOnMessageInfoCompare();
               messageInfoList.Sort(compareMethod);
               return messageInfoList;
          }
          /// <summary>
          /// Returns Gray regardless of bSatisfied or any collected data.
          /// </summary>
          public override ComplianceRuleLevel CheckComplianceRule()
          {
               //This item is only informational.
               return ComplianceRuleLevel.Gray;
          }

          protected override void SerializeMembers(XmlDocument doc, XmlNode root)
          {
               // Scalars are always written, with bSatisfied as "True"/"False" text.
               AddTextField(doc, root, "bSatisfied", bSatisfied.ToString());
               // float.ToString and float.Parse both use the current culture, so a value such as
               // 1.5 reads back correctly only under a culture with the same decimal separator.
               AddTextField(doc, root, "fOverTime", fOverTime.ToString());
               AddTextField(doc, root, "fOnTime", fOnTime.ToString());

               // Each array or object is written only when it is non-null, so a null field
               // produces no element.
               if (powerComplianceSummary != null)
               { AddObjectArrayField(doc, root, "powerComplianceSummary", powerComplianceSummary); }

               if (powerMoniterServiceStatus != null)
               { AddObjectArrayField(doc, root, "powerMoniterServiceStatus", powerMoniterServiceStatus); }

               if (serviceStatus != null)
               { AddObjectArrayField(doc, root, "serviceStatus", serviceStatus); }

               if (powerConfigChanges != null)
               { AddObjectArrayField(doc, root, "powerConfigChanges", powerConfigChanges); }

               if (m_powerOnStatus != null)
               { AddObjectArrayField(doc, root, "m_powerOnStatus", m_powerOnStatus); }

               if (powerUsageConfig != null)
               { AddObjectField(doc, root, "powerUsageConfig", powerUsageConfig); }
          }

          protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
          {
               String strValue = string.Empty;

               // Every field below is read in its own try/catch, so a malformed value resets only
               // that field to false, 0 or null and the rest still load.
               try
               {
                    GetTextField(doc, root, "bSatisfied", ref strValue);
                    // Empty text keeps the current value; text that is not a boolean throws and is
                    // caught, setting false.
                    if (!string.IsNullOrEmpty(strValue)) 
                    { 
                         bSatisfied = bool.Parse(strValue); 
                    }
               }
               catch
               { bSatisfied = false; }
               
               try
               {
                    strValue = string.Empty;

                    GetTextField(doc, root, "fOverTime", ref strValue);
                    // Only null is checked: empty text reaches float.Parse, throws FormatException
                    // and is caught, so an empty fOverTime ends as 0.
                    if (strValue != null) 
                    { 
                         fOverTime = float.Parse(strValue); 
                    }
               }
               catch
               { fOverTime = 0; }

               try
               {
                    strValue = string.Empty;

                    GetTextField(doc, root, "fOnTime", ref strValue);
                    // Same as fOverTime: empty or non-numeric text ends as 0 through the catch.
                    if (strValue != null) 
                    { 
                         fOnTime = float.Parse(strValue); 
                    }
               }
               catch
               { fOnTime = 0; }

               try
               {
                    XmlDataObject[] outObject = null;
                    GetObjectArrayField(doc, root, "powerComplianceSummary", ref outObject);
                    if (outObject != null)
                    {
                         // GetLength(0) is the element count of this one-dimensional array, so the
                         // loop fills every slot in order.
                         powerComplianceSummary = new PowerCompliancePerDay[outObject.GetLength(0)];
                         int i = 0;
                         foreach (XmlDataObject obj in outObject)
                         {
                              // If any element is not a PowerCompliancePerDay, the cast throws and
                              // the catch discards the partly filled array by setting the field to
                              // null.
                              PowerCompliancePerDay item = (PowerCompliancePerDay)obj;                              
                              powerComplianceSummary.SetValue(item, i++);
                         }
                    }
               }
               catch
               {
                    powerComplianceSummary = null;
               }

               try
               {
                    XmlDataObject[] outObject = null;
                    GetObjectArrayField(doc, root, "powerMoniterServiceStatus", ref outObject);
                    if (outObject != null)
                    {
                         // Same pattern as above: the array is sized from what was read, filled by
                         // cast, and nulled by the catch on a wrong element type.
                         powerMoniterServiceStatus = new PowerMoniterServiceStatus[outObject.GetLength(0)];
                         int i = 0;
                         foreach (XmlDataObject obj in outObject)
                         {
                              PowerMoniterServiceStatus item = (PowerMoniterServiceStatus)obj;
                              powerMoniterServiceStatus.SetValue(item, i++);
                         }
                    }
               }
               catch
               {
                    powerMoniterServiceStatus = null;
               }

               try
               {
                    XmlDataObject[] outObject = null;
                    GetObjectArrayField(doc, root, "serviceStatus", ref outObject);
                    if (outObject != null)
                    {
                         serviceStatus = new ServiceStatus[outObject.GetLength(0)];
                         int i = 0;
                         foreach (XmlDataObject obj in outObject)
                         {
                              ServiceStatus item = (ServiceStatus)obj;
                              serviceStatus.SetValue(item, i++);
                         }
                    }
               }
               catch
               {
                    serviceStatus = null;
               }

               try
               {
                    XmlDataObject[] outObject = null;
                    GetObjectArrayField(doc, root, "powerConfigChanges", ref outObject);
                    if (outObject != null)
                    {
                         // A wrong element type nulls the whole array, which removes every
                         // configuration-change message on the "1.0" path.
                         powerConfigChanges = new PowononConfigChanged[outObject.GetLength(0)];
                         int i = 0;
                         foreach (XmlDataObject obj in outObject)
                         {
                              PowononConfigChanged item = (PowononConfigChanged)obj;
                              powerConfigChanges.SetValue(item, i++);
                         }
                    }
               }
               catch
               {
                    powerConfigChanges = null;
               }

               try
               {
                    XmlDataObject[] outObject = null;
                    GetObjectArrayField(doc, root, "m_powerOnStatus", ref outObject);
                    if (outObject != null)
                    {
                         // Status records follow the same pattern; a null result leaves
                         // GetMessageList without events on its non-"1.0" path.
                         m_powerOnStatus = new PowerOnStatus[outObject.GetLength(0)];
                         int i = 0;
                         foreach (XmlDataObject obj in outObject)
                         {
                              PowerOnStatus item = (PowerOnStatus)obj;
                              m_powerOnStatus.SetValue(item, i++);
                         }
                    }
               }
               catch
               {
                    m_powerOnStatus = null;
               }

               try
               {
                    XmlDataObject outObject = null;
                    // GetObjectField returns a single object, unlike the array reads above.
                    GetObjectField(doc, root, "powerUsageConfig", ref outObject);
                    if (outObject != null)
                    {
                         // as yields null rather than throwing when the object is some other type,
                         // so a mismatched element leaves powerUsageConfig null without reaching
                         // the catch.
                         powerUsageConfig = outObject as PowerUsageConfigDataObject;
                    }
               }
               catch
               { 
                    powerUsageConfig = null;
               }
               // Returns true even when every field fell back to its default.
               return true;
          }
     }

}
