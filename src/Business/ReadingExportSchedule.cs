using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew.Derived.BatchManager;
using Welririx.Core.ConfigurationNew.Derived.MeterManagement;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportSchedule
    /// <summary>
    /// An export schedule: the setup's options copied at creation, its routes, its runs and the
    /// batch schedule that runs it.
    /// </summary>
    public interface IReadingExportSchedule : IComponent
    {
        /// <summary>Key of the export schedule; 0 or 1 means not stored yet.</summary>
        int ReadingExportScheduleKey { get; set; }

        /// <summary>Kind of export.</summary>
        ExportType ExportType { get; set; }

        /// <summary>Days before a route's next reading date that the export runs.</summary>
        int DaysBeforeNextReadingDay { get; set; }

        /// <summary>Folder the export files are written to.</summary>
        string ExportDirectoryPath { get; set; }

        /// <summary>Template of the export file.</summary>
        string ExportTemplateFile { get; set; }

        /// <summary>Sender code written to the export file.</summary>
        string SenderCode { get; set; }

        /// <summary>Receiver code written to the export file.</summary>
        string ReceiverCode { get; set; }

        /// <summary>Sort order of the exported meters.</summary>
        string SortByColumns { get; set; }

        /// <summary>All routes of a run go to one file.</summary>
        bool IsConcatRoutesToOneFile { get; set; }

        /// <summary>Routes that are out for activity may be exported.</summary>
        bool IsAllowOutstandingRoutes { get; set; }

        /// <summary>An earlier version of the export file is deleted.</summary>
        bool IsDeletePreviousFileVersion { get; set; }

        /// <summary>Export files are archived.</summary>
        bool IsFileArchivedFlag { get; set; }

        /// <summary>Meters billed within <see cref="ExcludeBilledBeforeDays"/> days are left out.</summary>
        bool IsExcludeBilled { get; set; }

        /// <summary>Days for <see cref="IsExcludeBilled"/>.</summary>
        int ExcludeBilledBeforeDays { get; set; }

        /// <summary>Meters with a service request in the days around the run are left out.</summary>
        bool IsExcludeServiceRequest { get; set; }

        /// <summary>Days before the run for <see cref="IsExcludeServiceRequest"/>.</summary>
        int ExcludeServiceRequestBeforeDays { get; set; }

        /// <summary>Days after the run for <see cref="IsExcludeServiceRequest"/>.</summary>
        int ExcludeServiceRequestAfterDays { get; set; }

        /// <summary>Meters read within <see cref="ExcludeLastReadBeforeDays"/> days are left out.</summary>
        bool IsExcludeLastReadMeters { get; set; }

        /// <summary>Days for <see cref="IsExcludeLastReadMeters"/>.</summary>
        int ExcludeLastReadBeforeDays { get; set; }

        /// <summary>Newly installed meters are left out.</summary>
        bool IsExcludeNewMeters { get; set; }

        /// <summary>Meters without usage are left out.</summary>
        bool IsExcludeMetersWithZeroUsage { get; set; }

        /// <summary>Meters whose last reading is zero are left out.</summary>
        bool IsExcludeMetersWithZeroReading { get; set; }

        /// <summary>Meters without an account are left out.</summary>
        bool IsExcludeMetersWithNoAccount { get; set; }

        /// <summary>Meters that were exceptions before are left out.</summary>
        bool IsExcludeExceptionMeters { get; set; }

        /// <summary>True when the schedule has no batch task: it is run from the batch manager.</summary>
        bool DisableAutoScheduling { get; set; }

        /// <summary>The batch schedule (task, time, server) that runs the export.</summary>
        Schedule Schedule { get; set; }

        /// <summary>Earliest next reading date of the schedule's routes.</summary>
        DateTime NextReadingDate { get; set; }

        /// <summary>When the export runs.</summary>
        DateTime ExportDate { get; set; }

        /// <summary>Number of runs so far.</summary>
        int RunNumber { get; set; }

        /// <summary>Number of reruns of the current run.</summary>
        int RerunNumber { get; set; }

        /// <summary>True when the next run is a rerun.</summary>
        bool IsRerun { get; set; }

        /// <summary>Who created the schedule.</summary>
        string AddedBy { get; set; }

        /// <summary>The schedule's routes.</summary>
        IReadingExportRouteCollection ReadingExportRoutes { get; }

        /// <summary>The schedule's runs, oldest first.</summary>
        IList<IReadingExportActivity> ReadingExportActivities { get; }

        /// <summary>The latest run; an empty run before the first one.</summary>
        IReadingExportActivity LatestReadingExportActivity { get; }

        /// <summary>The import schedule that imports this schedule's readings; unloaded when none.</summary>
        IReadingImportSchedule LinkedReadingImportSchedule { get; }

        /// <summary>Loads the schedule whose key is <see cref="ReadingExportScheduleKey"/> with its routes and runs.</summary>
        Result LoadByKey();

        /// <summary>Stores the schedule's options, flags and dates (not the run counters, which the runs keep).</summary>
        Result Update();

        /// <summary>
        /// Creates the schedule with the routes of the table (columns gcRouteKey, gcRouteId,
        /// gcNextReadingDate, gcTimeInterval, gcTimeIntervalUnit, gcExportDate, gcIsScheduled,
        /// gcIsOutStanding) and, unless auto scheduling is disabled, its batch task and schedule.
        /// A route that fails validation is named in p_sRouteId.
        /// </summary>
        Result GenerateSchedule(DataTable p_dtRoutes, ref string p_sRouteId);

        /// <summary>
        /// Stores the edited options and routes of a schedule that has not run yet (columns
        /// gcRouteKey, gcIsOutStanding, gcMode: "N" new, "O" kept; removed kept routes in
        /// p_alDeletedRouteKeys) and schedules its run.
        /// </summary>
        Result ScheduleRun(DataTable p_dtRoutes, ArrayList p_alDeletedRouteKeys);

        /// <summary>Schedules a rerun at the batch schedule's time.</summary>
        Result ScheduleReRun();

        /// <summary>Deletes the schedule with its routes and runs, and its batch schedule.</summary>
        Result DeleteSchedule();

        /// <summary>Opens a named transaction: this schedule's <see cref="Update"/> waits for its commit.</summary>
        Result BeginTransaction(string p_sName);

        /// <summary>Stores, all or nothing, what was updated in the named transaction.</summary>
        Result CommitTransaction(string p_sName);

        /// <summary>Drops what was updated in the named transaction.</summary>
        Result RollBackTransaction(string p_sName);
    }
    #endregion

    #region ReadingExportSchedule
    /// <summary>
    /// An export schedule, stored in metermanagement_water.readingexportschedule with its routes
    /// (readingexportroute) and runs (readingexportactivity and their details). The batch runner
    /// runs it through <see cref="IBatchRunnable"/>.
    /// </summary>
    public class ReadingExportSchedule : IReadingExportSchedule, IBatchRunnable
    {
        #region Constants
        private const string m_TABLE = "metermanagement_water.readingexportschedule";
        private const string m_IMPORTSCHEDULEMoniker = "Welririx.MeterManagement.Water.ReadingImportSchedule";

        /// <summary>Codes of the route checks of GenerateSchedule (the create schedule screen maps them to messages).</summary>
        private const long m_NULLNEXTREADINGDATECode = 7528999;
        private const long m_INVALIDEXPORTDATECode = 7528998;
        private const long m_INVALIDTIMEINTERVALCode = 7528993;
        private const long m_NULLTIMEINTERVALUNITCode = 7528992;
        private const long m_INVALIDTIMEINTERVALUNITCode = 7528991;
        private const long m_FAILEDOperationCode = 7528900;
        private const long m_NOBATCHSERVERCode = 7528902;
        private const string m_SCHEDULEINPUTS = "WaterMeterExportCreateScheduleInputs";

        /// <summary>The columns <see cref="Update"/> and the insert store, in the order of <see cref="GetColumnValues"/>.</summary>
        private const string m_COLUMNS = "exporttype, exportdirectorypath, exporttemplatefile, sendercode, receivercode, sortbycolumns, "
            + "daysbeforenextreadingday, isconcatroutestoonefile, isallowoutstandingroutes, isdeletepreviousfileversion, isfilearchivedflag, "
            + "isexcludebilled, excludebilledbeforedays, isexcludeservicerequest, excludeservicerequestbeforedays, excludeservicerequestafterdays, "
            + "isexcludelastreadmeters, excludelastreadbeforedays, isexcludenewmeters, isexcludemeterswithzerousage, "
            + "isexcludemeterswithzeroreading, isexcludemeterswithnoaccount, isexcludeexceptionmeters, disableautoscheduling, "
            + "nextreadingdate, exportdate, isrerun";

        /// <summary>Route entries of schedules that have not run yet and were not taken over by a newer schedule.</summary>
        private const string m_PENDINGENTRY = "SELECT 1 FROM metermanagement_water.readingexportroute p WHERE p.routekey = r.routekey "
            + "AND p.havebeenoverwrittenflag = 'N' AND NOT EXISTS (SELECT 1 FROM metermanagement_water.readingexportactivity pa "
            + "WHERE pa.readingexportschedulekey = p.readingexportschedulekey)";
        #endregion

        #region Fields
        /// <summary>Statements waiting for the commit of a named transaction, by user and name.</summary>
        private static readonly Dictionary<string, List<KeyValuePair<string, DBParameterCollection>>> m_Transactions =
            new Dictionary<string, List<KeyValuePair<string, DBParameterCollection>>>();

        private string m_sTransaction;
        private int m_iScheduleKey;
        private ReadingExportRouteCollection m_objRoutes = new ReadingExportRouteCollection();
        private List<IReadingExportActivity> m_Activities = new List<IReadingExportActivity>();
        private IReadingExportActivity m_objLatestActivity = new ReadingExportActivity();
        private IReadingImportSchedule m_objLinkedImportSchedule;
        #endregion

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the export schedule; 0 or 1 means not stored yet.</summary>
        public int ReadingExportScheduleKey { get; set; }

        /// <summary>Kind of export.</summary>
        public ExportType ExportType { get; set; } = ExportType.MeterReading;

        /// <summary>Days before a route's next reading date that the export runs.</summary>
        public int DaysBeforeNextReadingDay { get; set; }

        /// <summary>Folder the export files are written to.</summary>
        public string ExportDirectoryPath { get; set; } = NullDefault.StringDefault;

        /// <summary>Template of the export file.</summary>
        public string ExportTemplateFile { get; set; } = NullDefault.StringDefault;

        /// <summary>Sender code written to the export file.</summary>
        public string SenderCode { get; set; } = NullDefault.StringDefault;

        /// <summary>Receiver code written to the export file.</summary>
        public string ReceiverCode { get; set; } = NullDefault.StringDefault;

        /// <summary>Sort order of the exported meters.</summary>
        public string SortByColumns { get; set; } = NullDefault.StringDefault;

        /// <summary>All routes of a run go to one file.</summary>
        public bool IsConcatRoutesToOneFile { get; set; }

        /// <summary>Routes that are out for activity may be exported.</summary>
        public bool IsAllowOutstandingRoutes { get; set; }

        /// <summary>An earlier version of the export file is deleted.</summary>
        public bool IsDeletePreviousFileVersion { get; set; }

        /// <summary>Export files are archived.</summary>
        public bool IsFileArchivedFlag { get; set; }

        /// <summary>Meters billed within <see cref="ExcludeBilledBeforeDays"/> days are left out.</summary>
        public bool IsExcludeBilled { get; set; }

        /// <summary>Days for <see cref="IsExcludeBilled"/>.</summary>
        public int ExcludeBilledBeforeDays { get; set; }

        /// <summary>Meters with a service request in the days around the run are left out.</summary>
        public bool IsExcludeServiceRequest { get; set; }

        /// <summary>Days before the run for <see cref="IsExcludeServiceRequest"/>.</summary>
        public int ExcludeServiceRequestBeforeDays { get; set; }

        /// <summary>Days after the run for <see cref="IsExcludeServiceRequest"/>.</summary>
        public int ExcludeServiceRequestAfterDays { get; set; }

        /// <summary>Meters read within <see cref="ExcludeLastReadBeforeDays"/> days are left out.</summary>
        public bool IsExcludeLastReadMeters { get; set; }

        /// <summary>Days for <see cref="IsExcludeLastReadMeters"/>.</summary>
        public int ExcludeLastReadBeforeDays { get; set; }

        /// <summary>Newly installed meters are left out.</summary>
        public bool IsExcludeNewMeters { get; set; }

        /// <summary>Meters without usage are left out.</summary>
        public bool IsExcludeMetersWithZeroUsage { get; set; }

        /// <summary>Meters whose last reading is zero are left out.</summary>
        public bool IsExcludeMetersWithZeroReading { get; set; }

        /// <summary>Meters without an account are left out.</summary>
        public bool IsExcludeMetersWithNoAccount { get; set; }

        /// <summary>Meters that were exceptions before are left out.</summary>
        public bool IsExcludeExceptionMeters { get; set; }

        /// <summary>True when the schedule has no batch task: it is run from the batch manager.</summary>
        public bool DisableAutoScheduling { get; set; }

        /// <summary>The batch schedule (task, time, server) that runs the export.</summary>
        public Schedule Schedule { get; set; } = new Schedule();

        /// <summary>Earliest next reading date of the schedule's routes.</summary>
        public DateTime NextReadingDate { get; set; } = NullDefault.DateTimeDefault;

        /// <summary>When the export runs.</summary>
        public DateTime ExportDate { get; set; } = NullDefault.DateTimeDefault;

        /// <summary>Number of runs so far.</summary>
        public int RunNumber { get; set; }

        /// <summary>Number of reruns of the current run.</summary>
        public int RerunNumber { get; set; }

        /// <summary>True when the next run is a rerun.</summary>
        public bool IsRerun { get; set; }

        /// <summary>Who created the schedule.</summary>
        public string AddedBy { get; set; } = NullDefault.StringDefault;

        /// <summary>The schedule's routes.</summary>
        public IReadingExportRouteCollection ReadingExportRoutes
        {
            get { return m_objRoutes; }
        }

        /// <summary>The schedule's runs, oldest first.</summary>
        public IList<IReadingExportActivity> ReadingExportActivities
        {
            get { return m_Activities; }
        }

        /// <summary>The latest run; an empty run before the first one.</summary>
        public IReadingExportActivity LatestReadingExportActivity
        {
            get { return m_objLatestActivity; }
        }

        /// <summary>The import schedule that imports this schedule's readings; unloaded when none.</summary>
        public IReadingImportSchedule LinkedReadingImportSchedule
        {
            get { return m_objLinkedImportSchedule; }
        }
        #endregion

        #region Load
        /// <summary>Loads the schedule whose key is <see cref="ReadingExportScheduleKey"/> with its routes and runs.</summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            DataTable dtSchedule;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingExportScheduleKey);
            result += DataServices.ExecSQL("SELECT * FROM " + m_TABLE + " WHERE readingexportschedulekey = @key", objParms, out dtSchedule);
            if (result.IsSuccess)
            {
                if (dtSchedule.Rows.Count > 0)
                {
                    result += Fill(dtSchedule.Rows[0]);
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        /// <summary>Takes the schedule's values from a row of its table, then loads its routes, runs and batch schedule.</summary>
        internal Result Fill(DataRow p_drRow)
        {
            Result result = Result.Success;
            ReadingExportScheduleKey = DataValues.ReadInt(p_drRow, "readingexportschedulekey");
            m_iScheduleKey = DataValues.ReadInt(p_drRow, "schedulekey");
            ExportType = (ExportType)DataValues.ReadInt(p_drRow, "exporttype");
            ExportDirectoryPath = DataValues.ReadString(p_drRow, "exportdirectorypath");
            ExportTemplateFile = DataValues.ReadString(p_drRow, "exporttemplatefile");
            SenderCode = DataValues.ReadString(p_drRow, "sendercode");
            ReceiverCode = DataValues.ReadString(p_drRow, "receivercode");
            SortByColumns = DataValues.ReadString(p_drRow, "sortbycolumns");
            DaysBeforeNextReadingDay = DataValues.ReadInt(p_drRow, "daysbeforenextreadingday");
            IsConcatRoutesToOneFile = DataValues.ReadFlag(p_drRow, "isconcatroutestoonefile");
            IsAllowOutstandingRoutes = DataValues.ReadFlag(p_drRow, "isallowoutstandingroutes");
            IsDeletePreviousFileVersion = DataValues.ReadFlag(p_drRow, "isdeletepreviousfileversion");
            IsFileArchivedFlag = DataValues.ReadFlag(p_drRow, "isfilearchivedflag");
            IsExcludeBilled = DataValues.ReadFlag(p_drRow, "isexcludebilled");
            ExcludeBilledBeforeDays = DataValues.ReadInt(p_drRow, "excludebilledbeforedays");
            IsExcludeServiceRequest = DataValues.ReadFlag(p_drRow, "isexcludeservicerequest");
            ExcludeServiceRequestBeforeDays = DataValues.ReadInt(p_drRow, "excludeservicerequestbeforedays");
            ExcludeServiceRequestAfterDays = DataValues.ReadInt(p_drRow, "excludeservicerequestafterdays");
            IsExcludeLastReadMeters = DataValues.ReadFlag(p_drRow, "isexcludelastreadmeters");
            ExcludeLastReadBeforeDays = DataValues.ReadInt(p_drRow, "excludelastreadbeforedays");
            IsExcludeNewMeters = DataValues.ReadFlag(p_drRow, "isexcludenewmeters");
            IsExcludeMetersWithZeroUsage = DataValues.ReadFlag(p_drRow, "isexcludemeterswithzerousage");
            IsExcludeMetersWithZeroReading = DataValues.ReadFlag(p_drRow, "isexcludemeterswithzeroreading");
            IsExcludeMetersWithNoAccount = DataValues.ReadFlag(p_drRow, "isexcludemeterswithnoaccount");
            IsExcludeExceptionMeters = DataValues.ReadFlag(p_drRow, "isexcludeexceptionmeters");
            DisableAutoScheduling = DataValues.ReadFlag(p_drRow, "disableautoscheduling");
            NextReadingDate = DataValues.ReadDate(p_drRow, "nextreadingdate");
            ExportDate = DataValues.ReadDate(p_drRow, "exportdate");
            RunNumber = DataValues.ReadInt(p_drRow, "runnumber");
            RerunNumber = DataValues.ReadInt(p_drRow, "rerunnumber");
            IsRerun = DataValues.ReadFlag(p_drRow, "isrerun");
            AddedBy = DataValues.ReadString(p_drRow, "addedby");

            result += LoadRoutes();
            result += LoadActivities();

            Schedule = new Schedule();
            Schedule.CurrentUser = CurrentUser;
            if (m_iScheduleKey > 1)
            {
                Schedule.ScheduleKey = m_iScheduleKey;
                result += Schedule.LoadByKey();
            }

            // The linked import schedule is the one that reads this schedule's files; without one
            // it stays an import schedule without record that still points at this schedule.
            m_objLinkedImportSchedule = ServerApplication.NewComponent(m_IMPORTSCHEDULEMoniker, CurrentUser) as IReadingImportSchedule;
            if (m_objLinkedImportSchedule != null)
            {
                result += m_objLinkedImportSchedule.LoadByExportSchedule(this);
            }
            return result;
        }

        /// <summary>Loads the schedule's routes.</summary>
        private Result LoadRoutes()
        {
            m_objRoutes = new ReadingExportRouteCollection();
            m_objRoutes.CurrentUser = CurrentUser;
            m_objRoutes.ReadingExportSchedule = ReadingExportScheduleKey;
            return m_objRoutes.Load();
        }

        /// <summary>Loads the schedule's runs, oldest first, with their route details; the last is the latest.</summary>
        private Result LoadActivities()
        {
            Result result = Result.Success;
            DataTable dtActivities;
            DataTable dtDetails;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingExportScheduleKey);
            m_Activities = new List<IReadingExportActivity>();
            m_objLatestActivity = new ReadingExportActivity();
            result += DataServices.ExecSQL("SELECT " + ReadingExportActivity.m_COLUMNS + "FROM metermanagement_water.readingexportactivity a "
                + "WHERE a.readingexportschedulekey = @key ORDER BY a.readingexportactivitykey", objParms, out dtActivities);
            if (result.IsSuccess && dtActivities.Rows.Count > 0)
            {
                Dictionary<int, ReadingExportActivity> dictActivities = new Dictionary<int, ReadingExportActivity>();
                foreach (DataRow drActivity in dtActivities.Rows)
                {
                    ReadingExportActivity objActivity = new ReadingExportActivity();
                    objActivity.CurrentUser = CurrentUser;
                    objActivity.Fill(drActivity);
                    dictActivities[objActivity.ReadingExportActivityKey] = objActivity;
                    m_Activities.Add(objActivity);
                }
                m_objLatestActivity = m_Activities[m_Activities.Count - 1];

                result += DataServices.ExecSQL("SELECT " + ReadingExportRouteDetail.m_COLUMNS + "FROM " + ReadingExportRouteDetail.m_FROM
                    + "JOIN metermanagement_water.readingexportactivity a ON a.readingexportactivitykey = rd.readingexportactivitykey "
                    + "WHERE a.readingexportschedulekey = @key ORDER BY r.routeid, rd.readingexportroutedetailkey", objParms, out dtDetails);
                if (result.IsSuccess)
                {
                    foreach (DataRow drDetail in dtDetails.Rows)
                    {
                        ReadingExportRouteDetail objDetail = new ReadingExportRouteDetail();
                        objDetail.CurrentUser = CurrentUser;
                        objDetail.Fill(drDetail);
                        dictActivities[objDetail.ReadingExportActivityKey].AddRouteDetail(objDetail);
                    }
                }
            }
            return result;
        }
        #endregion

        #region Update
        /// <summary>Stores the schedule's options, flags and dates (not the run counters, which the runs keep).</summary>
        public Result Update()
        {
            Result result = Result.Success;
            DBParameterCollection objParms = new DBParameterCollection();
            AddColumnParameters(objParms);
            objParms.Add("@key", ReadingExportScheduleKey);
            string[] arColumns = m_COLUMNS.Split(',');
            string sSet = NullDefault.StringDefault;
            for (int iColumn = 0; iColumn < arColumns.Length; iColumn++)
            {
                sSet += (iColumn > 0 ? ", " : NullDefault.StringDefault) + arColumns[iColumn].Trim() + " = @p" + iColumn;
            }
            string sSQL = "UPDATE " + m_TABLE + " SET " + sSet + " WHERE readingexportschedulekey = @key";

            List<KeyValuePair<string, DBParameterCollection>> arWaiting = null;
            if (m_sTransaction != null)
            {
                lock (m_Transactions)
                {
                    m_Transactions.TryGetValue(m_sTransaction, out arWaiting);
                    if (arWaiting != null)
                    {
                        arWaiting.Add(new KeyValuePair<string, DBParameterCollection>(sSQL, objParms));
                    }
                }
            }
            if (arWaiting == null)
            {
                DataTable dtUpdate;
                result += DataServices.ExecSQL(sSQL, objParms, out dtUpdate);
            }
            return result;
        }

        /// <summary>Adds the values of <see cref="m_COLUMNS"/> as @p0, @p1, ...</summary>
        private void AddColumnParameters(DBParameterCollection p_objParms)
        {
            object[] arValues = GetColumnValues();
            for (int iValue = 0; iValue < arValues.Length; iValue++)
            {
                p_objParms.Add("@p" + iValue, arValues[iValue]);
            }
        }

        /// <summary>The values of <see cref="m_COLUMNS"/>, in its order.</summary>
        private object[] GetColumnValues()
        {
            return new object[]
            {
                (int)ExportType, DataValues.DbString(ExportDirectoryPath), DataValues.DbString(ExportTemplateFile),
                DataValues.DbString(SenderCode), DataValues.DbString(ReceiverCode), DataValues.DbString(SortByColumns),
                DaysBeforeNextReadingDay, DataValues.YesNo(IsConcatRoutesToOneFile), DataValues.YesNo(IsAllowOutstandingRoutes),
                DataValues.YesNo(IsDeletePreviousFileVersion), DataValues.YesNo(IsFileArchivedFlag),
                DataValues.YesNo(IsExcludeBilled), ExcludeBilledBeforeDays, DataValues.YesNo(IsExcludeServiceRequest),
                ExcludeServiceRequestBeforeDays, ExcludeServiceRequestAfterDays,
                DataValues.YesNo(IsExcludeLastReadMeters), ExcludeLastReadBeforeDays, DataValues.YesNo(IsExcludeNewMeters),
                DataValues.YesNo(IsExcludeMetersWithZeroUsage), DataValues.YesNo(IsExcludeMetersWithZeroReading),
                DataValues.YesNo(IsExcludeMetersWithNoAccount), DataValues.YesNo(IsExcludeExceptionMeters),
                DataValues.YesNo(DisableAutoScheduling), DataValues.DbDate(NextReadingDate), DataValues.DbDate(ExportDate),
                DataValues.YesNo(IsRerun)
            };
        }
        #endregion

        #region Transactions
        /// <summary>Opens a named transaction: this schedule's <see cref="Update"/> waits for its commit.</summary>
        public Result BeginTransaction(string p_sName)
        {
            m_sTransaction = TransactionId(p_sName);
            lock (m_Transactions)
            {
                m_Transactions[m_sTransaction] = new List<KeyValuePair<string, DBParameterCollection>>();
            }
            return Result.Success;
        }

        /// <summary>
        /// Stores, all or nothing, what was updated in the named transaction: the waiting
        /// statements run as one batch, which PostgreSQL runs as one transaction.
        /// </summary>
        public Result CommitTransaction(string p_sName)
        {
            Result result = Result.Success;
            List<KeyValuePair<string, DBParameterCollection>> arWaiting = TakeTransaction(p_sName);
            if (arWaiting == null)
            {
                result += new Result(this, m_FAILEDOperationCode, ResultSeverity.Error, "Transaction " + p_sName + " is not open in CommitTransaction().");
            }
            else if (arWaiting.Count > 0)
            {
                string sBatch = NullDefault.StringDefault;
                DBParameterCollection objBatchParms = new DBParameterCollection();
                for (int iStatement = 0; iStatement < arWaiting.Count; iStatement++)
                {
                    string sPrefix = "@t" + iStatement + "_";
                    sBatch += Regex.Replace(arWaiting[iStatement].Key, @"@(\w+)", m => sPrefix + m.Groups[1].Value) + ";";
                    foreach (KeyValuePair<string, object> objParm in arWaiting[iStatement].Value)
                    {
                        objBatchParms.Add(sPrefix + objParm.Key.TrimStart('@'), objParm.Value);
                    }
                }
                DataTable dtBatch;
                result += DataServices.ExecSQL(sBatch, objBatchParms, out dtBatch);
            }
            return result;
        }

        /// <summary>Drops what was updated in the named transaction.</summary>
        public Result RollBackTransaction(string p_sName)
        {
            Result result = Result.Success;
            if (TakeTransaction(p_sName) == null)
            {
                result += new Result(this, m_FAILEDOperationCode, ResultSeverity.Error, "Transaction " + p_sName + " is not open in RollBackTransaction().");
            }
            return result;
        }

        /// <summary>Removes the named transaction and gives its waiting statements; null when it is not open.</summary>
        private List<KeyValuePair<string, DBParameterCollection>> TakeTransaction(string p_sName)
        {
            List<KeyValuePair<string, DBParameterCollection>> arWaiting;
            string sId = TransactionId(p_sName);
            lock (m_Transactions)
            {
                if (m_Transactions.TryGetValue(sId, out arWaiting))
                {
                    m_Transactions.Remove(sId);
                }
            }
            if (sId == m_sTransaction)
            {
                m_sTransaction = null;
            }
            return arWaiting;
        }

        /// <summary>A transaction is the user's: the same name of two users names two transactions.</summary>
        private string TransactionId(string p_sName)
        {
            return (CurrentUser == null ? NullDefault.StringDefault : CurrentUser.Name) + "|" + p_sName;
        }
        #endregion

        #region GenerateSchedule
        /// <summary>
        /// Creates the schedule with the routes of the table (columns gcRouteKey, gcRouteId,
        /// gcNextReadingDate, gcTimeInterval, gcTimeIntervalUnit, gcExportDate, gcIsScheduled,
        /// gcIsOutStanding) and, unless auto scheduling is disabled, its batch task and schedule.
        /// With auto scheduling on, every route needs a next reading date, an export date not in
        /// the past, an interval above 0 and a unit; the first route that fails is named in
        /// p_sRouteId and nothing is stored. Each route is marked scheduled for export, its entries
        /// in other schedules that have not run yet are marked overwritten.
        /// </summary>
        public Result GenerateSchedule(DataTable p_dtRoutes, ref string p_sRouteId)
        {
            Result result = Result.Success;
            if (!DisableAutoScheduling)
            {
                result += ValidateRoutes(p_dtRoutes, ref p_sRouteId);
            }
            if (result.IsSuccess)
            {
                NextReadingDate = EarliestDate(p_dtRoutes, "gcNextReadingDate");
                ExportDate = DisableAutoScheduling ? NullDefault.DateTimeDefault : EarliestDate(p_dtRoutes, "gcExportDate");
                AddedBy = CurrentUser == null ? NullDefault.StringDefault : CurrentUser.Name;
                result += Insert();
            }
            if (result.IsSuccess)
            {
                foreach (DataRow drRoute in p_dtRoutes.Rows)
                {
                    int iRouteKey = Converter.CastToInt(drRoute["gcRouteKey"]);
                    result += InsertRoute(iRouteKey, Converter.StringToBoolean(Converter.CastToString(drRoute["gcIsOutStanding"])));
                    if (result.IsSuccess && !DisableAutoScheduling)
                    {
                        IRoute objRoute = new Route();
                        objRoute.CurrentUser = CurrentUser;
                        objRoute.RouteKey = iRouteKey;
                        objRoute.NextScheduledDateTime = Convert.ToDateTime(drRoute["gcNextReadingDate"]);
                        objRoute.TimeInterval = Converter.CastToInt(drRoute["gcTimeInterval"]);
                        objRoute.TimeIntervalUnit = (TimeUnit)Enum.Parse(typeof(TimeUnit), Converter.CastToString(drRoute["gcTimeIntervalUnit"]));
                        result += objRoute.UpdateScheduledRoute(false);
                    }
                    if (!result.IsSuccess)
                    {
                        p_sRouteId = Converter.CastToString(drRoute["gcRouteId"]);
                        break;
                    }
                }
            }
            if (result.IsSuccess)
            {
                result += LoadRoutes();
            }
            if (result.IsSuccess && !DisableAutoScheduling)
            {
                result += CreateBatchSchedule();
            }
            return result;
        }

        /// <summary>
        /// Creates the batch task (name, type and moniker from the module settings) and its
        /// schedule on the default batch server, due at <see cref="ExportDate"/> for this export
        /// schedule, and stores the schedule's key with the export schedule.
        /// </summary>
        private Result CreateBatchSchedule()
        {
            Result result = Result.Success;
            MeterManagementConfig objConfig = (MeterManagementConfig)ServerApplication.ConfigContext.GetConfig("MeterManagement");
            EnumConfigElement objInputs = objConfig.Config.GetEnumElement(m_SCHEDULEINPUTS);
            Schedule = new Schedule();
            Schedule.CurrentUser = CurrentUser;
            Schedule.Task.CurrentUser = CurrentUser;
            foreach (ValueConfigElement objInput in objInputs.Enums)
            {
                string sValue = Converter.CastToString(objInput.Value);
                switch (objInput.ID)
                {
                    case "TaskName": Schedule.Task.TaskName = sValue; break;
                    case "TaskType": Schedule.Task.TaskType = sValue; break;
                    case "Moniker": Schedule.Task.Moniker = sValue; break;
                }
            }
            IServer objServer = BatchManagerConfig.GetDefaultServer(CurrentUser);
            if (objServer == null)
            {
                result += new Result(this, m_NOBATCHSERVERCode, ResultSeverity.Error,
                    "There is no default batch server for export schedule " + ReadingExportScheduleKey + " in CreateBatchSchedule().");
            }
            else
            {
                Schedule.Server = objServer;
                Schedule.TimeSchedule.StartingDate = ExportDate;
                result += Schedule.SaveSchedule();
            }
            if (result.IsSuccess)
            {
                result += Schedule.Task.ScheduleToRun(ExportDate, ReadingExportScheduleKey, Schedule);
            }
            if (result.IsSuccess)
            {
                DataTable dtUpdate;
                DBParameterCollection objParms = new DBParameterCollection();
                objParms.Add("@schedulekey", Schedule.ScheduleKey);
                objParms.Add("@key", ReadingExportScheduleKey);
                result += DataServices.ExecSQL("UPDATE " + m_TABLE + " SET schedulekey = @schedulekey WHERE readingexportschedulekey = @key",
                    objParms, out dtUpdate);
                m_iScheduleKey = Schedule.ScheduleKey;
            }
            return result;
        }

        /// <summary>Checks each route's next reading date, export date, interval and unit; the first failure names its route.</summary>
        private Result ValidateRoutes(DataTable p_dtRoutes, ref string p_sRouteId)
        {
            Result result = Result.Success;
            foreach (DataRow drRoute in p_dtRoutes.Rows)
            {
                string sUnit = Converter.CastToString(drRoute["gcTimeIntervalUnit"]).Trim();
                if (ReadDate(drRoute, "gcNextReadingDate") == NullDefault.DateTimeDefault)
                {
                    result += new Result(this, m_NULLNEXTREADINGDATECode, ResultSeverity.Error, "The route has no next reading date.");
                }
                else if (ReadDate(drRoute, "gcExportDate") < ServerApplication.GetDateNow().Date)
                {
                    result += new Result(this, m_INVALIDEXPORTDATECode, ResultSeverity.Error, "The route's export date is in the past.");
                }
                else if (Converter.CastToInt(drRoute["gcTimeInterval"]) <= NullDefault.IntDefault)
                {
                    result += new Result(this, m_INVALIDTIMEINTERVALCode, ResultSeverity.Error, "The route's time interval is not above 0.");
                }
                else if (sUnit.Length == 0)
                {
                    result += new Result(this, m_NULLTIMEINTERVALUNITCode, ResultSeverity.Error, "The route has no time interval unit.");
                }
                else if (!Enum.IsDefined(typeof(TimeUnit), sUnit) || sUnit == TimeUnit.None.ToString())
                {
                    result += new Result(this, m_INVALIDTIMEINTERVALUNITCode, ResultSeverity.Error, "The route's time interval unit " + sUnit + " is not valid.");
                }
                if (!result.IsSuccess)
                {
                    p_sRouteId = Converter.CastToString(drRoute["gcRouteId"]);
                    break;
                }
            }
            return result;
        }

        /// <summary>The cell as a date; empty gives the null-default date.</summary>
        private static DateTime ReadDate(DataRow p_drRow, string p_sColumn)
        {
            object objValue = p_drRow[p_sColumn];
            if (objValue == null || objValue is DBNull || Converter.CastToString(objValue).Length == 0)
            {
                return NullDefault.DateTimeDefault;
            }
            return Convert.ToDateTime(objValue);
        }

        /// <summary>The earliest date of the column that is set; the null default when none is.</summary>
        private static DateTime EarliestDate(DataTable p_dtRoutes, string p_sColumn)
        {
            DateTime dtEarliest = NullDefault.DateTimeDefault;
            foreach (DataRow drRoute in p_dtRoutes.Rows)
            {
                DateTime dtDate = ReadDate(drRoute, p_sColumn);
                if (dtDate != NullDefault.DateTimeDefault && (dtEarliest == NullDefault.DateTimeDefault || dtDate < dtEarliest))
                {
                    dtEarliest = dtDate;
                }
            }
            return dtEarliest;
        }

        /// <summary>Stores the schedule as a new record and sets its key.</summary>
        private Result Insert()
        {
            Result result = Result.Success;
            DataTable dtKey;
            DBParameterCollection objParms = new DBParameterCollection();
            AddColumnParameters(objParms);
            objParms.Add("@addedby", AddedBy);
            string sValues = NullDefault.StringDefault;
            int iCount = m_COLUMNS.Split(',').Length;
            for (int iColumn = 0; iColumn < iCount; iColumn++)
            {
                sValues += "@p" + iColumn + ", ";
            }
            result += DataServices.ExecSQL("INSERT INTO " + m_TABLE + " (" + m_COLUMNS + ", addedby) VALUES (" + sValues + "@addedby) "
                + "RETURNING readingexportschedulekey", objParms, out dtKey);
            if (result.IsSuccess)
            {
                ReadingExportScheduleKey = DataValues.ReadInt(dtKey.Rows[0], "readingexportschedulekey");
            }
            return result;
        }

        /// <summary>
        /// Adds the route to the schedule, marks it scheduled for export and marks its entries in
        /// other schedules that have not run yet as overwritten.
        /// </summary>
        private Result InsertRoute(int p_iRouteKey, bool p_bIsOutstanding)
        {
            Result result = Result.Success;
            DataTable dtInsert;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@schedule", ReadingExportScheduleKey);
            objParms.Add("@route", p_iRouteKey);
            objParms.Add("@outstanding", DataValues.YesNo(p_bIsOutstanding));
            result += DataServices.ExecSQL("INSERT INTO metermanagement_water.readingexportroute (readingexportschedulekey, routekey, isexportoutstanding) "
                + "VALUES (@schedule, @route, @outstanding)", objParms, out dtInsert);
            if (result.IsSuccess)
            {
                result += Route.MarkOverwritten(p_iRouteKey, ReadingExportScheduleKey);
            }
            if (result.IsSuccess)
            {
                result += RefreshScheduledForExport(p_iRouteKey);
            }
            return result;
        }

        /// <summary>
        /// Sets the route's scheduled-for-export flag from its entries: 'Y' while it is in a
        /// schedule that has not run yet and was not taken over by a newer schedule.
        /// </summary>
        internal static Result RefreshScheduledForExport(int p_iRouteKey)
        {
            DataTable dtUpdate;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@route", p_iRouteKey);
            return DataServices.ExecSQL("UPDATE metermanagement_water.route r SET isscheduledforexport = "
                + "CASE WHEN EXISTS (" + m_PENDINGENTRY + ") THEN 'Y' ELSE 'N' END WHERE r.routekey = @route", objParms, out dtUpdate);
        }
        #endregion

        #region ScheduleRun, ScheduleReRun and DeleteSchedule
        /// <summary>
        /// Stores the edited options and routes of a schedule that has not run yet (columns
        /// gcRouteKey, gcIsOutStanding, gcMode: "N" new, "O" kept; removed kept routes in
        /// p_alDeletedRouteKeys) and schedules its run.
        /// </summary>
        public Result ScheduleRun(DataTable p_dtRoutes, ArrayList p_alDeletedRouteKeys)
        {
            Result result = Result.Success;
            result += Update();
            if (result.IsSuccess && p_alDeletedRouteKeys != null)
            {
                foreach (object objRouteKey in p_alDeletedRouteKeys)
                {
                    DataTable dtDelete;
                    DBParameterCollection objParms = new DBParameterCollection();
                    objParms.Add("@schedule", ReadingExportScheduleKey);
                    objParms.Add("@route", Converter.CastToInt(objRouteKey));
                    result += DataServices.ExecSQL("DELETE FROM metermanagement_water.readingexportroute "
                        + "WHERE readingexportschedulekey = @schedule AND routekey = @route", objParms, out dtDelete);
                    if (result.IsSuccess)
                    {
                        result += RefreshScheduledForExport(Converter.CastToInt(objRouteKey));
                    }
                }
            }
            if (result.IsSuccess)
            {
                foreach (DataRow drRoute in p_dtRoutes.Rows)
                {
                    if (Converter.CastToString(drRoute["gcMode"]) == "N")
                    {
                        result += InsertRoute(Converter.CastToInt(drRoute["gcRouteKey"]),
                            Converter.StringToBoolean(Converter.CastToString(drRoute["gcIsOutStanding"])));
                    }
                }
            }
            if (result.IsSuccess)
            {
                result += LoadRoutes();
            }
            if (result.IsSuccess)
            {
                result += Schedule.Task.ScheduleToRun(Schedule.TimeSchedule.StartingDate, ReadingExportScheduleKey, Schedule);
            }
            return result;
        }

        /// <summary>
        /// Schedules a rerun at the batch schedule's time: the batch schedule is due then for this
        /// export schedule. The run is a rerun when <see cref="IsRerun"/> is stored as set.
        /// </summary>
        public Result ScheduleReRun()
        {
            return Schedule.Task.ScheduleToRun(Schedule.TimeSchedule.StartingDate, ReadingExportScheduleKey, Schedule);
        }

        /// <summary>Deletes the schedule with its routes and runs, and its batch schedule.</summary>
        public Result DeleteSchedule()
        {
            Result result = Result.Success;
            DataTable dtRoutes;
            DataTable dtDelete;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingExportScheduleKey);
            result += DataServices.ExecSQL("SELECT routekey FROM metermanagement_water.readingexportroute WHERE readingexportschedulekey = @key",
                objParms, out dtRoutes);
            if (result.IsSuccess)
            {
                result += DataServices.ExecSQL(
                    "DELETE FROM metermanagement_water.readingexportmeterdetail WHERE readingexportactivitykey IN "
                    + "(SELECT readingexportactivitykey FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = @key);"
                    + "DELETE FROM metermanagement_water.readingexportroutedetail WHERE readingexportactivitykey IN "
                    + "(SELECT readingexportactivitykey FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = @key);"
                    + "DELETE FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = @key;"
                    + "DELETE FROM metermanagement_water.readingexportroute WHERE readingexportschedulekey = @key;"
                    + "DELETE FROM " + m_TABLE + " WHERE readingexportschedulekey = @key", objParms, out dtDelete);
            }
            if (result.IsSuccess)
            {
                foreach (DataRow drRoute in dtRoutes.Rows)
                {
                    result += RefreshScheduledForExport(DataValues.ReadInt(drRoute, "routekey"));
                }
            }
            if (result.IsSuccess && m_iScheduleKey > 1)
            {
                DBParameterCollection objBatchParms = new DBParameterCollection();
                objBatchParms.Add("@schedule", m_iScheduleKey);
                objBatchParms.Add("@task", Schedule.Task.TaskKey);
                result += DataServices.ExecSQL("DELETE FROM batchprocessing.schedule WHERE schedulekey = @schedule;"
                    + "DELETE FROM batchprocessing.task WHERE taskkey = @task", objBatchParms, out dtDelete);
            }
            return result;
        }
        #endregion

        #region RunBatch
        /// <summary>
        /// Runs the export schedule whose key is p_iItemKey for the batch runner (p_iScheduleKey is
        /// the batch schedule that came due): a run, or a rerun when <see cref="IsRerun"/> is set.
        /// </summary>
        public Result RunBatch(int p_iScheduleKey, int p_iItemKey)
        {
            Result result = Result.Success;
            ReadingExportScheduleKey = p_iItemKey;
            result += LoadByKey();
            if (result.IsNoDataFound)
            {
                result += new Result(this, m_FAILEDOperationCode, ResultSeverity.Error,
                    "Export schedule " + p_iItemKey + " of batch schedule " + p_iScheduleKey + " not found in RunBatch().");
            }
            if (result.IsSuccess)
            {
                result += new ReadingExportRun(this).Run();
            }
            return result;
        }
        #endregion
    }
    #endregion
}
