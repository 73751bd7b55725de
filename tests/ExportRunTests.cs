// Runs of export schedules (issue 5), through the module's own code and the batch runner's one-shot
// method, on a route of the test's own whose meters are dated relative to today.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Xunit;

namespace Welririx.MeterManagement.Water.Tests
{
    /// <summary>
    /// Creates export schedules for a route that each test instance builds, makes them due, and
    /// runs the batch runner once. It then checks the recorded runs, the route and meter details,
    /// the written files, and the route's next reading date. xUnit makes a new instance for each
    /// test, so the constructor's route, meters and temp folder belong to one test. Dispose removes
    /// them, along with every schedule that CreateSchedule recorded in m_Schedules. A test calls
    /// CreateSchedule first, then RunNow, which reloads the schedule, marks it due, runs it, and
    /// polls until the expected run count has stop times.
    /// </summary>
    public class ExportRunTests : IDisposable
    {
        /// <summary>
        /// The route id is the time to the millisecond, such as "T143005123". Meter numbers start
        /// with it, so the per-meter check strips it to get the suffix.
        /// </summary>
        private readonly string m_sRouteId = "T" + DateTime.Now.ToString("HHmmssfff");
        /// <summary>
        /// A GUID folder under temp keeps each test's files apart, and Dispose deletes it
        /// recursively.
        /// </summary>
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "wrx-export-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Schedules are kept here so Dispose can delete them with their runs.
        /// </summary>
        private readonly List<ReadingExportSchedule> m_Schedules = new List<ReadingExportSchedule>();
        private readonly int m_iRouteKey;
        /// <summary>
        /// The next reading is 30 days ahead, which puts the export date 25 days ahead (five days
        /// earlier) in CreateSchedule.
        /// </summary>
        private readonly DateTime m_dtNextReading = DateTime.Today.AddDays(30);

        /// <summary>
        /// A route of its own in cycle C01 with one meter for each exception reason and two that are
        /// exported (TX-A on sequence 80, TX-B on sequence 10).
        /// </summary>
        public ExportRunTests()
        {
            // The folder must exist before any schedule writes into it; only the missing-folder
            // test points below it.
            Directory.CreateDirectory(m_sFolder);
            // RETURNING routekey lets Scalar give the new key. Interval 1 with unit 'M' matches
            // the "1 Month" row that CreateSchedule passes.
            m_iRouteKey = Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.route (routeid, description, readingcyclekey, "
                + "nextscheduleddatetime, timeinterval, timeintervalunit) VALUES (@id, 'Test route', 2, @next, 1, 'M') RETURNING routekey",
                "@id", m_sRouteId, "@next", m_dtNextReading));
            // Forty days back lies outside every 21-day exclusion window, so meters dated this way
            // are not excluded by date.
            DateTime dtOld = DateTime.Today.AddDays(-40);
            // The columns are: suffix, account key, sequence, last read, last reading, last
            // billed, and last service request. Each exception meter differs from TX-A and TX-B in
            // one value: billed 3 days ago, read 2 days ago, a service request 5 days ago, no
            // account, no reading, or a reading of 0.
            object[][] arMeters =
            {
                new object[] { "TX-B", 2, 10, dtOld, 120.5m, dtOld, null },
                new object[] { "TX-NOACCT", null, 20, dtOld, 100m, dtOld, null },
                new object[] { "TX-BILLED", 3, 30, dtOld, 100m, DateTime.Today.AddDays(-3), null },
                new object[] { "TX-READ", 4, 40, DateTime.Today.AddDays(-2), 100m, dtOld, null },
                new object[] { "TX-NEW", 5, 50, null, null, null, null },
                new object[] { "TX-ZERO", 6, 60, dtOld, 0m, dtOld, null },
                new object[] { "TX-SRVREQ", 7, 70, dtOld, 100m, dtOld, DateTime.Today.AddDays(-5) },
                new object[] { "TX-A", 8, 80, dtOld, 77m, dtOld, null }
            };
            foreach (object[] arMeter in arMeters)
            {
                // Each meter key is max + 1, or 2 on an empty table. The number is the route id
                // plus the suffix from index 2, such as "T143005123-B". Only TX-NEW gets a recent
                // install date, 10 days ago.
                Database.Query("INSERT INTO metermanagement_water.meter (meterkey, meternumber, routekey, accountkey, sequence, installdate, "
                    + "lastreaddate, lastreading, lastbilleddate, lastservicerequestdate) VALUES ((SELECT COALESCE(max(meterkey), 1) + 1 FROM "
                    + "metermanagement_water.meter), @number, @route, @account, @sequence, @install, @read, @reading, @billed, @request)",
                    "@number", m_sRouteId + arMeter[0].ToString().Substring(2), "@route", m_iRouteKey, "@account", arMeter[1], "@sequence", arMeter[2],
                    "@install", arMeter[0].ToString() == "TX-NEW" ? DateTime.Today.AddDays(-10) : new DateTime(2016, 4, 18),
                    "@read", arMeter[3], "@reading", arMeter[4], "@billed", arMeter[5], "@request", arMeter[6]);
            }
        }

        /// <summary>Deletes the schedules (with their runs and batch schedules), the meters, the route and the folder.</summary>
        public void Dispose()
        {
            // Each schedule is reloaded before DeleteSchedule, and Assert stops the cleanup if a
            // delete fails.
            foreach (ReadingExportSchedule objSchedule in m_Schedules)
            {
                objSchedule.LoadByKey();
                objSchedule.DeleteSchedule().Assert();
            }
            // Both deletes run in one SQL text, with the meters removed before the route they
            // point to.
            Database.Query("DELETE FROM metermanagement_water.meter WHERE routekey = @route;"
                + "DELETE FROM metermanagement_water.route WHERE routekey = @route", "@route", m_iRouteKey);
            Directory.Delete(m_sFolder, true);
        }

        /// <summary>Creates an export schedule of the route as the create schedule screen does, every exclusion on with 21 days.</summary>
        private ReadingExportSchedule CreateSchedule(string p_sFolder, string p_sTemplate, bool p_bOneFile)
        {
            // The settings mirror the screen: every exclusion is on with 21-day windows, and the
            // export falls 5 days before the next reading.
            ReadingExportSchedule objSchedule = new ReadingExportSchedule
            {
                CurrentUser = User.Current, ExportDirectoryPath = p_sFolder, ExportTemplateFile = p_sTemplate, SenderCode = "SND01",
                ReceiverCode = "RCV01", SortByColumns = "MeterNumber", IsConcatRoutesToOneFile = p_bOneFile, IsDeletePreviousFileVersion = true,
                IsExcludeBilled = true, ExcludeBilledBeforeDays = 21, IsExcludeServiceRequest = true, ExcludeServiceRequestBeforeDays = 21,
                ExcludeServiceRequestAfterDays = 21, IsExcludeLastReadMeters = true, ExcludeLastReadBeforeDays = 21, IsExcludeNewMeters = true,
                IsExcludeMetersWithZeroReading = true, IsExcludeMetersWithNoAccount = true, DaysBeforeNextReadingDay = 5
            };
            // The route table uses the grid's column names. Types follow the name: any "Date"
            // column is DateTime, the key and interval are int, "gcIs" columns are bool, and the
            // rest are string, so gcFrequency is a string.
            DataTable dtRoutes = new DataTable();
            foreach (string sColumn in new[] { "gcRouteKey", "gcRouteCycleCode", "gcRouteId", "gcRouteDescription", "gcNextReadingDate", "gcTimeInterval",
                "gcTimeIntervalUnit", "gcFrequency", "gcExportDate", "gcIsScheduled", "gcIsOutStanding" })
            {
                dtRoutes.Columns.Add(sColumn, sColumn.Contains("Date") ? typeof(DateTime) : sColumn == "gcRouteKey" || sColumn == "gcTimeInterval" ? typeof(int)
                    : sColumn.StartsWith("gcIs") ? typeof(bool) : typeof(string));
            }
            // The export date is the next reading minus 5, matching DaysBeforeNextReadingDay; the
            // route is neither scheduled nor outstanding.
            dtRoutes.Rows.Add(m_iRouteKey, "C01", m_sRouteId, "Test route", m_dtNextReading, 1, "Month", "1 Month", m_dtNextReading.AddDays(-5), false, false);
            string sRouteId = null;
            objSchedule.GenerateSchedule(dtRoutes, ref sRouteId).Assert();
            // The schedule is recorded before the next assertion, so Dispose still deletes it if
            // that check fails.
            m_Schedules.Add(objSchedule);
            Assert.Equal("Y", Database.Scalar("SELECT isscheduledforexport FROM metermanagement_water.route WHERE routekey = @route", "@route", m_iRouteKey));
            return objSchedule;
        }

        /// <summary>
        /// Makes the schedule due now as the infoviewer does (a rerun when p_bRerun) and runs the due
        /// schedules once; when the site's own runner took it first, waits for that run to stop.
        /// Gives the schedule's runs, oldest first.
        /// </summary>
        private static DataTable RunNow(ReadingExportSchedule p_objSchedule, bool p_bRerun)
        {
            // Reloading gives the current run count; expected runs are that count plus one, so a
            // third call expects 3.
            p_objSchedule.LoadByKey().Assert();
            int iRuns = p_objSchedule.ReadingExportActivities.Count + 1;
            // The rerun flag is saved on the schedule before it is queued.
            if (p_bRerun)
            {
                p_objSchedule.IsRerun = true;
                p_objSchedule.Update().Assert();
            }
            p_objSchedule.Schedule.Task.ScheduleToRun(DateTime.Now, p_objSchedule.ReadingExportScheduleKey, p_objSchedule.Schedule).Assert();
            p_objSchedule.ScheduleReRun().Assert();
            // RunDue makes one pass over due schedules. The site's own runner may have started the
            // run already, so the loop below waits on the database instead.
            BatchRunner.RunDue();
            DataTable dtRuns = null;
            // The first pass queries at once, and later passes wait 500 ms, for at most 60 passes
            // or about 30 seconds, until enough runs have a stop time.
            for (int iWait = 0; iWait < 60 && (dtRuns == null || dtRuns.Select("stopdatetime IS NOT NULL").Length < iRuns); iWait++)
            {
                Thread.Sleep(dtRuns == null ? 0 : 500);
                dtRuns = Database.Query("SELECT * FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = @key "
                    + "ORDER BY readingexportactivitykey", "@key", p_objSchedule.ReadingExportScheduleKey);
            }
            // Exactly the expected count must exist, so an extra run started by a second runner
            // would fail here.
            Assert.Equal(iRuns, dtRuns.Rows.Count);
            return dtRuns;
        }

        [Fact]
        public void ARunExportsTheMetersAndRecordsTheExceptionsWithTheirReasons()
        {
            // The CSV template writes one file per route.
            ReadingExportSchedule objSchedule = CreateSchedule(m_sFolder, "CSV", false);

            DataRow drRun = RunNow(objSchedule, false).Rows[0];

            // The run is Partial while its route detail shows completed with errors: 2 meters
            // exported and 6 recorded as exceptions, one for each of the 8 meters.
            Assert.Equal((int)ReadingExportStatus.Partial, drRun["status"]);
            Assert.Equal("N", drRun["rerunflag"]);
            Assert.Equal(1, drRun["runnumber"]);
            Assert.Equal(0, drRun["rerunnumber"]);
            Assert.False(drRun.IsNull("stopdatetime"));
            DataRow drRoute = Database.Query("SELECT * FROM metermanagement_water.readingexportroutedetail WHERE readingexportactivitykey = @key",
                "@key", drRun["readingexportactivitykey"]).Rows[0];
            Assert.Equal(2, drRoute["exportedmeters"]);
            Assert.Equal(6, drRoute["exceptionmeters"]);
            Assert.Equal((int)ReadingExportStatus.ProcessCompletedWithErrors, drRoute["status"]);

            Dictionary<string, string> objReasons = new Dictionary<string, string>();
            foreach (DataRow drMeter in Database.Query("SELECT m.meternumber, md.isexported, md.exceptiondescription FROM "
                + "metermanagement_water.readingexportmeterdetail md JOIN metermanagement_water.meter m ON m.meterkey = md.meterkey "
                + "WHERE md.readingexportactivitykey = @key", "@key", drRun["readingexportactivitykey"]).Rows)
            {
                // Results are keyed by the meter number without the route id, such as "-A". The
                // value joins the export flag and the reason, so an exported meter reads "Y ".
                objReasons[drMeter["meternumber"].ToString().Substring(m_sRouteId.Length)] = drMeter["isexported"] + " " + drMeter["exceptiondescription"];
            }
            Assert.Equal("Y ", objReasons["-A"]);
            Assert.Equal("Y ", objReasons["-B"]);
            Assert.Equal("N No account", objReasons["-NOACCT"]);
            Assert.Equal("N Billed within 21 days", objReasons["-BILLED"]);
            Assert.Equal("N Read within 21 days", objReasons["-READ"]);
            Assert.Equal("N New meter, not read since it was installed", objReasons["-NEW"]);
            Assert.Equal("N Zero reading", objReasons["-ZERO"]);
            Assert.Equal("N Service request within 21 days before or 21 days after the run", objReasons["-SRVREQ"]);

            string sFile = drRoute["filename"].ToString();
            // The file name carries the schedule key, run number 1, rerun number 0 and the route
            // id.
            Assert.Equal(Path.Combine(m_sFolder, "WMX_" + objSchedule.ReadingExportScheduleKey + "_1_0_" + m_sRouteId + ".csv"), sFile);
            string[] arLines = File.ReadAllLines(sFile);
            // Four lines make up the file: the header, the column names, and two meters. TX-A
            // (sequence 80) comes before TX-B (sequence 10) because the rows sort by MeterNumber,
            // and "-A" precedes "-B".
            Assert.Equal(4, arLines.Length);
            Assert.StartsWith("HDR,SND01,RCV01,", arLines[0]);
            Assert.Equal("RouteId,Sequence,MeterNumber,AccountNumber,CustomerName,Address,LastReadDate,LastReading", arLines[1]);
            // The address contains a comma, so it is written in quotes.
            Assert.StartsWith(m_sRouteId + ",80," + m_sRouteId + "-A,100088,Grace Kim,\"16 Oak Avenue, Welby\",", arLines[2]);
            Assert.StartsWith(m_sRouteId + ",10," + m_sRouteId + "-B,100022,", arLines[3]);

            DataRow drNext = Database.Query("SELECT nextscheduleddatetime, isscheduledforexport FROM metermanagement_water.route WHERE routekey = @route",
                "@route", m_iRouteKey).Rows[0];
            // The first run moves the next reading on by the route's interval, one month, and
            // clears the scheduled flag.
            Assert.Equal(m_dtNextReading.AddMonths(1), drNext["nextscheduleddatetime"]);
            Assert.Equal("N", drNext["isscheduledforexport"]);
        }

        [Fact]
        public void RerunsKeepTheRunNumberAndCountTheirRerunsInOneFixedWidthFile()
        {
            // The FIXED template with one file for all routes.
            ReadingExportSchedule objSchedule = CreateSchedule(m_sFolder, "FIXED", true);

            RunNow(objSchedule, false);
            RunNow(objSchedule, true);
            DataTable dtRuns = RunNow(objSchedule, true);

            // Reruns keep run number 1 and count up the rerun number: 0, 1, 2.
            Assert.Equal(new object[] { 1, 0, "N" }, new[] { dtRuns.Rows[0]["runnumber"], dtRuns.Rows[0]["rerunnumber"], dtRuns.Rows[0]["rerunflag"] });
            Assert.Equal(new object[] { 1, 1, "Y" }, new[] { dtRuns.Rows[1]["runnumber"], dtRuns.Rows[1]["rerunnumber"], dtRuns.Rows[1]["rerunflag"] });
            Assert.Equal(new object[] { 1, 2, "Y" }, new[] { dtRuns.Rows[2]["runnumber"], dtRuns.Rows[2]["rerunnumber"], dtRuns.Rows[2]["rerunflag"] });
            objSchedule.LoadByKey().Assert();
            Assert.Equal(1, objSchedule.RunNumber);
            Assert.Equal(2, objSchedule.RerunNumber);
            // The rerun flag is cleared again after a rerun.
            Assert.False(objSchedule.IsRerun);
            // The route moved on once, with the first run; the earlier versions of the file were deleted.
            Assert.Equal(m_dtNextReading.AddMonths(1), Database.Scalar("SELECT nextscheduleddatetime FROM metermanagement_water.route WHERE routekey = @route",
                "@route", m_iRouteKey));
            // A file holding all routes drops the route id from its name: WMX_<key>_1_2.txt.
            // Because earlier versions are deleted, it is the folder's only file.
            string sFile = Path.Combine(m_sFolder, "WMX_" + objSchedule.ReadingExportScheduleKey + "_1_2.txt");
            Assert.Equal(sFile, dtRuns.Rows[2]["filename"]);
            Assert.Equal(new[] { sFile }, Directory.GetFiles(m_sFolder));
            string[] arLines = File.ReadAllLines(sFile);
            // Three lines: the header and the two meters, with no column-name line.
            Assert.Equal(3, arLines.Length);
            // Fixed-width fields are padded: sender and receiver to 20, then route id to 10,
            // sequence to 6, and meter number and account to 20 each, for 178 characters a meter
            // line.
            Assert.StartsWith("HDR" + "SND01".PadRight(20) + "RCV01".PadRight(20), arLines[0]);
            Assert.StartsWith(m_sRouteId.PadRight(10) + "80".PadRight(6) + (m_sRouteId + "-A").PadRight(20) + "100088".PadRight(20), arLines[1]);
            Assert.Equal(178, arLines[1].Length);
        }

        [Fact]
        public void ARunIntoAMissingFolderFails()
        {
            // The target is a folder under the temp folder that is never created, given with a
            // trailing backslash.
            ReadingExportSchedule objSchedule = CreateSchedule(Path.Combine(m_sFolder, "missing") + "\\", "CSV", false);

            DataRow drRun = RunNow(objSchedule, false).Rows[0];

            // The failed run still gets run number 1 and a stop time. It has no route detail rows,
            // and the route's next reading date stays unchanged.
            Assert.Equal((int)ReadingExportStatus.Failed, drRun["status"]);
            Assert.Equal(1, drRun["runnumber"]);
            Assert.False(drRun.IsNull("stopdatetime"));
            Assert.Null(Database.Scalar("SELECT 1 FROM metermanagement_water.readingexportroutedetail WHERE readingexportactivitykey = @key",
                "@key", drRun["readingexportactivitykey"]));
            Assert.Equal(m_dtNextReading, Database.Scalar("SELECT nextscheduleddatetime FROM metermanagement_water.route WHERE routekey = @route",
                "@route", m_iRouteKey));
        }
    }
}
