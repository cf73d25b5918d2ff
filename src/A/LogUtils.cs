using System;
using System.IO;

namespace Assets.A
{
    public class LogUtils
    {
        private static readonly LogUtils instance = new LogUtils();
        private readonly string path = Path.Combine(Path.GetTempPath(), "Assembly-CSharp.log");

        public static LogUtils GetInstance()
        {
            return instance;
        }

        public void WriteLog(string msg)
        {
            try
            {
                lock (this)
                    File.AppendAllText(path, DateTime.Now.ToString("HH:mm:ss ") + msg + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
