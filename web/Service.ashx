<%@ WebHandler Language="C#" Class="Libraries.Service" %>
