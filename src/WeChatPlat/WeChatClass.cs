/*
 * Plain data shapes for WeChat template messages and coupon records. They hold request bodies
 * whose member names (touser, template_id, data, url) are the field names of the message JSON,
 * per-field value/color pairs, and status parameters and a code/message reply exchanged with a
 * back-end service. The members are public fields or auto-properties with no logic beyond
 * constructor and initializer defaults. The output therefore depends only on the member names and
 * those defaults.
 */
using System;
using System.Collections.Generic;

namespace WeChatProc.WeChatPlat
{
    /// <summary>
    /// 发送模板参数
    /// </summary>
    public class WeCahtTempalteSendKeyInfo
    {
        /// <summary>
        /// Text shown for one template field; color has no default here, so it stays null unless it
        /// is set.
        /// </summary>
        public string value { get; set; }

        public string color { get; set; }
    }

    /// <summary>
    /// Mini-program target for a template message; both members start as empty strings rather than
    /// null.
    /// </summary>
    public class WeCahtTempalteSendKeymini {
        public string appid = string.Empty;
        public string pagepath = string.Empty;
    }

    /// <summary>
    /// 发送模板
    /// </summary>
    public class WeCahtTempalteSendDataInfo
    {
        public string touser { get; set; }
        public string template_id { get; set; }
        public string url { get; set; }
        public WeCahtTempalteSendKeymini miniprogram { get; set; }
        public string appid { get; set; }
        public string pagepath { get; set; }
        /// <summary>
        /// Keyed by template field name, with each entry carrying its own value and color.
        /// </summary>
        public Dictionary<string, WeCahtTempalteSendKeyInfo> data { get; set; }
    }

    /// <summary>
    /// Input for sending one template message: billId ties it to a record, templateType picks the
    /// template kind from the values below, and keydata1 to keydata6 carry up to six keyword texts
    /// next to the first and remark texts.
    /// </summary>
    public class SendTemplateMessageInfo
    {
        /// <summary>
        /// 单据id
        /// </summary>
        public int billId { get; set; }


        /// <summary>
        /// 模版类型 
        /// 1发DIY3模版 
        /// 2发vip普通用户 
        /// </summary>
        public int templateType { get; set; }

        public string openId { get; set; }

        public string firstdata { get; set; }

        public string remarkdata { get; set; }

        public string keydata1 { get; set; }

        public string keydata2 { get; set; }

        public string keydata3 { get; set; }

        public string keydata4 { get; set; }

        public string keydata5 { get; set; }

        public string keydata6 { get; set; }

        public string url { get; set; }

        public string templateId { get; set; }

        public string miniAppId { get; set; }

        public string miniPagePath { get; set; }
        public string miniProgram { get; set; }
        public string formId { get; set; }

        
    }

    /// <summary>
    /// 修改消息状态
    /// </summary>
    public class UpdateSendTemplateMessageParam
    {
        public int billId { get; set; }
        /// <summary>
        /// 1 发送成功; 2发送失败; 
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// status starts at -1, outside the documented 1 and 2, so an object that was never given a
        /// status can be told apart from a success or failure report.
        /// </summary>
        public UpdateSendTemplateMessageParam()
        {
            billId = 0;
            status = -1;
            
        }
    }

    /// <summary>
    /// Coupon template message body; topcolor defaults to #000 and url to an empty string, so only
    /// touser, template_id and data have to be filled.
    /// </summary>
    public class SendSellMessageCoupon
    {
        public string touser = string.Empty;

        public string template_id = string.Empty;

        public string topcolor = "#000";

        public string url = "";

        public SendSellMessageCouponItem data;
    }

    public class postdata
    {
        public string publicid = string.Empty;
    }

    /// <summary>
    /// 消息模板详情
    /// </summary>
    public class SendSellMessageCouponItem
    {
        /// <summary>
        /// Four named slots, each a value/color pair; the member names are the template field keys.
        /// </summary>
        public SendSellMessageCouponDetail first;
        public SendSellMessageCouponDetail name;
        public SendSellMessageCouponDetail expDate;
        public SendSellMessageCouponDetail remark;
    }

    /// <summary>
    /// 消息模板详情
    /// </summary>
    public class SendSellMessageCouponDetail
    {
        public string value = string.Empty;
        /// <summary>
        /// Every detail starts black (#000) with an empty value, so an unset slot still carries a
        /// color.
        /// </summary>
        public string color = "#000";
    }

    /// <summary>
    /// 未领取优惠券dto
    /// </summary>
    public class WeChatUnValidCouponRecords
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public int billId { get; set; }

        /// <summary>
        /// 用户
        /// </summary>
        public int vipId { get; set; }

        /// <summary>
        /// 用户unionid
        /// </summary>
        public string unionId { get; set; }

        /// <summary>
        /// 公众平台
        /// </summary>
        public int publicId { get; set; }

        /// <summary>
        /// 用户微信openid
        /// </summary>
        public string openId { get; set; }

        /// <summary>
        /// 代金券id
        /// </summary>
        public int couponId { get; set; }

        /// <summary>
        /// 代金券名称
        /// </summary>
        public string couponName { get; set; }

        /// <summary>
        /// 代金券面值
        /// </summary>
        public double couponMoney { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime validDate { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime sendTime { get; set; }

        /// <summary>
        /// 券号
        /// </summary>
        public string vipNo { get; set; }

        /// <summary>
        /// 领券人
        /// </summary>
        public string vipName { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        public string viptypeName { get; set; }

        /// <summary>
        /// Fills every member so that no string is null and both dates read DateTime.MinValue until
        /// real values arrive; a caller can test for MinValue to spot an unset date.
        /// </summary>
        public WeChatUnValidCouponRecords()
        {
            billId = 0;
            vipId = 0;
            unionId = string.Empty;
            publicId = 0;
            openId = string.Empty;
            couponId = 0;
            couponName = string.Empty;
            couponMoney = 0;
            validDate = DateTime.MinValue;
            sendTime = DateTime.MinValue;
            vipNo = string.Empty;
            vipName = string.Empty;
            viptypeName = string.Empty;
        }
    }

    /// <summary>
    /// 消息模板详情
    /// </summary>
    public class SendSellMessageCRMItem
    {
        //流水号
        public int jlbh;
        //用户微信openid
        public string touser = string.Empty;
        public string template_id = string.Empty;
        public string topcolor = "#000";
        public string url = "";
        public string first = string.Empty;
        public string keyword1 = string.Empty;
        public string keyword2 = string.Empty;
        public string keyword3 = string.Empty;
        public string keyword4 = string.Empty;
        public string keyword5 = string.Empty;
        public string remark = string.Empty;
        /// <summary>
        /// Holds a complete request body; SendMessageFromCRM posts this string as is to the
        /// template-send endpoint, so it must already be finished JSON.
        /// </summary>
        public string poststr = string.Empty;
    }

    /// <summary>
    /// 提交单据 参数
    /// </summary>
    public class WeChatSubUnValidCouponCon
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public int billId { get; set; }

        /// <summary>
        /// 1 发送成功; 2发送失败---远程服务器日志可以查看
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// Both members start at 0, which is neither of the documented status values.
        /// </summary>
        public WeChatSubUnValidCouponCon()
        {
            billId = 0;
            status = 0;
        }
    }

    public class remsg
    {
        /// <summary>
        /// errcode defaults to 0 and errmsg to empty, so an instance not filled from a reply reads
        /// as code 0 with no message.
        /// </summary>
        public int errcode = 0;
        public string errmsg = string.Empty;
    }

}
