<%@ WebHandler Language="C#" Class="Services.BankTL" %>
