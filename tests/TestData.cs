// Shared data steps of the tests: form values, a stored setup, the seeded routes in a known state, runs by the site's runner.
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace Welririx.MeterManagement.Water.Tests
{
    public static class TestData
    {
        public const string m_CREATESCHEDULE = "Applet.axd?moniker=Welririx.MeterManagement.Water.WaterMeterExportCreateScheduleApplet";

        /// <summary>Form values from name, value pairs.</summary>
        public static Dictionary<string, string> Values(params string[] p_arPairs)
        {
            Dictionary<string, string> objValues = new Dictionary<string, string>();
            for (int i = 0; i < p_arPairs.Length; i += 2)
            {
                objValues[p_arPairs[i]] = p_arPairs[i + 1];
            }
            return objValues;
        }

        /// <summary>One stored meter reading setup, writing to the folder, with outstanding routes allowed or not.</summary>
        public static void StoredSetup(bool p_bAllowOutstanding, string p_sFolder = "/tmp")
        {
            Database.Query("DELETE FROM metermanagement_water.readingexportsetup");
            Database.Query("INSERT INTO metermanagement_water.readingexportsetup (exporttype, exportdirectorypath, exporttemplatefile, sendercode, receivercode, "
                + "sortbycolumns, daysbeforenextreadingday, isconcatroutestoonefile, isallowoutstandingroutes, isexcludebilled, excludebilledbeforedays, "
                + "isexcludemeterswithoutaccount) VALUES (@type, @folder, 'CSV', 'SND01', 'RCV01', 'RouteId,Sequence', 5, 'N', @allow, 'Y', 21, 'Y')",
                "@type", (int)ExportType.MeterReading, "@folder", p_sFolder, "@allow", p_bAllowOutstanding ? "Y" : "N");
        }

        /// <summary>The seeded routes back to their seed values, none scheduled for export.</summary>
        public static void ResetRoutes()
        {
            Database.Query("UPDATE metermanagement_water.route SET isscheduledforexport = 'N', isoutforactivity = CASE routeid WHEN 'R0202' THEN 'Y' ELSE 'N' END, "
                + "nextscheduleddatetime = CURRENT_DATE + 40, timeinterval = 1, timeintervalunit = 'M'");
        }

        /// <summary>Key of a seeded route by its id.</summary>
        public static int RouteKey(string p_sRouteId)
        {
            return (int)Database.Scalar("SELECT routekey FROM metermanagement_water.route WHERE routeid = @id", "@id", p_sRouteId);
        }

        /// <summary>The Create Schedule screen on its Routes tab, with the setup and routes in a known state.</summary>
        public static SiteClient OpenCreateScheduleRoutes(bool p_bAllowOutstanding, string p_sFolder = "/tmp")
        {
            StoredSetup(p_bAllowOutstanding, p_sFolder);
            ResetRoutes();
            SiteClient objSite = new SiteClient();
            objSite.Get(m_CREATESCHEDULE);
            objSite.Raise("tpCycleMeterExport", "__Tab", "tabRoutes");
            return objSite;
        }

        /// <summary>Adds the routes through the route popup of the screen shown.</summary>
        public static void AddRoutes(SiteClient p_objSite, string p_sGrid, params string[] p_arRouteIds)
        {
            p_objSite.Raise(p_sGrid, "OnAddReadingExportRoute");
            p_objSite.Raise("btnSelect", "OnSelect", "", Values("gridRoute$sel", string.Join("\n", System.Array.ConvertAll(p_arRouteIds, r => RouteKey(r).ToString()))));
        }

        /// <summary>Creates an export schedule of the routes on the Create Schedule screen; its key.</summary>
        public static int CreateSchedule(bool p_bAllowOutstanding, string p_sFolder, params string[] p_arRouteIds)
        {
            SiteClient objSite = OpenCreateScheduleRoutes(p_bAllowOutstanding, p_sFolder);
            AddRoutes(objSite, "grdRoute", p_arRouteIds);
            objSite.Raise("nbSave", "__Save");
            return (int)Database.Scalar("SELECT max(readingexportschedulekey) FROM metermanagement_water.readingexportschedule");
        }

        /// <summary>Makes the schedule's run due now and waits until the site's runner has recorded it.</summary>
        public static DataRow RunNow(int p_iSchedule, int p_iRuns)
        {
            Database.Query("UPDATE batchprocessing.schedule SET startingdate = now() - interval '1 minute' WHERE schedulekey = "
                + "(SELECT schedulekey FROM metermanagement_water.readingexportschedule WHERE readingexportschedulekey = @key)", "@key", p_iSchedule);
            return WaitForRuns(p_iSchedule, p_iRuns);
        }

        /// <summary>Waits until the site's runner has recorded that many finished runs of the schedule; the latest.</summary>
        public static DataRow WaitForRuns(int p_iSchedule, int p_iRuns)
        {
            for (int i = 0; i < 60; i++)
            {
                DataTable dtActivities = Database.Query("SELECT * FROM metermanagement_water.readingexportactivity WHERE readingexportschedulekey = @key "
                    + "AND stopdatetime IS NOT NULL ORDER BY readingexportactivitykey", "@key", p_iSchedule);
                if (dtActivities.Rows.Count >= p_iRuns)
                {
                    return dtActivities.Rows[dtActivities.Rows.Count - 1];
                }
                Thread.Sleep(500);
            }
            throw new TimeoutException("The runner did not run schedule " + p_iSchedule);
        }
    }
}
