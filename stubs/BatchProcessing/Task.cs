// Stand-in for the product's Welririx.Core.BatchProcessing tasks: what a batch server runs (name,
// type, the moniker of the class that runs it, its condition as XML) and its schedules (table
// batchprocessing.task).
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.BatchProcessing
{
    #region ITask

    /// <summary>A batch task with its schedules.</summary>
    public interface ITask : IComponent
    {
        int TaskKey { get; set; }
        string TaskName { get; set; }
        string TaskType { get; set; }
        string Moniker { get; set; }
        string TaskConfig { get; set; }
        bool IsLoaded { get; }
        bool IsNullRec { get; }
        List<Schedule> Schedule { get; }
        Result LoadByKey();
        Result SaveTaskConfig();
        Result ScheduleToRun(DateTime p_dtRunAt, int p_iItemKey, Schedule p_objSchedule);
    }

    #endregion

    #region Task

    /// <summary>A batch task: what runs (moniker) and when (its schedules).</summary>
    public class Task : ITask
    {
        #region Fields

        private const string m_SQLLOAD =
            "SELECT taskkey, taskname, tasktype, moniker, taskconfig FROM batchprocessing.task WHERE taskkey = @taskkey";
        private const string m_SQLLOADSCHEDULES =
            "SELECT schedulekey, serverkey, startingdate FROM batchprocessing.schedule WHERE taskkey = @taskkey ORDER BY schedulekey";
        private const string m_SQLSCHEDULETORUN =
            "UPDATE batchprocessing.schedule SET startingdate = @startingdate, itemkey = @itemkey " +
            "WHERE schedulekey = @schedulekey AND taskkey = @taskkey RETURNING schedulekey";
        private const string m_SQLSAVETASKCONFIG =
            "UPDATE batchprocessing.task SET taskconfig = @taskconfig WHERE taskkey = @taskkey RETURNING taskkey";

        private readonly List<Schedule> m_arSchedules = new List<Schedule>();

        #endregion

        #region Properties

        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the task; 0 or 1 means no record.</summary>
        public int TaskKey { get; set; }

        /// <summary>Name shown in the batch manager.</summary>
        public string TaskName { get; set; } = NullDefault.StringDefault;

        /// <summary>Kind of task.</summary>
        public string TaskType { get; set; } = NullDefault.StringDefault;

        /// <summary>Full class name of what runs the task.</summary>
        public string Moniker { get; set; } = NullDefault.StringDefault;

        /// <summary>The task's condition as XML (written by the task manager); empty when it has none.</summary>
        public string TaskConfig { get; set; } = NullDefault.StringDefault;

        /// <summary>True once <see cref="LoadByKey"/> found the task.</summary>
        public bool IsLoaded { get; internal set; }

        /// <summary>True while the task has no record.</summary>
        public bool IsNullRec
        {
            get { return TaskKey <= 1; }
        }

        /// <summary>The schedules of the task, oldest first.</summary>
        public List<Schedule> Schedule
        {
            get { return m_arSchedules; }
        }

        #endregion

        #region Methods

        /// <summary>Loads the task and its schedules by <see cref="TaskKey"/>.</summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            DataTable dtTask;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@taskkey", TaskKey);

            IsLoaded = false;
            m_arSchedules.Clear();
            result += DataServices.ExecSQL(m_SQLLOAD, objParms, out dtTask);
            if (result.IsSuccess)
            {
                if (dtTask.Rows.Count > NullDefault.IntDefault)
                {
                    DataRow drTask = dtTask.Rows[0];
                    TaskName = Converter.CastToString(drTask["taskname"]);
                    TaskType = Converter.CastToString(drTask["tasktype"]);
                    Moniker = Converter.CastToString(drTask["moniker"]);
                    TaskConfig = Converter.CastToString(drTask["taskconfig"]);
                    result += LoadSchedules();
                    IsLoaded = result.IsSuccess;
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        /// <summary>Stores <see cref="TaskConfig"/> with the stored task.</summary>
        public Result SaveTaskConfig()
        {
            Result result = Result.Success;
            DataTable dtUpdated;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@taskconfig", TaskConfig);
            objParms.Add("@taskkey", TaskKey);

            result += DataServices.ExecSQL(m_SQLSAVETASKCONFIG, objParms, out dtUpdated);
            if (result.IsSuccess && dtUpdated.Rows.Count == NullDefault.IntDefault)
            {
                result += new Result(this, 1, ResultSeverity.Error, "Task " + TaskKey + " not found in SaveTaskConfig().");
            }
            return result;
        }

        /// <summary>
        /// Records that the task is due to run at the given time for the given item (e.g. the key
        /// of the export schedule it runs), on one of its schedules.
        /// </summary>
        public Result ScheduleToRun(DateTime p_dtRunAt, int p_iItemKey, Schedule p_objSchedule)
        {
            Result result = Result.Success;
            DataTable dtUpdated;

            if (IsNullRec || p_objSchedule == null || p_objSchedule.ScheduleKey <= 1)
            {
                result += new Result(this, 1, ResultSeverity.Error, "The task or its schedule has no record in ScheduleToRun().");
            }
            else
            {
                DBParameterCollection objParms = new DBParameterCollection();
                objParms.Add("@startingdate", p_dtRunAt);
                objParms.Add("@itemkey", p_iItemKey);
                objParms.Add("@schedulekey", p_objSchedule.ScheduleKey);
                objParms.Add("@taskkey", TaskKey);
                result += DataServices.ExecSQL(m_SQLSCHEDULETORUN, objParms, out dtUpdated);
                if (result.IsSuccess)
                {
                    if (dtUpdated.Rows.Count > NullDefault.IntDefault)
                    {
                        p_objSchedule.TimeSchedule.StartingDate = p_dtRunAt;
                    }
                    else
                    {
                        result += new Result(this, 1, ResultSeverity.Error, "Schedule " + p_objSchedule.ScheduleKey + " is not a schedule of task " + TaskKey + " in ScheduleToRun().");
                    }
                }
            }
            return result;
        }

        /// <summary>Loads the schedules of the task; each one's task is this one.</summary>
        private Result LoadSchedules()
        {
            Result result = Result.Success;
            DataTable dtSchedules;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@taskkey", TaskKey);

            result += DataServices.ExecSQL(m_SQLLOADSCHEDULES, objParms, out dtSchedules);
            if (result.IsSuccess)
            {
                foreach (DataRow drSchedule in dtSchedules.Rows)
                {
                    Schedule objSchedule = new Schedule { CurrentUser = CurrentUser, Task = this };
                    objSchedule.Fill(drSchedule);
                    m_arSchedules.Add(objSchedule);
                }
            }
            return result;
        }

        #endregion
    }

    #endregion
}
