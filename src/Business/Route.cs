using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IRoute
    /// <summary>
    /// A meter reading route: its cycle and when it is read next.
    /// </summary>
    public interface IRoute : IComponent
    {
        /// <summary>Key of the route; 0 or 1 means no record.</summary>
        int RouteKey { get; set; }

        /// <summary>The route's id, e.g. R0101.</summary>
        string RouteId { get; set; }

        /// <summary>The route's description.</summary>
        string Description { get; set; }

        /// <summary>The reading cycle the route belongs to.</summary>
        IReadingCycle ReadingCycle { get; set; }

        /// <summary>When the route is read next.</summary>
        DateTime NextScheduledDateTime { get; set; }

        /// <summary>Number of <see cref="TimeIntervalUnit"/> between two readings.</summary>
        int TimeInterval { get; set; }

        /// <summary>Unit of <see cref="TimeInterval"/>.</summary>
        TimeUnit TimeIntervalUnit { get; set; }

        /// <summary>"Y" when the route is out for a reading activity (outstanding), else "N".</summary>
        string IsOutForActivity { get; set; }

        /// <summary>True while the route is part of an export schedule that has not run yet.</summary>
        bool IsScheduledForExport { get; set; }

        /// <summary>Loads the route whose key is <see cref="RouteKey"/>; no row gives a NoDataFound success.</summary>
        Result LoadByKey();

        /// <summary>
        /// Stores the route's next reading date, interval and unit. When p_bOverwritten is true, the
        /// route's entries in export schedules that have not run yet are flagged as overwritten.
        /// </summary>
        Result UpdateScheduledRoute(bool p_bOverwritten);
    }
    #endregion

    #region Route
    /// <summary>
    /// A meter reading route, stored in metermanagement_water.route with its cycle from
    /// metermanagement_water.readingcycle.
    /// </summary>
    public class Route : IRoute, ISearchable
    {
        /// <summary>
        /// Select list of a route and its cycle; the query it is used in joins route r and
        /// readingcycle rc.
        /// </summary>
        internal const string m_COLUMNS = "r.routekey, r.routeid, r.description AS routedescription, r.readingcyclekey, "
            + "rc.code AS cyclecode, rc.description AS cycledescription, r.nextscheduleddatetime, r.timeinterval, "
            + "r.timeintervalunit, r.isoutforactivity, r.isscheduledforexport ";
        internal const string m_JOINCYCLE = "JOIN metermanagement_water.readingcycle rc ON rc.readingcyclekey = r.readingcyclekey ";
        internal const string m_FROM = "metermanagement_water.route r " + m_JOINCYCLE;

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the route; 0 or 1 means no record.</summary>
        public int RouteKey { get; set; }

        /// <summary>The route's id, e.g. R0101.</summary>
        public string RouteId { get; set; } = NullDefault.StringDefault;

        /// <summary>The route's description.</summary>
        public string Description { get; set; } = NullDefault.StringDefault;

        /// <summary>The reading cycle the route belongs to.</summary>
        public IReadingCycle ReadingCycle { get; set; } = new ReadingCycle();

        /// <summary>When the route is read next.</summary>
        public DateTime NextScheduledDateTime { get; set; } = NullDefault.DateTimeDefault;

        /// <summary>Number of <see cref="TimeIntervalUnit"/> between two readings.</summary>
        public int TimeInterval { get; set; }

        /// <summary>Unit of <see cref="TimeInterval"/>.</summary>
        public TimeUnit TimeIntervalUnit { get; set; } = TimeUnit.None;

        /// <summary>"Y" when the route is out for a reading activity (outstanding), else "N".</summary>
        public string IsOutForActivity { get; set; } = "N";

        /// <summary>True while the route is part of an export schedule that has not run yet.</summary>
        public bool IsScheduledForExport { get; set; }
        #endregion

        #region Load
        /// <summary>Loads the route whose key is <see cref="RouteKey"/>; no row gives a NoDataFound success.</summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            DataTable dtRoute;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", RouteKey);
            result += DataServices.ExecSQL("SELECT " + m_COLUMNS + "FROM " + m_FROM + "WHERE r.routekey = @key", objParms, out dtRoute);
            if (result.IsSuccess)
            {
                if (dtRoute.Rows.Count > 0)
                {
                    Fill(dtRoute.Rows[0]);
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        /// <summary>Every route, for the route searches.</summary>
        public Result SearchAll(out IList p_arFound)
        {
            DataTable dtRoutes;
            Result result = DataServices.ExecSQL("SELECT " + m_COLUMNS + "FROM " + m_FROM + "ORDER BY r.routeid", null, out dtRoutes);
            List<Route> arRoutes = new List<Route>();
            foreach (DataRow drRoute in dtRoutes.Rows)
            {
                Route objRoute = new Route { CurrentUser = CurrentUser };
                objRoute.Fill(drRoute);
                arRoutes.Add(objRoute);
            }
            p_arFound = arRoutes;
            return result;
        }

        /// <summary>Takes the route's values from a row selected with <see cref="m_COLUMNS"/>.</summary>
        internal void Fill(DataRow p_drRow)
        {
            RouteKey = DataValues.ReadInt(p_drRow, "routekey");
            RouteId = DataValues.ReadString(p_drRow, "routeid");
            Description = DataValues.ReadString(p_drRow, "routedescription");
            ReadingCycle objCycle = new ReadingCycle();
            objCycle.CurrentUser = CurrentUser;
            objCycle.Fill(p_drRow, "readingcyclekey", "cyclecode", "cycledescription");
            ReadingCycle = objCycle;
            NextScheduledDateTime = DataValues.ReadDate(p_drRow, "nextscheduleddatetime");
            TimeInterval = DataValues.ReadInt(p_drRow, "timeinterval");
            TimeIntervalUnit = UnitFromCode(DataValues.ReadString(p_drRow, "timeintervalunit"));
            IsOutForActivity = DataValues.ReadFlag(p_drRow, "isoutforactivity") ? "Y" : "N";
            IsScheduledForExport = DataValues.ReadFlag(p_drRow, "isscheduledforexport");
        }

        /// <summary>The unit whose code letter is given; an unknown code gives None.</summary>
        private static TimeUnit UnitFromCode(string p_sCode)
        {
            TimeUnit eUnit = TimeUnit.None;
            if (p_sCode.Length > 0 && Enum.IsDefined(typeof(TimeUnit), (int)p_sCode[0]))
            {
                eUnit = (TimeUnit)p_sCode[0];
            }
            return eUnit;
        }
        #endregion

        #region Update
        /// <summary>
        /// Stores the route's next reading date, interval and unit. When p_bOverwritten is true, the
        /// route's entries in export schedules that have not run yet are flagged as overwritten.
        /// </summary>
        public Result UpdateScheduledRoute(bool p_bOverwritten)
        {
            Result result = Result.Success;
            DataTable dtUpdate;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", RouteKey);
            objParms.Add("@next", DataValues.DbDate(NextScheduledDateTime));
            objParms.Add("@interval", TimeInterval);
            objParms.Add("@unit", ((char)TimeIntervalUnit).ToString());
            result += DataServices.ExecSQL("UPDATE metermanagement_water.route SET nextscheduleddatetime = @next, "
                + "timeinterval = @interval, timeintervalunit = @unit WHERE routekey = @key", objParms, out dtUpdate);
            if (result.IsSuccess && p_bOverwritten)
            {
                result += MarkOverwritten(RouteKey, NullDefault.IntDefault);
            }
            return result;
        }

        /// <summary>
        /// Flags the route's entries in export schedules that have not run yet (no activity), other
        /// than the given schedule, as overwritten.
        /// </summary>
        internal static Result MarkOverwritten(int p_iRouteKey, int p_iExceptScheduleKey)
        {
            DataTable dtUpdate;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@route", p_iRouteKey);
            objParms.Add("@schedule", p_iExceptScheduleKey);
            return DataServices.ExecSQL("UPDATE metermanagement_water.readingexportroute rer SET havebeenoverwrittenflag = 'Y' "
                + "WHERE rer.routekey = @route AND rer.readingexportschedulekey <> @schedule "
                + "AND NOT EXISTS (SELECT 1 FROM metermanagement_water.readingexportactivity a "
                + "WHERE a.readingexportschedulekey = rer.readingexportschedulekey)", objParms, out dtUpdate);
        }
        #endregion
    }
    #endregion
}
