using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportRoute
    /// <summary>
    /// A route of an export schedule.
    /// </summary>
    public interface IReadingExportRoute : IComponent
    {
        /// <summary>Key of the schedule's route entry; 0 or 1 means no record.</summary>
        int ReadingExportRouteKey { get; set; }

        /// <summary>Key of the export schedule.</summary>
        int ReadingExportScheduleKey { get; set; }

        /// <summary>The route.</summary>
        IRoute Route { get; set; }

        /// <summary>True when the route was out for activity (outstanding) when it was scheduled.</summary>
        bool IsExportOutstanding { get; set; }

        /// <summary>True once a newer export schedule took the route over.</summary>
        bool HaveBeenOverWrittenFlag { get; set; }

        /// <summary>The route's outcome in the schedule's latest run; an empty detail before the first run.</summary>
        IReadingExportRouteDetail LatestReadingExportRouteDetail { get; }
    }
    #endregion

    #region ReadingExportRoute
    /// <summary>
    /// A route of an export schedule, stored in metermanagement_water.readingexportroute.
    /// </summary>
    public class ReadingExportRoute : IReadingExportRoute
    {
        private IReadingExportRouteDetail m_objLatestDetail = new ReadingExportRouteDetail();

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the schedule's route entry; 0 or 1 means no record.</summary>
        public int ReadingExportRouteKey { get; set; }

        /// <summary>Key of the export schedule.</summary>
        public int ReadingExportScheduleKey { get; set; }

        /// <summary>The route.</summary>
        public IRoute Route { get; set; } = new Route();

        /// <summary>True when the route was out for activity (outstanding) when it was scheduled.</summary>
        public bool IsExportOutstanding { get; set; }

        /// <summary>True once a newer export schedule took the route over.</summary>
        public bool HaveBeenOverWrittenFlag { get; set; }

        /// <summary>The route's outcome in the schedule's latest run; an empty detail before the first run.</summary>
        public IReadingExportRouteDetail LatestReadingExportRouteDetail
        {
            get { return m_objLatestDetail; }
        }
        #endregion

        #region Load
        /// <summary>
        /// Takes the entry's values from a row of the route collection's query: the entry, its route
        /// and the route detail of the latest run (NULL columns before the first run).
        /// </summary>
        internal void Fill(DataRow p_drRow)
        {
            ReadingExportRouteKey = DataValues.ReadInt(p_drRow, "readingexportroutekey");
            ReadingExportScheduleKey = DataValues.ReadInt(p_drRow, "readingexportschedulekey");
            IsExportOutstanding = DataValues.ReadFlag(p_drRow, "isexportoutstanding");
            HaveBeenOverWrittenFlag = DataValues.ReadFlag(p_drRow, "havebeenoverwrittenflag");
            Route objRoute = new Route();
            objRoute.CurrentUser = CurrentUser;
            objRoute.Fill(p_drRow);
            Route = objRoute;
            ReadingExportRouteDetail objDetail = new ReadingExportRouteDetail();
            objDetail.CurrentUser = CurrentUser;
            objDetail.Fill(p_drRow);
            objDetail.ReadingExportRouteKey = ReadingExportRouteKey;
            m_objLatestDetail = objDetail;
        }
        #endregion
    }
    #endregion
}
