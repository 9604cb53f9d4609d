<%@ WebHandler Language="C#" Class="Services.PayInterface" %>
