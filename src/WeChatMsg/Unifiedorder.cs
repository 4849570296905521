/*
 * Plain data carriers for the payment and card flows: order requests, parameters for the in-page
 * WeChat payment call, per-product payment conditions (general, coupon, parking, gift card, bag),
 * an order-query result, an app envelope and refund amounts. None of the types has behavior beyond
 * constructors or field initializers. Those replace nulls with zero or empty strings, so most
 * members of a fresh instance can be read or serialized without null checks. Parallel types repeat
 * members with differing types, so moving a value between them can need an explicit conversion.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Web;
using WeChatProc.WeChatMsg;


namespace WeChatProc.WeChatMsg
{
    /// <summary>
    /// Request state for an order. Each field starts at zero or empty, except item, which stays
    /// null until payment parameters are attached.
    /// </summary>
    public class Unifiedorder
    {
        public int yhqid = 0;
        public int jlbh = 0;
        public int mdid = 0;
        public int yhqsl = 0;

        public string json = string.Empty;
        public string ts = string.Empty;
        public string code = string.Empty;

        public int flag = 0;
        public int bagId = 0;

        /// <summary>
        /// Null until assigned, so readers must check it before reading the payment parameters.
        /// </summary>
        public PayItem item = null;

        public string orderNo = string.Empty;
        public int billId = 0;
        public int cardMoney = 0;
        public int cardNumber = 0;
        public int faceMoney = 0;
        public int cardImgId = 0;
    }
    /// <summary>
    /// Member names match the parameters of the WeChat JSAPI payment call (appId, timeStamp,
    /// nonceStr, package, signType, paySign), so serializing with member names as keys yields that
    /// call's argument object. All start as empty strings.
    /// </summary>
    public class PayItem
    {
        public string appId = string.Empty;
        public string timeStamp = string.Empty;
        public string nonceStr = string.Empty;
        public string package = string.Empty;
        public string signType = string.Empty;
        public string paySign = string.Empty;
    }
    /// <summary>
    /// Broadest payment condition, holding bill, gift-card, coupon, store and order members
    /// together. The narrower classes below repeat subsets of these, some with extras such as
    /// cardType, flag and bagId. The constructor zeroes or empties every property so none is null.
    /// </summary>
    public class PayCondition
    {
        public int billId { get; set; }
        public int payAmount { get; set; }
        public int quantity { get; set; }
        public int faceAmount { get; set; }
        public int cardImgId { get; set; }

        public string code { get; set; }

        public string reFound { get; set; }
        public int rePay { get; set; }

        public int storeId { get; set; }

        public string timeEnd { get; set; }
        public string timeStart { get; set; }

        public string orderNo { get; set; }

        public string vipNo { get; set; }

        public int Money { get; set; }

        public int totalMoney { get; set; }

        public int couponId { get; set; }

        /// <summary>
        /// Declared double here and in the coupon and bag conditions, but int in PayUnifiedorder
        /// and BackMoney, so copying across needs a cast.
        /// </summary>
        public double couponMoney { get; set; }

        /// <summary>
        /// Kept as a string here, while PayUnifiedorder holds validDate as a DateTime defaulting to
        /// DateTime.MinValue, so moving between them needs parsing or formatting.
        /// </summary>
        public string validDate { get; set; }

        public PayCondition()
        {
            billId = 0;
            payAmount = 0;
            quantity = 0;
            faceAmount = 0;
            cardImgId = 0;
            code = String.Empty;
            reFound = String.Empty;
            rePay = 0;
            storeId = 0;
            timeEnd = String.Empty;
            timeStart = String.Empty;
            totalMoney = 0;
            Money = 0;
            orderNo = string.Empty;
            vipNo = string.Empty;
            couponId = 0;
            couponMoney = 0;
            validDate = String.Empty;
        }
    }
    //购买代金券

    public class PayConditionBuyCoupon
    {
        /// <summary>
        /// Same members as PayCondition minus the gift-card ones (payAmount, quantity, faceAmount,
        /// cardImgId). The constructor below empties or zeroes each.
        /// </summary>
        public int billId { get; set; }
        public int storeId { get; set; }
        public string code { get; set; }

        public int totalMoney { get; set; }
        public string timeStart { get; set; }
        public string timeEnd { get; set; }

        public string reFound { get; set; }
        public int rePay { get; set; }

        public int couponId { get; set; }

        public double couponMoney { get; set; }

        public string validDate { get; set; }

        public string orderNo { get; set; }

        public string vipNo { get; set; }
        public int Money { get; set; }

        public PayConditionBuyCoupon()
        {
            billId = 0;
            code = String.Empty;
            reFound = String.Empty;
            rePay = 0;
            storeId = 0;
            timeEnd = String.Empty;
            timeStart = String.Empty;
            totalMoney = 0;
            Money = 0;
            orderNo = string.Empty;
            vipNo = string.Empty;
            couponId = 0;
            couponMoney = 0;
            validDate = String.Empty;
        }
    }
    //购买停车券

    public class PayConditionPark
    {
        /// <summary>
        /// Parking condition: only the code, refund fields, time window, order number and amount,
        /// with no bill or store identifiers.
        /// </summary>
        public string code { get; set; }

        public string reFound { get; set; }
        public int rePay { get; set; }

        public string timeEnd { get; set; }
        public string timeStart { get; set; }

        public string orderNo { get; set; }

        public int Money { get; set; }
        public PayConditionPark()
        {
            code = String.Empty;
            reFound = String.Empty;
            rePay = 0;
            timeEnd = String.Empty;
            timeStart = String.Empty;
            Money = 0;
            orderNo = string.Empty;
        }
    }
    //购物卡
    public class PayConditionGiftCard
    {
        public int billId { get; set; }
        public string code { get; set; }
        public int totalMoney { get; set; }
        public string timeStart { get; set; }
        public string timeEnd { get; set; }

        public string reFound { get; set; }
        public int rePay { get; set; }

        public int faceAmount { get; set; }
        public int quantity { get; set; }
        public int payAmount { get; set; }
        public int cardImgId { get; set; }
        /// <summary>
        /// Present only in the two gift-card types, this one and PayUnifiedorderGiftCard. Zero by
        /// default.
        /// </summary>
        public int cardType { get; set; }

        public PayConditionGiftCard()
        {
            billId = 0;
            payAmount = 0;
            quantity = 0;
            faceAmount = 0;
            cardImgId = 0;
            cardType = 0;
            code = String.Empty;
            reFound = String.Empty;
            rePay = 0;
            timeEnd = String.Empty;
            timeStart = String.Empty;
            totalMoney = 0;
        }
    }

    /// <summary>
    /// Coupon-style members plus flag and bagId, which also appear on Unifiedorder and
    /// PayUnifiedorder.
    /// </summary>
    public class PayConditionBag
    {
        public int billId { get; set; }
        public string code { get; set; }

        public string reFound { get; set; }
        public int rePay { get; set; }
        public int storeId { get; set; }
        public string timeEnd { get; set; }
        public string timeStart { get; set; }
        public int totalMoney { get; set; }
        public int couponId { get; set; }
        public double couponMoney { get; set; }
        public string validDate { get; set; }
        public int flag { get; set; }
        public int bagId { get; set; }


        public PayConditionBag()
        {
            billId = 0;
            code = String.Empty;
            reFound = String.Empty;
            rePay = 0;
            storeId = 0;
            timeEnd = String.Empty;
            timeStart = String.Empty;
            totalMoney = 0;
            couponId = 0;
            couponMoney = 0;
            validDate = String.Empty;
            flag = 0;
            bagId = 0;
        }
    }

    /// <summary>
    /// Order summary with typed values. validDate is a DateTime, so DateTime.MinValue marks it as
    /// unset, and couponMoney is an int.
    /// </summary>
    public class PayUnifiedorder
    {
        public int billId = 0;
        public int storeId = 0;

        public DateTime validDate = DateTime.MinValue;

        public int flag = 0;

        public int couponId = 0;
        public int couponNumber = 0;
        public int totalMoney = 0;

        public int couponMoney = 0;
        public int bagId = 0;
    }

    /// <summary>
    /// Minimal pair of amount and order number. orderNo defaults to "" rather than null.
    /// </summary>
    public class PayUnifiedorder2
    {
        public int totalMoney = 0;

        public string orderNo = "";
    }


    public class PayUnifiedorderGiftCard
    {
        public int billId = 0;
        public int totalMoney = 0;

        public int payAmount = 0;
        public int quantity = 0;
        public int faceAmount = 0;
        public int cardImgId = 0;
        public int cardType = 0;
    }


    /// <summary>
    /// One key/value string pair, both empty by default.
    /// </summary>
    public class DataParam
    {
        public string key = string.Empty;
        public string value = string.Empty;
    }

    public class WeChatGetChildComponyCon
    {
        public int storeId { get; set; }

        public int publicId { get; set; }

        public WeChatGetChildComponyCon()
        {
            storeId = 0;
            publicId = 0;
        }
    }

    public class WeChatChildCompony
    {
        public string childCode { get; set; }

        public WeChatChildCompony()
        {
            childCode = string.Empty;
        }


    }
    /// <summary>
    /// Field names match the WeChat Pay order-query response (return_code, result_code,
    /// trade_state, cash_fee, cash_refund_fee, err_code_des), so a parsed response maps onto them
    /// by name. The two fee fields are integers.
    /// </summary>
    public class ChackOrder
    {

        public string return_code = String.Empty;

        public string result_code = String.Empty;


        public int cash_fee = 0;

        public int cash_refund_fee = 0;


        public string trade_state = String.Empty;

        public string err_code_des = String.Empty;

    }

    /// <summary>
    /// APP提交返回
    /// </summary>
    public class AppHtml5Interface
    {
        public string ver { get; set; }
        public string sign { get; set; }

        /// <summary>
        /// Typed as object, so whatever payload is assigned or deserialized here has to be cast or
        /// re-parsed by the reader. Null by default, unlike the string members.
        /// </summary>
        public Object data { get; set; }
        public int timestamp { get; set; }
        public string unionid { get; set; }
        public string openid { get; set; }
        public int publicid { get; set; }
        public AppHtml5Interface()
        {
            ver = string.Empty;
            sign = string.Empty;
            data = null;
            timestamp = 0;
            openid = string.Empty;
            unionid = string.Empty;
            publicid = 0;
        }
    }

    #region 支付成功返回code类
    /// <summary>
    /// Values returned after a successful payment. freeMoney is a double here, while
    /// WeChatPaySubmitPark.freeMoney is an int.
    /// </summary>
    public class WeChatPaySuccessCode
    {
       

        public double freeMoney = 0.0;

        public string code = string.Empty;

        public string plateNo = string.Empty;

        public string freeTime = string.Empty;

        public string entryTime = String.Empty;

        public string parking_hour = string.Empty;

        public string orderNo = string.Empty;

        public string freeDetail = string.Empty;
    }
    #endregion

    #region  停车缴费数据类
    public class WeChatPaySubmitPark
    {
       
        public int amount = 0;

        public int discount = 0;

        public int freeMoney = 0;

        public string orderNo = string.Empty;

        /// <summary>
        /// Starts at 4 rather than 0, as does payMethod, so an instance that never sets these still
        /// carries 4.
        /// </summary>
        public int payType = 4;

        public int payMethod = 4;

        public string freeTime = String.Empty;

        public string freeDetail = String.Empty;

    }
    #endregion

    #region 返库退回金额函数的数据格式类-回调退款金额参数
    /// <summary>
    /// Refund amounts split by product (coupon, parking, gift card), with the code and openId they
    /// belong to. bookTime defaults to DateTime.MinValue when unset.
    /// </summary>
    public class BackMoney
    {
        public int couponMoney = 0;

        public int parkMoney = 0;

        public int giftCardMoney = 0;

        public string code = string.Empty;

        public string openId = string.Empty;

        public DateTime bookTime = DateTime.MinValue;
    }
    #endregion
}
