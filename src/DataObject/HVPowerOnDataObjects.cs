using System;
using System.Collections.Generic;
using System.Xml;
using MelsaVex.Helper;
using MelsaVex.Helper.Logger;
using MelsaVex.Helper.DataObject;

namespace MelsaVex.Helper.DataObject
{
    /// <summary>
    /// data object for HVPowerOnTimesLog.
    /// </summary>
    public class HVPowerOnTimesLogDataObject : BaseDataObject
    {
        /// <summary>
        /// record the power-on times.
        /// </summary>
        public HVPowerOnTimesLog m_PmtLog;

        /// <summary>
        /// constructor.
        /// </summary>
        public HVPowerOnTimesLogDataObject()
            : base(DataObjectType.HVPowerOnTimesLog)
        {
            this.m_PmtLog = null;
        }

        /// <summary>
        /// serialize.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            if (this.m_PmtLog != null)
            {
                AddObjectField(doc, root, "m_PmtLog", this.m_PmtLog);
            }
        }

        /// <summary>
        /// deserialize.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            XmlDataObject temp = null;

            GetObjectField(doc, root, "m_PmtLog", ref temp);
            if (temp != null)
            {
                // A field of another type yields null here rather than throwing, and that null
                // replaces any existing log.
                this.m_PmtLog = temp as HVPowerOnTimesLog;
            }

            return true;
        }

        /// <summary>
        /// method to init the power-on times log.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool InitPowerOnTimesLog(DateTime date)
        {
            // Only the first call creates the log. Later calls return false and keep the existing
            // records.
            if (this.m_PmtLog != null)
            {
                return false;
            }

            // Truncates to midnight with DateTimeKind.Unspecified, e.g. 14:35 on a day becomes
            // 00:00 that day. UpdateRecord keys records the same way.
            DateTime newdate = new DateTime(date.Year, date.Month, date.Day);

            m_PmtLog = new HVPowerOnTimesLog();
            m_PmtLog.records = new HVPowerOnMinutesRecord[1];
            m_PmtLog.records[0] = new HVPowerOnMinutesRecord(newdate);

            return true;
        }

        /// <summary>
        /// This function is use to check if the date is within business hour time.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="pucdObj"></param>
        /// <returns></returns>
        private bool IsBizTime(System.DateTime date, PowerUsageConfigDataObject pucdObj)
        {
            bool bIsBizTime = false;

            // pucdObj.bhDef.bizDays must be non-null. Only the first entry for the weekday is
            // checked. No matching entry, or a non-business day, gives false.
            foreach (HVBizDef bizDay in pucdObj.bhDef.bizDays)
            {
                if (bizDay.day == date.DayOfWeek)
                {
                    if (!bizDay.IsBizDay)
                    {
                        break;
                    }
                    DateTime dtBizStart = new DateTime(date.Year,
                        date.Month,
                        date.Day,
                        bizDay.Start,
                        bizDay.StartMin,
                        0,
                        DateTimeKind.Unspecified);

                    DateTime dtBizEnd = new DateTime(date.Year,
                        date.Month,
                        date.Day,
                        bizDay.End,
                        bizDay.EndMin,
                        0,
                        DateTimeKind.Unspecified);

                    // Both ends are inclusive at whole-minute resolution. With 8:00 to 17:00,
                    // 17:00:00 counts as business time but 17:00:30 does not.
                    if ((date >= dtBizStart) && (date <= dtBizEnd))
                    {
                        bIsBizTime = true;
                    }
                    break;
                }
            }

            return bIsBizTime;
        }

        /// <summary>
        /// this function return normal business time minutes according to the day of week.
        /// </summary>
        /// <param name="configObj"></param>
        /// <param name="dow"></param>
        /// <returns></returns>
        private int GetNormalBizMinutes(DayOfWeek dow, PowerUsageConfigDataObject configObj)
        {
            // Returns the length of the business window for a weekday, ignoring IsBizDay, or 0
            // when no entry matches. E.g. 8:00 to 17:00 gives 540, and End before Start gives a
            // negative count.
            int bizMinutes = 0;
            foreach (HVBizDef bizDay in configObj.bhDef.bizDays)
            {
                if (bizDay.day == dow)
                {
                    // The calendar day is fixed and arbitrary; only the time-of-day difference
                    // matters.
                    DateTime dtBizStart = new DateTime(2008,
                        11,
                        11,
                        bizDay.Start,
                        bizDay.StartMin,
                        0,
                        DateTimeKind.Unspecified);

                    DateTime dtBizEnd = new DateTime(2008,
                        11,
                        11,
                        bizDay.End,
                        bizDay.EndMin,
                        0,
                        DateTimeKind.Unspecified);

                    TimeSpan ts = dtBizEnd - dtBizStart;
                    bizMinutes = (int)ts.TotalMinutes;
                    break;
                }
            }
            return bizMinutes;
        }

        /// <summary>
        /// update the power on log records.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="pucdObj"></param>
        /// <returns></returns>
        public bool UpdateRecord(System.DateTime date, PowerUsageConfigDataObject pucdObj)
        {
            // check this date and time is on biz time or not 
            bool bIsBizTime = IsBizTime(date, pucdObj);

            // now we need to find which record we should modified.
            DateTime dtNewRecord = new DateTime(date.Year, date.Month, date.Day);

            // check if the record array is empty.
            if (this.m_PmtLog.records == null || this.m_PmtLog.records.Length == 0)
            {
                // add a new one.
                m_PmtLog.records = new HVPowerOnMinutesRecord[1];
                // Only fills an empty array. m_PmtLog itself must already exist (see
                // InitPowerOnTimesLog), or this method throws.
                m_PmtLog.records[0] = new HVPowerOnMinutesRecord(dtNewRecord);
            }

            // check if the record array contains this date's record.
            bool bIsInTheList = false;
            // Each call adds one minute to the day containing date, and records must be ascending
            // by date. After the loop, i is the matching record, the first later record, or
            // records.Length when date is past every record.
            int i = 0;
            foreach (HVPowerOnMinutesRecord item in this.m_PmtLog.records)
            {
                // DateTime equality compares ticks and ignores Kind. A stored date with a
                // non-midnight time never matches, so a new record gets inserted beside it.
                if (item.date == dtNewRecord)
                {
                    bIsInTheList = true;
                    break;
                }
                // if the item has larger date than the new record's date, we break...
                if (item.date > dtNewRecord)
                {
                    bIsInTheList = false;
                    break;
                }
                i++;
            }

            /*
             * Three situation here:
             * 1. the record is in the list.
             * 2. the record should be inserted to the end of the List.
             * 3. the record should be in the middle of the List.
             */
            if (bIsInTheList)
            {
                // we just modify it....
                if (bIsBizTime)
                {
                    this.m_PmtLog.records[i].bizOnMinutes += 1;
                }
                else
                {
                    this.m_PmtLog.records[i].noneBizOnMinutes += 1;
                }
            }
            else
            {
                // resize the array.
                Array.Resize<HVPowerOnMinutesRecord>(
                    ref (m_PmtLog.records),
                    (m_PmtLog.records.Length + 1)
                    );

                // update the records from the position i, end(if not the last one), 
                // first move the i to backward...
                if ((i + 1) != this.m_PmtLog.records.Length)
                {
                    // Example: dates [day1, day3] plus day2 gives i = 1. After resizing to 3,
                    // records[2] = records[1] and day2 goes into slot 1. When appending, i is the
                    // new last index and nothing moves.
                    for (int j = m_PmtLog.records.Length - 1; j > i; j--)
                    {
                        this.m_PmtLog.records[j] = this.m_PmtLog.records[j - 1];
                    }
                }
                // the current position is i.
                this.m_PmtLog.records[i] = new HVPowerOnMinutesRecord(dtNewRecord);
                if (bIsBizTime)
                {
                    this.m_PmtLog.records[i].bizOnMinutes += 1;
                }
                else
                {
                    this.m_PmtLog.records[i].noneBizOnMinutes += 1;
                }
            }

            // calculate the isSatisfied flag...
            this.m_PmtLog.records[i].isSatisfied = true;
            // Recomputed on every call, for this day only. A day stays satisfied up to 60
            // non-business minutes and fails from the 61st on. Business minutes never affect it.
            if (this.m_PmtLog.records[i].noneBizOnMinutes > 60)
            {
                this.m_PmtLog.records[i].isSatisfied = false;
            }

            return true;
        }
    }
    /// <summary>
    /// data object for HVPowerStatusLog.
    /// </summary>
    public class HVPowerStatusLogDataObject : BaseDataObject
    {
        /// <summary>
        /// power on status log.
        /// </summary>
        public HVPowerStatusLog m_PmsLog;

        /// <summary>
        /// constructor.
        /// </summary>
        public HVPowerStatusLogDataObject()
            : base(DataObjectType.HVPowerStatusLog)
        {
            this.m_PmsLog = null;
        }

        /// <summary>
        /// serialization, serialize the power on status log.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        protected override void SerializeMembers(XmlDocument doc, XmlNode root)
        {
            if (this.m_PmsLog != null)
            {
                AddObjectField(doc, root, "m_PmsLog", this.m_PmsLog);
            }
        }

        /// <summary>
        /// deserialization, deserialize the power on status log data object.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        protected override bool DeserializeMembers(XmlDocument doc, XmlNode root)
        {
            XmlDataObject temp = null;

            GetObjectField(doc, root, "m_PmsLog", ref temp);
            if (temp != null)
            {
                // A field of another type yields null here rather than throwing, and that null
                // replaces any existing log.
                this.m_PmsLog = temp as HVPowerStatusLog;
            }

            return true;
        }

        /// <summary>
        /// method to init the power status log.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool InitPowerStatusLog(DateTime date, HVPowerStatusType status)
        {
            // Only the first call creates the log; later calls return false. Unlike the power-on
            // log, the date keeps its time of day.
            if (this.m_PmsLog != null)
            {
                return false;
            }

            m_PmsLog = new HVPowerStatusLog();
            m_PmsLog.records = new HVPowerStatusRecord[1];
            m_PmsLog.records[0] = new HVPowerStatusRecord(date, status);

            return true;
        }

        /// <summary>
        /// add or update the power on status record.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool UpdateRecord(System.DateTime date, HVPowerStatusType status)
        {
            // Unlike the power-on minutes log, a missing log or array is created here instead of
            // being required.
            if (this.m_PmsLog == null)
            {
                this.m_PmsLog = new HVPowerStatusLog();
            }
            if (this.m_PmsLog.records == null)
            {
                this.m_PmsLog.records = new HVPowerStatusRecord[0];
            }

            HVPowerStatusRecord record = null;

            // status.Running is special, we may need to update the record date.
            bool bResize = false;
            if (this.m_PmsLog.records.Length == 0)
            {
                bResize = true;
                record = new HVPowerStatusRecord(date, status);
            }
            else if (status == HVPowerStatusType.Running)
            {
                // Runs of Running collapse. The first Running after another status is appended and
                // marks the start, the second is appended, and later ones only move the last date
                // forward. E.g. [Started, Running 10:00, Running 10:05] plus Running 10:10 becomes
                // [Started, Running 10:00, Running 10:10].
                int iLen = this.m_PmsLog.records.Length;
                // A single record leaves no pair to compare, so the new one is appended.
                if (iLen == 1)
                {
                    bResize = true;
                    record = new HVPowerStatusRecord(date, status);
                }
                else if (this.m_PmsLog.records[iLen - 1].status == HVPowerStatusType.Running)
                {
                    if (this.m_PmsLog.records[iLen - 2].status == HVPowerStatusType.Running)
                    {
                        bResize = false;
                        this.m_PmsLog.records[iLen - 1].date = date;
                    }
                    else
                    {
                        bResize = true;
                        record = new HVPowerStatusRecord(date, status);
                    }
                }
                else
                {
                    bResize = true;
                    record = new HVPowerStatusRecord(date, status);
                }
            }
            else
            {
                bResize = true;
                record = new HVPowerStatusRecord(date, status);
            }

            if (bResize)
            {
                // Grows by one per append. Every status other than Running is always appended.
                Array.Resize<HVPowerStatusRecord>(ref (this.m_PmsLog.records),
                        (this.m_PmsLog.records.Length + 1)
                        );
                this.m_PmsLog.records[this.m_PmsLog.records.Length - 1] = record;
            }

            return true;
        }
    }
}
