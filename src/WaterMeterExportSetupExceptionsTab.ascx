<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterMeterExportSetupExceptionsTab" %>
<%@ Register TagPrefix="wrx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<wrx:GroupArea ID="GroupArea1" runat="server" Title="User Exception Codes">
  <wrx:Grid ID="grdCycleReadingExportExceptions" runat="server" Bind="BatchProcessExceptionCollection" KeyColumn="gcBatchProcessExceptionKey"
      AddMethod="OnAddUserExceptionCode" DeleteMethod="OnDeleteBatchProcessException" UpdateMethod="OnChangeBatchProcessException">
    <wrx:GridColumn ID="gcBatchProcessExceptionKey" runat="server" Bind="BatchProcessExceptionKey" HideAlways="true" />
    <wrx:GridColumn ID="gcCode" runat="server" Title="Code" Bind="UserExceptionCode.Code" />
    <wrx:GridColumn ID="gcDesciption" runat="server" Title="Description" Bind="UserExceptionCode.Description" />
    <wrx:GridColumn ID="gcEffectiveDate" runat="server" Title="Effective Date" Bind="UserExceptionCode.EffectiveDate" />
    <wrx:GridColumn ID="gcExpireDate" runat="server" Title="Expire Date" Bind="UserExceptionCode.ExpireDate" />
    <wrx:GridColumn ID="gcProceedTo" runat="server" Title="Proceed To" Bind="SeverityLevel" EditType="DropDown" EnumType="Welririx.Core.BatchProcessing.UserExceptionSeverityLevel" />
  </wrx:Grid>
</wrx:GroupArea>
