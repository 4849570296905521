/*
 * Starts WeChat Pay JSAPI payments. Each public method packs its business fields into comma-joined
 * attach text and calls UnifiedOrder. UnifiedOrder generates the merchant order number into code
 * and places the order. On success it builds the signed parameter set the page uses to open
 * payment and serializes it into json. On failure it returns false, with the reason in msg and
 * WeChat's parsed reply in result.
 */
namespace WxPayAPI
{
    using System;
    using WeChatProc.WeChatMsg;

    /// <summary>
    /// 公众号JSAPI支付：统一下单并生成页面调起支付的参数
    /// </summary>
    public class JsApiPay
    {
        public bool GetUnifiedOrderCodeResult(out string code, out WxPayData result, out string msg, string body, PayUnifiedorder info, string openId, string unionId, out string json)
        {
            string attach = info.flag + "," + info.billId + "," + info.storeId + "," + info.couponId + "," + info.couponNumber + "," + info.bagId;
            return UnifiedOrder(out code, out result, out msg, body, info.totalMoney, openId, attach, out json);
        }

        public bool GetUnifiedOrderResult(out string code, out WxPayData result, out string msg, string body, int total_fee, string openId, string unionId, int mdid, int billId, int yhqid, double couponMoney, DateTime validDate, out string json)
        {
            string attach = mdid + "," + billId + "," + yhqid + "," + couponMoney + "," + validDate.ToString("yyyy-MM-dd");
            return UnifiedOrder(out code, out result, out msg, body, total_fee, openId, attach, out json);
        }

        /// <summary>
        /// orderNo goes into attach unchanged; out_trade_no is still freshly generated and comes
        /// back in code.
        /// </summary>
        public bool GetUnifiedOrderResult2(out string code, out WxPayData result, out string msg, string body, int total_fee, string openId, string unionId, string orderNo, out string json)
        {
            return UnifiedOrder(out code, out result, out msg, body, total_fee, openId, orderNo, out json);
        }

        public bool GetUnifiedOrderResultGiftCard(out string code, out WxPayData result, out string msg, string body, int total_fee, string openId, string unionId, int billId, int payAmount, int quantity, int faceAmount, int cardImgId, int cardType, int goumaiType, out string json)
        {
            // Seven values in fixed order. For example, billId 12, payAmount 9000, quantity 2,
            // faceAmount 5000, cardImgId 3, cardType 1 and goumaiType 0 give 12,9000,2,5000,3,1,0.
            string attach = billId + "," + payAmount + "," + quantity + "," + faceAmount + "," + cardImgId + "," + cardType + "," + goumaiType;
            return UnifiedOrder(out code, out result, out msg, body, total_fee, openId, attach, out json);
        }

        private bool UnifiedOrder(out string code, out WxPayData result, out string msg, string body, int total_fee, string openId, string attach, out string json)
        {
            msg = string.Empty;
            json = string.Empty;
            code = WxPayApi.GenerateOutTradeNo();
            WxPayData data = new WxPayData();
            data.SetValue("body", body);
            data.SetValue("attach", attach);
            data.SetValue("out_trade_no", code);
            data.SetValue("total_fee", total_fee);
            data.SetValue("trade_type", "JSAPI");
            data.SetValue("openid", openId);
            data.SetValue("notify_url", WxPayConfig.NOTIFY_URL);
            data.SetValue("spbill_create_ip", WxPayConfig.IP);
            result = WxPayApi.Request("https://api.mch.weixin.qq.com/pay/unifiedorder", data, false, 6);
            // return_code tells whether the call itself went through, and result_code whether the
            // order was placed; each has its own message field. A missing field converts to an
            // empty string and so counts as failure.
            if (Convert.ToString(result.GetValue("return_code")) != "SUCCESS")
            {
                msg = Convert.ToString(result.GetValue("return_msg"));
                return false;
            }
            if (Convert.ToString(result.GetValue("result_code")) != "SUCCESS")
            {
                msg = Convert.ToString(result.GetValue("err_code_des"));
                return false;
            }
            WxPayData jsApiParam = new WxPayData();
            jsApiParam.SetValue("appId", WxPayConfig.APPID);
            jsApiParam.SetValue("timeStamp", WeChatPayProc.GetTimeStamp().ToString());
            jsApiParam.SetValue("nonceStr", WxPayApi.GenerateNonceStr());
            jsApiParam.SetValue("package", "prepay_id=" + result.GetValue("prepay_id"));
            jsApiParam.SetValue("signType", "MD5");
            // paySign must be set last, because MakeSign2 signs every non-empty field except sign
            // that is present at that moment. In ordinal key order the signed text is
            // appId=…&nonceStr=…&package=prepay_id=…&signType=MD5&timeStamp=…&key= followed by the
            // merchant key.
            jsApiParam.SetValue("paySign", jsApiParam.MakeSign2(WxPayConfig.KEY));
            json = jsApiParam.ToJson();
            return true;
        }
    }
}
