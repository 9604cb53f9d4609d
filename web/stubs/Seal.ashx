<%@ WebHandler Language="C#" Class="Services.Seal" %>
