// Stand-in for the sibling meter reading import module's components (import setup, import
// schedules, their routes and activities), stored in stand-in tables. Compiled into the module's
// assembly (see src/Welririx.MeterManagement.Water.csproj), because an import schedule refers to the
// module's own export schedule.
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
    /// <summary>Outcome of an import run, as stored in readingimportactivity.status.</summary>
    public enum ImportMeterStatus { Success = 1, Partial = 2, Failure = 3, SuccessWithException = 4 }

    /// <summary>Whether an import follows an export (cycle import) or was scheduled on its own.</summary>
    public enum CycleImportType { CycleImport = 1, SelfScheduled = 2 }

    /// <summary>The import setups by scope.</summary>
    public enum ImportType { EntireDatabase = 1 }
    #endregion

    #region Interfaces
    public interface IReadingImportSetup : IComponent
    {
        bool IsRejectNonExportedRoute { get; }
        Result CopyFrom(object p_objSource);
    }

    public interface IReadingImportSetupCollection : IComponent
    {
        Result GetReadingImportSetup(ImportType p_eImportType);
        int Count { get; }
        object this[int p_iIndex] { get; }
    }

    public interface IReadingImportActivity
    {
        int ReadingImportActivityKey { get; }
        DateTime StartDateTime { get; }
    }

    public interface IReadingImportRoute
    {
        int ReadingImportRouteKey { get; }
        IRoute Route { get; }
        string IsExcludeFromImport { get; }
    }

    public interface IReadingImportSchedule : IComponent
    {
        int ReadingImportScheduleKey { get; set; }
        IReadingExportSchedule ReadingExportSchedule { get; }
        Schedule Schedule { get; }
        IReadingImportActivity LatestReadingImportActivity { get; }
        int ImportRunNumber { get; }
        string IsSelfImport { get; }
        List<IReadingImportActivity> ReadingImportActivities { get; }
        List<IReadingImportRoute> ReadingImportRoutes { get; }
        Result LoadByKey();
    }

    public interface IReadingImportScheduleCollection : IComponent, IEnumerable
    {
        Result Clear();
        Result LoadImportSchedules(DBOperativeCollection p_objSelect, DBOperativeCollection p_objWhere);
    }
    #endregion

    /// <summary>The import setup (metermanagement_water.readingimportsetup).</summary>
    public class ReadingImportSetup : IReadingImportSetup
    {
        public User CurrentUser { get; set; }
        public int ReadingImportSetupKey { get; set; }
        public bool IsRejectNonExportedRoute { get; set; }

        public Result CopyFrom(object p_objSource)
        {
            ReadingImportSetup objSource = p_objSource as ReadingImportSetup;
            if (objSource == null)
            {
                return new Result(this, 1, ResultSeverity.Error, "Not an import setup in CopyFrom()");
            }
            ReadingImportSetupKey = objSource.ReadingImportSetupKey;
            IsRejectNonExportedRoute = objSource.IsRejectNonExportedRoute;
            return Result.Success;
        }
    }

    /// <summary>The import setups of an import type.</summary>
    public class ReadingImportSetupCollection : IReadingImportSetupCollection
    {
        private readonly List<ReadingImportSetup> m_Items = new List<ReadingImportSetup>();

        public User CurrentUser { get; set; }
        public int Count { get { return m_Items.Count; } }
        public object this[int p_iIndex] { get { return m_Items[p_iIndex]; } }

        public Result GetReadingImportSetup(ImportType p_eImportType)
        {
            DataTable dtSetups;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@type", (int)p_eImportType);
            Result result = DataServices.ExecSQL("SELECT readingimportsetupkey, isrejectnonexportedroute FROM metermanagement_water.readingimportsetup WHERE importtype = @type ORDER BY readingimportsetupkey", objParms, out dtSetups);
            m_Items.Clear();
            foreach (DataRow drRow in dtSetups.Rows)
            {
                m_Items.Add(new ReadingImportSetup { CurrentUser = CurrentUser, ReadingImportSetupKey = Converter.CastToInt(drRow[0]), IsRejectNonExportedRoute = Converter.StringToBoolean(Converter.CastToString(drRow[1])) });
            }
            return result;
        }
    }

    /// <summary>An import run (metermanagement_water.readingimportactivity).</summary>
    public class ReadingImportActivity : IReadingImportActivity
    {
        public int ReadingImportActivityKey { get; set; }
        public DateTime StartDateTime { get; set; } = NullDefault.DateTimeDefault;
        public ImportMeterStatus Status { get; set; }
    }

    /// <summary>A route of an import schedule.</summary>
    public class ReadingImportRoute : IReadingImportRoute
    {
        public int ReadingImportRouteKey { get; set; }
        public IRoute Route { get; set; }
        public string IsExcludeFromImport { get; set; } = "N";
    }

    /// <summary>An import schedule (metermanagement_water.readingimportschedule).</summary>
    public class ReadingImportSchedule : IReadingImportSchedule
    {
        private IReadingExportSchedule m_objExportSchedule;

        public User CurrentUser { get; set; }
        public int ReadingImportScheduleKey { get; set; }
        public int ReadingExportScheduleKey { get; set; }
        public int ImportRunNumber { get; set; }
        public string IsSelfImport { get; set; } = "N";
        public Schedule Schedule { get; set; } = new Schedule();
        public List<IReadingImportActivity> ReadingImportActivities { get; } = new List<IReadingImportActivity>();
        public List<IReadingImportRoute> ReadingImportRoutes { get; } = new List<IReadingImportRoute>();

        public IReadingImportActivity LatestReadingImportActivity
        {
            get { return ReadingImportActivities.OrderByDescending(a => a.ReadingImportActivityKey).FirstOrDefault() ?? new ReadingImportActivity(); }
        }

        /// <summary>The export schedule this import reads the files of (loaded on first use).</summary>
        public IReadingExportSchedule ReadingExportSchedule
        {
            get
            {
                if (m_objExportSchedule == null)
                {
                    m_objExportSchedule = ServerApplication.NewComponent("Welririx.MeterManagement.Water.ReadingExportSchedule", CurrentUser) as IReadingExportSchedule;
                    if (m_objExportSchedule != null && ReadingExportScheduleKey > 1)
                    {
                        m_objExportSchedule.ReadingExportScheduleKey = ReadingExportScheduleKey;
                        m_objExportSchedule.LoadByKey();
                    }
                }
                return m_objExportSchedule;
            }
        }

        public Result LoadByKey()
        {
            DataTable dtSchedules;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingImportScheduleKey);
            Result result = DataServices.ExecSQL(ReadingImportScheduleCollection.m_SELECT + " WHERE readingimportschedulekey = @key", objParms, out dtSchedules);
            if (result.IsSuccess && dtSchedules.Rows.Count == 0)
            {
                return Result.NoDataFound;
            }
            return result.IsSuccess ? result + Fill(dtSchedules.Rows[0]) : result;
        }

        /// <summary>Takes the values of a row of the schedule query, then its routes and activities.</summary>
        internal Result Fill(DataRow p_drRow)
        {
            Result result = Result.Success;
            ReadingImportScheduleKey = Converter.CastToInt(p_drRow["readingimportschedulekey"]);
            ReadingExportScheduleKey = Converter.CastToInt(p_drRow["readingexportschedulekey"]);
            ImportRunNumber = Converter.CastToInt(p_drRow["importrunnumber"]);
            IsSelfImport = Converter.CastToString(p_drRow["isselfimport"]);
            Schedule = new Schedule { ScheduleKey = Converter.CastToInt(p_drRow["schedulekey"]) };
            if (Schedule.ScheduleKey > 1)
            {
                result += Schedule.LoadByKey();
            }
            DataTable dtRows;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingImportScheduleKey);
            result += DataServices.ExecSQL("SELECT readingimportroutekey, routekey, isexcludefromimport FROM metermanagement_water.readingimportroute WHERE readingimportschedulekey = @key ORDER BY readingimportroutekey", objParms, out dtRows);
            ReadingImportRoutes.Clear();
            foreach (DataRow drRoute in dtRows.Rows)
            {
                IRoute objRoute = ServerApplication.NewComponent("Welririx.MeterManagement.Water.Route", CurrentUser) as IRoute;
                objRoute.RouteKey = Converter.CastToInt(drRoute["routekey"]);
                result += objRoute.LoadByKey();
                ReadingImportRoutes.Add(new ReadingImportRoute { ReadingImportRouteKey = Converter.CastToInt(drRoute["readingimportroutekey"]), Route = objRoute, IsExcludeFromImport = Converter.CastToString(drRoute["isexcludefromimport"]) });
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
    }

    /// <summary>Import schedules found by search filters.</summary>
    public class ReadingImportScheduleCollection : IReadingImportScheduleCollection
    {
        internal const string m_SELECT = "SELECT readingimportschedulekey, readingexportschedulekey, importrunnumber, isselfimport, schedulekey FROM metermanagement_water.readingimportschedule";
        private readonly List<ReadingImportSchedule> m_Items = new List<ReadingImportSchedule>();

        public User CurrentUser { get; set; }
        public int Count { get { return m_Items.Count; } }

        public Result Clear()
        {
            m_Items.Clear();
            return Result.Success;
        }

        /// <summary>Loads every import schedule and keeps those the where filters match.</summary>
        public Result LoadImportSchedules(DBOperativeCollection p_objSelect, DBOperativeCollection p_objWhere)
        {
            DataTable dtSchedules;
            Result result = DataServices.ExecSQL(m_SELECT + " ORDER BY readingimportschedulekey", null, out dtSchedules);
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

        public IEnumerator GetEnumerator() { return m_Items.GetEnumerator(); }
    }
}
