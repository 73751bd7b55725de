using System;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// Condition of a meter export task, stored with the task as XML (XmlSerializer).
    /// </summary>
    [Serializable]
    public class WaterMeterExportTaskCondition
    {
        #region Constructor
        /// <summary>An empty condition.</summary>
        public WaterMeterExportTaskCondition()
        {
        }
        #endregion

        #region Properties
        /// <summary>Code of the reading cycle whose routes the task exports.</summary>
        public string MeterReadingCycle { get; set; }

        /// <summary>True while the task's run is processing.</summary>
        public bool IsProcessing { get; set; }

        /// <summary>Key of the export schedule the task's run works on.</summary>
        public int ReadingExportScheduleKey { get; set; }
        #endregion
    }
}
