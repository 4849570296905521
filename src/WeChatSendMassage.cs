/*
 * Builds WeChat template messages for card purchases, point changes, a fixed mini-program sample
 * and a balance-change notice. Each is posted to a WeChat template-send endpoint through
 * SendToWeChat.WXRequestString, and every body and reply is written to a daily data log. The
 * purchase and points senders may first post their input to a back-end interface under
 * lanInterfaceUrl and then continue with the data it returns; the CRM sender takes a ready-made
 * body from that interface. Each sender records an exception in respMsg, skips later stages once
 * respMsg is set, and returns true only when respMsg stayed empty. GetOpenid separately exchanges
 * a payment auth code for an openid through a signed XML call.
 */
using System;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using WeChatProc;
using WeChatProc.WeChatPlat;
using System.Configuration;
using WxPayAPI;
using BravaLia.Pub;

namespace WeChatProc
{
    public class WeChatSendMassage
    {
        /// <summary>
        /// Opens a DailyLogFileWriter on the log.messagejson directory for each call, writes one
        /// entry tagged with today's yyyy-MM-dd date, then closes it; a null text is logged as an
        /// empty string.
        /// </summary>
        public static void WriteDataLog(string sb)
        {
            if (string.IsNullOrEmpty(sb))
                sb = "";

            DateTime now = System.DateTime.Now;
            string dir = ConfigurationManager.AppSettings["log.messagejson"];
            DailyLogFileWriter w = new DailyLogFileWriter(dir, "datalog");
            w.Write(now.ToString("yyyy-MM-dd"), sb);
            w.Close();
        }

        /// <summary>
        /// Two stages share respMsg: the back-end stage runs only when isSearch is false, and the
        /// send stage runs only when the first stage set no error. The return value reflects
        /// exceptions only; WeChat's reply in strResult and strError is logged and not inspected.
        /// </summary>
        public static bool SendMessage_WX(out string respMsg, out string serverMsgID, SendWeChatSendMassageData msgData, bool saveMsg)
        {
            WriteDataLog("\r\n " + "消费推送" + msgData + "----------" + System.DateTime.Now + "---------" + "\r\n"); ;

            respMsg = string.Empty;
            serverMsgID = string.Empty;

            try
            {
                // When isSearch is true, the caller's msgData is sent as given. Otherwise the
                // interface's data field becomes the new msgData, so the OpenId, CardCode and
                // amounts used in the message are the ones the interface returned.
                if (!msgData.isSearch)
                {
                    const string service = "WeChat.submitSendMessage";
                    string postError = string.Empty;
                    string url = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=" + service;
                    string respJson = string.Empty;
                    string postStr = JsonConvert.SerializeObject(msgData);
                    CommonFunction.SendHttpPostRequest(out postError, url, postStr, out respJson);

                    CrmAppInterface retData = new CrmAppInterface();
                    // An empty reply deserializes to null and a non-JSON reply throws; either way
                    // the catch below turns it into a back-end error, and the send is skipped.
                    retData = JsonConvert.DeserializeObject<CrmAppInterface>(respJson);
                    msgData = JsonConvert.DeserializeObject<SendWeChatSendMassageData>(JsonConvert.SerializeObject(retData.data));
                }
            }
            catch (Exception ex)
            {
                respMsg = "微信平台处理出错（后台） " + ex.Message.ToString();
            }
            
            if (respMsg.Length == 0)
            {
                try
                {
                    
                    SendSellMessage MsgObj = new SendSellMessage();

                    MsgObj.touser = msgData.OpenId;
                    MsgObj.template_id = ConfigurationManager.AppSettings["WachatSendMassageID"];
                    
                    
                    string postError = string.Empty;
                    string url = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.getSendMessageUrl";
                    string respJson = string.Empty;
                    // The request body is the configured publicid itself; resultData reports
                    // whether the post succeeded, and when it is false MsgObj.url keeps the
                    // SendSellMessage default.
                    bool resultData = CommonFunction.SendHttpPostRequest(out postError, url, ConfigurationManager.AppSettings["publicid"], out respJson);// 消息推送

                    WriteDataLog("\r\n " + System.DateTime.Now.ToString() + " 消费推送---WeChat.getSendMessageUrl---ResponseData: " + "\r\n" + " " + respJson + "\r\n");
                    CrmBaseClass.CrmAppInterface retData = new CrmBaseClass.CrmAppInterface();
                    if (resultData)
                    {
                        retData = JsonConvert.DeserializeObject<CrmBaseClass.CrmAppInterface>(respJson);
                        CrmBaseClass.WeChatSendMessageList OrderInfo = new CrmBaseClass.WeChatSendMessageList();
                        OrderInfo = JsonConvert.DeserializeObject<CrmBaseClass.WeChatSendMessageList>(JsonConvert.SerializeObject(retData.data));
                        if (OrderInfo != null)
                        {
                            // An empty url from the interface falls back to the receipt page built
                            // from WachatSendMassageURL and ServerBillId, e.g. ServerBillId 1024
                            // gives .../WeChatVip/MemberCloudTicket.html?billId=1024. A null url
                            // is not equal to "" and is copied as null.
                            if (OrderInfo.url == "")
                            {
                                MsgObj.url = ConfigurationManager.AppSettings["WachatSendMassageURL"] + "/WeChatVip/MemberCloudTicket.html?billId=" + msgData.ServerBillId;
                            }
                            else
                            {
                                MsgObj.url = OrderInfo.url;
                            }
                        }
                    }

                    if (MsgObj.data == null)
                    {
                        MsgObj.data = new SendSellMessageItemNew();
                    }

                    SendSellMessageItemNew MessageItem = new SendSellMessageItemNew();

                    double saltCent = 0;
                    double centSale = 0;
                    double validCent = 0;
                    string typeSale = string.Empty;

                    // TryParse leaves 0 for null or unparsable text, so a bad Sale reads as a zero
                    // amount and selects the neutral label below instead of failing.
                    double.TryParse(msgData.Sale, out saltCent);
                    double.TryParse(msgData.Cent, out centSale);
                    double.TryParse(msgData.ValidCent, out validCent);


                    // The sign of the sale picks the label: positive is a purchase, negative a
                    // return, and zero (including unparsable input) the generic transaction
                    // wording. For example, Sale "-35.5" gives the return label and a money field
                    // of -35.50元.
                    if (saltCent > 0)
                    {
                        typeSale = "消费";
                    }
                    else if (saltCent < 0)
                    {
                        typeSale = "退货";
                    }
                    else
                    {
                        typeSale = "交易";
                    }

                    if (MessageItem.first == null)
                    {
                        MessageItem.first = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail FirstData = new SendSellMessageDetail();
                    // Keeps the last four characters of CardCode, e.g. 6200123456 gives 3456; a
                    // null code or one shorter than four characters throws, and the catch reports
                    // it as a send-stage error.
                    string Code = msgData.CardCode.Substring((msgData.CardCode.Length - 4), 4);
                    FirstData.value = "您尾号" + Code + "的" + msgData.vipType + typeSale + "成功";
                    MessageItem.first = FirstData;

                    if (MessageItem.time == null)
                    {
                        MessageItem.time = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail TimeData = new SendSellMessageDetail();
                    TimeData.value = msgData.TimeShopping;
                    MessageItem.time = TimeData;

                    if (MessageItem.org == null)
                    {
                        MessageItem.org = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail CodeData = new SendSellMessageDetail();
                    CodeData.value = msgData.StoreName;
                    MessageItem.org = CodeData;

                    if (MessageItem.money == null)
                    {
                        MessageItem.money = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail MoneyData = new SendSellMessageDetail();
                    MoneyData.value = saltCent.ToString("F2") + "元";
                    MessageItem.money = MoneyData;

                    if (MessageItem.type == null)
                    {
                        MessageItem.type = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail typeData = new SendSellMessageDetail();
                    typeData.value = typeSale;
                    MessageItem.type = typeData;

                    if (MessageItem.point == null)
                    {
                        MessageItem.point = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail pointData = new SendSellMessageDetail();
                    // Puts the points earned and the remaining balance in one field, split by a
                    // line break; for example, Cent 12 and ValidCent 300 give 12.00分, a newline,
                    // then 积分余额：300.00分.
                    pointData.value = centSale.ToString("F2") + "分\n积分余额：" + validCent.ToString("F2") + "分";
                    MessageItem.point = pointData;

                    if (MessageItem.remark == null)
                    {
                        MessageItem.remark = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail remarkData = new SendSellMessageDetail();
                    remarkData.value = "\n欢迎您再次光临！\n点击详情查看小票清单\n";
                    MessageItem.remark = remarkData;

                    MsgObj.data = MessageItem;

                    string strError = "";



                    string post = JsonConvert.SerializeObject(MsgObj);
                    // Drops every property serialized as null that follows a comma, e.g.
                    // {"touser":"a","url":null} becomes {"touser":"a"}, which keeps unset optional
                    // members out of the body.
                    post = Regex.Replace(post, ",\"[^\"]+\":null", "");
                    // Unescapes inner quotes and removes the quotes around braces, so a string
                    // member that holds JSON text is sent as a nested object rather than as a
                    // quoted string.
                    post = post.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                    WriteDataLog("\r\n " + "send" + post + "----------" + System.DateTime.Now + "---------" + "\r\n");
                    const string strURL = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=ACCESSTOKEN";
                    string strResult = "";

                    // strError and strResult only reach the log on the next line; a rejection from
                    // WeChat leaves respMsg empty, so the method still returns true.
                    SendToWeChat.WXRequestString(out strError, out strResult, strURL, true, post);
                    WriteDataLog("\r\n " + "end" + strResult + "----------" + System.DateTime.Now + "---------" + "\r\n");
                }
                catch (Exception ex)
                {
                    // Unlike the other handlers, this one records ex.ToString(), so the message
                    // includes the exception type and stack trace.
                    respMsg = "微信平台处理出错(前台) " + ex.ToString();
                }

            }

            return respMsg.Length == 0;
        }
        /// <summary>
        /// Read once, when the class is first used; Convert.ToBoolean gives false for a missing
        /// setting and throws on text other than true/false, which surfaces as a type
        /// initialization failure.
        /// </summary>
        private static bool V_CrmDbCharSetIsNotChinese = Convert.ToBoolean(ConfigurationManager.AppSettings["CrmDbCharSetIsNotChinese"]); 

        /// <summary>
        /// Follows the same back-end-then-send pattern as SendMessage_WX, but calls the
        /// submitCentUsedSendMessage service, uses the WeChatCentUsedSendMassageID template, and
        /// sets no link URL and no log entry before the back-end call.
        /// </summary>
        public static bool SendMessage_CentUsed(out string respMsg, out string serverMsgID, SendWeChatSendMassageData_CentUsed msgData, bool saveMsg)
        {

            respMsg = string.Empty;
            serverMsgID = string.Empty;

            try
            {
                if (!msgData.isSearch)
                {
                    const string service = "WeChat.submitCentUsedSendMessage";
                    string postError = string.Empty;
                    string url = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=" + service;
                    string respJson = string.Empty;
                    string postStr = JsonConvert.SerializeObject(msgData);
                    CommonFunction.SendHttpPostRequest(out postError, url, postStr, out respJson);

                    CrmAppInterface retData = new CrmAppInterface();
                    retData = JsonConvert.DeserializeObject<CrmAppInterface>(respJson);
                    msgData = JsonConvert.DeserializeObject<SendWeChatSendMassageData_CentUsed>(JsonConvert.SerializeObject(retData.data));
                }
            }
            catch (Exception ex)
            {
                respMsg = "微信平台处理出错（后台） " + ex.Message.ToString();
            }

            if (respMsg.Length == 0)
            {
                try
                {

                    SendSellMessage_CentUsed MsgObj = new SendSellMessage_CentUsed();

                    MsgObj.touser = msgData.OpenId;
                    MsgObj.template_id = ConfigurationManager.AppSettings["WeChatCentUsedSendMassageID"];
                    string strError = string.Empty;
                    string strURL = string.Empty;

                    if (MsgObj.data == null)
                    {
                        MsgObj.data = new SendSellMessageItem_CentUsed();
                    }


                    SendSellMessageItem_CentUsed MessageItem = new SendSellMessageItem_CentUsed();
       
                    if (MessageItem.first == null)
                    {
                        MessageItem.first = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail FirstData = new SendSellMessageDetail();
                    string Name = msgData.vipName;
                    string Code = msgData.CardCode.Substring((msgData.CardCode.Length - 4), 4);
                    FirstData.value = "尊敬的" + Name + "顾客,您好：\n您的尾号" + Code + "的卡最新交易信息";
                    MessageItem.first = FirstData;

                    if (MessageItem.time == null)
                    {
                        MessageItem.time = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail TimeData = new SendSellMessageDetail();
                    TimeData.value = msgData.TimeShopping;
                    MessageItem.time = TimeData;

                    if (MessageItem.type == null)
                    {
                        MessageItem.type = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail typeData = new SendSellMessageDetail();

                    if (Convert.ToDouble(msgData.Cent) >= 0)
                    {
                        typeData.value = "增加";
                    }
                    else if (Convert.ToDouble(msgData.Cent) < 0)
                    {
                        typeData.value = "使用";
                    }

                    MessageItem.type = typeData;

                    if (MessageItem.Point == null)
                    {
                        MessageItem.Point = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail PointData = new SendSellMessageDetail();
                    // Cent is copied as received with no F2 formatting, so "-50" shows as -50分 and
                    // "12.5" as 12.5分.
                    PointData.value = msgData.Cent + "分";

                    MessageItem.Point = PointData;

                    if (MessageItem.From == null)
                    {
                        MessageItem.From = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail FromData = new SendSellMessageDetail();
                    FromData.value = msgData.StoreName;
                    MessageItem.From = FromData;

                    if (MessageItem.remark == null)
                    {
                        MessageItem.remark = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail remarkData = new SendSellMessageDetail();
                    string Code2 = msgData.CardCode.Substring((msgData.CardCode.Length - 4), 4);
                    // The remark repeats the time and the card suffix with the available balance;
                    // for example, ValidCent 300 on suffix 3456 reads ...尾号3456的卡可用积分为300积分.
                    remarkData.value = "截止" + msgData.TimeShopping + "，您的尾号" + Code2 + "的卡可用积分为" + msgData.ValidCent + "积分";
                    MessageItem.remark = remarkData;

                    MsgObj.data = MessageItem;

                    string strResult = "";

                    string post = JsonConvert.SerializeObject(MsgObj);
                    post = Regex.Replace(post, ",\"[^\"]+\":null", "");
                    post = post.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                    WriteDataLog("\r\n " + "send" + post + "----------" + System.DateTime.Now + "---------" + "\r\n");
                    strURL = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=ACCESSTOKEN";
                    strResult = "";

                    SendToWeChat.WXRequestString(out strError, out strResult, strURL, true, post);
                    WriteDataLog("\r\n " + "end" + strResult + "----------" + System.DateTime.Now + "---------" + "\r\n");
                }
                catch (Exception ex)
                {
                    respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
                }
            }

            return respMsg.Length == 0;
        }

        /// <summary>
        /// Sets appid, mch_id, auth_code and a nonce, then computes the sign with msgData.key only
        /// after all four are in data, posts the XML and parses the XML reply. Nothing here catches
        /// exceptions, so a failure in the post or in parsing reaches the caller.
        /// </summary>
        public static bool GetOpenid(out string respMsg, out string Openid, GetOpenidData msgData)
        {
            string url = "https://api.mch.weixin.qq.com/tools/authcodetoopenid";
            respMsg = string.Empty;
            Openid = string.Empty;

            WxPayData data = new WxPayData();
            data.SetValue("appid", msgData.appid);
            data.SetValue("mch_id", msgData.mch_id);
            data.SetValue("auth_code", msgData.auth_code);
            data.SetValue("nonce_str", WxPayApi.GenerateNonceStr());
            data.SetValue("sign", data.MakeSign2(msgData.key));
            string xml = data.ToXml();

            Log.Debug("WxPayApi", "authcodetoopenid request : " + xml);
            string response = HttpService.Post(xml, url, false, 6);//调用HTTP通信接口提交数据

            //将xml格式的数据转化为对象以返回
            WxPayData openData = new WxPayData();
            openData.FromXml(response);

            // return_code is checked first, and its failure yields return_msg; only when it is
            // SUCCESS does result_code choose between err_code_des and filling Openid.
            if (openData.GetValue("return_code").ToString() != "SUCCESS")
            {
                respMsg = openData.GetValue("return_msg").ToString();
            }
            else if (openData.GetValue("result_code").ToString() != "SUCCESS")
            {
                respMsg = openData.GetValue("err_code_des").ToString();
            }
            else {
                Openid = openData.GetValue("openid").ToString();
            }
            return respMsg.Length == 0;
        }

        /// <summary>
        /// Unlike the other senders, this one gets the whole body from the getCRMSendMessage
        /// interface as poststr and sends it without the null-stripping and unescaping steps.
        /// </summary>
        public static bool SendMessageFromCRM(out string respMsg, SendSellMessageFromCRM msgData)
        {
            WriteDataLog("\r\n" + msgData + "----------" + System.DateTime.Now + "---------" + "\r\n"); ;
            respMsg = string.Empty;
            SendSellMessageCRMItem retData = new SendSellMessageCRMItem();
            try
            {
                string postError = string.Empty;
                string url = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.getCRMSendMessage";
                string respJson = string.Empty;
                string postStr = JsonConvert.SerializeObject(msgData);
                CommonFunction.SendHttpPostRequest(out postError, url, postStr, out respJson);

                CrmAppInterface recData = new CrmAppInterface();
                // Maps the interface's data onto SendSellMessageCRMItem through a second
                // serialize/deserialize; an empty reply deserializes to null, the .data access
                // then throws, and the catch reports a back-end error.
                retData = JsonConvert.DeserializeObject<SendSellMessageCRMItem>(JsonConvert.SerializeObject(JsonConvert.DeserializeObject<CrmAppInterface>(respJson).data));
            }
            catch (Exception ex)
            {
                respMsg = "微信平台处理出错（后台） " + ex.Message.ToString();
            }
            if (respMsg.Length == 0)
            {
                try
                {
                    WriteDataLog("\r\n " + "poststr=" + retData.poststr + "----------" + System.DateTime.Now + "---------" + "\r\n");

                    string strError = "";
                    WriteDataLog("\r\n " + "send" + retData.poststr + "----------" + System.DateTime.Now + "---------" + "\r\n");
                    const string strURL = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=ACCESSTOKEN";
                    string strResult = "";

                    SendToWeChat.WXRequestString(out strError, out strResult, strURL, true, retData.poststr);
                    WriteDataLog("\r\n " + "end" + strResult + "----------" + System.DateTime.Now + "---------" + "\r\n");

                }
                catch (Exception ex)
                {
                    respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
                }
            }
            return respMsg.Length == 0;
        }
        /// <summary>
        /// respMsg is set empty just before the check, so the send block always runs; it posts
        /// fixed keyword1 to keyword5 values with a form_id to the wxopen template endpoint instead
        /// of the cgi-bin one.
        /// </summary>
        public static bool SendMessageFromCRMtest(out string respMsg)
        {            
            respMsg = string.Empty;
            SendSellMessageCRMItem retData = new SendSellMessageCRMItem();
            if (respMsg.Length == 0)
            {
                try
                {
                    // retData is a fresh SendSellMessageCRMItem here, so the logged poststr is its
                    // empty default.
                    WriteDataLog("\r\n " + "poststr=" + retData.poststr + "----------" + System.DateTime.Now + "---------" + "\r\n");

                    SendSellMessageFromAPP MsgObj = new SendSellMessageFromAPP();
                    MsgObj.touser = "YOUR_TEST_OPENID";
                    MsgObj.template_id = "YOUR_TEMPLATE_ID";
                    MsgObj.form_id = "1538107562084";

                    if (MsgObj.data == null)
                    {
                        MsgObj.data = new SendSellMessageItemapp();
                    }


                    SendSellMessageItemapp MessageItem = new SendSellMessageItemapp();

                    if (MessageItem.keyword1 == null)
                    {
                        MessageItem.keyword1 = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail FirstData = new SendSellMessageDetail();
                    FirstData.value = "VIP尊享会员卡";
                    MessageItem.keyword1 = FirstData;

                    if (MessageItem.keyword2 == null)
                    {
                        MessageItem.keyword2 = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail MoneyData = new SendSellMessageDetail();
                    MoneyData.value = "2000元";
                    MessageItem.keyword2 = MoneyData;

                    if (MessageItem.keyword3 == null)
                    {
                        MessageItem.keyword3 = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail PowerData = new SendSellMessageDetail();
                    PowerData.value = "基础版";
                    MessageItem.keyword3 = PowerData;

                    if (MessageItem.keyword4 == null)
                    {
                        MessageItem.keyword4 = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail PointData = new SendSellMessageDetail();
                    PointData.value = "2000分";
                    MessageItem.keyword4 = PointData;

                    if (MessageItem.keyword5 == null)
                    {
                        MessageItem.keyword5 = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail DateData = new SendSellMessageDetail();
                    DateData.value = "2018年9月28日";
                    MessageItem.keyword5 = DateData;

                    MsgObj.data = MessageItem;


                    string strError = "";
                    string post = JsonConvert.SerializeObject(MsgObj);
                    post = Regex.Replace(post, ",\"[^\"]+\":null", "");
                    post = post.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                    WriteDataLog("\r\n " + "send" + post + "----------" + System.DateTime.Now + "---------" + "\r\n");
                    const string strURL = "https://api.weixin.qq.com/cgi-bin/message/wxopen/template/send?access_token=ACCESSTOKEN";
                    string strResult = "";

                    SendToWeChat.WXRequestString(out strError, out strResult, strURL, true, post);
                    WriteDataLog("\r\n " + "end" + strResult + "----------" + System.DateTime.Now + "---------" + "\r\n");

                }
                catch (Exception ex)
                {
                    respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
                }
            }
            return respMsg.Length == 0;
        }

        /// <summary>
        /// A balance-change notice with no back-end stage: the template comes from
        /// WachatSendParkMassageID, keyword1 and keyword2 take msgData.je and msgData.ye as
        /// received, and the remark carries the current server time.
        /// </summary>
        public static bool SendMessage_TCJF(out string respMsg, ParkWeChatSendMassageData msgData)
        {

            respMsg = string.Empty;

            if (respMsg.Length == 0)
            {
                try
                {

                    SendSellMessagePark MsgObj = new SendSellMessagePark();

                    MsgObj.touser = msgData.openId;
                    MsgObj.template_id = ConfigurationManager.AppSettings["WachatSendParkMassageID"];

                    if (MsgObj.data == null)
                    {
                        MsgObj.data = new SendSellMessageItem();
                    }

                    SendSellMessageItem MessageItem = new SendSellMessageItem();
                    if (MessageItem.first == null)
                    {
                        MessageItem.first = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail FirstData = new SendSellMessageDetail();
                    // The suffix comes from the last four characters of carNo; a null carNo or one
                    // shorter than four characters throws, and the error is reported through the
                    // catch.
                    string Code = msgData.carNo.Substring((msgData.carNo.Length - 4), 4);
                    FirstData.value = "亲爱的用户,您尾号" + Code + "的" + msgData.vipTypeName + "会员卡积分返券余额发生变化";
                    MessageItem.first = FirstData;

                    if (MessageItem.keyword1 == null)
                    {
                        MessageItem.keyword1 = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail ConsumeData = new SendSellMessageDetail();
                    ConsumeData.value = msgData.je;
                    MessageItem.keyword1 = ConsumeData;


                    if (MessageItem.keyword2 == null)
                    {
                        MessageItem.keyword2 = new SendSellMessageDetail();
                    }

                    SendSellMessageDetail pointData = new SendSellMessageDetail();
                    pointData.value = msgData.ye;
                    MessageItem.keyword2 = pointData;

                    if (MessageItem.remark == null)
                    {
                        MessageItem.remark = new SendSellMessageDetail();
                    }
                    SendSellMessageDetail remarkData = new SendSellMessageDetail();
                    // Concatenating DateTime.Now formats it with the current culture's default
                    // date and time pattern.
                    remarkData.value = "时间" + DateTime.Now;
                    MessageItem.remark = remarkData;

                    MsgObj.data = MessageItem;

                    string strError = "";
                    string post = JsonConvert.SerializeObject(MsgObj);
                    post = Regex.Replace(post, ",\"[^\"]+\":null", "");
                    post = post.Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
                    WriteDataLog("\r\n " + "send" + post + "----------" + System.DateTime.Now + "---------" + "\r\n");
                    const string strURL = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=ACCESSTOKEN";
                    string strResult = "";

                    SendToWeChat.WXRequestString(out strError, out strResult, strURL, true, post);
                    WriteDataLog("\r\n " + "end" + strResult + "----------" + System.DateTime.Now + "---------" + "\r\n");


                }
                catch (Exception ex)
                {
                    respMsg = "微信平台处理出错(前台) " + ex.Message.ToString();
                }
            }


            return respMsg.Length == 0;

        }



    }
}
