/*
 * Exercises the message-sending calls of WeChatSendMassage and the background sending worker
 * against the shared Site fixture. Each call runs inside the site's AppDomain through
 * site.Host.Run, and the test then inspects what site.Server kept under each service name. The
 * "site" collection shares one server and one host across test classes, so earlier tests leave
 * entries behind. Tests therefore count the kept entries before acting and look only at those
 * after that count. Sent always takes the latest body for a template id.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WeChatProc.WeChatPlat;
using Xunit;

namespace WeChatProc.Tests
{
    /// <summary>
    /// Joining the "site" collection hands this class the one Site that SiteCollection defines, and
    /// xunit runs the classes of one collection one after another, not in parallel.
    /// </summary>
    [Collection("site")]
    public class MessageTests
    {
        private readonly Site site;

        public MessageTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// Cast&lt;JObject&gt; needs every kept template/send entry to be a JSON object, and Last
        /// throws when no body with that template_id was kept, which fails the calling test.
        /// </summary>
        private JObject Sent(string templateId)
        {
            return site.Server.Kept("template/send").Cast<JObject>().Last(m => (string)m["template_id"] == templateId);
        }

        [Fact]
        public void SendMessageWXSendsTheReceiptOfTheMembersRecord()
        {
            // Counting first lets KeptAfter below return only the submit this call caused, not
            // those left by earlier tests.
            int before = site.Server.Kept("WeChat.submitSendMessage").Count;
            string result = site.Host.Run(_ =>
            {
                string msg, id;
                // MemberId 1001 is expected to resolve to follower oFollower1 and a card ending in
                // 3456, as the asserts below check; Sale "12.5" is expected back with two decimals
                // as "12.50".
                bool ok = WeChatSendMassage.SendMessage_WX(out msg, out id, new SendWeChatSendMassageData { MemberId = "1001", ServerBillId = "77", Sale = "12.5", Cent = "30", ValidCent = "1200", TimeShopping = "2026-12-01 10:00", StoreName = "一楼" }, true);
                return ok + "|" + msg;
            });
            // True with an empty message is the success shape; any error text would follow the
            // bar.
            Assert.Equal("True|", result);
            Assert.Equal("77", (string)site.KeptAfter("WeChat.submitSendMessage", before)[0]["ServerBillId"]);
            JObject sent = Sent("tpl-sale");
            Assert.Equal("oFollower1", (string)sent["touser"]);
            Assert.Equal("http://127.0.0.1:8080/WeChatVip/MemberCloudTicket.html?billId=77", (string)sent["url"]);
            Assert.Equal("您尾号3456的金卡消费成功", (string)sent["data"]["first"]["value"]);
            Assert.Equal("12.50元", (string)sent["data"]["money"]["value"]);
            // The point field joins two inputs: Cent "30" becomes "30.00" on the first line and
            // ValidCent "1200" becomes the balance "1200.00" after the line break.
            Assert.Equal("30.00分\n积分余额：1200.00分", (string)sent["data"]["point"]["value"]);
        }

        [Fact]
        public void SendMessageWXWithIsSearchSkipsTheSubmitAndReportsAShortCardCode()
        {
            int before = site.Server.Kept("WeChat.submitSendMessage").Count;
            string result = site.Host.Run(_ =>
            {
                string msg, shortMsg, id;
                // With isSearch set, the call gets OpenId, CardCode and vipType directly, and the
                // negative Sale is expected to change the wording of the first line.
                bool ok = WeChatSendMassage.SendMessage_WX(out msg, out id, new SendWeChatSendMassageData { isSearch = true, OpenId = "oNoUnion2", CardCode = "8800999999", vipType = "银卡", Sale = "-8", ServerBillId = "78" }, true);
                // Member 1002 is expected to make the call fail, with an
                // ArgumentOutOfRangeException inside the returned message rather than thrown out
                // of it.
                bool shortCode = WeChatSendMassage.SendMessage_WX(out shortMsg, out id, new SendWeChatSendMassageData { MemberId = "1002", Sale = "1" }, true);
                return ok + "|" + msg + "|" + shortCode + "|" + shortMsg;
            });
            Assert.StartsWith("True||False|微信平台处理出错(前台) System.ArgumentOutOfRangeException", result);
            // Exactly one of the two calls kept a submit, and the test takes it to be the
            // non-search call.
            Assert.Single(site.Server.Kept("WeChat.submitSendMessage").Skip(before));
            JObject sent = Sent("tpl-sale");
            Assert.Equal("oNoUnion2", (string)sent["touser"]);
            // The card code 8800999999 shows in the first line by its last four digits, 9999.
            Assert.Equal("您尾号9999的银卡退货成功", (string)sent["data"]["first"]["value"]);
        }

        [Fact]
        public void SendMessageCentUsedSendsThePointsChange()
        {
            string result = site.Host.Run(_ =>
            {
                string msg, id;
                return WeChatSendMassage.SendMessage_CentUsed(out msg, out id, new SendWeChatSendMassageData_CentUsed { MemberId = "1001", Cent = "-50", ValidCent = "1150", TimeShopping = "2026-12-01", StoreName = "服务台" }, true) + "|" + msg;
            });
            Assert.Equal("True|", result);
            JObject sent = Sent("tpl-cent");
            Assert.Equal("oFollower1", (string)sent["touser"]);
            // Cent "-50" is passed through as written, without the two-decimal formatting that
            // SendMessage_WX applies.
            Assert.Equal("-50分", (string)sent["data"]["Point"]["value"]);
            Assert.Equal("截止2026-12-01，您的尾号3456的卡可用积分为1150积分", (string)sent["data"]["remark"]["value"]);
            Assert.Contains("使用", (string)sent["data"]["type"]["value"]);
        }

        [Fact]
        public void SendMessageFromCRMSendsTheBodyTheCrmBuilt()
        {
            string result = site.Host.Run(_ =>
            {
                string msg;
                // Only the activity id, touser and template_id are passed in; the first and
                // keyword1 values asserted below have to come from the server's data for activity
                // 1.
                return WeChatSendMassage.SendMessageFromCRM(out msg, new SendSellMessageFromCRM { activityid = 1, touser = "oFollower1", template_id = "tpl-activity" }) + "|" + msg;
            });
            Assert.Equal("True|", result);
            JObject sent = Sent("tpl-activity");
            Assert.Equal("oFollower1", (string)sent["touser"]);
            Assert.Equal("春季会员活动", (string)sent["data"]["first"]["value"]);
            Assert.Equal("满100减20", (string)sent["data"]["keyword1"]["value"]);
        }

        [Fact]
        public void SendMessageFromCRMtestSendsItsSampleToTheMiniProgram()
        {
            int before = site.Server.Kept("wxopen/template/send").Count;
            // SendMessageFromCRMtest takes no input, so its form_id and values are fixed in the
            // called code; the test only checks that they reach wxopen/template/send.
            Assert.Equal("True|", site.Host.Run(_ => { string msg; return WeChatSendMassage.SendMessageFromCRMtest(out msg) + "|" + msg; }));
            JObject sent = (JObject)site.KeptAfter("wxopen/template/send", before)[0];
            Assert.Equal("1538107562084", (string)sent["form_id"]);
            Assert.Equal("VIP尊享会员卡", (string)sent["data"]["keyword1"]["value"]);
        }

        [Fact]
        public void SendMessageTCJFSendsTheParkingPointsCouponMessage()
        {
            string result = site.Host.Run(_ =>
            {
                string msg;
                return WeChatSendMassage.SendMessage_TCJF(out msg, new ParkWeChatSendMassageData { openId = "oFollower1", carNo = "沪A12345", vipTypeName = "金卡", je = "10", ye = "90" }) + "|" + msg;
            });
            Assert.Equal("True|", result);
            JObject sent = Sent("tpl-park");
            // The plate 沪A12345 shows in the first line by its last four characters, 2345.
            Assert.Equal("亲爱的用户,您尾号2345的金卡会员卡积分返券余额发生变化", (string)sent["data"]["first"]["value"]);
            Assert.Equal("90", (string)sent["data"]["keyword2"]["value"]);
        }

        [Fact]
        public void OneWorkerCycleSendsThePendingMessagesAndReportsThem()
        {
            // the site's Global.asax started the worker; its first cycle runs at once
            var updates = site.KeptAfter("WeChat.updateSendTemplateMessage", 0, 3).ToDictionary(u => (int)u["billId"], u => (int)u["status"]);
            // The worker runs on its own thread, so KeptAfter from zero waits for three updates.
            // ToDictionary throws if a bill is reported twice. Bills 501 and 502 are expected to
            // end with status 1 and 503 with status 2, while 504 and 601 must not be reported in
            // this cycle.
            Assert.Equal(1, updates[501]);
            Assert.Equal(1, updates[502]);
            Assert.Equal(2, updates[503]);
            Assert.False(updates.ContainsKey(504));
            Assert.False(updates.ContainsKey(601));
            JObject type1 = Sent("tpl-account");
            Assert.Equal("优惠券账户", (string)type1["data"]["accountType"]["value"]);
            Assert.Equal("\n感谢光临", (string)type1["data"]["remark"]["value"]);
            Assert.Equal("2小时", (string)Sent("tpl-record-502")["data"]["keyword2"]["value"]);
            // Waiting for two coupon results means both bills are in before the dictionary is
            // built.
            var coupons = site.KeptAfter("WeChat.submitSendCoupon", 0, 2).ToDictionary(u => (int)u["billId"], u => (int)u["status"]);
            Assert.Equal(1, coupons[701]);
            Assert.Equal(2, coupons[702]);
            Assert.Equal("50元代金券", (string)Sent("tpl-coupon")["data"]["keyword1"]["value"]);
            Assert.Equal("refund", (string)site.KeptAfter("WeChat.getBuyCouponOrderRecords", 0)[0]["data"]["code"]);
        }

        [Fact]
        public void CanSendWxMsgKeepsToTheWindow()
        {
            // Each case builds its own site copy with wxsmgsendtime rewritten and asks
            // CanSendWxMsg there. At 14:05, "14:05-23:59" is open and "00:00-14:05" is closed, so
            // the start minute counts and the end minute does not. "14:06-23:59" is closed, and a
            // config without the key allows sending.
            DateTime now = DateTime.Now;
            string window = now.ToString("HH:mm");
            Func<string, string> check = _ => new WeChatBackgroundProc().CanSendWxMsg().ToString();
            Assert.Equal("True", site.Other("window-start", s => Site.Setting(s, "wxsmgsendtime", window + "-23:59")).Run(check));
            Assert.Equal("False", site.Other("window-end", s => Site.Setting(s, "wxsmgsendtime", "00:00-" + window)).Run(check));
            Assert.Equal("False", site.Other("window-later", s => Site.Setting(s, "wxsmgsendtime", now.AddMinutes(1).ToString("HH:mm") + "-23:59")).Run(check));
            // This Replace only removes the element when the base web.config holds exactly
            // 00:00-23:59 for the key; otherwise the key stays and the case tests that value
            // instead.
            Assert.Equal("True", site.Other("window-none", s => s.Replace("<add key=\"wxsmgsendtime\" value=\"00:00-23:59\" />", "")).Run(check));
        }

        [Fact]
        public void ParkAndCrmPostsReachTheirServer()
        {
            string result = site.Host.Run(_ =>
            {
                string msg, data, crmMsg, crmData;
                string crm = System.Configuration.ConfigurationManager.AppSettings["lanInterfaceUrl"];
                // The park URL is made from lanInterfaceUrl by turning "/crm/" into "/park", so
                // both posts reach the same server.
                bool park = CommonFunction.SendHttpPostRequestPark(out msg, crm.Replace("/crm/", "/park"), "{\"carNo\":\"沪A12345\"}", out data);
                bool crmOk = CommonFunction.SendHttpPostRequestCRM(out crmMsg, crm + "WeChatInteractiveHandler.ashx?service=WeChat.getSendMessageUrl", "会员", out crmData);
                return park + "|" + msg + "|" + data + "|" + crmOk + "|" + crmData;
            });
            Assert.Equal("True||{\"resCode\":0,\"resMsg\":\"ok\",\"data\":{\"carNo\":\"沪A12345\"}}|True|{\"apiStatus\":0,\"sysStatus\":0,\"info\":\"\",\"data\":{\"url\":\"\"}}", result);
            // The CRM post's plain-text body is kept unchanged under WeChat.getSendMessageUrl.
            Assert.Equal("会员", (string)site.Server.Kept("WeChat.getSendMessageUrl").Last());
        }
    }
}
