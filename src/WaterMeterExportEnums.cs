namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// Enums the export infoviewer hands to its meter details window.
    /// </summary>
    public static class WaterMeterExportEnums
    {
        /// <summary>Which meters of a run are shown: the exported ones or the exceptions.</summary>
        public enum MeterStatus
        {
            Exported,
            Exception
        }

        /// <summary>Whether the key given to the meter details window is an activity or a route detail.</summary>
        public enum MeterDetailFor
        {
            Activity,
            Route
        }
    }
}
