<%@ WebHandler Language="C#" Class="Services.ReportService" %>
