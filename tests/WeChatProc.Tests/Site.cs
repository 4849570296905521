/*
 * Builds the shared xunit fixture. It starts a StandInServer on a free loopback port, then copies
 * the site in web/ into temp directories, rewrites each web.config to that port and hosts each
 * copy in its own AppDomain through ApplicationHost. Tests reach code in a copy through Runner:
 * Run calls a function under a fresh HttpContext, and Request pushes a TestRequest through
 * HttpRuntime. The main Host keeps Global.asax, while Other copies leave it out and are cached by
 * name. Dispose stops the servers and deletes every temp directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Newtonsoft.Json.Linq;
using WeChatProc.StandIn;
using Xunit;

namespace WeChatProc.Tests
{
    /// <summary>
    /// The stand-in server and the site of web/ (copied with the built assemblies, pointed at the
    /// stand-in) hosted in an ApplicationHost; a second copy runs in test mode without Global.asax.
    /// </summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// Found once, when the type is first used, by walking up from the test binaries to the
        /// directory holding stubs/seed.json.
        /// </summary>
        public static readonly string Root = FindRoot();
        public readonly StandInServer Server;
        public readonly Runner Host;
        /// <summary>
        /// Copies are keyed by name. A second Other call with a known name returns the first copy
        /// and ignores its config, so each configuration needs a name of its own.
        /// </summary>
        private readonly Dictionary<string, Runner> others = new Dictionary<string, Runner>();
        private readonly int port;
        private StandInServer crm;
        private int crmPort;
        /// <summary>
        /// Every temp directory created, kept so Dispose can delete them all.
        /// </summary>
        private readonly List<string> dirs = new List<string>();

        public Site()
        {
            port = FreePort();
            Server = new StandInServer(port, Path.Combine(Root, "stubs", "seed.json"));
            Server.Start();
            Host = Create(true, s => s);
            // The first request through WeChat.ashx starts the host application, so Global.asax's
            // startup has run by the time tests use the site.
            Host.Request("WeChat.ashx", "", null);
        }

        /// <summary>Another copy of the site, without Global.asax, whose web.config is changed by config.</summary>
        public Runner Other(string name, Func<string, string> config)
        {
            if (!others.ContainsKey(name))
                others[name] = Create(false, config);
            return others[name];
        }

        public Runner TestModeHost
        {
            get { return Other("test", s => Setting(s, "Test", "true")); }
        }

        /// <summary>A copy of the site whose WeChat hosts don't answer, with a CRM of its own (a fresh stand-in) that holds no token.</summary>
        public Runner WeChatDownHost
        {
            get
            {
                // The CRM server is created on first use only and starts from the same seed, but
                // its state is separate from Server's.
                if (crm == null)
                {
                    crmPort = FreePort();
                    crm = new StandInServer(crmPort, Path.Combine(Root, "stubs", "seed.json"));
                    crm.Start();
                }
                // Two nested Setting calls: the inner one points the WeChat hosts at a closed
                // port, and the outer one points lanInterfaceUrl at the separate CRM.
                return Other("wechat-down", s => Setting(Setting(s, "standInUrl", "http://127.0.0.1:1/"), "lanInterfaceUrl", "http://127.0.0.1:" + crmPort + "/crm/"));
            }
        }

        public static string Setting(string config, string key, string value)
        {
            // Rewrites the value of every add element whose key matches exactly; if no element has
            // that key, the config comes back unchanged, so a misspelled key quietly leaves the
            // old value.
            return System.Text.RegularExpressions.Regex.Replace(config, "key=\"" + key + "\" value=\"[^\"]*\"", "key=\"" + key + "\" value=\"" + value + "\"");
        }

        /// <summary>What the stand-in kept under name after the count it had before, waiting up to 20 s.</summary>
        public List<JToken> KeptAfter(string name, int before, int count = 1)
        {
            // Polls every 100 ms, at most 200 times: with before 5 and count 3 it waits for 8
            // entries. On timeout it returns whatever arrived, so a short list fails in the
            // caller's indexing.
            for (int i = 0; i < 200 && Server.Kept(name).Count < before + count; i++)
                Thread.Sleep(100);
            return Server.Kept(name).Skip(before).ToList();
        }

        private Runner Create(bool withGlobal, Func<string, string> config)
        {
            string dir = Path.Combine(Path.GetTempPath(), "wechatproc-site-" + Guid.NewGuid().ToString("N"));
            dirs.Add(dir);
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            Directory.CreateDirectory(Path.Combine(dir, "WeChatData"));
            string web = Path.Combine(Root, "web");
            // The base config's fixed server address is turned into this fixture's port before
            // config runs, so config edits see the rewritten text.
            File.WriteAllText(Path.Combine(dir, "web.config"), config(File.ReadAllText(Path.Combine(web, "web.config")).Replace("127.0.0.1:8090", "127.0.0.1:" + port)));
            File.Copy(Path.Combine(web, "WeChat.ashx"), Path.Combine(dir, "WeChat.ashx"));
            File.Copy(Path.Combine(web, "WeChatData", "ListOfWhiteListPersonnel.TXT"), Path.Combine(dir, "WeChatData", "ListOfWhiteListPersonnel.TXT"));
            if (withGlobal)
                File.Copy(Path.Combine(web, "Global.asax"), Path.Combine(dir, "Global.asax"));
            File.WriteAllText(Path.Combine(dir, "OAuth.aspx"), OAuthPage);
            // Every DLL beside the tests goes into bin, since ApplicationHost loads Runner from
            // the new domain's bin directory.
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                File.Copy(dll, Path.Combine(dir, "bin", Path.GetFileName(dll)));
            return (Runner)ApplicationHost.CreateApplicationHost(typeof(Runner), "/", dir);
        }

        /// <summary>A page of the site that logs in through WeChatOAuth2 and shows the outcome.</summary>
        private const string OAuthPage = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
    void Page_Load(object sender, EventArgs e)
    {
        WeChatProc.WeChatOAuth2 oauth = new WeChatProc.WeChatOAuth2();
        if (Request.QueryString[""new""] == null)
        {
            string err = oauth.ZPageCallback(this, ""http://127.0.0.1/OAuth.aspx"");
            Response.Write(""err="" + err + "";user="" + Session[""user""]);
        }
        else
        {
            WeChatProc.WeChatOAuth2.ZReturnOpenId info;
            string msg;
            bool ok = oauth.ZPageCallbackNew(this, Request.Url.ToString(), out info, out msg);
            Response.Write(""ok="" + ok + "";msg="" + msg + "";info="" + Newtonsoft.Json.JsonConvert.SerializeObject(info));
        }
    }
</script>";

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // If no ancestor holds the file, GetDirectoryName eventually returns null and
            // Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "stubs", "seed.json")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port; the listener is stopped right away so the
            // server can bind it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        public void Dispose()
        {
            Server.Stop();
            if (crm != null)
                crm.Stop();
            // Deletion errors are swallowed, so one locked directory doesn't keep the rest from
            // being removed.
            foreach (string dir in dirs)
                try { Directory.Delete(dir, true); } catch (Exception) { }
        }
    }

    /// <summary>
    /// Ties the "site" name used by the test classes to one Site, which lives for the whole run and
    /// is disposed at its end.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }

    /// <summary>Runs inside the site's AppDomain.</summary>
    public class Runner : MarshalByRefObject
    {
        /// <summary>
        /// A null lease keeps the remoting proxy alive for the whole run, however long the tests
        /// take.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>A request through the site's pipeline; answers "status|Location|body".</summary>
        public string Request(string page, string query, string body)
        {
            StringWriter output = new StringWriter();
            TestRequest wr = new TestRequest(page, query, body, output);
            HttpRuntime.ProcessRequest(wr);
            // ProcessRequest can finish after it returns, so the call waits for EndOfRequest, at
            // most 30 s, before reading status and output.
            wr.Done.WaitOne(30000);
            return wr.Status + "|" + wr.Location + "|" + output;
        }

        /// <summary>Calls f inside a request of the site, as the site's pages call the library.</summary>
        public string Run(Func<string, string> f, string arg = "")
        {
            Stubs.StandInPrefixes.Register();
            // Library code that reads HttpContext.Current finds a request here; clearing it in
            // finally keeps the context from leaking into later work on this thread.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("default.aspx", "", new StringWriter()));
            try
            {
                return f(arg);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }

    public class TestRequest : SimpleWorkerRequest
    {
        /// <summary>
        /// A null body makes the request a GET; any body, even empty, makes it a POST.
        /// </summary>
        private readonly byte[] body;
        public readonly ManualResetEvent Done = new ManualResetEvent(false);
        public int Status;
        public string Location = "";

        public TestRequest(string page, string query, string body, TextWriter output) : base(page, query, output)
        {
            this.body = body == null ? null : Encoding.UTF8.GetBytes(body);
        }

        public override string GetHttpVerbName()
        {
            return body == null ? "GET" : "POST";
        }

        public override string GetKnownRequestHeader(int index)
        {
            // A preloaded body needs its length and a content type, or the runtime would not read
            // it as the request's entity.
            if (body != null && index == HeaderContentLength)
                return body.Length.ToString();
            if (body != null && index == HeaderContentType)
                return "text/xml";
            return base.GetKnownRequestHeader(index);
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return body;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return body != null;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Status = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            // Location is captured whether the runtime sends it as a known header or by name.
            if (index == HeaderLocation)
                Location = value;
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name == "Location")
                Location = value;
        }

        public override void EndOfRequest()
        {
            // Releases the wait in Runner.Request once the runtime has finished the response.
            Done.Set();
        }
    }
}
