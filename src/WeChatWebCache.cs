using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Web;
using System.Web.Caching;
using LitJson;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;


namespace WeChatProc
{
    /// <summary>
    /// 企业微信Web资源缓存
    /// </summary>
    public class WeChatWebCache
    {

        /// <summary>
        /// 微信Web获取Banner轮播图列表
        /// </summary>
        /// <param name="paramJsonStr"></param>
        /// <param name="resultJsonStr"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool WeChatGetNavigation(string paramJsonStr, out string resultJsonStr, out string msg)
        {
            bool result = false;
            msg = string.Empty;
            resultJsonStr = string.Empty;

            // Empty input returns false with both outputs empty and nothing logged.
            if (string.IsNullOrEmpty(paramJsonStr))
                return result;

            try
            {
                Cache_AppHtml5Interface<Param_WeChatGetNavDetail> param = JsonConvert.DeserializeObject<Cache_AppHtml5Interface<Param_WeChatGetNavDetail>>(paramJsonStr);
                // A missing data object falls back to homeType "0".
                string homeType = param.data == null ? "0" : param.data.homeType.ToString();

                //获取缓存资源
                resultJsonStr = GetCache<string>("WeChatGetNavigation", new string[] { param.publicid.ToString(), homeType });
                result = resultJsonStr != null;
            }
            catch (Exception ex)
            {
                result = false;
                // Exceptions are logged and not rethrown. resultJsonStr may then still be empty.
                CommonFunction.BfLog.Error("WeChatWebCache-WeChatGetNavigation_Exception", ex);
            }

            return result;
        }


        #region 缓存基本方法
        /// <summary>
        /// 添加缓存
        /// </summary>
        /// <param name="key">键名</param>
        /// <param name="obj">输入值</param>
        /// <param name="values">参数，将用_拼接，第一个元素不加_,与key用_拼接作为完整的key键名</param>
        protected void AddCache(string key, int? timeout, object obj, params string[] values)
        {
            if (obj == null)
                return;

            // Builds the key that GetCache reads by joining values with underscores, e.g. key
            // "Nav" with values {"3","0"} gives "BLL_Nav_3_0". No values gives "BLL_Nav_".
            string strValues = "BLL_" + key + "_" + string.Join("_", values);

            // Cache.Add does not replace an existing entry, so the old entry is removed first.
            if (System.Web.HttpRuntime.Cache[strValues] != null)
                System.Web.HttpRuntime.Cache.Remove(strValues);

            //缓存10分钟
            double timeoutNum = timeout.HasValue ? timeout.Value : 10;
            System.Web.HttpRuntime.Cache.Add(strValues,
                                            obj,
                                            null,
                                            DateTime.Now.AddMinutes(timeoutNum),
                                            System.Web.Caching.Cache.NoSlidingExpiration,
                                            CacheItemPriority.High,
                                            null);
        }

        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <param name="key">键名</param>
        /// <param name="values">参数，将用_拼接，第一个元素不加_,与key用_拼接作为完整的键名</param>
        /// <returns></returns>
        protected T GetCache<T>(string key, params string[] values) where T : class
        {
            // Reads the key AddCache writes, e.g. "WeChatGetNavigation" with {"3","0"} reads
            // "BLL_WeChatGetNavigation_3_0". Returns null when the entry is missing or is not
            // of type T.
            string strValues = "BLL_" + key + "_" + string.Join("_", values);
            return System.Web.HttpRuntime.Cache[strValues] as T;
        }
        #endregion

    }

    #region 临时类

    /// <summary>
    /// 企业微信Web调用接口的参数封装基类-带缓存
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class Cache_AppHtml5Interface<T> where T : class
    {
        public string ver;            //接口版本，当前1.00，不填则默认为1.00  	
        public string sign;           //签名  
        public T data;                //传输数据
        public int timestamp = 0;     //时间戳
        public string unionid;        //微信unionid
        public string openid;         //微信绑定的VchatOpenid
        public int publicid = 0;      //pubilicid
    }

    /// <summary>
    /// homeType stays 0 when the incoming JSON leaves it out.
    /// </summary>
    public class Param_WeChatGetNavDetail
    {
        public int homeType { set; get; }

        public Param_WeChatGetNavDetail()
        {
            homeType = 0;
        }
    }
    #endregion

}
