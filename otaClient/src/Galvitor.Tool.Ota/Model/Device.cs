/*
 * Identity of one device: product key, device name and client ID, all settable.
 */
namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 设备
    /// </summary>
    public class Device
    {
        public string ProductKey { get; set; }
        public string DeviceName { get; set; }
        public string ClientId { get; set; }
    }
}
