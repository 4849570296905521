namespace WeChatProc
{
    /// <summary>
    /// 停车类-微信公众号-消息推送
    /// </summary>
    public class ParkWeChatSendMassageData
    {
        /// <summary>
        /// 停车类型: 1-停车缴费, 2-会员优惠停车计费
        /// </summary>
        public int payType;
        /// <summary>
        /// 车牌号
        /// </summary>
        public string carNo = string.Empty;
        /// <summary>
        /// 会员类型名称
        /// </summary>
        public string vipTypeName = string.Empty;
        /// <summary>
        /// 停车场名称
        /// </summary>
        public string parkPlace = string.Empty;
        /// <summary>
        /// 缴费时间
        /// </summary>
        public string payTime = string.Empty;
        /// <summary>
        /// 微信openid
        /// </summary>
        public string openId = string.Empty;
        /// <summary>
        /// 停车时间
        /// </summary>
        public string parkTime = string.Empty;
        /// <summary>
        /// 扣费金额
        /// </summary>
        public string parkfee = string.Empty;
        /// <summary>
        /// 实付金额
        /// </summary>
        public string je = string.Empty;
        /// <summary>
        /// 余额
        /// </summary>
        public string ye = string.Empty;
        /// <summary>
        /// 停车时长
        /// </summary>
        public string freehour = string.Empty;
        /// <summary>
        /// 优惠时长
        /// </summary>
        public string freeName = string.Empty;
        /// <summary>
        /// Display text for payType, filled in by the caller.
        /// </summary>
        public string payTypeName = string.Empty;
    }
}
