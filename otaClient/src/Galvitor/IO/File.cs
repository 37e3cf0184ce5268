/*
 * Names one upgrade file by its full path. GetFiles lists every file under a folder, subfolders
 * included, in no guaranteed order. Dispose does nothing, so a using block holds no resource.
 */
using System;
using System.IO;
using System.Linq;

namespace Galvitor.IO
{
    /// <summary>
    /// 升级文件
    /// </summary>
    public class File : IDisposable
    {
        public File(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        /// <summary>
        /// 目录下的所有文件
        /// </summary>
        public static File[] GetFiles(string dir)
        {
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(p => new File(p)).ToArray();
        }

        public void Dispose()
        {
        }
    }
}
