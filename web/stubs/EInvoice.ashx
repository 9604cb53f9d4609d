<%@ WebHandler Language="C#" Class="Services.EInvoice" %>
