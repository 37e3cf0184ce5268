/*
 * Two pairs of file transforms. The one-argument EncryptFile and DecryptFile only Deflate-compress
 * or decompress a file beside the original, then delete the source. The three-argument overloads
 * run DES over a file into savePath and return false instead of throwing. The DES pair shares
 * GetDesCryptoServiceProvider and CryptoFileContent. CryptoFileContent reads the whole input into
 * memory, transforms it into a MemoryStream, then writes savePath.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Galvitor.Tool.Ota {
    internal class FileCrypto {
        private static string iv = "11111111";

        public static void EncryptFile(string sourceFile) {
            // The output is sourceFile + "b", so "a.bin" becomes "a.binb". The source is deleted
            // only after the using block has closed every stream.
            using (var source = new FileStream(sourceFile, FileMode.Open))
            using (var target = new FileStream(sourceFile + "b", FileMode.Create))
            using (var deflate = new DeflateStream(target, CompressionMode.Compress)) {
                source.CopyTo(deflate);
            }
            if (File.Exists(sourceFile)) {
                File.Delete(sourceFile);
            }
        }

        public static void DecryptFile(string sourceFile) {
            // The output is sourceFile + "p", so decompressing "a.binb" yields "a.binbp" rather
            // than the earlier name.
            using (var target = new FileStream(sourceFile + "p", FileMode.Create))
            using (var source = new FileStream(sourceFile, FileMode.Open))
            using (var deflate = new DeflateStream(source, CompressionMode.Decompress)) {
                deflate.CopyTo(target);
            }
            if (File.Exists(sourceFile)) {
                File.Delete(sourceFile);
            }
        }

        public static bool EncryptFile(string filePath, string savePath, string keyString) {
            try {
                DESCryptoServiceProvider des = GetDesCryptoServiceProvider(keyString);
                CryptoFileContent(filePath, savePath, des.CreateEncryptor());
                return true;
            } catch {
                return false;
            }
        }

        public static bool DecryptFile(string filePath, string savePath, string keyString) {
            try {
                DESCryptoServiceProvider des = GetDesCryptoServiceProvider(keyString);
                CryptoFileContent(filePath, savePath, des.CreateDecryptor());
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// The key and the IV are each the first 8 bytes of a SHA-1 hash. The IV comes from a
        /// constant, so the same key string and content always give the same ciphertext. Mode and
        /// padding are left at the provider defaults, CBC and PKCS7.
        /// </summary>
        private static DESCryptoServiceProvider GetDesCryptoServiceProvider(string keyStr) {
            return new DESCryptoServiceProvider {
                Key = HashPrefix(keyStr),
                IV = HashPrefix(iv)
            };
        }

        private static byte[] HashPrefix(string text) {
            using (var sha1 = new SHA1Managed()) {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text));
                byte[] prefix = new byte[8];
                // SHA-1 gives 20 bytes, and only the first 8 are kept, which is the size DES needs
                // for both key and IV.
                Array.Copy(hash, prefix, prefix.Length);
                return prefix;
            }
        }

        private static void CryptoFileContent(string filePath, string savePath, ICryptoTransform cryptoTransform) {
            using (var memory = new MemoryStream())
            using (var crypto = new CryptoStream(memory, cryptoTransform, CryptoStreamMode.Write)) {
                byte[] content = ReadFileAsBytes(filePath);
                crypto.Write(content, 0, content.Length);
                // FlushFinalBlock adds padding when encrypting, or checks and strips it when
                // decrypting. A wrong key usually fails here, before savePath is created.
                crypto.FlushFinalBlock();
                SaveFile(savePath, memory);
            }
        }

        private static void SaveFile(string savePath, MemoryStream memoryStream) {
            using (FileStream file = File.Create(savePath)) {
                // WriteTo writes the whole buffer whatever the stream's Position is.
                memoryStream.WriteTo(file);
            }
        }

        private static byte[] ReadFileAsBytes(string filePath) {
            FileStream file = File.OpenRead(filePath);
            using (var reader = new BinaryReader(file)) {
                // The buffer is sized to the file length so a single read fills it. Disposing the
                // reader also closes the file.
                byte[] content = new byte[file.Length];
                reader.Read(content, 0, content.Length);
                return content;
            }
        }
    }
}
