/*
 * Builds Upgrader records from dynamically typed input. Parse copies each field across, picks the
 * module label for the requested language, and wraps the upgrade file name and protocol in a
 * WebFile marked for zip. GetList applies Parse to each item of a sequence.
 */
#region namespace
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using Galvitor.Net.Web;
#endregion

namespace Galvitor.Tool.Ota
{
    public class Upgrader
    {
        // 设备ID
        public string id { get; set; }

        /// <summary>
        /// This ftp default applies only when an Upgrader is created directly; Parse replaces it
        /// with a WebFile that takes its protocol from the input.
        /// </summary>
        public WebFile upgradeFile { get; set; } = new WebFile { protocol = "ftp" };

        /// <summary>
        /// 产品密钥
        /// </summary>
        public string ProductKey { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// OTA升级文件路径
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// OTA升级组件名称
        /// </summary>
        public string module { get; set; }

        /// <summary>
        /// 升级必须的参数
        /// </summary>
        public string @params { get; set; }

        /// <summary>
        /// 升级时间
        /// </summary>
        public string time { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string size { get; set; }

        /// <summary>
        /// 升级版本
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 升级的描述
        /// </summary>
        public string description { get; set; }

        public static Upgrader Parse(dynamic o, string lang)
        {
            // A module value such as "A#B" holds two labels: the part before the first '#' is the
            // default label and the part after it is the English one. A value without '#' serves
            // as both.
            string moduleCN = o.module.Contains("#") ? o.module.Split('#')[0] : o.module;
            string moduleEN = o.module.Contains("#") ? o.module.Split('#')[1] : o.module;
            // Only the exact lang "en-GB" gets the second label; any other value, including null,
            // gets the first. Size is converted to a string because the input may hold a number.
            Upgrader u = new Upgrader()
            {
                id = o.id,
                ProductKey = o.ProductKey,
                DeviceName = o.DeviceName,
                fileName = o.fileName,
                module = lang == "en-GB" ? moduleEN : moduleCN,
                @params = o.@params,
                time = o.time,
                version = o.version,
                size = o.size.ToString(),
                description = o.description,
                upgradeFile = new WebFile
                {
                    fileName = o.upgradeFile,
                    protocol = o.protocol,
                    zipMethod = "zip"
                }
            };
            return u;
        }

        public static List<Upgrader> GetList(dynamic lst, string lang)
        {
            // Items keep their input order, and an empty input gives an empty list.
            List<Upgrader> l = new List<Upgrader>();
            foreach (dynamic p in lst)
                l.Add(Upgrader.Parse(p, lang));
            return l;
        }
    }
}
