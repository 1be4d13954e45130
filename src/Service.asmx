<%@ WebService Language="C#" Class="ServerSoapExtension.Service" %>
