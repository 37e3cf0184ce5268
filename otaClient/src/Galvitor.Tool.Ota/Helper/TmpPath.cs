/*
 * Builds folder paths under the TEMP environment variable, creating them when they do not exist.
 */
using System.IO;

namespace Galvitor.Tool.Ota {
    public class TmpPath {
        public static string BaseDirectory => System.Environment.GetEnvironmentVariable("TEMP");

        public static string CombinePath(params string[] paths) {
            return Path.Combine(paths);
        }
        public static string CreatePath(params string[] paths) {
            // For example, ("ota", "x") becomes %TEMP%\ota\x. Path.Combine drops earlier parts if
            // a later one is rooted.
            string tmpPath = CombinePath(BaseDirectory, CombinePath(paths));
            if (!Directory.Exists(tmpPath)) {
                Directory.CreateDirectory(tmpPath);
            }
            return tmpPath;
        }
    }
}
