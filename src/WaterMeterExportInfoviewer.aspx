<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.InfoViewerPage" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<!DOCTYPE html>
<html>
<head><title>Reading Export Infoviewer</title></head>
<body>
<form id="form1" runat="server">
  <wrx:TabPane ID="tpCycleMeterExport" runat="server">
    <wrx:TabPage ID="tabRoutes" runat="server" Title="Routes" Method="OnClickRoutesTab" />
    <wrx:TabPage ID="tabExportOptions" runat="server" Title="Export Options" Method="OnClickExportOptionsTab" />
  </wrx:TabPane>
  <wrx:NavigationBar ID="NavBar" runat="server">
    <wrx:Button ID="btnDeleteSchedule" runat="server" Text="Delete Schedule" Method="OnDeleteExportSchedule" />
    <wrx:Button ID="nbClose" runat="server" Text="Close" Action="Close" />
  </wrx:NavigationBar>
</form>
</body>
</html>
