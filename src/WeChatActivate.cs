/*
 * Wraps WeChat membership-card endpoints and the mini-program jscode2session login. Each call
 * follows one path: serialize the request with Json.NET, strip null pairs and unwrap embedded JSON
 * strings, log the body through WriteDataLog, post it with SendToWeChat.WXRequestString, log the
 * reply, then check the reply's error fields. Results come back through respMsg and a bool that is
 * true only while respMsg stays empty. Exceptions are caught and turned into a prefixed message.
 * ActivateCode also forwards the bind to a LAN interface, but only after WeChat answers ok.
 */
using BravaLia.Pub;
using LitJson;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.Configuration;

namespace WeChatProc
{
    /// <summary>
    ///  微信会员卡接口
    /// </summary>
    public class WeChatActivate
    {
        /// <summary>
        /// Appends one entry to a DailyLogFileWriter built from the log.messagejson app setting
        /// under the name datalog, keyed by today's date as yyyy-MM-dd. A null entry is written as
        /// an empty string. A new writer is created and closed on every call.
        /// </summary>
        public static void WriteDataLog(string sb)
        {
            DateTime now = DateTime.Now;
            DateTime logTime = DateTime.Now;

            DailyLogFileWriter writer2 = new DailyLogFileWriter(ConfigurationManager.AppSettings["log.messagejson"], "datalog");
            writer2.Write(logTime.ToString("yyyy-MM-dd"), sb == null ? "" : sb);
            writer2.Close();
        }
        /// <summary>
        /// 激活
        /// </summary>
        public static Boolean GetCode(out string respMsg, out Wechatcode code, Wechatencryptcode msgData)
        {
            // Outputs are assigned before the try so they hold defaults if serialization or the
            // request throws; in that case code stays an empty Wechatcode.
            respMsg = string.Empty;
            code = new Wechatcode();
            try
            {
                string strError = "";
                string str = JsonConvert.SerializeObject(msgData);
                // Drops each property whose value is null, but only when a comma precedes it, so a
                // null first property survives; e.g. {"a":1,"b":null} becomes {"a":1}.
                str = Regex.Replace(str, ",\"[^\"]+\":null", "");
                // Turns string properties that hold JSON text into nested objects:
                // {"a":"{\"b\":1}"} first loses the escapes, giving {"a":"{"b":1}"}, then the
                // quotes around the braces, giving {"a":{"b":1}}. Any other string containing an
                // escaped quote or a quoted brace is altered the same way.
                str = str.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                WriteDataLog("\r\n send" + str + "----------" + DateTime.Now + "---------" + "\r\n");
                string url = "https://api.weixin.qq.com/card/code/decrypt?access_token=ACCESSTOKEN";
                
                string codeJson = "";
                // Success is judged only from errmsg in the reply body parsed below, not from
                // strError.
                SendToWeChat.WXRequestString(out strError, out codeJson, url, true, str);
                WriteDataLog("\r\n end" + codeJson + "----------" + DateTime.Now + "---------" + "\r\n");
                code = JsonConvert.DeserializeObject<Wechatcode>(codeJson);
                // Any errmsg other than the literal ok becomes respMsg, so the method returns
                // false, yet the parsed reply is still handed back in code.
                if (code.errmsg != "ok")
                {
                    respMsg = code.errmsg;
                }
            }
            catch (Exception ex)
            {
                // The fixed prefix sets locally raised failures, such as unparsable JSON or a
                // failed request, apart from errmsg texts returned by WeChat.
                respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
            }
            return respMsg.Length > 0 ? false : true;

        }
        /// <summary>
        /// 获取高级跳转外链
        /// </summary>
        public static Boolean GetUrl(out string respMsg, out Wechaturl url, Wechatgeturl msgData)
        {
            // Same flow as GetCode against the activation-link endpoint. The parsed Wechaturl is
            // handed back even when errmsg is not ok, so the bool must be checked before using it.
            respMsg = string.Empty;
            url = new Wechaturl();
            try
            {
                string strError = "";
                string str = JsonConvert.SerializeObject(msgData);
                str = Regex.Replace(str, ",\"[^\"]+\":null", "");
                str = str.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                WriteDataLog("\r\n send" + str + "----------" + DateTime.Now + "---------" + "\r\n");
                string url2 = "https://api.weixin.qq.com/card/membercard/activate/geturl?access_token=ACCESSTOKEN";

                string urlJson = "";
                SendToWeChat.WXRequestString(out strError, out urlJson, url2, true, str);
                WriteDataLog("\r\n end" + urlJson + "----------" + DateTime.Now + "---------" + "\r\n");
                url = JsonConvert.DeserializeObject<Wechaturl>(urlJson);
                if (url.errmsg != "ok")
                {
                    respMsg = url.errmsg;
                }
            }
            catch (Exception ex)
            {
                respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
            }
            return respMsg.Length > 0 ? false : true;

        }
        /// <summary>
        /// 绑定code
        /// </summary>
        public static Boolean ActivateCode(out string respMsg, WechatActivateCode msgData)
        {
            respMsg = string.Empty;
            // Only card_id, code and membership_number are set on the object sent to WeChat. The
            // LAN call below receives the whole msgData instead.
            WechatActivateCode2 msgDatanew = new WechatActivateCode2();
            try
            {
                string strError = "";
                msgDatanew.card_id = msgData.card_id;
                msgDatanew.code = msgData.code;
                msgDatanew.membership_number = msgData.membership_number;
                string str = JsonConvert.SerializeObject(msgDatanew);
                str = Regex.Replace(str, ",\"[^\"]+\":null", "");
                str = str.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                WriteDataLog("\r\n send" + str + "----------" + DateTime.Now + "---------" + "\r\n");
                string url = "https://api.weixin.qq.com/card/membercard/activate?access_token=ACCESSTOKEN";

                string result = "";
                SendToWeChat.WXRequestString(out strError, out result, url, true, str);
                WriteDataLog("\r\n end" + result + "----------" + DateTime.Now + "---------" + "\r\n");
                WechatBack wechatdata = JsonConvert.DeserializeObject<WechatBack>(result);
                if (wechatdata.errmsg != "ok")
                {
                    respMsg = wechatdata.errmsg;
                }
                else
                {
                    // Reached only after WeChat answers ok, so a card WeChat refused is never sent
                    // to the LAN interface. The target is the lanInterfaceUrl setting followed
                    // directly by the WXHandler.ashx path, so the setting needs its trailing
                    // slash.
                    string urlLan = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WXHandler.ashx?service=WeChat.submitWeChatBindCode";
                    string ss = JsonConvert.SerializeObject(msgData);
                    ss = Regex.Replace(ss, ",\"[^\"]+\":null", "");
                    ss = ss.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                    string sWechatInfo = string.Empty;
                    // A failed LAN post makes the method return false even though WeChat has
                    // already activated the card, so false here does not mean nothing changed on
                    // the WeChat side.
                    if (!CommonFunction.SendHttpPostRequest(out strError, urlLan, ss, out sWechatInfo))
                    {
                        respMsg = strError;
                    }
                }
            }
            catch (Exception ex)
            {
                respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
            }
            return respMsg.Length > 0 ? false : true;

        }
        /// <summary>
        /// 解绑
        /// </summary>
        public static Boolean unActivateCode(out string respMsg, WechatUnActivateCode msgData)
        {
            // Same serialize, log, post and errmsg check as GetCode against the unactivate
            // endpoint; respMsg is the only output.
            respMsg = string.Empty;
            try
            {
                string strError = "";
                string str = JsonConvert.SerializeObject(msgData);
                str = Regex.Replace(str, ",\"[^\"]+\":null", "");
                str = str.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                WriteDataLog("\r\n send" + str + "----------" + DateTime.Now + "---------" + "\r\n");
                string url = "https://api.weixin.qq.com/card/membercard/unactivate?access_token=ACCESSTOKEN";

                string result = "";
                SendToWeChat.WXRequestString(out strError, out result, url, true, str);
                WriteDataLog("\r\n end" + result + "----------" + DateTime.Now + "---------" + "\r\n");
                WechatBack wechatdata = JsonConvert.DeserializeObject<WechatBack>(result);
                if (wechatdata.errmsg != "ok")
                {
                    respMsg = wechatdata.errmsg;
                }
            }
            catch (Exception ex)
            {
                respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
            }
            return respMsg.Length > 0 ? false : true;

        }
        /// <summary>
        /// 获取信息
        /// </summary>
        public static Boolean GetInfo(out string respMsg, out string msg, Wechatinfo msgData)
        {
            respMsg = string.Empty;
            msg = string.Empty;
            try
            {
                string strError = "";
                string str = JsonConvert.SerializeObject(msgData);
                str = Regex.Replace(str, ",\"[^\"]+\":null", "");
                str = str.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                WriteDataLog("\r\n send" + str + "----------" + DateTime.Now + "---------" + "\r\n");
                string url = "https://api.weixin.qq.com/card/membercard/activatetempinfo/get?access_token=ACCESSTOKEN";
                
                // The raw reply text is handed back through msg exactly as received. It is parsed
                // here only to read errmsg, so callers must parse the full content themselves.
                SendToWeChat.WXRequestString(out strError, out msg, url, true, str);
                WriteDataLog("\r\n end" + msg + "----------" + DateTime.Now + "---------" + "\r\n");
                WechatBack wechatdata = JsonConvert.DeserializeObject<WechatBack>(msg);
                if (wechatdata.errmsg != "ok")
                {
                    respMsg = wechatdata.errmsg;
                }
            }
            catch (Exception ex)
            {
                respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
            }
            return respMsg.Length > 0 ? false : true;

        }
        /// <summary>
        /// 获取信息
        /// </summary>
        public static Boolean GetuserInfo(out string respMsg, out Wechatappgetuserinfo userinfo, Wechatgetuserinfo msgData)
        {
            respMsg = string.Empty;
            // Starts as an empty object so callers get a non-null value when the request throws
            // before parsing.
            userinfo = new Wechatappgetuserinfo();
            try
            {
                string strError = "";
                string str = JsonConvert.SerializeObject(msgData);
                str = Regex.Replace(str, ",\"[^\"]+\":null", "");
                str = str.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                WriteDataLog("\r\n send" + str + "----------" + DateTime.Now + "---------" + "\r\n");
                // The hykappId and hykappsecret settings and the caller's code travel in the query
                // string; the serialized msgData is passed as the body as well.
                string url = "https://api.weixin.qq.com/sns/jscode2session?appid=" + ConfigurationManager.AppSettings["hykappId"] + "&secret=" + ConfigurationManager.AppSettings["hykappsecret"] + "&js_code=" + msgData.code + "&grant_type=authorization_code";
                
                string result = string.Empty;
                SendToWeChat.WXRequestString(out strError,out result, url, true, str);
                WriteDataLog("\r\n end" + result + "----------" + DateTime.Now + "---------" + "\r\n");              
                userinfo = JsonConvert.DeserializeObject<Wechatappgetuserinfo>(result);
                // The check tests errcode against an empty string, not errmsg against "ok". A
                // reply with no errcode keeps the field's empty default, so it counts as success.
                if (userinfo.errcode != "")
                {
                    respMsg = userinfo.errmsg;
                }
            }
            catch (Exception ex)
            {
                respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
            }
            return respMsg.Length > 0 ? false : true;

        }

        /// <summary>
        /// Read once when the type initializes. A missing setting yields false through
        /// Convert.ToBoolean, while any text other than true or false (in any case) makes the type
        /// initializer throw.
        /// </summary>
        private static bool V_CrmDbCharSetIsNotChinese = Convert.ToBoolean(ConfigurationManager.AppSettings["CrmDbCharSetIsNotChinese"]);
        
    }
}
