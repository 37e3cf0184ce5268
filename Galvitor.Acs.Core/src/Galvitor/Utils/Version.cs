/*
 * Numbers takes every run of digits, so "v1.2-beta3" gives 1, 2, 3. Missing segments count as 0,
 * which makes "1.2" equal to "1.2.0". Equal versions pass, and "1.10" against "1.9" passes because
 * 10 > 9.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace Galvitor.Utils
{
    public static class Version
    {
        /// <summary>
        /// 升级包版本不低于设备版本时可升级, 逐段比较版本号中的数字
        /// </summary>
        public static bool Check(string newVersion, string deviceVersion)
        {
            var n = Numbers(newVersion);
            var d = Numbers(deviceVersion);
            for (var i = 0; i < System.Math.Max(n.Length, d.Length); i++)
            {
                var a = i < n.Length ? n[i] : 0;
                var b = i < d.Length ? d[i] : 0;
                if (a != b)
                    return a > b;
            }
            return true;
        }

        private static long[] Numbers(string version)
        {
            return Regex.Matches(version ?? "", @"\d+").Cast<Match>().Select(m => long.Parse(m.Value)).ToArray();
        }
    }
}
