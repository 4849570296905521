// Stand-in for BFLogFactory, the maker's logging library (not served): one timestamped entry of
// the arguments per call, in the daily file of the writer's name under the log.path setting.
using System;
using System.Configuration;
using System.Linq;
using BravaLia.Pub;

namespace BFLogFactory
{
    public class LogWriter
    {
        private readonly string name;

        public LogWriter(string name)
        {
            this.name = name;
        }

        public void Info(params object[] args)
        {
            Write("INFO", args);
        }

        public void Error(params object[] args)
        {
            Write("ERROR", args);
        }

        private void Write(string level, object[] args)
        {
            DateTime now = DateTime.Now;
            string text = string.Join(" | ", args.Select(a => a == null || a is string || a is Exception
                ? Convert.ToString(a) : Newtonsoft.Json.JsonConvert.SerializeObject(a)));
            DailyLogFileWriter w = new DailyLogFileWriter(ConfigurationManager.AppSettings["log.path"], name);
            w.Write(now.ToString("yyyy-MM-dd"), now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + text + "\r\n");
            w.Close();
        }
    }
}
