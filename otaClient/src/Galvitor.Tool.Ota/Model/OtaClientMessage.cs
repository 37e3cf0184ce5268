/*
 * Wraps an incoming client message as a parsed topic, a device upgrade request read from the JSON
 * payload, and a fresh response object for the handler to fill.
 */
using Galvitor.Acs.Core.Events;
using Galvitor.Acs.Core.Http;
using Galvitor.Utils;

namespace Galvitor.Tool.Ota {
    public class ClientMessage {
        public Topic Topic { get; set; }
        public static ClientMessage Parse(AcsClientMessage msg) {
            // The dynamic JSON result is converted to DeviceUpgraderRequest at run time by the
            // assignment. The response is always a new empty object.
            var request = new ClientMessage { Topic = Topic.Parse(msg.Topic), Request = DynamicJson.Parse(msg.Payload) };
            request.Response = new DeviceUpgraderResponse();
            return request;
        }
        public DeviceUpgraderRequest Request { get; set; } = new DeviceUpgraderRequest();
        public DeviceUpgraderResponse Response { get; set; } = new DeviceUpgraderResponse();
    }
}
