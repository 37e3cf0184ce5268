/*
 * Sends requests to a remote request-manager service over one shared WCF client and returns or
 * reports what the service answers. Each call builds a _base object with a method name and
 * anonymous params, serialises it through ToString, sends it with client.Request, parses the JSON
 * reply with DynamicJson and reads its data member. The identity, MCU ID check and upgrade-history
 * calls first create a fresh TripleDES key and IV, encrypt every string argument and send the key
 * and IV with the ciphertext; the board-info and lookup calls send plain values. The status values
 * "AA" and "OK" mark success, and failures are reported through the events on
 * TSingBaseEntity<MakeOfflineFile>.
 */
using Galvitor.Utils;
using MakeFileModel.ServiceReference1;
using System;
using System.IO.Compression;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace MakeFileModel
{
    public  class wcfModel
    {
        /// <summary>
        /// One client is created with the instance and reused by every request method in this
        /// class.
        /// </summary>
        ServiceReference1.RequestManagerClient client = new ServiceReference1.RequestManagerClient();
        /// <summary>
        /// Replaced by each encrypting call, so it only ever holds the provider of the most recent
        /// such request.
        /// </summary>
        TripleDESCryptoServiceProvider tdes;

        public string GetSystemName()
        {
            try
            {
                string systemname = string.Empty;
                using (ManagementClass mygetClass = new ManagementClass("Win32_ComputerSystem"))
                using (ManagementObjectCollection instances = mygetClass.GetInstances())
                {
                    // If WMI returns several instances, the last one's userName wins.
                    foreach (ManagementObject mg in instances)
                    {
                        // When userName is null, for example with no logged-on user, ToString
                        // throws and the catch returns "unknown".
                        systemname = (mg["userName"]).ToString();
                    }
                }
                return systemname;
            }
            catch
            {
                return "unknown";
            }

        }

        public bool SendIndentify(string psmsg)
        {
            try
            {
                //通讯前加密
                //创建加密对象
                tdes = new TripleDESCryptoServiceProvider();
                //自动生成加密所用的密钥
                tdes.GenerateKey();
                // A new key and IV per call means each request carries its own key material in the
                // params built below.
                tdes.GenerateIV();
                byte[] encryptedMessage = EncryAndDecrypt.Instance.EncryptText(psmsg, tdes.Key, tdes.IV);
                _base remotemethod = new _base();
                remotemethod.method = "test.RoleCheck";
                remotemethod.@params = new { message = encryptedMessage, key = tdes.Key, iv = tdes.IV };
                string jstr = remotemethod.ToString();
                ////认证过程
                dynamic t = DynamicJson.Parse(client.Request(jstr));
                // Only the exact result "AA" yields true; any exception, such as an unreachable
                // service, is reported through ErrorMsgEvent and also yields false.
                if (t.data.result == "AA")
                {

                    return true;
                }


                return false;
            }
            catch (Exception ex)
            {
                TSingBaseEntity<MakeOfflineFile>.Instance.ErrorMsgEvent?.Invoke("远程服务没有启动！" + ex.Message);
                return false;
            }

        }
        /// <summary> 检查mcuid及机号是否已经被申请
        /// 
        /// </summary>
        /// <param name="mcuid"></param>
        /// <param name="machineid"></param>
        /// <returns></returns>
        public object CheckMcuid(string mcuid, string machineid,bool ifbind)
        {
            try
            {
                //通讯前加密
                //创建加密对象
                tdes = new TripleDESCryptoServiceProvider();
                //自动生成加密所用的密钥
                tdes.GenerateKey();
                tdes.GenerateIV();
                byte[] encryptedMachineid = EncryAndDecrypt.Instance.EncryptText(machineid, tdes.Key, tdes.IV);
                byte[] encryptedMcuid = EncryAndDecrypt.Instance.EncryptText(mcuid, tdes.Key, tdes.IV);

                _base remotemethod = new _base();
                remotemethod.method = "test.McuIDCheck";
                remotemethod.@params = new { mcuid = encryptedMcuid, machineid = encryptedMachineid, ifbind, key = tdes.Key, iv = tdes.IV };
                string jstr = remotemethod.ToString();
                ////认证过程
                dynamic t = DynamicJson.Parse(client.Request(jstr));
                // The result is read as a string; on "AA" the reply also carries its own encrypt,
                // key and iv fields, which are used to decrypt the returned text.
                string checkkey = t.data.result;
                if (checkkey == "AA")
                {
                    byte[] encrypt = t.data.encrypt;
                    byte[] iv = t.data.iv;
                    byte[] key = t.data.key;
                    byte[] md5Codes = t.data.md5Codes;
                    string tstr1 = EncryAndDecrypt.Instance.DecryptText(encrypt, key, iv);
                    // Keeps only the text before the first NUL, dropping trailing zero padding;
                    // for example "ABC\0\0" becomes "ABC".
                    string[] tstr = tstr1.Split('\0');
                    // On success callers get result, text and md5Codes; otherwise they get the raw
                    // reply data, or result "Error" after an exception, so they must handle all
                    // three shapes.
                    return new { result = checkkey, text = tstr[0], md5Codes };
                }

                return t.data;
            }
            catch (Exception ex)
            {
                TSingBaseEntity<MakeOfflineFile>.Instance.ErrorMsgEvent("mcuid密文回传异常或者远程断开连接！" + ex.Message);
                return new { result = "Error" };
            }

        }
        public void UpGradeHistory(string MachineID, string Mcuid, string UnitName, string FileName)
        {
            try
            {
                tdes = new TripleDESCryptoServiceProvider();
                //自动生成加密所用的密钥
                tdes.GenerateKey();
                tdes.GenerateIV();
                // The logged-on user name, or "unknown", is sent encrypted with the other upgrade
                // fields.
                string systemname = GetSystemName();
                byte[] tmachineID = EncryAndDecrypt.Instance.EncryptText(MachineID, tdes.Key, tdes.IV);
                byte[] tUnitname = EncryAndDecrypt.Instance.EncryptText(UnitName, tdes.Key, tdes.IV);
                byte[] tMcuid = EncryAndDecrypt.Instance.EncryptText(Mcuid, tdes.Key, tdes.IV);
                byte[] tFileName = EncryAndDecrypt.Instance.EncryptText(FileName, tdes.Key, tdes.IV);
                byte[] tsystemname = EncryAndDecrypt.Instance.EncryptText(systemname, tdes.Key, tdes.IV);

                _base remotemethod = new _base();
                remotemethod.method = "test.UpGradeHistroy";
                remotemethod.@params = new { mcuid = tMcuid, machineid = tmachineID, unitName = tUnitname, fileName = tFileName, systemName = tsystemname, key = tdes.Key, iv = tdes.IV };
                string jstr = remotemethod.ToString();
                ////认证过程 

                dynamic t = DynamicJson.Parse(client.Request(jstr));
                // The outcome is only reported through operateEvent; the method returns nothing,
                // so callers cannot see whether the upload succeeded.
                if (t.data.result == "OK")
                {
                    TSingBaseEntity<MakeOfflineFile>.Instance.operateEvent(string.Format("上传{0}{1} {2}升级记录成功！", UnitName, FileName, Mcuid));
                }
                else
                    TSingBaseEntity<MakeOfflineFile>.Instance.operateEvent(string.Format("上传{0}{1} {2}升级记录失败！", UnitName, FileName, Mcuid));
            }
            catch (Exception ex)
            {

                TSingBaseEntity<MakeOfflineFile>.Instance.ErrorMsgEvent("解析升级服务器数据错误！" + ex);
            }

        }


        /// <summary>
        /// Nothing is encrypted and there is no try/catch, so exceptions from the client or from
        /// JSON parsing reach the caller.
        /// </summary>
        public object ModifyStm32Info(string productType, string machineType, 
            string machineID, string boardType, string mcuid, string unitName, string canid,string fileName)
        {
            _base remotemethod = new _base();
            remotemethod.method = "test.ModifyStm32BoardInfo";
            remotemethod.@params = new { productType, machineType, machineID, boardType, mcuid, unitName, canid, fileName };
            string jstr = remotemethod.ToString();
            // The request JSON is echoed to operateEvent before sending.
            TSingBaseEntity<MakeOfflineFile>.Instance.operateEvent?.Invoke(jstr);
            dynamic t = DynamicJson.Parse(client.Request(jstr));
            return t.data;
        }

        public object GetStm32Info(string productType, string machineType,string machineID)
        {
            _base remotemethod = new _base();
            remotemethod.method = "test.GetStm32BoardInfo";
            remotemethod.@params = new { productType, machineType, machineID };
            string jstr = remotemethod.ToString();
            // The request is logged before sending, as in ModifyStm32Info.
            TSingBaseEntity<MakeOfflineFile>.Instance.operateEvent.Invoke(jstr);
            //认证过程 
            dynamic t = DynamicJson.Parse(client.Request(jstr));
            return t.data;
            
        }


        /// <summary>
        /// The mcuid is sent unencrypted and the request is not logged.
        /// </summary>
        public object GetSnCodeBymcuid(string Mcuid)
        {
            _base remotemethod = new _base();
            remotemethod.method = "test.GetSnCodeByMcuid";
            remotemethod.@params = new { mcuid = Mcuid };
            string jstr = remotemethod.ToString();
            //认证过程 
            dynamic t = DynamicJson.Parse(client.Request(jstr));
            return t.data;
        }

        /// <summary>
        /// No params are set, so the request carries only the method name.
        /// </summary>
        public object GetProductAndMacTypeSets()
        {
            _base remotemethod = new _base();
            remotemethod.method = "test.GetProductAndMacType";
            string jstr = remotemethod.ToString();
            //认证过程 
            dynamic t = DynamicJson.Parse(client.Request(jstr));
            return t.data;
        }
    }
}
