/*
 * Builds an offline package folder in the layout the packaging window writes, then tests it two
 * ways. The first test encrypts the zipped folder and opens it again through App.OpenPack,
 * expecting identical files. The second sets App.Is0ffline and runs UpgradeEngine entirely from
 * the folder. The package content is copied from the OtaServer build output's files directory, so
 * this class needs that build to exist even though it starts no server. Each instance works in its
 * own GUID-named temp folder, and Dispose clears the static offline flags and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Galvitor.Acs.Core.Model;
using Galvitor.Tool.Ota;
using Galvitor.Utils;
using Xunit;

namespace Galvitor.Tests
{
    /// <summary>
    /// the offline package as Window2 writes it, App's offline start, and the upgrade from it with no server
    /// </summary>
    public class OfflineTests : IDisposable
    {
        /// <summary>
        /// Module names carry two language forms split by '#'; GetList with "zh-CN" keeps the part
        /// before the '#'.
        /// </summary>
        const string upgraders = "[{\"id\":\"u1\",\"ProductKey\":\"la\",\"DeviceName\":\"la60\",\"module\":\"主控#Main\",\"params\":\"127.0.0.1:9000\",\"size\":4096,\"version\":\"1.0\",\"upgradeFile\":\"127.0.0.1:18751/files/upgrader/StandInUpgrader.zip\",\"protocol\":\"http\"}]";
        /// <summary>
        /// Both files have parentModule 主控#Main, so filtering by the upgrader's module puts both in
        /// one pack request.
        /// </summary>
        const string files = "[{\"id\":\"f1\",\"ProductKey\":\"la\",\"DeviceName\":\"la60\",\"fileName\":\"main_1.1.zip\",\"parentModule\":\"主控#Main\",\"module\":\"主控板#Main board\",\"size\":1024,\"version\":\"1.1\",\"versionCtrl\":\"V1.1;\",\"state\":1,\"tag\":1,\"upgradeFile\":\"main_1.1.zip\",\"protocol\":\"http\"},"
            + "{\"id\":\"f2\",\"ProductKey\":\"la\",\"DeviceName\":\"la60\",\"fileName\":\"power_1.1.zip\",\"parentModule\":\"主控#Main\",\"module\":\"电源板#Power board\",\"size\":1024,\"version\":\"1.1\",\"versionCtrl\":\"V1.1;\",\"state\":1,\"tag\":1,\"upgradeFile\":\"power_1.1.zip\",\"protocol\":\"http\"}]";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "ota-offline-" + Guid.NewGuid().ToString("N"));

        public OfflineTests()
        {
            Local.RegisterWcfContracts();
            // TEMP is set only when the environment lacks it, to the system temp path; an existing
            // value is left as it is.
            if (Environment.GetEnvironmentVariable("TEMP") == null)
                Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath());
        }

        /// <summary>the package folder as Window2.Button_Click_1 writes it</summary>
        private string LayOutPackage()
        {
            var pack = Directory.CreateDirectory(Path.Combine(dir, "pack")).FullName;
            var downloads = Path.Combine(ServerFixture.Dir, "files");
            Directory.CreateDirectory(Path.Combine(pack, "Upgrader"));
            Directory.CreateDirectory(Path.Combine(pack, "UpgraderFile"));
            List<UpgraderFile> fileList = UpgraderFile.GetList(DynamicJson.Parse(files), "zh-CN");
            File.WriteAllText(Path.Combine(pack, "UpgraderFile.txt"), DynamicJson.Serialize(fileList));
            File.WriteAllText(Path.Combine(pack, "id.txt"), "LA60-0001");
            // Each archive is copied under its upgradeFile.fileName, so the list and the folder
            // name the same files; File.Copy throws if a source archive is missing from the
            // server's files directory.
            fileList.ForEach(f => File.Copy(Path.Combine(downloads, f.upgradeFile.fileName), Path.Combine(pack, "UpgraderFile", f.upgradeFile.fileName)));
            File.WriteAllText(Path.Combine(pack, "Upgrader.txt"), DynamicJson.Serialize(Upgrader.GetList(DynamicJson.Parse(upgraders), "zh-CN")));
            File.Copy(Path.Combine(downloads, "upgrader", "StandInUpgrader.zip"), Path.Combine(pack, "Upgrader", "StandInUpgrader.zip"));
            File.WriteAllText(Path.Combine(pack, "encrypt.di"), "LA60-0001|{\"result\":\"OK\"}");
            return pack;
        }

        [Fact]
        public void PackageEncryptedThenOpenedByTheOfflineStart()
        {
            var pack = LayOutPackage();
            var zip = Path.Combine(dir, "pack.pd");
            // CreateFromDirectory throws if the target zip already exists; the per-instance GUID
            // folder keeps it new.
            ZipFile.CreateFromDirectory(pack, zip);
            // EncryptFile removes pack.pd and writes pack.pdb. The check that the first two
            // characters are not "PK", the zip signature, shows the output is no longer a plain
            // zip.
            FileCrypto.EncryptFile(zip);
            Assert.False(File.Exists(zip));
            var pdb = zip + "b";
            Assert.NotEqual("PK", File.ReadAllText(pdb).Substring(0, 2));

            // OpenPack leaves the .pdb in place and returns a folder whose files, nested ones
            // included, match the originals byte for byte.
            var opened = App.OpenPack(pdb);
            Assert.True(File.Exists(pdb));
            foreach (var name in new[] { "Upgrader.txt", "UpgraderFile.txt", "id.txt", "encrypt.di", "Upgrader/StandInUpgrader.zip", "UpgraderFile/main_1.1.zip" })
                Assert.Equal(File.ReadAllBytes(Path.Combine(pack, name)), File.ReadAllBytes(Path.Combine(opened, name)));

            // the keyed overloads report a missing source or a wrong key
            Assert.False(FileCrypto.EncryptFile(zip, zip + "k", "k1"));
            // The zip was deleted by the earlier EncryptFile, so the call above returns false;
            // here the .pdb exists and encrypting with k1 succeeds, and decrypting that output
            // with k2 then returns false.
            Assert.True(FileCrypto.EncryptFile(pdb, zip + "k", "k1"));
            Assert.False(FileCrypto.DecryptFile(zip + "k", zip, "k2"));
        }

        [Fact]
        public void UpgradeFromThePackageWithNoServer()
        {
            // These statics point the engine at the package folder instead of the server; Dispose
            // resets them for the other tests.
            App.Is0ffline = true;
            App.offlinePackpath = LayOutPackage();
            var engine = new UpgradeEngine();
            var steps = new EngineTests.Steps(engine);
            string clientId = null;
            // The handler is attached before Init so that it is in place whichever stage raises
            // the client id.
            engine.ClientIdReceived += id => clientId = id;
            engine.Init();
            // what UclDevice and UclUpgrade1 read from the package
            List<Upgrader> upgraderList = DynamicJson.Parse(File.ReadAllText(TmpPath.CombinePath(App.offlinePackpath, "Upgrader.txt")));
            engine.PassRequest(EngineTests.Dll(upgraderList[0]));
            // Until gathers progress items up to the first one that matches; any negative step is
            // a failure, so the run must end on 104. Afterwards the client id must equal the text
            // of id.txt, and encrypt.di must have been copied into engine.tmpPath.
            Assert.Equal(104, steps.Until(d => d.step == 104 || d.step < 0).Last().step);
            Assert.Equal(File.ReadAllText(Path.Combine(App.offlinePackpath, "id.txt")), clientId);
            Assert.True(File.Exists(Path.Combine(engine.tmpPath, "encrypt.di")));

            List<UpgraderFile> fileList = DynamicJson.Parse(File.ReadAllText(TmpPath.CombinePath(App.offlinePackpath, "UpgraderFile.txt")));
            // a second upgrade in the same connection copies the same files again
            for (int i = 0; i < 2; i++)
            {
                // Each pack request reports step 105 once per file, named module_version.bin, then
                // a final "all"; for example, module 主控板 at version 1.1 gives 主控板_1.1.bin, not the
                // archive name main_1.1.zip.
                engine.PassRequest(EngineTests.Pack(fileList.FindAll(p => p.parentModule == upgraderList[0].module)));
                var seen = steps.Until(d => d.modulef == "all" || d.step < 0);
                Assert.Equal(new[] { "主控板_1.1.bin", "电源板_1.1.bin", "all" }, seen.Where(d => d.step == 105).Select(d => d.modulef));
            }

            // a corrupt archive in the package fails its module only
            File.WriteAllText(Path.Combine(App.offlinePackpath, "UpgraderFile", "power_1.1.zip"), "not a zip");
            // With the power archive corrupt, only 电源板 reports step -6, the main board still
            // reaches 105, and "all" is still sent.
            engine.PassRequest(EngineTests.Pack(fileList.FindAll(p => p.parentModule == upgraderList[0].module)));
            var corrupt = steps.Until(d => d.modulef == "all");
            Assert.Equal(new[] { "电源板" }, corrupt.Where(d => d.step == -6).Select(d => d.module));
            Assert.Equal(new[] { "主控板_1.1.bin", "all" }, corrupt.Where(d => d.step == 105).Select(d => d.modulef));

            // a package without its upgrader fails the download
            File.Delete(Path.Combine(App.offlinePackpath, "Upgrader", "StandInUpgrader.zip"));
            // Without its upgrader archive, the dll request ends on step -2.
            engine.PassRequest(EngineTests.Dll(upgraderList[0]));
            Assert.Equal(-2, steps.Until(d => d.step < 0).Last().step);
        }

        public void Dispose()
        {
            // The offline flags are static and shared by every test, so they are restored here.
            App.Is0ffline = false;
            App.offlinePackpath = null;
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }
    }
}
