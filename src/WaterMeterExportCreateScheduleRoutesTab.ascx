<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportCreateScheduleRoutesTab" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="gaCycle" runat="server">
  <wrx:CheckBox ID="chkAllowOutStanding" runat="server" Text="Allow outstanding routes" Method="OnChangeAllowOutStanding" Enabled="false" />
  <wrx:CheckBox ID="chkDisableAutoScheduling" runat="server" Text="Disable auto scheduling" Method="OnChangeDisableAutoScheduling" />
</wrx:GroupArea>
<wrx:GroupArea ID="gaRoute" runat="server" Title="Routes">
  <wrx:Grid ID="grdRoute" runat="server" KeyColumn="gcRouteKey" AddMethod="OnAddReadingExportRoute" DeleteMethod="OnDeleteRoute" UpdateMethod="OnUpdateRoute">
    <wrx:GridColumn ID="gcRouteKey" runat="server" HideAlways="true" />
    <wrx:GridColumn ID="gcRouteCycleCode" runat="server" Title="Cycle" />
    <wrx:GridColumn ID="gcRouteId" runat="server" Title="Route" />
    <wrx:GridColumn ID="gcRouteDescription" runat="server" Title="Description" />
    <wrx:GridColumn ID="gcNextReadingDate" runat="server" Title="Next Reading Date" EditType="Date" />
    <wrx:GridColumn ID="gcTimeInterval" runat="server" Title="Interval" EditType="Text" />
    <wrx:GridColumn ID="gcTimeIntervalUnit" runat="server" Title="Unit" EditType="DropDown" EnumType="Welririx.MeterManagement.Water.TimeUnit" />
    <wrx:GridColumn ID="gcFrequency" runat="server" Title="Frequency" />
    <wrx:GridColumn ID="gcExportDate" runat="server" Title="Export Date" />
    <wrx:GridColumn ID="gcIsScheduled" runat="server" Title="Scheduled" />
    <wrx:GridColumn ID="gcIsOutStanding" runat="server" Title="Outstanding" />
  </wrx:Grid>
</wrx:GroupArea>
