<%@ WebHandler Language="C#" Class="OAEngine.Handler" %>
