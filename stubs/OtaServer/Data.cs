using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace OtaServer
{
    /// <summary>
    /// The server's data: data.json beside the program; what the requests record is appended to records.log.
    /// </summary>
    public class Data
    {
        public JObject Root { get; private set; }

        public static string Dir => AppDomain.CurrentDomain.BaseDirectory;

        public static Data Load()
        {
            return new Data { Root = JObject.Parse(File.ReadAllText(Path.Combine(Dir, "data.json"))) };
        }

        public JObject this[string name] => (JObject)Root[name];

        public void Record(string line)
        {
            lock (this)
                File.AppendAllText(Path.Combine(Dir, "records.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + line + Environment.NewLine);
        }
    }
}
