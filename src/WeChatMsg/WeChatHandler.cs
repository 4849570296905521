/*
 * Answers WeChat's server callbacks. A GET is checked by sorting the configured token, timestamp
 * and nonce ordinally, joining and hashing them, and comparing the hash with signature; on a match
 * echostr is echoed, otherwise the reply is empty. A POST body is decrypted when encrypt_type is
 * aes, turned into a reply by WeChatInterface.ReplyMsg, re-encrypted when non-empty and written
 * back as XML.
 */
using System;
using System.Configuration;
using System.Web;

namespace WeChatProc.WeChatMsg
{
    /// <summary>
    /// 微信服务器回调入口：GET为服务器验证，POST为消息（安全模式下加解密）
    /// </summary>
    public class WeChatHandler : IHttpHandler
    {
        /// <summary>
        /// Reuse is allowed because the handler keeps no per-request fields; all state lives in
        /// ProcessRequest's locals.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            string sTimeStamp = request.QueryString["timestamp"];
            string sNonce = request.QueryString["nonce"];
            if (request.HttpMethod == "GET")
            {
                string[] arr = { ConfigurationManager.AppSettings["token"], sTimeStamp, sNonce };
                Array.Sort(arr, StringComparer.Ordinal);
                if (CommonFunction.Get_SHA_Method1(string.Join("", arr)) == request.QueryString["signature"])
                {
                    context.Response.Write(request.QueryString["echostr"]);
                }
                return;
            }
            string sMsg = string.Empty;
            string sPostData = CommonFunction.Get_POST_Str(context);
            bool isAes = request.QueryString["encrypt_type"] == "aes";
            // DecryptMsg writes the plaintext over sPostData; a non-zero result ends the request
            // with an empty reply.
            if (isAes && CommonFunction.DecryptMsg(request.QueryString["msg_signature"], sTimeStamp, sNonce, sPostData, ref sPostData) != 0)
            {
                return;
            }
            string sXml = WeChatInterface.ReplyMsg(out sMsg, sPostData);
            if (isAes && sXml.Length > 0)
            {
                CommonFunction.EncryptMsg(sXml, sTimeStamp, sNonce, ref sXml);
            }
            context.Response.ContentType = "text/xml";
            context.Response.Write(sXml);
        }
    }
}
