<%@ WebHandler Language="C#" Class="WeChatProc.WeChatMsg.WeChatHandler" %>
