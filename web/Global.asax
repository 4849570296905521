<%@ Application Language="C#" %>
<script runat="server">
    void Application_Start(object sender, EventArgs e)
    {
        string sMsg, show;
        WeChatProc.WeChatMsg.WeChatSetLocationCache.SetMenu(out sMsg, out show);
        WeChatProc.WeChatMsg.WeChatSetLocationCache.SetUserAttention(out sMsg, out show);
        WeChatProc.WeChatPlat.WeChatPlatform.InitiateData();
    }
</script>
