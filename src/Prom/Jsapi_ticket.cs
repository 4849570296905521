/*
 * Returns the current jsapi_ticket, read from the result of
 * WeChatProc.Access_token.GetAccess_token.
 */
namespace BravaLia.CrmWeb.Prom
{
    public class Jsapi_ticket
    {
        /// <summary>
        /// 当前有效的jsapi_ticket，随access_token一起获取
        /// </summary>
        public static string IsJsapi_ticket()
        {
            // Nothing is stored here, so each call asks GetAccess_token again.
            return WeChatProc.Access_token.GetAccess_token().ticket;
        }
    }
}
