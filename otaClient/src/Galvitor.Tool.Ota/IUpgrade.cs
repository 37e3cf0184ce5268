using System;
using System.Collections.Generic;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 升级器插件接口, 由设备的升级动态库实现
    /// </summary>
    public interface IUpgrade
    {
        /// <summary>
        /// 错误 (模块, 描述)
        /// </summary>
        event Action<string, string> ErrorEvent;
        /// <summary>
        /// A free-text log line, carrying no module, unlike ErrorEvent and ProgressEvent.
        /// </summary>
        event Action<string> LogEvent;
        /// <summary>
        /// 进度 (模块, 1-100)
        /// </summary>
        event Action<string, int> ProgressEvent;
        /// <summary>
        /// 模块升级成功, 全部完成时为 "all"
        /// </summary>
        event Action<string> SuccessEvent;
        event Action<string> GetClientIdEvent;
        event Action<Dictionary<string, string>> GetVersionEvent;
        event Action<string> GetPUK2Event;

        bool Connect(string[] args);
        void Disconnect();
        void LoadFile(Galvitor.IO.File[] files);
        void Start();
    }
}
