<%@ Application Inherits="ObroLor.Api.WebApiApplication" Language="C#" %>
