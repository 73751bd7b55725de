<%@ Control Language="C#" AutoEventWireup="true" Inherits="Welririx.MeterManagement.Water.WaterMeterExportLookupSelfImportTypeTab" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="gaReadingImportSelfImportTypeSearchResults" runat="server" Title="Self Import Schedules">
  <wrx:Grid ID="gdReadingImportSelfImportTypeSearchResults" runat="server" Bind="ReadingImportSchedulesSelfImport" KeyColumn="gcReadingImportScheduleKey">
    <wrx:GridColumn ID="gcReadingImportScheduleKey" runat="server" Title="Schedule" Bind="ReadingImportScheduleKey" />
    <wrx:GridColumn ID="gcImportType" runat="server" Title="Import Type" Bind="ImportType" />
    <wrx:GridColumn ID="gcRerunNumber" runat="server" Title="Run Number" Bind="ImportRunNumber" />
    <wrx:GridColumn ID="gcStatus" runat="server" Title="Status of Last Run" Bind="LatestReadingImportActivity.Status" />
    <wrx:GridColumn ID="gcImportDate" runat="server" Title="Import Date" Bind="Schedule.TimeSchedule.StartingDate" />
  </wrx:Grid>
</wrx:GroupArea>
