// Stand-in for the product's Welririx.Core.BatchProcessing batch runner: started with the web
// application, it runs the tasks of due schedules (table batchprocessing.schedule) every few seconds.
using System;
using System.Data;
using System.Threading;
using System.Web;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.BatchProcessing
{
    #region IBatchRunnable

    /// <summary>What a task's moniker names: the class that runs the task when its schedule is due.</summary>
    public interface IBatchRunnable : IComponent
    {
        /// <summary>Runs the task for the item (e.g. the export schedule) that the due schedule was recorded for.</summary>
        Result RunBatch(int p_iScheduleKey, int p_iItemKey);
    }

    #endregion

    #region BatchRunnerModule

    /// <summary>The web application's module that starts the batch runner (Web.config httpModules).</summary>
    public class BatchRunnerModule : IHttpModule
    {
        /// <summary>Starts the batch runner; it starts once however many application instances there are.</summary>
        public void Init(HttpApplication p_objApplication)
        {
            BatchRunner.Start();
        }

        public void Dispose()
        {
        }
    }

    #endregion

    #region BatchRunner

    /// <summary>
    /// Runs due schedules: a schedule is due when its starting date is at or before now and differs
    /// from the starting date it last ran for (lastrundate). Each due schedule is claimed by one
    /// statement, so two runners never run it twice.
    /// </summary>
    public static class BatchRunner
    {
        #region Fields

        private const string m_SQLCLAIMDUE =
            "UPDATE batchprocessing.schedule s SET lastrundate = s.startingdate FROM batchprocessing.task t " +
            "WHERE t.taskkey = s.taskkey AND s.startingdate <= @now AND s.lastrundate IS DISTINCT FROM s.startingdate " +
            "RETURNING s.schedulekey, s.itemkey, t.moniker";

        private static readonly object m_objLock = new object();
        private static Timer m_objTimer;
        private static int m_iBusy;

        #endregion

        #region Methods

        /// <summary>Starts the timer once: every WrxBatchIntervalSeconds seconds (Web.config) it runs the due schedules.</summary>
        public static void Start()
        {
            lock (m_objLock)
            {
                if (m_objTimer == null)
                {
                    int iMilliseconds = Converter.CastToInt(WebConfig.AppSetting("WrxBatchIntervalSeconds")) * 1000;
                    m_objTimer = new Timer(OnTimer, null, iMilliseconds, iMilliseconds);
                }
            }
        }

        /// <summary>One tick: runs the due schedules unless the previous tick still does; never throws.</summary>
        private static void OnTimer(object p_objState)
        {
            if (Interlocked.Exchange(ref m_iBusy, 1) == 0)
            {
                try
                {
                    RunDue();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Batch runner: " + ex);
                }
                finally
                {
                    Interlocked.Exchange(ref m_iBusy, 0);
                }
            }
        }

        /// <summary>
        /// Claims the schedules due now and runs each one's task: creates the class named by the
        /// task's moniker and runs it for the schedule's item. Failures are logged and returned.
        /// </summary>
        public static Result RunDue()
        {
            Result result = Result.Success;
            DataTable dtDue;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@now", ServerApplication.GetDateNow());

            result += DataServices.ExecSQL(m_SQLCLAIMDUE, objParms, out dtDue);
            if (!result.IsSuccess)
            {
                Console.Error.WriteLine("Batch runner: " + result.Messages);
            }
            foreach (DataRow drDue in dtDue.Rows)
            {
                int iScheduleKey = Converter.CastToInt(drDue["schedulekey"]);
                string sMoniker = Converter.CastToString(drDue["moniker"]);
                Result runResult = Result.Success;
                try
                {
                    IBatchRunnable objRunnable = ServerApplication.NewComponent(sMoniker, User.Current) as IBatchRunnable;
                    if (objRunnable == null)
                    {
                        runResult += new Result(null, 1, ResultSeverity.Error, "The moniker " + sMoniker + " names nothing that runs in RunDue().");
                    }
                    else
                    {
                        runResult += objRunnable.RunBatch(iScheduleKey, Converter.CastToInt(drDue["itemkey"]));
                    }
                }
                catch (Exception ex)
                {
                    runResult += new Result(null, 1, ResultSeverity.Error, ex.Message, ex);
                }
                if (!runResult.IsSuccess)
                {
                    Console.Error.WriteLine("Batch runner, schedule " + iScheduleKey + ": " + runResult.Messages);
                }
                result += runResult;
            }
            return result;
        }

        #endregion
    }

    #endregion
}
