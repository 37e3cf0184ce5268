/*
 * Tests the core messaging layer offline: topic building and parsing round trips, typed request
 * and response event args, DynamicJson conversions and dotted version comparison. One test needs
 * the mosquitto broker and mosquitto_sub on the path: it publishes a response through a real
 * client and reads it back from a subscriber process.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Galvitor.Acs.Core;
using Galvitor.Acs.Core.Events;
using Galvitor.Acs.Core.Http;
using Galvitor.Acs.Core.Regions;
using Galvitor.Model;
using Galvitor.Utils;
using Xunit;

namespace Galvitor.Tests
{
    public class AcsCoreTests
    {
        /// <summary>
        /// Shared device identity, so every expected topic carries /la/la60/c1 after its type
        /// segment.
        /// </summary>
        static readonly DefaultDeviceOptions device = new DefaultDeviceOptions { ProductKey = "la", DeviceName = "la60", ClientId = "c1" };

        [Fact]
        public void RequestTopicAndReplyTopic()
        {
            // A thing.event method becomes a /sys topic with the dots turned into path segments,
            // and its reply topic adds _reply to the last segment.
            var r = new AcsRequest("{\"id\":\"7\",\"method\":\"thing.event.property.post\"}", device);
            Assert.Equal("/sys/la/la60/c1/thing/event/property/post", r.Topic.ToString());
            Assert.Equal("/sys/la/la60/c1/thing/event/property/post_reply", r.ResponseTopic.ToString());
            // A method outside the known request types, here thing.combine.x, is expected under
            // /ext instead of /sys.
            Assert.Equal("/ext/la/la60/c1/thing/combine/x", new AcsRequest(new Request { method = "thing.combine.x" }, device).Topic.ToString());
        }

        [Fact]
        public void TopicParseAgainstSerialize()
        {
            // Parse, then serialize, must give back the same string; a trailing set_reply yields
            // MethodType SET with Reply true.
            var t = Topic.Parse("/sys/la/la60/c1/thing/service/reboot/set_reply");
            Assert.True(t.Reply);
            Assert.Equal(new object[] { TopicType.sys, "la", "la60", "c1", ThingType.thing, RequestType.Service, "reboot", MethodType.SET },
                new object[] { t.TopicType, t.ProductKey, t.DeviceName, t.ClientId, t.Thing, t.RequestType, t.Identifier, t.MethodType });
            Assert.Equal("/sys/la/la60/c1/thing/service/reboot/set_reply", t.ToString());

            var d = Topic.Parse("/ota/la/la60/c1/device/upgrader");
            Assert.Equal(new object[] { TopicType.ota, ThingType.device, RequestType.None, "upgrader", MethodType.None, false },
                new object[] { d.TopicType, d.Thing, d.RequestType, d.Identifier, d.MethodType, d.Reply });
            Assert.Equal("/ota/la/la60/c1/device/upgrader", d.ToString());
            // An /ota inform_reply topic is expected to serialize as device/upgrade, so this parse
            // is deliberately not a round trip.
            Assert.Equal("/ota/la/la60/c1/device/upgrade", Topic.Parse("/ota/la/la60/c1/device/inform_reply").ToString());
        }

        [Fact]
        public async Task ResponseArrivesOnReplyTopic()
        {
            var port = Local.FreePort();
            // The broker runs on a fresh free port, and WaitPort blocks until it accepts
            // connections before anything connects.
            using (var broker = Local.Start("mosquitto", "-p " + port))
            {
                try
                {
                    Local.WaitPort(port);
                    var topic = new Topic().WithMethod("device.upgrader").WithDeviceOptions(device);
                    // With -C 1 the subscriber exits after one message, and with -W 20 it gives up
                    // after 20 seconds, so ReadLine cannot hang forever.
                    using (var sub = Local.Start("mosquitto_sub", $"-h 127.0.0.1 -p {port} -C 1 -W 20 -t /ota/la/la60/c1/device/upgrader_reply", true))
                    {
                        // MQTT does not deliver a non-retained message to a client that subscribes
                        // later, so the subscriber gets a second to subscribe before the publish.
                        Thread.Sleep(1000);
                        var args = new RequestEventArgs("{}", topic, new DefaultAcsClient("127.0.0.1", port));
                        // The response is expected on the request topic plus _reply, which is the
                        // topic the subscriber listens on.
                        await args.ResponseAsync("{\"code\":200}");
                        Assert.Equal("{\"code\":200}", sub.StandardOutput.ReadLine());
                    }
                }
                finally { broker.Kill(); }
            }
        }

        [Fact]
        public void TypedRequestAndResponseModels()
        {
            var topic = Topic.Parse("/sys/la/la60/c1/thing/event/property/post");
            // The typed args deserialize the payload into RequestModel and split the topic's
            // method into thing, request type, identifier and method type.
            var req = new RequestEventArgs<Request, Response>("{\"id\":\"5\",\"method\":\"thing.event.property.post\"}", topic, new DefaultAcsClient("127.0.0.1"));
            Assert.Equal("5", req.RequestModel.id);
            Assert.Equal(new object[] { ThingType.thing, RequestType.Event, "property", MethodType.POST },
                new object[] { req.Method.ThingType, req.Method.RequestType, req.Method.Identifier, req.Method.MethodType });
            var res = new ResponseEventArgs<Response>("{\"id\":\"5\",\"code\":404}", topic);
            Assert.Equal(404, res.ResponseModel.code);
        }

        public class Item { public string name { get; set; } public int n { get; set; } }

        [Fact]
        public void DynamicJsonConversions()
        {
            // One document covers each conversion: escaped member names, string comparison,
            // numeric casts, a missing member, a byte array and a list of objects.
            dynamic o = DynamicJson.Parse("{\"params\":\"127.0.0.1:9\",\"data\":{\"result\":\"AA\",\"state\":2,\"time\":\"2024-01-02 03:04:05\",\"bytes\":[1,2,255]},\"list\":[{\"name\":\"a\",\"n\":1},{\"name\":\"b\",\"n\":2}]}");
            Assert.Equal("127.0.0.1:9", o.@params);
            Assert.True(o.data.result == "AA");
            Assert.Equal(2, (int)o.data.state);
            Assert.Equal("2024-01-02 03:04:05", o.data.time);
            // A member that is absent reads as null rather than throwing.
            Assert.Null(o.data.missing);
            // A JSON array of numbers converts to byte[]; the server's Bytes helper relies on this
            // to send keys and hashes.
            byte[] bytes = o.data.bytes;
            Assert.Equal(new byte[] { 1, 2, 255 }, bytes);
            var names = new List<string>();
            foreach (var i in o.list) names.Add(i.name);
            Assert.Equal(new[] { "a", "b" }, names);
            // A JSON array of objects converts to a typed list by property name.
            List<Item> items = o.list;
            Assert.Equal(2, items[1].n);
            Assert.Equal("{\"name\":\"a\",\"n\":1}", DynamicJson.Serialize(items[0]));
        }

        [Fact]
        public void VersionCheckComparesDottedNumbers()
        {
            // Check is true when the first version is at least the second: a leading V is ignored,
            // parts compare as numbers (10 > 9), and a missing trailing part counts as lower.
            Assert.True(Version.Check("1.2.0", "1.2.0"));
            Assert.True(Version.Check("V1.10", "V1.9"));
            Assert.False(Version.Check("1.2", "1.2.1"));
            Assert.True(Version.Check("2.0", "1.9.9"));
        }
    }
}
