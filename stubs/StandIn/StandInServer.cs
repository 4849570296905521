// Stand-in server, not part of the product: answers for every outside server that WeChatProc
// calls (WeChat's platform API, WeChat Pay, OAuth and jscode2session sign-in, the CRM back end, the
// token interface, the SMS web service and the parking endpoint). Its state lives in memory, seeded
// from stubs/seed.json; every answer is worked out from the request and that state, and what the
// library submits is kept so that a run or a test can read it back. WeChat Pay is a billing
// service: orders stay unpaid unless a test's own call marks one paid (MarkPaid).
// Usage: StandIn.exe <port> [seed.json]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Formatting = Newtonsoft.Json.Formatting;

namespace WeChatProc.StandIn
{
    public class StandInServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject seed;
        private readonly object sync = new object();
        private readonly Dictionary<string, List<JToken>> kept = new Dictionary<string, List<JToken>>();
        private readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();
        private readonly Dictionary<string, string> tickets = new Dictionary<string, string>();
        private readonly Dictionary<string, string> userTokens = new Dictionary<string, string>();
        private readonly HashSet<string> usedCodes = new HashSet<string>();
        private readonly Dictionary<string, JObject> orders = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> bindings = new Dictionary<string, JObject>();
        private readonly List<JObject> pendingTemplates;
        private readonly List<JObject> pendingCoupons;
        private string currentToken;
        private JObject crmToken;
        private int seq;

        public StandInServer(int port, string seedPath)
        {
            seed = JObject.Parse(File.ReadAllText(seedPath));
            pendingTemplates = seed["templateMessages"].Cast<JObject>().ToList();
            pendingCoupons = seed["couponNotices"].Cast<JObject>().ToList();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            string seedPath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            new StandInServer(int.Parse(args[0]), seedPath).Start();
            Console.WriteLine("stand-in listening on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch (Exception) { return; }
                    try { Handle(ctx); } catch (Exception ex) { Console.Error.WriteLine(ex); }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        /// <summary>What the library submitted to a service or path, oldest first.</summary>
        public List<JToken> Kept(string name)
        {
            lock (sync)
            {
                List<JToken> list;
                return kept.TryGetValue(name, out list) ? list.ToList() : new List<JToken>();
            }
        }

        /// <summary>Marks an unpaid order paid; only a test's own call does.</summary>
        public bool MarkPaid(string outTradeNo)
        {
            lock (sync)
            {
                JObject order;
                if (!orders.TryGetValue(outTradeNo, out order) || (string)order["trade_state"] != "NOTPAY")
                    return false;
                order["trade_state"] = "SUCCESS";
                return true;
            }
        }

        private void Keep(string name, JToken value)
        {
            if (!kept.ContainsKey(name))
                kept[name] = new List<JToken>();
            kept[name].Add(value);
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            byte[] raw;
            using (MemoryStream ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                raw = ms.ToArray();
            }
            string body = Encoding.UTF8.GetString(raw);
            string path = req.Url.AbsolutePath;
            int status = 200;
            string contentType = "application/json; charset=utf-8";
            string reply;
            lock (sync)
            {
                if (path.StartsWith("/pay/") || path.StartsWith("/secapi/") || path.StartsWith("/tools/"))
                {
                    reply = Pay(path, body);
                    contentType = "text/xml; charset=utf-8";
                }
                else if (path.StartsWith("/cgi-bin/") || path.StartsWith("/sns/") || path.StartsWith("/card/"))
                    reply = Platform(path, req.QueryString, body).ToString(Formatting.None);
                else if (req.QueryString["service"] != null)
                    reply = Crm(req.QueryString["service"], body).ToString(Formatting.None);
                else if (req.QueryString["func"] == "JssdkTicketWxcard")
                {
                    reply = Ticket(CurrentToken(), "wx_card");
                    contentType = "text/plain; charset=utf-8";
                }
                else if (path == "/sms.asmx")
                {
                    reply = Sms((req.Headers["SOAPAction"] ?? "").Trim('"'), body, out status);
                    contentType = "text/xml; charset=utf-8";
                }
                else if (path == "/park")
                {
                    bool allowed = req.Headers["user"] == (string)seed["parkingUser"] && req.Headers["pwd"] == (string)seed["parkingPsw"];
                    if (allowed)
                        Keep("park", body);
                    status = allowed ? 200 : 401;
                    reply = allowed ? new JObject { ["resCode"] = 0, ["resMsg"] = "ok", ["data"] = JToken.Parse(body) }.ToString(Formatting.None) : "unauthorized";
                }
                else if (path == "/_standin/kept")
                    reply = new JArray(Kept(req.QueryString["name"])).ToString(Formatting.None);
                else
                {
                    status = 404;
                    reply = "not found";
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        #region WeChat platform API and sign-in
        private static JObject Err(int code, string msg)
        {
            return new JObject { ["errcode"] = code, ["errmsg"] = msg };
        }

        private string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        private string CurrentToken()
        {
            if (currentToken == null || tokens[currentToken] <= DateTime.Now)
            {
                currentToken = NewToken();
                tokens[currentToken] = DateTime.Now.AddSeconds(7200);
            }
            return currentToken;
        }

        private string Ticket(string token, string type)
        {
            string key = token + "/" + type;
            if (!tickets.ContainsKey(key))
                tickets[key] = type + "-" + NewToken();
            return tickets[key];
        }

        private JObject User(string openid)
        {
            return seed["users"].Cast<JObject>().FirstOrDefault(u => (string)u["openid"] == openid);
        }

        private JObject Platform(string path, System.Collections.Specialized.NameValueCollection q, string body)
        {
            string token = q["access_token"];
            bool tokenOk = token != null && tokens.ContainsKey(token) && tokens[token] > DateTime.Now;
            switch (path)
            {
                // This stub ignores grant_type, unlike the real token endpoint, which requires it
                // to be client_credential.
                case "/cgi-bin/token":
                    if (q["appid"] != (string)seed["appId"])
                        return Err(40013, "invalid appid");
                    if (q["secret"] != (string)seed["appsecret"])
                        return Err(40125, "invalid appsecret");
                    // Earlier tokens stay valid here until their own 7200-second expiry, whereas
                    // WeChat keeps an old token usable for only about five minutes after a new one
                    // is issued.
                    currentToken = NewToken();
                    tokens[currentToken] = DateTime.Now.AddSeconds(7200);
                    return new JObject { ["access_token"] = currentToken, ["expires_in"] = 7200 };
                // grant_type is checked neither here nor in jscode2session, though both real
                // endpoints require authorization_code.
                case "/sns/oauth2/access_token":
                    if (q["appid"] != (string)seed["appId"] || q["secret"] != (string)seed["appsecret"])
                        return Err(40125, "invalid appsecret");
                    return SignIn(seed["oauthCodes"], q["code"], false);
                case "/sns/jscode2session":
                    if (q["appid"] != (string)seed["hykappId"] || q["secret"] != (string)seed["hykappsecret"])
                        return Err(40125, "invalid appsecret");
                    return SignIn(seed["jsCodes"], q["js_code"], true);
                case "/sns/userinfo":
                    string owner;
                    if (token == null || !userTokens.TryGetValue(token, out owner) || owner != q["openid"])
                        return Err(40001, "invalid credential, access_token is invalid or not latest");
                    JObject info = (JObject)User(owner).DeepClone();
                    info.Remove("follower");
                    info.Remove("miniUser");
                    return info;
            }
            if (!tokenOk)
                return Err(40001, "invalid credential, access_token is invalid or not latest");
            JObject r = body.Length > 0 ? JObject.Parse(body) : new JObject();
            switch (path)
            {
                case "/cgi-bin/ticket/getticket":
                    if (q["type"] != "jsapi" && q["type"] != "wx_card")
                        return Err(40097, "invalid args");
                    JObject t = Err(0, "ok");
                    t["ticket"] = Ticket(token, q["type"]);
                    t["expires_in"] = 7200;
                    return t;
                case "/cgi-bin/menu/create":
                    if (r["button"] == null)
                        return Err(44002, "empty post data");
                    Keep("menu/create", r);
                    return Err(0, "ok");
                case "/cgi-bin/message/template/send":
                case "/cgi-bin/message/wxopen/template/send":
                    bool mini = path.Contains("wxopen");
                    if (string.IsNullOrEmpty((string)r["template_id"]))
                        return Err(40037, "invalid template_id");
                    if (mini && string.IsNullOrEmpty((string)r["form_id"]))
                        return Err(41028, "invalid form id");
                    JObject to = User((string)r["touser"]);
                    if (to == null)
                        return Err(40003, "invalid openid");
                    if (!(bool)to[mini ? "miniUser" : "follower"])
                        return Err(43004, "require subscribe");
                    Keep(mini ? "wxopen/template/send" : "template/send", r);
                    JObject sent = Err(0, "ok");
                    sent["msgid"] = ++seq;
                    return sent;
                case "/card/code/decrypt":
                    try
                    {
                        JObject c = Err(0, "ok");
                        c["code"] = Encoding.UTF8.GetString(Convert.FromBase64String((string)r["encrypt_code"])).Substring("code:".Length);
                        return c;
                    }
                    catch (Exception)
                    {
                        return Err(40056, "invalid code");
                    }
                case "/card/membercard/activate/geturl":
                    if ((string)r["card_id"] != (string)seed["cardId"])
                        return Err(40073, "invalid card id");
                    JObject u = Err(0, "ok");
                    u["url"] = "http://127.0.0.1/card/activate?card_id=" + r["card_id"] + "&outer_str=" + Uri.EscapeDataString((string)r["outer_str"] ?? "");
                    return u;
                case "/card/membercard/activate":
                    if ((string)r["card_id"] != (string)seed["cardId"] || string.IsNullOrEmpty((string)r["code"]))
                        return Err(40056, "invalid code");
                    if (bindings.ContainsKey((string)r["code"]))
                        return Err(40099, "code has been activated");
                    bindings[(string)r["code"]] = r;
                    Keep("membercard/activate", r);
                    return Err(0, "ok");
                case "/card/membercard/unactivate":
                    if (!bindings.Remove((string)r["code"] ?? ""))
                        return Err(40056, "invalid code");
                    Keep("membercard/unactivate", r);
                    return Err(0, "ok");
                case "/card/membercard/activatetempinfo/get":
                    JToken temp = seed["activateTempInfo"][(string)r["activate_ticket"] ?? ""];
                    if (temp == null)
                        return Err(40097, "invalid activate_ticket");
                    JObject ti = Err(0, "ok");
                    ti["info"] = temp;
                    return ti;
            }
            return Err(40066, "invalid url");
        }

        private JObject SignIn(JToken codes, string code, bool mini)
        {
            string openid = code == null ? null : (string)codes[code];
            if (openid == null)
                return Err(40029, "invalid code");
            if (!usedCodes.Add(code))
                return Err(40163, "code been used");
            JObject user = User(openid);
            JObject r = new JObject { ["openid"] = openid };
            if (mini)
                r["session_key"] = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            else
            {
                string token = NewToken();
                // These user tokens never expire in this stub despite the expires_in of 7200.
                // There is also no refresh_token route: a call to it reaches the access_token
                // check and gets 40001, where WeChat would issue a new token.
                userTokens[token] = openid;
                r["access_token"] = token;
                r["expires_in"] = 7200;
                r["refresh_token"] = NewToken();
                r["scope"] = "snsapi_userinfo";
            }
            if (user["unionid"] != null)
                r["unionid"] = user["unionid"];
            return r;
        }
        #endregion

        #region WeChat Pay
        /// <summary>
        /// Always MD5 in this stub; real WeChat Pay also accepts sign_type HMAC-SHA256, and a
        /// request signed that way fails here with 签名错误.
        /// </summary>
        private static string Sign(IDictionary<string, string> data, string key)
        {
            string str = string.Join("&", data.Where(p => p.Key != "sign" && p.Value != "").OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => p.Key + "=" + p.Value)) + "&key=" + key;
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(str))).Replace("-", "");
        }

        private string PayXml(Dictionary<string, string> data)
        {
            data["nonce_str"] = NewToken();
            data["sign"] = Sign(data, (string)seed["payKey"]);
            return "<xml>" + string.Concat(data.Select(p => "<" + p.Key + "><![CDATA[" + p.Value + "]]></" + p.Key + ">")) + "</xml>";
        }

        private string Pay(string path, string body)
        {
            Dictionary<string, string> q = new Dictionary<string, string>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(body);
                foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
                    q[e.Name] = e.InnerText;
            }
            catch (XmlException)
            {
                return PayXml(new Dictionary<string, string> { ["return_code"] = "FAIL", ["return_msg"] = "XML格式错误" });
            }
            string sign;
            if (!q.TryGetValue("sign", out sign) || sign != Sign(q, (string)seed["payKey"]))
                return PayXml(new Dictionary<string, string> { ["return_code"] = "FAIL", ["return_msg"] = "签名错误" });
            // A request with no mch_id passes this check, while the real API rejects it.
            if (q.ContainsKey("mch_id") && q["mch_id"] != (string)seed["mchId"])
                return PayXml(new Dictionary<string, string> { ["return_code"] = "FAIL", ["return_msg"] = "商户号错误" });
            Dictionary<string, string> r = new Dictionary<string, string> { ["return_code"] = "SUCCESS", ["return_msg"] = "OK", ["appid"] = (string)seed["appId"], ["mch_id"] = (string)seed["mchId"] };
            string outTradeNo;
            q.TryGetValue("out_trade_no", out outTradeNo);
            JObject order = null;
            if (outTradeNo != null)
                orders.TryGetValue(outTradeNo, out order);
            else if (q.ContainsKey("transaction_id"))
                order = orders.Values.FirstOrDefault(o => (string)o["transaction_id"] == q["transaction_id"]);
            string error = null;
            switch (path)
            {
                case "/pay/unifiedorder":
                    int fee;
                    // Only out_trade_no, a positive total_fee, body and, for JSAPI, openid are
                    // required here; the real unified order also requires notify_url,
                    // spbill_create_ip and trade_type.
                    if (string.IsNullOrEmpty(outTradeNo) || !int.TryParse(q.ContainsKey("total_fee") ? q["total_fee"] : "", out fee) || fee <= 0
                        || !q.ContainsKey("body") || (q.ContainsKey("trade_type") && q["trade_type"] == "JSAPI" && string.IsNullOrEmpty(q.ContainsKey("openid") ? q["openid"] : null)))
                        error = "PARAM_ERROR|缺少必填参数";
                    else if (order != null)
                        error = "OUT_TRADE_NO_USED|商户订单号重复";
                    else
                    {
                        order = new JObject { ["out_trade_no"] = outTradeNo, ["total_fee"] = fee, ["openid"] = q["openid"], ["attach"] = q.ContainsKey("attach") ? q["attach"] : "", ["trade_state"] = "NOTPAY", ["transaction_id"] = "4200" + NewToken().Substring(0, 24) };
                        orders[outTradeNo] = order;
                        r["trade_type"] = q["trade_type"];
                        r["prepay_id"] = "wx" + NewToken();
                    }
                    break;
                case "/pay/orderquery":
                    if (order == null)
                        error = "ORDERNOTEXIST|此交易订单号不存在";
                    else
                        foreach (string k in new[] { "out_trade_no", "transaction_id", "trade_state", "total_fee", "openid", "attach" })
                            r[k] = (string)order[k];
                    break;
                // Refunds are served over plain HTTP with no client certificate check, whereas
                // WeChat Pay's refund endpoint requires the merchant certificate.
                case "/secapi/pay/refund":
                    int total, refund;
                    int.TryParse(q.ContainsKey("total_fee") ? q["total_fee"] : "", out total);
                    int.TryParse(q.ContainsKey("refund_fee") ? q["refund_fee"] : "", out refund);
                    if (order == null)
                        error = "ORDERNOTEXIST|此交易订单号不存在";
                    else if ((string)order["trade_state"] != "SUCCESS")
                        error = "TRADE_STATE_ERROR|订单状态错误，" + ((string)order["trade_state"] == "NOTPAY" ? "订单未支付" : "订单已退款");
                    else if (total != (int)order["total_fee"] || refund <= 0 || refund > total || !q.ContainsKey("out_refund_no"))
                        error = "PARAM_ERROR|退款金额或订单金额不正确";
                    else
                    {
                        // Any accepted refund, even a partial one, marks the whole order REFUND,
                        // so a second refund is refused; WeChat Pay allows several partial refunds
                        // up to the order total.
                        order["trade_state"] = "REFUND";
                        Keep("refund", JObject.FromObject(q));
                        r["out_trade_no"] = (string)order["out_trade_no"];
                        r["transaction_id"] = (string)order["transaction_id"];
                        r["out_refund_no"] = q["out_refund_no"];
                        r["refund_id"] = "5030" + NewToken().Substring(0, 24);
                        r["total_fee"] = total.ToString();
                        r["cash_fee"] = total.ToString();
                        r["refund_fee"] = refund.ToString();
                        r["cash_refund_fee"] = refund.ToString();
                    }
                    break;
                case "/tools/authcodetoopenid":
                    string openid = q.ContainsKey("auth_code") ? (string)seed["authCodes"][q["auth_code"]] : null;
                    if (openid == null)
                        error = "AUTHCODEEXPIRE|授权码无效或已过期";
                    else
                        r["openid"] = openid;
                    break;
                default:
                    return PayXml(new Dictionary<string, string> { ["return_code"] = "FAIL", ["return_msg"] = "接口不存在" });
            }
            r["result_code"] = error == null ? "SUCCESS" : "FAIL";
            if (error != null)
            {
                r["err_code"] = error.Split('|')[0];
                r["err_code_des"] = error.Split('|')[1];
            }
            return PayXml(r);
        }
        #endregion

        #region CRM back end
        private static JObject Api(JToken data, int status = 0, string info = "")
        {
            return new JObject { ["apiStatus"] = status, ["sysStatus"] = 0, ["info"] = info, ["data"] = data };
        }

        private JObject Member(JObject msgData, string copyName)
        {
            JObject member = seed["members"].Cast<JObject>().FirstOrDefault(m => (string)m["MemberId"] == (string)msgData["MemberId"]);
            if (member == null)
                return Api(null, 1, "会员不存在");
            foreach (string k in new[] { "OpenId", "CardCode", copyName })
                msgData[k] = member[k];
            return Api(msgData);
        }

        private JObject Crm(string service, string body)
        {
            JToken r;
            try { r = JToken.Parse(body); } catch (JsonException) { r = body; }
            Keep(service, r);
            switch (service)
            {
                case "WeChat.getAccessToken":
                    return Api(crmToken ?? new JObject());
                case "WeChat.submitAccessToken":
                    crmToken = (JObject)r;
                    return Api(null);
                case "WeChat.getMenuDefine":
                    return Api(seed["menu"]);
                case "WeChat.getAnswerList":
                    return Api(seed["answers"]);
                case "WeChat.submitSendMessage":
                    return Member((JObject)r, "vipType");
                case "WeChat.submitCentUsedSendMessage":
                    return Member((JObject)r, "vipName");
                case "WeChat.getSendMessageUrl":
                    return Api(new JObject { ["url"] = seed["sendMessageUrl"] });
                case "WeChat.getCRMSendMessage":
                    JObject act = seed["activities"].Cast<JObject>().FirstOrDefault(a => (int)a["activityid"] == (int)r["activityid"]);
                    if (act == null)
                        return Api(null, 1, "活动不存在");
                    JObject data = new JObject();
                    foreach (string k in new[] { "first", "keyword1", "keyword2", "keyword3", "keyword4", "keyword5", "remark" })
                        if (act[k] != null)
                            data[k] = new JObject { ["value"] = act[k] };
                    JObject post = new JObject { ["touser"] = r["touser"], ["template_id"] = r["template_id"], ["url"] = r["url"], ["data"] = data };
                    return Api(new JObject { ["touser"] = r["touser"], ["template_id"] = r["template_id"], ["poststr"] = post.ToString(Formatting.None) });
                case "WeChat.getCouponRecords":
                    if (pendingCoupons.Count == 0)
                        return Api("暂无数据");
                    return Api(new JArray(pendingCoupons.Select(c => new JObject { ["jlbh"] = c["jlbh"], ["touser"] = c["touser"], ["template_id"] = c["template_id"],
                        ["poststr"] = new JObject { ["touser"] = c["touser"], ["template_id"] = c["template_id"], ["data"] = c["data"] }.ToString(Formatting.None) })));
                case "WeChat.submitSendCoupon":
                    pendingCoupons.RemoveAll(c => (int)c["jlbh"] == (int)r["billId"]);
                    return Api(null);
                case "WeChat.getSendTemplateMessageList":
                    return Api(new JArray(pendingTemplates.Where(t => (string)t["publicid"] == (string)r["data"])));
                case "WeChat.updateSendTemplateMessage":
                    pendingTemplates.RemoveAll(t => (int)t["billId"] == (int)r["billId"]);
                    return Api(null);
                case "WeChat.getBuyCouponOrderRecords":
                    return Api(new JArray(orders.Values.Select(o => new JObject { ["code"] = o["out_trade_no"], ["trade_state"] = o["trade_state"] })));
                case "WeChat.submitKeyWord":
                case "WeChat.submitFollow":
                case "WeChat.submitCancelFollow":
                case "WeChat.submitMenuClickRecord":
                case "WeChat.submitBuyCoupon":
                case "WeChat.submitWeChatBindCode":
                    return Api(null);
            }
            return Api(null, 1, "未知的服务：" + service);
        }
        #endregion

        #region SMS web service
        private string Sms(string action, string body, out int status)
        {
            string op = action.Substring(action.LastIndexOf('/') + 1);
            status = 500;
            string env = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>{0}</soap:Body></soap:Envelope>";
            if (op != "SendSMS_CY")
                return string.Format(env, "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>不支持的操作：" + op + "</faultstring></soap:Fault>");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(body);
            Func<string, string> field = name => doc.GetElementsByTagName(name, "http://tempuri.org/").Cast<XmlNode>().Select(n => n.InnerText).FirstOrDefault();
            string mobiles = field("_mobiles") ?? "";
            Keep("SendSMS_CY", new JObject { ["mobiles"] = mobiles, ["content"] = field("_smsContent"), ["loginName"] = field("_loginName") });
            status = 200;
            string result = Regex.IsMatch(mobiles, @"^1\d{10}(,1\d{10})*$") ? "0" : "-1";
            return string.Format(env, "<SendSMS_CYResponse xmlns=\"http://tempuri.org/\"><SendSMS_CYResult>" + result + "</SendSMS_CYResult></SendSMS_CYResponse>");
        }
        #endregion
    }
}
