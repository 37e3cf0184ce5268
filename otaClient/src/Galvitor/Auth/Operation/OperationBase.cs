/*
 * Contracts for module operations. ModuleInfo names a module and its type. IOperation exposes the
 * devices an operation may touch and a logging hook. OperationBase stores the user's permission
 * and module for subclasses, which must implement OperationLog.
 */
using System.Collections.Generic;
using Galvitor.Tool.Ota;

namespace Galvitor.Auth.Operation
{
    public enum ModuleType
    {
        OTA
    }

    /// <summary>
    /// 模块信息
    /// </summary>
    public interface ModuleInfo
    {
        string ModuleName { get; }
        string ModuleVersion { get; }
        ModuleType ModuleType { get; }
    }

    /// <summary>
    /// 模块的操作
    /// </summary>
    public interface IOperation
    {
        Device[] ResourceDevices { get; }
        void OperationLog(Content log);
    }

    /// <summary>
    /// 操作基类: 用户权限下的模块
    /// </summary>
    public abstract class OperationBase : IOperation
    {
        protected readonly Permission permission;
        protected readonly ModuleInfo module;

        protected OperationBase(Permission permission, ModuleInfo module)
        {
            this.permission = permission;
            this.module = module;
        }

        /// <summary>
        /// Get-only and assigned nowhere else, so this is always an empty array, never null.
        /// </summary>
        public Device[] ResourceDevices { get; } = new Device[0];

        public abstract void OperationLog(Content log);
    }

    /// <summary>
    /// 操作日志内容, 以 '|' 分隔
    /// </summary>
    public class Content
    {
        private readonly List<string> items = new List<string>();

        public void Add(string item)
        {
            items.Add(item);
        }

        public override string ToString()
        {
            // Items are joined in the order added with no escaping: Add("a") and Add("b") give
            // "a|b", an item containing '|' cannot be told apart when split, and an empty Content
            // gives "".
            return string.Join("|", items);
        }
    }
}
