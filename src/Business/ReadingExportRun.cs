/*
 * Runs one export of a loaded reading export schedule: it records an activity, reads the meters of
 * the schedule's routes, marks each meter as exported or as an exception by the schedule's exclude
 * flags, writes CSV or fixed-width files, and records a detail row for each route and each meter.
 * Run is the only entry point and calls StartActivity, Export, StopActivity and MoveOn in that
 * order. The activity key, the run and rerun numbers, and the time taken at construction are
 * shared through fields by all of these steps. Any error in the export still leaves the activity
 * closed with a status.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.MeterManagement.Water
{
    #region ReadingExportRun
    /// <summary>
    /// One run (or rerun) of a loaded export schedule: records the activity, sorts the meters of the
    /// schedule's routes into exported meters and exceptions by the schedule's flags, writes the
    /// export file(s) in the schedule's template and sort order, and records the route and meter
    /// details. After a first run the routes move on to their next reading date.
    /// </summary>
    internal class ReadingExportRun
    {
        #region Constants
        /// <summary>
        /// Code given to the error results this class creates, both for a thrown exception and for
        /// a missing export folder.
        /// </summary>
        private const long m_FAILEDRunCode = 7528903;

        /// <summary>The meters of the schedule's routes that no newer schedule took over, with their accounts.</summary>
        private const string m_SQLMETERS = "SELECT rer.readingexportroutekey, r.routeid, m.meterkey, m.meternumber, m.sequence, m.accountkey, "
            + "acc.accountnumber, acc.customername, acc.address, m.installdate, m.lastreaddate, m.lastreading, m.lastbilleddate, "
            + "m.lastservicerequestdate FROM metermanagement_water.readingexportroute rer "
            + "JOIN metermanagement_water.route r ON r.routekey = rer.routekey "
            + "JOIN metermanagement_water.meter m ON m.routekey = rer.routekey "
            + "LEFT JOIN billing.account acc ON acc.accountkey = m.accountkey "
            + "WHERE rer.readingexportschedulekey = @schedule AND rer.havebeenoverwrittenflag = 'N' ORDER BY r.routeid, m.sequence";

        /// <summary>Columns of an exported meter's line, and their widths in the FIXED template.</summary>
        private static readonly string[] m_FILECOLUMNS = { "RouteId", "Sequence", "MeterNumber", "AccountNumber", "CustomerName", "Address", "LastReadDate", "LastReading" };
        /// <summary>
        /// Widths match m_FILECOLUMNS by position, so the two arrays must keep the same length and
        /// order; a fixed-width line is 10+6+20+20+40+60+10+12 = 178 characters.
        /// </summary>
        private static readonly int[] m_FIXEDWIDTHS = { 10, 6, 20, 20, 40, 60, 10, 12 };
        #endregion

        #region Fields
        /// <summary>
        /// Its flags, numbers, routes and folder are read throughout the run, so the schedule must
        /// be fully loaded before Run is called.
        /// </summary>
        private readonly ReadingExportSchedule m_objSchedule;
        /// <summary>
        /// Taken once when the run is built, so the activity start, the file header stamp and every
        /// exception date test use the same moment; only StopActivity reads the clock again.
        /// </summary>
        private readonly DateTime m_dtNow = ServerApplication.GetDateNow();
        /// <summary>
        /// The next four fields are set by Run and StartActivity and are read by every later step,
        /// so these methods only work when called through Run.
        /// </summary>
        private bool m_bRerun;
        private int m_iRunNumber;
        private int m_iRerunNumber;
        private int m_iActivityKey;
        #endregion

        /// <summary>A run of the loaded export schedule.</summary>
        public ReadingExportRun(ReadingExportSchedule p_objSchedule)
        {
            m_objSchedule = p_objSchedule;
        }

        #region Run
        /// <summary>
        /// Runs the export: a rerun (run number kept, rerun number + 1) when the schedule's rerun
        /// flag is set after a first run, else a new run (run number + 1, rerun number 0). A failure
        /// (e.g. the export folder is missing or cannot be written) records the run as Failed.
        /// </summary>
        public Result Run()
        {
            Result result = Result.Success;
            // A rerun needs both the schedule's rerun flag and an earlier run; with the flag set
            // on a schedule that never ran, a new run is made instead.
            m_bRerun = m_objSchedule.IsRerun && m_objSchedule.RunNumber > NullDefault.IntDefault;
            // Example: RunNumber 3 and RerunNumber 1 with the flag set give run 3, rerun 2;
            // without the flag they give run 4 and the default rerun number.
            m_iRunNumber = m_bRerun ? m_objSchedule.RunNumber : m_objSchedule.RunNumber + 1;
            m_iRerunNumber = m_bRerun ? m_objSchedule.RerunNumber + 1 : NullDefault.IntDefault;
            // If recording the activity fails, nothing is exported, no route moves on and no route
            // is refreshed.
            result += StartActivity();
            if (result.IsSuccess)
            {
                // Kept apart from result so that only the export's own outcome decides the
                // activity status and whether routes move on.
                Result runResult = Result.Success;
                ReadingExportStatus eStatus = ReadingExportStatus.Failed;
                string sFileName = NullDefault.StringDefault;
                try
                {
                    // Export sets the status and file name by reference as it goes, so after a
                    // throw they may already hold partial values.
                    runResult += Export(ref eStatus, ref sFileName);
                }
                catch (Exception ex)
                {
                    // Turning the exception into an error result lets the code below still close
                    // the activity instead of leaving it as Processing.
                    runResult += new Result(this, m_FAILEDRunCode, ResultSeverity.Error,
                        "Export schedule " + m_objSchedule.ReadingExportScheduleKey + " failed: " + ex.Message, ex);
                }
                result += runResult;
                // On a failed export the status is forced to Failed, even if Export had already
                // set Completed before it threw.
                result += StopActivity(runResult.IsSuccess ? eStatus : ReadingExportStatus.Failed, sFileName);
                foreach (IReadingExportRoute objEntry in m_objSchedule.ReadingExportRoutes)
                {
                    // Next reading dates move on only after a successful first run, and only for
                    // entries not taken over by a newer schedule; a rerun repeats the same period.
                    if (runResult.IsSuccess && !m_bRerun && !objEntry.HaveBeenOverWrittenFlag)
                    {
                        result += MoveOn(objEntry.Route);
                    }
                    // Called for every entry, whether the run succeeded or not; errors add to the
                    // result without stopping the loop.
                    result += ReadingExportSchedule.RefreshScheduledForExport(objEntry.Route.RouteKey);
                }
            }
            return result;
        }

        /// <summary>Records the run as Processing and takes its run and rerun numbers into the schedule.</summary>
        private Result StartActivity()
        {
            Result result = Result.Success;
            DataTable dtActivity;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@schedule", m_objSchedule.ReadingExportScheduleKey);
            objParms.Add("@status", (int)ReadingExportStatus.Processing);
            objParms.Add("@rerunflag", DataValues.YesNo(m_bRerun));
            objParms.Add("@start", m_dtNow);
            objParms.Add("@run", m_iRunNumber);
            objParms.Add("@rerun", m_iRerunNumber);
            objParms.Add("@addedby", m_objSchedule.CurrentUser == null ? NullDefault.StringDefault : m_objSchedule.CurrentUser.Name);
            // One batch stores the new numbers on the schedule, clears its rerun flag so the next
            // run is a new run unless it is set again, and inserts the activity, returning its
            // key.
            result += DataServices.ExecSQL("UPDATE metermanagement_water.readingexportschedule SET runnumber = @run, rerunnumber = @rerun, "
                + "isrerun = 'N' WHERE readingexportschedulekey = @schedule;"
                + "INSERT INTO metermanagement_water.readingexportactivity (readingexportschedulekey, status, rerunflag, startdatetime, "
                + "runnumber, rerunnumber, addedby) VALUES (@schedule, @status, @rerunflag, @start, @run, @rerun, @addedby) "
                + "RETURNING readingexportactivitykey", objParms, out dtActivity);
            if (result.IsSuccess)
            {
                // This key ties the stop update, the route details and the meter details to the
                // activity.
                m_iActivityKey = DataValues.ReadInt(dtActivity.Rows[0], "readingexportactivitykey");
            }
            return result;
        }

        /// <summary>Records the run's outcome, its stop time and its file.</summary>
        private Result StopActivity(ReadingExportStatus p_eStatus, string p_sFileName)
        {
            // The update's result is returned as it is, so a failure here adds to Run's result but
            // changes nothing else.
            DataTable dtUpdate;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@key", m_iActivityKey);
            objParms.Add("@status", (int)p_eStatus);
            objParms.Add("@stop", ServerApplication.GetDateNow());
            objParms.Add("@file", p_sFileName);
            return DataServices.ExecSQL("UPDATE metermanagement_water.readingexportactivity SET status = @status, stopdatetime = @stop, "
                + "filename = @file WHERE readingexportactivitykey = @key", objParms, out dtUpdate);
        }

        /// <summary>Moves the route's next reading date on by its interval and unit.</summary>
        private static Result MoveOn(IRoute p_objRoute)
        {
            DateTime dtNext = p_objRoute.NextScheduledDateTime;
            // Any other unit leaves the date as it is, but the route is still updated.
            switch (p_objRoute.TimeIntervalUnit)
            {
                case TimeUnit.Day: dtNext = dtNext.AddDays(p_objRoute.TimeInterval); break;
                case TimeUnit.Week: dtNext = dtNext.AddDays(7 * p_objRoute.TimeInterval); break;
                // AddMonths keeps the day where it can and otherwise takes the month's last day,
                // so an interval of 1 from the 31st lands on the 30th, 29th or 28th; a Week
                // interval of 2 adds 14 days.
                case TimeUnit.Month: dtNext = dtNext.AddMonths(p_objRoute.TimeInterval); break;
            }
            p_objRoute.NextScheduledDateTime = dtNext;
            return p_objRoute.UpdateScheduledRoute(false);
        }
        #endregion

        #region Export
        /// <summary>
        /// Sorts the meters into exported meters and exceptions, writes the file(s) and records the
        /// route and meter details; gives the run's status and its file (when all routes go to one).
        /// </summary>
        private Result Export(ref ReadingExportStatus p_eStatus, ref string p_sFileName)
        {
            Result result = Result.Success;
            DataTable dtMeters;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@schedule", m_objSchedule.ReadingExportScheduleKey);
            // Routes of this schedule that a newer schedule took over are left out here, and the
            // rows come in route id and meter sequence order.
            result += DataServices.ExecSQL(m_SQLMETERS, objParms, out dtMeters);

            // The infoviewer ends the folder with a backslash; on this server the folder is the path without it.
            string sDirectory = m_objSchedule.ExportDirectoryPath.TrimEnd('\\');
            // A missing folder becomes an error result, which Run turns into a Failed activity.
            if (result.IsSuccess && !Directory.Exists(sDirectory))
            {
                result += new Result(this, m_FAILEDRunCode, ResultSeverity.Error, "The export folder " + sDirectory + " does not exist.");
            }
            if (result.IsSuccess)
            {
                string sPrefix = "WMX_" + m_objSchedule.ReadingExportScheduleKey + "_";
                // The trailing underscore in the prefix keeps schedule 12 from matching files of
                // schedule 123; files from every earlier run of this schedule are removed before
                // the new ones are written.
                if (m_objSchedule.IsDeletePreviousFileVersion)
                {
                    foreach (string sOldFile in Directory.GetFiles(sDirectory, sPrefix + "*"))
                    {
                        File.Delete(sOldFile);
                    }
                }
                // Example: folder D, schedule 12, run 4, rerun 0 give D\WMX_12_4_0; a single file
                // adds only the extension, and per-route files add _ and the route id first.
                sPrefix = Path.Combine(sDirectory, sPrefix + m_iRunNumber + "_" + m_iRerunNumber);
                // Every template other than FIXED is written as CSV.
                string sExtension = m_objSchedule.ExportTemplateFile == "FIXED" ? ".txt" : ".csv";
                // The two columns exist only in memory; a NULL exceptiontype marks a meter that is
                // exported, and the views and selects below filter on it.
                dtMeters.Columns.Add("exceptiontype", typeof(string));
                dtMeters.Columns.Add("exceptiondescription", typeof(string));
                foreach (DataRow drMeter in dtMeters.Rows)
                {
                    SetException(drMeter);
                }
                if (m_objSchedule.IsConcatRoutesToOneFile)
                {
                    p_sFileName = sPrefix + sExtension;
                    // SortByColumns is used as a DataView sort string, so it must name columns of
                    // the meter query, such as routeid or sequence.
                    WriteFile(p_sFileName, new DataView(dtMeters, "exceptiontype IS NULL", m_objSchedule.SortByColumns, DataViewRowState.CurrentRows));
                }
                // The run starts as Completed and drops to ProcessCompletedWithErrors once any
                // route has an exception meter.
                p_eStatus = ReadingExportStatus.Completed;
                foreach (IReadingExportRoute objEntry in m_objSchedule.ReadingExportRoutes)
                {
                    // Overwritten entries get no file and no route detail.
                    if (!objEntry.HaveBeenOverWrittenFlag)
                    {
                        string sRouteFilter = "readingexportroutekey = " + objEntry.ReadingExportRouteKey;
                        // With one file for all routes this is the shared file; otherwise it is
                        // replaced by the route's own file below, and the activity's file name
                        // stays empty.
                        string sFileName = p_sFileName;
                        if (!m_objSchedule.IsConcatRoutesToOneFile)
                        {
                            sFileName = sPrefix + "_" + objEntry.Route.RouteId + sExtension;
                            WriteFile(sFileName, new DataView(dtMeters, sRouteFilter + " AND exceptiontype IS NULL", m_objSchedule.SortByColumns, DataViewRowState.CurrentRows));
                        }
                        // All of the route's meters, exported and exceptions, so RecordRoute can
                        // store a detail for each and count the exported ones as total minus
                        // exceptions.
                        DataRow[] arRouteMeters = dtMeters.Select(sRouteFilter);
                        int iExceptions = dtMeters.Select(sRouteFilter + " AND exceptiontype IS NOT NULL").Length;
                        if (iExceptions > NullDefault.IntDefault)
                        {
                            p_eStatus = ReadingExportStatus.ProcessCompletedWithErrors;
                        }
                        // A route with no meters still gets a detail of 0 exported and 0
                        // exceptions and, for per-route files, a file holding only the header
                        // lines.
                        result += RecordRoute(objEntry.ReadingExportRouteKey, sFileName, arRouteMeters, iExceptions);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the meter's exception type and reason when a flag of the schedule leaves it out;
        /// leaves them NULL for a meter that is exported. The first reason that applies is taken.
        /// </summary>
        private void SetException(DataRow p_drMeter)
        {
            // Windows are counted from midnight of the run's day, not from the run's time.
            DateTime dtToday = m_dtNow.Date;
            DateTime dtLastRead = DataValues.ReadDate(p_drMeter, "lastreaddate");
            DateTime dtServiceRequest = DataValues.ReadDate(p_drMeter, "lastservicerequestdate");
            string sType = null;
            string sReason = null;
            // The checks run in this order and stop at the first match, so a meter with no account
            // that was also billed recently is recorded only as NOACCT.
            if (m_objSchedule.IsExcludeMetersWithNoAccount && p_drMeter["accountkey"] is DBNull)
            {
                sType = "NOACCT";
                sReason = "No account";
            }
            else if (m_objSchedule.IsExcludeBilled && DataValues.ReadDate(p_drMeter, "lastbilleddate") >= dtToday.AddDays(-m_objSchedule.ExcludeBilledBeforeDays))
            {
                sType = "BILLED";
                sReason = "Billed within " + m_objSchedule.ExcludeBilledBeforeDays + " days";
            }
            else if (m_objSchedule.IsExcludeLastReadMeters && dtLastRead >= dtToday.AddDays(-m_objSchedule.ExcludeLastReadBeforeDays))
            {
                sType = "READREC";
                sReason = "Read within " + m_objSchedule.ExcludeLastReadBeforeDays + " days";
            }
            else if (m_objSchedule.IsExcludeNewMeters && (dtLastRead == NullDefault.DateTimeDefault || DataValues.ReadDate(p_drMeter, "installdate") > dtLastRead))
            {
                sType = "NEWMETER";
                sReason = "New meter, not read since it was installed";
            }
            else if (m_objSchedule.IsExcludeMetersWithZeroReading && !(p_drMeter["lastreading"] is DBNull) && DataValues.ReadDecimal(p_drMeter, "lastreading") == 0m)
            {
                sType = "ZEROREAD";
                sReason = "Zero reading";
            }
            else if (m_objSchedule.IsExcludeServiceRequest && dtServiceRequest >= dtToday.AddDays(-m_objSchedule.ExcludeServiceRequestBeforeDays)
                && dtServiceRequest <= dtToday.AddDays(m_objSchedule.ExcludeServiceRequestAfterDays))
            {
                sType = "SRVREQ";
                sReason = "Service request within " + m_objSchedule.ExcludeServiceRequestBeforeDays + " days before or "
                    + m_objSchedule.ExcludeServiceRequestAfterDays + " days after the run";
            }
            // Null strings become DBNull so that the IS NULL filters in Export find the exported
            // meters.
            p_drMeter["exceptiontype"] = (object)sType ?? DBNull.Value;
            p_drMeter["exceptiondescription"] = (object)sReason ?? DBNull.Value;
        }

        /// <summary>
        /// Writes the meters of the view to the file in the schedule's template: a first line with
        /// the sender and receiver codes, then for CSV a line of column names and comma separated
        /// lines, for FIXED lines of fixed-width columns.
        /// </summary>
        private void WriteFile(string p_sFileName, DataView p_dvMeters)
        {
            bool bFixed = m_objSchedule.ExportTemplateFile == "FIXED";
            StringBuilder sbFile = new StringBuilder();
            // All files of one run carry the same stamp.
            string sStamp = m_dtNow.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            if (bFixed)
            {
                // Each code is padded to at least 20 characters, and the stamp comes right after
                // the two codes.
                sbFile.Append("HDR" + m_objSchedule.SenderCode.PadRight(20) + m_objSchedule.ReceiverCode.PadRight(20) + sStamp).Append("\r\n");
            }
            else
            {
                sbFile.Append("HDR," + CsvValue(m_objSchedule.SenderCode) + "," + CsvValue(m_objSchedule.ReceiverCode) + "," + sStamp).Append("\r\n");
                sbFile.Append(string.Join(",", m_FILECOLUMNS)).Append("\r\n");
            }
            foreach (DataRowView drvMeter in p_dvMeters)
            {
                for (int iColumn = 0; iColumn < m_FILECOLUMNS.Length; iColumn++)
                {
                    object objValue = drvMeter[m_FILECOLUMNS[iColumn]];
                    // Dates are written as yyyy-MM-dd, and DBNull values become empty text through
                    // Convert.ToString.
                    string sValue = objValue is DateTime ? ((DateTime)objValue).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                        : Convert.ToString(objValue, CultureInfo.InvariantCulture);
                    if (bFixed)
                    {
                        int iWidth = m_FIXEDWIDTHS[iColumn];
                        // Example: a 45-character customer name is cut to 40, while a 5-character
                        // name is padded with 35 spaces.
                        sbFile.Append(sValue.Length > iWidth ? sValue.Substring(0, iWidth) : sValue.PadRight(iWidth));
                    }
                    else
                    {
                        // Every value after the first is preceded by a comma.
                        sbFile.Append(iColumn > 0 ? "," : NullDefault.StringDefault).Append(CsvValue(sValue));
                    }
                }
                // Lines always end with CRLF, whatever the server's newline.
                sbFile.Append("\r\n");
            }
            // An existing file of the same name is overwritten.
            File.WriteAllText(p_sFileName, sbFile.ToString());
        }

        /// <summary>The value as a CSV field: quoted when it holds a comma or a quote.</summary>
        private static string CsvValue(string p_sValue)
        {
            // Example: He said "hi" becomes "He said ""hi""", and a,b becomes "a,b".
            return p_sValue.IndexOfAny(new[] { ',', '"' }) >= 0 ? "\"" + p_sValue.Replace("\"", "\"\"") + "\"" : p_sValue;
        }

        /// <summary>Records the route's outcome in the run and each of its meters, exported or an exception with its reason.</summary>
        private Result RecordRoute(int p_iExportRouteKey, string p_sFileName, DataRow[] p_arMeters, int p_iExceptions)
        {
            Result result = Result.Success;
            DataTable dtDetail;
            DBParameterCollection objParms = new DBParameterCollection();
            objParms.Add("@activity", m_iActivityKey);
            objParms.Add("@route", p_iExportRouteKey);
            objParms.Add("@file", p_sFileName);
            // Each route keeps its own status, so one route with exceptions does not mark the
            // other routes' details.
            objParms.Add("@status", (int)(p_iExceptions > NullDefault.IntDefault ? ReadingExportStatus.ProcessCompletedWithErrors : ReadingExportStatus.Completed));
            objParms.Add("@exported", p_arMeters.Length - p_iExceptions);
            objParms.Add("@exceptions", p_iExceptions);
            result += DataServices.ExecSQL("INSERT INTO metermanagement_water.readingexportroutedetail (readingexportactivitykey, "
                + "readingexportroutekey, filename, status, exportedmeters, exceptionmeters) VALUES (@activity, @route, @file, @status, "
                + "@exported, @exceptions) RETURNING readingexportroutedetailkey", objParms, out dtDetail);
            foreach (DataRow drMeter in p_arMeters)
            {
                // After the first failure, including a failed detail insert, no more meter rows
                // are written, and the detail key is not read from an empty result.
                if (result.IsSuccess)
                {
                    DataTable dtMeter;
                    DBParameterCollection objMeterParms = new DBParameterCollection();
                    objMeterParms.Add("@activity", m_iActivityKey);
                    objMeterParms.Add("@detail", DataValues.ReadInt(dtDetail.Rows[0], "readingexportroutedetailkey"));
                    objMeterParms.Add("@meter", DataValues.ReadInt(drMeter, "meterkey"));
                    objMeterParms.Add("@exported", DataValues.YesNo(drMeter["exceptiontype"] is DBNull));
                    // The last reading is stored as it is, and DBNull is kept as NULL.
                    objMeterParms.Add("@reading", drMeter["lastreading"]);
                    objMeterParms.Add("@type", drMeter["exceptiontype"]);
                    objMeterParms.Add("@reason", drMeter["exceptiondescription"]);
                    result += DataServices.ExecSQL("INSERT INTO metermanagement_water.readingexportmeterdetail (readingexportactivitykey, "
                        + "readingexportroutedetailkey, meterkey, isexported, meterreading, exceptiontype, exceptiondescription) "
                        + "VALUES (@activity, @detail, @meter, @exported, @reading, @type, @reason)", objMeterParms, out dtMeter);
                }
            }
            return result;
        }
        #endregion
    }
    #endregion
}
