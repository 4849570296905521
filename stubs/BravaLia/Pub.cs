// Stand-in for BravaLia.Pub, the maker's shared library (not served): only the members that the
// library calls, compiled into WeChatProc.
using System;
using System.IO;
using System.Text;

namespace BravaLia.Pub
{
    /// <summary>
    /// Appends text to the daily file "name_date.log" in the folder, creating the folder; a relative
    /// folder is taken from the application's base directory.
    /// </summary>
    public class DailyLogFileWriter
    {
        private static readonly object sync = new object();
        private readonly string folder;
        private readonly string name;

        public DailyLogFileWriter(string folder, string name)
        {
            this.folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            this.name = name;
        }

        public void Write(string date, string text)
        {
            lock (sync)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, name + "_" + date + ".log"), text, new UTF8Encoding(false));
            }
        }

        public void Close()
        {
        }
    }

    public class LogFileReader
    {
    }

    public class MyDbException : Exception
    {
    }

    public static class MathUtils
    {
        public static int Truncate(double value)
        {
            return (int)Math.Truncate(value);
        }
    }
}
