/*
 * Abstract base for device services: it keeps the device options given to its constructor and
 * makes each subclass name its module and version.
 */
namespace Galvitor.Acs.Core
{
    /// <summary>
    /// 设备服务基类
    /// </summary>
    public abstract class DefaultIotServer
    {
        protected DefaultIotServer(IDeviceOptions deviceOptions)
        {
            PDeviceOptions = deviceOptions;
        }

        public IDeviceOptions PDeviceOptions { get; set; }

        public abstract string ModuleName { get; }

        public abstract string ModuleVersion { get; }
    }
}
