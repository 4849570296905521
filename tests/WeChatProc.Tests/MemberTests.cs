/*
 * Tests the member-card, JS-SDK, OAuth page, SMS and navigation-cache helpers against the shared
 * "site" fixture. Host.Run and Host.Request drive the site's code and pages, and Server.Kept
 * lists, by name, the requests the site sent out. Most tests join a helper's return value and out
 * strings with '|' and compare the whole string, then check what reached the server. The OAuth
 * tests load OAuth.aspx through Page and read the status, redirect target and body. A Kept count
 * taken before a call lets later checks look only at the requests that call made.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WeChatProc.WeChatMsg;
using Xunit;

namespace WeChatProc.Tests
{
    [Collection("site")]
    public class MemberTests
    {
        private readonly Site site;

        public MemberTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// Lower-case hex SHA-1 of the UTF-8 text with the dashes removed, the form the card and
        /// share signatures are compared in.
        /// </summary>
        private static string Sha1(string text)
        {
            return BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
        }

        [Fact]
        public void GetCodeDecryptsTheCardCode()
        {
            // The encrypt_code is the base64 of a known prefix and card code; it reaches the
            // lambda as e because it is given to Run as its second argument.
            string encrypted = Convert.ToBase64String(Encoding.UTF8.GetBytes("code:110201201245"));
            Assert.Equal("True||110201201245", site.Host.Run(e =>
            {
                string msg;
                Wechatcode code;
                return WeChatActivate.GetCode(out msg, out code, new Wechatencryptcode { encrypt_code = e }) + "|" + msg + "|" + code.code;
            }, encrypted));
        }

        [Fact]
        public void GetUrlGivesTheActivationUrl()
        {
            Assert.Equal("True||http://127.0.0.1/card/activate?card_id=pStandInCard0001&outer_str=mall", site.Host.Run(_ =>
            {
                string msg;
                Wechaturl url;
                return WeChatActivate.GetUrl(out msg, out url, new Wechatgeturl { card_id = "pStandInCard0001", outer_str = "mall" }) + "|" + msg + "|" + url.url;
            }));
        }

        [Fact]
        public void ActivateCodeBindsTheMemberAndUnActivateCodeUnbindsIt()
        {
            // The count is taken first so KeptAfter below returns only the bind submissions made
            // by this test, not those left by earlier tests in the shared fixture.
            int before = site.Server.Kept("WeChat.submitWeChatBindCode").Count;
            string result = site.Host.Run(_ =>
            {
                string msg, unMsg, againMsg;
                bool bound = WeChatActivate.ActivateCode(out msg, new WechatActivateCode { code = "110201201246", card_id = "pStandInCard0001", membership_number = "8800123456", hyid = 1001, hykno = "8800123456" });
                WechatUnActivateCode un = new WechatUnActivateCode { code = "110201201246", card_id = "pStandInCard0001" };
                bool unbound = WeChatActivate.unActivateCode(out unMsg, un);
                // Unbinding the same code a second time must fail with "invalid code", so a card
                // can only be unbound while it is bound.
                bool again = WeChatActivate.unActivateCode(out againMsg, un);
                return bound + "|" + msg + "|" + unbound + "|" + unMsg + "|" + again + "|" + againMsg;
            });
            Assert.Equal("True||True||False|invalid code", result);
            // The activate request must carry the membership number given to ActivateCode, and the
            // bind submission must carry both hyid and the card code.
            Assert.Equal("8800123456", (string)site.Server.Kept("membercard/activate").Last()["membership_number"]);
            JToken bind = site.KeptAfter("WeChat.submitWeChatBindCode", before)[0];
            Assert.Equal(1001, (int)bind["hyid"]);
            Assert.Equal("110201201246", (string)bind["code"]);
        }

        [Fact]
        public void GetInfoGivesTheRawReply()
        {
            string result = site.Host.Run(_ =>
            {
                string respMsg, msg;
                return WeChatActivate.GetInfo(out respMsg, out msg, new Wechatinfo { activate_ticket = "ticket-1" }) + "|" + respMsg + "|" + msg;
            });
            Assert.StartsWith("True||", result);
            // Split('|') puts the raw reply JSON in the third part. This only works while that
            // JSON contains no '|'.
            Assert.Equal("13800000000", (string)JObject.Parse(result.Split('|')[2])["info"]["common_field_list"][0]["value"]);
        }

        [Fact]
        public void GetuserInfoSignsInTheMiniProgramUser()
        {
            string result = site.Host.Run(_ =>
            {
                string msg;
                Wechatappgetuserinfo user;
                return WeChatActivate.GetuserInfo(out msg, out user, new Wechatgetuserinfo { code = "js-1" }) + "|" + msg + "|" + JsonConvert.SerializeObject(user);
            });
            Assert.StartsWith("True||", result);
            JObject info = JObject.Parse(result.Split('|')[2]);
            Assert.Equal("oMini4", (string)info["openid"]);
            Assert.Equal("uUnion1", (string)info["unionid"]);
            // Only the presence of session_key is checked; openid and unionid must match what the
            // server returns for the code js-1.
            Assert.NotEmpty((string)info["session_key"]);
        }

        [Fact]
        public void GetAddCardSignsTheCardWithTheWxCardTicket()
        {
            JObject card = JObject.Parse(site.Host.Run(_ =>
            {
                string msg, errorMsg;
                WeiXinJSSDKAddCardConfig c;
                WeChatAddCard.GetAddCard(out msg, out errorMsg, out c);
                return JsonConvert.SerializeObject(c);
            }));
            // The wxcard ticket is read from the last access-token submission, so the signature is
            // rebuilt with the same ticket the site stored.
            string ticket = (string)site.Server.Kept("WeChat.submitAccessToken").Last()["ticket_wxcard"];
            // The card signature is the SHA-1 of the ticket, timestamp, card id and nonce sorted
            // in ordinal order and joined with no separator. The timestamp and nonce are read back
            // from cardExt.
            string[] parts = { ticket, (string)card["cardExt"]["timestamp"], "pStandInCard0001", (string)card["cardExt"]["nonce_str"] };
            Array.Sort(parts, StringComparer.Ordinal);
            Assert.Equal("pStandInCard0001", (string)card["cardid"]);
            Assert.Equal(Sha1(string.Concat(parts)), (string)card["cardExt"]["signature"]);
        }

        [Fact]
        public void GetConfigShareProcSignsThePageUrlWithoutItsFragment()
        {
            JObject share = JObject.Parse(site.Host.Run(_ =>
            {
                string msg, errorMsg, emptyMsg;
                WeiXinJSSDKConfig config, empty;
                bool ok = WeChatPromShareProc.GetConfigShareProc(out msg, out errorMsg, out config, "http://127.0.0.1/p?a=1#x");
                // A URL that is only a fragment is empty once "#x" is cut off, so the call returns
                // false with the message "url传递错误".
                bool refused = WeChatPromShareProc.GetConfigShareProc(out emptyMsg, out errorMsg, out empty, "#x");
                return JsonConvert.SerializeObject(new { ok, msg, config, refused, emptyMsg });
            }));
            Assert.True((bool)share["ok"]);
            string ticket = (string)site.Server.Kept("WeChat.submitAccessToken").Last()["ticket"];
            JToken c = share["config"];
            Assert.Equal("wxstandin00000001", (string)c["appId"]);
            // The signed url has no "#x", which shows the fragment is dropped before signing. The
            // text is jsapi_ticket, noncestr, timestamp and url as key=value pairs joined with
            // '&'.
            Assert.Equal(Sha1("jsapi_ticket=" + ticket + "&noncestr=" + c["nonceStr"] + "&timestamp=" + c["timestamp"] + "&url=http://127.0.0.1/p?a=1"), (string)c["signature"]);
            Assert.False((bool)share["refused"]);
            Assert.Equal("url传递错误", (string)share["emptyMsg"]);
        }

        private string[] Page(string query)
        {
            // Host.Request's reply is split into at most three parts: status, redirect target and
            // body. The limit keeps a body that contains '|' in one piece.
            return site.Host.Request("OAuth.aspx", query, null).Split(new[] { '|' }, 3);
        }

        [Fact]
        public void ZPageCallbackRedirectsToAuthorizationThenLogsTheUserIn()
        {
            string[] first = Page("");
            Assert.Equal("302", first[0]);
            // OAuth.aspx is given no code, so it redirects to WeChat's authorize URL with the page
            // itself as redirect_uri. The comparison ignores case, so %3a and %3A both match.
            Assert.StartsWith("https://open.weixin.qq.com/connect/oauth2/authorize?appid=wxstandin00000001&redirect_uri=http%3a%2f%2f127.0.0.1%2fOAuth.aspx", first[1], StringComparison.OrdinalIgnoreCase);
            string[] back = Page("code=code-a1&state=1");
            Assert.Equal("200", back[0]);
            // The body is read from just after "user=" to its end and must parse as the user's
            // JSON.
            JObject user = JObject.Parse(back[2].Substring(back[2].IndexOf("user=") + 5));
            Assert.Equal("oFollower1", (string)user["openid"]);
            Assert.Equal("uUnion1", (string)user["unionid"]);
        }

        [Fact]
        public void ZPageCallbackGivesUpOnACodeThatKeepsFailing()
        {
            string[] first = Page("code=no-such-code&state=1");
            Assert.Equal("302", first[0]);
            // A code that fails sends the browser back to authorization, with authorize_rdcount=1
            // added inside the encoded redirect_uri, where '=' appears as %3d.
            Assert.Contains("authorize_rdcount%3d1", first[1], StringComparison.OrdinalIgnoreCase);
            string[] giveUp = Page("code=no-such-code&state=1&authorize_rdcount=3");
            Assert.Equal("200", giveUp[0]);
            Assert.Equal("", giveUp[1]);
            // At authorize_rdcount=3 the page stops redirecting. It answers 200 with no location
            // and with empty err and user values.
            Assert.Equal("err=;user=", giveUp[2]);
        }

        [Fact]
        public void AUserWithoutUnionidIsLoggedInByBoth()
        {
            string[] old = Page("code=code-b1&state=1");
            Assert.Equal("200", old[0]);
            JObject user = JObject.Parse(old[2].Substring(old[2].IndexOf("user=") + 5));
            Assert.Equal("oNoUnion2", (string)user["openid"]);
            // The code-b1 user has no unionid, and the old path gives it back as an empty string.
            Assert.Equal("", (string)user["unionid"]);
            string[] fresh = Page("new=1&code=code-b2&state=1");
            Assert.StartsWith("ok=True;msg=;info=", fresh[2]);
            JObject info = JObject.Parse(fresh[2].Substring(fresh[2].IndexOf("info=") + 5));
            // The new=1 path gives the openid in the unionid field when the user has none, so both
            // paths can log this user in.
            Assert.Equal("oNoUnion2", (string)info["unionid"]);
        }

        [Fact]
        public void ZPageCallbackNewCountsItsRoundTripsAndGivesUpPastThree()
        {
            // Each pass through new=1 raises authorize_rdcount by one: none gives 1, 2 gives 3,
            // and 3 gives up with ok=False instead of redirecting.
            string[] first = Page("new=1");
            Assert.Equal("302", first[0]);
            Assert.Contains("authorize_rdcount%3d1", first[1], StringComparison.OrdinalIgnoreCase);
            string[] third = Page("new=1&authorize_rdcount=2");
            Assert.Contains("authorize_rdcount%3d3", third[1], StringComparison.OrdinalIgnoreCase);
            string[] giveUp = Page("new=1&authorize_rdcount=3");
            Assert.Equal("200", giveUp[0]);
            Assert.Equal("", giveUp[1]);
            Assert.StartsWith("ok=False;msg=;", giveUp[2]);
        }

        [Fact]
        public void RemoveUrlParamTakesOutOneParameter()
        {
            WeChatOAuth2 oauth = new WeChatOAuth2();
            Assert.Equal("http://h/p?state=1&x=2", oauth.RemoveUrlParam("http://h/p?code=abc&state=1&x=2", "code"));
            Assert.Equal("http://h/p?code=abc&x=2", oauth.RemoveUrlParam("http://h/p?code=abc&state=1&x=2", "state"));
            // The parameter, its value and the '&' that joins it are removed. When it is the only
            // parameter, the '?' goes with it.
            Assert.Equal("http://h/p", oauth.RemoveUrlParam("http://h/p?code=abc", "code"));
        }

        [Fact]
        public void PromSendMsgChecksThePhoneAndTextsItANewCode()
        {
            // send returns the result, the message and the generated code joined with '|', so each
            // case below can be compared as one string.
            Func<string, string> send = phone => { string msg, code; return WeChatSendIdentifyCode.PromSendMsg(out msg, "oFollower1", phone, out code) + "|" + msg + "|" + code; };
            Assert.Equal("False|手机号不能为空|", site.Host.Run(send, ""));
            // The number has ten digits, one short of a mobile number, so it fails the format
            // check and no code is generated.
            Assert.Equal("False|手机号不符合规则|", site.Host.Run(send, "1380000000"));
            string[] sent = site.Host.Run(send, "13912345678").Split('|');
            Assert.Equal("True", sent[0]);
            Assert.Matches("^[0-9]{6}$", sent[2]);
            JToken sms = site.Server.Kept("SendSMS_CY").Last();
            Assert.Equal("13912345678", (string)sms["mobiles"]);
            // The text sent to the SMS service must contain the same six-digit code that
            // PromSendMsg gave back.
            Assert.Contains(sent[2], (string)sms["content"]);
        }

        public class NavigationCache : WeChatWebCache
        {
            /// <summary>
            /// The subclass lets the test call AddCache, putting a navigation entry under publicid
            /// and homeType passed as strings.
            /// </summary>
            public void Fill(string publicid, string homeType, string value)
            {
                AddCache("WeChatGetNavigation", null, value, publicid, homeType);
            }
        }

        [Fact]
        public void WeChatGetNavigationFindsWhatTheSitesCacheAdded()
        {
            string result = site.Host.Run(_ =>
            {
                NavigationCache cache = new NavigationCache();
                cache.Fill("1", "2", "[{\"title\":\"首页\"}]");
                string found, missing, msg;
                // The JSON query gives publicid and data.homeType as numbers. It finds the entry
                // stored under "1" and "2", so numbers and strings must build the same cache key,
                // while homeType 3 finds nothing and leaves the output empty.
                bool ok = cache.WeChatGetNavigation("{\"publicid\":1,\"data\":{\"homeType\":2}}", out found, out msg);
                bool none = cache.WeChatGetNavigation("{\"publicid\":1,\"data\":{\"homeType\":3}}", out missing, out msg);
                return ok + "|" + found + "|" + none + "|" + missing;
            });
            Assert.Equal("True|[{\"title\":\"首页\"}]|False|", result);
        }
    }
}
