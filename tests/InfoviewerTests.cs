// Jobs 10 to 12: the Export Infoviewer before and after a run, and its meter details, over HTTP.
using System;
using System.Data;
using System.IO;
using Xunit;
using static Welririx.MeterManagement.Water.Tests.TestData;

namespace Welririx.MeterManagement.Water.Tests
{
    /// <summary>
    /// Drives the Export Infoviewer over HTTP on schedules made by CreateSchedule, checking route
    /// edits, the questions raised by Schedule Run, and deleting a schedule.
    /// </summary>
    public class InfoviewerTests
    {
        private const string m_INFOVIEWER = "Applet.axd?moniker=Welririx.MeterManagement.Water.WaterMeterExportInfoviewerApplet&key=";

        private static SiteClient OpenInfoviewer(int p_iSchedule)
        {
            SiteClient objSite = new SiteClient();
            objSite.Get(m_INFOVIEWER + p_iSchedule);
            return objSite;
        }

        private static string Folder()
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "wrx-export-tests");
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        [Fact]
        public void RoutesAreEditedBeforeTheFirstRunThenTheRunnerExportsThem()
        {
            int iSchedule = CreateSchedule(true, Folder(), "R0101", "R0201");
            SiteClient objSite = OpenInfoviewer(iSchedule);
            Assert.Contains(">R0101<", objSite.Html);
            Assert.Contains(">R0201<", objSite.Html);
            objSite.Raise("tpCycleMeterExport", "__Tab", "tabExportOptions");
            Assert.Equal("SND01", objSite.Field("ebSenderCode"));
            objSite.Raise("tpCycleMeterExport", "__Tab", "tabRoutes");

            // Routes are added and deleted on the page only. Schedule Run is what writes them, so
            // the query below checks what was actually stored.
            AddRoutes(objSite, "grdRoute", "R0301");
            Assert.Contains(">R0301<", objSite.Html);
            objSite.Raise("grdRoute", "OnDeleteRoute", "delete:" + RouteKey("R0201"));
            Assert.DoesNotContain(">R0201<", objSite.Html);
            objSite.Raise("btnScheduleRun", "OnScheduleRun");

            // Ordering by route id makes the expected pair R0101, R0301 independent of insert
            // order.
            DataTable dtRoutes = Database.Query("SELECT r.routeid FROM metermanagement_water.readingexportroute er JOIN metermanagement_water.route r ON r.routekey = er.routekey "
                + "WHERE er.readingexportschedulekey = @key ORDER BY r.routeid", "@key", iSchedule);
            Assert.Equal(new object[] { "R0101", "R0301" }, new[] { dtRoutes.Rows[0][0], dtRoutes.Rows[1][0] });
            DataRow drRun = RunNow(iSchedule, 1);
            Assert.Equal(6, drRun["status"]);
            // Expects one file per remaining route, R0101 and R0301, for run 1 with 0 in the
            // following segment.
            Assert.Equal(2, Directory.GetFiles(Folder(), "WMX_" + iSchedule + "_1_0_R0*").Length);
            // The meter with no account must be recorded on the run as an exception described "No
            // account".
            Assert.Equal("No account", Database.Scalar("SELECT d.exceptiondescription FROM metermanagement_water.readingexportmeterdetail d "
                + "JOIN metermanagement_water.meter m ON m.meterkey = d.meterkey WHERE d.readingexportactivitykey = @run AND m.accountkey IS NULL", "@run", drRun["readingexportactivitykey"]));
        }

        [Fact]
        public void ScheduleRunAsksAboutNoRoutesOverwrittenAndOutstandingRoutes()
        {
            int iSchedule = CreateSchedule(false, Folder(), "R0101");
            SiteClient objSite = OpenInfoviewer(iSchedule);
            // With its only route deleted, the schedule is refused with a message and nothing is
            // run.
            objSite.Raise("grdRoute", "OnDeleteRoute", "delete:" + RouteKey("R0101"));
            objSite.Raise("btnScheduleRun", "OnScheduleRun");
            Assert.Contains("Add at least one route to the schedule.", objSite.Html);

            // R0102 is flagged as already scheduled for export, which makes Schedule Run ask about
            // overwriting it.
            Database.Query("UPDATE metermanagement_water.route SET isscheduledforexport = 'Y' WHERE routeid = 'R0102'");
            // R0101 went out for activity while on this schedule: the popup offers it again, other outstanding routes stay hidden.
            Database.Query("UPDATE metermanagement_water.route SET isoutforactivity = 'Y' WHERE routeid = 'R0101'");
            objSite.Raise("grdRoute", "OnAddReadingExportRoute");
            Assert.Contains(">R0101<", objSite.Html);
            Assert.DoesNotContain(">R0202<", objSite.Html);
            // The selection field takes several route keys separated by newlines.
            objSite.Raise("btnSelect", "OnSelect", "", Values("gridRoute$sel", RouteKey("R0102") + "\n" + RouteKey("R0101")));
            objSite.Raise("btnScheduleRun", "OnScheduleRun");
            Assert.Contains("( R0102 ) Already scheduled for export. Overwrite the schedule?", objSite.Html);
            // Answering Yes stores both selected routes; count(*) comes back as a long, hence 2L.
            objSite.Raise("", "__MessageBox", "Yes");
            Assert.Equal(2L, Database.Scalar("SELECT count(*) FROM metermanagement_water.readingexportroute WHERE readingexportschedulekey = @key", "@key", iSchedule));

            // With outstanding routes allowed by the setup, an outstanding route is asked about after the overwrite.
            StoredSetup(true, Folder());
            Database.Query("UPDATE metermanagement_water.route SET isscheduledforexport = 'Y' WHERE routeid = 'R0301'");
            objSite = OpenInfoviewer(iSchedule);
            // Ticks Allow Outstanding on the freshly opened page before the routes are added.
            objSite.Raise("chkAllowOutStanding", "OnChangeAllowOutStanding", "", Values("chkAllowOutStanding", "on"));
            AddRoutes(objSite, "grdRoute", "R0301", "R0202");
            objSite.Raise("btnScheduleRun", "OnScheduleRun");
            // The first Yes answers the overwrite question for R0301, and the outstanding route
            // question for R0202 follows. Answering No leaves R0202 off the schedule.
            objSite.Raise("", "__MessageBox", "Yes");
            Assert.Contains("( R0202 ) Outstanding routes. Schedule them anyway?", objSite.Html);
            objSite.Raise("", "__MessageBox", "No");
            Assert.Equal(0L, Database.Scalar("SELECT count(*) FROM metermanagement_water.readingexportroute er JOIN metermanagement_water.route r ON r.routekey = er.routekey "
                + "WHERE er.readingexportschedulekey = @key AND r.routeid = 'R0202'", "@key", iSchedule));
        }

        [Fact]
        public void DeleteScheduleAsksThenRemovesIt()
        {
            int iSchedule = CreateSchedule(true, Folder(), "R0101");
            SiteClient objSite = OpenInfoviewer(iSchedule);

            objSite.Raise("btnDeleteSchedule", "OnDeleteExportSchedule");
            Assert.Contains("Delete this export schedule?", objSite.Html);
            // Answering No keeps the schedule, so a second click is needed before Yes deletes it.
            objSite.Raise("", "__MessageBox", "No");
            Assert.Equal(1L, Database.Scalar("SELECT count(*) FROM metermanagement_water.readingexportschedule WHERE readingexportschedulekey = @key", "@key", iSchedule));
            objSite.Raise("btnDeleteSchedule", "OnDeleteExportSchedule");
            objSite.Raise("", "__MessageBox", "Yes");

            Assert.Equal(0L, Database.Scalar("SELECT count(*) FROM metermanagement_water.readingexportschedule WHERE readingexportschedulekey = @key", "@key", iSchedule));
        }
    }
}
