/*
 * Checks the wcfModel client calls and MakeOfflineFile.IntialConfig against the OtaServer process
 * that ServerFixture starts, and checks what happens when no server answers. The constructor sends
 * the shared singleton's error, operate and result events into lists owned by each test instance,
 * so assertions can read the messages the calls raise. The offline class registers the contracts
 * itself and has no fixture, so its calls reach no server.
 */
using System.Collections.Generic;
using System.IO;
using MakeFileModel;
using Xunit;

namespace Galvitor.Tests
{
    /// <summary>
    /// Tests in the "server" collection share one ServerFixture, so the server starts once for all
    /// of them and xUnit does not run them in parallel with each other.
    /// </summary>
    [Collection("server")]
    public class MakeFileModelTests
    {
        private readonly ServerFixture server;
        private readonly List<string> errors = new List<string>();
        private readonly List<string> operations = new List<string>();

        public MakeFileModelTests(ServerFixture server)
        {
            this.server = server;
            // The singleton outlives this test instance, so the handlers are assigned with '='
            // rather than added with '+='; this replaces whatever a previous test set and keeps
            // messages in this instance's lists.
            var events = TSingBaseEntity<MakeOfflineFile>.Instance;
            events.ErrorMsgEvent = errors.Add;
            events.operateEvent = operations.Add;
            // Result messages and operate messages both go into operations, so operations[0] can
            // come from either event.
            events.resultMsgEvent = operations.Add;
        }

        [Fact]
        public void OperatorIdentification()
        {
            Assert.True(new wcfModel().SendIndentify("engineer"));
            Assert.False(new wcfModel().SendIndentify("stranger"));
        }

        [Fact]
        public void McuidBoundThenRefusedToAnotherMachine()
        {
            // The third argument is true on the first call and false on the second; the first
            // binds MCU-0100 to LA60-0100 and returns "AA" with a 16-byte MD5 digest, and the
            // second asks about another machine and gets "BB".
            dynamic c = new wcfModel().CheckMcuid("MCU-0100", "LA60-0100", true);
            Assert.Equal("AA", c.result);
            Assert.Equal("LA60-0100", c.text);
            Assert.Equal(16, c.md5Codes.Length);
            dynamic refused = new wcfModel().CheckMcuid("MCU-0100", "LA60-0200", false);
            Assert.Equal("BB", refused.result);
        }

        [Fact]
        public void UpgradeHistoryRecorded()
        {
            new wcfModel().UpGradeHistory("LA60-0001", "MCU-0001", "主控板", "main_1.0.3.bin");
            // The server appends one line per history call to records.log, and Records reads that
            // line back; in the line the mcuid comes before the machine id, the reverse of the
            // argument order.
            Assert.Contains("history MCU-0001 LA60-0001 主控板 main_1.0.3.bin", server.Records);
            Assert.Contains("升级记录成功", operations[0]);
        }

        [Fact]
        public void BoardInfoModifiedThenReadBack()
        {
            dynamic r = new wcfModel().ModifyStm32Info("LA", "LA60", "LA60-0300", "power", "MCU-0300", "电源板", "07", "power_2.0.bin");
            Assert.Equal("OK", r.result);
            dynamic info = new wcfModel().GetStm32Info("LA", "LA60", "LA60-0300");
            Assert.Equal("OK", info.result);
            Assert.Equal("07", info.boards[0].canid);
            // An unknown machine id comes back as result "NO" rather than as an exception.
            Assert.Equal("NO", ((dynamic)new wcfModel().GetStm32Info("LA", "LA60", "unknown")).result);
        }

        [Fact]
        public void SnCodeAndProductTypeSets()
        {
            Assert.Equal("SN-LA60-0001", ((dynamic)new wcfModel().GetSnCodeBymcuid("MCU-0001")).result);
            dynamic sets = new wcfModel().GetProductAndMacTypeSets();
            Assert.Equal("CM-640", sets.sets.CM[1]);
        }

        [Fact]
        public void IntialConfigWritesBoardInfoPerClientId()
        {
            var path = Path.GetTempFileName();
            // Client ids are split on ';' and empty entries are dropped, so "LA60-0001;;unknown;"
            // writes two lines, each starting with its id and '|'; the known id carries its board
            // data and the unknown one the "NO" result.
            TSingBaseEntity<MakeOfflineFile>.Instance.IntialConfig("LA", "LA60", "LA60-0001;;unknown;", path);
            var lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("LA60-0001|", lines[0]);
            Assert.Contains("main_1.0.2.bin", lines[0]);
            Assert.Contains("\"NO\"", lines[1]);
            Assert.Empty(errors);
        }
    }

    public class MakeFileModelOfflineTests
    {
        [Fact]
        public void NoServerAnswering()
        {
            Local.RegisterWcfContracts();
            var errors = new List<string>();
            TSingBaseEntity<MakeOfflineFile>.Instance.ErrorMsgEvent = errors.Add;
            Assert.False(new wcfModel().SendIndentify("engineer"));
            // With no server, SendIndentify returns false and CheckMcuid returns result "Error"
            // instead of throwing; together the two calls leave two error messages.
            Assert.Equal("Error", ((dynamic)new wcfModel().CheckMcuid("MCU-0001", "LA60-0001", false)).result);
            Assert.Equal(2, errors.Count);
        }
    }
}
