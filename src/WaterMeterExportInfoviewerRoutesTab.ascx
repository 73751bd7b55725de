<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:CheckBox ID="chkAllowOutStanding" runat="server" Text="Allow outstanding routes" Method="OnChangeAllowOutStanding" Enabled="false" />
<wrx:Grid ID="grdRoute" runat="server" KeyColumn="gcRouteKey" AddMethod="OnAddReadingExportRoute" DeleteMethod="OnDeleteRoute">
  <wrx:GridColumn ID="gcRouteKey" runat="server" HideAlways="true" />
  <wrx:GridColumn ID="gcRouteCycleCode" runat="server" Title="Cycle" />
  <wrx:GridColumn ID="gcRouteId" runat="server" Title="Route" />
  <wrx:GridColumn ID="gcRouteDescription" runat="server" Title="Description" />
  <wrx:GridColumn ID="gcNextReadingDate" runat="server" Title="Next Reading Date" />
  <wrx:GridColumn ID="gcTimeInterval" runat="server" Title="Interval" />
  <wrx:GridColumn ID="gcTimeIntervalUnit" runat="server" Title="Unit" />
  <wrx:GridColumn ID="gcFrequency" runat="server" Title="Frequency" />
  <wrx:GridColumn ID="gcExportDate" runat="server" Title="Export Date" />
  <wrx:GridColumn ID="gcIsScheduled" runat="server" Title="Scheduled" />
  <wrx:GridColumn ID="gcIsOutStanding" runat="server" Title="Outstanding" />
  <wrx:GridColumn ID="gcIsOverWritten" runat="server" Title="Overwritten" />
  <wrx:GridColumn ID="gcMode" runat="server" HideAlways="true" />
</wrx:Grid>
<wrx:Button ID="btnScheduleRun" runat="server" Text="Schedule" Method="OnScheduleRun" />
