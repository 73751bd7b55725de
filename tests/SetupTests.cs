// Jobs 1 to 5 of the Meter Reading Export Setup screen, driven over HTTP against the running site.
using System.Data;
using Xunit;
using static Welririx.MeterManagement.Water.Tests.TestData;

namespace Welririx.MeterManagement.Water.Tests
{
    /// <summary>
    /// Every test here works on the one stored reading export setup, so each starts by clearing it
    /// through OpenNewSetup or SavedSetup; xUnit runs the tests of one class one after another,
    /// which keeps these deletes from cutting across a running test. Assertions check both the
    /// rendered page and the rows read back from the database.
    /// </summary>
    public class SetupTests
    {
        /// <summary>
        /// This is a relative address, which SiteClient.Get resolves against the last page or the
        /// site root.
        /// </summary>
        private const string m_SETUP = "Applet.axd?moniker=Welririx.MeterManagement.Water.WaterMeterExportSetupApplet";

        /// <summary>Opens the setup screen with no stored setup.</summary>
        private static SiteClient OpenNewSetup()
        {
            // The delete runs before the page is requested so that the screen renders a new setup
            // with its defaults rather than a stored one.
            Database.Query("DELETE FROM metermanagement_water.readingexportsetup");
            SiteClient objSite = new SiteClient();
            objSite.Get(m_SETUP);
            return objSite;
        }

        private static DataTable StoredSetups()
        {
            return Database.Query("SELECT * FROM metermanagement_water.readingexportsetup");
        }

        /// <summary>Saves a setup with good values and opens the screen again on it, with no exception code links (the seed links key 2).</summary>
        private static SiteClient SavedSetup()
        {
            SiteClient objSite = OpenNewSetup();
            // The save posts the form exactly as the new screen rendered it, with only these boxes
            // overridden, so every field not named here is stored with its default.
            objSite.Raise("nbSave", "__Save", "", Values("ebSenderCode", "SND01", "ebReceiverCode", "RCV01", "ebPriorNumberOfDays", "30",
                "ddExportFileTemplate", "CSV", "ddSortByColumns", "MeterNumber", "ebExportDirectoryPath", "/tmp"));
            // The exception links of the new setup are removed so that the tests start with none,
            // and the user exceptions that point at those links are deleted before the links
            // themselves.
            Database.Query("DELETE FROM batchprocessing.userexception WHERE batchprocessexceptionkey IN (SELECT batchprocessexceptionkey FROM batchprocessing.batchprocessexception "
                + "WHERE processkey = @setup); DELETE FROM batchprocessing.batchprocessexception WHERE processkey = @setup", "@setup", SetupKey());
            // The screen is reopened because the save response was rendered before the links were
            // removed.
            objSite.Get(m_SETUP);
            return objSite;
        }

        [Fact]
        public void OpenShowsTheDefaultsOfANewSetup()
        {
            SiteClient objSite = OpenNewSetup();

            foreach (string sBox in new[] { "chkExcludeMetersBilled", "chkExcludeMetersServiceRequest", "chkExcludeMetersLastReading" })
            {
                // Field gives "on" for a checked box that has no value attribute, and null when
                // the box is unchecked.
                Assert.Equal("on", objSite.Field(sBox));
            }
            foreach (string sDays in new[] { "ebExcludeBilledDays", "ebExcludeServiceRequestBeforeDays", "ebExcludeServiceRequestAfterDays", "ebExportLastReadingDaysAgo" })
            {
                Assert.Equal("21", objSite.Field(sDays));
                // Each day box is enabled here while its exclusion box is checked;
                // ExclusionBoxesSwitchTheirDayBoxes shows the opposite case.
                Assert.False(objSite.Disabled(sDays));
            }
            // The choice lists are checked in the raw markup, because Field only gives the
            // selected value and not the options on offer.
            Assert.Contains("<option value=\"CSV\">Comma separated (CSV)</option>", objSite.Html);
            Assert.Contains("<option value=\"MeterNumber\">Meter number</option>", objSite.Html);
        }

        [Fact]
        public void SaveCreatesTheSetupThenModifiesIt()
        {
            SiteClient objSite = SavedSetup();

            DataTable dtSetups = StoredSetups();
            Assert.Single(dtSetups.Rows);
            Assert.Equal("SND01", dtSetups.Rows[0]["sendercode"]);
            Assert.Equal("CSV", dtSetups.Rows[0]["exporttemplatefile"]);
            // The columns are named differently from the boxes: ebPriorNumberOfDays is stored in
            // daysbeforenextreadingday and ddExportFileTemplate in exporttemplatefile.
            Assert.Equal(30, dtSetups.Rows[0]["daysbeforenextreadingday"]);
            Assert.Equal("SND01", objSite.Field("ebSenderCode"));
            Assert.Equal("MeterNumber", objSite.Field("ddSortByColumns"));

            // This second save posts the reopened page with only two boxes changed, so every other
            // stored value has to come back from the form as it was shown.
            objSite.Raise("nbSave", "__Save", "", Values("ebSenderCode", "SND02", "ebExcludeBilledDays", "14"));

            Assert.Contains("The meter reading export setup has been saved.", objSite.Html);
            DataTable dtModified = StoredSetups();
            Assert.Single(dtModified.Rows);
            // An unchanged key shows that the save updated the existing row instead of inserting a
            // second one.
            Assert.Equal(dtSetups.Rows[0]["readingexportsetupkey"], dtModified.Rows[0]["readingexportsetupkey"]);
            Assert.Equal("SND02", dtModified.Rows[0]["sendercode"]);
            Assert.Equal(14, dtModified.Rows[0]["excludebilledbeforedays"]);
        }

        [Theory]
        [InlineData("ebSenderCode", "The sender code may hold only letters and digits.")]
        [InlineData("ebReceiverCode", "The receiver code may hold only letters and digits.")]
        public void CodesWithOtherThanLettersAndDigitsAreRefused(string p_sBox, string p_sMessage)
        {
            SiteClient objSite = OpenNewSetup();

            // The hyphen in "AB-12" is the character that breaks the letters-and-digits rule.
            objSite.Raise("nbSave", "__Save", "", Values(p_sBox, "AB-12", "ebPriorNumberOfDays", "30"));

            // The message is matched right after a data-for attribute carrying the box's full
            // name, so it must be bound to that box and not merely appear somewhere on the page.
            Assert.Contains("data-for=\"" + objSite.FullName(p_sBox) + "\">" + p_sMessage, objSite.Html);
            Assert.Empty(StoredSetups().Rows);
        }

        [Fact]
        public void PriorDaysPastAYearAreRefused()
        {
            SiteClient objSite = OpenNewSetup();

            // 400 days lies past the longest year, which has 366 days.
            objSite.Raise("nbSave", "__Save", "", Values("ebPriorNumberOfDays", "400"));

            Assert.Contains("data-for=\"" + objSite.FullName("ebPriorNumberOfDays") + "\">The prior number of days must stay within one year.", objSite.Html);
            Assert.Empty(StoredSetups().Rows);
        }

        [Fact]
        public void ExclusionBoxesSwitchTheirDayBoxes()
        {
            SiteClient objSite = OpenNewSetup();

            // A null value leaves the box out of the post, which is how a browser submits an
            // unchecked box.
            objSite.Raise("chkExcludeMetersServiceRequest", "OnMeterCheckChanged", "", Values("chkExcludeMetersServiceRequest", null));

            Assert.True(objSite.Disabled("ebExcludeServiceRequestBeforeDays"));
            Assert.True(objSite.Disabled("ebExcludeServiceRequestAfterDays"));
            // Field also reads disabled inputs, so this confirms the after-days box is reset to 0
            // as well as disabled.
            Assert.Equal("0", objSite.Field("ebExcludeServiceRequestAfterDays"));
            // Only the service request day boxes follow this box; the billed days box stays
            // enabled.
            Assert.False(objSite.Disabled("ebExcludeBilledDays"));

            objSite.Raise("chkExcludeMetersServiceRequest", "OnMeterCheckChanged", "", Values("chkExcludeMetersServiceRequest", "on"));

            Assert.False(objSite.Disabled("ebExcludeServiceRequestAfterDays"));
        }

        [Fact]
        public void FolderPickerFillsThePathAndTheTemplateStays()
        {
            SiteClient objSite = OpenNewSetup();
            // The template is switched to FIXED and the path set in the same post, so the folder
            // picker round trip below can be checked for leaving the template alone.
            objSite.Raise("ddExportFileTemplate", "OnDropDownTextChanged", "", Values("ddExportFileTemplate", "FIXED", "ebExportDirectoryPath", "/usr/share"));

            // The picker opens at the path currently in the box, and shows that path in the
            // wrxFolder element.
            objSite.Raise("ebExportDirectoryPath", "OnClickExportDirectoryPath");
            Assert.Contains("<b id=\"wrxFolder\">/usr/share</b>", objSite.Html);
            // No field name matches the empty part, so Raise sends it unchanged as the source; the
            // argument names the folder to enter, and OnSelectFolder then takes that folder into
            // the path box.
            objSite.Raise("", "OnOpenFolder", "/usr/share/doc");
            objSite.Raise("", "OnSelectFolder");

            Assert.Equal("/usr/share/doc", objSite.Field("ebExportDirectoryPath"));
            Assert.Equal("FIXED", objSite.Field("ddExportFileTemplate"));
        }

        private static int SetupKey()
        {
            // This is called only after SavedSetup, so exactly one setup row exists and its key is
            // returned.
            return (int)Database.Scalar("SELECT readingexportsetupkey FROM metermanagement_water.readingexportsetup");
        }

        private static DataTable Links(int p_iSetup)
        {
            // The links are ordered by key so that Rows[0] is always the earliest link the test
            // created.
            return Database.Query("SELECT batchprocessexceptionkey, userexceptioncodekey, severitylevel FROM batchprocessing.batchprocessexception "
                + "WHERE processkey = @setup ORDER BY batchprocessexceptionkey", "@setup", p_iSetup);
        }

        [Fact]
        public void ExceptionCodesAreAddedChangedAndDeleted()
        {
            SiteClient objSite = SavedSetup();
            int iSetup = SetupKey();
            // The exception codes grid is on the tPageExceptions tab, and the tab is switched
            // through the __Tab postback.
            objSite.Raise("tpExportOption", "__Tab", "tPageExceptions");
            Assert.Empty(Links(iSetup).Rows);

            objSite.Raise("grdCycleReadingExportExceptions", "OnAddUserExceptionCode");
            // The two keys are given one per line; SetField turns them into two
            // grdUserExceptionCodes$sel fields, the way a browser posts two selected rows.
            objSite.Raise("btnSelect", "OnSelectCodes", "", Values("grdUserExceptionCodes$sel", "3\n4"));

            DataTable dtLinks = Links(iSetup);
            Assert.Equal(2, dtLinks.Rows.Count);
            Assert.Contains(">BILLED<", objSite.Html);
            Assert.Contains(">ZEROREAD<", objSite.Html);
            string sFirst = dtLinks.Rows[0][0].ToString(), sSecond = dtLinks.Rows[1][0].ToString();

            // A grid cell is posted under the name grid$cell$linkkey$column; the Warning choice is
            // stored as "W".
            objSite.Raise("grdCycleReadingExportExceptions", "OnChangeBatchProcessException", "update:" + sFirst,
                Values("grdCycleReadingExportExceptions$cell$" + sFirst + "$gcProceedTo", "Warning"));
            Assert.Equal("W", Links(iSetup).Rows[0]["severitylevel"]);

            objSite.Raise("grdCycleReadingExportExceptions", "OnDeleteBatchProcessException", "delete:" + sSecond);
            Assert.Contains("Remove this user exception code from the reading export?", objSite.Html);
            // Answering No to the confirmation leaves both links in place; the delete has to be
            // raised again before it can be answered Yes.
            objSite.Raise("", "__MessageBox", "No");
            Assert.Equal(2, Links(iSetup).Rows.Count);
            objSite.Raise("grdCycleReadingExportExceptions", "OnDeleteBatchProcessException", "delete:" + sSecond);
            objSite.Raise("", "__MessageBox", "Yes");
            Assert.Single(Links(iSetup).Rows);
            Assert.DoesNotContain(">ZEROREAD<", objSite.Html);
        }

        [Fact]
        public void SeverityNoneAndLinksInUseAreRefused()
        {
            SiteClient objSite = SavedSetup();
            int iSetup = SetupKey();
            // The link is inserted directly with a severity of its own, and a user exception is
            // attached to it, so the link counts as in use.
            int iLink = (int)Database.Scalar("INSERT INTO batchprocessing.batchprocessexception (processkey, userexceptioncodekey, severitylevel) "
                + "VALUES (@setup, 5, 'Q') RETURNING batchprocessexceptionkey", "@setup", iSetup);
            Database.Query("INSERT INTO batchprocessing.userexception (batchprocessexceptionkey, description) VALUES (@link, 'In use')", "@link", iLink);
            objSite.Raise("tpExportOption", "__Tab", "tPageExceptions");

            objSite.Raise("grdCycleReadingExportExceptions", "OnChangeBatchProcessException", "update:" + iLink,
                Values("grdCycleReadingExportExceptions$cell$" + iLink + "$gcProceedTo", "None"));
            Assert.Contains("Choose a severity level other than None.", objSite.Html);
            // After the refusal the stored severity is still the one inserted above.
            Assert.Equal("Q", Links(iSetup).Rows[0]["severitylevel"]);

            objSite.Raise("grdCycleReadingExportExceptions", "OnDeleteBatchProcessException", "delete:" + iLink);
            Assert.Contains("This exception code cannot be removed: user exceptions use it.", objSite.Html);
            // The delete is refused while a user exception points at the link, so the link stays.
            Assert.Single(Links(iSetup).Rows);
        }
    }
}
