<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportLookupCycleExportTypeTab" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="gaReadingExportCycleExportTypeSearchResults" runat="server" Title="Export Schedules">
  <wrx:Grid ID="gdReadingExportCycleExportTypeSearchResult" runat="server" Bind="ReadingExportSchedulesCycle" KeyColumn="gcReadingExportScheduleKey" SelectMethod="OnSelectCycleExportCreateCycleImportSchedule">
    <wrx:GridColumn ID="gcReadingExportScheduleKey" runat="server" Title="Schedule" Bind="ReadingExportScheduleKey" Method="OnClickOpenWaterMeterExportInfoviewer" />
    <wrx:GridColumn ID="gcExportType" runat="server" Title="Export Type" Bind="ExportType" />
    <wrx:GridColumn ID="gcExportDate" runat="server" Title="Schedule Date" Bind="Schedule.TimeSchedule.StartingDate" />
    <wrx:GridColumn ID="gcMultipleRoutes" runat="server" Title="Routes" Bind="ReadingExportRoutes.Count" />
    <wrx:GridColumn ID="gcRerunNumber" runat="server" Title="Rerun Number" Bind="LatestReadingExportActivity.RerunNumber" />
    <wrx:GridColumn ID="gcStatus" runat="server" Title="Status of Last Run" Bind="LatestReadingExportActivity.Status" />
    <wrx:GridColumn ID="gcFileName" runat="server" Title="File Name" Bind="LatestReadingExportActivity.FileName" />
    <wrx:GridColumn ID="gcTemplate" runat="server" Title="Template" Bind="ExportTemplateFile" />
    <wrx:GridColumn ID="gcImportDate" runat="server" Title="Import Date" Bind="LinkedReadingImportSchedule.Schedule.TimeSchedule.StartingDate" MethodArgBind="LinkedReadingImportSchedule.ReadingImportScheduleKey" Method="OnClickOpenWaterMeterImportInfoviewer" />
  </wrx:Grid>
</wrx:GroupArea>
