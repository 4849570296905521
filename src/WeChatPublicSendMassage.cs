/*
 * Data shapes for template message pushes and related member records. Each SendSellMessageItem
 * class names the slots of one template layout. Every slot is a SendSellMessageDetail pair of
 * value text and color, and the SendSellMessage wrappers add recipient, template and link.
 * SendWeChatSendMassageData and its _CentUsed variant carry member, store, bill and point fields,
 * and their Log methods flatten them into one line. GetOpenidData and GetOpenidByCode carry app,
 * merchant and auth_code fields, and CrmAppInterface holds the status fields of a CRM reply.
 */
namespace WeChatProc
{
    /// <summary>
    /// Under Json.NET's default settings the member names, case included, become the JSON keys, so
    /// each item class fixes the keys of one template's data block.
    /// </summary>
    public class SendSellMessageItem
    {
        public SendSellMessageDetail first;
        public SendSellMessageDetail keyword1;
        public SendSellMessageDetail keyword2;
        public SendSellMessageDetail keyword3;
        public SendSellMessageDetail keyword4;
        public SendSellMessageDetail keyword5;
        public SendSellMessageDetail remark;
    }
    public class SendSellMessageItemNew
    {
        public SendSellMessageDetail first;
        public SendSellMessageDetail time;
        public SendSellMessageDetail org;
        public SendSellMessageDetail type;
        public SendSellMessageDetail money;
        public SendSellMessageDetail point;
        public SendSellMessageDetail remark;
    }
    public class SendSellMessageItemapp
    {
        public SendSellMessageDetail keyword1;
        public SendSellMessageDetail keyword2;
        public SendSellMessageDetail keyword3;
        public SendSellMessageDetail keyword4;
        public SendSellMessageDetail keyword5;
    }
    /// <summary>
    /// Slot fields in the item classes start null; a slot gets these defaults only once a
    /// SendSellMessageDetail is assigned to it.
    /// </summary>
    public class SendSellMessageDetail
    {
        public string value = string.Empty;
        public string color = "#000";
    }
    public class SendSellMessage_CentUsed
    {
        public SendSellMessageItem_CentUsed data;
        public string touser = string.Empty;
        public string template_id = string.Empty;
        public string topcolor = "#000";
        public string url = "";
    }
    public class SendSellMessageItem_CentUsed
    {
        public SendSellMessageDetail first;
        public SendSellMessageDetail time;
        public SendSellMessageDetail type;
        /// <summary>
        /// Point and From keep their capital letters, unlike the other slots, and serialize that
        /// way under default Json.NET settings.
        /// </summary>
        public SendSellMessageDetail Point;
        public SendSellMessageDetail From;
        public SendSellMessageDetail remark;
    }
    /// <summary>
    /// 微信公众号-消息推送
    /// </summary>
    public class SendWeChatSendMassageData
    {
        public string OpenId = string.Empty;
        public string MemberId = string.Empty;
        public string CardCode = string.Empty;
        public string TimeShopping = string.Empty;
        public string StoreId = string.Empty;
        public string StoreName = string.Empty;
        public string ServerBillId = string.Empty;
        public string Sale = string.Empty;
        public string Balance = string.Empty;
        public string Cent = string.Empty;
        public string ValidCent = string.Empty;
        public bool isSearch = false;
        public string vipType = string.Empty;

        public string publicId = string.Empty;
        public string unionId = string.Empty;

        public string IsSaveMsg = string.Empty;// 是否直接保存消息, 1-直接保存消息;非1时,消息另行处理

        /// <summary>
        /// Appends every field except vipType as name=value pairs in one parenthesized line, e.g.
        /// "( OpenId=o1,MemberId=m1,...,IsSaveMsg=1 )". Null strings append nothing, and isSearch
        /// prints as True or False.
        /// </summary>
        public void Log(System.Text.StringBuilder sb)
        {
            sb.Append("( OpenId=").Append(OpenId);
            sb.Append(",MemberId=").Append(MemberId);
            sb.Append(",CardCode=").Append(CardCode);
            sb.Append(",TimeShopping=").Append(TimeShopping);
            sb.Append(",StoreId=").Append(StoreId);
            sb.Append(",StoreName=").Append(StoreName);
            sb.Append(",ServerBillId=").Append(ServerBillId);
            sb.Append(",Sale=").Append(Sale);
            sb.Append(",Balance=").Append(Balance);
            sb.Append(",Cent=").Append(Cent);
            sb.Append(",ValidCent=").Append(ValidCent);
            sb.Append(",isSearch=").Append(isSearch);
            sb.Append(",publicId=").Append(publicId);
            sb.Append(",unionId=").Append(unionId);
            sb.Append(",IsSaveMsg=").Append(IsSaveMsg);
            sb.Append(" )");
        }
    }
    public class SendWeChatSendMassageData_CentUsed
    {
        public string OpenId = string.Empty;
        public string MemberId = string.Empty;
        public string CardCode = string.Empty;
        public string TimeShopping = string.Empty;
        public string StoreId = string.Empty;
        public string StoreName = string.Empty;
        public string BillId = string.Empty;
        public string Cent = string.Empty;
        public string ValidCent = string.Empty;
        public string vipName = string.Empty;
        public bool isSearch = false;
        public string publicId = string.Empty;
        public string unionId = string.Empty;

        public string IsSaveMsg = string.Empty;// 是否直接保存消息, 1-直接保存消息;非1时,消息另行处理
        public int type = 0;

        /// <summary>
        /// Same format as SendWeChatSendMassageData.Log, covering every field of this class, with
        /// vipName added and type written last as a number.
        /// </summary>
        public void Log(System.Text.StringBuilder sb)
        {
            sb.Append("( OpenId=").Append(OpenId);
            sb.Append(",MemberId=").Append(MemberId);
            sb.Append(",CardCode=").Append(CardCode);
            sb.Append(",TimeShopping=").Append(TimeShopping);
            sb.Append(",StoreId=").Append(StoreId);
            sb.Append(",StoreName=").Append(StoreName);
            sb.Append(",BillId=").Append(BillId);
            sb.Append(",Cent=").Append(Cent);
            sb.Append(",ValidCent=").Append(ValidCent);
            sb.Append(",vipName=").Append(vipName);
            sb.Append(",isSearch=").Append(isSearch);
            sb.Append(",publicId=").Append(publicId);
            sb.Append(",unionId=").Append(unionId);
            sb.Append(",IsSaveMsg=").Append(IsSaveMsg);
            sb.Append(",type=").Append(type);
            sb.Append(" )");
        }
    }
    /// <summary>
    /// Holds the merchant key in plain form; Log masks it, so the key never reaches the log text.
    /// </summary>
    public class GetOpenidData
    {
        public string appid = string.Empty;
        public string mch_id = string.Empty;
        public string auth_code = string.Empty;
        public string key = string.Empty;
        public string mdid = string.Empty;
        public void Log(System.Text.StringBuilder sb)
        {
            sb.Append("( appid=").Append(appid);
            sb.Append(",mch_id=").Append(mch_id);
            sb.Append(",auth_code=").Append(auth_code);
            // A non-empty key is replaced by six asterisks and an empty or null key by nothing, so
            // the log shows only whether a key was supplied.
            sb.Append(",key=").Append(string.IsNullOrEmpty(key) ? "" : "******");
            sb.Append(",mdid=").Append(mdid);
            sb.Append(" )");
        }
    }
    /// <summary>
    /// Shares appid, mch_id and auth_code with GetOpenidData but has nonce_str and sign in place of
    /// key and mdid, and no Log method.
    /// </summary>
    public class GetOpenidByCode
    {
        public string appid = string.Empty;
        public string mch_id = string.Empty;
        public string auth_code = string.Empty;
        public string nonce_str = string.Empty;
        public string sign = string.Empty;

    }

    /// <summary>
    /// crm微信结果集
    /// </summary>
    public class CrmAppInterface
    {
        /// <summary>
        /// The status fields and timestamp are int, so a value beyond the int range cannot be read
        /// into them. data is typed object, so Json.NET fills it with a JToken of whatever shape
        /// the reply holds.
        /// </summary>
        public int apiStatus;
        public int sysStatus;
        public string info = string.Empty;
        public object data;
        public int timestamp;
        public int isVip;
    }
}
