// Jobs 11 and 12: the Export Infoviewer after a run (status summary, routes, Rerun History, Reschedule, Rerun) and its meter details, over HTTP.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using Xunit;
using static Welririx.MeterManagement.Water.Tests.TestData;

namespace Welririx.MeterManagement.Water.Tests
{
    /// <summary>
    /// Each test runs a schedule through the site's runner, then drives the Export Infoviewer over
    /// HTTP and checks both the returned HTML and the database rows left behind.
    /// </summary>
    public class InfoviewerRunTests
    {
        /// <summary>
        /// Callers append the reading export schedule key to this URL to open the infoviewer on
        /// that schedule.
        /// </summary>
        private const string m_INFOVIEWER = "Applet.axd?moniker=Welririx.MeterManagement.Water.WaterMeterExportInfoviewerApplet&key=";
        /// <summary>
        /// Validation text the page shows when Rerun or Reschedule is given a time before now; both
        /// buttons are checked against it.
        /// </summary>
        private const string m_PAST = "The schedule date and time must not be in the past.";

        /// <summary>A schedule of R0101 (two exception meters) and R0201, run by the site's runner; the infoviewer opened on it.</summary>
        private static SiteClient RunSchedule(out int p_iSchedule)
        {
            p_iSchedule = CreateSchedule(true, Path.GetTempPath(), "R0101", "R0201");
            // The schedule is run before the page is fetched, so the infoviewer opens on a
            // finished first run rather than a pending one.
            RunNow(p_iSchedule, 1);
            SiteClient objSite = new SiteClient();
            objSite.Get(m_INFOVIEWER + p_iSchedule);
            return objSite;
        }

        /// <summary>The date box text for now plus the seconds.</summary>
        private static string At(int p_iSeconds)
        {
            // The text has the date box's format with whole seconds: At(2) is two seconds ahead,
            // At(-60) one minute in the past and At(3600) one hour ahead. Because the format drops
            // fractions of a second, the text can be compared exactly with the stored start after
            // a round trip.
            return DateTime.Now.AddSeconds(p_iSeconds).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Follows the export schedule to its batch schedule and returns that start; the cast
        /// expects a non-null date.
        /// </summary>
        private static DateTime StartingDate(int p_iSchedule)
        {
            return (DateTime)Database.Scalar("SELECT s.startingdate FROM batchprocessing.schedule s JOIN metermanagement_water.readingexportschedule e "
                + "ON e.schedulekey = s.schedulekey WHERE e.readingexportschedulekey = @key", "@key", p_iSchedule);
        }

        /// <summary>
        /// Finds the route detail row for one route id within one run; the routes grid selects rows
        /// by this key, not by route id.
        /// </summary>
        private static int RouteDetailKey(DataRow p_drRun, string p_sRouteId)
        {
            return (int)Database.Scalar("SELECT d.readingexportroutedetailkey FROM metermanagement_water.readingexportroutedetail d JOIN metermanagement_water.readingexportroute er "
                + "ON er.readingexportroutekey = d.readingexportroutekey JOIN metermanagement_water.route r ON r.routekey = er.routekey WHERE d.readingexportactivitykey = @run AND r.routeid = @id", "@run", p_drRun["readingexportactivitykey"], "@id", p_sRouteId);
        }

        [Fact]
        public void AfterARerunTheLatestRunItsRoutesAndTheEarlierRunInRerunHistoryShow()
        {
            int iSchedule;
            SiteClient objSite = RunSchedule(out iSchedule);
            // The rerun is set two seconds ahead so that the runner picks it up almost at once;
            // WaitForRuns then returns the second run's row.
            objSite.Raise("btnRerun", "OnRerunClick", "", Values("ebScheduleDateTime", At(2)));
            DataRow drRerun = WaitForRuns(iSchedule, 2);
            Assert.Equal(1, drRerun["rerunnumber"]);

            // The page is fetched again because the copy already open still shows the first run.
            objSite.Get(m_INFOVIEWER + iSchedule);
            Assert.Contains("Processed on:", objSite.Html);
            Assert.Contains("<b>Rerun:</b>&nbsp;1", objSite.Html);
            // The count of 2 comes from the two exception meters on R0101 in the schedule built by
            // RunSchedule.
            Assert.Contains("<b>Exception Meters:</b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;2", objSite.Html);
            Assert.Contains("WMX_" + iSchedule + "_1_1_R0201.csv", objSite.Html);
            objSite.Raise("tpRerunRoutes", "__Tab", "tbpReRunHistory");
            // The test treats the smallest activity key of the schedule as the first run, the one
            // now listed under Rerun History.
            int iFirst = (int)Database.Scalar("SELECT min(readingexportactivitykey) FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = @key", "@key", iSchedule);
            objSite.Raise("gdScheduledExportHistory", "onActivitySelectShowReadingExportRouteDetails", "select:" + iFirst);

            // The first run's files carry 0 in the segment after "_1_" and the rerun's carry 1.
            // Selecting the first run must show its own file, not the rerun's.
            Assert.Contains("WMX_" + iSchedule + "_1_0_R0101.csv", objSite.Html);
            Assert.DoesNotContain("WMX_" + iSchedule + "_1_1_R0101.csv", objSite.Html);
        }

        [Fact]
        public void MeterDetailsOfARunAndOfARouteDetailOpenAccountsAndMoveToTheNextRecord()
        {
            int iSchedule;
            SiteClient objSite = RunSchedule(out iSchedule);
            // drFirst is the first run and drLatest a second run. The page reloaded on the next
            // line therefore shows drLatest in its routes tab.
            DataRow drFirst = WaitForRuns(iSchedule, 1), drLatest = RunNow(iSchedule, 2);
            objSite.Get(m_INFOVIEWER + iSchedule);
            objSite.Raise("tpRerunRoutes", "__Tab", "tbpReRunHistory");
            // The exception meters button reads the chosen run from the history grid's selection
            // field, posted with the click.
            objSite.Raise("btnActivityExceptionMeters", "OnClickShowActivityBasedExceptionMetersDetail", "", Values("gdScheduledExportHistory$sel", drFirst["readingexportactivitykey"].ToString()));
            Assert.Contains("No account", objSite.Html);
            // Takes the account of the first run's meter that was not exported; this is the row
            // the grid opens with OnAccountPop.
            string sAccount = (string)Database.Scalar("SELECT a.accountnumber FROM metermanagement_water.readingexportmeterdetail d JOIN metermanagement_water.meter m ON m.meterkey = d.meterkey "
                + "JOIN billing.account a ON a.accountkey = m.accountkey WHERE d.readingexportactivitykey = @run AND d.isexported = 'N'", "@run", drFirst["readingexportactivitykey"]);
            objSite.Raise("gdExceptionMeters", "OnAccountPop", sAccount);
            Assert.Contains("<dd id=\"wrxAccountNumber\">" + sAccount + "</dd>", objSite.Html);
            // Closes the account popup and then the exception meter view, which brings the
            // infoviewer back before the tab switch.
            objSite.Raise("btnClose", "__Close");
            objSite.Raise("nbClose", "__Close");
            objSite.Raise("tpRerunRoutes", "__Tab", "tbpRerunRoutes");

            // Opens the exported meters of R0101 in the latest run. Next and Previous then step to
            // R0201 and back, so the asserts on either side check which route is shown.
            objSite.Raise("btnExportedMeters", "OnClickShowLatestActivityRouteBasedExportedMetersDetail", "", Values("grdRoutes$sel", RouteDetailKey(drLatest, "R0101").ToString()));
            Assert.Contains(">R0101<", objSite.Html);
            Assert.DoesNotContain(">R0201<", objSite.Html);
            objSite.Raise("", "__InfoNext");
            Assert.Contains(">R0201<", objSite.Html);
            objSite.Raise("", "__InfoPrevious");
            Assert.Contains(">R0101<", objSite.Html);
        }

        [Fact]
        public void RescheduleAndRerunRefuseAPastTimeAndMoveTheRunToAFutureOne()
        {
            int iSchedule;
            SiteClient objSite = RunSchedule(out iSchedule);
            objSite.Raise("tpCycleMeterExport", "__Tab", "tabRoutes");
            // A time one minute in the past is refused. The asserts that follow check that the
            // page still shows the finished state: rerun 0 and the Schedule ReRun label.
            objSite.Raise("btnRerun", "OnRerunClick", "", Values("ebScheduleDateTime", At(-60)));
            Assert.Contains(m_PAST, objSite.Html);
            Assert.Contains("<b>Rerun:</b>&nbsp;0</span>", objSite.Html);
            Assert.Contains(">Schedule ReRun</label>", objSite.Html);
            Assert.Contains(">Rerun History<", objSite.Html);
            string sLater = At(3600);
            // One hour ahead is accepted, and the batch schedule start must equal the posted text
            // to the second.
            objSite.Raise("btnRerun", "OnRerunClick", "", Values("ebScheduleDateTime", sLater));
            Assert.Equal(sLater, StartingDate(iSchedule).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));

            // After the reload the run is pending, so Reschedule is the button raised, as the
            // status summary test shows for a future start.
            objSite.Get(m_INFOVIEWER + iSchedule);
            objSite.Raise("btnReschedule", "OnRescheduleClick", "", Values("ebScheduleDateTime", At(-60)));
            Assert.Contains(m_PAST, objSite.Html);
            // The refused reschedule leaves the start at the time stored one hour ahead.
            Assert.Equal(sLater, StartingDate(iSchedule).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
            // Moving the run two seconds ahead lets the runner execute it, which produces the
            // second run with rerun number 1.
            objSite.Raise("btnReschedule", "OnRescheduleClick", "", Values("ebScheduleDateTime", At(2)));

            Assert.Equal(1, WaitForRuns(iSchedule, 2)["rerunnumber"]);
        }

        [Fact]
        public void StatusSummaryShowsAFinishedAPendingAndAProcessingRun()
        {
            int iSchedule;
            SiteClient objSite = RunSchedule(out iSchedule);
            Assert.Contains("Processed on:", objSite.Html);
            Assert.Contains(">Schedule ReRun</label>", objSite.Html);
            Assert.Contains("btnRerun", objSite.Html);
            Assert.DoesNotContain("btnReschedule", objSite.Html);

            // {0} is pasted into the SQL as an expression, such as now() + interval '1 hour' or
            // the column lastrundate, and is not passed as a parameter.
            string sSchedule = "UPDATE batchprocessing.schedule SET startingdate = {0} WHERE schedulekey = (SELECT schedulekey FROM metermanagement_water.readingexportschedule WHERE readingexportschedulekey = @key)";
            // A start one hour ahead turns the summary into the pending state: Scheduled on:,
            // Reschedule Run, no exception meter count and no Rerun button.
            Database.Query(string.Format(sSchedule, "now() + interval '1 hour'"), "@key", iSchedule);
            objSite.Get(m_INFOVIEWER + iSchedule);
            Assert.Contains("Scheduled on:", objSite.Html);
            Assert.Contains(">Reschedule Run</label>", objSite.Html);
            Assert.DoesNotContain("Exception Meters:", objSite.Html);
            Assert.DoesNotContain("btnRerun", objSite.Html);

            // The start goes back to the last run date and the run is marked Processing. The
            // summary then shows Process Started on:, with the date box disabled and neither
            // button present.
            Database.Query(string.Format(sSchedule, "lastrundate"), "@key", iSchedule);
            Database.Query("UPDATE metermanagement_water.readingexportactivity SET status = @status WHERE readingexportschedulekey = @key", "@status", (int)ReadingExportStatus.Processing, "@key", iSchedule);
            objSite.Get(m_INFOVIEWER + iSchedule);
            Assert.Contains("Process Started on:", objSite.Html);
            Assert.True(objSite.Disabled("ebScheduleDateTime"));
            Assert.DoesNotContain("btnRerun", objSite.Html);
            Assert.DoesNotContain("btnReschedule", objSite.Html);
        }
    }
}
