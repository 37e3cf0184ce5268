/*
 * Runs the upgrade engine, Vsnctr and Operation online against the server fixture and the device
 * upgrader. Each engine test feeds DeviceUpgraderRequest objects to PassRequest and reads the
 * published response data in arrival order through Steps. Connected brings an engine past step
 * 104, and later requests reuse that engine and its queue. Dll and Pack build the requests. Files
 * sets the global App.Permission role before building a Vsnctr, so the role decides which versions
 * and files the server data yields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galvitor.Acs.Core.Model;
using Galvitor.Auth;
using Galvitor.Auth.Operation;
using Galvitor.Tool.Ota;
using Galvitor.Tool.Ota.ServiceReference2;
using Galvitor.Utils;
using Xunit;

namespace Galvitor.Tests
{
    /// <summary>
    /// online: the upgrade engine, Vsnctr and Operation against stubs/OtaServer and stubs/Upgrader
    /// </summary>
    [Collection("server")]
    public class EngineTests
    {
        /// <summary>
        /// Gives access to the lines the server recorded, which OperationLogReachesTheServer
        /// searches.
        /// </summary>
        private readonly ServerFixture server;

        public EngineTests(ServerFixture server)
        {
            this.server = server;
            if (Environment.GetEnvironmentVariable("TEMP") == null)
                Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath());
            // The engine is driven online; Dll puts this flag into its connection args as "true".
            App.Is0ffline = false;
        }

        /// <summary>the steps that UpgradeEngine publishes, in order</summary>
        internal class Steps
        {
            /// <summary>
            /// Collects the data of each PublishResponse as it is raised; the blocking queue lets
            /// Until wait for responses that arrive on other threads.
            /// </summary>
            private readonly BlockingCollection<DeviceUpgraderResponse.Data> queue = new BlockingCollection<DeviceUpgraderResponse.Data>();

            public Steps(UpgradeEngine engine)
            {
                engine.PublishResponse += r => queue.Add(r.data);
            }

            public List<DeviceUpgraderResponse.Data> Until(Func<DeviceUpgraderResponse.Data, bool> last)
            {
                var seen = new List<DeviceUpgraderResponse.Data>();
                // The 30-second wait applies to each item, not to the whole call. The result ends
                // with the first item that satisfies last, and items after it stay queued for the
                // next call. On timeout the exception lists the steps seen so far.
                while (queue.TryTake(out var d, TimeSpan.FromSeconds(30)))
                {
                    seen.Add(d);
                    if (last(d))
                        return seen;
                }
                throw new TimeoutException(string.Join(",", seen.Select(s => s.step)));
            }
        }

        internal static DeviceUpgraderRequest Dll(Upgrader u)
        {
            var request = new DeviceUpgraderRequest();
            request.@params.identifier = "dll";
            // Address, port and the online flag joined with ':'.
            request.@params.args = "127.0.0.1:9000:" + (App.Is0ffline ? "false" : "true");
            // One value, carrying the upgrader's own file, module and version.
            request.@params.value = new[] { new DeviceUpgraderRequest.Value { file = u.upgradeFile, module = u.module, version = u.version } };
            return request;
        }

        internal static DeviceUpgraderRequest Pack(IEnumerable<UpgraderFile> files)
        {
            // A "pack" request carries one value per upgrade file and leaves args unset.
            return new DeviceUpgraderRequest
            {
                @params = new DeviceUpgraderRequest.Params
                {
                    identifier = "pack",
                    value = files.Select(f => new DeviceUpgraderRequest.Value { module = f.module, version = f.version, file = f.upgradeFile }).ToArray()
                }
            };
        }

        private static List<Upgrader> Upgraders()
        {
            // The server returns the upgraders of la/la60 as a JSON array, which DynamicJson turns
            // into the list that Upgrader.GetList reads.
            return Upgrader.GetList(DynamicJson.Parse(new SessionManagerClient().QryUpgrader("la", "la60")), App.Language);
        }

        private static Vsnctr Files(string role, string clientId = "")
        {
            // The role is global program state, so it must be set before the Vsnctr is built and
            // queried.
            App.Permission = new Permission { rname = role };
            return new Vsnctr(new Device { ProductKey = "la", DeviceName = "la60", ClientId = clientId }, "主控");
        }

        /// <summary>Init, then "dll" for the upgrader: returns the engine once step 104 is reached</summary>
        private static UpgradeEngine Connected(out Steps steps, out List<DeviceUpgraderResponse.Data> seen, out string clientId)
        {
            var engine = new UpgradeEngine();
            steps = new Steps(engine);
            // A lambda cannot capture an out parameter, so the handler writes to a local that is
            // copied out once the steps have arrived.
            string id = null;
            engine.ClientIdReceived += c => id = c;
            engine.Init();
            engine.PassRequest(Dll(Upgraders()[0]));
            // Stops at step 104, or at the first negative step, which marks an error.
            seen = steps.Until(d => d.step == 104 || d.step < 0);
            clientId = id;
            return engine;
        }

        [Fact]
        public void ConnectLoadsTheUpgraderAndConnectsTheDevice()
        {
            Connected(out _, out var seen, out var clientId);
            // A connect publishes 102, 103, 107, 110 and 104 in that order; the client id and
            // module versions come from the device's settings.
            Assert.Equal(new[] { 102, 103, 107, 110, 104 }, seen.Select(d => d.step));
            Assert.Equal("LA60-0001", clientId);
            Assert.Equal("1.0", seen.Single(d => d.step == 107).version["主控板_main"]);

            var engine = new UpgradeEngine();
            var steps = new Steps(engine);
            engine.Init();
            // Loading the upgrader of module 备用 ends in step -2.
            engine.PassRequest(Dll(Upgraders().Single(u => u.module == "备用")));
            Assert.Equal(-2, steps.Until(d => d.step < 0).Last().step);
        }

        [Fact]
        public void UpgradeEncryptsLoadsAndStartsPerModule()
        {
            var engine = Connected(out var steps, out _, out _);
            // For role 2, V1.1 has two files. The expected data shows one step 106 per module,
            // three steps 108, and a step 105 for each file and then for "all"; every value's
            // state becomes upgradeSuccess.
            engine.PassRequest(Pack(Files("2").GetUpgraderFileLstForVersionCtrl("V1.1;")));
            var seen = steps.Until(d => d.modulef == "all" || d.step < 0);
            Assert.Equal(new[] { "主控板", "电源板" }, seen.Where(d => d.step == 106).Select(d => d.module));
            Assert.Equal(3, seen.Count(d => d.step == 108));
            Assert.Equal(new[] { "主控板_1.1.bin", "电源板_1.1.bin", "all" }, seen.Where(d => d.step == 105).Select(d => d.modulef));
            Assert.Equal(new[] { "upgradeSuccess", "upgradeSuccess" }, engine.request.@params.value.Select(v => v.state));

            engine.PassRequest(Pack(Files("2").GetUpgraderFileLstForVersionCtrl("V1.2;")));
            // V1.2 names 通讯板, which has no file, so the engine reports -6 with that module.
            var missing = steps.Until(d => d.step == -6);
            Assert.Equal("通讯板", missing.Last().module);

            // The same request later gives -8 with a 404 in its description; Until skips the items
            // before it.
            Assert.Equal(-8, steps.Until(d => d.step == -8 && d.desc != null && d.desc.Contains("404")).Last().step);
            engine.PassRequest(Pack(new UpgraderFile[0]));
            // An empty pack fails at once with a single negative step carrying String18.
            Assert.Equal(Tool.Ota.Properties.Resources.String18, steps.Until(d => d.step < 0).Single().desc);
        }

        [Fact] // the operation log
        public void OperationLogReachesTheServer()
        {
            var c = new Content();
            c.Add("la");
            c.Add("la60");
            c.Add("主控板_1.1.bin");
            // The server records "operation", the user and the log; the expected line shows the
            // content's items joined with '|'.
            Operation.StaticOperationLog(c);
            Assert.Contains("operation engineer la|la60|主控板_1.1.bin", server.Records);
        }

        [Fact]
        public void VersionsByRole()
        {
            // Role 2 sees every version, newest first; role 9 sees only V1.2, plus V1.1 once a
            // client id is given.
            Assert.Equal(new[] { "V1.2;", "V1.1;", "V1.0;" }, Files("2").GetVersionLst());
            Assert.Equal(new[] { "V1.2;" }, Files("9").GetVersionLst());
            Assert.Equal(new[] { "V1.2;", "V1.1;" }, Files("9", "LA60-0001").GetVersionLst());
        }

        [Fact]
        public void CombinedVersionsAndFilesOfAVersion()
        {
            var v = Files("8");
            // With true, a version is returned alone; with false, the combined code C-2024 expands
            // to the versions it stands for.
            Assert.Equal(new[] { "V1.1" }, v.GetVersionLstQuantitative("V1.1", true));
            Assert.Equal(new[] { "V1.1", "V1.0" }, v.GetVersionLstQuantitative("C-2024", false));
            Assert.Equal(new[] { "主控板", "电源板" }, v.GetUpgraderFileLstForVersionCtrl("V1.1;").Select(f => f.module));
            // Every file of la60 has parentModule 主控 exactly.
            Assert.DoesNotContain(v.GetUpgraderFileLstAll(), f => f.parentModule != "主控");
            var like = new Vsnctr(new Device { ProductKey = "cm", DeviceName = "cm320", ClientId = "" }, "主控");
            // cm320 also yields 主控扩展, which only a substring match on 主控 gives.
            Assert.Equal(new[] { "主控", "主控扩展" }, like.GetUpgraderFileLstAll().Select(f => f.parentModule));
        }
    }
}
