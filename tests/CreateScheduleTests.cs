// Jobs 6 to 9: the Create Meter Reading Export Schedule screen and its route popup, over HTTP.
using System.Data;
using Xunit;
using static Welririx.MeterManagement.Water.Tests.TestData;

namespace Welririx.MeterManagement.Water.Tests
{
    /// <summary>
    /// Drives the schedule-creation page through a SiteClient by posting control events with Raise,
    /// then checks the returned HTML and the database rows that follow. Most tests start from
    /// OpenCreateScheduleRoutes. Its flag changes what the route popup lists: with true R0202 is
    /// offered, and with false it is not. Routes are then put into the grid with AddRoutes, and
    /// grid cells and commands are addressed by the key RouteKey returns. Confirmation prompts are
    /// answered by raising __MessageBox with "Yes". Save tests compare NewestSchedule before and
    /// after to show whether a schedule row was written.
    /// </summary>
    public class CreateScheduleTests
    {
        [Fact]
        public void OpenNeedsAStoredSetupAndShowsItsOptions()
        {
            // The setup table is emptied before the first request, so the page must answer with
            // the "save the setup first" message instead of the form.
            Database.Query("DELETE FROM metermanagement_water.readingexportsetup");
            SiteClient objSite = new SiteClient();
            objSite.Get(m_CREATESCHEDULE);
            Assert.Contains("No meter reading export setup is stored. Save the export setup first.", objSite.Html);
            // The absent tpCycleMeterExport marks that the schedule form itself is not rendered
            // while no setup exists.
            Assert.DoesNotContain("tpCycleMeterExport", objSite.Html);

            // The same page is fetched again after StoredSetup, and now its fields carry the
            // stored setup's values.
            StoredSetup(false);
            objSite.Get(m_CREATESCHEDULE);
            Assert.Equal("SND01", objSite.Field("ebSenderCode"));
            Assert.Equal("CSV", objSite.Field("ddExportFileTemplate"));
            // A checked checkbox reads "on", and the service-request exclusion is rendered
            // disabled for this setup.
            Assert.Equal("on", objSite.Field("chkExcludeMetersBilled"));
            Assert.True(objSite.Disabled("chkExcludeMetersServiceRequest"));
        }

        [Fact]
        public void RoutePopupSearchesAndReturnsSeveralRoutes()
        {
            SiteClient objSite = OpenCreateScheduleRoutes(true);
            // Raising OnAddReadingExportRoute on the grid opens the popup, which lists R0202 when
            // the screen was opened with true.
            objSite.Raise("grdRoute", "OnAddReadingExportRoute");
            Assert.Contains(">R0202<", objSite.Html);

            // Searching on cycle C02 narrows the list, so R0201 appears and R0101 is dropped.
            objSite.Raise("btnSearch", "PerformSearch", "", Values("ebCycle", "C02"));
            Assert.Contains(">R0201<", objSite.Html);
            Assert.DoesNotContain(">R0101<", objSite.Html);

            // Several routes are selected at once by posting their keys in gridRoute$sel,
            // separated by a newline.
            objSite.Raise("btnSelect", "OnSelect", "", Values("gridRoute$sel", RouteKey("R0201") + "\n" + RouteKey("R0202")));
            Assert.Contains(">R0201<", objSite.Html);
            Assert.Contains(">R0202<", objSite.Html);
            // The page title shows that selecting returns to the main screen, with both chosen
            // routes now in its grid.
            Assert.Contains("Create Meter Reading Export Schedule", objSite.Html);
        }

        [Fact]
        public void PopupHidesOutstandingRoutesUnlessAllowedAndRoutesInTheGrid()
        {
            SiteClient objSite = OpenCreateScheduleRoutes(false);
            // R0101 is put in the grid first, so the popup is expected to leave it out.
            AddRoutes(objSite, "grdRoute", "R0101");

            objSite.Raise("grdRoute", "OnAddReadingExportRoute");

            // R0102 is still offered, R0202 is hidden under the false flag, and R0101 is hidden
            // because the grid holds it.
            Assert.Contains(">R0102<", objSite.Html);
            Assert.DoesNotContain(">R0202<", objSite.Html);
            Assert.DoesNotContain(">R0101<", objSite.Html);
        }

        [Fact]
        public void RoutesAreAddedDeletedAndEditedOnTheRoute()
        {
            SiteClient objSite = OpenCreateScheduleRoutes(true);
            AddRoutes(objSite, "grdRoute", "R0101", "R0301");
            // The keys are looked up once because both the command arguments and the cell field
            // names are built from them.
            int iDeleted = RouteKey("R0301"), iEdited = RouteKey("R0101");

            // Deletes are sent as the command "delete:<key>" on the grid.
            objSite.Raise("grdRoute", "OnDeleteRoute", "delete:" + iDeleted);
            Assert.DoesNotContain(">R0301<", objSite.Html);

            // Edited cells are posted as grdRoute$cell$<key>$<column>; here the interval becomes 3
            // and the unit Week.
            objSite.Raise("grdRoute", "OnUpdateRoute", "update:" + iEdited, Values("grdRoute$cell$" + iEdited + "$gcTimeInterval", "3", "grdRoute$cell$" + iEdited + "$gcTimeIntervalUnit", "Week"));

            DataTable dtRoute = Database.Query("SELECT timeinterval, timeintervalunit FROM metermanagement_water.route WHERE routekey = @key", "@key", iEdited);
            // The edit is written to the route row at once; the unit Week is stored as "W", and
            // the grid shows it as "3 Week".
            Assert.Equal(3, dtRoute.Rows[0][0]);
            Assert.Equal("W", dtRoute.Rows[0][1]);
            Assert.Contains("3 Week", objSite.Html);
        }

        [Fact]
        public void EditingAScheduledRouteAsksBeforeItIsOverwritten()
        {
            SiteClient objSite = OpenCreateScheduleRoutes(true);
            // R0102 is marked as already scheduled before it is added, so editing it must prompt
            // before anything changes.
            Database.Query("UPDATE metermanagement_water.route SET isscheduledforexport = 'Y' WHERE routeid = 'R0102'");
            AddRoutes(objSite, "grdRoute", "R0102");
            int iRoute = RouteKey("R0102");
            string sInterval = "grdRoute$cell$" + iRoute + "$gcTimeInterval";

            objSite.Raise("grdRoute", "OnUpdateRoute", "update:" + iRoute, Values(sInterval, "2"));
            Assert.Contains("Already scheduled for export. Overwrite the schedule?", objSite.Html);
            // While the prompt is open the stored interval is still 1, so nothing has been written
            // yet.
            Assert.Equal(1, Database.Scalar("SELECT timeinterval FROM metermanagement_water.route WHERE routekey = @key", "@key", iRoute));

            // Answering "Yes" with no control name applies the held edit, and the interval becomes
            // 2.
            objSite.Raise("", "__MessageBox", "Yes");
            Assert.Equal(2, Database.Scalar("SELECT timeinterval FROM metermanagement_water.route WHERE routekey = @key", "@key", iRoute));
        }

        [Fact]
        public void ABadIntervalOrPastDateIsRefusedWithItsMessage()
        {
            SiteClient objSite = OpenCreateScheduleRoutes(true);
            AddRoutes(objSite, "grdRoute", "R0101");
            int iRoute = RouteKey("R0101");

            // An interval of 0 is refused.
            objSite.Raise("grdRoute", "OnUpdateRoute", "update:" + iRoute, Values("grdRoute$cell$" + iRoute + "$gcTimeInterval", "0"));
            Assert.Contains("needs a time interval greater than zero.", objSite.Html);

            // A past date, posted in the MM/dd/yyyy form, is refused. The interval check
            // afterwards shows that neither refused edit reached the database.
            objSite.Raise("grdRoute", "OnUpdateRoute", "update:" + iRoute, Values("grdRoute$cell$" + iRoute + "$gcNextReadingDate", "01/02/2020"));
            Assert.Contains("has an export date in the past.", objSite.Html);
            Assert.Equal(1, Database.Scalar("SELECT timeinterval FROM metermanagement_water.route WHERE routekey = @key", "@key", iRoute));

            // Auto scheduling is turned off before R0102 is added. With a date 60 days ahead, the
            // refusal comes from R0102's time interval unit and not from the date.
            objSite.Raise("chkDisableAutoScheduling", "OnChangeDisableAutoScheduling", "", Values("chkDisableAutoScheduling", "on"));
            AddRoutes(objSite, "grdRoute", "R0102");
            int iNoUnit = RouteKey("R0102");
            objSite.Raise("grdRoute", "OnUpdateRoute", "update:" + iNoUnit, Values("grdRoute$cell$" + iNoUnit + "$gcNextReadingDate", System.DateTime.Today.AddDays(60).ToString("MM/dd/yyyy")));
            Assert.Contains("has a time interval unit that is not known.", objSite.Html);
        }

        /// <summary>
        /// COALESCE turns the null max of an empty table into 0, so the int cast works before any
        /// schedule exists.
        /// </summary>
        private static int NewestSchedule()
        {
            return (int)Database.Scalar("SELECT COALESCE(max(readingexportschedulekey), 0) FROM metermanagement_water.readingexportschedule");
        }

        [Fact]
        public void SaveNeedsRoutesThenStoresTheScheduleItsRoutesAndItsTask()
        {
            SiteClient objSite = OpenCreateScheduleRoutes(true);
            int iBefore = NewestSchedule();
            // Saving with an empty grid is refused, and the unchanged newest key shows no schedule
            // row was written.
            objSite.Raise("nbSave", "__Save");
            Assert.Contains("Add at least one route to the schedule.", objSite.Html);
            Assert.Equal(iBefore, NewestSchedule());

            AddRoutes(objSite, "grdRoute", "R0101", "R0201");
            objSite.Raise("nbSave", "__Save");

            Assert.Contains("The meter reading export schedule has been created.", objSite.Html);
            int iSchedule = NewestSchedule();
            // The rows are ordered by routeid so the two stored routes can be compared by
            // position.
            DataTable dtRoutes = Database.Query("SELECT r.routeid FROM metermanagement_water.readingexportroute er JOIN metermanagement_water.route r ON r.routekey = er.routekey "
                + "WHERE er.readingexportschedulekey = @key ORDER BY r.routeid", "@key", iSchedule);
            Assert.Equal(new object[] { "R0101", "R0201" }, new[] { dtRoutes.Rows[0][0], dtRoutes.Rows[1][0] });
            // The schedule links to a batchprocessing schedule whose task is the water reading
            // export task.
            Assert.Equal("Water Meter Reading Export", Database.Scalar("SELECT t.taskname FROM metermanagement_water.readingexportschedule e "
                + "JOIN batchprocessing.schedule s ON s.schedulekey = e.schedulekey JOIN batchprocessing.task t ON t.taskkey = s.taskkey WHERE e.readingexportschedulekey = @key", "@key", iSchedule));
            // Saving also flags each scheduled route with isscheduledforexport = 'Y'.
            Assert.Equal("Y", Database.Scalar("SELECT isscheduledforexport FROM metermanagement_water.route WHERE routeid = 'R0101'"));
        }

        [Fact]
        public void SaveAsksAboutScheduledAndOutstandingRoutes()
        {
            SiteClient objSite = OpenCreateScheduleRoutes(true);
            // R0102 is already scheduled and R0202 is outstanding, so the save raises two prompts
            // in turn.
            Database.Query("UPDATE metermanagement_water.route SET isscheduledforexport = 'Y' WHERE routeid = 'R0102'");
            AddRoutes(objSite, "grdRoute", "R0102", "R0202");
            int iBefore = NewestSchedule();

            objSite.Raise("nbSave", "__Save");
            // The overwrite prompt comes first and names the route in parentheses.
            Assert.Contains("( R0102 ) Already scheduled for export. Overwrite the schedule?", objSite.Html);
            objSite.Raise("", "__MessageBox", "Yes");
            Assert.Contains("Outstanding routes. Schedule them anyway?", objSite.Html);
            // After the first "Yes" the outstanding-routes prompt follows, and still no schedule
            // is written; only the second "Yes" creates it.
            Assert.Equal(iBefore, NewestSchedule());
            objSite.Raise("", "__MessageBox", "Yes");

            Assert.Contains("The meter reading export schedule has been created.", objSite.Html);
            Assert.True(NewestSchedule() > iBefore);
        }

        [Fact]
        public void SaveNamesTheRouteWhoseExportDateIsPast()
        {
            SiteClient objSite = OpenCreateScheduleRoutes(true);
            // With R0301's next reading set to tomorrow, the save reports its export date as past,
            // so the export date falls before the reading date.
            Database.Query("UPDATE metermanagement_water.route SET nextscheduleddatetime = CURRENT_DATE + 1 WHERE routeid = 'R0301'");
            AddRoutes(objSite, "grdRoute", "R0101", "R0301");
            int iBefore = NewestSchedule();

            objSite.Raise("nbSave", "__Save");

            // The message names the route in square brackets; its two parts are checked
            // separately, and no schedule is stored.
            Assert.Contains("Route [R0301] ", objSite.Html);
            Assert.Contains("has an export date in the past.", objSite.Html);
            Assert.Equal(iBefore, NewestSchedule());
        }
    }
}
