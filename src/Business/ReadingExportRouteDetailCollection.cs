using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportRouteDetailCollection
    /// <summary>
    /// The route details of one export run.
    /// </summary>
    public interface IReadingExportRouteDetailCollection : IComponent, IEnumerable
    {
        /// <summary>Key of the run (activity) whose route details <see cref="Load"/> reads.</summary>
        int ReadingExportActivity { get; set; }

        /// <summary>Number of loaded route details.</summary>
        int Count { get; }

        /// <summary>The loaded route detail at the position.</summary>
        IReadingExportRouteDetail this[int p_iIndex] { get; }

        /// <summary>Loads the route details of the run <see cref="ReadingExportActivity"/>, by route id.</summary>
        Result Load();
    }
    #endregion

    #region ReadingExportRouteDetailCollection
    /// <summary>
    /// Route details loaded from metermanagement_water.readingexportroutedetail.
    /// </summary>
    public class ReadingExportRouteDetailCollection : IReadingExportRouteDetailCollection
    {
        private readonly List<IReadingExportRouteDetail> m_Details = new List<IReadingExportRouteDetail>();

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the run (activity) whose route details <see cref="Load"/> reads.</summary>
        public int ReadingExportActivity { get; set; }

        /// <summary>Number of loaded route details.</summary>
        public int Count
        {
            get { return m_Details.Count; }
        }

        /// <summary>The loaded route detail at the position.</summary>
        public IReadingExportRouteDetail this[int p_iIndex]
        {
            get { return m_Details[p_iIndex]; }
        }
        #endregion

        #region Load
        /// <summary>Loads the route details of the run <see cref="ReadingExportActivity"/>, by route id.</summary>
        public Result Load()
        {
            Result result = Result.Success;
            DataTable dtDetails;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@activity", ReadingExportActivity);
            m_Details.Clear();
            result += DataServices.ExecSQL("SELECT " + ReadingExportRouteDetail.m_COLUMNS + "FROM " + ReadingExportRouteDetail.m_FROM
                + "WHERE rd.readingexportactivitykey = @activity ORDER BY r.routeid, rd.readingexportroutedetailkey", objParms, out dtDetails);
            if (result.IsSuccess)
            {
                foreach (DataRow drDetail in dtDetails.Rows)
                {
                    ReadingExportRouteDetail objDetail = new ReadingExportRouteDetail();
                    objDetail.CurrentUser = CurrentUser;
                    objDetail.Fill(drDetail);
                    m_Details.Add(objDetail);
                }
            }
            return result;
        }

        /// <summary>Adds a route detail loaded elsewhere (the schedule loads every run's details at once).</summary>
        internal void Add(IReadingExportRouteDetail p_objDetail)
        {
            m_Details.Add(p_objDetail);
        }
        #endregion

        /// <summary>Enumerates the loaded route details.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_Details.GetEnumerator();
        }
    }
    #endregion
}
