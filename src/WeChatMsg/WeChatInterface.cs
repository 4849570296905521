/*
 * Handles messages pushed by the WeChat server to an official account and returns the XML passive
 * reply. ReplyMsg pulls ToUserName, FromUserName, MsgType and other tags out of the raw XML with
 * GetString and GetStringTime. It then answers from JSON cache files under /WeChatData/: keyword
 * answers for text, a follow answer for subscribe, and menu XML for CLICK. Keyword hits, follows,
 * unfollows and menu clicks are also posted as JSON to a LAN interface. Cached answers are
 * templates whose <zy>…</zy> placeholders are replaced with the user's openid, the account id and
 * the current timestamp. Failures end up in the out sMsg parameter rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.IO;
using System.Configuration;
using System.Xml.Serialization;
using BravaLia.Pub;
using System.Text;
using WeChatProc.WeChatPlat;


namespace WeChatProc.WeChatMsg
{
    public class WeChatInterface
    {
        

        //---------------------------------------------------------------应答关键字----------------------------------------------
        public static string ReplyMsg(out string sMsg, string sPostData)
        {

            // Everything runs inside one try. A parse failure, such as GetString on a message
            // lacking an expected tag, ends in the final catch, which copies the exception message
            // into sMsg and returns an empty reply.
            try
            {
                // Written on every incoming message before any parsing, so the error log gains an
                // entry per request even when nothing fails.
                WriteErrorLog("接口错误1");
                LogFileReader oAmLogFileReader = new LogFileReader();
                // Requires an active HTTP request, since the path is mapped through
                // HttpContext.Current. The whitelist and both cache files are read from this
                // folder.
                string sLogPath = System.Web.HttpContext.Current.Server.MapPath("/WeChatData/");    //日志路径设置
                string sInfo = "";
                sMsg = "";
                //发布微信的ID
                string currentWxNumber = WeChatInterface.GetString(sPostData, "ToUserName");
                //用户OPEN ID
                string currentOpenId = WeChatInterface.GetString(sPostData, "FromUserName");
                string dt = WeChatInterface.GetStringTime(sPostData, "CreateTime");
                String msgtype = WeChatInterface.GetString(sPostData, "MsgType");
                // The reply's CreateTime comes from the server clock, not from the incoming
                // message.
                int nowTimestamp = CommonFunction.ConvertDateTimeInt(DateTime.Now);

                string sXml = string.Empty;
                //测试
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["Test"]) == true)
                {
                    string data = readFilestr(sLogPath + "ListOfWhiteListPersonnel.TXT");

                    bool isWhiteList = false;
                    //人员DOM对象
                    WeChatWhileList users = new WeChatWhileList();
                    // Only a non-empty file is scanned, and the scan stops at the first entry
                    // whose openid matches the sender.
                    if (data.Length > 0)
                    {
                        users = Newtonsoft.Json.JsonConvert.DeserializeObject<WeChatWhileList>(data);
                        for (int j = 0; j <= users.White.Count - 1; j++)
                        {
                            if (users.White[j].openid == currentOpenId)
                            {
                                isWhiteList = true;
                                break;
                            }
                        }
                    }


                    if (isWhiteList == false)
                    {

                        if (msgtype == "text")
                        {
                            string testpassword = WeChatInterface.GetString(sPostData, "Content");
                            // The whole message content must equal the configured password
                            // exactly. On a match the sender is appended and the full list is
                            // written back, replacing the file.
                            if (testpassword == ConfigurationManager.AppSettings["TestPassWord"])
                            {

                                List<WeChatWhileItem> ListWhite = new List<WeChatWhileItem>();
                                WeChatWhileItem item = new WeChatWhileItem();
                                // A null White list is replaced by a new list, so the first
                                // registration starts one.
                                if (users.White != null)
                                {
                                    ListWhite = users.White;

                                }
                                item.openid = currentOpenId;
                                ListWhite.Add(item);
                                users.White = ListWhite;


                                WriteWXDataToServer("/WeChatData/", "ListOfWhiteListPersonnel.TXT", Newtonsoft.Json.JsonConvert.SerializeObject(users));
                                sXml = "";
                                sXml += " <xml>";
                                sXml += " <ToUserName><![CDATA[" + currentOpenId + "]]></ToUserName>";
                                sXml += " <FromUserName><![CDATA[" + currentWxNumber + "]]></FromUserName>";
                                sXml += " <CreateTime>" + nowTimestamp + "</CreateTime>";
                                sXml += " <MsgType><![CDATA[text]]></MsgType>";
                                sXml += " <Content><![CDATA[白名单注册成功！]]></Content>";
                                sXml += " </xml>";
                                return sXml;
                            }
                        }
                        // Also reached for non-text messages, so any event from a non-whitelisted
                        // user is answered with the test note.
                        sXml = "";
                        sXml += " <xml>";
                        sXml += " <ToUserName><![CDATA[" + currentOpenId + "]]></ToUserName>";
                        sXml += " <FromUserName><![CDATA[" + currentWxNumber + "]]></FromUserName>";
                        sXml += " <CreateTime>" + nowTimestamp + "</CreateTime>";
                        sXml += " <MsgType><![CDATA[text]]></MsgType>";
                        sXml += " <Content><![CDATA[" + ConfigurationManager.AppSettings["TestNote"] + "]]></Content>";
                        sXml += " </xml>";
                        return sXml;
                    }
                }

                //-----------------------------------微信接口逻辑-------------------------------
                if (msgtype == "text")
                {
                    String msg = WeChatInterface.GetString(sPostData, "Content");
                    string sXM1 = "";
                    CrmBaseClass.WeChatAnwser weChatAnwser = new CrmBaseClass.WeChatAnwser();
                    string data = readFilestr(sLogPath + "ListOfAnswerListCache.TXT");
                    if (data.Trim().Length > 0)
                    {
                        weChatAnwser = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmBaseClass.WeChatAnwser>(data);
                        if (weChatAnwser != null)
                        {
                            for (int j = 0; j <= weChatAnwser.keyWord.Count - 1; j++)
                            {
                                // Matching is by substring, and every keyword is checked. Each
                                // match is posted to the LAN interface, and the last match's
                                // answer wins. For example, with keywords "card" then "gift card",
                                // the message "buy gift card" matches both and receives the second
                                // answer.
                                if (msg.IndexOf(weChatAnwser.keyWord[j].sAsk) >= 0)
                                {
                                    sXM1 = weChatAnwser.keyWord[j].sAnswer;
                                    //送提交命中关键字消息函数 'tAskid,tPublicid,tOpenid
                                    var paramAskKeyWord = Newtonsoft.Json.JsonConvert.SerializeObject(
                                        new
                                        {
                                            sWords=weChatAnwser.keyWord[j].sAsk,
                                            iAskid = weChatAnwser.keyWord[j].iAskid,
                                            sAskwords = msg,
                                            openid = currentOpenId,
                                            publicid = ConfigurationManager.AppSettings["publicid"].ToString()
                                        }
                                    );
                                    try
                                    {
                                        //先打补丁使用库接口
                                        string msgInfo = string.Empty;
                                        string Address = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.submitKeyWord";
                                        string responseResult = string.Empty;
                                        bool retbool = CommonFunction.SendHttpPostRequest(out msgInfo, Address, paramAskKeyWord, out responseResult);
                                        CrmAppInterface respResult = new CrmAppInterface();
                                        respResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmAppInterface>(responseResult);
                                        // A failed post, or an apiStatus above zero, is only
                                        // recorded in sMsg, and the reply still goes out. An empty
                                        // or unparsable response leaves respResult null, so
                                        // reading apiStatus throws and the catch records the
                                        // exception message instead.
                                        if (retbool == false || respResult.apiStatus > 0) //没有成功
                                        {
                                            sMsg = "接口错误：" + msgInfo + "-----返回数据错误：" + responseResult;
                                        }
                                        
                                    }
                                    catch (Exception se)
                                    {
                                        sMsg = se.Message;
                                    }
                                }
                                // Checked for every entry, matched or not. Entries of iType 3
                                // supply the fallback answer, and if several exist the last one is
                                // used.
                                if (weChatAnwser.keyWord[j].iType == 3)
                                {
                                    sInfo = weChatAnwser.keyWord[j].sAnswer;
                                }
                            }
                            if (sXM1.Length == 0)
                            {
                                sXM1 = sInfo;
                            }
                        }


                    }

                    // With an empty cache, or no match and no fallback, the result is an empty
                    // string, which WeChat treats as no reply.
                    return sXM1.Replace("<zy>fromusername</zy>", currentOpenId).Replace("<zy>tousername</zy>", currentWxNumber).Replace("<zy>tp_time</zy>", nowTimestamp.ToString());
                }
                //事件处理
                if (msgtype == "event")
                {
                    WriteErrorLog("接口错误");
                    string msg = WeChatInterface.GetString(sPostData, "Event");

                    if (msg == "subscribe")
                    {
                        // The cache is read before the follow is posted. The reply is the last
                        // iType 2 entry, so the follower receives that greeting even if the post
                        // fails.
                        string data = readFilestr(sLogPath + "ListOfAnswerListCache.TXT");

                        //送提交粉丝关注函数
                        var paramFollow = Newtonsoft.Json.JsonConvert.SerializeObject(
                            new
                            {
                                openid = currentOpenId,
                                publicid = Convert.ToInt32(ConfigurationManager.AppSettings["publicid"])
                            }
                        );
                        try
                        {
                            //先打补丁使用库接口
                            string msgInfo = string.Empty;
                            string Address = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.submitFollow";
                            string responseResult = string.Empty;
                            bool retbool = CommonFunction.SendHttpPostRequest(out msgInfo, Address, paramFollow, out responseResult);
                            CrmAppInterface respResult = new CrmAppInterface();
                            respResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmAppInterface>(responseResult);
                            if (retbool == false || respResult.apiStatus > 0) //没有成功
                            {
                                sMsg = "接口错误：" + msgInfo + "-----返回数据错误：" + responseResult;
                            }

                            
                        }
                        catch (Exception se)
                        {
                            sMsg = se.Message;
                        }

                        //--------提取数据库关注命中消息内容
                        string tempxml = string.Empty;                        
                        // ?? replaces the null that deserializing an empty file yields with a new
                        // object before the loop. tempxml stays empty when no entry has iType 2.
                        CrmBaseClass.WeChatAnwser WeChatAnwser = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmBaseClass.WeChatAnwser>(data) ?? new CrmBaseClass.WeChatAnwser();
                        for (int i = 0; i < WeChatAnwser.keyWord.Count; i++)
                        {
                            if (WeChatAnwser.keyWord[i].iType == 2)
                            {
                                tempxml = WeChatAnwser.keyWord[i].sAnswer;
                            }
                        }

                        return tempxml.Replace("<zy>fromusername</zy>", currentOpenId).Replace("<zy>tousername</zy>", currentWxNumber).Replace("<zy>tp_time</zy>", nowTimestamp.ToString());
                    }
                    else if (msg == "unsubscribe")
                    {
                        //--------------------送提交取消关注命中函数
                        var paramUnFollow = Newtonsoft.Json.JsonConvert.SerializeObject(
                            new
                            {
                                openid = currentOpenId,
                                publicid = Convert.ToInt32(ConfigurationManager.AppSettings["publicid"])
                            }
                        );
                        // An unsubscribe is only reported, with no reply built. Control falls past
                        // the CLICK and VIEW checks to the empty return.
                        try
                        {
                            //先打补丁使用库接口
                            string msgInfo = string.Empty;
                            string Address = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.submitCancelFollow";
                            string responseResult = string.Empty;
                            bool retbool = CommonFunction.SendHttpPostRequest(out msgInfo, Address, paramUnFollow, out responseResult);
                            CrmAppInterface respResult = new CrmAppInterface();
                            respResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmAppInterface>(responseResult);
                            if (retbool == false || respResult.apiStatus > 0) //没有成功
                            {
                                sMsg = "接口错误：" + msgInfo + "-----返回数据错误：" + responseResult;
                            }

                            
                        }
                        catch (Exception se)
                        {
                            sMsg = se.Message;
                        }
                    }
                    
                    // The EventKey is compared with each cached entry's sAskId as a string. The
                    // first match supplies the reply XML and the name and code logged for the
                    // click.
                    if (msg == "CLICK")
                    {
                        WriteErrorLog("接口错误2");
                        string eventKey = WeChatInterface.GetString(sPostData, "EventKey");
                        CrmBaseClass.PostDataMenuLog postDataMenuLog = new CrmBaseClass.PostDataMenuLog();

                        CrmBaseClass.WeChatMenuListCache weChatMenuListCache = new CrmBaseClass.WeChatMenuListCache();
                        weChatMenuListCache = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmBaseClass.WeChatMenuListCache>(readFilestr(sLogPath + "ListOfMenuListCache.TXT"));
                        if (weChatMenuListCache != null)
                        {
                            for (int i = 0; i < weChatMenuListCache.EventKey.Count; i++)
                            {
                                if (weChatMenuListCache.EventKey[i].sAskId.ToString() == eventKey)
                                {
                                    postDataMenuLog.sName = weChatMenuListCache.EventKey[i].sName;
                                    postDataMenuLog.sInerCode = weChatMenuListCache.EventKey[i].sInerCode;
                                    sXml = weChatMenuListCache.EventKey[i].sXmlString;
                                    break;
                                }
                            }
                            // The click is logged only when a matching entry set sInerCode. A key
                            // with no match still reaches the return below, with sXml still empty.
                            if (postDataMenuLog.sInerCode != "")
                            {
                                WriteErrorLog("接口错误3");
                                postDataMenuLog.iPublicId = Convert.ToInt32(ConfigurationManager.AppSettings["publicid"]);
                                postDataMenuLog.sOpenId = currentOpenId;

                                string MenuData = Newtonsoft.Json.JsonConvert.SerializeObject(postDataMenuLog);

                                try
                                {
                                    //先打补丁使用库接口
                                    string msgInfo = string.Empty;
                                    string Address = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.submitMenuClickRecord";
                                    string responseResult = string.Empty;
                                    bool retbool = CommonFunction.SendHttpPostRequest(out msgInfo, Address, MenuData, out responseResult);
                                    CrmAppInterface respResult = new CrmAppInterface();
                                    respResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmAppInterface>(responseResult);
                                    if (retbool == false || respResult.apiStatus > 0) //没有成功
                                    {
                                        sMsg = "接口错误：" + msgInfo + "-----返回数据错误：" + responseResult;
                                        WriteErrorLog("\r\n:--->网页点击记录错误<-content:" + sMsg + "--time:--" + DateTime.Now + "----------------------------------------------------------------------------\r\n");
                                    }
                                }
                                catch (Exception se)
                                {
                                    sMsg = se.Message;
                                }
                            }


                            // Besides the three common placeholders, menu XML may contain
                            // <zy>pid</zy>, which becomes "?pid=" followed by the sender's openid.
                            return sXml.Replace("<zy>fromusername</zy>", currentOpenId).Replace("<zy>tousername</zy>", currentWxNumber).Replace("<zy>tp_time</zy>", nowTimestamp.ToString()).Replace("<zy>pid</zy>", "?pid=" + currentOpenId.ToString());
                        }
                    }

                    // VIEW events carry the link URL in EventKey, so entries are matched on sUrl.
                    // The click is logged but no reply is built, and the method returns an empty
                    // string.
                    if (msg == "VIEW")
                    {
                        WriteErrorLog("接口错误2");
                        string eventKey = WeChatInterface.GetString(sPostData, "EventKey");
                        CrmBaseClass.PostDataMenuLog postDataMenuLog = new CrmBaseClass.PostDataMenuLog();

                        CrmBaseClass.WeChatMenuListCache weChatMenuListCache = new CrmBaseClass.WeChatMenuListCache();
                        weChatMenuListCache = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmBaseClass.WeChatMenuListCache>(readFilestr(sLogPath + "ListOfMenuListCache.TXT"));
                        if (weChatMenuListCache != null)
                        {
                            for (int i = 0; i < weChatMenuListCache.EventKey.Count; i++)
                            {
                                if (weChatMenuListCache.EventKey[i].sUrl.ToString() == eventKey)
                                {
                                    postDataMenuLog.sName = weChatMenuListCache.EventKey[i].sName;
                                    postDataMenuLog.sInerCode = weChatMenuListCache.EventKey[i].sInerCode;
                                    break;
                                }
                            }
                            if (postDataMenuLog.sInerCode != "")
                            {
                                postDataMenuLog.iPublicId = Convert.ToInt32(ConfigurationManager.AppSettings["publicid"]);
                                postDataMenuLog.sOpenId = currentOpenId;

                                string MenuData = Newtonsoft.Json.JsonConvert.SerializeObject(postDataMenuLog);
                                try
                                {
                                    //先打补丁使用库接口
                                    string msgInfo = string.Empty;
                                    string Address = ConfigurationManager.AppSettings["lanInterfaceUrl"] + "WeChatInteractiveHandler.ashx?service=WeChat.submitMenuClickRecord";
                                    string responseResult = string.Empty;
                                    bool retbool = CommonFunction.SendHttpPostRequest(out msgInfo, Address, MenuData, out responseResult);
                                    CrmAppInterface respResult = new CrmAppInterface();
                                    respResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CrmAppInterface>(responseResult);
                                    if (retbool == false || respResult.apiStatus > 0) //没有成功
                                    {
                                        sMsg = "接口错误：" + msgInfo + "-----返回数据错误：" + responseResult;
                                        WriteErrorLog("\r\n:--->网页点击记录错误<-content:" + sMsg + "--time:--" + DateTime.Now + "----------------------------------------------------------------------------\r\n");
                                    }
                                }
                                catch (Exception se)
                                {
                                    sMsg = se.Message;
                                    WriteErrorLog("接口错误4" + sMsg);
                                }
                            }
                        }
                    }
                }

                // Reached by unhandled message types, unsubscribes, VIEW events, and CLICK events
                // when the menu cache deserializes to null.
                return "";
            }
            catch (Exception e)
            {
                sMsg = e.Message;
            }
            return "";
        }

        /// <summary>
        /// Reads the file as UTF-8 line by line and appends the lines with no separator, so line
        /// breaks are dropped. Returns null when the file cannot be opened or a read fails.
        /// </summary>
        public static StringBuilder readFile(string filename)
        {
            StringBuilder fileTxt = new StringBuilder();
            Encoding code = Encoding.GetEncoding("UTF-8");
            StreamReader sr = null;
            try { sr = new StreamReader(filename, code); }
            catch { return null; }
            try
            {
                string str;
                while ((str = sr.ReadLine()) != null)
                {
                    fileTxt.Append(str);
                }
                sr.Close();
                return fileTxt;
            }
            catch { return null; }
        }
        /// <summary>
        /// Turns readFile's null into an empty string, so callers can test Length or Trim without a
        /// null check.
        /// </summary>
        public static string readFilestr(string filename)
        {
            return (readFile(filename) ?? new StringBuilder()).ToString();
        }

        //-----------------------------------------------微信消息实时转交核心程序-------------------------------------
        public static string ReplyMsgToWeChatCustomer(out  string sMsg, string sPostData)
        {
            // Ignores the message content and always answers with a transfer_customer_service
            // reply, which makes WeChat route the user's message to the account's customer-service
            // agents. Sender and receiver are swapped, as in every passive reply.
            sMsg = string.Empty;
            //发布微信的ID
            string currentWxNumber = WeChatInterface.GetString(sPostData, "ToUserName");
            //用户OPEN ID
            string currentOpenId = WeChatInterface.GetString(sPostData, "FromUserName");
            string dt = WeChatInterface.GetStringTime(sPostData, "CreateTime");
            String msgtype = WeChatInterface.GetString(sPostData, "MsgType");

            string sXml = "";
            sXml += " <xml>";
            sXml += " <ToUserName><![CDATA[" + currentOpenId + "]]></ToUserName>";
            sXml += " <FromUserName><![CDATA[" + currentWxNumber + "]]></FromUserName>";
            //微信时间戳
            int nowTimestamp = CommonFunction.ConvertDateTimeInt(DateTime.Now);
            sXml += " <CreateTime>" + nowTimestamp + "</CreateTime>";
            sXml += " <MsgType><![CDATA[transfer_customer_service]]></MsgType>";
            sXml += " </xml>";
            return sXml;
        }

        private static void WriteWXDataToServer(string path, string txtname, string value)
        {
            // Creates the folder on first use, then overwrites the file (append is false) using
            // the GB2312 encoding.
            string sLogPath = System.Web.HttpContext.Current.Server.MapPath(path);
            if (!System.IO.Directory.Exists(sLogPath))
                System.IO.Directory.CreateDirectory(sLogPath);

            StreamWriter sw = new StreamWriter(sLogPath + txtname, false, Encoding.GetEncoding("GB2312"));
            sw.Write(value);
            //关闭流
            sw.Close();
        }

        private static string GetString(string values, string name)
        {
            string str1 = "<" + name + "><![CDATA[";
            string str2 = "]]></" + name + ">";
            // Returns the text between the first "<name><![CDATA[" and the first "]]></name>". For
            // "<MsgType><![CDATA[text]]></MsgType>", the start is just past the 18-character
            // prefix and the length runs to the closing marker, giving "text". A missing tag
            // leaves IndexOf at -1, so the positions no longer bracket a value and Substring may
            // throw.
            return (values.Substring(values.IndexOf(str1) + str1.Length, values.IndexOf(str2) - values.IndexOf(str1) - str1.Length));
        }

        private static string GetStringTime(string values, string name)
        {
            string str1 = "<" + name + ">";
            string str2 = "</" + name + ">";
            // Same extraction for tags without a CDATA wrapper, such as the numeric CreateTime.
            // The value is returned as a string.
            return (values.Substring(values.IndexOf(str1) + str1.Length, values.IndexOf(str2) - values.IndexOf(str1) - str1.Length));
        }


        //-------------------------------错误日志信息------------------
        public static void WriteErrorLog(string sb)
        {
            DateTime dtPid = DateTime.Now;
            DateTime dt = DateTime.Now;
            // Each call opens a writer on the log.path folder with the name errorlog, writes the
            // text with today's date as yyyy-MM-dd, and closes it, so no writer is held between
            // calls. Null text is written as an empty string.
            DailyLogFileWriter oDailyLogFileWriter = new DailyLogFileWriter(ConfigurationManager.AppSettings["log.path"],
            "errorlog");
            oDailyLogFileWriter.Write(dt.ToString("yyyy-MM-dd"), (sb == null ? "" : sb));
            oDailyLogFileWriter.Close();
            return;
        }
    }
}
