/*
 * Drives the WeChat endpoint end to end through a shared Site fixture. Each test builds inbound
 * message XML with Message, posts it to WeChat.ashx through a Runner host, and checks both the
 * reply and the calls the Site's server kept. The Site and its kept-call lists outlive single
 * tests, so tests first read a list's count and then look only at entries after it. Some tests run
 * code inside a host with Run, where HttpContext and the library's static helpers can be used, and
 * return a string to assert on.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using WeChatProc.WeChatMsg;
using Xunit;

namespace WeChatProc.Tests
{
    /// <summary>
    /// xUnit injects the collection's Site into the constructor, and classes in one collection
    /// don't run in parallel. That is why the kept-call counts read at the start of a test stay
    /// valid.
    /// </summary>
    [Collection("site")]
    public class StartTests
    {
        private readonly Site site;

        public StartTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// The sender goes in FromUserName, and the account always goes in ToUserName. The pair
        /// field/value becomes one element, for example Content for text or Event for events. An
        /// EventKey element is added only when eventKey isn't null, so
        /// Message("u","event","Event","CLICK","101") ends with
        /// &lt;EventKey&gt;&lt;![CDATA[101]]&gt;&lt;/EventKey&gt;&lt;/xml&gt;.
        /// </summary>
        public static string Message(string from, string type, string field, string value, string eventKey = null)
        {
            return "<xml><ToUserName><![CDATA[gh_mall]]></ToUserName><FromUserName><![CDATA[" + from + "]]></FromUserName><CreateTime>1700000000</CreateTime><MsgType><![CDATA["
                + type + "]]></MsgType><" + field + "><![CDATA[" + value + "]]></" + field + ">"
                + (eventKey == null ? "" : "<EventKey><![CDATA[" + eventKey + "]]></EventKey>") + "</xml>";
        }

        /// <summary>
        /// Posts carry a fixed timestamp and nonce and no signature. Request answers as
        /// "status|x|body" text, so "200||" means status 200 with an empty body.
        /// </summary>
        private string Post(string body, Runner host = null)
        {
            return (host ?? site.Host).Request("WeChat.ashx", "timestamp=1&nonce=2", body);
        }

        [Fact]
        public void ServerCheckAnswersEchostrOnlyForTheRightSignature()
        {
            // This follows WeChat's server check. It sorts token, timestamp and nonce ordinally,
            // joins them, and takes the SHA-1 as lowercase hex without dashes.
            string[] arr = { "standin-token", "1700000000", "n1" };
            Array.Sort(arr, StringComparer.Ordinal);
            string sig = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(string.Concat(arr)))).Replace("-", "").ToLower();
            Assert.Equal("200||hello", site.Host.Request("WeChat.ashx", "signature=" + sig + "&timestamp=1700000000&nonce=n1&echostr=hello", null));
            // The same signature with the timestamp moved by one no longer matches, so the echostr
            // is left out of the body.
            Assert.Equal("200||", site.Host.Request("WeChat.ashx", "signature=" + sig + "&timestamp=1700000001&nonce=n1&echostr=hello", null));
        }

        [Fact]
        public void TextGetsItsKeywordAnswerElseTheDefaultAnswer()
        {
            int before = site.Server.Kept("WeChat.submitKeyWord").Count;
            string reply = Post(Message("oFollower1", "text", "Content", "请问营业时间"));
            // The reply swaps the two names: the follower becomes ToUserName and the account
            // becomes FromUserName.
            Assert.Contains("<ToUserName><![CDATA[oFollower1]]></ToUserName> <FromUserName><![CDATA[gh_mall]]></FromUserName>", reply);
            Assert.Contains("<Content><![CDATA[每天10:00-22:00营业]]></Content>", reply);
            Assert.Equal("请问营业时间", (string)site.KeptAfter("WeChat.submitKeyWord", before)[0]["sAskwords"]);
            Assert.Contains("<Content><![CDATA[您好，客服稍后回复您。]]></Content>", Post(Message("oFollower1", "text", "Content", "随便问问")));
            // The second text got the default answer yet added no record, so only a text that
            // matched a keyword is submitted.
            Assert.Single(site.Server.Kept("WeChat.submitKeyWord").Skip(before));
        }

        [Fact]
        public void SubscribeGetsTheWelcomeAndBothEventsReachTheCrm()
        {
            int follow = site.Server.Kept("WeChat.submitFollow").Count, cancel = site.Server.Kept("WeChat.submitCancelFollow").Count;
            Assert.Contains("<Content><![CDATA[欢迎关注！]]></Content>", Post(Message("oNoUnion2", "event", "Event", "subscribe")));
            Assert.Equal("oNoUnion2", (string)site.KeptAfter("WeChat.submitFollow", follow)[0]["openid"]);
            // Unsubscribe gets an empty body but is still reported to the CRM, with publicid 1.
            Assert.Equal("200||", Post(Message("oNoUnion2", "event", "Event", "unsubscribe")));
            Assert.Equal(1, (int)site.KeptAfter("WeChat.submitCancelFollow", cancel)[0]["publicid"]);
        }

        [Fact]
        public void MenuClickAnswersTheItemAndMenuClicksAreRecorded()
        {
            int before = site.Server.Kept("WeChat.submitMenuClickRecord").Count;
            string reply = Post(Message("oFollower1", "event", "Event", "CLICK", "101"));
            Assert.Contains("<Content><![CDATA[会员中心：http://127.0.0.1/vip?pid=oFollower1]]></Content>", reply);
            Post(Message("oFollower1", "event", "Event", "VIEW", "http://127.0.0.1/home"));
            // Both the CLICK and the VIEW event are recorded, in the order they were sent. M01
            // belongs to the click on item 101 and M02 to the view.
            var records = site.KeptAfter("WeChat.submitMenuClickRecord", before, 2);
            Assert.Equal(new[] { "M01", "M02" }, records.Select(r => (string)r["sInerCode"]));
            Assert.Equal("oFollower1", (string)records[1]["sOpenId"]);
        }

        [Fact]
        public void TestModeWhitelistsThePasswordSenderAndAnswersOthersWithTheNote()
        {
            // TestModeHost is a second copy of the site. It answers anyone not on the whitelist
            // with the test-mode note.
            Runner host = site.TestModeHost;
            Assert.Contains("<Content><![CDATA[公众号测试中，敬请期待]]></Content>", Post(Message("oStranger3", "text", "Content", "你好"), host));
            // a whitelist file that doesn't exist yet is written by the first registration
            host.Run(_ => { File.Delete(HttpContext.Current.Server.MapPath("/WeChatData/ListOfWhiteListPersonnel.TXT")); return ""; });
            // Sending the test password as text adds the sender's openid to the whitelist file.
            // The reply confirms the registration.
            Assert.Contains("<Content><![CDATA[白名单注册成功！]]></Content>", Post(Message("oNoUnion2", "text", "Content", "standin-test-password"), host));
            Assert.Contains("oNoUnion2", host.Run(_ => File.ReadAllText(HttpContext.Current.Server.MapPath("/WeChatData/ListOfWhiteListPersonnel.TXT"))));
            // this copy of the site loads no answer cache, so a whitelisted text gets no answer
            Assert.Equal("200||", Post(Message("oNoUnion2", "text", "Content", "营业时间"), host));
        }

        [Fact]
        public void ReplyMsgToWeChatCustomerTransfersToCustomerService()
        {
            string msg;
            // This calls the library directly without a host. A text of this kind is answered with
            // a transfer to customer service, addressed back to the sender.
            string reply = WeChatInterface.ReplyMsgToWeChatCustomer(out msg, Message("oFollower1", "text", "Content", "人工"));
            Assert.Contains("<ToUserName><![CDATA[oFollower1]]></ToUserName>", reply);
            Assert.Contains("<MsgType><![CDATA[transfer_customer_service]]></MsgType>", reply);
        }

        [Fact]
        public void SafeModePostGetsAnEncryptedAnswer()
        {
            string result = site.Host.Run(_ =>
            {
                string envelope = string.Empty, answer = string.Empty;
                // The test encrypts inside the host so the site's own key and token are used. It
                // then takes the MsgSignature out of the envelope so the post passes the safe-mode
                // check.
                CommonFunction.EncryptMsg(Message("oFollower1", "text", "Content", "营业时间"), "1700000000", "n9", ref envelope);
                string sig = System.Text.RegularExpressions.Regex.Match(envelope, "<MsgSignature><!\\[CDATA\\[(\\w+)\\]\\]>").Groups[1].Value;
                // Split with a limit of 3 keeps any '|' inside the encrypted body in part 2.
                string reply = new Runner().Request("WeChat.ashx", "encrypt_type=aes&msg_signature=" + sig + "&timestamp=1700000000&nonce=n9", envelope).Split(new[] { '|' }, 3)[2];
                string replySig = System.Text.RegularExpressions.Regex.Match(reply, "<MsgSignature><!\\[CDATA\\[(\\w+)\\]\\]>").Groups[1].Value;
                // DecryptMsg returns 0 on success. The expected "0| <xml>" shows that the
                // decrypted answer starts with a space.
                return CommonFunction.DecryptMsg(replySig, "1700000000", "n9", reply, ref answer) + "|" + answer;
            });
            Assert.StartsWith("0| <xml>", result);
            Assert.Contains("<Content><![CDATA[每天10:00-22:00营业]]></Content>", result);
        }

        [Fact]
        public void SetMenuAndSetUserAttentionWriteTheCacheFiles()
        {
            string[] files = site.Host.Run(_ =>
            {
                string msg, show;
                // Both calls must run in the host because they write the cache files under
                // /WeChatData through Server.MapPath.
                bool menu = WeChatSetLocationCache.SetMenu(out msg, out show);
                bool attention = WeChatSetLocationCache.SetUserAttention(out msg, out show);
                return menu + "\n" + attention + "\n" + File.ReadAllText(HttpContext.Current.Server.MapPath("/WeChatData/ListOfMenuListCache.TXT"))
                    + "\n" + File.ReadAllText(HttpContext.Current.Server.MapPath("/WeChatData/ListOfAnswerListCache.TXT"));
            }).Split('\n');
            Assert.Equal("True", files[0]);
            Assert.Equal("True", files[1]);
            Assert.Contains("\"sAskId\":\"101\"", files[2]);
            string answers = files[3];
            // The answer cache holds one prepared reply XML per answer type: image, voice, video
            // (by its title), music and news.
            Assert.Contains("<Image><MediaId><![CDATA[media-image-1]]></MediaId></Image>", answers);
            Assert.Contains("<Voice><MediaId><![CDATA[media-voice-1]]></MediaId></Voice>", answers);
            Assert.Contains("<Title><![CDATA[商场视频]]></Title>", answers);
            Assert.Contains("<MusicUrl><![CDATA[http://127.0.0.1/music.mp3]]></MusicUrl>", answers);
            // the news answer holds 12 articles, of which 10 are written and declared
            Assert.Contains("<ArticleCount>10</ArticleCount>", answers);
            Assert.Contains("<Title><![CDATA[活动10]]>", answers);
            Assert.DoesNotContain("<Title><![CDATA[活动11]]>", answers);
        }

        [Fact]
        public void SetMenuToWeChatPostsTheMenuAndReportsARefusal()
        {
            string result = site.Host.Run(_ =>
            {
                string msg, show, badMsg;
                string menu = "{\"button\":[{\"type\":\"click\",\"name\":\"会员中心\",\"key\":\"101\"}]}";
                // A valid token gives true and an empty message. A rejected token gives false,
                // with WeChat's errmsg passed back in msg.
                bool ok = WeChatSetLocationCache.SetMenuToWeChat(out msg, out show, Access_token.GetAccess_token().access_token, menu);
                bool bad = WeChatSetLocationCache.SetMenuToWeChat(out badMsg, out show, "expired-token", menu);
                return ok + "|" + msg + "|" + bad + "|" + badMsg;
            });
            Assert.Equal("True||False|invalid credential, access_token is invalid or not latest", result);
            // Both posts send the same menu, so the last kept menu/create body holds key 101
            // whichever call it came from.
            Assert.Equal("101", (string)site.Server.Kept("menu/create").Last()["button"][0]["key"]);
        }

        [Fact]
        public void GetAccessTokenReusesTheCrmTokenWhileItIsValid()
        {
            // the site's first cycle found no token at the CRM, fetched one with its tickets and
            // handed it over; later calls reuse it
            var submitted = site.KeptAfter("WeChat.submitAccessToken", 0);
            Assert.Single(submitted);
            // The token was submitted when the site started. Its validity time lies 7000 to 7200
            // seconds ahead of now, so it was valid for at most 7200 seconds and was set shortly
            // before this check.
            Assert.InRange(DateTime.Parse((string)submitted[0]["tokenVaildTime"]), DateTime.Now.AddSeconds(7000), DateTime.Now.AddSeconds(7200));
            string token = site.Host.Run(_ => Newtonsoft.Json.JsonConvert.SerializeObject(Access_token.GetAccess_token()));
            var item = Newtonsoft.Json.Linq.JObject.Parse(token);
            Assert.Equal((string)submitted[0]["access_token"], (string)item["access_token"]);
            Assert.StartsWith("jsapi-", (string)item["ticket"]);
            Assert.StartsWith("wx_card-", (string)item["ticket_wxcard"]);
            // Still exactly one submission after GetAccess_token, so the call reused the CRM token
            // instead of fetching and submitting a new one.
            Assert.Single(site.Server.Kept("WeChat.submitAccessToken"));
        }

        [Fact]
        public void WXRequestStringFailsWhenNoTokenCanBeFetched()
        {
            // WeChatDownHost is a copy of the site that cannot get a token. The request therefore
            // returns false, and sMsg must hold a non-empty reason.
            string result = site.WeChatDownHost.Run(_ =>
            {
                string sMsg, json;
                return SendToWeChat.WXRequestString(out sMsg, out json, "https://api.weixin.qq.com/cgi-bin/menu/get?access_token=ACCESSTOKEN", false) + "|" + sMsg;
            });
            Assert.StartsWith("False|", result);
            Assert.True(result.Length > "False|".Length);
        }
    }
}
