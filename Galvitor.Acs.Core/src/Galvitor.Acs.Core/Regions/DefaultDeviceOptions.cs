/*
 * Plain settable implementation of IDeviceOptions.
 */
namespace Galvitor.Acs.Core.Regions
{
    public class DefaultDeviceOptions : IDeviceOptions
    {
        public string ProductKey { get; set; }
        public string DeviceName { get; set; }
        public string ClientId { get; set; }
    }
}
