<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:Grid ID="gdScheduledExportHistory" runat="server" KeyColumn="gcReadingExportActivityKey" SelectMethod="onActivitySelectShowReadingExportRouteDetails">
  <wrx:GridColumn ID="gcReadingExportActivityKey" runat="server" HideAlways="true" />
  <wrx:GridColumn ID="gcActivityStartDateTime" runat="server" Title="Started" />
  <wrx:GridColumn ID="gcActivityStopDateTime" runat="server" Title="Stopped" />
  <wrx:GridColumn ID="gcRunDuration" runat="server" Title="Duration" />
  <wrx:GridColumn ID="gcSchdFileName" runat="server" Title="File" />
  <wrx:GridColumn ID="gcActivityStatus" runat="server" Title="Status" />
  <wrx:GridColumn ID="gcRunNumber" runat="server" Title="Run" />
  <wrx:GridColumn ID="gcRerunNumber" runat="server" Title="Rerun" />
  <wrx:GridColumn ID="gcNoOfExportedMeters" runat="server" Title="Exported Meters" />
  <wrx:GridColumn ID="gcNoOfExcepMeters" runat="server" Title="Exception Meters" />
  <wrx:GridColumn ID="gcAddedBy" runat="server" Title="Added By" />
</wrx:Grid>
<wrx:Button ID="btnActivityExportedMeters" runat="server" Text="Exported Meters" Method="OnClickShowActivityBasedExportedMetersDetail" />
<wrx:Button ID="btnActivityExceptionMeters" runat="server" Text="Exception Meters" Method="OnClickShowActivityBasedExceptionMetersDetail" />
<wrx:Grid ID="gdReadingExportRouteDetails" runat="server" Bind="ReadingExportRouteDetails" KeyColumn="gcReadingExportRouteDetailKey">
  <wrx:GridColumn ID="gcReadingExportRouteDetailKey" runat="server" Bind="ReadingExportRouteDetailKey" HideAlways="true" />
  <wrx:GridColumn ID="gcRouteId" runat="server" Title="Route" Bind="Route.RouteId" />
  <wrx:GridColumn ID="gcFileName" runat="server" Title="File" Bind="FileName" />
  <wrx:GridColumn ID="gcStatus" runat="server" Title="Status" Bind="Status" />
  <wrx:GridColumn ID="gcExportedMeters" runat="server" Title="Exported Meters" Bind="ExportedMeters" />
  <wrx:GridColumn ID="gcExceptionMeters" runat="server" Title="Exception Meters" Bind="ExceptionMeters" />
</wrx:Grid>
<wrx:Button ID="btnRouteExportedMeters" runat="server" Text="Exported Meters" Method="OnClickShowRouteBasedExportedMetersDetail" />
<wrx:Button ID="btnRouteExceptionMeters" runat="server" Text="Exception Meters" Method="OnClickShowRouteBasedExceptionMetersDetail" />
