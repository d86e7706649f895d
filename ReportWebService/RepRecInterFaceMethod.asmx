<%@ WebService Language="C#" Class="ReportWebService.RepRecInterFaceMethod" %>
