// Stand-in for the sibling meter reading import module's components (import setup, import
// schedules, their routes, runs and route details), stored in stand-in tables. Compiled into the
// module's assembly (see src/Welririx.MeterManagement.Water.csproj), because an import schedule
// refers to the module's own export schedule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region Enums
    /// <summary>Outcome of an import run, as stored in readingimportactivity.status and readingimportroutedetail.status.</summary>
    public enum ImportMeterStatus { Success = 1, Partial = 2, Failure = 3, SuccessWithException = 4 }

    /// <summary>Whether an import follows an export (cycle import) or was scheduled on its own.</summary>
    public enum CycleImportType { CycleImport = 1, SelfScheduled = 2 }

    /// <summary>The import setups by scope.</summary>
    public enum ImportType { EntireDatabase = 1 }
    #endregion

    #region Interfaces
    /// <summary>The import setup: the options of the import module.</summary>
    public interface IReadingImportSetup : IComponent
    {
        /// <summary>True when routes that were not exported are refused by the import (no self import).</summary>
        bool IsRejectNonExportedRoute { get; }

        /// <summary>Takes the values of another import setup.</summary>
        Result CopyFrom(object p_objSource);
    }

    /// <summary>The import setups of an import type.</summary>
    public interface IReadingImportSetupCollection : IComponent
    {
        /// <summary>Loads the setups of the import type.</summary>
        Result GetReadingImportSetup(ImportType p_eImportType);

        /// <summary>Number of loaded setups.</summary>
        int Count { get; }

        /// <summary>The setup at the position.</summary>
        object this[int p_iIndex] { get; }
    }

    /// <summary>A run of an import schedule.</summary>
    public interface IReadingImportActivity
    {
        /// <summary>Key of the run; 0 or 1 means no record.</summary>
        int ReadingImportActivityKey { get; }

        /// <summary>When the run started.</summary>
        DateTime StartDateTime { get; }
    }

    /// <summary>A route of an import schedule.</summary>
    public interface IReadingImportRoute
    {
        /// <summary>Key of the schedule's route entry.</summary>
        int ReadingImportRouteKey { get; }

        /// <summary>The route.</summary>
        IRoute Route { get; }

        /// <summary>"Y" when the route is left out of the import.</summary>
        string IsExcludeFromImport { get; }

        /// <summary>The route's outcome in its latest run; an empty detail before the first run.</summary>
        ReadingImportRouteDetail LatestReadingImportRouteDetail { get; }
    }

    /// <summary>An import schedule: its routes, runs and the export schedule whose files it reads.</summary>
    public interface IReadingImportSchedule : IComponent
    {
        /// <summary>Key of the import schedule; 0 or 1 means no record.</summary>
        int ReadingImportScheduleKey { get; set; }

        /// <summary>The export schedule whose files the import reads; unloaded for a self import.</summary>
        IReadingExportSchedule ReadingExportSchedule { get; }

        /// <summary>The batch schedule that runs the import.</summary>
        Schedule Schedule { get; }

        /// <summary>The latest run; an empty run before the first one.</summary>
        IReadingImportActivity LatestReadingImportActivity { get; }

        /// <summary>Number of runs so far.</summary>
        int ImportRunNumber { get; }

        /// <summary>"Y" for a self scheduled import.</summary>
        string IsSelfImport { get; }

        /// <summary>Cycle import or self scheduled, by <see cref="IsSelfImport"/>.</summary>
        CycleImportType ImportType { get; }

        /// <summary>The schedule's runs, oldest first.</summary>
        List<IReadingImportActivity> ReadingImportActivities { get; }

        /// <summary>The schedule's routes.</summary>
        List<IReadingImportRoute> ReadingImportRoutes { get; }

        /// <summary>Loads the import schedule whose key is <see cref="ReadingImportScheduleKey"/>.</summary>
        Result LoadByKey();

        /// <summary>Loads the import schedule of the export schedule (the latest one, if several); none leaves it without record.</summary>
        Result LoadByExportSchedule(IReadingExportSchedule p_objExportSchedule);
    }

    /// <summary>Import schedules found by search filters.</summary>
    public interface IReadingImportScheduleCollection : IComponent, IEnumerable
    {
        /// <summary>Empties the collection.</summary>
        Result Clear();

        /// <summary>Loads the import schedules that the where filters (paths rooted at ReadingImportSchedule) match.</summary>
        Result LoadImportSchedules(DBOperativeCollection p_objSelect, DBOperativeCollection p_objWhere);
    }
    #endregion

    #region ReadingImportSetup
    /// <summary>The import setup (metermanagement_water.readingimportsetup).</summary>
    public class ReadingImportSetup : IReadingImportSetup
    {
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the setup.</summary>
        public int ReadingImportSetupKey { get; set; }

        /// <summary>True when routes that were not exported are refused by the import (no self import).</summary>
        public bool IsRejectNonExportedRoute { get; set; }

        /// <summary>Takes the values of another import setup.</summary>
        public Result CopyFrom(object p_objSource)
        {
            Result result = Result.Success;
            ReadingImportSetup objSource = p_objSource as ReadingImportSetup;
            if (objSource == null)
            {
                result += new Result(this, 1, ResultSeverity.Error, "Not an import setup in CopyFrom()");
            }
            else
            {
                ReadingImportSetupKey = objSource.ReadingImportSetupKey;
                IsRejectNonExportedRoute = objSource.IsRejectNonExportedRoute;
            }
            return result;
        }
    }

    /// <summary>The import setups of an import type.</summary>
    public class ReadingImportSetupCollection : IReadingImportSetupCollection
    {
        private readonly List<ReadingImportSetup> m_Items = new List<ReadingImportSetup>();

        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Number of loaded setups.</summary>
        public int Count { get { return m_Items.Count; } }

        /// <summary>The setup at the position.</summary>
        public object this[int p_iIndex] { get { return m_Items[p_iIndex]; } }

        /// <summary>Loads the setups of the import type.</summary>
        public Result GetReadingImportSetup(ImportType p_eImportType)
        {
            Result result = Result.Success;
            DataTable dtSetups;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@type", (int)p_eImportType);
            result += DataServices.ExecSQL("SELECT readingimportsetupkey, isrejectnonexportedroute FROM metermanagement_water.readingimportsetup WHERE importtype = @type ORDER BY readingimportsetupkey", objParms, out dtSetups);
            m_Items.Clear();
            foreach (DataRow drRow in dtSetups.Rows)
            {
                m_Items.Add(new ReadingImportSetup { CurrentUser = CurrentUser, ReadingImportSetupKey = Converter.CastToInt(drRow[0]), IsRejectNonExportedRoute = Converter.StringToBoolean(Converter.CastToString(drRow[1])) });
            }
            return result;
        }
    }
    #endregion

    #region ReadingImportActivity and routes
    /// <summary>An import run (metermanagement_water.readingimportactivity).</summary>
    public class ReadingImportActivity : IReadingImportActivity
    {
        /// <summary>Key of the run; 0 or 1 means no record.</summary>
        public int ReadingImportActivityKey { get; set; }

        /// <summary>When the run started.</summary>
        public DateTime StartDateTime { get; set; } = NullDefault.DateTimeDefault;

        /// <summary>Outcome of the run; none before the first run.</summary>
        public ImportMeterStatus? Status { get; set; }
    }

    /// <summary>The outcome of one import run for one route (metermanagement_water.readingimportroutedetail).</summary>
    public class ReadingImportRouteDetail
    {
        /// <summary>The file the route's readings were imported from.</summary>
        public string ImportFileName { get; set; } = NullDefault.StringDefault;

        /// <summary>Outcome for the route; none before the first run.</summary>
        public ImportMeterStatus? Status { get; set; }

        /// <summary>True when some meters of the route were not imported.</summary>
        public bool HasImportException { get; set; }
    }

    /// <summary>A route of an import schedule (metermanagement_water.readingimportroute).</summary>
    public class ReadingImportRoute : IReadingImportRoute
    {
        /// <summary>Key of the schedule's route entry.</summary>
        public int ReadingImportRouteKey { get; set; }

        /// <summary>The route.</summary>
        public IRoute Route { get; set; }

        /// <summary>"Y" when the route is left out of the import.</summary>
        public string IsExcludeFromImport { get; set; } = "N";

        /// <summary>The route's outcome in its latest run; an empty detail before the first run.</summary>
        public ReadingImportRouteDetail LatestReadingImportRouteDetail { get; set; } = new ReadingImportRouteDetail();
    }
    #endregion

    #region ReadingImportSchedule
    /// <summary>An import schedule (metermanagement_water.readingimportschedule).</summary>
    public class ReadingImportSchedule : IReadingImportSchedule
    {
        #region Constants
        private const string m_EXPORTSCHEDULEMoniker = "Welririx.MeterManagement.Water.ReadingExportSchedule";
        private const string m_ROUTEMoniker = "Welririx.MeterManagement.Water.Route";

        /// <summary>The schedule's routes, each with the route detail of its latest run.</summary>
        private const string m_SELECTROUTES = "SELECT ir.readingimportroutekey, ir.routekey, ir.isexcludefromimport, ld.importfilename, ld.status, ld.hasimportexception "
            + "FROM metermanagement_water.readingimportroute ir LEFT JOIN LATERAL (SELECT d.importfilename, d.status, d.hasimportexception "
            + "FROM metermanagement_water.readingimportroutedetail d WHERE d.readingimportroutekey = ir.readingimportroutekey "
            + "ORDER BY d.readingimportactivitykey DESC LIMIT 1) ld ON true WHERE ir.readingimportschedulekey = @key ORDER BY ir.readingimportroutekey";
        #endregion

        private IReadingExportSchedule m_objExportSchedule;

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the import schedule; 0 or 1 means no record.</summary>
        public int ReadingImportScheduleKey { get; set; }

        /// <summary>Key of the export schedule whose files the import reads; 0 for a self import.</summary>
        public int ReadingExportScheduleKey { get; set; }

        /// <summary>Number of runs so far.</summary>
        public int ImportRunNumber { get; set; }

        /// <summary>"Y" for a self scheduled import.</summary>
        public string IsSelfImport { get; set; } = "N";

        /// <summary>Cycle import or self scheduled, by <see cref="IsSelfImport"/>.</summary>
        public CycleImportType ImportType
        {
            get { return Converter.StringToBoolean(IsSelfImport) ? CycleImportType.SelfScheduled : CycleImportType.CycleImport; }
        }

        /// <summary>The batch schedule that runs the import.</summary>
        public Schedule Schedule { get; set; } = new Schedule();

        /// <summary>The schedule's runs, oldest first.</summary>
        public List<IReadingImportActivity> ReadingImportActivities { get; } = new List<IReadingImportActivity>();

        /// <summary>The schedule's routes.</summary>
        public List<IReadingImportRoute> ReadingImportRoutes { get; } = new List<IReadingImportRoute>();

        /// <summary>The latest run; an empty run before the first one.</summary>
        public IReadingImportActivity LatestReadingImportActivity
        {
            get { return ReadingImportActivities.OrderByDescending(a => a.ReadingImportActivityKey).FirstOrDefault() ?? new ReadingImportActivity(); }
        }

        /// <summary>The export schedule whose files the import reads (loaded on first use); unloaded for a self import.</summary>
        public IReadingExportSchedule ReadingExportSchedule
        {
            get
            {
                if (m_objExportSchedule == null)
                {
                    m_objExportSchedule = ServerApplication.NewComponent(m_EXPORTSCHEDULEMoniker, CurrentUser) as IReadingExportSchedule;
                    if (m_objExportSchedule != null && ReadingExportScheduleKey > 1)
                    {
                        m_objExportSchedule.ReadingExportScheduleKey = ReadingExportScheduleKey;
                        m_objExportSchedule.LoadByKey();
                    }
                }
                return m_objExportSchedule;
            }
        }
        #endregion

        #region Load
        /// <summary>Loads the import schedule whose key is <see cref="ReadingImportScheduleKey"/>.</summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            DataTable dtSchedules;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingImportScheduleKey);
            result += DataServices.ExecSQL(ReadingImportScheduleCollection.m_SELECT + " WHERE readingimportschedulekey = @key", objParms, out dtSchedules);
            if (result.IsSuccess)
            {
                if (dtSchedules.Rows.Count > 0)
                {
                    result += Fill(dtSchedules.Rows[0]);
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the import schedule of the export schedule (the latest one, if several), which
        /// stays its <see cref="ReadingExportSchedule"/>. None leaves this schedule without record
        /// (a success, not "no data found": the export schedule that loads it was found).
        /// </summary>
        public Result LoadByExportSchedule(IReadingExportSchedule p_objExportSchedule)
        {
            Result result = Result.Success;
            m_objExportSchedule = p_objExportSchedule;
            ReadingExportScheduleKey = p_objExportSchedule.ReadingExportScheduleKey;
            if (ReadingExportScheduleKey > 1)
            {
                DataTable dtSchedules;
                DBParameterCollection objParms = new DBParameterCollection();
                objParms.Add("@key", ReadingExportScheduleKey);
                result += DataServices.ExecSQL(ReadingImportScheduleCollection.m_SELECT + " WHERE readingexportschedulekey = @key ORDER BY readingimportschedulekey DESC LIMIT 1", objParms, out dtSchedules);
                if (result.IsSuccess && dtSchedules.Rows.Count > 0)
                {
                    result += Fill(dtSchedules.Rows[0]);
                }
            }
            return result;
        }

        /// <summary>Takes the values of a row of the schedule query, then its batch schedule, routes and runs.</summary>
        internal Result Fill(DataRow p_drRow)
        {
            Result result = Result.Success;
            ReadingImportScheduleKey = Converter.CastToInt(p_drRow["readingimportschedulekey"]);
            ReadingExportScheduleKey = Converter.CastToInt(p_drRow["readingexportschedulekey"]);
            ImportRunNumber = Converter.CastToInt(p_drRow["importrunnumber"]);
            IsSelfImport = Converter.CastToString(p_drRow["isselfimport"]);
            Schedule = new Schedule { CurrentUser = CurrentUser, ScheduleKey = Converter.CastToInt(p_drRow["schedulekey"]) };
            if (Schedule.ScheduleKey > 1)
            {
                result += Schedule.LoadByKey();
            }

            DataTable dtRows;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingImportScheduleKey);
            result += DataServices.ExecSQL(m_SELECTROUTES, objParms, out dtRows);
            ReadingImportRoutes.Clear();
            foreach (DataRow drRoute in dtRows.Rows)
            {
                IRoute objRoute = ServerApplication.NewComponent(m_ROUTEMoniker, CurrentUser) as IRoute;
                objRoute.RouteKey = Converter.CastToInt(drRoute["routekey"]);
                result += objRoute.LoadByKey();
                ReadingImportRouteDetail objDetail = new ReadingImportRouteDetail();
                if (!drRoute.IsNull("status"))
                {
                    objDetail.ImportFileName = Converter.CastToString(drRoute["importfilename"]);
                    objDetail.Status = (ImportMeterStatus)Converter.CastToInt(drRoute["status"]);
                    objDetail.HasImportException = Converter.StringToBoolean(Converter.CastToString(drRoute["hasimportexception"]));
                }
                ReadingImportRoutes.Add(new ReadingImportRoute
                {
                    ReadingImportRouteKey = Converter.CastToInt(drRoute["readingimportroutekey"]),
                    Route = objRoute,
                    IsExcludeFromImport = Converter.CastToString(drRoute["isexcludefromimport"]),
                    LatestReadingImportRouteDetail = objDetail
                });
            }

            result += DataServices.ExecSQL("SELECT readingimportactivitykey, startdatetime, status FROM metermanagement_water.readingimportactivity WHERE readingimportschedulekey = @key ORDER BY readingimportactivitykey", objParms, out dtRows);
            ReadingImportActivities.Clear();
            foreach (DataRow drActivity in dtRows.Rows)
            {
                ReadingImportActivities.Add(new ReadingImportActivity
                {
                    ReadingImportActivityKey = Converter.CastToInt(drActivity["readingimportactivitykey"]),
                    StartDateTime = drActivity["startdatetime"] is DateTime ? (DateTime)drActivity["startdatetime"] : NullDefault.DateTimeDefault,
                    Status = (ImportMeterStatus)Converter.CastToInt(drActivity["status"])
                });
            }
            return result;
        }
        #endregion
    }
    #endregion

    #region ReadingImportScheduleCollection
    /// <summary>Import schedules found by search filters.</summary>
    public class ReadingImportScheduleCollection : IReadingImportScheduleCollection
    {
        /// <summary>The columns of an import schedule.</summary>
        internal const string m_SELECT = "SELECT readingimportschedulekey, readingexportschedulekey, importrunnumber, isselfimport, schedulekey FROM metermanagement_water.readingimportschedule";

        private readonly List<ReadingImportSchedule> m_Items = new List<ReadingImportSchedule>();

        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Number of schedules held.</summary>
        public int Count { get { return m_Items.Count; } }

        /// <summary>Empties the collection.</summary>
        public Result Clear()
        {
            m_Items.Clear();
            return Result.Success;
        }

        /// <summary>Loads every import schedule and keeps those the where filters match, oldest first.</summary>
        public Result LoadImportSchedules(DBOperativeCollection p_objSelect, DBOperativeCollection p_objWhere)
        {
            Result result = Result.Success;
            DataTable dtSchedules;
            result += DataServices.ExecSQL(m_SELECT + " ORDER BY readingimportschedulekey", null, out dtSchedules);
            foreach (DataRow drRow in dtSchedules.Rows)
            {
                ReadingImportSchedule objSchedule = new ReadingImportSchedule { CurrentUser = CurrentUser };
                result += objSchedule.Fill(drRow);
                if (p_objWhere == null || p_objWhere.IsMatch(objSchedule))
                {
                    m_Items.Add(objSchedule);
                }
            }
            return result;
        }

        /// <summary>Enumerates the schedules held.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }
    }
    #endregion
}
