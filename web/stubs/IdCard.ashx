<%@ WebHandler Language="C#" Class="Services.IdCard" %>
