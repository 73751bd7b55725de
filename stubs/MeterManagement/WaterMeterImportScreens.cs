// Stand-in for the sibling meter reading import module's screens that the export lookup opens:
// Create Import Schedule and the Import Infoviewer. Each shows what it was opened with, and closes.
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
    #region WaterMeterImportCreateScheduleApplet
    /// <summary>Create Meter Reading Import Schedule: opened with the export and import schedule keys and the import type.</summary>
    public class WaterMeterImportCreateScheduleApplet : VisualApplet, ICodeView
    {
        private const string m_SVEXPORTSCHEDULEKEY = "ReadingExportScheduleKey";
        private const string m_SVIMPORTSCHEDULEKEY = "ReadingImportScheduleKey";
        private const string m_SVIMPORTTYPE = "CycleImportType";

        /// <summary>Opens for the export schedule's import (or a self import) and the import schedule to edit (1 or less: a new one).</summary>
        public Result InitView(int p_iReadingExportScheduleKey, int p_iReadingImportScheduleKey, CycleImportType p_eImportType)
        {
            Result result = Result.Success;
            SaveStateValue(m_SVEXPORTSCHEDULEKEY, p_iReadingExportScheduleKey);
            SaveStateValue(m_SVIMPORTSCHEDULEKEY, p_iReadingImportScheduleKey);
            SaveStateValue(m_SVIMPORTTYPE, p_eImportType);
            result += SetViewTabTitle("Create Meter Reading Import Schedule");
            result += SetViewPage("WaterMeterImportCreateSchedule");
            return result;
        }

        /// <summary>The keys and import type it was opened with, and Close.</summary>
        public void BuildView(Control p_objContainer)
        {
            p_objContainer.Controls.Add(new CodeViewControl(() => new StringBuilder()
                .Append("<dl class=\"wrx-import\"><dt>Export schedule</dt><dd id=\"wrxExportScheduleKey\">" + Converter.CastToString(GetStateValue(m_SVEXPORTSCHEDULEKEY)) + "</dd>")
                .Append("<dt>Import schedule</dt><dd id=\"wrxImportScheduleKey\">" + Converter.CastToString(GetStateValue(m_SVIMPORTSCHEDULEKEY)) + "</dd>")
                .Append("<dt>Import type</dt><dd id=\"wrxImportType\">" + HttpUtility.HtmlEncode(Converter.CastToString(GetStateValue(m_SVIMPORTTYPE))) + "</dd></dl>")
                .Append("<button type=\"button\" onclick=\"" + CodeViewControl.Raise("OnCloseImportSchedule", "") + "\">Close</button>")
                .ToString()));
        }

        /// <summary>Closes the screen without results.</summary>
        public Result OnCloseImportSchedule()
        {
            return CloseView();
        }
    }
    #endregion

    #region WaterMeterImportInfoviewerApplet
    /// <summary>Meter Reading Import Infoviewer: opened with an import schedule key; shows the key and the schedule's import type.</summary>
    public class WaterMeterImportInfoviewerApplet : VisualApplet, ICodeView
    {
        private const string m_SVIMPORTSCHEDULEKEY = "ReadingImportScheduleKey";
        private const string m_SVIMPORTTYPE = "CycleImportType";
        private const string m_IMPORTSCHEDULEMoniker = "Welririx.MeterManagement.Water.ReadingImportSchedule";

        /// <summary>Loads the import schedule of the key and shows it.</summary>
        public override Result InitView(object p_objReadingImportScheduleKey)
        {
            Result result = Result.Success;
            IReadingImportSchedule objSchedule = NewComponent(m_IMPORTSCHEDULEMoniker, CurrentUser) as IReadingImportSchedule;
            objSchedule.ReadingImportScheduleKey = Converter.CastToInt(p_objReadingImportScheduleKey);
            result += objSchedule.LoadByKey();
            SaveStateValue(m_SVIMPORTSCHEDULEKEY, objSchedule.ReadingImportScheduleKey);
            SaveStateValue(m_SVIMPORTTYPE, result.IsNoDataFound ? "Not found" : Converter.CastToString(objSchedule.ImportType));
            result += SetViewTabTitle("Meter Reading Import Infoviewer");
            result += SetViewPage("WaterMeterImportInfoviewer");
            return result;
        }

        /// <summary>The key and import type, and Close.</summary>
        public void BuildView(Control p_objContainer)
        {
            p_objContainer.Controls.Add(new CodeViewControl(() => new StringBuilder()
                .Append("<dl class=\"wrx-import\"><dt>Import schedule</dt><dd id=\"wrxImportScheduleKey\">" + Converter.CastToString(GetStateValue(m_SVIMPORTSCHEDULEKEY)) + "</dd>")
                .Append("<dt>Import type</dt><dd id=\"wrxImportType\">" + HttpUtility.HtmlEncode(Converter.CastToString(GetStateValue(m_SVIMPORTTYPE))) + "</dd></dl>")
                .Append("<button type=\"button\" onclick=\"" + CodeViewControl.Raise("OnCloseImportInfoviewer", "") + "\">Close</button>")
                .ToString()));
        }

        /// <summary>Closes the screen without results.</summary>
        public Result OnCloseImportInfoviewer()
        {
            return CloseView();
        }
    }
    #endregion
}
