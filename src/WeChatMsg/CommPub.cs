/*
 * Wraps WeChat Pay and WeChat public-account calls for a web application: refunds, order queries
 * and unified-order creation through the WxPayAPI classes, signed JSON posts to a backend
 * interface, JS SDK signature building, SMS verification codes, and caching of menu and auto-reply
 * data as files under the site. Most public methods report through out strings: msg is cleared at
 * the start, a failure writes text into it, and the bool result is just whether that text stayed
 * empty. BackMoney chains Runsqtk with GetPostMsg and GetSign to tell the backend about a refund.
 * SetUserAttention turns backend keyword data into reply XML and stores it with
 * WriteWXDataToServer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace WeChatProc.WeChatMsg
{


    /// <summary>
    /// Stateless static helpers; the only static field is the compiled regex below, so calls share
    /// no mutable state besides the log files and configuration they read.
    /// </summary>
    public class WeChatPayProc
    {
        /// <summary>
        /// Matches a percent escape whose two characters are lowercase hex or digits, so EncodeUrl
        /// can upper-case it: "%e4" becomes "%E4", while "%20" is matched but stays the same.
        /// </summary>
        static Regex REG_URL_ENCODING = new Regex("%[a-f0-9]{2}");

        /// <summary>
        /// Sends one refund request through WxPayApi.Refund and returns false only when that call
        /// throws. A response that reports a business failure still returns true, so callers must
        /// inspect result_code inside backMsg, as BackMoney does.
        /// </summary>
        public static bool Runsqtk(out string msg, out string backMsg, string transaction_id, string out_trade_no, string total_fee, string refund_fee, out string tkid)
        {
            msg = string.Empty;
            backMsg = string.Empty;
            // Each attempt is logged to the daily buybackLog file before any request is built, so
            // an attempt shows in the log even when the parsing below throws.
            WriteTKErrorLog("退款时间：" + DateTime.Now + "，商户订单号：" + out_trade_no + "\r\n");
            WxPayAPI.WxPayData dataIn = new WxPayAPI.WxPayData();
            // The WeChat transaction id takes precedence, and the merchant order number is sent
            // only when the id is null or empty; BackMoney passes null, so it always refunds by
            // merchant number.
            if (!string.IsNullOrEmpty(transaction_id))
            { dataIn.SetValue("transaction_id", transaction_id); }
            else
            { dataIn.SetValue("out_trade_no", out_trade_no); }
            // Amounts are whole fen in string form, such as "1250" for 12.50 yuan; int.Parse
            // throws on "12.50", and because these parses sit outside the try, that exception
            // reaches the caller.
            dataIn.SetValue("total_fee", int.Parse(total_fee));
            dataIn.SetValue("refund_fee", int.Parse(refund_fee));
            // A new out_refund_no is generated on every call and handed back through tkid, so two
            // calls for the same order send two different refund numbers.
            dataIn.SetValue("out_refund_no", tkid = WxPayAPI.WxPayApi.GenerateOutTradeNo());
            // The operator id sent with the refund is the merchant id from WxPayConfig.
            dataIn.SetValue("op_user_id", WxPayAPI.WxPayConfig.MCHID);
            WxPayAPI.WxPayData result = new WxPayAPI.WxPayData();
            try
            {
                result = WxPayAPI.WxPayApi.Refund(dataIn, 6);
            }
            catch (Exception ex)
            {
                // Only exceptions from Refund land here; msg carries the exception text and
                // backMsg stays empty.
                msg = "退款失败，错误信息：" + ex.Message;
                WriteTKErrorLog("退款报错时间：" + DateTime.Now + "，商户订单号：" + out_trade_no + "，错误：" + ex.Message + "\r\n");
                return false;
            }
            // The whole response is returned as JSON for the caller to deserialize, for example
            // into ChackOrder.
            backMsg = result.ToJson();
            return (msg.Length == 0);
        }

        /// <summary>
        /// Creates a unified order for a coupon purchase from a PayUnifiedorder. Work is delegated
        /// to JsApiPay.GetUnifiedOrderCodeResult, which fills code, msg and Detail.json; this
        /// method then fills Detail from info. A false result from that call returns false at once,
        /// with msg holding whatever it wrote. An exception is caught, and its text goes into
        /// ErrorMsg.
        /// </summary>
        public static bool GetPayUnifiedorderCode(out string msg, out string ErrorMsg, out Unifiedorder Detail, string openId, string unionId, PayUnifiedorder info)
        {
            msg = string.Empty;
            ErrorMsg = string.Empty;
            Detail = new Unifiedorder();
            try
            {
                string sBody = string.Empty;
                string code = string.Empty;
                WxPayAPI.JsApiPay jsApiPay = new WxPayAPI.JsApiPay();
                WxPayAPI.WxPayData unifiedOrderResult = new WxPayAPI.WxPayData();
                if (jsApiPay.GetUnifiedOrderCodeResult(out code, out unifiedOrderResult, out msg, "购买品牌券", info, openId, unionId, out Detail.json))
                {
                    Detail.item = new PayItem();
                    // The PayItem created on the line above is replaced by the one parsed from
                    // Detail.json, which holds the payment parameters for the page.
                    Detail.item = Newtonsoft.Json.JsonConvert.DeserializeObject<PayItem>(Detail.json);
                    Detail.code = code;
                    Detail.flag = info.flag;
                    // info.flag selects the fields copied: 1 copies bill, coupon, store and
                    // quantity, 2 copies only bagId, and any other value copies neither set.
                    if (info.flag == 1)
                    {
                        Detail.jlbh = info.billId;
                        Detail.yhqid = info.couponId;
                        Detail.mdid = info.storeId;
                        Detail.yhqsl = info.couponNumber;
                    }
                    if (info.flag == 2)
                    {
                        Detail.bagId = info.bagId;
                    }
                    // totalMoney is in fen, so dividing by 100.0 gives yuan: 1250 becomes "12.5"
                    // and 1200 becomes "12"; ToString uses the current culture's decimal
                    // separator.
                    string sPayMoney = (info.totalMoney / 100.0).ToString();
                    Detail.ts = "您花费" + sPayMoney + "元购买" + sBody + "，点击确认进行支付。";
                }
                else
                {
                    // Detail keeps whatever GetUnifiedOrderCodeResult wrote into Detail.json
                    // before failing, but none of the copied fields.
                    return false;
                }
            }
            catch (Exception ex)
            {
                // msg is placed before the exception text, so with an empty msg ErrorMsg starts
                // with a single space.
                ErrorMsg = msg + " " + ex.Message;
            }
            // True only when neither the order call nor an exception left any text behind.
            return (msg.Length == 0 && ErrorMsg.Length == 0);
        }
        /// <summary>
        /// Same flow as GetPayUnifiedorderCode, but the order details come in as separate
        /// arguments, and bill, coupon, store and quantity are copied into Detail on every success
        /// with no flag check. total_fee is in fen; couponMoney and validDate pass through to
        /// GetUnifiedOrderResult unchanged.
        /// </summary>
        public static bool GetPayUnifiedorder(out string msg, out string ErrorMsg, out Unifiedorder Detail, string openId, string unionId, int yhqid, int billId, int mdid, int yhqsl, int total_fee, double couponMoney, DateTime validDate)
        {
            msg = string.Empty;
            ErrorMsg = string.Empty;
            Detail = new Unifiedorder();

            try
            {
                string sBody = string.Empty;
                string code = string.Empty;
                WxPayAPI.JsApiPay jsApiPay = new WxPayAPI.JsApiPay();
                WxPayAPI.WxPayData unifiedOrderResult = new WxPayAPI.WxPayData();

                if (jsApiPay.GetUnifiedOrderResult(out code, out unifiedOrderResult, out msg, "增值抵用券", total_fee, openId, unionId, mdid, billId, yhqid, couponMoney, validDate, out Detail.json))
                {
                    Detail.item = new PayItem();
                    Detail.item = Newtonsoft.Json.JsonConvert.DeserializeObject<PayItem>(Detail.json);
                    Detail.code = code;
                    Detail.jlbh = billId;
                    Detail.yhqid = yhqid;
                    Detail.mdid = mdid;
                    Detail.yhqsl = yhqsl;
                    // Fen to yuan for the prompt: total_fee 990 gives "9.9".
                    string sPayMoney = (total_fee / 100.0).ToString();
                    Detail.ts = "您花费" + sPayMoney + "元购买" + sBody + "，点击确认进行支付。";
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = msg + " " + ex.Message;
            }
            return (msg.Length == 0 && ErrorMsg.Length == 0);
        }
        /// <summary>
        /// Same flow for a single order number: the order is created with a fixed parking-fee
        /// description, and orderNo is copied into Detail so the caller can match the later payment
        /// to it.
        /// </summary>
        public static bool GetPayUnifiedorder2(out string msg, out string ErrorMsg, out Unifiedorder Detail, string openId, string unionId, string orderNo, int total_fee)
        {
            msg = string.Empty;
            ErrorMsg = string.Empty;
            Detail = new Unifiedorder();
            try
            {
                string sBody = string.Empty;
                string code = string.Empty;
                WxPayAPI.JsApiPay jsApiPay = new WxPayAPI.JsApiPay();
                WxPayAPI.WxPayData unifiedOrderResult = new WxPayAPI.WxPayData();
                if (jsApiPay.GetUnifiedOrderResult2(out code, out unifiedOrderResult, out msg, "停车场费用", total_fee, openId, unionId, orderNo, out Detail.json))
                {
                    Detail.item = new PayItem();
                    Detail.item = Newtonsoft.Json.JsonConvert.DeserializeObject<PayItem>(Detail.json);
                    Detail.code = code;
                    Detail.orderNo = orderNo;
                    // Fen to yuan, for example 500 becomes "5".
                    string sPayMoney = (total_fee / 100.0).ToString();
                    Detail.ts = "停车费" + sPayMoney + "元" + sBody + "，点击确认进行支付。";
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = msg + " " + ex.Message;
            }
            return (msg.Length == 0 && ErrorMsg.Length == 0);
        }
        /// <summary>
        /// Same flow for gift cards: the card arguments pass straight into
        /// GetUnifiedOrderResultGiftCard, and only billId is copied into Detail. The prompt uses
        /// total_fee, while payAmount goes only to the order call.
        /// </summary>
        public static bool GetPayUnifiedorderGiftCard(out string msg, out string ErrorMsg, out Unifiedorder Detail, string openId, string unionId, int billId, int total_fee, int payAmount, int quantity, int faceAmount, int cardImgId, int cardType, int goumaiType)
        {
            msg = string.Empty;
            ErrorMsg = string.Empty;
            Detail = new Unifiedorder();
            try
            {
                string sBody = string.Empty;
                string code = string.Empty;
                WxPayAPI.JsApiPay jsApiPay = new WxPayAPI.JsApiPay();
                WxPayAPI.WxPayData unifiedOrderResult = new WxPayAPI.WxPayData();
                if (jsApiPay.GetUnifiedOrderResultGiftCard(out code, out unifiedOrderResult, out msg, "礼品卡费用", total_fee, openId, unionId, billId, payAmount, quantity, faceAmount, cardImgId, cardType, goumaiType, out Detail.json))
                {
                    Detail.item = new PayItem();
                    Detail.item = Newtonsoft.Json.JsonConvert.DeserializeObject<PayItem>(Detail.json);
                    Detail.code = code;
                    Detail.billId = billId;
                    // Fen to yuan for the prompt, for example 10000 becomes "100".
                    string sPayMoney = (total_fee / 100.0).ToString();
                    Detail.ts = "礼品卡费用" + sPayMoney + "元" + sBody + "，点击确认进行支付。";
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = msg + " " + ex.Message;
            }
            return (msg.Length == 0 && ErrorMsg.Length == 0);
        }
        /// <summary>
        /// Refunds exchangeMoney for merchant order codeid in full, as both total and refund fee,
        /// then reports the refund to the backend's WeChat.submitBuyCoupon service. exchangeMoney
        /// must be an integer string in fen. Returns true only when the refund succeeded at WeChat
        /// for exactly that amount and the backend answered apiStatus 0. Every exception, including
        /// failed parsing or deserialization, ends in the catch with a generic message.
        /// </summary>
        public static bool BackMoney(out string msg, string codeid, string openId, string unionId, string exchangeMoney)
        {
            msg = string.Empty;

            try
            {
                string sBody = string.Empty;
                string code = string.Empty;
                AppHtml5Interface interfaceData = new AppHtml5Interface();
                string result = string.Empty;
                string url = string.Empty;
                string service = "";
                string postIn = string.Empty;
                string postOut = string.Empty;
                CrmBaseClass.CrmAppInterface resultData = new CrmBaseClass.CrmAppInterface();
                ChackOrder Detail = new ChackOrder();

                // The bool result is ignored; the decision below rests on the JSON in result and
                // on msg, and the new refund number comes back in code.
                Runsqtk(out msg, out result, null, codeid, exchangeMoney, exchangeMoney, out code);

                // The refund response JSON is read as ChackOrder, which supplies result_code,
                // cash_refund_fee and err_code_des.
                Detail = Newtonsoft.Json.JsonConvert.DeserializeObject<ChackOrder>(result);

                // The backend is notified only when the refund reports SUCCESS and the refunded
                // cash equals the requested amount in fen; otherwise the refund failed and msg
                // says so.
                if (Detail.result_code == "SUCCESS" && Detail.cash_refund_fee == int.Parse(exchangeMoney))
                {
                    // The notice carries the new refund number (reFound), the original order code
                    // and rePay = 1.
                    PayConditionBuyCoupon reuslt = new PayConditionBuyCoupon();
                    reuslt.reFound = code;
                    reuslt.code = codeid;
                    reuslt.rePay = 1;
                    // The service URL is the interfaceUrlToWechat app setting with the service
                    // name appended, so that setting must end where a service name can follow.
                    service = System.Configuration.ConfigurationManager.AppSettings["interfaceUrlToWechat"] + "WeChat.submitBuyCoupon";
                    // Wraps the notice in the signed envelope, signing with a timestamp taken now.
                    GetPostMsg(reuslt, unionId, openId, out interfaceData);

                    postIn = string.Empty;
                    postOut = string.Empty;
                    postIn = Newtonsoft.Json.JsonConvert.SerializeObject(interfaceData);
                    bool r = CommonFunction.SendHttpPostRequest(out result, service, postIn, out postOut);
                    // The backend response is read from postOut; result is reused here and is
                    // overwritten by the HTTP call.
                    resultData = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(postOut);

                    // Success needs both the transport result r and apiStatus 0; the empty branch
                    // leaves msg as Runsqtk left it, which is empty after a refund that did not
                    // throw.
                    if (r && resultData.apiStatus == 0)
                    {
                    }
                    else
                    {
                        // Reached after WeChat reported a successful refund but the backend notice
                        // failed; the text reuses err_code_des from the refund response.
                        msg = "退款失败，请重试！" + Detail.err_code_des;
                        return false;
                    }
                }
                else
                {
                    // Covers both a non-SUCCESS result and a refunded cash amount that differs
                    // from exchangeMoney.
                    msg = "退款失败，请重试！" + Detail.err_code_des;
                }
            }
            catch (Exception)
            {
                // Replaces any earlier msg, so the caller sees only this generic text whatever
                // failed.
                msg = "微信服务处理出错(前台)";
            }
            return (msg.Length == 0);
        }

        /// <summary>
        /// Appends sb, with null written as empty, to that day's buybackLog file under the
        /// "log.path" directory, opening and closing the writer on each call.
        /// </summary>
        public static void WriteTKErrorLog(string sb)
        {
            DateTime dtStart = DateTime.Now;
            DateTime dtEnd = DateTime.Now;
            var logWriter = new BravaLia.Pub.DailyLogFileWriter(System.Configuration.ConfigurationManager.AppSettings["log.path"], "buybackLog");
            logWriter.Write(dtEnd.ToString("yyyy-MM-dd"), sb ?? "");
            logWriter.Close();
        }
        /// <summary>
        /// Queries a payment order through WxPayApi.OrderQuery, choosing the transaction id over
        /// the merchant order number as Runsqtk does. An exception sets msg and is logged, but
        /// Detail is still deserialized.
        /// </summary>
        public static bool Runcxdd(out string msg, out ChackOrder Detail, string transaction_id, string out_trade_no)
        {
            msg = string.Empty;
            Detail = new ChackOrder();
            WriteTKErrorLog("查询支付订单时间：" + DateTime.Now + "，商户订单号：" + out_trade_no + "\r\n");
            WxPayAPI.WxPayData dataIn = new WxPayAPI.WxPayData();
            if (!string.IsNullOrEmpty(transaction_id))
            { dataIn.SetValue("transaction_id", transaction_id); }
            else
            { dataIn.SetValue("out_trade_no", out_trade_no); }
            WxPayAPI.WxPayData result = new WxPayAPI.WxPayData();
            try
            {
                result = WxPayAPI.WxPayApi.OrderQuery(dataIn, 6);
            }
            catch (Exception ex)
            {
                msg = "查询支付报错";
                WriteTKErrorLog("查询支付报错时间：" + DateTime.Now + "，商户订单号：" + out_trade_no + "，错误：" + ex.Message + "\r\n");
            }
            // After an exception, result is still the empty WxPayData created before the try, so
            // Detail comes from its JSON rather than from a response.
            Detail = Newtonsoft.Json.JsonConvert.DeserializeObject<ChackOrder>(result.ToJson());
            return (msg.Length == 0);
        }
        /// <summary>
        /// Same query as Runcxdd, differing only in the log and error wording, which mark it as a
        /// gift-card payment check.
        /// </summary>
        public static bool Runcxdd2(out string msg, out ChackOrder Detail, string transaction_id, string out_trade_no)
        {
            msg = string.Empty;
            Detail = new ChackOrder();
            WriteTKErrorLog("礼品卡费用查询支付订单时间：" + DateTime.Now + "，商户订单号：" + out_trade_no + "\r\n");
            WxPayAPI.WxPayData dataIn = new WxPayAPI.WxPayData();
            if (!string.IsNullOrEmpty(transaction_id))
            { dataIn.SetValue("transaction_id", transaction_id); }
            else
            { dataIn.SetValue("out_trade_no", out_trade_no); }
            WxPayAPI.WxPayData result = new WxPayAPI.WxPayData();
            try
            {
                result = WxPayAPI.WxPayApi.OrderQuery(dataIn, 6);
            }
            catch (Exception ex)
            {
                msg = "礼品卡费用查询支付报错";
                WriteTKErrorLog("礼品卡费用查询支付报错时间：" + DateTime.Now + "，商户订单号：" + out_trade_no + "，错误：" + ex.Message + "\r\n");
            }
            // As in Runcxdd, this runs even after an exception, then using the empty WxPayData
            // created before the try.
            Detail = Newtonsoft.Json.JsonConvert.DeserializeObject<ChackOrder>(result.ToJson());
            return (msg.Length == 0);
        }

        /// <summary>
        /// Signs an object for the backend. getProperties flattens its public properties into
        /// key/value pairs, and pairs with null or empty values are dropped. Keys are sorted with
        /// the default string comparer, values moving with them, and joined as "k=v&amp;k=v". The
        /// timestamp and a fixed key string are appended, the text is URL-encoded by EncodeUrl, and
        /// the result is hashed with MD5. Example: {b="2", a="1", c=""} with timestamp 100 gives
        /// "a=1&amp;b=2" + "100" + key before encoding. The receiver must flatten, sort and encode
        /// the same way to get the same hash.
        /// </summary>
        public static string GetSign(object obj, int timeStamp)
        {
            string[] sKeys = null;
            string[] sVaules = null;
            List<DataParam> DataList = new List<DataParam>();
            List<string> sKeyList = new List<string>();
            List<string> sValueList = new List<string>();

            //Record the sorted string params.
            getProperties(obj, DataList);
            foreach (DataParam item in DataList)
            {
                if (item.value != null && item.value.Length > 0)
                {
                    sKeyList.Add(item.key);
                    sValueList.Add(item.value);
                }
            }
            if (sKeyList.Count > 0)
            {
                sKeys = sKeyList.ToArray();
            }
            if (sValueList.Count > 0)
            {
                sVaules = sValueList.ToArray();
            }
            // At least one property must have a non-empty value; otherwise sKeys and sVaules are
            // still null when they reach Array.Sort.
            Array.Sort(sKeys, sVaules);
            StringBuilder newSb = new StringBuilder();
            for (int index = 0; index < sKeys.Length; index++)
            {
                newSb.Append(sKeys[index]).Append("=").Append(sVaules[index]).Append("&");
            }
            // Drops the trailing "&" left by the loop, so "a=1&b=2&" becomes "a=1&b=2".
            string sMiddleB = newSb.ToString().Substring(0, newSb.ToString().Length - 1);
            //Generate signature.
            StringBuilder newSign = new StringBuilder();
            newSign.Append(timeStamp.ToString());
            newSign.Append("SIGN_KEY_PLACEHOLDER");

            // The hash is taken over the percent-encoded text, so a space counts as "%20" and a
            // non-ASCII character as its UTF-8 escapes.
            return MD5Encrypt(EncodeUrl((sMiddleB + newSign.ToString())));
        }

        //取对象属性
        private static void getProperties(object obj, List<DataParam> Params, string parentCode = "")
        {
            // Flattens obj into Params, recursing for nested objects. Value types and strings
            // become "name", or "prefix.name" when parentCode is set. Properties whose type name
            // starts with "List" add each element's scalar properties as "name[000].prop". Other
            // types whose base type is Object are recursed into when not null, with the property
            // name as the prefix. The prefix is only the direct property name, so a.b.c is keyed
            // "b.c".
            foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                string name = p.Name;

                //获取对象值
                object val = p.GetValue(obj, null);
                // Type names are compared by prefix, so "String" matches System.String, and any
                // struct, such as int, DateTime or decimal, is treated as a scalar.
                if (p.PropertyType.IsValueType || p.PropertyType.Name.StartsWith("String"))
                {
                    DataParam data = new DataParam();
                    Params.Add(data);
                    if (parentCode.Length > 0)
                    {
                        data.key = parentCode + "." + name;
                    }
                    else
                    {
                        data.key = name;
                    }
                    // Scalars become text through ToString with no format, so a double or DateTime
                    // is written in the current culture.
                    data.value = val == null ? null : val.ToString();
                }
                //List
                else if (p.PropertyType.Name.StartsWith("List"))
                {
                    List<DataParam> paramList = new List<DataParam>();
                    string code = p.Name;//name 如list
                    int index = 0;
                    // IEnumerable<object> matches only lists of reference types through
                    // covariance; a List<int> gives null here and adds nothing.
                    IEnumerable<object> enumerable = val as IEnumerable<object>;
                    if (enumerable != null)
                    {
                        foreach (object subItem in enumerable)
                        {
                            foreach (PropertyInfo sp in subItem.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                            {
                                string name1 = sp.Name;
                                object val1 = sp.GetValue(subItem, null);
                                // Inside list elements only scalar properties are kept; nested
                                // objects or lists within an element are not flattened.
                                if (sp.PropertyType.IsValueType || sp.PropertyType.Name.StartsWith("String"))
                                {
                                    DataParam data = new DataParam();
                                    Params.Add(data);
                                    if (!string.IsNullOrEmpty(code))
                                    {
                                        // The index is padded to three digits, so the twelfth
                                        // element is "[011]", and string sorting keeps elements in
                                        // index order up to 999.
                                        data.key = code + "[" + index.ToString().PadLeft(3, '0') + "]." + name1;//list[000].name
                                    }
                                    else
                                    {
                                        data.key = name1;//name
                                    }
                                    data.value = val1 == null ? null : val1.ToString();
                                }
                            }
                            index++;
                        }
                    }
                }
                else if (p.PropertyType.BaseType.Name.StartsWith("Object") && val != null)
                {
                    List<DataParam> paramList = new List<DataParam>();
                    string code = p.Name;
                    getProperties(val, paramList, code);
                    for (int t = 0; t < paramList.Count; t++)
                    {
                        Params.Add(paramList[t]);
                    }
                }
            }
        }

        public static string MD5Encrypt(string code)
        {
            // Encoding.Default is the system ANSI code page; GetSign passes only percent-encoded
            // ASCII here, so its hash does not depend on that code page.
            byte[] bytesForEncrypting = System.Text.Encoding.Default.GetBytes(code);
            System.Security.Cryptography.MD5CryptoServiceProvider provider = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] buffer2 = provider.ComputeHash(bytesForEncrypting);
            provider.Clear();
            StringBuilder builder = new StringBuilder();
            foreach (byte num in buffer2)
            {
                // "X2" gives two uppercase hex digits per byte, so the result is always 32
                // characters.
                builder.AppendFormat("{0:X2}", num);
            }
            return builder.ToString();
        }

        /// <summary>
        /// 对带有emoji表情进行URLEncode编码
        /// </summary>
        /// <param name="str">The STR.</param>
        /// <returns>System.String.</returns>
        public static string EncodeUrl(string str)
        {
            // Null passes straight through as null rather than an encoded empty string.
            if (str == null)
                return null;
            // UrlEncode writes a space as "+" and leaves "*", "(" and ")" unescaped; the
            // replacements turn these into %20, %2A, %28 and %29. A literal "+" was already
            // escaped as "%2b", so only spaces become "%20". Example: "a b(" becomes "a%20b%28".
            string encode = System.Web.HttpUtility.UrlEncode(str, System.Text.Encoding.UTF8).Replace("+", "%20").Replace("*", "%2A").Replace("(", "%28").Replace(")", "%29");
            // UrlEncode emits lowercase hex, which this upper-cases, so "%e4%b8%ad" becomes
            // "%E4%B8%AD".
            return REG_URL_ENCODING.Replace(encode, match => match.Value.ToUpperInvariant());
        }

        public static int GetTimeStamp()
        {
            // Seconds since the Unix epoch in UTC. Convert.ToInt32 rounds the fractional seconds
            // to the nearest integer, with ties to even, and throws OverflowException once the
            // count exceeds Int32.MaxValue.
            return Convert.ToInt32((DateTime.UtcNow -
                                    new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        }

        /// <summary>
        /// Same as WriteTKErrorLog but writes to the daily "buyMessageLog" file.
        /// </summary>
        public static void WriteErrorLog(string sb)
        {
            DateTime dtStart = DateTime.Now;
            DateTime dtEnd = DateTime.Now;
            var logWriter = new BravaLia.Pub.DailyLogFileWriter(System.Configuration.ConfigurationManager.AppSettings["log.path"], "buyMessageLog");
            logWriter.Write(dtEnd.ToString("yyyy-MM-dd"), sb ?? "");
            logWriter.Close();
        }

        /// <summary>
        /// Wraps data in the backend's AppHtml5Interface envelope. One timestamp is used for both
        /// the signature and the timestamp field, so the receiver can recompute the sign from data
        /// and timestamp.
        /// </summary>
        public static void GetPostMsg(object data, string unionId, string openId, out AppHtml5Interface postData)
        {
            postData = new AppHtml5Interface();
            int timeStamp = GetTimeStamp();
            postData.sign = GetSign(data, timeStamp);
            postData.timestamp = timeStamp;
            postData.openid = openId;
            // The "publicid" setting must parse as an integer; Convert.ToInt32 returns 0 for a
            // missing (null) setting and throws on non-numeric text.
            postData.publicid = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["publicid"]);
            postData.data = data;
            // unionId must not be null, since its Length is read; an empty value leaves unionid at
            // its default.
            if (unionId.Length > 0)
                postData.unionid = unionId;
        }
    }
    /// <summary>
    /// Values handed to the page for WeChat JS SDK configuration, filled by GetConfigShareProc.
    /// </summary>
    public class WeiXinJSSDKConfig
    {        
        public string appId = string.Empty;       
        public int timestamp;
        public string nonceStr = string.Empty;
        public string signature = string.Empty;
        public string url = string.Empty;
    }
    public class WeChatPromShareProc
    {
        /// <summary>
        /// Subtracts the epoch converted to local time from a local time, so for DateTime.Now the
        /// result equals Unix seconds as long as the zone offset at the epoch matches today's. In
        /// UTC+8, for example, both values are eight hours ahead and the offset cancels out.
        /// </summary>
        private static int ConvertDateTimeInt(DateTime time)
        {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区  
            int timestamp = (int)(time - startTime).TotalSeconds;
            return timestamp;
        }

        /// <summary>
        /// Builds the JS SDK signature string with its keys in the fixed order jsapi_ticket,
        /// noncestr, timestamp, url, then hashes it with SHA-1. Any exception, including from
        /// fetching the ticket, becomes msg, and an empty signature is returned.
        /// </summary>
        private static string GetSignature(long timestamp, string nonceStr, string url,out string msg)
        {
            msg = string.Empty;
            try
            {
                string ticket = BravaLia.CrmWeb.Prom.Jsapi_ticket.IsJsapi_ticket();
                return Get_SHA_Method1(string.Format(
                    "jsapi_ticket={0}&noncestr={1}&timestamp={2}&url={3}", ticket,
                    nonceStr, timestamp, url));
            }
            catch (Exception e)
            {
                msg = e.Message;
                return string.Empty;
            }
        }

        private static string Get_SHA_Method1(string strSource)
        {
            System.Security.Cryptography.SHA1CryptoServiceProvider sha1 =
                new System.Security.Cryptography.SHA1CryptoServiceProvider();
            //strSource就是需要加密的字符串
            byte[] bytes_Sha1_In = System.Text.Encoding.Default.GetBytes(strSource);
            byte[] bytes_Sha1_Out = sha1.ComputeHash(bytes_Sha1_In);
            // BitConverter gives "AB-CD-…" in uppercase, so the dashes are removed and the text
            // lowered, giving 40 lowercase hex characters.
            return BitConverter.ToString(bytes_Sha1_Out).Replace("-", "").ToLower();
        }
        /// <summary>
        /// Builds the JS SDK config for the page at url; returns false when the URL is empty after
        /// its fragment is cut off or when signing fails.
        /// </summary>
        public static bool GetConfigShareProc(out string msg, out string ErrorMsg, out WeiXinJSSDKConfig share, string url)
        {
            msg = string.Empty;
            ErrorMsg = string.Empty;
            share = new WeiXinJSSDKConfig();
            // ToString on a missing "appId" setting throws here, before any out value except msg,
            // ErrorMsg and share has meaning.
            share.appId = System.Configuration.ConfigurationManager.AppSettings["appId"].ToString();

            //time 转换为C#时间戳
            int timestamp = ConvertDateTimeInt(DateTime.Now);
            // The fragment is cut off at "#", so a URL like "p?a=1#x" is signed as "p?a=1", as
            // WeChat signs the page URL without its fragment.
            string url0 = url.Split('#')[0];
            // The same fixed nonce goes into the signature and into share, so the page sends
            // exactly the value that was signed.
            string nonceStr = "kjkjkjkjljkjjjjkj";

            // Catches an empty URL or one that begins with "#", since both leave nothing before
            // the fragment.
            if (url0.Length == 0)
            {
                msg = "url传递错误" + url0;
                return false;
            }

            // GetSignature overwrites msg, so a signing failure leaves an empty signature with a
            // non-empty msg and a false result.
            string signature = GetSignature(Convert.ToInt64(timestamp), nonceStr, url0, out msg);
            share.nonceStr = nonceStr;
            share.signature = signature;
            share.timestamp = timestamp;
            return (msg.Length == 0);
        }


    }
    public class WeChatSendIdentifyCode
    {
        //验证手机号码
        public static bool IsTelePhone(string strInput)
        {
            // Trims, then requires exactly 11 digits starting with 1, so " 12345678901 " passes
            // and "1234567890" fails; a null input throws on Trim.
            string str1 = strInput.Trim();
            Regex r = new Regex(@"^1\d{10}$");
            return r.Match(str1).Success;
        }

        public static bool IsNull(string input)
        {
            bool flag = string.IsNullOrEmpty(input);
            return flag;
        }

        /// <summary>
        /// Validates the phone number, generates a six-digit code, sends it by SMS through the
        /// ServiceSmsSoapClient and returns it in sendYZm for the caller to keep and compare.
        /// Exceptions from the SOAP call are not caught here and reach the caller.
        /// </summary>
        public static bool PromSendMsg(out string msg, string openId, string SJHM, out string sendYZm)
        {
            msg = string.Empty;
            string SendYZm = string.Empty;
            sendYZm = string.Empty;
            if (!IsNull(SJHM))
            {
                if (!IsTelePhone(SJHM))
                {
                    msg = "手机号不符合规则";
                    return false;
                }
            }
            else
            {
                msg = "手机号不能为空";
                return false;
            }

            if (msg.Length == 0)
            {
                // Random.Next excludes its upper bound, so codes run from 100000 to 999999 and
                // always have six digits; a new Random is created per call.
                sendYZm = new Random().Next(100000, 1000000).ToString();
                WeChatProc.ServiceReference1.ServiceSmsSoapClient q = new ServiceReference1.ServiceSmsSoapClient();
                // Returns after the send without checking any result from SendSMS_CY, so true
                // means only that the number passed validation and the call did not throw.
                q.SendSMS_CY("", SJHM, "您的验证码是：" + sendYZm, "SMS_AUTH_KEY_PLACEHOLDER", "SMS_CS_KEY_PLACEHOLDER");
            }
            return (msg.Length == 0);
        }
    }

    /// <summary>
    /// Holds errcode and errmsg from WeChat API JSON replies; SetMenuToWeChat treats errcode 0 as
    /// success.
    /// </summary>
    public class WeChatReturn
    {
        public int errcode;
        public string errmsg = string.Empty;
    }
    public class WeChatSetLocationCache
    {
        /// <summary>
        /// Posts menu JSON to the WeChat menu/create endpoint with the given access token. sMsg
        /// ends empty only when the HTTP call succeeds and WeChat answers errcode 0; otherwise it
        /// holds errmsg, a fixed transport-failure text or the exception message.
        /// </summary>
        public static bool SetMenuToWeChat(out string sMsg, out string show, string token, string postIn)
        {
            sMsg = string.Empty;
            show = string.Empty;

            try
            {
                WeChatReturn oWeChatReturn = new WeChatReturn();
                string result = string.Empty;
                string hqurl = "https://api.weixin.qq.com/cgi-bin/menu/create?access_token=" + token;
                if (CommonFunction.SendHttpPostRequest(out sMsg, hqurl, postIn, out result))
                {
                    oWeChatReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<WeChatReturn>(result);
                    if (oWeChatReturn.errcode == 0)
                    {
                        // Clears any text SendHttpPostRequest may have put into sMsg, so success
                        // returns true.
                        sMsg = "";
                    }
                    else
                    {
                        sMsg = oWeChatReturn.errmsg;
                    }
                }
                else
                {
                    sMsg = "访问微信服务器失败";
                }
            }
            catch (Exception ex)
            {
                sMsg = ex.Message;
            }
            return (sMsg.Length == 0);
        }

        public static bool SetMenu(out string sMsg, out string show)
        {
            sMsg = string.Empty;
            show = string.Empty;
            try
            {
                // Asks the backend for the menu definition, posting the publicid setting as the
                // request body, and logs the raw response before parsing it.
                string service = System.Configuration.ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.getMenuDefine";
                string postOut = string.Empty;
                bool r = CommonFunction.SendHttpPostRequest(out sMsg, service, System.Configuration.ConfigurationManager.AppSettings["publicid"], out postOut);
                CommonFunction.InterfaceLog.Info("WeChatSetLocationCache-SetMenu-Respond", service, postOut, sMsg);
                CrmBaseClass.CrmAppInterface result = new CrmBaseClass.CrmAppInterface();
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(postOut);

                if (r && result.apiStatus == 0)
                {
                    // On success result.data is written as JSON to ListOfMenuListCache.TXT in the
                    // site's /WeChatData/ folder, replacing the previous file.
                    WriteWXDataToServer("/WeChatData/", "ListOfMenuListCache.TXT", Newtonsoft.Json.JsonConvert.SerializeObject(result.data));
                }
                else
                {
                    // On failure sMsg takes the backend's info text, which replaces any text from
                    // the HTTP call.
                    sMsg = result.info;
                }
                show = postOut;
            }
            catch (Exception ex)
            {
                CommonFunction.InterfaceLog.Error("WeChatSetLocationCache-SetMenu-Exception", ex);
                sMsg = ex.Message;
            }
            return (sMsg.Length == 0);
        }

        /// <summary>
        /// Fetches the keyword answer list from the backend and builds, for each keyword, a
        /// passive-reply XML template stored in sAnswer. The To and From names are swapped against
        /// their markers because a reply goes back to the sender. The markers for user names and
        /// time are left as literal text in the template. The whole list, with the templates, is
        /// then written to ListOfAnswerListCache.TXT.
        /// </summary>
        public static bool SetUserAttention(out string sMsg, out string show)
        {
            sMsg = string.Empty;
            show = string.Empty;
            try
            {

                string service = System.Configuration.ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.getAnswerList";
                string postOut = string.Empty;
                bool r = CommonFunction.SendHttpPostRequest(out sMsg, service, System.Configuration.ConfigurationManager.AppSettings["publicid"], out postOut);
                CommonFunction.InterfaceLog.Info("WeChatSetLocationCache-SetUserAttention-Respond", service, postOut, sMsg);
                CrmBaseClass.CrmAppInterface result1 = new CrmBaseClass.CrmAppInterface();
                result1 = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(postOut);
                show = postOut;
                if (r && result1.apiStatus == 0)
                {
                    CrmBaseClass.WeChatAnwser result = new CrmBaseClass.WeChatAnwser();
                    // data is re-serialized and parsed again to turn the untyped data field into a
                    // WeChatAnwser.
                    result = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmBaseClass.WeChatAnwser>(Newtonsoft.Json.JsonConvert.SerializeObject(result1.data));
                    string answerString = "";
                    // An empty keyword list returns false without writing the cache file, so an
                    // older cached file stays in place.
                    if (result.keyWord.Count > 0)
                    {
                        for (int i = 0; i < result.keyWord.Count; i++)
                        {
                            answerString = "";

                            answerString += " <xml>";
                            answerString += " <ToUserName><![CDATA[<zy>fromusername</zy>]]></ToUserName>";
                            answerString += " <FromUserName><![CDATA[<zy>tousername</zy>]]></FromUserName>";
                            answerString += " <CreateTime><zy>tp_time</zy></CreateTime>";

                            // Each branch closes the XML itself; for non-text types sText is
                            // replaced by a fixed type label, while a text item keeps its own
                            // content.
                            switch (result.keyWord[i].item.sWeChat_MsgType)
                            {
                                case "text":
                                    answerString += " <MsgType><![CDATA[text]]></MsgType>";
                                    answerString += " <Content><![CDATA[" + result.keyWord[i].item.sText + "]]></Content>";
                                    answerString += " </xml>";
                                    break;

                                case "image":
                                    answerString += " <MsgType><![CDATA[image]]></MsgType>";
                                    // For image, voice and video the media id comes from
                                    // sWeChat_Musicid; for music the same field is used as
                                    // ThumbMediaId.
                                    answerString += "<Image><MediaId><![CDATA[" + result.keyWord[i].item.sWeChat_Musicid + "]]></MediaId></Image>";
                                    answerString += " </xml>";
                                    result.keyWord[i].item.sText = "图片";
                                    break;
                                case "voice":
                                    answerString += " <MsgType><![CDATA[voice]]></MsgType>";
                                    answerString += "<Voice><MediaId><![CDATA[" + result.keyWord[i].item.sWeChat_Musicid + "]]></MediaId></Voice>";
                                    answerString += " </xml>";
                                    result.keyWord[i].item.sText = "语音";
                                    break;

                                case "video":
                                    answerString += " <MsgType><![CDATA[video]]></MsgType>";
                                    answerString += "<Video><MediaId><![CDATA[" + result.keyWord[i].item.sWeChat_Musicid + "]]></MediaId>";
                                    answerString += "<Title><![CDATA[" + result.keyWord[i].item.sWeChat_Title + "]]></Title>";
                                    answerString += "<Description><![CDATA[" + result.keyWord[i].item.sWeChat_Description + "]]></Description>";
                                    answerString += "</Video>";
                                    answerString += " </xml>";
                                    result.keyWord[i].item.sText = "视频";
                                    break;

                                case "music":
                                    answerString += " <MsgType><![CDATA[music]]></MsgType>";
                                    answerString += "<Music>";
                                    answerString += "<Title><![CDATA[" + result.keyWord[i].item.sWeChat_Title + "]]></Title>";
                                    answerString += "<Description><![CDATA[" + result.keyWord[i].item.sWeChat_Description + "]]></Description>";
                                    answerString += "<MusicUrl><![CDATA[" + result.keyWord[i].item.sMusic_url + "]]></MusicUrl>";
                                    answerString += "<HQMusicUrl><![CDATA[]]></HQMusicUrl>";
                                    answerString += "<ThumbMediaId><![CDATA[" + result.keyWord[i].item.sWeChat_Musicid + "]]></ThumbMediaId>";
                                    answerString += "</Music>";
                                    answerString += " </xml>";
                                    result.keyWord[i].item.sText = "音乐";
                                    break;

                                case "news":
                                    answerString += " <MsgType><![CDATA[news]]></MsgType>";
                                    // At most 10 articles are written, and ArticleCount
                                    // declares the number written, so a list of 12 declares 10.
                                    int iArticleCount = 10;
                                    // At most 10 articles are written, and fewer when the list is
                                    // shorter: a list of 3 declares and writes 3.
                                    if (result.keyWord[i].item.Articles.Count < iArticleCount)
                                    {
                                        iArticleCount = result.keyWord[i].item.Articles.Count;
                                    }
                                    answerString += "<ArticleCount>" + iArticleCount + "</ArticleCount>";
                                    answerString += "<Articles>";
                                    for (int j = 0; j <= iArticleCount - 1; j++)
                                    {
                                        answerString += "<item>";
                                        answerString += "<Title><![CDATA[" + result.keyWord[i].item.Articles[j].sTitle + "]]></Title> ";
                                        answerString += "<Description><![CDATA[" + result.keyWord[i].item.Articles[j].sDescription + "]]></Description>";
                                        answerString += "<PicUrl><![CDATA[" + result.keyWord[i].item.Articles[j].sPicUrl + "]]></PicUrl>";
                                        answerString += "<Url><![CDATA[" + result.keyWord[i].item.Articles[j].sUrl + "]]></Url>";
                                        answerString += "</item>";
                                    }
                                    answerString += "</Articles>";
                                    answerString += " </xml>";
                                    result.keyWord[i].item.sText = "多图文";
                                    break;

                                default:
                                    // Any other message type gets an empty answer string, while
                                    // sText is left unchanged.
                                    answerString = "";
                                    break;
                            }
                            result.keyWord[i].sAnswer = answerString;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    // Serializes the whole WeChatAnwser, including each sAnswer and the changed
                    // sText labels.
                    WriteWXDataToServer("/WeChatData/", "ListOfAnswerListCache.TXT", Newtonsoft.Json.JsonConvert.SerializeObject(result));
                }
                else
                {
                    sMsg = result1.info;
                }
            }
            catch (Exception ex)
            {
                CommonFunction.InterfaceLog.Error("WeChatSetLocationCache-SetUserAttention-Exception", ex);
                sMsg = ex.Message;
            }
            return (sMsg.Length == 0);
        }

        #region 保存数据文件在服务器

        /// <summary>
        /// 把数据写文件到服务器上
        /// </summary>
        /// <param name="path"></param>
        /// <param name="txtname"></param>
        /// <param name="value"></param>
        private static void WriteWXDataToServer(string path, string txtname, string value)
        {
            // MapPath needs HttpContext.Current, so these cache writes work only while handling a
            // web request.
            string filePath = HttpContext.Current.Server.MapPath(path);
            if (!System.IO.Directory.Exists(filePath))
            {
                System.IO.Directory.CreateDirectory(filePath);
            }
            // append is false, so each call replaces the whole file with value in UTF-8.
            System.IO.StreamWriter m_streamWriter = new System.IO.StreamWriter(filePath + txtname, false, System.Text.Encoding.GetEncoding("UTF-8"));
            m_streamWriter.Write(value);
            m_streamWriter.Close();
        }
        #endregion
    }

    /// <summary>
    /// String constants that match MsgType and Event values in WeChat push messages; the
    /// comparisons are case-sensitive, so the upper-case CLICK and VIEW must stay as written.
    /// </summary>
    public class WeChatVariables
    {
        /// <summary>
        /// 事件
        /// </summary>
        public const string sMsgType_event = "event";
        /// <summary>
        /// Event values for a menu click and a menu link, compared against the Event field when
        /// MsgType is "event".
        /// </summary>
        public const string sMsgType_event_click = "CLICK";
        public const string sMsgType_event_view = "VIEW";
        /// <summary>
        /// 订阅事件
        /// </summary>
        public const string sMsgType_subscribe = "subscribe";
        /// <summary>
        /// The Event value sent when a user stops following, paired with subscribe above.
        /// </summary>
        public const string sMsgType_unsubscribe = "unsubscribe";
        /// <summary>
        /// 文本消息
        /// </summary>
        public const string sMsgType_text = "text";
        /// <summary>
        /// 图片请求
        /// </summary>
        public const string sMsgType_image = "image";
        /// <summary>
        /// 声音请求
        /// </summary>
        public const string sMsgType_voice = "voice";
        /// <summary>
        /// 视频请求
        /// </summary>
        public const string sMsgType_video = "video";
        /// <summary>
        /// 小视频消息
        /// </summary>
        public const string sMsgType_shortvideo = "shortvideo";
        /// <summary>
        /// 地址请求
        /// </summary>
        public const string sMsgType_location = "location";
        /// <summary>
        /// 链接消息请求
        /// </summary>
        public const string sMsgType_link = "link";

    }
}
