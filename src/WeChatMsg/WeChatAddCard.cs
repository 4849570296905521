/*
 * Builds the parameters a page needs to add a WeChat card through the JS-SDK. GetAddCard reads the
 * card id from configuration and takes the current Unix time and a fixed nonce. GetSignature then
 * fetches a card ticket from the configured token service, sorts the ticket, timestamp, card id
 * and nonce with DictionarySort, concatenates them and hashes the result with SHA-1. The
 * signature, nonce and timestamp end up in cardExt, and success is reported by an empty error
 * message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using System.Configuration;
using System.Data;

namespace WeChatProc.WeChatMsg
{
    /// <summary>
    /// GetAddCard fills only cardid and cardExt. The top-level timestamp, nonceStr and signature
    /// stay at their defaults.
    /// </summary>
    public class WeiXinJSSDKAddCardConfig
    {
        public int timestamp = 0;
        public string nonceStr = string.Empty;
        public string signature = string.Empty;
        public string cardid = string.Empty;
        public cardExt cardExt = new cardExt();

    }

    /// <summary>
    /// GetAddCard fills timestamp, nonce_str and signature. code and openid stay empty.
    /// </summary>
    public class cardExt
    {
        public int timestamp = 0;
        public string code = string.Empty;
        public string openid = string.Empty;
        public string nonce_str = string.Empty;
        public string signature = string.Empty;
    }
    
    public class WeChatAddCard
    {
        /// <summary>
        /// 时间戳
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private static int ConvertDateTimeInt(System.DateTime time)
        {
            // The legacy TimeZone API treats the unspecified-kind epoch as UTC and converts it to
            // local time. Subtracting it from a local time therefore gives seconds since
            // 1970-01-01 UTC.
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            return (int)(time - startTime).TotalSeconds;
        }
        /// <summary>
        /// 获取weixinSign
        /// </summary>
        /// <returns></returns>
        private static string GetSignature(long timestamp, string  nonceStr,string cardid, out string msg)
        {
            msg = string.Empty;
            try
            {
                msg = string.Empty;
                string url = System.Configuration.ConfigurationManager.AppSettings["tokenInterfaceUrl"] + "?func=JssdkTicketWxcard";
                string Jsapi_ticket = string.Empty;
                // The ticket is the raw response body. msg is filled by the post and passed back
                // out, and GetAddCard uses it as its success test.
                CommonFunction.SendHttpPostRequest(out msg, url, "", out Jsapi_ticket);

                string WeiXinJsApiTicket = Jsapi_ticket;
                ArrayList list = new ArrayList();
                list.Add(WeiXinJsApiTicket);
                list.Add(timestamp.ToString());
                list.Add(cardid);
                list.Add(nonceStr);
                // Sorting makes the concatenation independent of insertion order. For example,
                // "b1", "a22", "a2" sort to "a2", "a22", "b1".
                list.Sort(new DictionarySort());

                string str = "";
                for (int i = 0; i < list.Count; i++)
                {
                    str += list[i];
                }
                return Get_SHA_Method1(str);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return string.Empty;
            }
        }

        public class DictionarySort : System.Collections.IComparer
        {
            /// <summary>
            /// Ordinal character-by-character comparison. When one string is a prefix of the other,
            /// the shorter sorts first: "ab" vs "abc" returns 2 - 3 = -1, while "abd" vs "abc"
            /// returns 1 at index 2.
            /// </summary>
            public int Compare(object oLeft, object oRight)
            {
                string sLeft = oLeft as string;
                string sRight = oRight as string;
                int iLeftLength = sLeft.Length;
                int iRightLength = sRight.Length;
                for (int index = 0; (index < iLeftLength) && (index < iRightLength); index++)
                {
                    if (sLeft[index] < sRight[index])
                        return -1;

                    else if (sLeft[index] > sRight[index])
                        return 1;
                }
                return iLeftLength - iRightLength;
            }
        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        private static string Get_SHA_Method1(string strSource)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            // Hashes the bytes in the system's default ANSI code page. The 20-byte digest becomes
            // 40 lowercase hex characters once the dashes are removed.
            return BitConverter.ToString(sha1.ComputeHash(Encoding.Default.GetBytes(strSource))).Replace("-", "").ToLower();
        }


        /// <summary>
        /// 返回通用JsSDK需要的参数
        /// </summary>
        /// <param name="msg">错误原因</param>
        /// <param name="ErrorMsg">提示1</param>
        /// <returns>失败返回NULL</returns>
        public static bool GetAddCard(out string msg, out string ErrorMsg, out WeiXinJSSDKAddCardConfig card)
        {
            msg = string.Empty;
            ErrorMsg = string.Empty;
            card = new WeiXinJSSDKAddCardConfig();
            card.cardid = System.Configuration.ConfigurationManager.AppSettings["card_id"].ToString();


            int weixintimestamp = ConvertDateTimeInt(System.DateTime.Now);
            // The same fixed value goes into the signature input and into cardExt.nonce_str, so
            // the two always agree.
            string noncestr = "kjkjkjkjljkjjjjkj";
            
            string weixinSign = GetSignature(Convert.ToInt64(weixintimestamp), noncestr, card.cardid, out msg);
            card.cardExt.nonce_str = noncestr;
            card.cardExt.timestamp = weixintimestamp;
            card.cardExt.signature = weixinSign;
            // True only when GetSignature left msg empty. On failure weixinSign is empty and is
            // still copied into cardExt.
            return msg.Length == 0;
        }
    }
}
