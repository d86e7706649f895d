<%@ WebService Language="C#" Class="ReportWebService.ReceiveService" %>
