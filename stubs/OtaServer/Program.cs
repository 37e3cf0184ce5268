// Stand-in for the maker's OTA server, which can't be had here: a console program hosting the WCF
// RequestManager and SessionManager services on basicHttpBinding at the 127.0.0.1 address of its configuration,
// and the HTTP downloads of the files in the folder files/ beside it. It answers from its own data file
// (data.json beside it), each answer computed from the request and the data.
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;

namespace OtaServer
{
    [ServiceContract(Name = "IRequestManager", Namespace = "http://tempuri.org/")]
    public interface IRequestManager
    {
        [OperationContract(Action = "http://tempuri.org/IRequestManager/Request", ReplyAction = "http://tempuri.org/IRequestManager/RequestResponse")]
        string Request(string json);
    }

    static class Program
    {
        static void Main()
        {
            var baseAddress = new Uri(ConfigurationManager.AppSettings["baseAddress"]);
            var service = new Service(Data.Load());
            using (var host = new ServiceHost(service, baseAddress))
            {
                host.AddServiceEndpoint(typeof(IRequestManager), new BasicHttpBinding(), "RequestManager");
                host.AddServiceEndpoint(typeof(ISessionManager), new BasicHttpBinding(), "SessionManager");
                host.Open();
                Downloads.Start(Service.DownloadAddress);
                Console.WriteLine("OtaServer listening on " + baseAddress + " (Ctrl+C stops it)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
