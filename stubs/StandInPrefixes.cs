// Stand-in wiring, not part of the product: sends requests for WeChat's fixed https hosts
// (api.weixin.qq.com, api.mch.weixin.qq.com) to the stand-in server named by the standInUrl
// setting. web.config lists it as an httpModule; the tests call Register.
using System;
using System.Configuration;
using System.Net;
using System.Web;

namespace WeChatProc.Stubs
{
    public class StandInPrefixes : IHttpModule, IWebRequestCreate
    {
        private static readonly object sync = new object();
        private static bool registered;
        private readonly string baseUrl;

        private StandInPrefixes(string baseUrl)
        {
            this.baseUrl = baseUrl.TrimEnd('/');
        }

        public StandInPrefixes()
        {
        }

        public static void Register()
        {
            lock (sync)
            {
                string url = ConfigurationManager.AppSettings["standInUrl"];
                if (registered || string.IsNullOrEmpty(url))
                    return;
                StandInPrefixes creator = new StandInPrefixes(url);
                WebRequest.RegisterPrefix("https://api.weixin.qq.com/", creator);
                WebRequest.RegisterPrefix("https://api.mch.weixin.qq.com/", creator);
                registered = true;
            }
        }

        public WebRequest Create(Uri uri)
        {
            return WebRequest.Create(baseUrl + uri.PathAndQuery);
        }

        public void Init(HttpApplication context)
        {
            Register();
        }

        public void Dispose()
        {
        }
    }
}
