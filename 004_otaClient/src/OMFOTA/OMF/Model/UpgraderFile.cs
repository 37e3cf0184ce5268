using Galvitor.Net.Web;
using System.Collections.Generic;

namespace Galvitor.Tool.Ota.Model
{
    public class UpgraderFile
    {
        public string id { get; set; }
        public string ProductKey { get; set; }
        public string DeviceName { get; set; }
        public string fileName { get; set; }
        public string parentModule { get; set; }
        public string module { get; set; }
        public string time { get; set; }
        public string size { get; set; }
        public string version { get; set; }
        public string description { get; set; }
        public string versionCtrl { get; set; }
        public int tag { get; set; }
        public int state { get; set; }
        public WebFile upgradeFile { get; set; } = new WebFile { protocol = "ftp" };
        public static UpgraderFile Parse(dynamic o)
        {
            UpgraderFile f = new UpgraderFile();
            f.id = o.id;
            f.ProductKey = o.ProductKey;
            f.DeviceName = o.DeviceName;
            f.fileName = o.fileName;
            f.description = o.description;
            f.parentModule = o.parentModule;
            f.module = o.module;
            f.time = o.time;
            f.size = o.size.ToString();
            f.version = o.version;
            f.versionCtrl = o.versionCtrl;
            f.state = (int)o.state;
            f.tag = (int)o.tag;
            f.upgradeFile = new WebFile() { fileName = o.upgradeFile, protocol = o.protocol, zipMethod = "zip" };
            
            return f;
        }
        public static List<UpgraderFile> GetList(dynamic lst)
        {
            List<UpgraderFile> list = new List<UpgraderFile>();
            foreach (dynamic o in lst)
            {
                list.Add(Parse(o));
            }
            return list;
        }
    }
}
