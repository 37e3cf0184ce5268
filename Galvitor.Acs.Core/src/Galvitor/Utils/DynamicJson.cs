/*
 * Wraps a Json.NET token for dynamic access. Leaves unwrap to plain values, JSON null and missing
 * members give null, and objects and arrays stay wrapped.
 */
using System;
using System.Collections;
using System.Dynamic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galvitor.Utils
{
    /// <summary>
    /// 动态 JSON: 成员访问, 叶子为普通值, 数组可枚举, 可转换为类型对象
    /// </summary>
    public class DynamicJson : DynamicObject, IEnumerable
    {
        private readonly JToken token;

        private DynamicJson(JToken token)
        {
            this.token = token;
        }

        public static dynamic Parse(string json)
        {
            // DateParseHandling.None keeps date-like strings as strings instead of turning them
            // into DateTime.
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return Wrap(JToken.ReadFrom(reader));
        }

        public static string Serialize(object o)
        {
            // A wrapper is serialized through its token, so it comes out as its JSON rather than
            // as the wrapper's own members.
            return JsonConvert.SerializeObject(o is DynamicJson d ? d.token : o);
        }

        private static object Wrap(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
                return null;
            // A leaf gives its CLR value, for example a JSON integer arrives as a long, so callers
            // can compare it directly.
            return token is JValue v ? v.Value : new DynamicJson(token);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Returning true makes a missing member, or member access on an array or value, yield
            // null instead of a binder exception.
            result = token is JObject o ? Wrap(o[binder.Name]) : null;
            return true;
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            // An int index reads an array element; any other index is turned into a property name
            // with ToString.
            result = Wrap(indexes[0] is int i ? token[i] : token[indexes[0].ToString()]);
            return true;
        }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            // A cast to DynamicJson or an interface it implements returns the wrapper itself; any
            // other target type is converted by ToObject.
            result = binder.Type.IsInstanceOfType(this) ? this : token.ToObject(binder.Type);
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            // Children are wrapped the same way; for an object they are its properties.
            return token.Children().Select(Wrap).GetEnumerator();
        }

        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }
    }
}
