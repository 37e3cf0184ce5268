/*
 * Fetches a server file and unpacks it. Download saves fileName into a folder and returns a
 * WebDownLoadFile; UnZipToDirectory extracts that zip beside itself and repoints FileOrDirName at
 * the new folder. Both methods log failures to "uperror" and return null or false instead of
 * throwing.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace Galvitor.Net.Web
{
    /// <summary>
    /// 服务器上的文件
    /// </summary>
    public class WebFile
    {
        public string protocol { get; set; }
        public string fileName { get; set; }
        public string zipMethod { get; set; }

        /// <summary>
        /// 下载到目录 dir, 失败时为 null
        /// </summary>
        public WebDownLoadFile Download(string dir)
        {
            try
            {
                // Only the last path segment is kept, so "host/a/b.zip" is saved as dir\b.zip, and
                // an existing file there is overwritten.
                var path = Path.Combine(dir, Path.GetFileName(fileName));
                using (var client = new WebClient())
                {
                    client.DownloadFile(fileName.Contains("://") ? fileName : protocol + "://" + fileName, path);
                }
                return new WebDownLoadFile(path);
            }
            catch (Exception ex)
            {
                Tool.Ota.Logger.WriteException("uperror", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// 已下载的文件
    /// </summary>
    public class WebDownLoadFile
    {
        public WebDownLoadFile(string file)
        {
            FileOrDirName = file;
        }

        public string FileOrDirName { get; private set; }

        /// <summary>
        /// 解压到文件旁的目录 dir (null: 以文件命名的目录), 之后 FileOrDirName 为该目录
        /// </summary>
        public bool UnZipToDirectory(string dir)
        {
            try
            {
                // A null dir names the folder after the file, so C:\t\b.zip extracts to C:\t\b. A
                // rooted dir replaces the file's folder.
                var target = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(FileOrDirName), dir ?? Path.GetFileNameWithoutExtension(FileOrDirName)));
                using (var zip = ZipFile.OpenRead(FileOrDirName))
                {
                    foreach (var entry in zip.Entries)
                    {
                        var path = Path.GetFullPath(Path.Combine(target, entry.FullName));
                        // Every resolved entry path must lie inside target. An entry such as
                        // "../x" stops the extraction with an IOException, and entries already
                        // written stay on disk.
                        if (!path.StartsWith(target + Path.DirectorySeparatorChar))
                            throw new IOException(entry.FullName);
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        // An empty Name marks a directory entry, so only its folder is created.
                        if (entry.Name != "")
                            entry.ExtractToFile(path, true);
                    }
                }
                // FileOrDirName changes only after every entry is extracted; after a failure it
                // still points at the zip.
                FileOrDirName = target;
                return true;
            }
            catch (Exception ex)
            {
                Tool.Ota.Logger.WriteException("uperror", ex);
                return false;
            }
        }
    }
}
