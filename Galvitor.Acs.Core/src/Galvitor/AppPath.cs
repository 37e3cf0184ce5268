/*
 * Resolves paths under the application's base directory. Because the parts are joined first, an
 * absolute part replaces the base and every part before it.
 */
using System;
using System.IO;

namespace Galvitor
{
    /// <summary>
    /// 程序目录
    /// </summary>
    public static class AppPath
    {
        public static string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;

        public static string CombinePath(params string[] paths)
        {
            return Path.Combine(BaseDirectory, Path.Combine(paths));
        }
    }
}
