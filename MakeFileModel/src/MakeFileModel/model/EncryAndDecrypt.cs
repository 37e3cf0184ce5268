/*
 * Encrypts and decrypts UTF-8 text with TripleDES under a key and IV the caller supplies. The
 * shared instance comes from TSingBaseEntity, which creates one T per type argument.
 */
using System.Security.Cryptography;
using System.Text;

namespace MakeFileModel
{
    /// <summary>
    /// TripleDES 加解密
    /// </summary>
    public class EncryAndDecrypt
    {
        public static EncryAndDecrypt Instance => TSingBaseEntity<EncryAndDecrypt>.Instance;

        public byte[] EncryptText(string text, byte[] key, byte[] iv)
        {
            // The key must be 16 or 24 bytes and the IV 8 bytes, or the setters throw. Default CBC
            // with PKCS7 padding means null or empty text still yields one 8-byte block.
            using (var tdes = new TripleDESCryptoServiceProvider { Key = key, IV = iv })
            using (var encryptor = tdes.CreateEncryptor())
            {
                var plain = Encoding.UTF8.GetBytes(text ?? "");
                return encryptor.TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        public string DecryptText(byte[] data, byte[] key, byte[] iv)
        {
            using (var tdes = new TripleDESCryptoServiceProvider { Key = key, IV = iv })
            using (var decryptor = tdes.CreateDecryptor())
            {
                // A wrong key or IV usually fails here with a CryptographicException from the
                // padding check.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }

    /// <summary>
    /// 共享的单一实例
    /// </summary>
    public class TSingBaseEntity<T> where T : new()
    {
        public static T Instance { get; } = new T();
    }
}
