/*
 * Hands out numeric string IDs from a counter seeded with the tick count at type load. The atomic
 * increment keeps concurrent callers within one process from getting the same value.
 */
using System;
using System.Threading;

namespace Galvitor.Utils
{
    public static class Generate
    {
        private static long seed = DateTime.Now.Ticks;

        /// <summary>
        /// 新的数字ID
        /// </summary>
        public static string NumID()
        {
            return Interlocked.Increment(ref seed).ToString();
        }
    }
}
