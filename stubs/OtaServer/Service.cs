/*
 * Answers JSON requests shaped {id, method, params} by switching on the method name, and replies
 * {id, code 200, data} with the handler's result, or code 404 with null data for an unknown
 * method. Handlers read and write the shared Data store by table name. Some handlers decrypt
 * TripleDES fields with the key and IV sent in the same params. McuIDCheck binds an MCU id to a
 * machine id when ifbind is set, and answers BB with the bound machine when a different machine
 * asks for that id.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using Newtonsoft.Json.Linq;

namespace OtaServer
{
    /// <summary>
    /// RequestManager: dispatches {id, method, params} to the method's handler and answers {id, code, data}.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public partial class Service : IRequestManager
    {
        private readonly Data data;

        public Service(Data data)
        {
            this.data = data;
        }

        public string Request(string json)
        {
            var request = JObject.Parse(json);
            var p = request["params"] as JObject ?? new JObject();
            JToken result;
            switch ((string)request["method"])
            {
                case "test.RoleCheck": result = RoleCheck(p); break;
                case "test.McuIDCheck": result = McuIDCheck(p); break;
                case "test.UpGradeHistroy": result = UpGradeHistory(p); break;
                case "test.ModifyStm32BoardInfo": result = ModifyStm32BoardInfo(p); break;
                case "test.GetStm32BoardInfo": result = GetStm32BoardInfo(p); break;
                case "test.GetSnCodeByMcuid": result = new JObject { ["result"] = data["sn"][(string)p["mcuid"]] ?? "" }; break;
                case "test.GetProductAndMacType": result = new JObject { ["result"] = "OK", ["sets"] = data["productTypes"] }; break;
                case "system.qry.deviceInfo": result = data.Root["devices"]; break;
                case "auth.operationLog":
                    data.Record("operation " + p["user"] + " " + p["log"]);
                    result = new JObject { ["result"] = "OK" };
                    break;
                default: return new JObject { ["id"] = request["id"], ["code"] = 404, ["data"] = null }.ToString();
            }
            return new JObject { ["id"] = request["id"], ["code"] = 200, ["data"] = result }.ToString();
        }

        private static string Decrypt(JObject p, string name)
        {
            using (var tdes = new TripleDESCryptoServiceProvider { Key = (byte[])p["key"], IV = (byte[])p["iv"] })
            {
                var b = (byte[])p[name];
                return Encoding.UTF8.GetString(tdes.CreateDecryptor().TransformFinalBlock(b, 0, b.Length));
            }
        }

        /// <summary>byte[] as an array of numbers, which the client's DynamicJson converts back to byte[]</summary>
        private static JArray Bytes(byte[] b)
        {
            return new JArray(b.Select(x => (int)x));
        }

        private JToken RoleCheck(JObject p)
        {
            var user = Decrypt(p, "message");
            return new JObject { ["result"] = data["operators"][user] != null ? "AA" : "NO" };
        }

        private JToken McuIDCheck(JObject p)
        {
            var mcuid = Decrypt(p, "mcuid");
            var machine = Decrypt(p, "machineid");
            var mcuids = data["mcuids"];
            var bound = (string)mcuids[mcuid];
            if (bound != null && bound != machine)
                return new JObject { ["result"] = "BB", ["machineid"] = bound };
            if ((bool)p["ifbind"])
                mcuids[mcuid] = machine;
            using (var tdes = new TripleDESCryptoServiceProvider())
            using (var md5 = MD5.Create())
            {
                var text = Encoding.UTF8.GetBytes(machine + "\0" + mcuid);
                return new JObject
                {
                    ["result"] = "AA",
                    ["encrypt"] = Bytes(tdes.CreateEncryptor().TransformFinalBlock(text, 0, text.Length)),
                    ["key"] = Bytes(tdes.Key),
                    ["iv"] = Bytes(tdes.IV),
                    ["md5Codes"] = Bytes(md5.ComputeHash(Encoding.UTF8.GetBytes(mcuid + machine)))
                };
            }
        }

        private JToken UpGradeHistory(JObject p)
        {
            data.Record("history " + string.Join(" ", new[] { "mcuid", "machineid", "unitName", "fileName", "systemName" }.Select(n => Decrypt(p, n))));
            return new JObject { ["result"] = "OK" };
        }

        private static string BoardKey(JObject p)
        {
            return p["productType"] + "|" + p["machineType"] + "|" + p["machineID"];
        }

        private JToken ModifyStm32BoardInfo(JObject p)
        {
            var boards = data["boards"][BoardKey(p)] as JArray;
            if (boards == null)
                data["boards"][BoardKey(p)] = boards = new JArray();
            boards.Where(b => (string)b["boardType"] == (string)p["boardType"]).ToList().ForEach(b => b.Remove());
            boards.Add(p);
            return new JObject { ["result"] = "OK" };
        }

        private JToken GetStm32BoardInfo(JObject p)
        {
            var boards = data["boards"][BoardKey(p)];
            return new JObject { ["result"] = boards != null ? "OK" : "NO", ["boards"] = boards ?? new JArray() };
        }
    }
}
