/*
 * Holds the shapes of WeChat interface replies and of single-value submissions. WeChatError
 * carries one reply's errcode and errmsg. Its two static tables are index-aligned and map each
 * known global return code to a Chinese description, and they are shared by every caller.
 * SingleValueData wraps a single value in its one field, data.
 */
namespace WeChatProc
{
    #region WeChatError
    /// <summary>
    /// 微信接口返回的错误码及全局返回码说明
    /// </summary>
    public class WeChatError
    {
        /// <summary>
        /// A new instance starts at errcode 0 with an empty errmsg, and 0 is the success code in
        /// the tables below, so a reply that sets neither field reads as success.
        /// </summary>
        public int errcode = 0;
        public string errmsg = string.Empty;

        /// <summary>
        /// Sorted ascending and parallel to errmsgArr: both hold 63 entries, and errcodeArr[i] is
        /// described by errmsgArr[i]. For example, index 0 pairs -1 with the busy-system text and
        /// index 1 pairs 0 with the success text. Adding or removing a code means editing both
        /// arrays at the same position.
        /// </summary>
        public static int[] errcodeArr = {
            -1, 0, 40001, 40002, 40003, 40004, 40005, 40006, 40007, 40008, 40009, 40010, 40011, 40012,
            40013, 40014, 40015, 40016, 40017, 40018, 40019, 40020, 40029, 40030, 40033, 40035, 40037,
            40038, 40039, 40056, 40125, 40163, 41001, 41002, 41003, 41004, 41006, 41008, 41009, 42001,
            42002, 42003, 43001, 43002, 43003, 43004, 43005, 44001, 44002, 44003, 44004, 45001, 45002,
            45009, 45011, 45015, 46001, 46004, 47001, 48001, 48002, 50001, 50002
        };

        public static string[] errmsgArr = {
            "系统繁忙，此时请开发者稍候再试",
            "请求成功",
            "获取 access_token 时 AppSecret 错误，或者 access_token 无效",
            "不合法的凭证类型",
            "不合法的 OpenID",
            "不合法的媒体文件类型",
            "不合法的文件类型",
            "不合法的文件大小",
            "不合法的媒体文件 id",
            "不合法的消息类型",
            "不合法的图片文件大小",
            "不合法的语音文件大小",
            "不合法的视频文件大小",
            "不合法的缩略图文件大小",
            "不合法的 AppID",
            "不合法的 access_token",
            "不合法的菜单类型",
            "不合法的按钮个数",
            "不合法的按钮类型",
            "不合法的按钮名字长度",
            "不合法的按钮 KEY 长度",
            "不合法的按钮 URL 长度",
            "不合法的 oauth_code",
            "不合法的 refresh_token",
            "不合法的请求字符",
            "不合法的参数",
            "不合法的 template_id",
            "不合法的请求格式",
            "不合法的 URL 长度",
            "不合法的 Code 码",
            "不合法的 appsecret",
            "oauth_code 已使用",
            "缺少 access_token 参数",
            "缺少 appid 参数",
            "缺少 refresh_token 参数",
            "缺少 secret 参数",
            "缺少 media_id 参数",
            "缺少 oauth code",
            "缺少 openid",
            "access_token 超时",
            "refresh_token 超时",
            "oauth_code 超时",
            "需要 GET 请求",
            "需要 POST 请求",
            "需要 HTTPS 请求",
            "需要接收者关注",
            "需要好友关系",
            "多媒体文件为空",
            "POST 的数据包为空",
            "图文消息内容为空",
            "文本消息内容为空",
            "多媒体文件大小超过限制",
            "消息内容超过限制",
            "接口调用超过限制",
            "API 调用太频繁，请稍候再试",
            "回复时间超过限制",
            "不存在媒体数据",
            "不存在的用户",
            "解析 JSON/XML 内容错误",
            "api 功能未授权",
            "粉丝拒收消息",
            "用户未授权该 api",
            "用户受限，可能是违规后接口被封禁"
        };
    }
    #endregion WeChatError

    #region SingleValueData
    /// <summary>
    /// 只带一个值的接口提交数据
    /// </summary>
    public class SingleValueData<T>
    {
        public T data;

        public SingleValueData(T data)
        {
            this.data = data;
        }
    }
    #endregion SingleValueData
}
