using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region IReadingExportMeterDetail
    /// <summary>
    /// One meter of an export run: exported, or left out as an exception with its reason.
    /// </summary>
    public interface IReadingExportMeterDetail : IComponent
    {
        /// <summary>Key of the meter detail.</summary>
        int ReadingExportMeterDetailKey { get; }

        /// <summary>Key of the run (activity).</summary>
        int ReadingExportActivityKey { get; }

        /// <summary>Key of the route detail.</summary>
        int ReadingExportRouteDetailKey { get; }

        /// <summary>Key of the meter.</summary>
        int MeterKey { get; }

        /// <summary>The meter's number.</summary>
        string MeterNumber { get; }

        /// <summary>Number of the meter's account; empty when it has none.</summary>
        string AccountNumber { get; }

        /// <summary>Name of the account's customer.</summary>
        string CustomerName { get; }

        /// <summary>The account's address.</summary>
        string Address { get; }

        /// <summary>Id of the route the meter was exported with.</summary>
        string RouteId { get; }

        /// <summary>The meter's position on its route.</summary>
        int Sequence { get; }

        /// <summary>The meter's last reading written to the export.</summary>
        decimal MeterReading { get; }

        /// <summary>True for an exported meter, false for an exception.</summary>
        bool IsExported { get; }

        /// <summary>Kind of exception (empty for an exported meter).</summary>
        string ExceptionType { get; }

        /// <summary>Why the meter was left out (empty for an exported meter).</summary>
        string ExceptionDescription { get; }
    }
    #endregion

    #region IReadingExportMeterDetailCollection
    /// <summary>
    /// The exported or the exception meters of one export run or of one route of a run.
    /// </summary>
    public interface IReadingExportMeterDetailCollection : IComponent, IEnumerable
    {
        /// <summary>Number of loaded meters.</summary>
        int Count { get; }

        /// <summary>The loaded meter at the position.</summary>
        IReadingExportMeterDetail this[int p_iIndex] { get; }

        /// <summary>Loads the exported (true) or exception (false) meters of the run.</summary>
        Result LoadMetersForActivity(int p_iReadingExportActivityKey, bool p_bIsExported);

        /// <summary>Loads the exported (true) or exception (false) meters of the route detail.</summary>
        Result LoadMetersForRouteDetail(int p_iReadingExportRouteDetailKey, bool p_bIsExported);
    }
    #endregion

    #region ReadingExportMeterDetail
    /// <summary>
    /// A meter of an export run, stored in metermanagement_water.readingexportmeterdetail; the
    /// meter's number, account and route come from the product's meter, account and route data.
    /// </summary>
    public class ReadingExportMeterDetail : IReadingExportMeterDetail
    {
        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Key of the meter detail.</summary>
        public int ReadingExportMeterDetailKey { get; private set; }

        /// <summary>Key of the run (activity).</summary>
        public int ReadingExportActivityKey { get; private set; }

        /// <summary>Key of the route detail.</summary>
        public int ReadingExportRouteDetailKey { get; private set; }

        /// <summary>Key of the meter.</summary>
        public int MeterKey { get; private set; }

        /// <summary>The meter's number.</summary>
        public string MeterNumber { get; private set; }

        /// <summary>Number of the meter's account; empty when it has none.</summary>
        public string AccountNumber { get; private set; }

        /// <summary>Name of the account's customer.</summary>
        public string CustomerName { get; private set; }

        /// <summary>The account's address.</summary>
        public string Address { get; private set; }

        /// <summary>Id of the route the meter was exported with.</summary>
        public string RouteId { get; private set; }

        /// <summary>The meter's position on its route.</summary>
        public int Sequence { get; private set; }

        /// <summary>The meter's last reading written to the export.</summary>
        public decimal MeterReading { get; private set; }

        /// <summary>True for an exported meter, false for an exception.</summary>
        public bool IsExported { get; private set; }

        /// <summary>Kind of exception (empty for an exported meter).</summary>
        public string ExceptionType { get; private set; }

        /// <summary>Why the meter was left out (empty for an exported meter).</summary>
        public string ExceptionDescription { get; private set; }
        #endregion

        /// <summary>Takes the meter's values from a row of the collection's query.</summary>
        internal void Fill(DataRow p_drRow)
        {
            ReadingExportMeterDetailKey = DataValues.ReadInt(p_drRow, "readingexportmeterdetailkey");
            ReadingExportActivityKey = DataValues.ReadInt(p_drRow, "readingexportactivitykey");
            ReadingExportRouteDetailKey = DataValues.ReadInt(p_drRow, "readingexportroutedetailkey");
            MeterKey = DataValues.ReadInt(p_drRow, "meterkey");
            MeterNumber = DataValues.ReadString(p_drRow, "meternumber");
            AccountNumber = DataValues.ReadString(p_drRow, "accountnumber");
            CustomerName = DataValues.ReadString(p_drRow, "customername");
            Address = DataValues.ReadString(p_drRow, "address");
            RouteId = DataValues.ReadString(p_drRow, "routeid");
            Sequence = DataValues.ReadInt(p_drRow, "sequence");
            MeterReading = DataValues.ReadDecimal(p_drRow, "meterreading");
            IsExported = DataValues.ReadFlag(p_drRow, "isexported");
            ExceptionType = DataValues.ReadString(p_drRow, "exceptiontype");
            ExceptionDescription = DataValues.ReadString(p_drRow, "exceptiondescription");
        }
    }
    #endregion

    #region ReadingExportMeterDetailCollection
    /// <summary>
    /// Meters of an export run loaded from metermanagement_water.readingexportmeterdetail.
    /// </summary>
    public class ReadingExportMeterDetailCollection : IReadingExportMeterDetailCollection
    {
        private const string m_SELECT = "SELECT md.readingexportmeterdetailkey, md.readingexportactivitykey, md.readingexportroutedetailkey, "
            + "md.meterkey, md.isexported, md.meterreading, md.exceptiontype, md.exceptiondescription, "
            + "m.meternumber, m.sequence, acc.accountnumber, acc.customername, acc.address, r.routeid "
            + "FROM metermanagement_water.readingexportmeterdetail md "
            + "JOIN metermanagement_water.readingexportroutedetail rd ON rd.readingexportroutedetailkey = md.readingexportroutedetailkey "
            + "JOIN metermanagement_water.readingexportroute rer ON rer.readingexportroutekey = rd.readingexportroutekey "
            + "JOIN metermanagement_water.route r ON r.routekey = rer.routekey "
            + "LEFT JOIN metermanagement_water.meter m ON m.meterkey = md.meterkey "
            + "LEFT JOIN billing.account acc ON acc.accountkey = m.accountkey ";
        private const string m_ORDER = "ORDER BY r.routeid, m.sequence, md.readingexportmeterdetailkey";

        private readonly List<IReadingExportMeterDetail> m_Meters = new List<IReadingExportMeterDetail>();

        #region Properties
        /// <summary>The signed-in user.</summary>
        public User CurrentUser { get; set; }

        /// <summary>Number of loaded meters.</summary>
        public int Count
        {
            get { return m_Meters.Count; }
        }

        /// <summary>The loaded meter at the position.</summary>
        public IReadingExportMeterDetail this[int p_iIndex]
        {
            get { return m_Meters[p_iIndex]; }
        }
        #endregion

        #region Load
        /// <summary>Loads the exported (true) or exception (false) meters of the run.</summary>
        public Result LoadMetersForActivity(int p_iReadingExportActivityKey, bool p_bIsExported)
        {
            return LoadWhere("md.readingexportactivitykey", p_iReadingExportActivityKey, p_bIsExported);
        }

        /// <summary>Loads the exported (true) or exception (false) meters of the route detail.</summary>
        public Result LoadMetersForRouteDetail(int p_iReadingExportRouteDetailKey, bool p_bIsExported)
        {
            return LoadWhere("md.readingexportroutedetailkey", p_iReadingExportRouteDetailKey, p_bIsExported);
        }

        private Result LoadWhere(string p_sKeyColumn, int p_iKey, bool p_bIsExported)
        {
            Result result = Result.Success;
            DataTable dtMeters;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", p_iKey);
            objParms.Add("@exported", DataValues.YesNo(p_bIsExported));
            m_Meters.Clear();
            result += DataServices.ExecSQL(m_SELECT + "WHERE " + p_sKeyColumn + " = @key AND md.isexported = @exported " + m_ORDER,
                objParms, out dtMeters);
            if (result.IsSuccess)
            {
                foreach (DataRow drMeter in dtMeters.Rows)
                {
                    ReadingExportMeterDetail objMeter = new ReadingExportMeterDetail();
                    objMeter.CurrentUser = CurrentUser;
                    objMeter.Fill(drMeter);
                    m_Meters.Add(objMeter);
                }
            }
            return result;
        }
        #endregion

        /// <summary>Enumerates the loaded meters.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_Meters.GetEnumerator();
        }
    }
    #endregion
}
