/*
 * Writes an offline configuration file. For each client ID in a semicolon-separated list it asks
 * wcfModel.GetStm32Info for board information and writes one "clientId|info" line for each
 * success. The three delegate fields report progress, results and per-ID failures to the caller.
 */
using System;
using System.IO;
using System.Linq;

namespace MakeFileModel
{
    /// <summary>
    /// 离线包: 获取板卡信息并写入配置文件
    /// </summary>
    public class MakeOfflineFile
    {
        public Action<string> ErrorMsgEvent;
        public Action<string> operateEvent;
        public Action<string> resultMsgEvent;

        /// <summary>
        /// 按客户ID获取板卡信息, 每行 "客户ID|信息" 写入 savePath
        /// </summary>
        public void IntialConfig(string productType, string machineType, string clientIds, string savePath)
        {
            var wcf = new wcfModel();
            // The file is overwritten and opened before any lookup, so a run in which every ID
            // fails leaves an empty file.
            using (var writer = new StreamWriter(savePath, false))
            {
                // Blank entries are dropped, so "a; b;;" queries a and b. A duplicate ID is
                // queried and written again.
                foreach (var clientId in clientIds.Split(';').Select(p => p.Trim()).Where(p => p != ""))
                {
                    try
                    {
                        operateEvent?.Invoke(string.Format("{0} {1} {2}", productType, machineType, clientId));
                        var info = wcf.GetStm32Info(productType, machineType, clientId);
                        writer.WriteLine(clientId + "|" + info);
                        resultMsgEvent?.Invoke(clientId + ": " + info);
                    }
                    catch (Exception ex)
                    {
                        // A failure for one ID is only reported, and the loop moves on to the
                        // next.
                        ErrorMsgEvent?.Invoke(clientId + ": " + ex.Message);
                    }
                }
            }
        }
    }
}
