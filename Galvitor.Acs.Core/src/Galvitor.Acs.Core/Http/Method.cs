/*
 * Splits a dotted method string on '.' and fills in the thing type, request type, identifier and
 * optional method type of a Method.
 */
using System;
using System.Linq;

namespace Galvitor.Acs.Core.Http
{
    public enum TopicType { sys, ext, ota }

    public enum ThingType { thing, device, session }

    public enum RequestType { None, Disable, Enable, Event, Service, Sub, Combine, Message }

    public enum MethodType { None, SET, GET, POST }

    /// <summary>
    /// {thing}.{requestType}.{identifier}.{methodType}, device: device.{identifier}
    /// </summary>
    public class Method
    {
        public ThingType ThingType { get; set; }
        public RequestType RequestType { get; set; }
        public string Identifier { get; set; }
        public MethodType MethodType { get; set; }

        public static Method Parse(string method)
        {
            var splits = method.Split('.');
            // The first segment is parsed ignoring case, and an unknown name throws. For "device",
            // every later segment, dots included, becomes the identifier.
            var m = new Method { ThingType = (ThingType)Enum.Parse(typeof(ThingType), splits[0], true) };
            if (m.ThingType == ThingType.device)
            {
                m.Identifier = string.Join(".", splits.Skip(1));
                return m;
            }
            m.RequestType = (RequestType)Enum.Parse(typeof(RequestType), splits[1], true);
            var last = splits.Length - 1;
            // The last segment counts as a method type only when there are at least four segments
            // and it parses. "thing.service.a.b.get" gives Service, identifier "a.b" and GET.
            // "thing.event.post" has only three segments, so its identifier is "post" and
            // MethodType stays None.
            if (last > 2 && Enum.TryParse(splits[last], true, out MethodType methodType))
            {
                m.MethodType = methodType;
                m.Identifier = string.Join(".", splits.Skip(2).Take(last - 2));
            }
            else
            {
                m.Identifier = string.Join(".", splits.Skip(2));
            }
            return m;
        }
    }
}
