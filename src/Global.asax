<%@ Application Inherits="TelsaVex.MvcApplication" Language="C#" %>
