using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportRouteCollection
    /// <summary>
    /// Routes of export schedules: the routes of one schedule, or the entries of one route.
    /// </summary>
    public interface IReadingExportRouteCollection : IComponent, IEnumerable
    {
        /// <summary>Key of the route whose schedule entries <see cref="Load"/> reads; 0 for any route.</summary>
        int Route { get; set; }

        /// <summary>Number of loaded entries.</summary>
        int Count { get; }

        /// <summary>The loaded entry at the position.</summary>
        IReadingExportRoute this[int p_iIndex] { get; }

        /// <summary>Sets the order of <see cref="Load"/> by a property of the entry.</summary>
        Result SetOrderBy(string p_sProperty, OrderByDirection p_eDirection);

        /// <summary>Loads the entries that match <see cref="Route"/>.</summary>
        Result Load();

        /// <summary>Empties the collection.</summary>
        Result Clear();
    }
    #endregion

    #region ReadingExportRouteCollection
    /// <summary>
    /// Export schedule routes loaded from metermanagement_water.readingexportroute, each with its
    /// route and the route detail of its schedule's latest run.
    /// </summary>
    public class ReadingExportRouteCollection : IReadingExportRouteCollection
    {
        private const string m_SELECT = "SELECT rer.readingexportroutekey, rer.readingexportschedulekey, rer.isexportoutstanding, "
            + "rer.havebeenoverwrittenflag, " + Route.m_COLUMNS + ", ld.readingexportroutedetailkey, ld.readingexportactivitykey, "
            + "ld.filename, ld.status, ld.exportedmeters, ld.exceptionmeters, ld.isimported "
            + "FROM metermanagement_water.readingexportroute rer "
            + "JOIN metermanagement_water.route r ON r.routekey = rer.routekey " + Route.m_JOINCYCLE
            + "LEFT JOIN LATERAL (SELECT rd.readingexportroutedetailkey, rd.readingexportactivitykey, rd.filename, rd.status, "
            + "rd.exportedmeters, rd.exceptionmeters, rd.isimported FROM metermanagement_water.readingexportroutedetail rd "
            + "WHERE rd.readingexportroutekey = rer.readingexportroutekey ORDER BY rd.readingexportactivitykey DESC LIMIT 1) ld ON true ";

        /// <summary>The entry's properties that <see cref="SetOrderBy"/> accepts, by their column.</summary>
        private static readonly Dictionary<string, string> m_ORDERCOLUMNS = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ReadingExportRouteKey", "rer.readingexportroutekey" },
            { "ReadingExportScheduleKey", "rer.readingexportschedulekey" },
            { "IsExportOutstanding", "rer.isexportoutstanding" },
            { "HaveBeenOverWrittenFlag", "rer.havebeenoverwrittenflag" }
        };

        private readonly List<IReadingExportRoute> m_Routes = new List<IReadingExportRoute>();
        private string m_sOrderBy = "rer.readingexportroutekey";
        private int m_iRoute;

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>
        /// Key of the route whose schedule entries <see cref="Load"/> reads; 0 for any route. Only
        /// reachable through the interface, so that a filter path through a schedule's routes
        /// ("ReadingExportRoutes.Route....") reaches the entries' Route, not this key.
        /// </summary>
        int IReadingExportRouteCollection.Route
        {
            get { return m_iRoute; }
            set { m_iRoute = value; }
        }

        /// <summary>Key of the export schedule whose routes <see cref="Load"/> reads; 0 for any schedule.</summary>
        internal int ReadingExportSchedule { get; set; }

        /// <summary>Number of loaded entries.</summary>
        public int Count
        {
            get { return m_Routes.Count; }
        }

        /// <summary>The loaded entry at the position.</summary>
        public IReadingExportRoute this[int p_iIndex]
        {
            get { return m_Routes[p_iIndex]; }
        }
        #endregion

        #region Load
        /// <summary>Sets the order of <see cref="Load"/> by a property of the entry.</summary>
        public Result SetOrderBy(string p_sProperty, OrderByDirection p_eDirection)
        {
            Result result = Result.Success;
            string sColumn;
            if (p_sProperty != null && m_ORDERCOLUMNS.TryGetValue(p_sProperty, out sColumn))
            {
                m_sOrderBy = sColumn + (p_eDirection == OrderByDirection.Descending ? " DESC" : " ASC");
            }
            else
            {
                result += new Result(this, 1, ResultSeverity.Error, "Cannot order reading export routes by " + p_sProperty + " in SetOrderBy().");
            }
            return result;
        }

        /// <summary>Loads the entries that match <see cref="Route"/> (and the schedule, when set).</summary>
        public Result Load()
        {
            Result result = Result.Success;
            DataTable dtRoutes;
            DBParameterCollection objParms = new DBParameterCollection();
            string sWhere = "WHERE true ";
            if (m_iRoute > NullDefault.IntDefault)
            {
                sWhere += "AND rer.routekey = @route ";
                objParms.Add("@route", m_iRoute);
            }
            if (ReadingExportSchedule > NullDefault.IntDefault)
            {
                sWhere += "AND rer.readingexportschedulekey = @schedule ";
                objParms.Add("@schedule", ReadingExportSchedule);
            }
            m_Routes.Clear();
            result += DataServices.ExecSQL(m_SELECT + sWhere + "ORDER BY " + m_sOrderBy, objParms, out dtRoutes);
            if (result.IsSuccess)
            {
                foreach (DataRow drRoute in dtRoutes.Rows)
                {
                    ReadingExportRoute objRoute = new ReadingExportRoute();
                    objRoute.CurrentUser = CurrentUser;
                    objRoute.Fill(drRoute);
                    m_Routes.Add(objRoute);
                }
            }
            return result;
        }

        /// <summary>Empties the collection.</summary>
        public Result Clear()
        {
            m_Routes.Clear();
            return Result.Success;
        }
        #endregion

        /// <summary>Enumerates the loaded entries.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_Routes.GetEnumerator();
        }
    }
    #endregion
}
