<%@ WebService Language="C#" Class="DAWebService" %>
