/*
 * Settable identity of one device: product key, device name and client ID.
 */
namespace Galvitor
{
    /// <summary>
    /// 设备参数
    /// </summary>
    public interface IDeviceOptions
    {
        string ProductKey { get; set; }
        string DeviceName { get; set; }
        string ClientId { get; set; }
    }
}
