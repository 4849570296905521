/*
 * Runs the WeChat web OAuth flow for ASP.NET pages. A request without a code query parameter is
 * redirected to the authorize endpoint. When WeChat sends the browser back with a code, the code
 * is exchanged for an access token and openid, and the userinfo endpoint is queried for a unionid;
 * ZPageCallbackNew skips that query when the token reply already has one. ZPageCallback stores the
 * result as JSON in Session["user"], while ZPageCallbackNew returns it through an out parameter.
 * When the reply lacks an openid, both restart authorization through WeiXinOAuthWebPage, which
 * counts attempts in the return URL.
 */
using BravaLia.Pub;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Configuration;

namespace WeChatProc
{
    public class WeChatOAuth2
    {
        /// <summary>
        /// Target for the access_token reply. Every field starts as an empty string, so a field
        /// missing from the JSON reads as empty rather than null, which lets openid.Length be
        /// tested directly.
        /// </summary>
        public class ZReturnOpenId
        {
            public string access_token = String.Empty;

            public string expires_in = String.Empty;

            public string refresh_token = String.Empty;

            public string openid = String.Empty;

            public string scope = String.Empty;

            public string unionid = String.Empty;
        }

        /// <summary>
        /// Works in two passes over the same page. A pass without code redirects to WeChat; the
        /// pass that returns with code fills the session. The returned string is the last error
        /// text set by the HTTP calls or an exception, empty when none was set; the identity itself
        /// lives only in the session.
        /// </summary>
        public string ZPageCallback(System.Web.UI.Page page, string callback)
        {
            //appId 与 appsecret
            string appId = ConfigurationManager.AppSettings["appId"];
            string appsecret = ConfigurationManager.AppSettings["appsecret"];
            string ErrMessage = String.Empty;

            if (page.Request["code"] == null)
            {
                // The callback is URL-encoded so its own query string survives as a single
                // redirect_uri value. Response.Redirect without endResponse ends the request here,
                // raising ThreadAbortException outside the try.
                string CallBack = page.Server.UrlEncode(callback);
                string Url = "https://open.weixin.qq.com/connect/oauth2/authorize" +
                "?appid=" + appId + "&redirect_uri=" + CallBack +
                "&response_type=code&scope=snsapi_userinfo&state=1#wechat_redirect";
                page.Response.Redirect(Url);
            }
            else
            {
                try
                {
                    string strCode = page.Request["code"].ToString();
                    string Url = "https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + appId +
                  "&secret=" + appsecret + "&code=" + strCode + "&grant_type=authorization_code";
                    string sRsult = String.Empty;
                    // When this GET fails nothing else happens on this pass; only ErrMessage
                    // reports it.
                    if (CommonFunction.SendHttpGetRequest(out ErrMessage, Url, out sRsult))
                    {
                        ZReturnOpenId OpenId = JsonConvert.DeserializeObject<ZReturnOpenId>(sRsult);
                        // An empty openid means the code was rejected. Authorization starts again
                        // with code and state removed; WeiXinOAuthWebPage counts the attempts and
                        // gives up after three, which stops an endless loop.
                        if (OpenId.openid.Length <= 0)
                        {
                            string url = page.Request.Url.ToString();
                            url = this.RemoveUrlParam(url, "code");
                            url = this.RemoveUrlParam(url, "state");
                            WeiXinOAuthWebPage(page, url, appId, false);
                        }
                        else
                        {
                            string userInfoJson = string.Empty;
                            //获取 unionId
                            Url = "https://api.weixin.qq.com/sns/userinfo?access_token=" + OpenId.access_token +
                                         "&openid=" + OpenId.openid + "&lang=zh_CN";
                            CommonFunction.SendHttpGetRequest(out ErrMessage, Url, out userInfoJson);
                            getUserInfo userInfo = new getUserInfo();
                            userInfo = JsonConvert.DeserializeObject<getUserInfo>(userInfoJson);
                            // A userinfo reply without a unionid leaves OpenId.unionid empty.
                            if ((userInfo != null) && !string.IsNullOrEmpty(userInfo.unionid))
                            {
                                OpenId.unionid = userInfo.unionid;
                            }
                            // The whole token reply, access_token and refresh_token included, is
                            // stored as JSON text.
                            page.Session["user"] = JsonConvert.SerializeObject(OpenId);
                        }
                    }


                }
                catch (Exception ex)
                {
                    // ErrMessage keeps the text of any exception, ThreadAbortException included.
                    // ASP.NET raises that exception when a redirect ends the response, so only
                    // other exceptions restart authorization below.
                    ErrMessage = ex.Message;
                    //exception----ThreadAbortException
                    if (!(ex is System.Threading.ThreadAbortException))
                    {
                        //移除url上 code，防止code 使用过多次
                        string url2 = page.Request.Url.ToString();
                        // code and state are removed so the restarted flow does not send the used
                        // code back. Matching is case-insensitive and removes only the first
                        // occurrence of each.
                        url2 = this.RemoveUrlParam(url2, "code");
                        url2 = this.RemoveUrlParam(url2, "state");
                        WeiXinOAuthWebPage(page, url2, appId, false);
                    }
                }
            }
            return ErrMessage;
        }
        /// <summary>
        /// 写系统日志
        /// </summary>
        public void writedatalog(string sb)
        {
            DateTime now = DateTime.Now;
            DateTime logTime = DateTime.Now;

            DailyLogFileWriter writer2 = new DailyLogFileWriter(ConfigurationManager.AppSettings["log.wxif"], "oauth2.0");
            writer2.Write(logTime.ToString("yyyy-MM-dd"), sb == null ? "" : sb);
            writer2.Close();
        }
        /// <summary>
        /// 移除url 多余参数
        /// </summary>
        /// <param name="param">参数名</param>
        public string RemoveUrlParam(string url, string param)
        {
            string lowerUrl = url.ToLower();
            string lowerParam = param.ToLower();
            // The & form is tried first; a name after ? is matched only when no &name exists
            // anywhere. The name is matched as a prefix, so whatever follows it up to the next &
            // is dropped.
            if (lowerUrl.IndexOf("&" + lowerParam) > 0)
            {
                string leftUrlStr = url.Substring(0, lowerUrl.IndexOf("&" + lowerParam));
                string rightUrlStr = url.Substring(lowerUrl.IndexOf("&" + lowerParam) + 1, url.Length - lowerUrl.IndexOf("&" + lowerParam) - 1);
                if (rightUrlStr.IndexOf("&") > 0)
                {
                    rightUrlStr = rightUrlStr.Substring(rightUrlStr.IndexOf("&"), rightUrlStr.Length - rightUrlStr.IndexOf("&"));
                }
                else
                {
                    rightUrlStr = "";
                }
                return leftUrlStr + rightUrlStr;
            }
            else if (lowerUrl.IndexOf("?" + lowerParam) > 0)
            {
                string leftUrlStr = url.Substring(0, lowerUrl.IndexOf("?" + lowerParam));
                string rightUrlStr = url.Substring(lowerUrl.IndexOf("?" + lowerParam) + 1, url.Length - lowerUrl.IndexOf("?" + lowerParam) - 1);
                if (rightUrlStr.IndexOf("&") > 0)
                {
                    rightUrlStr = "?" + rightUrlStr.Substring(rightUrlStr.IndexOf("&") + 1, rightUrlStr.Length - rightUrlStr.IndexOf("&") - 1);
                }
                else
                {
                    rightUrlStr = "";
                }
                return leftUrlStr + rightUrlStr;
            }
            else
            {
                // Returned unchanged when the name follows neither ? nor &, including when the URL
                // has no query.
                return url;
            }
        }
        /// <summary>
        /// Returns true once an identity is in resultInfo. That happens either when the token reply
        /// already carried a unionid, or after the userinfo call, when unionid holds the real
        /// unionid or, failing that, the openid. False means no identity yet: this pass issued a
        /// redirect to WeChat, the token GET failed (msg then holds its error), or an exception was
        /// logged and described in msg.
        /// </summary>
        public bool ZPageCallbackNew(System.Web.UI.Page page, string callback, out ZReturnOpenId resultInfo, out string msg)
        {
            bool isNotGetUnionId = false;
            //appId 与 appsecret
            string appId = ConfigurationManager.AppSettings["appId"];
            string appsecret = ConfigurationManager.AppSettings["appsecret"];

            resultInfo = new ZReturnOpenId();
            msg = string.Empty;
            try
            {
                if (page.Request["code"] == null)
                {
                    // The callback goes to WeiXinOAuthWebPage, which adds the attempt counter and
                    // redirects without ending the response. The method then returns false and the
                    // page keeps running.
                    WeiXinOAuthWebPage(page, callback, appId, false);
                }
                else
                {
                    //获取 access_token 等参数
                    string strCode = page.Request["code"].ToString();
                    string url = "https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + appId +
                  "&secret=" + appsecret + "&code=" + strCode + "&grant_type=authorization_code";
                    string sRsult = string.Empty;

                    if (CommonFunction.SendHttpGetRequest(out msg, url, out sRsult))
                    {

                        // Captured before parsing so a failed exchange can restart authorization
                        // from the current URL; WeiXinOAuthWebPage strips code and state from it.
                        string dataUri = page.Request.Url.ToString();

                        resultInfo = JsonConvert.DeserializeObject<ZReturnOpenId>(sRsult);

                        if ((resultInfo == null) || string.IsNullOrEmpty(resultInfo.openid))
                        {
                            CommonFunction.BfLog.Error("微信授权-获取openid失败", "https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + appId, sRsult, msg);
                            WeiXinOAuthWebPage(page, dataUri, appId, false);
                        }
                        else
                        {
                            // This early exit skips the userinfo call. isNotGetUnionId is still
                            // false here, so the literal true is what signals success.
                            if (!string.IsNullOrEmpty(resultInfo.unionid))
                            {
                                return true;
                            }

                            string userInfoJson = string.Empty;
                            //获取 用户Unionid信息
                            url = "https://api.weixin.qq.com/sns/userinfo?access_token=" + resultInfo.access_token +
                                         "&openid=" + resultInfo.openid + "&lang=zh_CN";
                            CommonFunction.SendHttpGetRequest(out msg, url, out userInfoJson);

                            getUserInfo userInfo = new getUserInfo();

                            userInfo = JsonConvert.DeserializeObject<getUserInfo>(userInfoJson);

                            // Set before the unionid check, so success is reported even when
                            // userinfo gives nothing and the openid has to stand in.
                            isNotGetUnionId = true;

                            if ((userInfo != null) && !string.IsNullOrEmpty(userInfo.unionid))
                            {
                                resultInfo.unionid = userInfo.unionid;
                                userInfo = null;
                            }
                            else
                            {
                                // With this fallback, every path that returns true leaves a
                                // non-empty unionid in resultInfo.
                                resultInfo.unionid = resultInfo.openid;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reset so that any exception yields false, whichever step threw.
                isNotGetUnionId = false;
                CommonFunction.BfLog.Error("微信授权登录异常", callback, ex);
                msg = "微信授权登录异常:" + ex.Message;
            }
            return isNotGetUnionId;
        }

        /// <summary>
        /// date 转换为long
        /// </summary>
        public static long ConvertDateTimeToInt(DateTime time)
        {
            // startTime is the Unix epoch, taken as UTC, moved into the server's local zone, so a
            // local DateTime yields milliseconds since the epoch. Ticks are 100 ns, so one second
            // after the epoch is 10,000,000 ticks / 10000 = 1000.
            DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
            return (time.Ticks - startTime.Ticks) / 10000;            //除10000调整为13位
        }

        /// <summary>
        /// 微信授权接口
        /// </summary>
        /// <param name="uri">完整跳转地址</param>
        /// <param name="isbase">是否是获取用户信息</param>
        /// <param name="appid">公众号id</param>
        public void WeiXinOAuthWebPage(System.Web.UI.Page page, string uri, string appid, bool isbase = false)
        {
            // Builds the authorize URL that returns the browser to uri and redirects to it.
            // Attempts are counted in an authorize_rdcount query parameter carried through the
            // return URL.
            string new_uri = string.Empty;

            try
            {
                //[当高级登录-失败时处理]
                string authorize_rdcount = page.Request.QueryString["authorize_rdcount"] == null ? "0" : page.Request.QueryString["authorize_rdcount"].ToString();

                int nRdCount = 0;
                // A trailing #fragment is cut from the count before parsing. Absent gives "0" and
                // so 1, and "2" gives 3. A count of 4 or more logs and stops with no redirect. A
                // non-numeric count makes int.Parse throw, which the catch logs, also without
                // redirecting.
                authorize_rdcount = authorize_rdcount.IndexOf('#') < 0 ? authorize_rdcount : authorize_rdcount.Split('#')[0];
                nRdCount = string.IsNullOrEmpty(authorize_rdcount) ? 1 : int.Parse(authorize_rdcount) + 1;

                if (nRdCount > 3)
                {
                    CommonFunction.BfLog.Error("微信登陆授权-跳转多次", uri);
                    return;
                }

                //格式化地址
                new_uri = HttpUtility.UrlDecode(uri);
                new_uri = new Regex("&code=[^&]+&", RegexOptions.IgnoreCase).Replace(new_uri, "&");                      //先替换中间的code
                new_uri = new Regex("&state=[^&]+$", RegexOptions.IgnoreCase).Replace(new_uri, "");                        //替换末尾的state
                new_uri = new Regex("&state=[^&]+&", RegexOptions.IgnoreCase).Replace(new_uri, "&");                       //替换中间的state
                if (nRdCount == 1)
                {
                    new_uri = new_uri.IndexOf('?') < 0 ? new_uri + "?" + "authorize_rdcount=" + nRdCount.ToString() : new_uri + "&" + "authorize_rdcount=" + nRdCount;
                }
                else
                {
                    Regex rd_r = new Regex("authorize_rdcount=\\d{0,2}", RegexOptions.IgnoreCase);
                    new_uri = rd_r.Replace(new_uri, "authorize_rdcount=" + nRdCount);
                }

                // The cleaned return URL is UTF-8 URL-encoded into redirect_uri. isbase true
                // selects snsapi_base, otherwise snsapi_userinfo is used, and state is always 1.
                string params_url = HttpUtility.UrlEncode(new_uri, Encoding.UTF8);
                string url = string.Format("https://open.weixin.qq.com/connect/oauth2/authorize?appid={0}&redirect_uri=" + params_url + "&response_type=code&scope={1}&state=1#wechat_redirect ", appid, isbase ? "snsapi_base" : "snsapi_userinfo");

                // endResponse is false, so no ThreadAbortException is raised and the calling page
                // goes on executing after this returns.
                page.Response.Redirect(url, false);
            }
            catch (Exception ex)
            {
                CommonFunction.BfLog.Error("微信登陆授权-异常", new_uri, ex);
            }
        }

        /// <summary>
        /// Target for the userinfo reply; only unionid is read by the methods here. sex defaults to
        /// "0", while the other members stay null when the reply omits them.
        /// </summary>
        public class getUserInfo
        {
            public string subscribe { get; set; }
            public string openid { get; set; }
            public string nickname { get; set; }
            public string sex = "0";
            public string language { get; set; }
            public string city { get; set; }
            public string province { get; set; }
            public string country { get; set; }
            public string headimgurl { get; set; }
            public string subscribe_time { get; set; }
            public string unionid { get; set; }
            public string errmsg { get; set; }
        }
    }


    /// <summary>
    /// Plain result holder; its fields start null, unlike the empty-string defaults of
    /// ZReturnOpenId.
    /// </summary>
    public class repResutInfo
    {
        public string code;
        public string msg;
        public string openid;
        public string unionid;
    }
}
