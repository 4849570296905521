/*
 * Sends WeChat Pay requests for the merchant configured in appSettings. WxPayConfig reads its
 * values once, when the class is first used. WxPayApi.Request completes and signs a WxPayData,
 * posts it as XML through HttpService and parses the XML reply into a new WxPayData, logging both
 * directions. OrderQuery and Refund are thin routes over Request, and only Refund asks for the
 * client certificate.
 */
namespace WxPayAPI
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;

    /// <summary>
    /// 微信支付的商户配置，取自appSettings
    /// </summary>
    public class WxPayConfig
    {
        public static string APPID = ConfigurationManager.AppSettings["appId"];
        public static string MCHID = ConfigurationManager.AppSettings["mch_id"];
        public static string KEY = ConfigurationManager.AppSettings["paykey"];
        public static string NOTIFY_URL = ConfigurationManager.AppSettings["notify_url"];
        public static string IP = ConfigurationManager.AppSettings["spbill_create_ip"];
        public static string SSLCERT_PATH = ConfigurationManager.AppSettings["sslcert_path"];
        public static string SSLCERT_PASSWORD = ConfigurationManager.AppSettings["sslcert_password"];
    }

    public class WxPayApi
    {
        private static long outTradeNoSeq;

        public static string GenerateNonceStr()
        {
            // Format N gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 商户订单号：商户号+时间+序号，每次调用都不同
        /// </summary>
        public static string GenerateOutTradeNo()
        {
            // The number is the merchant number, 14 digits of local time, then a process-wide
            // counter taken modulo 100000 and padded to five digits. The 100000th call yields
            // 00000 again, and the counter restarts at 0 with each process. Interlocked stops
            // concurrent calls from taking the same counter value.
            return WxPayConfig.MCHID + DateTime.Now.ToString("yyyyMMddHHmmss") + (System.Threading.Interlocked.Increment(ref outTradeNoSeq) % 100000).ToString("D5");
        }

        public static WxPayData OrderQuery(WxPayData inputObj, int timeOut)
        {
            return Request("https://api.mch.weixin.qq.com/pay/orderquery", inputObj, false, timeOut);
        }

        public static WxPayData Refund(WxPayData inputObj, int timeOut)
        {
            return Request("https://api.mch.weixin.qq.com/secapi/pay/refund", inputObj, true, timeOut);
        }

        /// <summary>
        /// 补上appid、mch_id、nonce_str和sign后提交，返回解析后的应答
        /// </summary>
        internal static WxPayData Request(string url, WxPayData inputObj, bool isUseCert, int timeOut)
        {
            // The caller's object is changed in place: these fields are added or overwritten. sign
            // is computed after them, so it covers appid, mch_id and nonce_str.
            inputObj.SetValue("appid", WxPayConfig.APPID);
            inputObj.SetValue("mch_id", WxPayConfig.MCHID);
            inputObj.SetValue("nonce_str", GenerateNonceStr());
            inputObj.SetValue("sign", inputObj.MakeSign2(WxPayConfig.KEY));
            string xml = inputObj.ToXml();
            Log.Debug("WxPayApi", url + " request : " + xml);
            string response = HttpService.Post(xml, url, isUseCert, timeOut);
            Log.Debug("WxPayApi", url + " response : " + response);
            WxPayData result = new WxPayData();
            result.FromXml(response);
            return result;
        }
    }

    public class HttpService
    {
        public static string Post(string xml, string url, bool isUseCert, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            // timeout is in seconds; for example, 6 becomes 6000 ms.
            request.Timeout = timeout * 1000;
            request.ContentType = "text/xml";
            // With no certificate path configured, the request still goes out, just without a
            // client certificate.
            if (isUseCert && !string.IsNullOrEmpty(WxPayConfig.SSLCERT_PATH))
            {
                request.ClientCertificates.Add(new X509Certificate2(WxPayConfig.SSLCERT_PATH, WxPayConfig.SSLCERT_PASSWORD));
            }
            byte[] data = Encoding.UTF8.GetBytes(xml);
            // The length is the UTF-8 byte count, not the character count, since Chinese text
            // takes several bytes per character.
            request.ContentLength = data.Length;
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(data, 0, data.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
