namespace WxPayAPI
{
    using System;
    using System.Configuration;
    using BravaLia.Pub;
    using System.Web;
    
    public class Log
    { 

        /// <summary>
        /// Evaluated on first use of Log; the application's folder is known outside a request too,
        /// so a background thread can log.
        /// </summary>
        public static string path = string.Concat(HttpRuntime.AppDomainAppPath, "logs");

        public static void Debug(string className, string content)
        {
            WriteLog(content);
        }
        public static void Info(string className, string content)
        {
        }
        public static void Error(string className, string content)
        {
        }

        public static void WriteLog(string sb)
        {
            DateTime time = DateTime.Now;
            DailyLogFileWriter logWrite = new DailyLogFileWriter(System.Configuration.ConfigurationManager.AppSettings["log.path"], "buybackLogsee");
            
              // Null content is written as an empty entry.
              logWrite.Write(time.ToString("yyyy-MM-dd"),sb!=null?sb:"");
            logWrite.Close();
        }
    }
}
