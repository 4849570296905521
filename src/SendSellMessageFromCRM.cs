/*
 * Request shapes for CRM activity messages. SendSellMessageFromCRM names the activity by number
 * together with recipient, template and link. SendSellMessageCRMItem carries the same header
 * fields plus the first, keyword1 to keyword5 and remark texts as flat strings rather than
 * SendSellMessageDetail objects, and a poststr string.
 */
namespace WeChatProc
{
    /// <summary>
    /// CRM活动消息发送声明
    /// </summary>
    public class SendSellMessageFromCRM
    {
        public int activityid;
        public string touser = string.Empty;
        public string template_id = string.Empty;
        public string topcolor = "#000";
        public string url = "";
    }

    /// <summary>
    /// CRM活动请求消息内容
    /// </summary>
    public class SendSellMessageCRMItem
    {
        public string touser = string.Empty;
        public string template_id = string.Empty;
        public string topcolor = "#000";
        public string url = "";

        public string first = string.Empty;
        public string keyword1 = string.Empty;
        public string keyword2 = string.Empty;
        public string keyword3 = string.Empty;
        public string keyword4 = string.Empty;
        public string keyword5 = string.Empty;
        public string remark = string.Empty;
        public string poststr = string.Empty;
    }
}
