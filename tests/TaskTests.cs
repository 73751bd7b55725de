// Jobs 16 and 17: the meter export task (MeterExportTaskApplet) inside the task manager, over HTTP;
// and the round trip of the task's condition through its XML.
using System;
using System.IO;
using System.Xml.Serialization;
using Xunit;
using static Welririx.MeterManagement.Water.Tests.TestData;

namespace Welririx.MeterManagement.Water.Tests
{
    /// <summary>
    /// The HTTP tests add to the shared batchprocessing.task table instead of clearing it, so they
    /// judge their results by task counts and the highest key rather than by absolute contents.
    /// </summary>
    public class TaskTests
    {
        private const string m_TASKMANAGER = "Applet.axd?moniker=Welririx.Core.BatchProcessing.TaskManagerApplet";

        /// <summary>Number of stored tasks.</summary>
        private static long TaskCount()
        {
            // Convert is used instead of a cast so the count does not depend on which numeric type
            // the driver returns for count(*).
            return Convert.ToInt64(Database.Scalar("SELECT count(*) FROM batchprocessing.task"));
        }

        /// <summary>The condition stored with the task, read back from its XML.</summary>
        private static WaterMeterExportTaskCondition StoredCondition(int p_iTaskKey)
        {
            string sXml = (string)Database.Scalar("SELECT taskconfig FROM batchprocessing.task WHERE taskkey = @key", "@key", p_iTaskKey);
            // taskconfig holds the task's condition serialized by XmlSerializer, so it is read
            // back with a serializer for the same type.
            return (WaterMeterExportTaskCondition)new XmlSerializer(typeof(WaterMeterExportTaskCondition)).Deserialize(new StringReader(sXml));
        }

        [Fact]
        public void NewTasksStoreTheirCycleAsXmlAndShowItWhenReopened()
        {
            SiteClient objSite = new SiteClient();
            objSite.Get(m_TASKMANAGER);
            int[] arKeys = new int[2];
            string[] arCycles = { "C02", "C03" };
            for (int i = 0; i < arCycles.Length; i++)
            {
                // This is the highest key before the save, and the new task's key must lie above
                // it.
                int iLastKey = Convert.ToInt32(Database.Scalar("SELECT COALESCE(max(taskkey), 1) FROM batchprocessing.task"));
                objSite.Raise("btnNewMeterExportTask", "OnNewMeterExportTask");
                // A non-null full name shows that the new task form rendered its reading cycle
                // box.
                Assert.NotNull(objSite.FullName("ebReadingCycle"));
                objSite.Raise("nbSave", "__Save", "", Values("ebReadingCycle", arCycles[i]));

                arKeys[i] = Convert.ToInt32(Database.Scalar("SELECT max(taskkey) FROM batchprocessing.task"));
                Assert.True(arKeys[i] > iLastKey);
                Assert.Equal(arCycles[i], StoredCondition(arKeys[i]).MeterReadingCycle);
                Assert.Equal("MeterReadingExport", Database.Scalar("SELECT tasktype FROM batchprocessing.task WHERE taskkey = @key", "@key", arKeys[i]));
                // After the save the task manager grid is shown again, and its rows raise
                // OnOpenTask.
                Assert.Contains("OnOpenTask", objSite.Html);
            }

            // The task key is sent as the event argument, and the form reloads the cycle from the
            // stored XML.
            objSite.Raise("grdTasks", "OnOpenTask", arKeys[0].ToString());
            Assert.Equal("C02", objSite.Field("ebReadingCycle"));
            Assert.Equal("on", objSite.Field("chkDisableAutoScheduled"));
            // Closing the form returns to the task manager, where the second task can then be
            // opened.
            objSite.Raise("nbCancel", "__Close");
            objSite.Raise("grdTasks", "OnOpenTask", arKeys[1].ToString());
            Assert.Equal("C03", objSite.Field("ebReadingCycle"));

            // A changed cycle is stored with the same task.
            objSite.Raise("nbSave", "__Save", "", Values("ebReadingCycle", "C01"));
            // The key is the same as before, so the changed cycle was written to the existing task
            // rather than to a new one.
            Assert.Equal("C01", StoredCondition(arKeys[1]).MeterReadingCycle);
        }

        [Fact]
        public void AnUnknownCycleIsRefusedAndNothingIsStored()
        {
            SiteClient objSite = new SiteClient();
            objSite.Get(m_TASKMANAGER);
            // The count is taken before the attempt, because other tests leave their tasks behind.
            long lTasks = TaskCount();
            objSite.Raise("btnNewMeterExportTask", "OnNewMeterExportTask");

            objSite.Raise("nbSave", "__Save", "", Values("ebReadingCycle", "NOSUCH"));

            Assert.Contains("<p class=\"wrx-message-text\">Invalid Reading Cycle</p>", objSite.Html);
            // After the refusal the box still holds the typed value, and no task has been stored.
            Assert.Equal("NOSUCH", objSite.Field("ebReadingCycle"));
            Assert.Equal(lTasks, TaskCount());

            objSite.Raise("nbCancel", "__Close");
            Assert.Contains("btnNewMeterExportTask", objSite.Html);
            // Closing the refused form still stores nothing.
            Assert.Equal(lTasks, TaskCount());
        }

        [Fact]
        public void ATaskOfAScheduleShowsItsLatestScheduleAndOpensItsInfoviewer()
        {
            StoredSetup(false);
            // The task and its batch schedule are inserted directly, and two export schedules are
            // hung under that schedule; the later one carries two routes.
            int iTaskKey = Convert.ToInt32(Database.Scalar("INSERT INTO batchprocessing.task (taskname, tasktype, moniker) "
                + "VALUES ('Water Meter Reading Export', 'MeterReadingExport', 'Welririx.MeterManagement.Water.ReadingExportSchedule') RETURNING taskkey"));
            int iScheduleKey = Convert.ToInt32(Database.Scalar("INSERT INTO batchprocessing.schedule (taskkey, serverkey) VALUES (@task, 2) RETURNING schedulekey", "@task", iTaskKey));
            int iOlder = NewExportSchedule(iScheduleKey, "R0301");
            int iLatest = NewExportSchedule(iScheduleKey, "R0101", "R0201");

            SiteClient objSite = new SiteClient();
            objSite.Get(m_TASKMANAGER);
            objSite.Raise("grdTasks", "OnOpenTask", iTaskKey.ToString());

            // Only the latest export schedule appears as a clickable label; the older schedule and
            // its route R0301 are not shown.
            Assert.Contains("1lblScheduleKey^" + iLatest, objSite.Html);
            Assert.DoesNotContain("1lblScheduleKey^" + iOlder, objSite.Html);
            Assert.Contains("Cycle: C01", objSite.Html);
            Assert.Contains("Route: R0101", objSite.Html);
            Assert.Contains("Cycle: C02", objSite.Html);
            Assert.Contains("Route: R0201", objSite.Html);
            Assert.DoesNotContain("Route: R0301", objSite.Html);
            Assert.Null(objSite.Field("chkDisableAutoScheduled"));
            // For a task with a schedule, the auto-schedule box is shown unchecked and disabled.
            Assert.True(objSite.Disabled("chkDisableAutoScheduled"));

            objSite.Raise("1lblScheduleKey^" + iLatest, "OnClickSchedule");
            // Url holds the address reached after the redirects, because Send follows them.
            Assert.Contains("WaterMeterExportInfoviewer.aspx?appletId=", objSite.Url);
        }

        [Fact]
        public void TheConditionGoesThroughItsXmlUnchanged()
        {
            string sXml;
            using (StringWriter objWriter = new StringWriter())
            {
                new XmlSerializer(typeof(WaterMeterExportTaskCondition)).Serialize(objWriter,
                    new WaterMeterExportTaskCondition { MeterReadingCycle = "C02", IsProcessing = true, ReadingExportScheduleKey = 42 });
                sXml = objWriter.ToString();
            }
            MeterExportTaskApplet objApplet = new MeterExportTaskApplet();

            // The condition XML passes through the applet's TaskConfig property without the site
            // running, and the XML that comes back must deserialize to the same values.
            objApplet.TaskConfig = sXml;
            WaterMeterExportTaskCondition objCondition = (WaterMeterExportTaskCondition)new XmlSerializer(typeof(WaterMeterExportTaskCondition)).Deserialize(new StringReader(objApplet.TaskConfig));

            Assert.Contains("<MeterReadingCycle>C02</MeterReadingCycle>", objApplet.TaskConfig);
            Assert.Equal("C02", objCondition.MeterReadingCycle);
            Assert.True(objCondition.IsProcessing);
            Assert.Equal(42, objCondition.ReadingExportScheduleKey);
        }

        /// <summary>An export schedule run by the batch schedule, with the routes.</summary>
        private static int NewExportSchedule(int p_iScheduleKey, params string[] p_arRouteIds)
        {
            // The export dates lie 35 and 40 days ahead, and the export type enum is stored as its
            // integer value.
            int iKey = Convert.ToInt32(Database.Scalar("INSERT INTO metermanagement_water.readingexportschedule (schedulekey, exporttype, exportdirectorypath, exporttemplatefile, "
                + "sortbycolumns, nextreadingdate, exportdate) VALUES (@schedule, @type, '/tmp', 'CSV', 'RouteId,Sequence', CURRENT_DATE + 40, CURRENT_DATE + 35) "
                + "RETURNING readingexportschedulekey", "@schedule", p_iScheduleKey, "@type", (int)ExportType.MeterReading));
            foreach (string sRouteId in p_arRouteIds)
            {
                // RouteKey maps each route id to the key of its route row.
                Database.Query("INSERT INTO metermanagement_water.readingexportroute (readingexportschedulekey, routekey) VALUES (@key, @route)",
                    "@key", iKey, "@route", RouteKey(sRouteId));
            }
            return iKey;
        }
    }
}
