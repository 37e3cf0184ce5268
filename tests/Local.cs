/*
 * Test helpers for the local machine: a free loopback port, starting external processes, waiting
 * for a port to accept, and seeding Mono's WCF contract-name cache.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;

namespace Galvitor.Tests
{
    /// <summary>
    /// 测试辅助: 本机端口与外部进程
    /// </summary>
    static class Local
    {
        /// <summary>
        /// Mono's WCF finds a client's contract by its configuration name by scanning every loaded assembly's types,
        /// which fails on otaClient.exe here (its WPF types can't load without WPF). Hand it the contracts up front.
        /// </summary>
        public static void RegisterWcfContracts()
        {
            var configUtil = typeof(ChannelFactory).Assembly.GetType("System.ServiceModel.Configuration.ConfigUtil");
            // Returns silently when the internal type or field is absent, as on a runtime other
            // than Mono, or when the cache already holds entries, so a second call adds nothing.
            var cache = (IList)configUtil?.GetField("cached_named_config_types", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            if (cache == null || cache.Count > 0)
                return;
            var named = configUtil.Assembly.GetType("System.ServiceModel.Configuration.NamedConfigType");
            foreach (var assembly in new[] { typeof(Tool.Ota.App).Assembly, typeof(MakeFileModel.wcfModel).Assembly })
            {
                Type[] types;
                // Keeps whichever types did load, so a partly loadable assembly still gives its
                // contracts.
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                {
                    var contract = t.GetCustomAttribute<ServiceContractAttribute>(false);
                    // Only contracts that set ConfigurationName are registered, because that name
                    // is the key the lookup uses.
                    if (contract?.ConfigurationName == null)
                        continue;
                    // The entry type's constructor is not public, hence the nonPublic flag.
                    var entry = Activator.CreateInstance(named, true);
                    named.GetProperty("Category").SetValue(entry, Enum.Parse(named.GetProperty("Category").PropertyType, "Contract"));
                    named.GetProperty("Name").SetValue(entry, contract.ConfigurationName);
                    named.GetProperty("Type").SetValue(entry, t);
                    cache.Add(entry);
                }
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once, so the
            // caller can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static Process Start(string file, string args, bool redirect = false)
        {
            // UseShellExecute must be false for standard output to be redirected.
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = redirect });
        }

        public static void WaitPort(int port)
        {
            // Tries up to 100 times, 100 ms apart, roughly ten seconds in all, before giving up.
            for (var i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("port " + port);
        }
    }
}
