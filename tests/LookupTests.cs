// Jobs 13 to 15: the Export Lookup over HTTP, on a reading cycle and routes of the test's own with
// export and import schedules stored in their tables.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Xunit;
using static Welririx.MeterManagement.Water.Tests.TestData;

namespace Welririx.MeterManagement.Water.Tests
{
    /// <summary>
    /// Tests the Export Lookup over HTTP. xUnit builds a new instance for each test, so every test
    /// gets its own cycle and routes from the constructor, and Dispose removes them and every
    /// schedule linked to them afterwards.
    /// </summary>
    public class LookupTests : IDisposable
    {
        #region Fields
        /// <summary>
        /// Lookup page URL; it takes no key, unlike the infoviewer URLs.
        /// </summary>
        private const string m_LOOKUP = "Applet.axd?moniker=Welririx.MeterManagement.Water.WaterMeterExportLookupApplet";
        /// <summary>
        /// Result grid for cycle export searches; row events are raised on it by name.
        /// </summary>
        private const string m_GRID = "gdReadingExportCycleExportTypeSearchResult";
        /// <summary>
        /// Result grid shown when the schedule type is SelfImport.
        /// </summary>
        private const string m_SELFIMPORTGRID = "gdReadingImportSelfImportTypeSearchResults";

        /// <summary>
        /// The cycle code is the time of day to the millisecond, so at 14:05:09.123 it is
        /// L140509123 and the routes become L140509123A and L140509123B. This keeps one test's rows
        /// apart from another's in searches.
        /// </summary>
        private readonly string m_sCycle = "L" + DateTime.Now.ToString("HHmmssfff");
        private readonly string m_sRouteA;
        private readonly string m_sRouteB;
        private readonly int m_iCycleKey;
        private readonly int m_iRouteA;
        private readonly int m_iRouteB;
        /// <summary>
        /// Keys of rows created by the helpers, kept so that Dispose can delete exactly these rows.
        /// </summary>
        private readonly List<int> m_ExportSchedules = new List<int>();
        private readonly List<int> m_ImportSchedules = new List<int>();
        private readonly List<int> m_BatchSchedules = new List<int>();
        /// <summary>
        /// A GUID makes the folder unique to the instance; only the test that needs it creates it.
        /// </summary>
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "wrx-lookup-" + Guid.NewGuid().ToString("N"));
        #endregion

        #region Setup
        /// <summary>A reading cycle of its own with two routes (A and B); the import setup allows self imports.</summary>
        public LookupTests()
        {
            m_sRouteA = m_sCycle + "A";
            m_sRouteB = m_sCycle + "B";
            // Keys returned by RETURNING are passed through Convert.ToInt32 rather than cast, so
            // the test does not depend on the exact type Scalar returns.
            m_iCycleKey = Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.readingcycle (code, description) VALUES (@code, 'Lookup test cycle') RETURNING readingcyclekey", "@code", m_sCycle));
            m_iRouteA = NewRoute(m_sRouteA);
            m_iRouteB = NewRoute(m_sRouteB);
            Database.Query("UPDATE metermanagement_water.readingimportsetup SET isrejectnonexportedroute = 'N'");
        }

        /// <summary>Deletes the test's import and export schedules (with their runs and batch schedules), routes and cycle.</summary>
        public void Dispose()
        {
            int[] arRoutes = { m_iRouteA, m_iRouteB };
            int[] arExport = m_ExportSchedules.Concat(Database.Query("SELECT DISTINCT readingexportschedulekey FROM metermanagement_water.readingexportroute WHERE routekey = ANY(@routes)",
                "@routes", arRoutes).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0]))).Distinct().ToArray();
            // Collects the batch schedules that the export schedules point to, keeping only keys
            // above 1, together with those BatchSchedule made directly.
            int[] arBatch = m_BatchSchedules.Concat(Database.Query("SELECT schedulekey FROM metermanagement_water.readingexportschedule WHERE readingexportschedulekey = ANY(@keys) AND schedulekey > 1",
                "@keys", arExport).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0]))).Distinct().ToArray();
            // Import schedules are matched either by their recorded keys or through their routes,
            // so schedules made outside ImportSchedule are removed too.
            Database.Query("DELETE FROM metermanagement_water.readingimportschedule WHERE readingimportschedulekey = ANY(@keys) "
                + "OR readingimportschedulekey IN (SELECT readingimportschedulekey FROM metermanagement_water.readingimportroute WHERE routekey = ANY(@routes))",
                "@keys", m_ImportSchedules.ToArray(), "@routes", arRoutes);
            // Children are deleted before parents: the meter details and route details carry the
            // activity key, and the activities and export routes carry the schedule key.
            Database.Query("DELETE FROM metermanagement_water.readingexportmeterdetail WHERE readingexportactivitykey IN (SELECT readingexportactivitykey "
                + "FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = ANY(@keys))", "@keys", arExport);
            Database.Query("DELETE FROM metermanagement_water.readingexportroutedetail WHERE readingexportactivitykey IN (SELECT readingexportactivitykey "
                + "FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = ANY(@keys))", "@keys", arExport);
            Database.Query("DELETE FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = ANY(@keys)", "@keys", arExport);
            Database.Query("DELETE FROM metermanagement_water.readingexportroute WHERE readingexportschedulekey = ANY(@keys)", "@keys", arExport);
            Database.Query("DELETE FROM metermanagement_water.readingexportschedule WHERE readingexportschedulekey = ANY(@keys)", "@keys", arExport);
            // Task keys are read before the batch schedules are deleted, because afterwards the
            // link from schedule to task is gone.
            int[] arTasks = Database.Query("SELECT DISTINCT taskkey FROM batchprocessing.schedule WHERE schedulekey = ANY(@keys)", "@keys", arBatch)
                .Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToArray();
            Database.Query("DELETE FROM batchprocessing.schedule WHERE schedulekey = ANY(@keys)", "@keys", arBatch);
            // Only tasks that no remaining batch schedule uses are deleted.
            Database.Query("DELETE FROM batchprocessing.task t WHERE t.taskkey = ANY(@tasks) AND NOT EXISTS (SELECT 1 FROM batchprocessing.schedule s WHERE s.taskkey = t.taskkey)",
                "@tasks", arTasks);
            Database.Query("DELETE FROM metermanagement_water.meter WHERE routekey = ANY(@routes)", "@routes", arRoutes);
            Database.Query("DELETE FROM metermanagement_water.route WHERE routekey = ANY(@routes)", "@routes", arRoutes);
            if (Directory.Exists(m_sFolder))
            {
                Directory.Delete(m_sFolder, true);
            }
            Database.Query("DELETE FROM metermanagement_water.readingcycle WHERE readingcyclekey = @key", "@key", m_iCycleKey);
        }

        private int NewRoute(string p_sRouteId)
        {
            // The route is set as next scheduled 200 days from today, with an interval of 1 and
            // unit 'M'.
            return Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.route (routeid, description, readingcyclekey, nextscheduleddatetime, timeinterval, timeintervalunit) "
                + "VALUES (@id, 'Lookup test route', @cycle, CURRENT_DATE + 200, 1, 'M') RETURNING routekey", "@id", p_sRouteId, "@cycle", m_iCycleKey));
        }

        /// <summary>A batch schedule that is due at the date and counts as run for it (the batch runner leaves it alone).</summary>
        private int BatchSchedule(DateTime p_dtStart, int p_iItemKey)
        {
            // Each call makes its own task, so Dispose can remove each task once its schedule is
            // gone.
            int iTask = Convert.ToInt32(Database.Scalar("INSERT INTO batchprocessing.task (taskname, tasktype, moniker) VALUES ('Lookup test', 'Lookup test', '') RETURNING taskkey"));
            // lastrundate is set equal to the start, and the new key is recorded for Dispose.
            int iSchedule = Convert.ToInt32(Database.Scalar("INSERT INTO batchprocessing.schedule (taskkey, serverkey, startingdate, itemkey, lastrundate) VALUES (@task, 2, @start, @item, @start) RETURNING schedulekey",
                "@task", iTask, "@start", p_dtStart, "@item", p_iItemKey));
            m_BatchSchedules.Add(iSchedule);
            return iSchedule;
        }

        /// <summary>
        /// An export schedule of the routes (overwritten or not, auto scheduling disabled or not, with a
        /// batch schedule at the date) and, with a status, one run whose route details name the file.
        /// </summary>
        private int ExportSchedule(int[] p_arRoutes, bool p_bOverwritten = false, bool p_bDisableAuto = false, DateTime? p_dtDate = null,
            ReadingExportStatus? p_eStatus = null, string p_sFile = null)
        {
            // The run number is 1 only when a status is given, since that is the only case in
            // which a run row is added below.
            int iKey = Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.readingexportschedule (exporttype, exporttemplatefile, disableautoscheduling, exportdate, runnumber) "
                + "VALUES (@type, 'CSV', @disable, @date, @runs) RETURNING readingexportschedulekey", "@type", (int)ExportType.Cycle, "@disable", p_bDisableAuto ? "Y" : "N",
                "@date", p_dtDate, "@runs", p_eStatus.HasValue ? 1 : 0));
            m_ExportSchedules.Add(iKey);
            // Only a dated schedule gets a batch schedule; the export date and the batch start are
            // the same value.
            if (p_dtDate.HasValue)
            {
                Database.Query("UPDATE metermanagement_water.readingexportschedule SET schedulekey = @batch WHERE readingexportschedulekey = @key",
                    "@batch", BatchSchedule(p_dtDate.Value, iKey), "@key", iKey);
            }
            // One export route per route, all with the same overwritten flag; their keys are kept
            // for the route details below.
            List<int> arExportRoutes = p_arRoutes.Select(r => Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.readingexportroute (readingexportschedulekey, routekey, havebeenoverwrittenflag) "
                + "VALUES (@key, @route, @overwritten) RETURNING readingexportroutekey", "@key", iKey, "@route", r, "@overwritten", p_bOverwritten ? "Y" : "N"))).ToList();
            if (p_eStatus.HasValue)
            {
                // One run, started and stopped now, with the given status.
                int iRun = Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.readingexportactivity (readingexportschedulekey, status, startdatetime, stopdatetime, runnumber) "
                    + "VALUES (@key, @status, now(), now(), 1) RETURNING readingexportactivitykey", "@key", iKey, "@status", (int)p_eStatus.Value));
                foreach (int iExportRoute in arExportRoutes)
                {
                    Database.Query("INSERT INTO metermanagement_water.readingexportroutedetail (readingexportactivitykey, readingexportroutekey, filename, status, exportedmeters) "
                        + "VALUES (@run, @route, @file, @status, 4)", "@run", iRun, "@route", iExportRoute, "@file", p_sFile, "@status", (int)p_eStatus.Value);
                }
            }
            return iKey;
        }

        /// <summary>An import schedule (self import or the export schedule's import) of the routes, with one run of the status whose route details name the file.</summary>
        private int ImportSchedule(bool p_bSelfImport, int p_iExportSchedule, int[] p_arRoutes, ImportMeterStatus p_eStatus, string p_sFile)
        {
            // Self import schedules are given 0 as their export schedule in these tests.
            int iKey = Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.readingimportschedule (readingexportschedulekey, importrunnumber, isselfimport) "
                + "VALUES (@export, 1, @self) RETURNING readingimportschedulekey", "@export", p_iExportSchedule, "@self", p_bSelfImport ? "Y" : "N"));
            m_ImportSchedules.Add(iKey);
            // One run with the given status; each route then gets an import route and a detail
            // that points at both the run and that route.
            int iRun = Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.readingimportactivity (readingimportschedulekey, status, startdatetime) "
                + "VALUES (@key, @status, now()) RETURNING readingimportactivitykey", "@key", iKey, "@status", (int)p_eStatus));
            foreach (int iRoute in p_arRoutes)
            {
                int iImportRoute = Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.readingimportroute (readingimportschedulekey, routekey) VALUES (@key, @route) RETURNING readingimportroutekey",
                    "@key", iKey, "@route", iRoute));
                Database.Query("INSERT INTO metermanagement_water.readingimportroutedetail (readingimportactivitykey, readingimportroutekey, importfilename, status) VALUES (@run, @route, @file, @status)",
                    "@run", iRun, "@route", iImportRoute, "@file", p_sFile, "@status", (int)p_eStatus);
            }
            return iKey;
        }
        #endregion

        #region Helpers
        private static SiteClient OpenLookup()
        {
            SiteClient objSite = new SiteClient();
            objSite.Get(m_LOOKUP);
            return objSite;
        }

        /// <summary>Searches with the criteria given as name, value pairs (the others as the page shows them).</summary>
        private static void Search(SiteClient p_objSite, params string[] p_arValues)
        {
            p_objSite.Raise("btnSearch", "OnClickReadingExportScheduleSearch", "", Values(p_arValues));
            Assert.DoesNotContain("wrxError", p_objSite.Html);
        }

        /// <summary>The keys of the rows that the result grid shows.</summary>
        private static List<int> Rows(SiteClient p_objSite)
        {
            // Reads data-key from each result row whose class starts with wrx-row, keeping page
            // order. The Equal asserts therefore check order as well as membership. For example,
            // <tr class="wrx-row x" data-key="42" gives 42.
            return Regex.Matches(p_objSite.Html, "<tr class=\"wrx-row[^\"]*\" data-key=\"(\\d+)\"").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
        }

        /// <summary>Whether the button carries the disabled attribute.</summary>
        private static bool ButtonDisabled(SiteClient p_objSite, string p_sButton)
        {
            // Fails the test if no button with that name is found, instead of reporting it as
            // enabled.
            Match objButton = Regex.Match(p_objSite.Html, "<button[^>]*name=\"" + p_sButton + "\"[^>]*>");
            Assert.True(objButton.Success, p_sButton + " is not on the page");
            return objButton.Value.Contains("disabled=\"disabled\"");
        }

        private static string Shown(SiteClient p_objSite, string p_sId)
        {
            // Returns the text of the element with that id up to its first '<', or an empty string
            // when no such element exists, because a failed match's group value is empty.
            return Regex.Match(p_objSite.Html, "id=\"" + p_sId + "\">([^<]*)<").Groups[1].Value;
        }
        #endregion

        #region Job 13: search
        [Fact]
        public void SearchByCycleRouteOverwrittenAndDisabledAutoShowsSchedulesWithRouteSubRows()
        {
            int iBoth = ExportSchedule(new[] { m_iRouteA, m_iRouteB }, p_eStatus: ReadingExportStatus.Completed, p_sFile: "both.csv");
            int iOverwritten = ExportSchedule(new[] { m_iRouteB }, p_bOverwritten: true, p_bDisableAuto: true);
            SiteClient objSite = OpenLookup();

            // With nothing else set, the cycle search returns both schedules in key order. The
            // completed run adds its route sub-rows and a last export status of Success.
            Search(objSite, "ebCycle", m_sCycle);
            Assert.Equal(new[] { iBoth, iOverwritten }, Rows(objSite));
            Assert.Contains("Route ID: " + m_sRouteA, objSite.Html);
            Assert.Contains("Route ID: " + m_sRouteB, objSite.Html);
            Assert.Contains("Status Of Last Export: Success", objSite.Html);

            // The cycle is cleared, so route B alone finds both schedules, since each has B. The
            // next search keeps the cycle empty and finds only the schedule with route A.
            Search(objSite, "ebCycle", "", "ebRouteID", m_sRouteB);
            Assert.Equal(new[] { iBoth, iOverwritten }, Rows(objSite));
            Search(objSite, "ebRouteID", m_sRouteA);
            Assert.Equal(new[] { iBoth }, Rows(objSite));

            // Excluding overwritten routes drops the schedule whose route carries the overwritten
            // flag.
            Search(objSite, "ebRouteID", "", "ebCycle", m_sCycle, "chkExOverwrittenRoutes", "on");
            Assert.Equal(new[] { iBoth }, Rows(objSite));

            // With only disabled auto scheduling ticked, the result is the schedule created with
            // that flag.
            Search(objSite, "chkExOverwrittenRoutes", null, "chkDisableAuto", "on");
            Assert.Equal(new[] { iOverwritten }, Rows(objSite));
        }

        [Fact]
        public void AScheduleMadeOnTheCreateScheduleScreenIsFoundByTheStatusOfItsRun()
        {
            Directory.CreateDirectory(m_sFolder);
            StoredSetup(false, m_sFolder);
            // The meter key is the largest key plus 1, with COALESCE giving 2 on an empty table;
            // for example, a largest key of 500 gives 501.
            Database.Query("INSERT INTO metermanagement_water.meter (meterkey, meternumber, routekey, accountkey, sequence, installdate, lastreaddate, lastreading, lastbilleddate) "
                + "VALUES ((SELECT COALESCE(max(meterkey), 1) + 1 FROM metermanagement_water.meter), @number, @route, 2, 10, DATE '2016-04-18', CURRENT_DATE - 40, 77, CURRENT_DATE - 40)",
                "@number", m_sRouteA + "-1", "@route", m_iRouteA);
            SiteClient objSite = new SiteClient();
            // The schedule is built on the create schedule screen. Its key is then found through
            // route A, which no other schedule of this instance uses.
            objSite.Get(m_CREATESCHEDULE);
            objSite.Raise("tpCycleMeterExport", "__Tab", "tabRoutes");
            objSite.Raise("grdRoute", "OnAddReadingExportRoute");
            objSite.Raise("btnSelect", "OnSelect", "", Values("gridRoute$sel", m_iRouteA.ToString()));
            objSite.Raise("nbSave", "__Save");
            int iSchedule = Convert.ToInt32(Database.Scalar("SELECT readingexportschedulekey FROM metermanagement_water.readingexportroute WHERE routekey = @route", "@route", m_iRouteA));

            ReadingExportSchedule objSchedule = new ReadingExportSchedule { CurrentUser = User.Current, ReadingExportScheduleKey = iSchedule };
            objSchedule.LoadByKey().Assert();
            // Schedules the task for now and runs what is due. The loop then polls every 500 ms,
            // up to 60 times or 30 seconds, and stops as soon as the run has a stop time.
            objSchedule.Schedule.Task.ScheduleToRun(DateTime.Now, iSchedule, objSchedule.Schedule).Assert();
            BatchRunner.RunDue();
            for (int iWait = 0; iWait < 60 && Database.Scalar("SELECT stopdatetime FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = @key", "@key", iSchedule) == null; iWait++)
            {
                Thread.Sleep(500);
            }

            objSite = OpenLookup();
            Search(objSite, "ebCycle", m_sCycle, "ddbStatus", "Success");
            Assert.Equal(new[] { iSchedule }, Rows(objSite));
            Assert.Contains("Route ID: " + m_sRouteA, objSite.Html);
            Search(objSite, "ddbStatus", "Failure");
            Assert.Empty(Rows(objSite));
            // With the status cleared, selecting the row enables the import button, because this
            // run produced a file.
            Search(objSite, "ddbStatus", "");
            objSite.Raise(m_GRID, "OnSelectCycleExportCreateCycleImportSchedule", "select:" + iSchedule);
            Assert.False(ButtonDisabled(objSite, "btnImportExportedRoutes"));
        }

        [Fact]
        public void StatusFindsTheSchedulesWhoseLatestRunHadIt()
        {
            int iCompleted = ExportSchedule(new[] { m_iRouteA }, p_eStatus: ReadingExportStatus.Completed, p_sFile: "a.csv");
            int iFailed = ExportSchedule(new[] { m_iRouteB }, p_eStatus: ReadingExportStatus.Failed);
            int iNotRun = ExportSchedule(new[] { m_iRouteA });
            SiteClient objSite = OpenLookup();

            // Status matches the latest run of each schedule: one schedule for Success, one for
            // Failure and none for Partial. The schedule that never ran appears only when the
            // status is blank.
            Search(objSite, "ebCycle", m_sCycle, "ddbStatus", "Success");
            Assert.Equal(new[] { iCompleted }, Rows(objSite));

            Search(objSite, "ddbStatus", "Failure");
            Assert.Equal(new[] { iFailed }, Rows(objSite));

            Search(objSite, "ddbStatus", "Partial");
            Assert.Empty(Rows(objSite));

            Search(objSite, "ddbStatus", "");
            Assert.Equal(new[] { iCompleted, iFailed, iNotRun }, Rows(objSite));
        }

        [Fact]
        public void SelfImportSearchFindsTheSelfImportSchedules()
        {
            int iExport = ExportSchedule(new[] { m_iRouteA }, p_eStatus: ReadingExportStatus.Completed, p_sFile: "a.csv");
            int iSelfSuccess = ImportSchedule(true, 0, new[] { m_iRouteA }, ImportMeterStatus.Success, "self-a.txt");
            int iSelfFailure = ImportSchedule(true, 0, new[] { m_iRouteB }, ImportMeterStatus.Failure, "self-b.txt");
            int iCycleImport = ImportSchedule(false, iExport, new[] { m_iRouteA }, ImportMeterStatus.Success, "a.csv");
            SiteClient objSite = OpenLookup();

            // The SelfImport type switches to the self import grid, which lists only self import
            // schedules, so the cycle import made from iExport is left out.
            Search(objSite, "ddScheduleType", "SelfImport", "ebCycle", m_sCycle);
            Assert.Contains(m_SELFIMPORTGRID, objSite.Html);
            Assert.Equal(new[] { iSelfSuccess, iSelfFailure }, Rows(objSite));
            Assert.DoesNotContain(iCycleImport, Rows(objSite));
            Assert.Contains("Import File Name: self-a.txt", objSite.Html);
            Assert.Contains("RouteID: " + m_sRouteB, objSite.Html);

            Search(objSite, "ddbStatus", "Success");
            Assert.Equal(new[] { iSelfSuccess }, Rows(objSite));

            // Clearing status and cycle and searching by route B finds the failed self import on B
            // but not the successful one on A.
            Search(objSite, "ddbStatus", "", "ebCycle", "", "ebRouteID", m_sRouteB);
            Assert.Contains(iSelfFailure, Rows(objSite));
            Assert.DoesNotContain(iSelfSuccess, Rows(objSite));
        }

        [Fact]
        public void ClearResetsTheCriteria()
        {
            SiteClient objSite = OpenLookup();
            // Days ahead mode is selected first, so the clear has a non-default mode to reset back
            // to Equals.
            objSite.Raise("rdoDaysAhead", "OnSelectDaysAhead", "", Values("grpScheduleDate", "rdoDaysAhead"));
            objSite.Raise("btnClear", "OnClickReadingExportScheduleClear", "", Values("ebCycle", m_sCycle, "ebRouteID", m_sRouteA, "ddbStatus", "Failure",
                "chkExOverwrittenRoutes", "on", "chkDisableAuto", "on", "ebScheduleDateDaysAhead", "5"));

            Assert.Equal("", objSite.Field("ebCycle"));
            Assert.Equal("", objSite.Field("ebRouteID"));
            Assert.Equal("", objSite.Field("ddbStatus"));
            // Unticked checkboxes are not posted, so their field reads as null instead of an empty
            // string.
            Assert.Null(objSite.Field("chkExOverwrittenRoutes"));
            Assert.Null(objSite.Field("chkDisableAuto"));
            Assert.Equal("", objSite.Field("ebScheduleDateDaysAhead"));
            Assert.Equal("rdoEquals", objSite.Field("grpScheduleDate"));
        }
        #endregion

        #region Job 14: date modes and route picker
        [Fact]
        public void DateModesSwitchTheirBoxesAndFilterByScheduleDate()
        {
            // Dates 100 and 130 days ahead. The second schedule is set at 09:00, so an Equals
            // search on the date alone must still match it.
            DateTime dtFirst = DateTime.Today.AddDays(100), dtSecond = DateTime.Today.AddDays(130);
            int iFirst = ExportSchedule(new[] { m_iRouteA }, p_dtDate: dtFirst);
            int iSecond = ExportSchedule(new[] { m_iRouteB }, p_dtDate: dtSecond.AddHours(9));
            int iNoDate = ExportSchedule(new[] { m_iRouteA }, p_bDisableAuto: true);
            SiteClient objSite = OpenLookup();
            // Equals is the default mode, so only its box is enabled when the page opens.
            Assert.False(objSite.Disabled("ebScheduleDateEquals"));
            Assert.True(objSite.Disabled("ebScheduleDateDaysAhead"));
            Assert.True(objSite.Disabled("ebScheduleDateFrom"));

            Search(objSite, "ebCycle", m_sCycle, "ebScheduleDateEquals", dtSecond.ToString("MM/dd/yyyy"));
            Assert.Equal(new[] { iSecond }, Rows(objSite));

            // Switching to days ahead enables its box with 0 and empties and disables the Equals
            // box.
            objSite.Raise("rdoDaysAhead", "OnSelectDaysAhead", "", Values("grpScheduleDate", "rdoDaysAhead"));
            Assert.False(objSite.Disabled("ebScheduleDateDaysAhead"));
            Assert.Equal("0", objSite.Field("ebScheduleDateDaysAhead"));
            Assert.True(objSite.Disabled("ebScheduleDateEquals"));
            Assert.Equal("", objSite.Field("ebScheduleDateEquals"));
            // Days ahead keeps dates at or after today plus N: 120 keeps only day 130, while 90
            // keeps days 100 and 130.
            Search(objSite, "ebScheduleDateDaysAhead", "120");
            Assert.Equal(new[] { iSecond }, Rows(objSite));
            Search(objSite, "ebScheduleDateDaysAhead", "90");
            Assert.Equal(new[] { iFirst, iSecond }, Rows(objSite));

            objSite.Raise("rdoScheduleDateBetween", "OnSelectScheduleDateBetween", "", Values("grpScheduleDate", "rdoScheduleDateBetween"));
            Assert.False(objSite.Disabled("ebScheduleDateFrom"));
            Assert.False(objSite.Disabled("ebScheduleDateTo"));
            Assert.True(objSite.Disabled("ebScheduleDateDaysAhead"));
            // Day 99 to day 101 brings back only the first schedule; a From of day 101 with an
            // empty To leaves the range open and brings back only the second.
            Search(objSite, "ebScheduleDateFrom", dtFirst.AddDays(-1).ToString("MM/dd/yyyy"), "ebScheduleDateTo", dtFirst.AddDays(1).ToString("MM/dd/yyyy"));
            Assert.Equal(new[] { iFirst }, Rows(objSite));
            Search(objSite, "ebScheduleDateFrom", dtFirst.AddDays(1).ToString("MM/dd/yyyy"), "ebScheduleDateTo", "");
            Assert.Equal(new[] { iSecond }, Rows(objSite));

            objSite.Raise("rdoEquals", "OnSelectScheduleDateEqual", "", Values("grpScheduleDate", "rdoEquals"));
            Assert.True(objSite.Disabled("ebScheduleDateFrom"));
            Assert.Equal("", objSite.Field("ebScheduleDateFrom"));
            // An empty Equals date applies no date filter, so the schedule with no date is listed
            // as well.
            Search(objSite, "ebScheduleDateEquals", "");
            Assert.Equal(new[] { iFirst, iSecond, iNoDate }, Rows(objSite));
        }

        [Fact]
        public void RoutePickerFillsTheRouteBox()
        {
            SiteClient objSite = OpenLookup();
            // The picker opens on the cycle typed in the box, listing only that cycle's routes and
            // not others such as R0101.
            objSite.Raise("ebRouteID", "OnClickPopupRoutes", "", Values("ebCycle", m_sCycle));
            Assert.Equal(m_sCycle, objSite.Field("ebCycle"));
            Assert.Contains(">" + m_sRouteA + "<", objSite.Html);
            Assert.Contains(">" + m_sRouteB + "<", objSite.Html);
            Assert.DoesNotContain(">R0101<", objSite.Html);

            // Selecting route B returns to the lookup with its id in the route box.
            objSite.Raise("btnSelect", "OnSelect", "", Values("gdBillingRoutes$sel", m_iRouteB.ToString()));
            Assert.Contains("Lookup Meter Reading Import/Export Schedules", objSite.Html);
            Assert.Equal(m_sRouteB, objSite.Field("ebRouteID"));
        }
        #endregion

        #region Job 15: from a result
        [Fact]
        public void ARowOpensTheExportInfoviewer()
        {
            StoredSetup(false);
            int iSchedule = ExportSchedule(new[] { m_iRouteA }, p_eStatus: ReadingExportStatus.Completed, p_sFile: "a.csv");
            SiteClient objSite = OpenLookup();
            Search(objSite, "ebCycle", m_sCycle);

            // The row event moves the client to the infoviewer page, which the test checks by URL
            // rather than by content.
            objSite.Raise(m_GRID, "OnClickOpenWaterMeterExportInfoviewer", iSchedule.ToString());
            Assert.Contains("WaterMeterExportInfoviewer.aspx?appletId=", objSite.Url);
        }

        [Fact]
        public void ImportButtonsFollowTheSelectedRowAndOpenTheImportScreensWithItsKeys()
        {
            int iWithFile = ExportSchedule(new[] { m_iRouteA }, p_eStatus: ReadingExportStatus.Completed, p_sFile: "a.csv");
            int iWithoutFile = ExportSchedule(new[] { m_iRouteB }, p_eStatus: ReadingExportStatus.Failed);
            int iImported = ExportSchedule(new[] { m_iRouteB }, p_eStatus: ReadingExportStatus.Completed, p_sFile: "b.csv");
            int iImport = ImportSchedule(false, iImported, new[] { m_iRouteB }, ImportMeterStatus.Success, "b.csv");
            SiteClient objSite = OpenLookup();
            // Before any row is selected the import button is disabled; after that it follows the
            // selected row.
            Assert.True(ButtonDisabled(objSite, "btnImportExportedRoutes"));
            Search(objSite, "ebCycle", m_sCycle);

            objSite.Raise(m_GRID, "OnSelectCycleExportCreateCycleImportSchedule", "select:" + iWithFile);
            Assert.False(ButtonDisabled(objSite, "btnImportExportedRoutes"));
            objSite.Raise(m_GRID, "OnSelectCycleExportCreateCycleImportSchedule", "select:" + iWithoutFile);
            Assert.True(ButtonDisabled(objSite, "btnImportExportedRoutes"));
            objSite.Raise(m_GRID, "OnSelectCycleExportCreateCycleImportSchedule", "select:" + iWithFile);

            // For a schedule with an exported file and no import yet, the popup shows the export
            // key, 0 as the import key and CycleImport.
            objSite.Raise("btnImportExportedRoutes", "OnClickPopupCreateImportSchedule");
            Assert.Contains("Create Meter Reading Import Schedule", objSite.Html);
            Assert.Equal(iWithFile.ToString(), Shown(objSite, "wrxExportScheduleKey"));
            Assert.Equal("0", Shown(objSite, "wrxImportScheduleKey"));
            Assert.Equal("CycleImport", Shown(objSite, "wrxImportType"));
            objSite.Raise("", "OnCloseImportSchedule");
            Assert.Contains("Lookup Meter Reading Import/Export Schedules", objSite.Html);

            objSite.Raise(m_GRID, "OnSelectCycleExportCreateCycleImportSchedule", "select:" + iImported);
            Assert.True(ButtonDisabled(objSite, "btnImportExportedRoutes"));
            // The event is raised even though the button is disabled, and the popup opens on the
            // import that already exists for this schedule.
            objSite.Raise("btnImportExportedRoutes", "OnClickPopupCreateImportSchedule");
            Assert.Equal(iImported.ToString(), Shown(objSite, "wrxExportScheduleKey"));
            Assert.Equal(iImport.ToString(), Shown(objSite, "wrxImportScheduleKey"));
            objSite.Raise("", "OnCloseImportSchedule");

            objSite.Raise(m_GRID, "OnSelectCycleExportCreateCycleImportSchedule", "select:" + iImported);
            objSite.Raise(m_GRID, "OnClickOpenWaterMeterImportInfoviewer", iImport.ToString());
            Assert.Contains("Meter Reading Import Infoviewer", objSite.Html);
            Assert.Equal(iImport.ToString(), Shown(objSite, "wrxImportScheduleKey"));
            Assert.Equal("CycleImport", Shown(objSite, "wrxImportType"));
            objSite.Raise("", "OnCloseImportInfoviewer");

            // The self import popup is expected to show 1 for both keys and the type
            // SelfScheduled.
            objSite.Raise("btnSelfImport", "OnClickCreateSelfImport");
            Assert.Equal("1", Shown(objSite, "wrxExportScheduleKey"));
            Assert.Equal("1", Shown(objSite, "wrxImportScheduleKey"));
            Assert.Equal("SelfScheduled", Shown(objSite, "wrxImportType"));
        }

        [Fact]
        public void SelfImportIsNotOfferedWhenTheImportSetupRejectsRoutesThatWereNotExported()
        {
            // The finally block puts back the 'N' that the constructor set, so a failed assert
            // does not leave self import hidden for later tests.
            Database.Query("UPDATE metermanagement_water.readingimportsetup SET isrejectnonexportedroute = 'Y'");
            try
            {
                SiteClient objSite = OpenLookup();
                Assert.DoesNotContain("btnSelfImport", objSite.Html);
                Assert.Contains("btnImportExportedRoutes", objSite.Html);
            }
            finally
            {
                Database.Query("UPDATE metermanagement_water.readingimportsetup SET isrejectnonexportedroute = 'N'");
            }
        }
        #endregion
    }
}
