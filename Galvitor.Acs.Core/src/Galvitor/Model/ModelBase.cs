/*
 * Shared JSON message types. ModelBase serializes itself and parses text through DynamicJson.
 * Request and Response each take a fresh numeric id from Generate when created, and a Response
 * defaults to code 200.
 */
using Galvitor.Utils;

namespace Galvitor.Model
{
    public interface IRequest
    {
        string method { get; }
    }

    public interface IResponse
    {
    }

    /// <summary>
    /// JSON 模型基类
    /// </summary>
    public class ModelBase
    {
        public static dynamic Parse(string json)
        {
            return DynamicJson.Parse(json);
        }

        public override string ToString()
        {
            return DynamicJson.Serialize(this);
        }
    }

    public class Request : ModelBase, IRequest
    {
        public string id { get; set; } = Generate.NumID();
        public virtual string method { get; set; }
    }

    public class Response : ModelBase, IResponse
    {
        public string id { get; set; } = Generate.NumID();
        public int code { get; set; } = 200;
    }
}
