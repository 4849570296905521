/*
 * Starts, once per process, a background thread that runs WeChatBackgroundProc.AutoRollBackTrans.
 * The start is triggered by calling InitiateData or by reading CurrentDbId. initLock together with
 * the isInitiated flag keeps concurrent first callers from starting a second thread. IsBackground
 * lets the process exit without waiting for that thread.
 */
using System.Web;
using System.Threading;
using WeChatProc.WeChatMsg;

namespace WeChatProc.WeChatPlat
{
    public class WeChatPlatform
    {
        #region CurrentDbId

        private static int currentDbId;
        public static int CurrentDbId
        {
            get
            {
                InitiateData();
                return currentDbId;
            }
        }

        #endregion CurrentDbId

        public static void InitiateData()
        {
            lock (initLock)
            {
                if (!isInitiated)
                {
                    WeChatBackgroundProc.WriteToLog("2");
                    autoRollBackTransThread = new Thread(new WeChatBackgroundProc().AutoRollBackTrans);
                    autoRollBackTransThread.IsBackground = true;
                    autoRollBackTransThread.Start();
                    isInitiated = true;
                }
            }
        }

        static readonly object initLock = new object();
        static Thread autoRollBackTransThread;
        public static bool isInitiated;
     
    }
}
