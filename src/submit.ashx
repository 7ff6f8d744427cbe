<%@ WebHandler Language="C#" Class="WebUI.Submit" %>
