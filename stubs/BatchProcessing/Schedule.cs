// Stand-in for the product's Welririx.Core.BatchProcessing schedules: when a task runs and on which
// batch server (table batchprocessing.schedule).
using System;
using System.Data;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.BatchProcessing
{
    #region TimeSchedule

    /// <summary>When a schedule is due.</summary>
    public class TimeSchedule
    {
        /// <summary>The time the next run is due; the null default when none is set.</summary>
        public DateTime StartingDate { get; set; } = NullDefault.DateTimeDefault;
    }

    #endregion

    #region Schedule

    /// <summary>A schedule of a task: its time and its batch server.</summary>
    public class Schedule : IComponent
    {
        #region Fields

        private const string m_SQLLOAD =
            "SELECT schedulekey, taskkey, serverkey, startingdate FROM batchprocessing.schedule WHERE schedulekey = @schedulekey";
        private const string m_SQLINSERTTASK =
            "INSERT INTO batchprocessing.task (taskname, tasktype, moniker) VALUES (@taskname, @tasktype, @moniker) RETURNING taskkey";
        private const string m_SQLUPDATETASK =
            "UPDATE batchprocessing.task SET taskname = @taskname, tasktype = @tasktype, moniker = @moniker WHERE taskkey = @taskkey RETURNING taskkey";
        private const string m_SQLINSERT =
            "INSERT INTO batchprocessing.schedule (taskkey, serverkey, startingdate) VALUES (@taskkey, @serverkey, @startingdate) RETURNING schedulekey";
        private const string m_SQLUPDATE =
            "UPDATE batchprocessing.schedule SET taskkey = @taskkey, serverkey = @serverkey, startingdate = @startingdate " +
            "WHERE schedulekey = @schedulekey RETURNING schedulekey";

        #endregion

        #region Properties

        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the schedule; 0 or 1 means no record.</summary>
        public int ScheduleKey { get; set; }

        /// <summary>The task the schedule runs; a new schedule has a task without record.</summary>
        public ITask Task { get; set; } = new Task();

        /// <summary>When the schedule is due.</summary>
        public TimeSchedule TimeSchedule { get; set; } = new TimeSchedule();

        /// <summary>The batch server that runs it.</summary>
        public IServer Server { get; set; } = new Server();

        #endregion

        #region Methods

        /// <summary>Loads the schedule by <see cref="ScheduleKey"/>, with its task and the task's schedules.</summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            DataTable dtSchedule;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@schedulekey", ScheduleKey);

            result += DataServices.ExecSQL(m_SQLLOAD, objParms, out dtSchedule);
            if (result.IsSuccess)
            {
                if (dtSchedule.Rows.Count > NullDefault.IntDefault)
                {
                    Fill(dtSchedule.Rows[0]);
                    Task objTask = new Task { CurrentUser = CurrentUser, TaskKey = Converter.CastToInt(dtSchedule.Rows[0]["taskkey"]) };
                    result += objTask.LoadByKey();
                    int iIndex = objTask.Schedule.FindIndex(s => s.ScheduleKey == ScheduleKey);
                    if (iIndex >= NullDefault.IntDefault)
                    {
                        objTask.Schedule[iIndex] = this;
                    }
                    Task = objTask;
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        /// <summary>
        /// Stores the task (created when it has no record, else updated) and then the schedule
        /// (created or updated), taking the new keys.
        /// </summary>
        public Result SaveSchedule()
        {
            Result result = Result.Success;
            DataTable dtSaved;
            DBParameterCollection objTaskParms = new DBParameterCollection();
            objTaskParms.Add("@taskname", Task.TaskName);
            objTaskParms.Add("@tasktype", Task.TaskType);
            objTaskParms.Add("@moniker", Task.Moniker);

            if (Task.IsNullRec)
            {
                result += DataServices.ExecSQL(m_SQLINSERTTASK, objTaskParms, out dtSaved);
                if (result.IsSuccess)
                {
                    Task.TaskKey = Converter.CastToInt(dtSaved.Rows[0]["taskkey"]);
                }
            }
            else
            {
                objTaskParms.Add("@taskkey", Task.TaskKey);
                result += DataServices.ExecSQL(m_SQLUPDATETASK, objTaskParms, out dtSaved);
            }

            if (result.IsSuccess)
            {
                DBParameterCollection objParms = new DBParameterCollection();
                objParms.Add("@taskkey", Task.TaskKey);
                objParms.Add("@serverkey", Server.ServerKey > 1 ? (object)Server.ServerKey : null);
                objParms.Add("@startingdate", TimeSchedule.StartingDate != NullDefault.DateTimeDefault ? (object)TimeSchedule.StartingDate : null);
                if (ScheduleKey <= 1)
                {
                    result += DataServices.ExecSQL(m_SQLINSERT, objParms, out dtSaved);
                    if (result.IsSuccess)
                    {
                        ScheduleKey = Converter.CastToInt(dtSaved.Rows[0]["schedulekey"]);
                        Task.Schedule.Add(this);
                    }
                }
                else
                {
                    objParms.Add("@schedulekey", ScheduleKey);
                    result += DataServices.ExecSQL(m_SQLUPDATE, objParms, out dtSaved);
                    if (result.IsSuccess && dtSaved.Rows.Count == NullDefault.IntDefault)
                    {
                        result += new Result(this, 1, ResultSeverity.Error, "Schedule " + ScheduleKey + " not found in SaveSchedule().");
                    }
                }
            }
            return result;
        }

        /// <summary>Takes key, server and starting date from a schedule row.</summary>
        internal void Fill(DataRow p_drSchedule)
        {
            ScheduleKey = Converter.CastToInt(p_drSchedule["schedulekey"]);
            Server = new Server { ServerKey = Converter.CastToInt(p_drSchedule["serverkey"]) };
            TimeSchedule = new TimeSchedule
            {
                StartingDate = p_drSchedule["startingdate"] is DateTime ? (DateTime)p_drSchedule["startingdate"] : NullDefault.DateTimeDefault
            };
        }

        #endregion
    }

    #endregion
}
