/*
 * Builds and parses slash-separated topic paths of up to eight segments plus an optional "_reply"
 * suffix. Parse splits a path and maps the segments onto the enum and string properties. Serialize
 * joins them back, ending with a fixed text substitution. The With methods change the instance in
 * place and return it, so calls can be chained before ToString.
 */
using System.Collections.Generic;

namespace Galvitor.Acs.Core.Http
{
    /// <summary>
    /// /${topicType}/${productKey}/${deviceName}/${clientId}/${thing}/${requestType}/${identifier}/${methodType}[_reply]
    /// 
    /// TopicType     // [ext|sys|ota]
    /// ProductKey
    /// DeviceName
    /// ClientId
    /// Thing       // [thing|device|session] 
    /// RequestType // [disable|enable|event|service|sub|combine|message]
    /// Identifier
    /// MethodType  // [set|get|post]
    /// Reply         // 消息处理
    /// </summary>
    public class Topic
    {
        /// <summary>
        /// Unset topics serialize with the "sys" prefix and the "thing" segment.
        /// </summary>
        public TopicType TopicType { get; set; } = TopicType.sys;
        public string ProductKey { get; set; }
        public string DeviceName { get; set; }
        public string ClientId { get; set; }
        public ThingType Thing { get; set; } = ThingType.thing;
        public RequestType RequestType { get; set; }
        public string Identifier { get; set; }
        public MethodType MethodType { get; set; }
        public bool Reply { get; set; } = false;

        /// <summary>
        /// Sys Topic: /sys/{productKey}/{deviceName}/{clientId}/thing/{reqType}/{identifier}/post
        /// Events: /sys/{productKey}/{deviceName}/{clientId}/thing/event/{identifier}/post
        /// </summary>       
        public Topic WithMethod(string method)
        {
            // Converts the text through Method.Parse, then applies the same mapping as the
            // overload below.
            return WithMethod(Method.Parse(method));
        }

        public Topic WithMethod(Method method)
        {
            // Combine requests take "ext" first; otherwise a device thing type gives "ota", and
            // everything else gives "sys".
            this.TopicType = method.RequestType == RequestType.Combine ? TopicType.ext
                : method.ThingType == ThingType.device ? TopicType.ota
                : TopicType.sys;
            Thing = method.ThingType;
            Identifier = method.Identifier;
            MethodType = method.MethodType;
            RequestType = method.RequestType;

            return this;
        }
        public Topic WithDeviceOptions(IDeviceOptions deviceOptions)
        {
            // Fills the three identity segments that sit between the topic type and the thing
            // segment.
            ProductKey = deviceOptions.ProductKey;
            DeviceName = deviceOptions.DeviceName;
            ClientId = deviceOptions.ClientId;
            return this;
        }

        public Topic WithReply(bool reply)
        {
            // This flag alone decides whether Serialize appends "_reply".
            Reply = reply;
            return this;
        }


        public static Topic Parse(string topic)
        {
            var result = new Topic();
            // The suffix is found anywhere in the string. Remove then cuts everything from it
            // onward.
            var replyIndex = topic.IndexOf("_reply");
            result.Reply = replyIndex > 0;
            string _topic = result.Reply ? topic.Remove(replyIndex) : topic;
            List<string> splits = new List<string>(_topic.Split(new char[] { '/' }));
            // Remove drops only the first empty entry, which is the one produced by the leading
            // slash: "/sys/a" gives ["sys","a"].
            splits.Remove("");
            string[] _splits = new string[8];
            // Pads to eight slots with null, so short topics index safely and their missing parts
            // fall to the defaults below.
            for (var i = 0; i < _splits.Length; ++i) _splits[i] = splits.Count > i ? splits[i] : null;
            result.TopicType = _splits[0] == "sys" ? TopicType.sys : _splits[0] == "ext" ? TopicType.ext : _splits[0] == "ota" ? TopicType.ota : TopicType.sys;
            result.ProductKey = _splits[1];
            result.DeviceName = _splits[2];
            result.ClientId = _splits[3];
            result.Thing = _splits[4] == "device" ? ThingType.device : _splits[4] == "session" ? ThingType.session : ThingType.thing;
            result.RequestType = _splits[5] == "disable" ? RequestType.Disable :
                _splits[5] == "enable" ? RequestType.Enable :
                _splits[5] == "event" ? RequestType.Event :
                _splits[5] == "service" ? RequestType.Service :
                _splits[5] == "sub" ? RequestType.Sub :
                _splits[5] == "combine" ? RequestType.Combine :
                _splits[5] == "message" ? RequestType.Message :
                default(RequestType);
            // Device topics carry the identifier in slot 5 instead of slot 6. For example,
            // "/ota/pk/dn/cid/device/inform" gives Identifier "inform".
            result.Identifier = _splits[4] == "device" ? _splits[5] : _splits[6];
            result.MethodType = _splits[7] == "set" ? MethodType.SET : _splits[7] == "get" ? MethodType.GET : _splits[7] == "post" ? MethodType.POST : default(MethodType);

            return result;
        }


        public override string ToString()
        {
            // RequestEventArgs.ResponseAsync sets Reply and then publishes to this string, so
            // replies get the "_reply" suffix.
            return Serialize(this);
        }

        public static string Serialize(Topic topic)
        {
            var topicType = topic.TopicType == TopicType.ext ? "ext" : topic.TopicType == TopicType.ota ? "ota" : "sys";
            // Disable and Enable add no slash, so the identifier follows them directly. The other
            // known types add "type/", and an unmatched value adds nothing.
            var reqType = topic.RequestType == RequestType.Disable ? "disable" : topic.RequestType == RequestType.Enable ? "enable" : topic.RequestType == RequestType.Event ? "event/" : topic.RequestType == RequestType.Service ? "service/" : topic.RequestType == RequestType.Sub ? "sub/" : topic.RequestType == RequestType.Message ? "message/" : topic.RequestType == RequestType.Combine ? "combine/" : "";
            var methodName = topic.MethodType == MethodType.SET ? "/set" : topic.MethodType == MethodType.GET ? "/get" : topic.MethodType == MethodType.POST ? "/post" : "";
            var reply = topic.Reply ? "_reply" : "";
            // When the request-type and method parts are empty and Reply is set, an identifier
            // "inform" ends in "inform_reply". Replace then turns that into "upgrade", giving
            // ".../device/upgrade".
            return $"/{topicType}/{topic.ProductKey}/{topic.DeviceName}/{topic.ClientId}/{ (topic.Thing == ThingType.device ? "device" : topic.Thing == ThingType.session ? "session" : "thing") }/{reqType}{topic.Identifier}{methodName}{reply}".Replace("inform_reply", "upgrade");
        }
    }
}
