<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<!DOCTYPE html>
<html>
<head><title>Create Meter Reading Export Schedule</title></head>
<body>
<form id="form1" runat="server">
  <wrx:GroupArea ID="GroupArea1" runat="server">
    <wrx:TabPane ID="tpCycleMeterExport" runat="server">
      <wrx:TabPage ID="tabExportOptions" runat="server" Title="Export Options" Method="OnClickExportOptionsTab" />
      <wrx:TabPage ID="tabRoutes" runat="server" Title="Routes" Method="OnClickRoutesTab" />
    </wrx:TabPane>
    <wrx:NavigationBar ID="NavBar" runat="server">
      <wrx:Button ID="nbSave" runat="server" Text="Save" Action="Save" />
      <wrx:Button ID="Spacer" runat="server" />
      <wrx:Button ID="nbClose" runat="server" Text="Close" Action="Close" />
    </wrx:NavigationBar>
  </wrx:GroupArea>
</form>
</body>
</html>
