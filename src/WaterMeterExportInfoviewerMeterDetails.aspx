<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportInfoViewerMeterDetails" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<!DOCTYPE html>
<html>
<head><title>Meter Details</title></head>
<body>
<form id="form1" runat="server">
  <wrx:TabPane ID="tpMeterDetails" runat="server">
    <wrx:TabPage ID="tbpExportedMeters" runat="server" Title="Exported Meters" Method="OnClickExportedMeters" />
    <wrx:TabPage ID="tbpExceptionMeters" runat="server" Title="Exception Meters" Method="OnClickExceptionMeters" />
  </wrx:TabPane>
  <wrx:NavigationBar ID="NavBar" runat="server">
    <wrx:Button ID="nbClose" runat="server" Text="Close" Action="Close" />
  </wrx:NavigationBar>
</form>
</body>
</html>
