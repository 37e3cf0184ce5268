/*
 * Checks libfuze round trips. A decryptor's connection parameter serves as the key for the
 * encryptor and then for the decryptor itself. Files are encrypted and decrypted in place, and a
 * stream is encrypted to a file and decrypted back into a byte array. Calls fail without a
 * context, after Clear, or with a different key.
 */
using System.IO;
using libfuze_clr;
using Xunit;

namespace Galvitor.Tests
{
    public class LibfuzeTests
    {
        [Fact]
        public void EncryptedFilesComeBackWithTheSameKey()
        {
            var plain = System.Text.Encoding.UTF8.GetBytes("firmware image 0123456789");
            var file = Path.GetTempFileName();
            var stream = Path.GetTempFileName();
            File.WriteAllBytes(file, plain);
            var enc = new libfuzeEnc();
            var dec = new libfuzeDec();
            Assert.True(enc.Create() && dec.Create());
            Assert.NotEqual("", enc.GetConnectionParameter());
            // This key is shared by both contexts: the encryptor connects with it now, and the
            // decryptor later.
            var key = dec.GetConnectionParameter();
            Assert.True(enc.Connect(key) && enc.IsConnected());
            Assert.True(enc.EncryptFile(file));
            Assert.True(enc.EncryptStreamToFile(plain, stream));
            Assert.DoesNotContain("firmware", File.ReadAllText(file));
            Assert.DoesNotContain("firmware", File.ReadAllText(stream));

            Assert.True(dec.Connect(key));
            byte[] buffer = null;
            Assert.True(dec.DecryptFileToStream(stream, ref buffer));
            Assert.Equal(plain, buffer);
            Assert.True(dec.DecryptFile(file));
            Assert.Equal(plain, File.ReadAllBytes(file));
            Assert.False(dec.DecryptFileToStream(file + ".missing", ref buffer));
        }

        [Fact]
        public void WrongKeyOrNoContextFails()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "data");
            var enc = new libfuzeEnc();
            var dec = new libfuzeDec();
            // Destory runs before any Create, so there is no context: Connect fails and the
            // parameter is empty.
            enc.Destory();
            Assert.False(enc.Connect("k1"));
            Assert.Equal("", enc.GetConnectionParameter());
            Assert.True(enc.Create() && enc.Connect("k1") && enc.EncryptFile(file));
            Assert.True(dec.Create() && dec.Connect("k2"));
            Assert.False(dec.DecryptFile(file));
            // Clear drops the connection, so encrypting fails afterwards even though the context
            // exists.
            enc.Clear();
            Assert.False(enc.IsConnected());
            Assert.False(enc.EncryptFile(file));
        }
    }
}
