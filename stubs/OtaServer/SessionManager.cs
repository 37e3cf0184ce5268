/*
 * Serves the session-manager WCF contract from the same Data store as the request dispatcher. Rows
 * of the upgraders, upgradeFiles and sessions tables match on ProductKey and DeviceName, while
 * combined versions, version-state lines and SN client lists are looked up by keys joined with
 * '|'. Download links are built from the downloadAddress app setting. QryUpgraderFiles1 keeps only
 * the quoted text of its condition and matches it against parentModule, either exactly against one
 * '#' part or as a substring. checkUpfile replaces the third field of a state line and records the
 * review.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using Newtonsoft.Json.Linq;

namespace OtaServer
{
    [ServiceContract(Name = "ISessionManager", Namespace = "http://tempuri.org/")]
    public interface ISessionManager
    {
        [OperationContract(Action = "http://tempuri.org/ISessionManager/QryUpgrader", ReplyAction = "http://tempuri.org/ISessionManager/QryUpgraderResponse")]
        string QryUpgrader(string ProductKey, string deviceName);

        [OperationContract(Action = "http://tempuri.org/ISessionManager/QryUpgraderFiles1", ReplyAction = "http://tempuri.org/ISessionManager/QryUpgraderFiles1Response")]
        string QryUpgraderFiles1(string ProductKey, string deviceName, string t);

        [OperationContract(Action = "http://tempuri.org/ISessionManager/GetVersionList1", ReplyAction = "http://tempuri.org/ISessionManager/GetVersionList1Response")]
        WcfResultOfArrayOfSessionaaaeXgKH72p GetVersionList1(string p, string d, string sid);

        [OperationContract(Action = "http://tempuri.org/ISessionManager/Getsanma", ReplyAction = "http://tempuri.org/ISessionManager/GetsanmaResponse")]
        string Getsanma(string p, string d, string s);

        [OperationContract(Action = "http://tempuri.org/ISessionManager/Getsanma1", ReplyAction = "http://tempuri.org/ISessionManager/Getsanma1Response")]
        string Getsanma1(string p, string d, string sid);

        [OperationContract(Action = "http://tempuri.org/ISessionManager/checkUpfile", ReplyAction = "http://tempuri.org/ISessionManager/checkUpfileResponse")]
        bool checkUpfile(string p, string d, string sid, string review);

        [OperationContract(Action = "http://tempuri.org/ISessionManager/Getsanma11", ReplyAction = "http://tempuri.org/ISessionManager/Getsanma11Response")]
        string Getsanma11(string fileName, string proxyIP);

        [OperationContract(Action = "http://tempuri.org/ISessionManager/ZppGetMatnrSernr", ReplyAction = "http://tempuri.org/ISessionManager/ZppGetMatnrSernrResponse")]
        string[] ZppGetMatnrSernr(string param);
    }

    [DataContract(Name = "WcfResultOfArrayOfSessionaaaeXgKH72p", Namespace = "http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public class WcfResultOfArrayOfSessionaaaeXgKH72p
    {
        [DataMember]
        public Session[] ServiceResult { get; set; }
    }

    [DataContract(Name = "Session", Namespace = "http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public class Session
    {
        [DataMember]
        public string content { get; set; }
    }

    /// <summary>
    /// SessionManager: upgraders, upgrade files and their versions, by product key and device name.
    /// </summary>
    public partial class Service : ISessionManager
    {
        public static Uri DownloadAddress => new Uri(ConfigurationManager.AppSettings["downloadAddress"]);

        private JArray Table(string name) => (JArray)data.Root[name];

        private static bool Of(JToken row, string p, string d) => (string)row["ProductKey"] == p && (string)row["DeviceName"] == d;

        public string QryUpgrader(string ProductKey, string deviceName)
        {
            var rows = Table("upgraders").Where(u => Of(u, ProductKey, deviceName)).Select(u => (JObject)u.DeepClone()).ToList();
            // the upgrader's zip, downloaded with the row's protocol from this server
            rows.ForEach(u => u["upgradeFile"] = DownloadAddress.Authority + DownloadAddress.AbsolutePath + u["upgradeFile"]);
            return new JArray(rows).ToString();
        }

        /// <summary>t: the condition on parentModule, "= 'x'" (one of its '#' parts) or "like '%x%'"</summary>
        public string QryUpgraderFiles1(string ProductKey, string deviceName, string t)
        {
            var exact = t.TrimStart().StartsWith("=");
            var x = t.Substring(t.IndexOf('\'') + 1, t.LastIndexOf('\'') - t.IndexOf('\'') - 1).Replace("''", "'").Trim('%');
            return new JArray(Table("upgradeFiles").Where(f => Of(f, ProductKey, deviceName)
                && (exact ? ((string)f["parentModule"]).Split('#').Contains(x) : ((string)f["parentModule"]).Contains(x)))).ToString();
        }

        public WcfResultOfArrayOfSessionaaaeXgKH72p GetVersionList1(string p, string d, string sid)
        {
            var ids = sid.Split(';').Select(i => i.Trim()).Where(i => i != "").ToList();
            return new WcfResultOfArrayOfSessionaaaeXgKH72p
            {
                ServiceResult = Table("sessions").Where(s => Of(s, p, d) && ids.Contains((string)s["clientId"]))
                    .Select(s => new Session { content = (string)s["content"] }).ToArray()
            };
        }

        /// <summary>the version controls that a combined-version code stands for</summary>
        public string Getsanma(string p, string d, string s)
        {
            return string.Concat(((JArray)data["combined"][p + "|" + d + "|" + s] ?? new JArray()).Select(v => (string)v));
        }

        /// <summary>a version control's state line: "state|time|review|中文|English"</summary>
        public string Getsanma1(string p, string d, string sid)
        {
            return (string)data["versionStates"][p + "|" + d + "|" + sid] ?? "";
        }

        public bool checkUpfile(string p, string d, string sid, string review)
        {
            var line = Getsanma1(p, d, sid).Split('|');
            if (line.Length < 5)
                return false;
            line[2] = review;
            data["versionStates"][p + "|" + d + "|" + sid] = string.Join("|", line);
            data.Record("review " + p + " " + d + " " + sid + " " + review);
            return true;
        }

        public string Getsanma11(string fileName, string proxyIP)
        {
            return DownloadAddress.Scheme + "://" + proxyIP + ":" + DownloadAddress.Port + DownloadAddress.AbsolutePath + fileName;
        }

        /// <summary>the client ids that an SN stands for, each ending in ';'</summary>
        public string[] ZppGetMatnrSernr(string param)
        {
            return ((JArray)data["snClients"][param] ?? new JArray()).Select(c => c + ";").ToArray();
        }
    }
}
