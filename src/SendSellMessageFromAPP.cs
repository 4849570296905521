/*
 * Request bodies for template messages. SendSellMessage wraps SendSellMessageItemNew slots and
 * SendSellMessagePark wraps SendSellMessageItem slots. SendSellMessageFromAPP wraps
 * SendSellMessageItemapp slots and has a form_id in place of topcolor and url.
 */
namespace WeChatProc
{
    public class SendSellMessage
    {
        public SendSellMessageItemNew data;
        public string touser = string.Empty;
        public string template_id = string.Empty;
        public string topcolor = "#000";
        public string url = "";
    }

    public class SendSellMessagePark
    {
        public SendSellMessageItem data;
        public string touser = string.Empty;
        public string template_id = string.Empty;
        public string topcolor = "#000";
        public string url = "";
    }

    /// <summary>
    /// 小程序消息发送声明
    /// </summary>
    public class SendSellMessageFromAPP
    {
        public SendSellMessageItemapp data;
        public string touser = string.Empty;
        public string template_id = string.Empty;
        public string form_id = string.Empty;
    }
}
