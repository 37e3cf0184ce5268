/*
 * Runs the OtaServer stub under mono once per test collection, waits until both its ports accept
 * connections, and kills it when the collection ends. Dir finds the stub's build output for the
 * same configuration and framework folders as this test assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Galvitor.Tests
{
    /// <summary>
    /// stubs/OtaServer, started with mono from its own build output for the tests that call it
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const int Port = 18750, DownloadPort = 18751;
        private readonly Process process;

        public static string Dir
        {
            get
            {
                var bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
                // For a base directory of <root>/tests/bin/Debug/net48/, the trailing '/' is
                // trimmed, four Parent steps reach <root>, and the result is
                // <root>/stubs/OtaServer/bin/Debug/net48.
                return Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "stubs", "OtaServer", "bin", bin.Parent.Name, bin.Name);
            }
        }

        public ServerFixture()
        {
            Local.RegisterWcfContracts();
            // records.log is removed before the server starts, so Records shows only this run;
            // File.Delete does not throw when the file is absent.
            File.Delete(Path.Combine(Dir, "records.log"));
            process = Local.Start("mono", "\"" + Path.Combine(Dir, "OtaServer.exe") + "\"", true);
            Local.WaitPort(Port);
            Local.WaitPort(DownloadPort);
        }

        /// <summary>
        /// Returns an empty string until the server has written its first record.
        /// </summary>
        public string Records => File.Exists(Path.Combine(Dir, "records.log")) ? File.ReadAllText(Path.Combine(Dir, "records.log")) : "";

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
