<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.MeterExportTaskRun" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="gaBlank" runat="server" Title="Meter Export Task" />
<wrx:Label ID="lblMessage" runat="server" />
