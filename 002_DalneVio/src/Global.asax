<%@ Application Codebehind="Global.asax.cs" Inherits="DalneVio.MvcApplication" Language="C#" %>
