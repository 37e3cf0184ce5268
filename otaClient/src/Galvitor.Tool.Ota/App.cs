/*
 * Process-wide state of the OTA tool, set from appSettings when App is first used: language, role,
 * user, service name and a shared RequestManagerClient. Offline mode is on when pack.pdb sits
 * beside the program, and in that case static initialisation also runs OpenPack. An exception
 * there surfaces as a TypeInitializationException on first use of App.
 */
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Galvitor.Auth;
using Galvitor.Tool.Ota.ServiceReference5;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 程序状态. 用户, 角色, 语言和服务名读自程序配置 (代替登录)
    /// </summary>
    public static class App
    {
        public static string Language { get; set; } = ConfigurationManager.AppSettings["Language"];

        public static void SetLanguage(string lang)
        {
            // Only the resource culture changes; Language keeps its configured value.
            Properties.Resources.Culture = new CultureInfo(lang);
        }

        public static Permission Permission { get; set; } = new Permission { rname = ConfigurationManager.AppSettings["Role"] };

        public static string User { get; set; } = ConfigurationManager.AppSettings["User"];

        public static string CloundService { get; set; } = ConfigurationManager.AppSettings["CloundService"];

        public static RequestManagerClient RequestManagerClient { get; set; } = new RequestManagerClient();

        /// <summary>
        /// 程序旁的离线包
        /// </summary>
        private static readonly string offlinePack = AppPath.CombinePath("pack.pdb");

        /// <summary>
        /// Static initialisers run in text order, so offlinePack must stay above this and Is0ffline
        /// above offlinePackpath.
        /// </summary>
        public static bool Is0ffline { get; set; } = File.Exists(offlinePack);

        public static string offlinePackpath { get; set; } = Is0ffline ? OpenPack(offlinePack) : null;

        /// <summary>
        /// 解密 (副本) 并解压离线包, 返回解压目录
        /// </summary>
        public static string OpenPack(string pdb)
        {
            string dir = TmpPath.CreatePath("offline");
            string copy = Path.Combine(dir, "pack.pdb");
            // Decryption works on the copy, so the pack beside the program stays as it was.
            File.Copy(pdb, copy, true);
            FileCrypto.DecryptFile(copy);
            string path = Path.Combine(dir, "pack");
            // ExtractToDirectory throws when a target file already exists, so the previous
            // unpacked folder is removed first.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            // The decrypted zip is read at the copy's path with "p" appended, for example
            // pack.pdbp, and deleted after extraction; the copy itself stays in the folder.
            ZipFile.ExtractToDirectory(copy + "p", path);
            File.Delete(copy + "p");
            return path;
        }

        public static bool isBusy { get; set; }
    }
}
