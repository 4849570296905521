/*
 * Runs a background poller that, about once a minute, pushes pending WeChat template messages and
 * coupon notices and asks the LAN interface to pull down buy-coupon order records. It also holds
 * routines that refund coupon, gift-card and parking payments, and one that resubmits a failed
 * parking payment. Nearly every routine follows the same path: it builds a body, either through
 * WeChatPayProc.GetPostMsg or by serializing an object directly, and POSTs it with
 * CommonFunction.SendHttpPostRequest to an appSettings base URL plus a service name. It then
 * parses the reply as CrmAppInterface and re-serializes the reply's data field into a concrete
 * type. After each WeChat send, the result is posted back to the server as a numeric status. The
 * only instance state is a log writer; the static helpers open and close a daily log file on every
 * call.
 */
#region 命名空间引用
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using System.Threading;
using LitJson;
using WeChatProc.WeChatMsg;
using System.Net;
using System.Configuration;
using System.Xml.Serialization;
using BravaLia.Pub;
using WeChatProc.WeChatPlat;

using BFLogFactory;
using Newtonsoft.Json;
#endregion

namespace WeChatProc.WeChatPlat
{
    /// <summary>
    /// AutoRollBackTrans is the public entry point that drives the private routines on a timer.
    /// Apart from the log writer, each routine builds its own request objects and URLs, so calls do
    /// not depend on each other's state.
    /// </summary>
    public class WeChatBackgroundProc
    {
        #region 成员变量及构造方法
        /// <summary>
        /// Named log writer used only by the template-message path (SendTempLateMessage and its
        /// loop); every other routine writes through the static file loggers below.
        /// </summary>
        BFLogFactory.LogWriter _bflog = new BFLogFactory.LogWriter("AutoTimer");
        #endregion

        /// <summary>
        /// 写入到日志中
        /// </summary>
        /// <param name="e"></param>
        public static void WriteToLog(string e)
        {
            // Writes one entry to the "mdbh_thread" daily file in the folder given by log.path.
            // The entry is a header line with a millisecond timestamp, then the message, then an
            // end-marker line that repeats the message. The two timestamps are read one right
            // after the other, so the millisecond figure in the header measures only the gap
            // between those two reads.
            DateTime nowb = DateTime.Now;

            DateTime nowa = DateTime.Now;
            StringBuilder sb = new StringBuilder();

            sb.Append("\r\n--->St:").Append(nowb.ToString("yyyy-MM-dd HH:mm:ss.fff"))
                .Append(" Response error, ").Append(nowb.Subtract(nowa).Milliseconds).Append(" ms:");
            sb.Append("\r\n").Append(e);
            sb.Append("\r\n--->Ed:").Append(e);
            // A new DailyLogFileWriter is created and closed on every call, so no writer is held
            // open between entries.
            string path = System.Configuration.ConfigurationManager.AppSettings["log.path"];
            DailyLogFileWriter w = new DailyLogFileWriter(path, "mdbh_thread");
            // The first argument is the current day formatted yyyy-MM-dd, so entries are grouped
            // by calendar day.
            w.Write(nowa.ToString("yyyy-MM-dd"), sb.ToString());
            w.Close();
        }

        /// <summary>
        /// 发送http请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool SendHttpRequest(string url, string date)
        {
            // POSTs the given text as a UTF-8 form body and writes the status description and
            // response body to the console. It returns true whenever no exception occurs; request,
            // network and status errors propagate to the caller instead of producing false.
            WebRequest webrequest = WebRequest.Create(url);
            webrequest.Method = "POST";

            // ContentLength must be the byte count, not the character count: "a=中" is 3 characters
            // but 5 UTF-8 bytes.
            byte[] bytes = Encoding.UTF8.GetBytes(date);

            webrequest.ContentType = "application/x-www-form-urlencoded";
            webrequest.ContentLength = bytes.Length;

            // The body has to be written and its stream closed before GetResponse is called, or
            // the request is not complete.
            Stream stream = webrequest.GetRequestStream();
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();

            // For an HTTP URL, GetResponse throws WebException on a 4xx or 5xx status, so reaching
            // the lines below means the server answered with a success status.
            WebResponse webResponse = webrequest.GetResponse();

            // The cast assumes an http or https URL; other schemes return a different WebResponse
            // type, and the cast would throw.
            Console.WriteLine(((HttpWebResponse)webResponse).StatusDescription);

            Stream dataStream = webResponse.GetResponseStream();
            StreamReader streamReader = new StreamReader(dataStream);

            Console.WriteLine(streamReader.ReadToEnd());

            streamReader.Close();
            dataStream.Close();
            webResponse.Close();

            return true;
        }

        /// <summary>
        /// Writes the text as-is, with no header, to the "allllllLog" daily file under log.path; a
        /// null argument is written as an empty string.
        /// </summary>
        public static void WriteErrorLog(string sb)
        {
            DateTime nowb = DateTime.Now;
            DateTime nowa = DateTime.Now;
            string path = System.Configuration.ConfigurationManager.AppSettings["log.path"];
            DailyLogFileWriter w = new DailyLogFileWriter(path, "allllllLog");
            w.Write(nowa.ToString("yyyy-MM-dd"), sb ?? "");
            w.Close();
        }
        /// <summary>
        /// Same as WriteErrorLog, but the folder comes from the log.messagejson setting and the
        /// file prefix is "YHQDQlog"; the coupon-message routines use it for request and reply
        /// JSON.
        /// </summary>
        public static void WriteDataLog(string sb)
        {
            DateTime nowb = DateTime.Now;
            DateTime nowa = DateTime.Now;
            string path = System.Configuration.ConfigurationManager.AppSettings["log.messagejson"];
            DailyLogFileWriter w = new DailyLogFileWriter(path, "YHQDQlog");
            w.Write(nowa.ToString("yyyy-MM-dd"), sb ?? "");
            w.Close();
        }


        /// <summary>
        /// Returns the response body of a GET. On any exception it returns "-1" and puts the
        /// exception message in msg. A server could itself answer "-1", so callers should test msg
        /// rather than the return value.
        /// </summary>
        public string SendHttpGetRequest(out string msg, string url)
        {
            msg = "";
            try
            {
                WebRequest webrequest = WebRequest.Create(url);
                webrequest.Method = "GET";
                WebResponse webResponse = webrequest.GetResponse();
                Stream dataStream = webResponse.GetResponseStream();
                StreamReader streamReader = new StreamReader(dataStream);

                string re = streamReader.ReadToEnd();
                streamReader.Close();
                dataStream.Close();
                webResponse.Close();
                return re.ToString();
            }
            catch (Exception e)
            {
                msg = e.Message;
                return "-1";
            }
        }

        /// <summary>
        /// Carries a single code value; an instance is used as the payload handed to GetPostMsg
        /// when the listing and order endpoints are called, with fixed codes such as "123" or
        /// "refund".
        /// </summary>
        public class testCon
        {
            public string code { get; set; }
            public testCon()
            {
                code = string.Empty;
            }
        }

        /// <summary>
        /// 处理微信退卷
        /// </summary>
        /// <param name="msg"></param>
        private void EndWXJP(out string msg)
        {
            // Coupon refund flow: fetch one record from getBuyCouponRecords, query its WeChat
            // order by code, and if the order was paid, request a full refund and post rePay 1
            // with the refund id to submitBuyCoupon. If the order exists but is unpaid, it posts
            // rePay 2 instead. The reply data is deserialized into a single BackMoney, so the
            // endpoint is expected to return one object per call, not a list.
            BackMoney Code = new BackMoney();
            msg = string.Empty;
            string err_msg = string.Empty;
            //查询申请退款记录并且根据后台的订单编号查询微信订单状态：如果微信退款成功退款并将信息写入退款流水，如果微信退款失败将退款失败的消息写入退款流水表，将返回信息记入到日志当中
            AppHtml5Interface intjsonJ = new AppHtml5Interface();
            string returnmsg = string.Empty;
            string tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                         "WeChat.getBuyCouponRecords";
            string sendmesg = string.Empty;
            string returnMsg = string.Empty;
            // Builds the request envelope into intjsonJ with the fixed code "123" and openid
            // "tstopenid"; this envelope is what gets serialized and posted.
            WeChatPayProc.GetPostMsg(new testCon() { code = "123" }, "", "tstopenid", out intjsonJ);

            sendmesg = JsonConvert.SerializeObject(intjsonJ);
            var data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                         sendmesg, out returnMsg);
            CrmBaseClass.CrmAppInterface InterfaceParas = new CrmBaseClass.CrmAppInterface();
            // data is the transport result of the POST, and apiStatus 0 is the server's success
            // code; both must hold before the record is read.
            InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
            if (data && InterfaceParas.apiStatus == 0)
            {
                // Serializing the untyped data and deserializing it again is how the loosely typed
                // reply is turned into BackMoney.
                Code = JsonConvert.DeserializeObject<BackMoney>(JsonConvert.SerializeObject(InterfaceParas.data));



                ChackOrder queriedOrder = new ChackOrder();
                PayConditionBuyCoupon payCondition = new PayConditionBuyCoupon();
                payCondition.code = Code.code;
                // Runcxdd queries the WeChat order for Code.code into queriedOrder. When it
                // returns false, nothing below runs and no end-of-flow line is logged.
                if (WeChatPayProc.Runcxdd(out msg, out queriedOrder, null, Code.code))
                {
                    WriteErrorLog("登记时间：" + Code.bookTime + "!!订单编号：" + Code.code + "查询订单返回:" + queriedOrder.err_code_des + "\r\n");
                    // return_code SUCCESS means the query call itself succeeded; trade_state,
                    // checked next, says whether the order was actually paid. Any other
                    // return_code skips both submits and goes straight to the end log.
                    if (queriedOrder.return_code == "SUCCESS")
                    {
                        WriteErrorLog("支付查询请求成功" + "\r\n");
                        if (queriedOrder.trade_state == "SUCCESS")
                        {
                            WriteErrorLog("查询支付成功" + "\r\n");
                            string re_refund_id = string.Empty;
                            string json = string.Empty;
                            ChackOrder refundResult = new ChackOrder();
                            // The same couponMoney string is passed as both the total and the
                            // refund amount, so the refund is always for the full order.
                            bool refundRequested = WeChatPayProc.Runsqtk(out msg, out json, null, Code.code, Code.couponMoney.ToString(), Code.couponMoney.ToString(), out re_refund_id);
                            refundResult = JsonConvert.DeserializeObject<ChackOrder>(json);
                            // Concatenating refundResult uses its ToString, which gives the type
                            // name unless ChackOrder overrides it; the raw reply is in json.
                            WriteErrorLog("退款请求返回JSON" + refundResult + "\r\n");
                            // All three checks must pass before rePay 1 is submitted. For example,
                            // with couponMoney 500, a reply with cash_refund_fee 500 passes, but
                            // one with 300 does not, and then no record is submitted for this
                            // refund.
                            if (refundRequested && refundResult.result_code == "SUCCESS" && refundResult.cash_refund_fee == Code.couponMoney)
                            {
                                // reFound carries the refund id returned by Runsqtk, and rePay 1
                                // marks the refund as completed on the server.
                                payCondition.reFound = re_refund_id;
                                WriteErrorLog("开始录入流水" + "\r\n");
                                payCondition.rePay = 1;
                                tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                    "WeChat.submitBuyCoupon";
                                WeChatPayProc.GetPostMsg(payCondition, "", "", out intjsonJ);

                                returnMsg = string.Empty;
                                returnmsg = string.Empty;
                                sendmesg = JsonConvert.SerializeObject(intjsonJ);
                                data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                             sendmesg, out returnMsg);
                                InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
                                WriteErrorLog("录入流水结束" + "\r\n");
                            }
                        }
                        else
                        {
                            // Reached when the order query succeeded but the order is not in the
                            // SUCCESS trade state; no refund is attempted, and rePay 2 records
                            // that outcome.
                            payCondition.rePay = 2;
                            tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                "WeChat.submitBuyCoupon";
                            WeChatPayProc.GetPostMsg(payCondition, "", "", out intjsonJ);

                            returnMsg = string.Empty;
                            returnmsg = string.Empty;
                            sendmesg = JsonConvert.SerializeObject(intjsonJ);
                            data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                         sendmesg, out returnMsg);
                            InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
                        }
                    }
                    // Logged whenever Runcxdd returned true, whichever branch ran above.
                    WriteErrorLog("退款流程结束" + "\r\n");
                }
            }
        }
        /// <summary>
        /// 处理微信退卡
        /// </summary>
        /// <param name="msg"></param>
        private void EndWXJPGiftCard(out string msg)
        {
            // Same flow as EndWXJP, applied to gift cards: records come from
            // getBuyGiftCardRecords, the amount is giftCardMoney, and results are posted to
            // submitGiftCard with rePay 1 (refunded) or 2 (order not paid).
            BackMoney Code = new BackMoney();
            msg = string.Empty;
            string err_msg = string.Empty;
            //查询申请退款记录并且根据后台的订单编号查询微信订单状态：如果微信退款成功退款并将信息写入退款流水，如果微信退款失败将退款失败的消息写入退款流水表，将返回信息记入到日志当中
            AppHtml5Interface intjsonJ = new AppHtml5Interface();
            string returnmsg = string.Empty;
            string tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                         "WeChat.getBuyGiftCardRecords";
            string sendmesg = string.Empty;
            string returnMsg = string.Empty;
            WeChatPayProc.GetPostMsg(new testCon() { code = "123" }, "", "tstopenid", out intjsonJ);

            sendmesg = JsonConvert.SerializeObject(intjsonJ);
            var data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                         sendmesg, out returnMsg);
            CrmBaseClass.CrmAppInterface InterfaceParas = new CrmBaseClass.CrmAppInterface();
            InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
            if (data && InterfaceParas.apiStatus == 0)
            {
                // Re-serializing converts the reply's untyped data into the BackMoney record; only
                // code, bookTime and giftCardMoney are read from it.
                Code = JsonConvert.DeserializeObject<BackMoney>(JsonConvert.SerializeObject(InterfaceParas.data));
                ChackOrder queriedOrder = new ChackOrder();
                PayConditionGiftCard payCondition = new PayConditionGiftCard();
                payCondition.code = Code.code;
                if (WeChatPayProc.Runcxdd(out msg, out queriedOrder, null, Code.code))
                {
                    WriteErrorLog("登记时间：" + Code.bookTime + "!!订单编号：" + Code.code + "查询订单返回:" + queriedOrder.err_code_des + "\r\n");
                    if (queriedOrder.return_code == "SUCCESS")
                    {
                        WriteErrorLog("支付查询请求成功" + "\r\n");
                        if (queriedOrder.trade_state == "SUCCESS")
                        {
                            WriteErrorLog("查询支付成功" + "\r\n");
                            string re_refund_id = string.Empty;
                            string json = string.Empty;
                            ChackOrder refundResult = new ChackOrder();
                            // Full refund of giftCardMoney, passed as both the total and the
                            // refund amount.
                            bool refundRequested = WeChatPayProc.Runsqtk(out msg, out json, null, Code.code, Code.giftCardMoney.ToString(), Code.giftCardMoney.ToString(), out re_refund_id);
                            refundResult = JsonConvert.DeserializeObject<ChackOrder>(json);
                            WriteErrorLog("退款请求返回JSON" + refundResult + "\r\n");
                            // The refund counts only if the call succeeded, result_code is SUCCESS
                            // and cash_refund_fee equals giftCardMoney exactly; otherwise nothing
                            // is posted.
                            if (refundRequested && refundResult.result_code == "SUCCESS" && refundResult.cash_refund_fee == Code.giftCardMoney)
                            {
                                payCondition.reFound = re_refund_id;
                                WriteErrorLog("开始录入流水" + "\r\n");
                                payCondition.rePay = 1;
                                tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                    "WeChat.submitGiftCard";
                                WeChatPayProc.GetPostMsg(payCondition, "", "", out intjsonJ);

                                returnMsg = string.Empty;
                                returnmsg = string.Empty;
                                sendmesg = JsonConvert.SerializeObject(intjsonJ);
                                data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                             sendmesg, out returnMsg);
                                InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
                                WriteErrorLog("录入流水结束" + "\r\n");
                            }
                        }
                        else
                        {
                            // The order exists but is not paid, so rePay 2 is submitted without
                            // any refund request.
                            payCondition.rePay = 2;
                            tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                "WeChat.submitGiftCard";
                            WeChatPayProc.GetPostMsg(payCondition, "", "", out intjsonJ);

                            returnMsg = string.Empty;
                            returnmsg = string.Empty;
                            sendmesg = JsonConvert.SerializeObject(intjsonJ);
                            data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                         sendmesg, out returnMsg);
                            InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
                        }
                    }
                    WriteErrorLog("退款流程结束" + "\r\n");
                }
            }
        }
        /// <summary>
        /// 处理微信停车场
        /// </summary>
        /// <param name="msg"></param>
        private void EndWXJPPark(out string msg)
        {
            // Same flow as EndWXJP, applied to parking payments: records come from
            // getParkingPaymentRecords, the amount is parkMoney, and outcomes go to
            // submitParkingPayment as rePay 1 or 2.
            BackMoney Code = new BackMoney();
            msg = string.Empty;
            string err_msg = string.Empty;
            //查询申请退款记录并且根据后台的订单编号查询微信订单状态：如果微信退款成功退款并将信息写入退款流水，如果微信退款失败将退款失败的消息写入退款流水表，将返回信息记入到日志当中
            AppHtml5Interface intjsonJ = new AppHtml5Interface();
            string returnmsg = string.Empty;
            string tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                         "WeChat.getParkingPaymentRecords";
            string sendmesg = string.Empty;
            string returnMsg = string.Empty;
            WeChatPayProc.GetPostMsg(new testCon() { code = "123" }, "", "tstopenid", out intjsonJ);

            sendmesg = JsonConvert.SerializeObject(intjsonJ);
            var data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                         sendmesg, out returnMsg);
            CrmBaseClass.CrmAppInterface InterfaceParas = new CrmBaseClass.CrmAppInterface();
            InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
            if (data && InterfaceParas.apiStatus == 0)
            {
                Code = JsonConvert.DeserializeObject<BackMoney>(JsonConvert.SerializeObject(InterfaceParas.data));

                ChackOrder queriedOrder = new ChackOrder();
                PayConditionPark payCondition = new PayConditionPark();
                payCondition.code = Code.code;
                // When the order query fails, the record is left untouched and nothing is logged
                // in this method.
                if (WeChatPayProc.Runcxdd(out msg, out queriedOrder, null, Code.code))
                {
                    WriteErrorLog("登记时间：" + Code.bookTime + "!!订单编号：" + Code.code + "查询订单返回:" + queriedOrder.err_code_des + "\r\n");
                    if (queriedOrder.return_code == "SUCCESS")
                    {
                        WriteErrorLog("支付查询请求成功" + "\r\n");
                        if (queriedOrder.trade_state == "SUCCESS")
                        {
                            WriteErrorLog("查询支付成功" + "\r\n");
                            string re_refund_id = string.Empty;
                            string json = string.Empty;
                            ChackOrder refundResult = new ChackOrder();
                            // parkMoney is used as both the total and the refund amount, so the
                            // whole parking fee is refunded.
                            bool refundRequested = WeChatPayProc.Runsqtk(out msg, out json, null, Code.code, Code.parkMoney.ToString(), Code.parkMoney.ToString(), out re_refund_id);
                            refundResult = JsonConvert.DeserializeObject<ChackOrder>(json);
                            WriteErrorLog("退款请求返回JSON" + refundResult + "\r\n");
                            // A refund with a cash_refund_fee different from parkMoney, for
                            // example 200 against 300, is not recorded as rePay 1.
                            if (refundRequested && refundResult.result_code == "SUCCESS" && refundResult.cash_refund_fee == Code.parkMoney)
                            {
                                payCondition.reFound = re_refund_id;
                                WriteErrorLog("开始录入流水" + "\r\n");
                                payCondition.rePay = 1;
                                tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                    "WeChat.submitParkingPayment";
                                WeChatPayProc.GetPostMsg(payCondition, "", "", out intjsonJ);

                                returnMsg = string.Empty;
                                returnmsg = string.Empty;
                                sendmesg = JsonConvert.SerializeObject(intjsonJ);
                                data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                             sendmesg, out returnMsg);
                                InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
                                WriteErrorLog("录入流水结束" + "\r\n");
                            }
                        }
                        else
                        {
                            // Unpaid order branch; it records rePay 2 only.
                            payCondition.rePay = 2;
                            tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                "WeChat.submitParkingPayment";
                            WeChatPayProc.GetPostMsg(payCondition, "", "", out intjsonJ);

                            returnMsg = string.Empty;
                            returnmsg = string.Empty;
                            sendmesg = JsonConvert.SerializeObject(intjsonJ);
                            data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                         sendmesg, out returnMsg);
                            InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
                        }
                    }
                    WriteErrorLog("退款流程结束" + "\r\n");
                }
            }
        }


        /// <summary>
        /// 重新提交停车场信息并退款
        /// </summary>
        /// <param name="msg"></param>
        private void submitParkPaymentFail(out string msg)
        {
            // Fetches one failed parking payment record and posts its order number and free-time
            // details to the PayParkingFee handler. If that reply has code 0, the method reports
            // the payment to submitParkingPaymentSucccess with fields copied from the fetched
            // record. The record is deserialized into a single WeChatPaySuccessCode.
            WeChatPaySuccessCode Code = new WeChatPaySuccessCode();
            msg = string.Empty;
            string err_msg = string.Empty;
            //查询申请退款记录并且根据后台的订单编号查询微信订单状态：如果微信退款成功退款并将信息写入退款流水，如果微信退款失败将退款失败的消息写入退款流水表，将返回信息记入到日志当中
            AppHtml5Interface intjsonJ = new AppHtml5Interface();
            string returnmsg = string.Empty;
            string tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                         "WeChat.getParkingPaymentFailRecords";
            string sendmesg = string.Empty;
            string returnMsg = string.Empty;
            WeChatPayProc.GetPostMsg(new testCon() { code = "123" }, "", "tstopenid", out intjsonJ);

            sendmesg = JsonConvert.SerializeObject(intjsonJ);
            var data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                         sendmesg, out returnMsg);
            CrmBaseClass.CrmAppInterface InterfaceParas = new CrmBaseClass.CrmAppInterface();
            InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
            if (data && InterfaceParas.apiStatus == 0)
            {
                Code = JsonConvert.DeserializeObject<WeChatPaySuccessCode>(JsonConvert.SerializeObject(InterfaceParas.data));
                WeChatPaySubmitPark param = new WeChatPaySubmitPark();
                param.orderNo = Code.orderNo;
                param.freeTime = Code.freeTime;
                param.freeDetail = Code.freeDetail;
                // Unlike the other calls, this URL is a relative path and is not built from an
                // appSettings base.
                tmpUrl = "../WeChatParkInterface.ashx?service=PayParkingFee";

                WeChatPayProc.GetPostMsg(param, "", "", out intjsonJ);

                returnMsg = string.Empty;
                returnmsg = string.Empty;
                sendmesg = JsonConvert.SerializeObject(intjsonJ);
                data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                              sendmesg, out returnMsg);
                InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
                // This step checks the reply's code field, not apiStatus; only code 0 leads to the
                // success report.
                if (InterfaceParas.code == 0)
                {
                    WeChatPaySuccessCode param1 = new WeChatPaySuccessCode();
                    param1.code = Code.code;
                    param1.plateNo = Code.plateNo;
                    // freeMoney is set to 0 here, while every other field is copied from the
                    // fetched record.
                    param1.freeMoney = 0;
                    param1.freeTime = Code.freeTime;
                    param1.entryTime = Code.entryTime;
                    param1.parking_hour = Code.parking_hour;
                    param1.orderNo = Code.orderNo;
                    param1.freeDetail = Code.freeDetail;
                    tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                "WeChat.submitParkingPaymentSucccess";
                    WeChatPayProc.GetPostMsg(param1, "", "", out intjsonJ);

                    returnMsg = string.Empty;
                    returnmsg = string.Empty;
                    sendmesg = JsonConvert.SerializeObject(intjsonJ);
                    data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                  sendmesg, out returnMsg);
                    InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
                }
                // Logged whenever the fetch succeeded, whether or not the success report was sent.
                WriteErrorLog("提交停车场结束" + "\r\n");
            }
        }
        /// <summary>
        /// 处理微信冻结为优惠券
        /// </summary>
        /// <param name="msg"></param>
        private void EndFreeze(out string msg)
        {

            // Makes a single POST to submitBuyCouponFreeze with the fixed code payload. The reply
            // is parsed, but msg is left empty whatever it says.
            msg = string.Empty;
            string err_msg = string.Empty;
            //查询申请退款记录并且根据后台的订单编号查询微信订单状态：如果微信退款成功退款并将信息写入退款流水，如果微信退款失败将退款失败的消息写入退款流水表，将返回信息记入到日志当中
            AppHtml5Interface intjsonJ = new AppHtml5Interface();
            string returnmsg = string.Empty;
            string tmpUrl = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                         "WeChat.submitBuyCouponFreeze";
            string sendmesg = string.Empty;
            string returnMsg = string.Empty;
            WeChatPayProc.GetPostMsg(new testCon() { code = "123" }, "", "tstopenid", out intjsonJ);

            sendmesg = JsonConvert.SerializeObject(intjsonJ);
            var data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl,
                                                                         sendmesg, out returnMsg);
            CrmBaseClass.CrmAppInterface InterfaceParas = new CrmBaseClass.CrmAppInterface();
            InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);

        }
        /// <summary>
        /// 发送优惠券消息
        /// </summary>
        /// <param name="msg"></param>
        private void SendMessageCoupon_WX(out string msg)
        {
            // Fetches the coupon records to notify with a POST that has an empty body. For each
            // record, it builds a template message (greeting, coupon name and amount, expiry date,
            // remark), sends it to WeChat, and after a send with no error, reports the record's
            // billId to submitUnValidCoupon. A failed fetch sets msg, which skips the whole send
            // phase.
            msg = string.Empty;
            //1.微信的接口-查询符合条件的待发送信息<作废的优惠券-有可能是有人领用之后，做废掉的优惠券，需要发送提醒>
            List<WeChatUnValidCouponRecords> unvalidCouponRecords = new List<WeChatUnValidCouponRecords>();
            try
            {
                string retMsg1 = string.Empty;
                string url = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                                          "WeChat.getUnValidCouponRecords";
                string result = string.Empty;
                // The list endpoint is called with an empty string body; it is not wrapped through
                // GetPostMsg.
                var data = CommonFunction.SendHttpPostRequest(out retMsg1, url,
                                                                             "", out result);

                CrmAppInterface InterfaceParas = new CrmAppInterface();
                InterfaceParas = JsonConvert.DeserializeObject<CrmAppInterface>(result);

                // The list comes from re-serializing the reply's data; any failure here is caught
                // below and turns into the 后台 error text.
                unvalidCouponRecords = JsonConvert.DeserializeObject<List<WeChatUnValidCouponRecords>>(JsonConvert.SerializeObject(InterfaceParas.data));
            }
            catch (Exception ex)
            {
                msg = "微信平台处理出错（后台） " + ex.Message.ToString();
            }
            // 3.微信根据查询到的结果，逐个的执行发送处理
            if (msg.Length == 0)
            {
                try
                {
                    if (unvalidCouponRecords.Count > 0)
                    {
                        for (int i = 0; i < unvalidCouponRecords.Count; i++)
                        {
                            SendSellMessageCoupon sendSellMessCoupon = new SendSellMessageCoupon();
                            sendSellMessCoupon.touser = unvalidCouponRecords[i].openId;
                            sendSellMessCoupon.template_id = System.Configuration.ConfigurationManager.AppSettings["WachatSendMassageCouponID"];
                            // Each of these null checks creates an empty object that is then
                            // replaced by a freshly built value, so only the values assigned
                            // afterwards reach the JSON.
                            if (sendSellMessCoupon.data == null)
                            {
                                sendSellMessCoupon.data = new SendSellMessageCouponItem();
                            }
                            SendSellMessageCouponItem sendSellMessDataF = new SendSellMessageCouponItem();
                            if (sendSellMessDataF.first == null)
                            {
                                sendSellMessDataF.first = new SendSellMessageCouponDetail();
                            }
                            SendSellMessageCouponDetail first = new SendSellMessageCouponDetail();
                            // The greeting embeds the member name from the record.
                            first.value = "尊敬的会员" + unvalidCouponRecords[i].vipName + "您好，您有一张优惠券即将到期，请您注意。";
                            sendSellMessDataF.first = first;
                            if (sendSellMessDataF.name == null)
                            {
                                sendSellMessDataF.name = new SendSellMessageCouponDetail();
                            }
                            SendSellMessageCouponDetail name = new SendSellMessageCouponDetail();
                            // With couponMoney 50 and couponName X, the text becomes "金额为50元的X".
                            name.value = "金额为" + unvalidCouponRecords[i].couponMoney + "元的" + unvalidCouponRecords[i].couponName;
                            sendSellMessDataF.name = name;
                            if (sendSellMessDataF.expDate == null)
                            {
                                sendSellMessDataF.expDate = new SendSellMessageCouponDetail();
                            }
                            SendSellMessageCouponDetail expDate = new SendSellMessageCouponDetail();
                            // validDate is written with its default ToString form, so the date
                            // format follows that type and the current culture.
                            expDate.value = unvalidCouponRecords[i].validDate.ToString();
                            sendSellMessDataF.expDate = expDate;
                            if (sendSellMessDataF.remark == null)
                            {
                                sendSellMessDataF.remark = new SendSellMessageCouponDetail();
                            }
                            SendSellMessageCouponDetail remark = new SendSellMessageCouponDetail();
                            remark.value = "请您注意有效时间，来店使用。";
                            sendSellMessDataF.remark = remark;
                            sendSellMessCoupon.data = sendSellMessDataF;
                            string sendError = "";
                            string tempjson = JsonConvert.SerializeObject(sendSellMessCoupon);
                            // Removes every property serialized as null when it is preceded by a
                            // comma. For example, {"a":1,"b":null} becomes {"a":1}; a null first
                            // property has no leading comma and stays.
                            tempjson = System.Text.RegularExpressions.Regex.Replace(tempjson, ",\"[^\"]+\":null", "");
                            // Unescapes quotes and strips the quotes around braces, so a property
                            // holding JSON text becomes a nested object. Traced: "x":"{\"v\":1}"
                            // becomes "x":"{"v":1}", then "x":{"v":1}", then "x":{"v":1}. The
                            // replacements apply to the whole string, so any text value containing
                            // these sequences is changed too.
                            tempjson = tempjson.Replace(@"\""", @"""").Replace(@"""{", @"{").Replace(@"}""", @"}");

                            WriteDataLog("\r\n send" + tempjson + "----------" + DateTime.Now + "---------\r\n");
                            string atstr = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=ACCESSTOKEN";
                            msg = "";
                            // WXRequestString fills sendError with any transport error and msg
                            // with the platform's reply; msg was cleared just before the call.
                            SendToWeChat.WXRequestString(out sendError, out msg, atstr, true, tempjson);
                            WriteDataLog("\r\n end" + msg + "----------" + DateTime.Now + "---------\r\n");
                            // Only an empty sendError counts as success here. The submit reply
                            // is read into its own list, so the loop keeps iterating over
                            // unvalidCouponRecords.
                            if (sendError.Length <= 0)
                            {
                                string returnMsg2 = string.Empty;
                                string url2 = ConfigurationManager.AppSettings["interfaceUrlToWechat"] +
                                                                          "WeChat.submitUnValidCoupon";
                                string result2 = string.Empty;
                                // Reports only the billId of the record that was just sent.
                                var sendMsg = JsonConvert.SerializeObject(new WeChatSubUnValidCouponCon() { billId = unvalidCouponRecords[i].billId });
                                var data = CommonFunction.SendHttpPostRequest(out returnMsg2, url2,
                                                                             sendMsg, out result2);

                                CrmAppInterface InterfaceParas = new CrmAppInterface();
                                InterfaceParas = JsonConvert.DeserializeObject<CrmAppInterface>(result2);

                                List<WeChatUnValidCouponRecords> submittedRecords = JsonConvert.DeserializeObject<List<WeChatUnValidCouponRecords>>(JsonConvert.SerializeObject(InterfaceParas.data));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception here ends the loop, so the records after the failing one are
                    // not processed in this cycle.
                    msg = "微信平台处理出错(前台) " + ex.Message.ToString();
                }
            }
            // 因为消息方法的处理在另外的地方，所以在此记录日志
            if (msg.Length > 0)
            {
                // msg receives each WeChat reply, so after a normal run it still holds the last
                // reply. That reply is written here with the ERR prefix, just like a real error.
                WriteDataLog("ERR:" + msg + "\r\n");
            }
        }
        private void SendMessageCoupon(out string msg)
        {
            // Fetches coupon messages for the configured publicid from the LAN getCouponRecords
            // service; each record already carries its complete message JSON in poststr. Each
            // record is sent as-is, and its outcome goes to submitSendCoupon keyed by jlbh: status
            // 1 when errcode is 0, 2 when errcode is 43004, and 3 for any other code.
            msg = string.Empty;
            
            //1.微信的接口-查询符合条件的待发送信息<作废的优惠券-有可能是有人领用之后，做废掉的优惠券，需要发送提醒>
            List<SendSellMessageCRMItem> unvalidCouponRecords = new List<SendSellMessageCRMItem>();
            // Writes a fixed marker string to the thread log; AutoRollBackTrans writes similar
            // markers ("3", "31", "311" and so on), which show in the log how far each cycle got.
            WriteToLog("4");
            try
            {
                postdata data1 = new postdata();
                // publicid is passed as read; if the setting is missing, it serializes as null.
                data1.publicid = System.Configuration.ConfigurationManager.AppSettings["publicid"];

                string retMsg1 = string.Empty;
                string json1 = JsonConvert.SerializeObject(data1);
                string url = ConfigurationManager.AppSettings["lanInterfaceUrl"] +
                                                         "WeChatInteractiveHandler.ashx?service=WeChat.getCouponRecords";
                string result = string.Empty;
                var data = CommonFunction.SendHttpPostRequest(out retMsg1, url,
                                                                             json1, out result);

                CrmAppInterface InterfaceParas = new CrmAppInterface();
                InterfaceParas = JsonConvert.DeserializeObject<CrmAppInterface>(result);
                string tempString = JsonConvert.SerializeObject(InterfaceParas.data);
                // The whole data value is serialized and searched for the text "暂无数据"; if it is
                // present, the server has nothing to send, and the method returns before any
                // parsing.
                if (tempString.IndexOf("暂无数据")<0)
                {
                    unvalidCouponRecords = JsonConvert.DeserializeObject<List<SendSellMessageCRMItem>>(tempString);
                }
                else
                {
                    // This early return also skips the error log at the end, so msg is empty and
                    // nothing is logged for an empty queue.
                    return;
                }
            }
            catch (Exception ex)
            {
                msg = "微信平台处理出错（后台） " + ex.Message.ToString();
            }
            // 3.微信根据查询到的结果，逐个的执行发送处理
            if (msg.Length == 0)
            {
                try
                {
                    if (unvalidCouponRecords.Count > 0)
                    {
                        for (int i = 0; i < unvalidCouponRecords.Count; i++)
                        {
                          
                        // A record with an empty touser is not sent. A null touser throws here,
                        // and the catch below ends the loop for the rest of the records.
                        if(unvalidCouponRecords[i].touser.Length>0){
                            remsg rm = new remsg();
                            string sendError = "";
                            // poststr is logged and then sent unchanged; this routine builds no
                            // message JSON of its own.
                            WriteDataLog("\r\n send" + unvalidCouponRecords[i].poststr + "----------" + DateTime.Now + "---------\r\n");
                            string atstr = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=ACCESSTOKEN";
                            msg = "";
                            SendToWeChat.WXRequestString(out sendError, out msg, atstr, true, unvalidCouponRecords[i].poststr);
                            WriteDataLog("\r\n end" + msg + "----------" + DateTime.Now + "---------\r\n");
                            WriteDataLog("\r\n end" + sendError + "----------" + DateTime.Now + "---------\r\n");
                            // The reply in msg is parsed for errcode, and that value alone decides
                            // which status is reported. If the reply is not valid JSON, an
                            // exception ends the loop.
                            rm = JsonConvert.DeserializeObject<remsg>(msg);
                            if (rm.errcode== 0)
                            {
                                string returnMsg2 = string.Empty;
                                string url2 = ConfigurationManager.AppSettings["lanInterfaceUrl"] +
                                                                          "WeChatInteractiveHandler.ashx?service=WeChat.submitSendCoupon";
                                string result2 = string.Empty;
                                // Status 1 reports a message the platform accepted.
                                var sendMsg = JsonConvert.SerializeObject(new WeChatSubUnValidCouponCon() { billId = unvalidCouponRecords[i].jlbh,status=1 });
                                var data = CommonFunction.SendHttpPostRequest(out returnMsg2, url2,
                                                                             sendMsg, out result2);

                                CrmAppInterface InterfaceParas = new CrmAppInterface();
                                InterfaceParas = JsonConvert.DeserializeObject<CrmAppInterface>(result2);

                                var rdata1 = JsonConvert.SerializeObject(InterfaceParas.data);
                                // A nonzero apiStatus puts the server's info text in msg; a
                                // transport error from the POST, checked next, takes precedence
                                // over it.
                                if (InterfaceParas.apiStatus != 0)
                                {
                                    msg = InterfaceParas.info;
                                }
                                if (returnMsg2.Length>0)
                                {
                                    msg = returnMsg2;
                                }
                            }
                            else if (rm.errcode == 43004)
                            {
                                //未关注公众号 40
                                string returnMsg2 = string.Empty;
                                string url2 = ConfigurationManager.AppSettings["lanInterfaceUrl"] +
                                                                          "WeChatInteractiveHandler.ashx?service=WeChat.submitSendCoupon";
                                string result2 = string.Empty;
                                // Status 2 is reported for errcode 43004.
                                var sendMsg = JsonConvert.SerializeObject(new WeChatSubUnValidCouponCon() { billId = unvalidCouponRecords[i].jlbh, status = 2 });
                                var data = CommonFunction.SendHttpPostRequest(out returnMsg2, url2,
                                                                             sendMsg, out result2);

                                CrmAppInterface InterfaceParas = new CrmAppInterface();
                                InterfaceParas = JsonConvert.DeserializeObject<CrmAppInterface>(result2);

                                var rdata1 = JsonConvert.SerializeObject(InterfaceParas.data);
                                if (InterfaceParas.apiStatus != 0)
                                {
                                    msg = InterfaceParas.info;
                                }
                                if (returnMsg2.Length > 0)
                                {
                                    msg = returnMsg2;
                                }
                            }
                            else
                            {
                                //其他
                                string returnMsg2 = string.Empty;
                                string url2 = ConfigurationManager.AppSettings["lanInterfaceUrl"] +
                                                                          "WeChatInteractiveHandler.ashx?service=WeChat.submitSendCoupon";
                                string result2 = string.Empty;
                                // Status 3 covers every other errcode, including failed sends.
                                var sendMsg = JsonConvert.SerializeObject(new WeChatSubUnValidCouponCon() { billId = unvalidCouponRecords[i].jlbh, status = 3 });
                                var data = CommonFunction.SendHttpPostRequest(out returnMsg2, url2,
                                                                             sendMsg, out result2);

                                CrmAppInterface InterfaceParas = new CrmAppInterface();
                                InterfaceParas = JsonConvert.DeserializeObject<CrmAppInterface>(result2);

                                var rdata1 = JsonConvert.SerializeObject(InterfaceParas.data);
                                if (InterfaceParas.apiStatus != 0)
                                {
                                    msg = InterfaceParas.info;
                                }
                                if (returnMsg2.Length > 0)
                                {
                                    msg = returnMsg2;
                                }
                            }
                        }
                        else
                        {
                            // This text is overwritten by the next record's processing, so it
                            // reaches the final log only when the last record had no openid.
                            msg = "no openid";
                        }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the remaining records for this cycle; the text is logged
                    // at the end of the method.
                    msg = "微信平台处理出错(前台) " + ex.Message.ToString();
                }
            }
            // 因为消息方法的处理在另外的地方，所以在此记录日志
            if (msg.Length > 0)
            {
                WriteDataLog("ERR:" + msg + "\r\n");
            }
        }
        #region// 微信订单下载

        /// <summary>
        /// 自动轮巡
        /// </summary>
        public void AutoRollBackTrans()
        {
            // Runs forever on the calling thread, one cycle about every minute. Each cycle first
            // sends template messages, when the time window allows; then, if the WeChatPay setting
            // is true, it sends coupon messages and requests the order-record download. It returns
            // only if a MyDbException escapes.
            while (true)
            {
                DateTime dtStart = DateTime.Now;
                string msg = string.Empty;
                try
                {
                    WriteToLog("311");
                    // The time window gates only template messages; coupon and order steps depend
                    // on the WeChatPay flag instead.
                    if (CanSendWxMsg()) {
                        //模板消息
                        SendTempLateMessage(out msg);
                    }

                    WriteToLog("312");
                    // A missing setting converts to false. Text other than true or false throws
                    // FormatException, which the catch below logs, and the rest of the cycle is
                    // skipped.
                    bool bWriteWeChatBill = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["WeChatPay"]);
                    WriteToLog("313");
                    if (bWriteWeChatBill)
                    {
                        WriteToLog("3");
                        SendMessageCoupon(out msg);
                        // The msg from SendTempLateMessage is never logged here; it is overwritten
                        // by this call's output.
                        if (msg.Length > 0)
                        {
                            WriteToLog(msg);
                        }
                        WriteToLog("31");
                        submitWeChatPayOrderRecords(out msg);
                        if (msg.Length > 0)
                        {
                            WriteToLog(msg);
                        }
                    }

                }
                catch (Exception e)
                {
                    // A MyDbException is rethrown and leaves the while loop, ending the poller;
                    // every other exception is logged, and the next cycle runs as normal.
                    if (e is MyDbException)
                        throw e;
                    WriteToLog(e.Message);
                }

                DateTime dtEnd = DateTime.Now;

                // The wait aims for one cycle every 60 seconds, start to start, with the elapsed
                // time converted by MathUtils.Truncate. For example, a cycle that took 12,400 ms
                // waits 47,600 ms.
                int iWait = 60 * 1000 - MathUtils.Truncate((dtEnd.Subtract(dtStart)).TotalMilliseconds);

                // Long cycles still pause: a cycle of 75,000 ms gives -15,000, and one of 59,500
                // ms gives 500; both are raised to 1,000 ms.
                if (iWait < 1000)
                {
                    iWait = 1000;
                }
                System.Threading.Thread.Sleep(iWait);
            }
        }

        /// <summary>
        /// 将微信中本门店的订单获取下来到本地数据库
        /// </summary>
        /// <param name="msg"></param>
        private void submitWeChatPayOrderRecords(out string msg)
        {
            // Asks the LAN getBuyCouponOrderRecords service to fetch the store's orders, sending
            // the fixed code "refund". Only errors are taken from the reply: the server's info
            // text when apiStatus is nonzero, overridden by any transport error text. The data
            // payload is not read.
            msg = string.Empty;
            string err_msg = string.Empty;

            AppHtml5Interface intjsonJ = new AppHtml5Interface();
            string returnmsg = string.Empty;
            string tmpUrl = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WXHandler.ashx?service=WeChat.getBuyCouponOrderRecords";
            string sendmesg = string.Empty;
            string returnMsg = string.Empty;
            WeChatPayProc.GetPostMsg(new testCon() { code = "refund" }, "", "tstopenid", out intjsonJ);

            sendmesg = JsonConvert.SerializeObject(intjsonJ);
            var data = CommonFunction.SendHttpPostRequest(out returnmsg, tmpUrl, sendmesg, out returnMsg);
            CrmBaseClass.CrmAppInterface InterfaceParas = new CrmBaseClass.CrmAppInterface();
            InterfaceParas = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(returnMsg);
            // Unlike most routines here, this one checks the parsed reply for null before reading
            // apiStatus.
            if (InterfaceParas != null && InterfaceParas.apiStatus != 0)
            {
                msg = InterfaceParas.info;
            }
            if (returnmsg.Length> 0)
            {
                msg = returnmsg;
            }
        }
        #endregion

        #region// 检查是否能发送消息函数
        /// <summary>
        /// 检查是否能发送消息函数
        /// 微博消息发送受到发送消息时间限制   
        /// </summary>
        /// <returns></returns>
        public bool CanSendWxMsg()
        {
            // Returns true (sending allowed) when the wxsmgsendtime setting is missing or empty,
            // so no window means no restriction.
            bool ret = true;

            string CanSendWxMsgTime = string.Empty;
            if (System.Configuration.ConfigurationManager.AppSettings["wxsmgsendtime"] == null)
            {
                return ret;
            }
            CanSendWxMsgTime = System.Configuration.ConfigurationManager.AppSettings["wxsmgsendtime"].ToString();
            if (string.IsNullOrEmpty(CanSendWxMsgTime))
            {
                return ret;
            }

            // The setting is expected as two HH:mm times joined by '-', for example "08:00-22:00",
            // which splits into "08:00" and "22:00".
            string[] strTime = CanSendWxMsgTime.Split('-');
            string beginTime = strTime[0];//开始时间
            string ToTime = strTime[1];//结束时间
            //获取当前时间
            string nowTime = System.DateTime.Now.ToString("HH:mm");
            // Zero-padded HH:mm strings compare in the same order as times, so sending is allowed
            // for begin <= now < end. With "08:00-22:00", 07:59 is blocked, 08:00 and 21:59 are
            // allowed, and 22:00 is blocked. A window that crosses midnight, such as
            // "22:00-06:00", blocks every time of day.
            if (beginTime.CompareTo(nowTime) > 0 || nowTime.CompareTo(ToTime) >= 0)
            {
                ret = false;
            }
            return ret;
        }
        #endregion


        #region// 模板消息
        /// <summary>
        /// Maps one SendTemplateMessageInfo onto the WeChat template send payload and returns its
        /// JSON. A null input returns an empty string with "无推送数据" in msg, and callers skip the
        /// record. The template id comes from the record when it has one; otherwise it comes from
        /// the appSettings key for the record's type. Each keydata value is placed under a key name
        /// that depends on the type, and empty values are left out.
        /// </summary>
        private string MakeWechatTemplatePostJsonStr(SendTemplateMessageInfo tempmsgInfo, out string msg)
        {
            msg = string.Empty;
            string ret = string.Empty;
            if (tempmsgInfo == null)
            {
                msg = "无推送数据";
                return ret;
            }

            WeCahtTempalteSendDataInfo sendInfo = new WeCahtTempalteSendDataInfo();
            //必填字段
            sendInfo.touser = tempmsgInfo.openId;
            if (!string.IsNullOrEmpty(tempmsgInfo.templateId))
            {
                sendInfo.template_id = tempmsgInfo.templateId;
            }
            // The mini-program appid and page path are written both at the top level and inside
            // the miniprogram object.
            sendInfo.appid = tempmsgInfo.miniAppId;
            sendInfo.pagepath = tempmsgInfo.miniPagePath;
            sendInfo.miniprogram = new WeCahtTempalteSendKeymini();
            sendInfo.miniprogram.appid = tempmsgInfo.miniAppId;
            sendInfo.miniprogram.pagepath = tempmsgInfo.miniPagePath;
            sendInfo.url = tempmsgInfo.url;
            // Dictionary.Add throws on a duplicate key; each branch adds distinct keys, and
            // "first" and "remark" are added once each, so a single record never repeats a key.
            sendInfo.data = new Dictionary<string, WeCahtTempalteSendKeyInfo>();
            if (!string.IsNullOrEmpty(tempmsgInfo.firstdata))
            {
                sendInfo.data.Add("first", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.firstdata });
            }
            // templateType is stored as an int and compared against the enum's numeric value.
            if (tempmsgInfo.templateType == (int)SendTemplateMessageType.WeChat_CouponAccount)
            {//会员卡账户变动
                //会员卡账户变动的模板id
                if (string.IsNullOrEmpty(sendInfo.template_id))
                {
                    // Falls back to the account-change template id only when the record supplied
                    // none.
                    sendInfo.template_id = System.Configuration.ConfigurationManager.AppSettings["WachatSendMsgId_CouponAccount"];
                }
                //账户类型keyword1
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata1))
                {
                    // This type uses the named keys accountType, account, amount and result for
                    // keydata1 to keydata4; keydata5 and keydata6 are ignored.
                    sendInfo.data.Add("accountType", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata1 });
                }
                //账户keyword2
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata2))
                {
                    sendInfo.data.Add("account", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata2 });
                }
                //变动金额keyword3
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata3))
                {
                    sendInfo.data.Add("amount", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata3 });
                }
                //变动结果keyword4
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata4))
                {
                    sendInfo.data.Add("result", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata4 });
                }
            }
            else if (tempmsgInfo.templateType == (int)SendTemplateMessageType.WeChat_HykStatusChange)
            {//会员卡状态变更
                //会员卡状态变更模板id
                if (string.IsNullOrEmpty(sendInfo.template_id))
                {
                    sendInfo.template_id = System.Configuration.ConfigurationManager.AppSettings["WachatSendMsgId_HykStatusChange"];
                }
                //状态名keyword1
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata1))
                {
                    // Status-change messages use only keyword1 and keyword2.
                    sendInfo.data.Add("keyword1", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata1 });
                }
                //启用状态keyword2
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata2))
                {
                    sendInfo.data.Add("keyword2", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata2 });
                }
            }
            else if (tempmsgInfo.templateType == (int)SendTemplateMessageType.WeChat_HykClassChange)
            {//会员卡等级变化
                //会员卡等级变化模板id
                if (string.IsNullOrEmpty(sendInfo.template_id))
                {
                    sendInfo.template_id = System.Configuration.ConfigurationManager.AppSettings["WachatSendMsgId_HykClassChange"];
                }

                //等级名(变化前）keyword1
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata1))
                {
                    // Grade-change messages use grade1, grade2 and time for keydata1 to keydata3.
                    sendInfo.data.Add("grade1", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata1 });
                }
                //等级名(变化后）keyword2
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata2))
                {
                    sendInfo.data.Add("grade2", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata2 });
                }
                //时间keyword3
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata3))
                {
                    sendInfo.data.Add("time", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata3 });
                }
            }
            else
            {//其它未知类型，用通用的关键字方式
                //标准关键词[依次填充keyword1、keyword2、keyword3、keyword4、keyword5、keyword6]
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata1))
                {
                    // Any other type fills keyword1 to keyword6 in order. A type with no template
                    // id in the record keeps template_id unset, because no appSettings fallback
                    // applies here.
                    sendInfo.data.Add("keyword1", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata1 });
                }
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata2))
                {
                    sendInfo.data.Add("keyword2", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata2 });
                }
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata3))
                {
                    sendInfo.data.Add("keyword3", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata3 });
                }
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata4))
                {
                    sendInfo.data.Add("keyword4", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata4 });
                }
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata5))
                {
                    sendInfo.data.Add("keyword5", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata5 });
                }
                if (!string.IsNullOrEmpty(tempmsgInfo.keydata6))
                {
                    sendInfo.data.Add("keyword6", new WeCahtTempalteSendKeyInfo() { value = tempmsgInfo.keydata6 });
                }
            }
            if (!string.IsNullOrEmpty(tempmsgInfo.remarkdata))
            {
                // The remark is prefixed with a newline character before it is sent.
                sendInfo.data.Add("remark", new WeCahtTempalteSendKeyInfo() { value = "\n" + tempmsgInfo.remarkdata });
            }
            // Default Newtonsoft settings keep null members, so unset fields such as url or
            // miniprogram.appid appear as null in the JSON.
            ret = Newtonsoft.Json.JsonConvert.SerializeObject(sendInfo);
            return ret;
        }

        private void SendTempLateMessage(out string msg)
        {
            // Fetches pending template messages for the configured publicid. Each record with an
            // openId is built into JSON and sent to WeChat, and the platform's errcode is mapped
            // to status 1, 2 or 3. That status is posted back through UpadteSendTempLateMessage.
            // Each record is handled on its own, so a build or update failure skips only that
            // record.
            msg = string.Empty;
            List<SendTemplateMessageInfo> rMsgInfos = new List<SendTemplateMessageInfo>();
            try
            {
                // publicid defaults to "0" when the setting is absent, and is sent wrapped in
                // SingleValueData.
                string publicid = "0";
                string strMsg = string.Empty;
                if (System.Configuration.ConfigurationManager.AppSettings["publicid"] != null)
                {
                    publicid = System.Configuration.ConfigurationManager.AppSettings["publicid"].ToString();
                }
                string data1 = Newtonsoft.Json.JsonConvert.SerializeObject(new SingleValueData<string>(publicid));

                string url = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.getSendTemplateMessageList";
                string result = string.Empty;
                // The transport error text in strMsg is not checked; whether anything is sent
                // depends only on the parsed reply.
                CommonFunction.SendHttpPostRequest(out strMsg, url, data1, out result);

                _bflog.Info("微信消息推送-接口获取数据", url, data1, result);

                CrmAppInterface InterfaceParas = new CrmAppInterface();
                InterfaceParas = JsonConvert.DeserializeObject<CrmAppInterface>(result);
                // An empty reply or a reply without data returns with msg empty, so nothing is
                // logged by the caller.
                if (InterfaceParas == null || InterfaceParas.data == null)
                {
                    //无数据，不用推送
                    return;
                }
                string dataJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(InterfaceParas.data);
                if (!string.IsNullOrEmpty(dataJsonString))
                {
                    rMsgInfos = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SendTemplateMessageInfo>>(dataJsonString);
                }

                // An empty list sets msg to "暂无数据"; AutoRollBackTrans does not log this msg.
                if (rMsgInfos == null || rMsgInfos.Count == 0)
                {
                    msg = "暂无数据";
                    _bflog.Info("微信消息推送-接口获取数据", "暂无数据");
                    return;
                }
            }
            catch (Exception ex)
            {
                _bflog.Error("微信消息推送-接口获取异常", ex);
                msg = "微信平台处理出错（后台） " + ex.Message.ToString();
                // A fetch failure returns before the send loop, so no record is touched in this
                // cycle.
                return;
            }
            // 3.微信根据查询到的结果，逐个的执行发送处理
            try
            {
                for (int i = 0; i < rMsgInfos.Count; i++)
                {
                    // Records without an openId are logged and skipped, and no status is posted
                    // for them.
                    if (string.IsNullOrEmpty(rMsgInfos[i].openId))
                    {
                        _bflog.Error("微信平台推送-无openId", rMsgInfos[i]); continue;
                    }

                    string sendError = string.Empty;
                    msg = string.Empty;
                    // A build error also skips the record without posting any status.
                    string tempjson = MakeWechatTemplatePostJsonStr(rMsgInfos[i], out msg);
                    if (!string.IsNullOrEmpty(msg) || string.IsNullOrEmpty(tempjson))
                    {
                        _bflog.Error("微信平台推送-组织模板数据错误", rMsgInfos[i], msg); continue;
                    }

                    // Every outgoing payload is written at Error level, whether or not anything
                    // failed.
                    _bflog.Error("微信消息推送-send", tempjson);

                    string atstr = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=ACCESSTOKEN";
                    SendToWeChat.WXRequestString(out sendError, out msg, atstr, true, tempjson);

                    _bflog.Error("微信消息推送-respone", sendError, msg);

                    // The send result is read from msg, not sendError. It is expected to be the
                    // platform's JSON reply with an errcode, and errcode 0 means the message was
                    // accepted.
                    remsg rm = Newtonsoft.Json.JsonConvert.DeserializeObject<remsg>(msg);
                    // The outcome is reported by billId; the status values match the ones
                    // SendMessageCoupon uses.
                    UpdateSendTemplateMessageParam param1 = new UpdateSendTemplateMessageParam() { billId= rMsgInfos[i].billId};
                    if (rm.errcode == 0)
                    {
                        param1.status = 1;
                    }
                    else if (rm.errcode == 43004)
                    {
                        //未关注公众号 40
                        param1.status = 2;
                    }
                    else
                    {
                        //其他
                        param1.status = 3;
                    }
                    // An update failure is logged, and the loop moves on to the next record.
                    if(!UpadteSendTempLateMessage(param1, out msg))
                    {
                        _bflog.Error("微信平台推送更新服务端-错误", param1, msg);
                    }
                    // msg is cleared after each record, so after a normal run it is empty and
                    // holds text only if an exception occurred.
                    msg = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // An exception here stops the remaining records; those already handled keep the
                // status they were given.
                msg = "微信平台处理出错(前台) " + ex.Message.ToString();
                _bflog.Error("微信模板消息推送-异常", ex);
            }
        }

        private bool UpadteSendTempLateMessage(UpdateSendTemplateMessageParam paramInfo, out string msg)
        {
            // Posts the send status for one billId to updateSendTemplateMessage. It returns true
            // only when the POST reported no transport error and the reply's apiStatus is 0;
            // otherwise msg holds the transport error text or the server's info text.
            msg = string.Empty;
            bool ret = false;
             
            string returnMsg2 = string.Empty;
            string url2 = ConfigurationManager.AppSettings["lanInterfaceUrl"] +
                                                      "WeChatInteractiveHandler.ashx?service=WeChat.updateSendTemplateMessage";
            string result2 = string.Empty;
            var sendMsg = JsonConvert.SerializeObject(paramInfo);
            CommonFunction.SendHttpPostRequest(out returnMsg2, url2,
                                                         sendMsg, out result2);
            // A transport error returns false before the reply is parsed.
            if (!string.IsNullOrEmpty(returnMsg2))
            {
                msg = returnMsg2;
                return ret;
            }

            CrmAppInterface InterfaceParas = new CrmAppInterface();
            InterfaceParas = JsonConvert.DeserializeObject<CrmAppInterface>(result2);

            var rdata1 = JsonConvert.SerializeObject(InterfaceParas.data);
            // A nonzero apiStatus means the server rejected the update; its info text is passed
            // back in msg.
            if (InterfaceParas.apiStatus != 0)
            {
                msg = InterfaceParas.info;
            }
            else
            {
                ret = true;
            }
            return ret;
        }
        #endregion
    }
}
