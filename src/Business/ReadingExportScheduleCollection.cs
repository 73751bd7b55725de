using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportScheduleCollection
    /// <summary>
    /// Export schedules: those that match search filters, or those run by one batch schedule.
    /// </summary>
    public interface IReadingExportScheduleCollection : IComponent, IEnumerable
    {
        /// <summary>Number of schedules held.</summary>
        int Count { get; }

        /// <summary>The schedule at the position.</summary>
        IReadingExportSchedule this[int p_iIndex] { get; }

        /// <summary>Adds a schedule.</summary>
        Result Add(IReadingExportSchedule p_objSchedule);

        /// <summary>Empties the collection.</summary>
        Result Clear();

        /// <summary>
        /// Loads the export schedules that match the where filters (property paths rooted at
        /// ReadingExportSchedule), oldest first. The select filters only name the root.
        /// </summary>
        Result GetExportSchedules(DBOperativeCollection p_objSelect, DBOperativeCollection p_objWhere);

        /// <summary>Loads the export schedules run by the batch schedule, oldest first.</summary>
        Result LoadReadingExportSchedule(int p_iScheduleKey);
    }
    #endregion

    #region ReadingExportScheduleCollection
    /// <summary>
    /// Export schedules loaded from metermanagement_water.readingexportschedule.
    /// </summary>
    public class ReadingExportScheduleCollection : IReadingExportScheduleCollection
    {
        private const string m_SELECT = "SELECT * FROM metermanagement_water.readingexportschedule ";

        private readonly List<IReadingExportSchedule> m_Schedules = new List<IReadingExportSchedule>();

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Number of schedules held.</summary>
        public int Count
        {
            get { return m_Schedules.Count; }
        }

        /// <summary>The schedule at the position.</summary>
        public IReadingExportSchedule this[int p_iIndex]
        {
            get { return m_Schedules[p_iIndex]; }
        }
        #endregion

        #region Add and Clear
        /// <summary>Adds a schedule.</summary>
        public Result Add(IReadingExportSchedule p_objSchedule)
        {
            m_Schedules.Add(p_objSchedule);
            return Result.Success;
        }

        /// <summary>Empties the collection.</summary>
        public Result Clear()
        {
            m_Schedules.Clear();
            return Result.Success;
        }
        #endregion

        #region Load
        /// <summary>
        /// Loads the export schedules that match the where filters (property paths rooted at
        /// ReadingExportSchedule), oldest first. The select filters only name the root.
        /// </summary>
        public Result GetExportSchedules(DBOperativeCollection p_objSelect, DBOperativeCollection p_objWhere)
        {
            Result result = Result.Success;
            List<ReadingExportSchedule> arSchedules;
            result += LoadWhere("ORDER BY readingexportschedulekey", new DBParameterCollection(), out arSchedules);
            if (result.IsSuccess)
            {
                foreach (ReadingExportSchedule objSchedule in arSchedules)
                {
                    if (p_objWhere == null || p_objWhere.IsMatch(objSchedule))
                    {
                        m_Schedules.Add(objSchedule);
                    }
                }
            }
            return result;
        }

        /// <summary>Loads the export schedules run by the batch schedule, oldest first.</summary>
        public Result LoadReadingExportSchedule(int p_iScheduleKey)
        {
            Result result = Result.Success;
            List<ReadingExportSchedule> arSchedules;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@schedule", p_iScheduleKey);
            result += LoadWhere("WHERE schedulekey = @schedule ORDER BY readingexportschedulekey", objParms, out arSchedules);
            if (result.IsSuccess)
            {
                m_Schedules.AddRange(arSchedules);
            }
            return result;
        }

        /// <summary>Loads the schedules the condition selects, each with its routes and runs.</summary>
        private Result LoadWhere(string p_sCondition, DBParameterCollection p_objParms, out List<ReadingExportSchedule> p_arSchedules)
        {
            Result result = Result.Success;
            DataTable dtSchedules;
            p_arSchedules = new List<ReadingExportSchedule>();
            result += DataServices.ExecSQL(m_SELECT + p_sCondition, p_objParms, out dtSchedules);
            if (result.IsSuccess)
            {
                foreach (DataRow drSchedule in dtSchedules.Rows)
                {
                    ReadingExportSchedule objSchedule = new ReadingExportSchedule();
                    objSchedule.CurrentUser = CurrentUser;
                    result += objSchedule.Fill(drSchedule);
                    p_arSchedules.Add(objSchedule);
                }
            }
            return result;
        }
        #endregion

        /// <summary>Enumerates the schedules held.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_Schedules.GetEnumerator();
        }
    }
    #endregion
}
