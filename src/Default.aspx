<%@ Page Language="C#" AutoEventWireup="false" EnableSessionState="true" %>
<!DOCTYPE html>
<html>
<head><title>Water Meter Reading Export</title></head>
<body style="font-family:sans-serif">
<%= Welririx.UI.Web.AppletHandler.TakeSessionMessage() %>
<h2>Water Meter Reading Export</h2>
<ul id="wrxEntries">
  <li><a href="Applet.axd?moniker=Welririx.MeterManagement.Water.WaterMeterExportSetupApplet">Meter Reading Export Setup</a></li>
  <li><a href="Applet.axd?moniker=Welririx.MeterManagement.Water.WaterMeterExportCreateScheduleApplet">Create Meter Reading Export Schedule</a></li>
  <li><a href="Applet.axd?moniker=Welririx.MeterManagement.Water.WaterMeterExportLookupApplet">Meter Reading Export Lookup</a></li>
  <li><a href="Applet.axd?moniker=Welririx.Core.BatchProcessing.TaskManagerApplet">Task Manager</a></li>
</ul>
</body>
</html>
