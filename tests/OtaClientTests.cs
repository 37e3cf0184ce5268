/*
 * Checks, with no server, how server JSON is parsed into Upgrader and UpgraderFile lists and how
 * an ACS message becomes a ClientMessage. The theory runs the same data in two languages and shows
 * which module fields follow the language and which do not.
 */
using Galvitor.Acs.Core.Events;
using Galvitor.Acs.Core.Model;
using Galvitor.Tool.Ota;
using Galvitor.Utils;
using Xunit;

namespace Galvitor.Tests
{
    public class OtaClientTests
    {
        const string upgraders = "[{\"id\":\"1\",\"ProductKey\":\"la\",\"DeviceName\":\"la60\",\"module\":\"主控#Main\",\"params\":\"127.0.0.1:9000\",\"size\":10,\"version\":\"1.0\",\"upgradeFile\":\"files/up.zip\",\"protocol\":\"http\"}]";
        const string files = "[{\"id\":\"2\",\"ProductKey\":\"la\",\"DeviceName\":\"la60\",\"fileName\":\"main_1.1.zip\",\"parentModule\":\"主控#Main\",\"module\":\"主控板#Main board\",\"size\":20,\"version\":\"1.1\",\"versionCtrl\":\"V1;\",\"state\":1,\"tag\":2,\"upgradeFile\":\"la/main_1.1.zip\",\"protocol\":\"http\"}]";

        [Theory]
        [InlineData("zh-CN", "主控", "主控板")]
        [InlineData("en-GB", "Main", "Main board")]
        public void UpgradersAndFilesParsedInTheLanguage(string lang, string upgraderModule, string fileModule)
        {
            var u = Upgrader.GetList(DynamicJson.Parse(upgraders), lang)[0];
            var f = UpgraderFile.GetList(DynamicJson.Parse(files), lang)[0];
            Assert.Equal(upgraderModule, u.module);
            // u.module and f.moduleEN take the language's side of the '#' split, while f.module
            // stays 主控板 in both languages.
            Assert.Equal(u.module, f.parentModule);
            Assert.Equal(fileModule, f.moduleEN);
            Assert.Equal("主控板", f.module);
            // JSON numbers for size come back as strings ("10", "20"), while state and tag stay
            // ints.
            Assert.Equal(new object[] { "10", "http", "files/up.zip" }, new object[] { u.size, u.upgradeFile.protocol, u.upgradeFile.fileName });
            Assert.Equal(new object[] { 1, 2, "20", "la/main_1.1.zip" }, new object[] { f.state, f.tag, f.size, f.upgradeFile.fileName });
        }

        [Fact]
        public void ClientMessageParsesTopicAndRequest()
        {
            // The payload has no method, so "device.upgrader" comes from the last two topic
            // segments, and the client id is the segment after the product key and the device
            // name.
            var m = ClientMessage.Parse(new AcsClientMessage("/ota/la/la60/c1/device/upgrader",
                "{\"id\":\"3\",\"params\":{\"identifier\":\"dll\",\"args\":\"127.0.0.1:9000:true\",\"value\":[{\"module\":\"主控板\",\"version\":\"1.1\",\"file\":{\"protocol\":\"http\",\"fileName\":\"a.zip\"}}]}}"));
            Assert.Equal(new object[] { "c1", "upgrader" }, new object[] { m.Topic.ClientId, m.Topic.Identifier });
            Assert.Equal(new object[] { "3", "device.upgrader", "dll" }, new object[] { m.Request.id, m.Request.method, m.Request.@params.identifier });
            Assert.Equal("a.zip", m.Request.@params.value[0].file.fileName);
            // A value entry with no state is given "none", and the Response is built with non-null
            // data.
            Assert.Equal("none", m.Request.@params.value[0].state);
            Assert.NotNull(m.Response.data);
        }
    }
}
