/*
 * Reads endpoints from appSettings: DefaultEndpoint names one, and GetEndpoint looks up the key
 * "Endpoint.{name}", giving a null ServerUri when that key is absent.
 */
using System.Configuration;

namespace Galvitor.Acs.Core.Profile
{
    /// <summary>
    /// 服务端点, 读自程序配置: DefaultEndpoint 为端点名, Endpoint.{名} 为服务器地址
    /// </summary>
    public class DefaultProfile
    {
        public string DefaultEndpoint => ConfigurationManager.AppSettings["DefaultEndpoint"];

        public Endpoint GetEndpoint(string name)
        {
            return new Endpoint { ServerUri = ConfigurationManager.AppSettings["Endpoint." + name] };
        }
    }

    public class Endpoint
    {
        public string ServerUri { get; set; }
    }
}
