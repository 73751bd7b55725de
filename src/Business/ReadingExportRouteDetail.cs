using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportRouteDetail
    /// <summary>
    /// The outcome of one export run for one route of the schedule: its file, status and meter counts.
    /// </summary>
    public interface IReadingExportRouteDetail : IComponent
    {
        /// <summary>Key of the route detail; 0 or 1 means no record.</summary>
        int ReadingExportRouteDetailKey { get; set; }

        /// <summary>Key of the run (activity) the detail belongs to.</summary>
        int ReadingExportActivityKey { get; set; }

        /// <summary>Key of the schedule's route entry the detail is for.</summary>
        int ReadingExportRouteKey { get; set; }

        /// <summary>The route the detail is for.</summary>
        IRoute Route { get; set; }

        /// <summary>The export file the route was written to.</summary>
        string FileName { get; set; }

        /// <summary>Outcome of the route's export.</summary>
        ReadingExportStatus Status { get; set; }

        /// <summary>Number of meters exported.</summary>
        int ExportedMeters { get; set; }

        /// <summary>Number of meters left out as exceptions.</summary>
        int ExceptionMeters { get; set; }

        /// <summary>True when some meters of the route were exceptions.</summary>
        bool IsHasException { get; }

        /// <summary>True once the exported readings were imported back.</summary>
        bool IsImported { get; set; }

        /// <summary>Loads the route detail whose key is <see cref="ReadingExportRouteDetailKey"/>.</summary>
        Result LoadByKey();
    }
    #endregion

    #region ReadingExportRouteDetail
    /// <summary>
    /// A route detail, stored in metermanagement_water.readingexportroutedetail.
    /// </summary>
    public class ReadingExportRouteDetail : IReadingExportRouteDetail
    {
        /// <summary>Select list of a route detail and its route (aliases rd, rer, r, rc).</summary>
        internal const string m_COLUMNS = "rd.readingexportroutedetailkey, rd.readingexportactivitykey, rd.readingexportroutekey, "
            + "rd.filename, rd.status, rd.exportedmeters, rd.exceptionmeters, rd.isimported, " + Water.Route.m_COLUMNS;

        /// <summary>The tables of <see cref="m_COLUMNS"/>.</summary>
        internal const string m_FROM = "metermanagement_water.readingexportroutedetail rd "
            + "JOIN metermanagement_water.readingexportroute rer ON rer.readingexportroutekey = rd.readingexportroutekey "
            + "JOIN metermanagement_water.route r ON r.routekey = rer.routekey " + Water.Route.m_JOINCYCLE;

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the route detail; 0 or 1 means no record.</summary>
        public int ReadingExportRouteDetailKey { get; set; }

        /// <summary>Key of the run (activity) the detail belongs to.</summary>
        public int ReadingExportActivityKey { get; set; }

        /// <summary>Key of the schedule's route entry the detail is for.</summary>
        public int ReadingExportRouteKey { get; set; }

        /// <summary>The route the detail is for.</summary>
        public IRoute Route { get; set; } = new Route();

        /// <summary>The export file the route was written to.</summary>
        public string FileName { get; set; } = NullDefault.StringDefault;

        /// <summary>Outcome of the route's export.</summary>
        public ReadingExportStatus Status { get; set; } = ReadingExportStatus.Scheduled;

        /// <summary>Number of meters exported.</summary>
        public int ExportedMeters { get; set; }

        /// <summary>Number of meters left out as exceptions.</summary>
        public int ExceptionMeters { get; set; }

        /// <summary>True when some meters of the route were exceptions.</summary>
        public bool IsHasException
        {
            get { return ExceptionMeters > 0; }
        }

        /// <summary>True once the exported readings were imported back.</summary>
        public bool IsImported { get; set; }
        #endregion

        #region Load
        /// <summary>Loads the route detail whose key is <see cref="ReadingExportRouteDetailKey"/>.</summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            DataTable dtDetail;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", ReadingExportRouteDetailKey);
            result += DataServices.ExecSQL("SELECT " + m_COLUMNS + "FROM " + m_FROM + "WHERE rd.readingexportroutedetailkey = @key",
                objParms, out dtDetail);
            if (result.IsSuccess)
            {
                if (dtDetail.Rows.Count > 0)
                {
                    Fill(dtDetail.Rows[0]);
                }
                else
                {
                    result += Result.NoDataFound;
                }
            }
            return result;
        }

        /// <summary>
        /// Takes the detail's values from a row selected with <see cref="m_COLUMNS"/>. A row whose
        /// detail columns are NULL (no run yet) leaves an empty detail of the row's route.
        /// </summary>
        internal void Fill(DataRow p_drRow)
        {
            ReadingExportRouteDetailKey = DataValues.ReadInt(p_drRow, "readingexportroutedetailkey");
            ReadingExportActivityKey = DataValues.ReadInt(p_drRow, "readingexportactivitykey");
            ReadingExportRouteKey = DataValues.ReadInt(p_drRow, "readingexportroutekey");
            FileName = DataValues.ReadString(p_drRow, "filename");
            if (!(p_drRow["status"] is DBNull))
            {
                Status = (ReadingExportStatus)DataValues.ReadInt(p_drRow, "status");
            }
            ExportedMeters = DataValues.ReadInt(p_drRow, "exportedmeters");
            ExceptionMeters = DataValues.ReadInt(p_drRow, "exceptionmeters");
            IsImported = DataValues.ReadFlag(p_drRow, "isimported");
            Route objRoute = new Route();
            objRoute.CurrentUser = CurrentUser;
            objRoute.Fill(p_drRow);
            Route = objRoute;
        }
        #endregion
    }
    #endregion
}
