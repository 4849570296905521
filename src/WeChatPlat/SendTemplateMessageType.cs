namespace WeChatProc.WeChatPlat
{
    /// <summary>
    /// 微信模板消息分类枚举
    /// </summary>
    public enum SendTemplateMessageType
    {
        /// <summary>
        /// 未定义分类
        /// </summary>
        WeChat_None = 0,
        /// <summary>
        /// 优惠券延期申请
        /// </summary>
        WeChat_CouponAccount = 1,
        /// <summary>
        /// 会员换卡
        /// </summary>
        WeChat_HykStatusChange = 2,
        /// <summary>
        /// 会员升级
        /// </summary>
        WeChat_HykClassChange = 3,
    }
}
