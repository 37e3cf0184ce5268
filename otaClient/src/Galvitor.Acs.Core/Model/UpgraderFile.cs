/*
 * Turns a collection of dynamic records into typed upgrade-file entries. GetList walks the records
 * and calls Parse once per item, keeping their order. Parse copies the fields and uses LangPart to
 * pick the language-specific half of '#'-separated module names. It also wraps the download name
 * in a WebFile with zip packing.
 */
using Galvitor.Net.Web;
using System.Collections.Generic;

namespace Galvitor.Acs.Core.Model
{
    public class UpgraderFile
    {
        public string id { get; set; }
        public string ProductKey { get; set; }
        public string DeviceName { get; set; }
        public string fileName { get; set; }
        public string parentModule { get; set; }
        public string module { get; set; }
        public string moduleEN { get; set; }
        public string time { get; set; }
        public string size { get; set; }
        public string version { get; set; }
        public string description { get; set; }
        public string versionCtrl { get; set; }
        public int tag { get; set; }
        public int state { get; set; }
        /// <summary>
        /// The ftp default only holds for instances built directly, because Parse replaces it with
        /// the record's own protocol.
        /// </summary>
        public WebFile upgradeFile { get; set; } = new WebFile { protocol = "ftp" };
        /// <summary>
        /// module "中文#English": module 取第一部分, moduleEN 与 parentModule 取语言对应的部分
        /// </summary>
        public static UpgraderFile Parse(dynamic o, string lang)
        {
            UpgraderFile f = new UpgraderFile();
            f.id = o.id;
            f.ProductKey = o.ProductKey;
            f.DeviceName = o.DeviceName;
            f.fileName = o.fileName;
            f.description = o.description;
            f.parentModule = LangPart(o.parentModule, lang);
            // Keeps the text before the first '#' whatever the language, so "A#B" gives "A".
            f.module = ((string)o.module).Split('#')[0];
            f.moduleEN = LangPart(o.module, lang);
            f.time = o.time;
            // ToString accepts a size given as either a number or a string.
            f.size = o.size.ToString();
            f.version = o.version;
            f.versionCtrl = o.versionCtrl;
            f.state = (int)o.state;
            f.tag = (int)o.tag;
            f.upgradeFile = new WebFile() { fileName = o.upgradeFile, protocol = o.protocol, zipMethod = "zip" };
            
            return f;
        }
        private static string LangPart(string module, string lang)
        {
            string[] parts = module.Split('#');
            // Only the exact value "en-GB" selects the second part: "A#B" gives "B" for "en-GB"
            // and "A" otherwise, and "A" alone always gives "A".
            return lang == "en-GB" && parts.Length > 1 ? parts[1] : parts[0];
        }

        public static List<UpgraderFile> GetList(dynamic lst, string lang)
        {
            List<UpgraderFile> list = new List<UpgraderFile>();
            foreach (dynamic o in lst)
            {
                list.Add(Parse(o, lang));
            }
            return list;
        }
    }
}
