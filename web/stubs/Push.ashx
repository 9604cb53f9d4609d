<%@ WebHandler Language="C#" Class="Services.Push" %>
