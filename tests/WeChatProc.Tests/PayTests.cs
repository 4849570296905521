/*
 * Drives the order, query and refund calls of WeChatPayProc inside the site's AppDomain and checks
 * their answers against what site.Server replies and keeps. Results cross the domain boundary as
 * one string: Result and inline anonymous objects serialize the out values to JSON, and the test
 * side parses that JSON with JObject. Order places a fresh parking order and hands back its code,
 * so the query and refund tests each start from their own order. Server.MarkPaid then switches an
 * order to paid between calls, which lets one test see the state before and after payment.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WeChatProc.WeChatMsg;
using Xunit;

namespace WeChatProc.Tests
{
    [Collection("site")]
    public class PayTests
    {
        private readonly Site site;

        public PayTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// Packs the bool and every out value into one JSON string, the only kind of value
        /// Runner.Run hands back.
        /// </summary>
        private static string Result(bool ok, string msg, string errorMsg, Unifiedorder detail)
        {
            return JsonConvert.SerializeObject(new { ok, msg, errorMsg, detail });
        }

        /// <summary>Places a parking order of fee fen for oFollower1 and answers its order code.</summary>
        private string Order(int fee)
        {
            // Run carries only a string argument into the site's domain, so the fee travels as
            // text and is parsed again inside.
            string order = site.Host.Run(f =>
            {
                string msg, errorMsg;
                Unifiedorder detail;
                bool ok = WeChatPayProc.GetPayUnifiedorder2(out msg, out errorMsg, out detail, "oFollower1", "uUnion1", "P-1", int.Parse(f));
                return Result(ok, msg, errorMsg, detail);
            }, fee.ToString());
            // Only the order code is kept; the query, refund and MarkPaid calls take it as their
            // key.
            return (string)JObject.Parse(order)["detail"]["code"];
        }

        [Fact]
        public void GetPayUnifiedorderCodePlacesAJsapiOrderWithThePagesPayParameters()
        {
            JObject r = JObject.Parse(site.Host.Run(_ =>
            {
                string msg, errorMsg;
                Unifiedorder detail, bag;
                // The flag-1 request's billId, couponId, storeId and couponNumber are expected
                // back as jlbh, yhqid, mdid and yhqsl, in that order. totalMoney 1250 (fen) shows
                // in ts as 12.5 yuan.
                bool ok = WeChatPayProc.GetPayUnifiedorderCode(out msg, out errorMsg, out detail, "oFollower1", "uUnion1", new PayUnifiedorder { flag = 1, billId = 11, couponId = 12, storeId = 13, couponNumber = 2, totalMoney = 1250 });
                WeChatPayProc.GetPayUnifiedorderCode(out msg, out errorMsg, out bag, "oFollower1", "uUnion1", new PayUnifiedorder { flag = 2, bagId = 5, totalMoney = 100 });
                // The five pay fields are read by reflection from PayItem and signed again with
                // MakeSign2 and the merchant KEY. paySign must equal that result, so any change to
                // which fields are signed shows up as a mismatch.
                WxPayAPI.WxPayData sign = new WxPayAPI.WxPayData();
                foreach (var p in new[] { "appId", "timeStamp", "nonceStr", "package", "signType" })
                    sign.SetValue(p, typeof(PayItem).GetField(p).GetValue(detail.item));
                return JsonConvert.SerializeObject(new { ok, msg, detail, bag, sign = sign.MakeSign2(WxPayAPI.WxPayConfig.KEY) });
            }));
            Assert.True((bool)r["ok"]);
            JToken d = r["detail"];
            Assert.Equal(new[] { 1, 11, 12, 13, 2 }, new[] { "flag", "jlbh", "yhqid", "mdid", "yhqsl" }.Select(k => (int)d[k]));
            Assert.Equal("您花费12.5元购买，点击确认进行支付。", (string)d["ts"]);
            Assert.StartsWith("prepay_id=wx", (string)d["item"]["package"]);
            Assert.Equal("MD5", (string)d["item"]["signType"]);
            Assert.Equal((string)r["sign"], (string)d["item"]["paySign"]);
            Assert.Equal(5, (int)r["bag"]["bagId"]);
            // The flag-2 order carries bagId 5 and no bill number; its code differs from the first
            // order's, so each placement gets a code of its own.
            Assert.Equal(0, (int)r["bag"]["jlbh"]);
            Assert.NotEqual((string)d["code"], (string)r["bag"]["code"]);
            // The just-placed order, queried through Runcxdd, reports NOTPAY.
            Assert.Equal("NOTPAY", site.Host.Run(c => { string msg; ChackOrder o; WeChatPayProc.Runcxdd(out msg, out o, null, c); return o.trade_state; }, (string)d["code"]));
        }

        [Fact]
        public void TopUpParkingAndGiftCardOrdersCarryTheirOwnFields()
        {
            JObject r = JObject.Parse(site.Host.Run(_ =>
            {
                string msg, errorMsg;
                Unifiedorder coupon, park, gift;
                // The integers 21, 22, 23 and 3 come back as yhqid, jlbh, mdid and yhqsl, so the
                // first is the coupon and the second the bill.
                bool a = WeChatPayProc.GetPayUnifiedorder(out msg, out errorMsg, out coupon, "oFollower1", "uUnion1", 21, 22, 23, 3, 3000, 30, new DateTime(2027, 1, 1));
                // A fee of 800 fen is shown in ts as 8 yuan.
                bool b = WeChatPayProc.GetPayUnifiedorder2(out msg, out errorMsg, out park, "oFollower1", "uUnion1", "P-2", 800);
                // 5000 fen is shown in ts as 50 yuan.
                bool c = WeChatPayProc.GetPayUnifiedorderGiftCard(out msg, out errorMsg, out gift, "oFollower1", "uUnion1", 31, 5000, 5000, 1, 5000, 2, 1, 1);
                return JsonConvert.SerializeObject(new { ok = a && b && c, coupon, park, gift });
            }));
            Assert.True((bool)r["ok"]);
            Assert.Equal(new[] { 22, 21, 23, 3 }, new[] { "jlbh", "yhqid", "mdid", "yhqsl" }.Select(k => (int)r["coupon"][k]));
            Assert.Equal("P-2", (string)r["park"]["orderNo"]);
            Assert.Equal("停车费8元，点击确认进行支付。", (string)r["park"]["ts"]);
            Assert.Equal(31, (int)r["gift"]["billId"]);
            Assert.Equal("礼品卡费用50元，点击确认进行支付。", (string)r["gift"]["ts"]);
        }

        [Fact]
        public void AnOrderThePaymentServerNeverAnsweredIsNotReportedAsPlaced()
        {
            // No payment host answers in this copy, so the order must come back false with some
            // error text rather than look placed.
            JObject r = JObject.Parse(site.WeChatDownHost.Run(_ =>
            {
                string msg, errorMsg;
                Unifiedorder detail;
                return Result(WeChatPayProc.GetPayUnifiedorder2(out msg, out errorMsg, out detail, "oFollower1", "uUnion1", "P-4", 100), msg, errorMsg, detail);
            }));
            Assert.False((bool)r["ok"]);
            Assert.NotEmpty(((string)r["errorMsg"]).Trim());
        }

        [Fact]
        public void ATamperedOrderSignIsRefused()
        {
            // The copy's paykey differs from the key the server signs with, so the order is
            // expected to be refused with the message asserted below.
            Runner wrongKey = site.Other("wrong-paykey", s => Site.Setting(s, "paykey", "not-the-merchant-key"));
            JObject r = JObject.Parse(wrongKey.Run(_ =>
            {
                string msg, errorMsg;
                Unifiedorder detail;
                return Result(WeChatPayProc.GetPayUnifiedorder2(out msg, out errorMsg, out detail, "oFollower1", "uUnion1", "P-3", 100), msg, errorMsg, detail);
            }));
            Assert.False((bool)r["ok"]);
            Assert.Equal("签名错误", (string)r["msg"]);
        }

        [Fact]
        public void RuncxddAndRuncxdd2AnswerTheOrdersState()
        {
            string code = Order(600);
            Func<string, string> query = c =>
            {
                string msg, msg2;
                ChackOrder o, o2, unknown;
                WeChatPayProc.Runcxdd(out msg, out o, null, c);
                WeChatPayProc.Runcxdd2(out msg2, out o2, null, c);
                // An unknown code is expected to come back with an err_code_des instead of a trade
                // state.
                WeChatPayProc.Runcxdd(out msg, out unknown, null, "no-such-order");
                return o.trade_state + "|" + o2.trade_state + "|" + unknown.err_code_des;
            };
            Assert.Equal("NOTPAY|NOTPAY|此交易订单号不存在", site.Host.Run(query, code));
            // a background thread, outside any request, of a site that hasn't logged a payment call yet
            Assert.Equal("NOTPAY", site.Other("no-request", s => s).Run(c => { System.Web.HttpContext.Current = null; string msg; ChackOrder o; WeChatPayProc.Runcxdd(out msg, out o, null, c); return o.trade_state; }, code));
            // MarkPaid returns true for a code the server knows; after it both queries report
            // SUCCESS, and the unknown code still gets the same description.
            Assert.True(site.Server.MarkPaid(code));
            Assert.Equal("SUCCESS|SUCCESS|此交易订单号不存在", site.Host.Run(query, code));
        }

        [Fact]
        public void RunsqtkRefundsAPaidOrderOnceAndRefusesAnUnpaidOne()
        {
            // Two orders of 700 fen: one is marked paid, and the other stays unpaid to test the
            // refusal.
            string paid = Order(700), unpaid = Order(700);
            site.Server.MarkPaid(paid);
            Func<string, string> refund = c =>
            {
                string msg, backMsg, tkid;
                // Against a total of 700, a refund of 300 is asked for, which the reply shows as
                // cash_refund_fee 300.
                bool ok = WeChatPayProc.Runsqtk(out msg, out backMsg, null, c, "700", "300", out tkid);
                return JsonConvert.SerializeObject(new { ok, tkid, back = JObject.Parse(backMsg) });
            };
            JObject first = JObject.Parse(site.Host.Run(refund, paid));
            Assert.Equal("SUCCESS", (string)first["back"]["result_code"]);
            Assert.Equal("300", (string)first["back"]["cash_refund_fee"]);
            // The refund number the call hands out is the out_refund_no the server received.
            Assert.Equal((string)first["tkid"], (string)first["back"]["out_refund_no"]);
            JObject again = JObject.Parse(site.Host.Run(refund, paid));
            // A second refund of the same order gets a fresh refund number and is refused.
            Assert.NotEqual((string)first["tkid"], (string)again["tkid"]);
            Assert.Equal("FAIL", (string)again["back"]["result_code"]);
            Assert.Contains("订单未支付", (string)JObject.Parse(site.Host.Run(refund, unpaid))["back"]["err_code_des"]);
        }

        [Fact]
        public void BackMoneyRefundsAPaidOrderInFullAndReportsIt()
        {
            // Two orders of 900 fen, so BackMoney's "900" is the whole amount of each.
            string paid = Order(900), unpaid = Order(900);
            site.Server.MarkPaid(paid);
            int before = site.Server.Kept("WeChat.submitBuyCoupon").Count;
            Func<string, string> back = c => { string msg; return WeChatPayProc.BackMoney(out msg, c, "oFollower1", "uUnion1", "900") + "|" + msg; };
            Assert.Equal("True|", site.Host.Run(back, paid));
            JObject report = (JObject)site.KeptAfter("WeChat.submitBuyCoupon", before)[0];
            Assert.Equal(paid, (string)report["data"]["code"]);
            Assert.Equal(1, (int)report["data"]["rePay"]);
            // The report's reFound and the server's last refund share one refund number, and that
            // refund was for the full 900.
            Assert.Equal((string)site.Server.Kept("refund").Last()["out_refund_no"], (string)report["data"]["reFound"]);
            Assert.Equal("900", (string)site.Server.Kept("refund").Last()["refund_fee"]);
            Assert.Equal("oFollower1", (string)report["openid"]);
            Assert.Equal("uUnion1", (string)report["unionid"]);
            // The report's sign must match GetSign over its own data and timestamp, so a change to
            // any signed field breaks this check.
            Assert.Equal(WeChatPayProc.GetSign(report["data"].ToObject<PayConditionBuyCoupon>(), (int)report["timestamp"]), (string)report["sign"]);
            // an unpaid order's refund is refused, and nothing is reported
            Assert.StartsWith("False|退款失败", site.Host.Run(back, unpaid));
            Assert.Single(site.Server.Kept("WeChat.submitBuyCoupon").Skip(before));
        }

        [Fact]
        public void GetOpenidTurnsAnAuthCodeIntoTheOpenid()
        {
            Func<string, string> get = c =>
            {
                string msg, openid;
                // appid, mch_id and key are passed in the request data, not read from web.config.
                bool ok = WeChatSendMassage.GetOpenid(out msg, out openid, new GetOpenidData { appid = "wxstandin00000001", mch_id = "1900000109", key = "standinpaykey0123456789abcdefghi", auth_code = c });
                return ok + "|" + msg + "|" + openid;
            };
            Assert.Equal("True||oFollower1", site.Host.Run(get, "134567890123456789"));
            // An unrecognised auth code answers false with the server's message and an empty
            // openid.
            Assert.Equal("False|授权码无效或已过期|", site.Host.Run(get, "999"));
        }
    }
}
