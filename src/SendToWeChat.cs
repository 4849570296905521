/*
 * Wraps calls to the WeChat server API and to an internal LAN interface, and holds the data shapes
 * those calls exchange. WXRequestString is the main entry: it gets a token from
 * Access_token.GetAccess_token, puts it into the URL, sends through CommonFunction's GET or POST
 * helpers, and turns any error code in the reply into a message. GetAccess_token first asks the
 * LAN handler for a stored token and falls back to the WeChat token and ticket endpoints when that
 * token is missing or expired, then posts the fresh result back to the handler. CommonFunction
 * also wraps message encryption, SHA-1 signing, request-body reading and log writing, and it sets
 * process-wide ServicePointManager options on every HTTPS call. The remaining classes are plain
 * field containers for JSON, with one lock-guarded counter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using System.IO;
using System.Net;
using System.Web;
using System.Security.Cryptography;

namespace WeChatProc
{
    #region SendToWeChat
    /// <summary>
    /// 一些公用函数
    /// </summary>
    public class SendToWeChat
    {
        /// <summary>
        /// Returns true only when sMsg ends up empty, so a transport failure, a JSON parse failure
        /// and a mapped WeChat error code all yield false, with the reason in sMsg; getJsonString
        /// keeps the raw reply body in each case.
        /// </summary>
        public static bool WXRequestString(out string sMsg, out string getJsonString, string postUrl, bool isPost, string postJson = "")
        {
            sMsg = string.Empty;
            string sAccesstoken;
            Access_token accecctokenItem = new Access_token();
            accecctokenItem = Access_token.GetAccess_token();
            sAccesstoken = accecctokenItem.access_token;
            bool bRet = false;
            // The URL must contain the literal text ACCESSTOKEN at each spot where the token
            // belongs; every occurrence is replaced, and a URL without it is sent unchanged.
            string postUrl2 = postUrl.Replace("ACCESSTOKEN", sAccesstoken);
            getJsonString = string.Empty;
            if (isPost)
            {
                bRet = CommonFunction.SendHttpPostRequest(out sMsg, postUrl2, postJson, out getJsonString);
            }
            else
            {
                bRet = CommonFunction.SendHttpGetRequest(out sMsg, postUrl2, out getJsonString);
            }
            // The error code is only inspected when the request itself succeeded; on a transport
            // failure sMsg already holds the exception text.
            if (bRet)
            {
                try
                {
                    WeChatError proItem2 = Newtonsoft.Json.JsonConvert.DeserializeObject<WeChatError>(getJsonString);
                    // Any code of -1 or higher is looked up, so for example errcode -1 enters this
                    // branch while -2 or lower leaves sMsg empty and the call counts as success.
                    if (proItem2.errcode > -2)
                    {
                        int errcodeIndex = -1;
                        // Linear search of the parallel arrays: if the code sits at index i of
                        // errcodeArr, the text at the same index i of errmsgArr becomes sMsg, so
                        // both arrays must stay the same length and order.
                        for (int i = 0; i < WeChatError.errcodeArr.Length; i++)
                        {
                            if (proItem2.errcode == WeChatError.errcodeArr[i])
                            {
                                errcodeIndex = i;
                                break;
                            }
                        }
                        if (errcodeIndex != -1)
                        {
                            sMsg = WeChatError.errmsgArr[errcodeIndex];
                        }
                        else
                        {
                            // A code not found in the table falls back to the errmsg text the
                            // server sent.
                            sMsg = proItem2.errmsg;
                        }
                    }
                }
                catch (Exception err)
                {
                    // A reply that is not valid JSON for WeChatError lands here, and its exception
                    // message makes the call fail.
                    sMsg = err.Message;
                }
            }
            // Success is decided only by whether any step above wrote a message, not by the
            // earlier bRet.
            bRet = (sMsg.Length == 0);
            return bRet;
        }
    }
    #endregion SendToWeChat

    #region datelog
    /// <summary>
    /// Summary description for datelog.
    /// </summary>
    public class datelog
    {
        /// <summary>
        /// Appends one error entry to a daily log under the folder named by the log.release
        /// setting, with the file name stem errorlog; a null text is written as empty.
        /// </summary>
        public static void writeerrorlog(string sb)
        {
            DateTime dt;
            dt = DateTime.Now;


            //创建日志文件
            BravaLia.Pub.DailyLogFileWriter w = new BravaLia.Pub.DailyLogFileWriter(ConfigurationManager.AppSettings["log.release"], "errorlog");
            // The current date in yyyy-MM-dd form is passed with the text; the writer is closed
            // right after each entry, so every call opens it again.
            w.Write(dt.ToString("yyyy-MM-dd"), sb == null ? "" : sb);
            //关闭文件
            w.Close();
        }
    }
    #endregion datelog

    #region Access_token
    /// <summary>
    /// Carries a token and its tickets both as JSON from the WeChat endpoints and as the record
    /// stored on and read back from the LAN handler, so its property names must match those JSON
    /// keys.
    /// </summary>
    public class Access_token
    {

        /// <summary>
        /// errcode and errmsg stay 0 and empty on a good WeChat reply; GetAccess_token sets errcode
        /// -1 itself when a reply body could not be parsed.
        /// </summary>
        public string errmsg = string.Empty;
        private string _access_token;
        private string _expires_in;
        private string _ticket;
        private string _ticket_wxcard;
        /// <summary>
        /// Read from configuration each time an instance is built, including every instance
        /// Json.NET creates while deserializing.
        /// </summary>
        public string publicId = ConfigurationManager.AppSettings["publicid"];
        public int errcode = 0;
        /// <summary>
        /// Absolute expiry as local time text in yyyy-MM-dd HH:mm:ss form, set by GetAccess_token
        /// and parsed back with Convert.ToDateTime when the record is read from the LAN handler.
        /// </summary>
        public string tokenVaildTime = string.Empty;
        /// <summary>
        /// Returns a still-valid stored token when one exists, otherwise fetches and stores a new
        /// one; on failure it returns an instance with an empty access_token, or with errcode and
        /// errmsg from WeChat.
        /// </summary>
        public static Access_token GetAccess_token()
        {
            Access_token proItem = new Access_token();
            string sMsg = string.Empty;
            // The LAN handler keeps the shared token; the request body is just the publicid
            // setting, and the reply is a CrmAppInterface envelope.
            string postUrl = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.getAccessToken";
            string getData = string.Empty;
            //远程加载token值
            bool bRet = CommonFunction.SendHttpPostRequest(out sMsg, postUrl, ConfigurationManager.AppSettings["publicid"], out getData);
            CrmBaseClass.CrmAppInterface proAppItem = new CrmBaseClass.CrmAppInterface();
            proAppItem = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(getData);
            // apiStatus 0 is read as success; the envelope's data member is object, so it is
            // turned back into text and parsed a second time as Access_token.
            if (bRet && proAppItem.apiStatus == 0)
            {
                //注：AccessToken的有效期及时长，一定要在后台调整才行
                proItem = Newtonsoft.Json.JsonConvert.DeserializeObject<Access_token>(proAppItem.data.ToString());
                if (!String.IsNullOrEmpty(proItem.access_token))
                {
                    // The stored token is reused only strictly before its recorded expiry; an
                    // expired or empty token falls through to the refresh below.
                    if (DateTime.Now < Convert.ToDateTime(proItem.tokenVaildTime))
                    {
                        //有效时返回
                        return proItem;
                    }
                }
            }
            else if (string.IsNullOrEmpty(sMsg))
            {
                // A failed handler call keeps its transport message; a handler reply with nonzero
                // apiStatus supplies its info text, and either one blocks the refresh below.
                sMsg = proAppItem.info;
            }
            //无效时需重新读取，保证token的有效性
            if (string.IsNullOrEmpty(sMsg))
            {
                // The refresh only runs when no message was recorded, that is when the handler
                // answered with success but the stored token was empty or expired.
                string appId = ConfigurationManager.AppSettings["appId"];
                string appsecret = ConfigurationManager.AppSettings["appsecret"];

                string url = "https://api.weixin.qq.com/cgi-bin/token?grant_type=client_credential&appid=" + appId + "&secret=" + appsecret;
                string strData = string.Empty;

                // 先获取access_token
                CommonFunction.SendHttpGetRequest(out sMsg, url, out strData);
                // If the GET fails and leaves an empty body, deserializing gives null, and the
                // fallback records errcode -1 with the transport message so the check below logs
                // it.
                proItem = Newtonsoft.Json.JsonConvert.DeserializeObject<Access_token>(strData) ?? new Access_token { errcode = -1, errmsg = sMsg };
                if (proItem.errcode != 0)
                {
                    datelog.writeerrorlog("\r\n:获取token的返回错误记录：错误描述" + proItem.errmsg);
                }
                else
                {
                    //基本token有效时间为7200秒
                    DateTime dt = DateTime.Now;
                    // expires_in arrives as text and is parsed as whole seconds; for example, a
                    // value of 7200 read at 10:00:00 gives a stored expiry of 12:00:00 the same
                    // day.
                    dt = dt.AddSeconds(Int32.Parse(proItem.expires_in));
                    proItem.tokenVaildTime = dt.ToString("yyyy-MM-dd HH:mm:ss");

                    #region 获取授权需要的ticket
                    Access_token jsapiTicket = new Access_token();
                    strData = string.Empty;
                    // Both ticket requests use the token just obtained, so they must come after
                    // the token step; each reply is read into a spare Access_token through its
                    // ticket property.
                    url = @"https://api.weixin.qq.com/cgi-bin/ticket/getticket?access_token=" + proItem.access_token + "&type=jsapi";
                    CommonFunction.SendHttpGetRequest(out sMsg, url, out strData);
                    jsapiTicket = Newtonsoft.Json.JsonConvert.DeserializeObject<Access_token>(strData) ?? new Access_token { errcode = -1, errmsg = sMsg };
                    if (jsapiTicket.errcode != 0)
                    {
                        datelog.writeerrorlog("\r\n:获取JsapiTicket的返回错误记录：错误描述" + jsapiTicket.errmsg);
                    }
                    else
                    {
                        // A failed jsapi ticket is logged and leaves ticket null, while the token
                        // itself is still kept and submitted.
                        proItem.ticket = jsapiTicket.ticket;
                    }

                    // strData is not cleared before this second ticket request, but
                    // SendHttpGetRequest resets its output at the start of each call.
                    url = @"https://api.weixin.qq.com/cgi-bin/ticket/getticket?access_token=" + proItem.access_token + "&type=wx_card";
                    CommonFunction.SendHttpGetRequest(out sMsg, url, out strData);
                    jsapiTicket = Newtonsoft.Json.JsonConvert.DeserializeObject<Access_token>(strData) ?? new Access_token { errcode = -1, errmsg = sMsg };
                    if (jsapiTicket.errcode != 0)
                    {
                        datelog.writeerrorlog("\r\n:获取JsapiTicket的返回错误记录：错误描述" + jsapiTicket.errmsg);
                    }
                    else
                    {
                        // The wx_card ticket arrives in the same ticket JSON member and is moved
                        // to ticket_wxcard so that both tickets travel in one record.
                        proItem.ticket_wxcard = jsapiTicket.ticket;
                    }
                    #endregion

                    #region 将获取的数据提交给服务器
                    postUrl = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.submitAccessToken";
                    getData = string.Empty;
                    // The whole record, with the expiry text and whatever tickets were obtained,
                    // goes back to the LAN handler so later calls can reuse it; the reply and
                    // message of this post are not checked.
                    CommonFunction.SendHttpPostRequest(out sMsg, postUrl, Newtonsoft.Json.JsonConvert.SerializeObject(proItem), out getData);
                    #endregion
                }
            }
            // Reached after a refresh, or with the still-empty starting instance when a handler
            // error stopped the refresh.
            return proItem;
        }


        /// <summary>
        /// The token value substituted for ACCESSTOKEN in WXRequestString.
        /// </summary>
        public string access_token
        {
            get
            {
                return _access_token;
            }

            set
            {
                _access_token = value;
            }
        }

        /// <summary>
        /// Lifetime in seconds as text, parsed with Int32.Parse when a fresh token arrives.
        /// </summary>
        public string expires_in
        {
            get
            {
                return _expires_in;
            }

            set
            {
                _expires_in = value;
            }
        }

        /// <summary>
        /// The jsapi ticket, filled by GetAccess_token from the second WeChat request.
        /// </summary>
        public string ticket
        {
            get
            {
                return _ticket;
            }

            set
            {
                _ticket = value;
            }
        }

        /// <summary>
        /// The wx_card ticket, filled by GetAccess_token from the third WeChat request.
        /// </summary>
        public string ticket_wxcard
        {
            get
            {
                return _ticket_wxcard;
            }

            set
            {
                _ticket_wxcard = value;
            }
        }
    }
    #endregion Access_token

    #region CommonFunction
    /// <summary>
    /// Static helpers shared by the whole project: HTTP calls, message crypto, hashing, time
    /// conversion and log writers, plus shared log objects and counters.
    /// </summary>
    public class CommonFunction
    {
        private static BFLogFactory.LogWriter _proclog = new BFLogFactory.LogWriter("WeChatProc");
        /// <summary>
        /// Creates the writer again if the field has been set to null, so callers always get an
        /// instance.
        /// </summary>
        public static BFLogFactory.LogWriter BfLog
        {
            get
            {
                if (_proclog == null)
                {
                    _proclog = new BFLogFactory.LogWriter("WeChatProc");
                }
                return _proclog;
            }
        }

        public static BFLogFactory.LogWriter _interfacelog = new BFLogFactory.LogWriter("Interface");
        /// <summary>
        /// Same lazy re-creation as BfLog; the backing field is public, so other code can replace
        /// or clear it.
        /// </summary>
        public static BFLogFactory.LogWriter InterfaceLog
        {
            get
            {
                if (_interfacelog == null)
                {
                    _interfacelog = new BFLogFactory.LogWriter("Interface");
                }
                return _interfacelog;
            }
        }

        /// <summary>
        /// Process-wide counters shared by every request thread; their values change only through
        /// the locked Inc and Dec.
        /// </summary>
        public static SynchronizedCounter clientCouponCounter = new SynchronizedCounter();
        public static SynchronizedCounter clientCodeCouponCounter = new SynchronizedCounter();

        /// <summary>
        /// 解析收到的微信请求
        /// </summary>
        /// <param name="sMsgSignature">数字签名</param>
        /// <param name="sTimeStamp">时间截</param>
        /// <param name="sNonce">随机数</param>
        /// <param name="sPostData">验证参数</param>
        /// <param name="sMsg">解密后的字符串</param>
        /// <returns>0：成功</returns>
        public static int DecryptMsg(string sMsgSignature, string sTimeStamp, string sNonce, string sPostData, ref string sMsg)
        {
            // Builds a new WXBizMsgCrypt from the token, EncodingAESKey and appId settings on
            // every call, so changed settings apply to the next message; its return code is passed
            // through unchanged.
            string sToken = ConfigurationManager.AppSettings["token"];
            string sCorpID = ConfigurationManager.AppSettings["appId"];
            string sEncodingAESKey = ConfigurationManager.AppSettings["EncodingAESKey"];

            Tencent.WXBizMsgCrypt wxcpt = new Tencent.WXBizMsgCrypt(sToken, sEncodingAESKey, sCorpID);
            return wxcpt.DecryptMsg(sMsgSignature, sTimeStamp, sNonce, sPostData, ref sMsg);
        }
        /// <summary>
        /// 对要返回的微信消息包进行加密
        /// </summary>
        /// <param name="sReplyMsg">要返回的消息体</param>
        /// <param name="sTimeStamp">时间截</param>
        /// <param name="sNonce">随机数</param>
        /// <param name="sEncryptMsg">加密后的消息体</param>
        /// <returns>0：成功</returns>
        public static int EncryptMsg(string sReplyMsg, string sTimeStamp, string sNonce, ref string sEncryptMsg)
        {
            // Uses the same three settings as DecryptMsg, so a reply is encrypted with the same
            // key material used to read the incoming message.
            string sToken = ConfigurationManager.AppSettings["token"];
            string sCorpID = ConfigurationManager.AppSettings["appId"];
            string sEncodingAESKey = ConfigurationManager.AppSettings["EncodingAESKey"];

            Tencent.WXBizMsgCrypt wxcpt = new Tencent.WXBizMsgCrypt(sToken, sEncodingAESKey, sCorpID);

            return wxcpt.EncryptMsg(sReplyMsg, sTimeStamp, sNonce, ref sEncryptMsg);
        }

        /// <summary>
        /// 用于计算Signature
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public static string Get_SHA_Method1(string strSource)
        {
            // Hashes the text's bytes in the system's default code page, so non-ASCII input hashes
            // differently from a UTF-8 encoding of the same text.
            SHA1 sha1 = new SHA1CryptoServiceProvider();

            byte[] bytValue = System.Text.Encoding.Default.GetBytes(strSource);
            byte[] bytHash = sha1.ComputeHash(bytValue);

            // BitConverter gives upper-case pairs joined by hyphens; removing the hyphens and
            // lower-casing turns the 20 hash bytes into 40 lower-case hex characters.
            string result = BitConverter.ToString(bytHash);
            result = result.Replace("-", "").ToLower();
            return result;
        }

        #region 时间转换
        /// <summary>
        /// 时间格式的转换(DATETIME格式转化为INT格式)
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static int ConvertDateTimeInt(DateTime time)
        {
            // The 1970 epoch is shifted to local time first, so a local DateTime input yields Unix
            // seconds; for example, passing that same local epoch returns 0.
            DateTime u1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Fractional seconds are dropped by the int cast.
            return (int)(time - u1970).TotalSeconds;
        }
        #endregion

        /// <summary>
        /// 得到post过来的字符串
        /// </summary>
        /// <param name="context">访问中的Context</param>
        /// <returns>整个字符串</returns>
        public static string Get_POST_Str(HttpContext context)
        {
            // Reads exactly ContentLength bytes of the request body and decodes them as UTF-8.
            string sPostStr = string.Empty;
            using (Stream stream = context.Request.InputStream)
            {
                Int32 intLen = context.Request.ContentLength;
                byte[] bPostStr = new byte[intLen];
                int intTotal = 0;
                // Read may return fewer bytes than asked, so reading repeats until the declared
                // length is filled or the stream returns 0 early.
                while (intTotal < intLen)
                {
                    int intRead = stream.Read(bPostStr, intTotal, intLen - intTotal);
                    if (intRead <= 0)
                    {
                        break;
                    }
                    intTotal += intRead;
                }
                // Only the bytes actually read are decoded, so an early end gives a shorter string
                // instead of trailing zero bytes; a zero length gives an empty string.
                sPostStr = System.Text.Encoding.UTF8.GetString(bPostStr, 0, intTotal);
                stream.Close();
            }
            return sPostStr;
        }
        /// <summary>
        /// Certificate callback used by the HTTP helpers; it accepts a server certificate only when
        /// no SSL policy errors were reported.
        /// </summary>
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }
        /// <summary> 
        /// 发送Http Get请求并返回结果
        /// </summary> 
        /// <param name="msg">执行结果</param>
        /// <param name="getUrl">访问地址</param> 
        /// <param name="getData">返回的数据</param> 
        /// <returns>访问结果</returns>
        public static bool SendHttpGetRequest(out string msg, string getUrl, out string getData)
        {
            // Returns true when no exception occurred, with the body in getData; an exception,
            // including an error HTTP status raised by GetResponse, leaves getData empty and puts
            // the exception text in msg.
            msg = string.Empty;
            getData = string.Empty;
            WebResponse res = null;
            Stream stream = null;
            StreamReader sr = null;
            try
            {
                // For HTTPS, TLS 1.2 and the certificate callback are set on ServicePointManager,
                // which is process-wide and so also affects other requests in the same process.
                if (getUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                //向服务器发出访问请求
                WebRequest stu = WebRequest.Create(getUrl);
                stu.Method = "GET";

                //获取服务器数据返回
                res = stu.GetResponse();
                stream = res.GetResponseStream();

                //获取对方服务器返回的字符取
                sr = new StreamReader(stream);
                string strRet = sr.ReadToEnd();
                //写返回的结果
                getData = strRet.ToString();
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            finally
            {
                // Reader, stream and response are closed in that order whether the call succeeded
                // or threw.
                if (sr != null)
                {
                    sr.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
                if (res != null)
                {
                    res.Close();
                }
            }
            return (msg.Length == 0);
        }
        /// <summary> 
        /// 发送Http POST请求并返回结果 
        /// </summary> 
        /// <param name="msg">执行结果</param>
        /// <param name="postUrl">访问地址</param> 
        /// <param name="postData">要提交的数据</param> 
        /// <param name="getData">返回的数据</param> 
        /// <returns>访问结果</returns>
        public static bool SendHttpPostRequest(out string msg, string postUrl, string postData, out string getData)
        {
            // Same result contract as SendHttpGetRequest: true and the body on success, false with
            // the exception text in msg on any failure.
            msg = string.Empty;
            getData = string.Empty;
            WebResponse res = null;
            Stream stream = null;
            StreamReader sr = null;
            try
            {
                //向服务器发出访问请求
                WebRequest stu = WebRequest.Create(postUrl);
                stu.Method = "POST";

                //定义向服务器发送数据的格式
                if (postUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                // postData is encoded as UTF-8 and its byte count must be set as ContentLength
                // before the request stream is opened; a null postData throws and is reported
                // through msg.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(postData);
                // The body is sent as the raw UTF-8 bytes under this content type label, without
                // any compression step here.
                stu.ContentType = "application/x-gzip";
                stu.ContentLength = bytes.Length;

                //向服务器发送数据
                stream = stu.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                //获取服务器数据返回
                res = stu.GetResponse();
                // The stream variable, already closed after writing, is reused for the response
                // stream, so the finally block closes the response side.
                stream = res.GetResponseStream();

                //获取对方服务器返回的字符取
                sr = new StreamReader(stream);
                string strRet = sr.ReadToEnd();
                //写返回的结果
                getData = strRet.ToString();
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
                if (res != null)
                {
                    res.Close();
                }
            }
            return (msg.Length == 0);
        }
        /// <summary> 
        /// 发送Http POST请求并返回结果
        /// </summary> 
        /// <param name="msg">执行结果</param>
        /// <param name="postUrl">访问地址</param> 
        /// <param name="postData">要提交的数据</param> 
        /// <param name="getData">返回的数据</param> 
        /// <returns>访问结果</returns>
        public static bool SendHttpPostRequestPark(out string msg, string postUrl, string postData, out string getData)
        {
            // Posts JSON with user and pwd headers from the Parking settings and a Host header set
            // from ParkingHost, returning true with the body or false with the exception text.
            msg = string.Empty;
            getData = string.Empty;
            //向服务器发出访问请求
            string sParkingUser = ConfigurationManager.AppSettings["ParkingUser"];
            string sParkingPsw = ConfigurationManager.AppSettings["ParkingPsw"];
            string sParkingHost = ConfigurationManager.AppSettings["ParkingHost"];
            try
            {
                WebRequest stu = WebRequest.Create(postUrl);
                stu.Method = "POST";

                //定义向服务器发送数据的格式

                byte[] bytes = Encoding.UTF8.GetBytes(postData);
                stu.ContentType = "application/json;charset=utf-8";
                stu.ContentLength = bytes.Length;
                stu.Headers.Add("user", sParkingUser);
                stu.Headers.Add("pwd", sParkingPsw);

                // Host is a restricted header that WebHeaderCollection.Add refuses, so it is
                // written through the reflection helper instead.
                CommonFunction.SetHeaderValue(stu.Headers, "Host", sParkingHost);

                //向服务器发送数据
                Stream stream = stu.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                //获取服务器数据返回
                WebResponse res = stu.GetResponse();
                Stream stream2 = res.GetResponseStream();
                //获取对方服务器返回的字符取
                StreamReader sr = new StreamReader(stream2);
                string strRet = sr.ReadToEnd();
                // Reader, stream and response are closed only on the success path inside the try.
                sr.Close();
                stream2.Close();
                res.Close();
                //写返回的结果
                getData = strRet.ToString();
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            return (msg.Length == 0);
        }
        /// <summary>
        /// Same daily writer as writeerrorlog, under the log.release folder with the stem datalog.
        /// </summary>
        public static void writedatalog2(string sb)
        {
            DateTime dt;
            dt = DateTime.Now;
            //创建日志文件
            BravaLia.Pub.DailyLogFileWriter w = new BravaLia.Pub.DailyLogFileWriter(ConfigurationManager.AppSettings["log.release"], "datalog");
            w.Write(dt.ToString("yyyy-MM-dd"), sb == null ? "" : sb);
            //关闭文件
            w.Close();
        }
        /// <summary>
        /// Same daily writer, but under the log.path folder with the stem WeChatParkInterface.
        /// </summary>
        public static void writedatalogPark(string sb)
        {
            DateTime dt;
            dt = DateTime.Now;
            //创建日志文件
            BravaLia.Pub.DailyLogFileWriter w = new BravaLia.Pub.DailyLogFileWriter(ConfigurationManager.AppSettings["log.path"], "WeChatParkInterface");
            w.Write(dt.ToString("yyyy-MM-dd"), sb == null ? "" : sb);
            //关闭文件
            w.Close();
        }
        /// <summary> 
        /// 发送Http POST请求并返回结果
        /// </summary> 
        /// <param name="msg">执行结果</param>
        /// <param name="postUrl">访问地址</param> 
        /// <param name="postData">要提交的数据</param> 
        /// <param name="getData">返回的数据</param> 
        /// <returns>访问结果</returns>
        public static bool SendHttpPostRequestCRM(out string msg, string postUrl, string postData, out string getData)
        {
            // Plain JSON POST with no extra headers and no HTTPS branch; true with the body, or
            // false with the exception text in msg.
            msg = string.Empty;
            getData = string.Empty;
            try
            {

                WebRequest stu = WebRequest.Create(postUrl);
                stu.Method = "POST";

                //定义向服务器发送数据的格式

                byte[] bytes = Encoding.UTF8.GetBytes(postData);
                stu.ContentType = "application/json;charset=utf-8";
                stu.ContentLength = bytes.Length;
                //向服务器发送数据
                Stream stream = stu.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                //获取服务器数据返回
                WebResponse res = stu.GetResponse();
                Stream stream2 = res.GetResponseStream();
                //获取对方服务器返回的字符取
                StreamReader sr = new StreamReader(stream2);
                string strRet = sr.ReadToEnd();
                sr.Close();
                stream2.Close();
                res.Close();
                //写返回的结果
                getData = strRet.ToString();
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            return (msg.Length == 0);
        }
        /// <summary>
        /// 通过反射设置受限制的请求头（如Host）
        /// </summary>
        /// <param name="header"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void SetHeaderValue(WebHeaderCollection header, string name, string value)
        {
            // Writes straight into the collection's non-public inner name/value store, which skips
            // the check that rejects restricted headers such as Host.
            var property = typeof(WebHeaderCollection).GetProperty("InnerCollection",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // If the runtime has no such property, the call does nothing and the header is left
            // unset, without any error.
            if (property != null)
            {
                var collection = property.GetValue(header, null) as System.Collections.Specialized.NameValueCollection;
                collection[name] = value;
            }
        }
    }
    #endregion CommonFunction

    #region SynchronizedCounter
    /// <summary>
    /// 线程安全计数器
    /// </summary>
    public class SynchronizedCounter
    {
        /// <summary>
        /// Lock object shared by Inc and Dec so each add or subtract and the value it returns form
        /// one step.
        /// </summary>
        private object obj = new object();
        private int count;

        /// <summary>
        /// 取得计数器当前数
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            // Reads the current value without taking the lock.
            return count;
        }
        /// <summary>
        /// 计数器递加
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public int Inc(int num = 1)
        {
            // Returns the value after the change; for example, from 0, Inc() gives 1 and Inc(5)
            // then gives 6.
            lock (obj)
            {
                count += num;
                return count;
            }
        }
        /// <summary>
        /// 计数器递减
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public int Dec(int num = 1)
        {
            // Nothing stops the count going below zero; for example, from 1, Dec(3) returns -2.
            lock (obj)
            {
                count -= num;
                return count;
            }
        }
    }
    #endregion SynchronizedCounter

    #region WeChatWhileList
    /// <summary>
    /// 白名单
    /// </summary>
    public class WeChatWhileList
    {
        /// <summary>
        /// Stays null until filled, for example by deserialization, so readers must check it before
        /// looping.
        /// </summary>
        public List<WeChatWhileItem> White = null;
    }
    /// <summary>
    /// One entry holds only an openid.
    /// </summary>
    public class WeChatWhileItem
    {
        public string openid = string.Empty;
    }
    #endregion WeChatWhileList

    #region Menu_Out
    /// <summary>
    /// 微信的列表
    /// </summary>
    public class Menu_Out
    {
        /// <summary>
        /// Field names follow WeChatAnwserListItem, except that Articles holds
        /// WeChat_ResponseType_NewsItem entries.
        /// </summary>
        public int iGzjlbh = 0;
        public string sDm = string.Empty;
        public string sWeChat_MsgType = string.Empty;
        public string sText = string.Empty;
        public string sWeChat_Musicid = string.Empty;
        public string sWeChat_Title = string.Empty;
        public string sWeChat_Description = string.Empty;
        public string sMusic_url = string.Empty;
        /// <summary>
        /// Null by default; code that builds a news reply must create the list before adding items.
        /// </summary>
        public List<WeChat_ResponseType_NewsItem> Articles = null;//微信图文消息
    }
    #endregion Menu_Out
    #region WeChat_ResponseType_NewsItem
    /// <summary>
    /// 图文类型的消息数据--
    /// </summary>
    public class WeChat_ResponseType_NewsItem
    {
        /// <summary>
        /// The picture field is spelled sPpicurl here and sPicUrl in WeChatResponseType_News, so
        /// JSON for one shape does not fill that field of the other.
        /// </summary>
        public string sTitle = string.Empty; // 图文消息标题 
        public string sDescription = string.Empty; // 图文消息描述 
        public string sPpicurl = string.Empty; // 图片链接，支持JPG、PNG格式，较好的效果为大图640*320，小图80*80 
        public string sUrl = string.Empty; // 点击图文消息跳转链接 
    }
    #endregion WeChat_ResponseType_NewsItem
    #region CrmBaseClass
    /// <summary>
    /// Acts only as a container for the nested types below, which hold reply, menu and envelope
    /// data for the LAN interface.
    /// </summary>
    public class CrmBaseClass
    {
        #region WeChatAnwser
        /// <summary>
        /// 返回一个问题列表
        /// </summary>
        public class WeChatAnwser
        {
            /// <summary>
            /// Starts as an empty list, unlike most lists in this file, which start as null.
            /// </summary>
            public List<WeChatAnwserList> keyWord = new List<WeChatAnwserList>();
        }
        #endregion WeChatAnwser

        #region WeChatAnwserList
        /// <summary>
        /// 返回一个问题列表
        /// </summary>
        public class WeChatAnwserList
        {
            public int iAskid = 0;
            public string sAsk = string.Empty;
            public string sAnswer = string.Empty;
            public int iType;
            /// <summary>
            /// Left null by default, so code must check it before use.
            /// </summary>
            public WeChatAnwserListItem item;
        }
        #endregion WeChatAnwserList
        #region WeChatSendMessageList
        /// <summary>
        /// 返回一个问题列表
        /// </summary>
        public class WeChatSendMessageList
        {
            /// <summary>
            /// A single URL field with no other members.
            /// </summary>
            public string url = string.Empty;
        }
        #endregion WeChatSendMessageList
        #region WeChatAnwserListItem
        /// <summary>
        /// 返回一个问题列表
        /// </summary>
        public class WeChatAnwserListItem
        {
            /// <summary>
            /// Its field names match Menu_Out's.
            /// </summary>
            public int iGzjlbh = 0;
            public string sDm = string.Empty;
            public string sWeChat_MsgType = string.Empty;
            public string sText = string.Empty;
            public string sWeChat_Musicid = string.Empty;
            public string sWeChat_Title = string.Empty;
            public string sWeChat_Description = string.Empty;
            public string sMusic_url = string.Empty;
            public List<WeChatResponseType_News> Articles = null; //微信图文消息
        }
        #endregion WeChatAnwserListItem
        #region WeChatResponseType_News
        /// <summary>
        /// 图文类型的消息数据
        /// </summary>
        public class WeChatResponseType_News
        {
            /// <summary>
            /// The picture field here is sPicUrl.
            /// </summary>
            public string sTitle = string.Empty; // 图文消息标题 
            public string sDescription = string.Empty;// 图文消息描述 
            public string sPicUrl = string.Empty;// 图片链接，支持JPG、PNG格式，较好的效果为大图640*320，小图80*80 
            public string sUrl = string.Empty; // 点击图文消息跳转链接 
        }
        #endregion WeChatResponseType_News

        #region WeChatMenuListCache
        /// <summary>
        /// 缓存到LocalCache数据
        /// </summary>
        public class WeChatMenuListCache
        {
            /// <summary>
            /// Null until filled; holds the cached menu entries.
            /// </summary>
            public List<WeChatMenuListCacheItem> EventKey = null;
        }
        #endregion WeChatMenuListCache
        #region WeChatMenuListCacheItem
        /// <summary>
        /// 缓存到LocalCache数据
        /// </summary>
        public class WeChatMenuListCacheItem
        {
            /// <summary>
            /// Every string starts empty and iType starts at 0 when an entry is created.
            /// </summary>
            public int iType = 0;
            public string sDm = string.Empty;
            public string sName = string.Empty;
            public string sInerCode = string.Empty;
            public string sUrl = string.Empty;
            public string sAskId = string.Empty;
            public string sXmlString = string.Empty;
        }
        #endregion WeChatMenuListCacheItem
        #region PostDataMenuLog
        /// <summary>
        /// 微信菜单点击统计提交数据
        /// </summary>
        public class PostDataMenuLog
        {
            /// <summary>
            /// The payload for one menu click record: the account id, item name and code, and the
            /// user's openid.
            /// </summary>
            public int iPublicId = 0;
            public string sName = string.Empty;
            public string sInerCode = string.Empty;
            public string sOpenId = string.Empty;
        }
        #endregion PostDataMenuLog
        #region CrmAppInterface
        /// <summary>
        /// Reply envelope from the LAN handler; GetAccess_token reads apiStatus 0 as success, takes
        /// data as the payload, and uses info as the error text.
        /// </summary>
        public class CrmAppInterface
        {
            public int apiStatus = 0;
            public int sysStatus = 0;
            /// <summary>
            /// Declared as object, so callers turn it back into text and parse it again into the
            /// concrete type they expect.
            /// </summary>
            public object data = null;
            public string info = string.Empty;
            public int isVip = 0;
            public int code = 0;
            public int timestamp = 0;
        }
        #endregion CrmAppInterface
    }
    #endregion CrmBaseClass

    #region Wechat
    #region Wechatencryptcode
    public class Wechatencryptcode
    {
        /// <summary>
        /// A single field: the encrypted code value.
        /// </summary>
        public string encrypt_code = string.Empty;
    }
    #endregion
    #region Wechatgetuserinfo
    public class Wechatgetuserinfo
    {
        /// <summary>
        /// A single field: the code value.
        /// </summary>
        public string code = string.Empty;
    }
    #endregion
    #region Wechatgeturl
    public class Wechatgeturl
    {
        /// <summary>
        /// Holds a card id and an outer string value.
        /// </summary>
        public string card_id = string.Empty;
        public string outer_str = string.Empty;
    }
    #endregion

    #region Wechaturl
    public class Wechaturl
    {
        public string url = string.Empty;
        /// <summary>
        /// Here errcode is text, whereas WeChatError, used in WXRequestString, reads errcode as an
        /// int.
        /// </summary>
        public string errcode = string.Empty;
        public string errmsg = string.Empty;
    }
    #endregion

    #region Wechatinfo
    public class Wechatinfo
    {
        /// <summary>
        /// A single field: the activation ticket.
        /// </summary>
        public string activate_ticket = string.Empty;
    }
    #endregion

    #region WechatBack
    public class WechatBack
    {
        /// <summary>
        /// errcode and errmsg are both kept as text in this shape.
        /// </summary>
        public string errcode = string.Empty;
        public string errmsg = string.Empty;
    }
    #endregion

    #region Wechatcode
    public class Wechatcode
    {
        /// <summary>
        /// errcode and errmsg are kept as text next to the returned code.
        /// </summary>
        public string code = string.Empty;
        public string errcode = string.Empty;
        public string errmsg = string.Empty;
    }
    #endregion

    #region WechatActivateCode
    public class WechatActivateCode
    {
        /// <summary>
        /// The first three fields match WechatActivateCode2; the rest add member card data held as
        /// int and string values.
        /// </summary>
        public string code = string.Empty;
        public string card_id = string.Empty;
        public string membership_number = string.Empty;
        public int hyid = 0;
        public int hyktype = 0;
        public string cdnr = string.Empty;
        public string hykno = string.Empty;
    }
    #endregion
    #region WechatActivateCode2
    public class WechatActivateCode2
    {
        /// <summary>
        /// The same three fields as the start of WechatActivateCode, without the extra member card
        /// fields.
        /// </summary>
        public string code = string.Empty;
        public string card_id = string.Empty;
        public string membership_number = string.Empty;
    }
    #endregion
    #region WechatUnActivateCode
    public class WechatUnActivateCode
    {
        /// <summary>
        /// Only the code and card id.
        /// </summary>
        public string code = string.Empty;
        public string card_id = string.Empty;
    }
    #endregion
    #region 小程序微信登录
    public class Wechatappgetuserinfo
    {
        /// <summary>
        /// Every field, errcode included, is text and starts empty, so an absent member stays an
        /// empty string after deserialization.
        /// </summary>
        public string session_key = string.Empty;
        public string unionid = string.Empty;
        public string errcode = string.Empty;
        public string errmsg = string.Empty;
        public string openid = string.Empty;
    }
    #endregion

    #endregion
}
