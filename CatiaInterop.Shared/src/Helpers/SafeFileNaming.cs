/*
 * Builds short file-name stems. GetSafeBaseName keeps one segment of the raw name, replaces
 * forbidden characters by '_', and cuts the result to maxLen characters, 40 by default.
 */
using System;
using System.Linq;

namespace CatiaInterop.Shared.Helpers
{
    /// <summary>
    /// 安全的文件命名工具类
    /// </summary>
    public static class SafeFileNaming
    {
        public static string GetSafeBaseName(string rawName, int maxLen = 40)
        {
            return SafeTruncateNoHash(FilterToCenterOfBalance(rawName).ConvertToSafeFilename(), maxLen);
        }

        /// <summary>
        /// Replaces each character Windows forbids in file names (and control characters) by '_'.
        /// </summary>
        public static string ConvertToSafeFilename(this string s)
        {
            return new string(s.Select(c => c < ' ' || "\\/:*?\"<>|".Contains(c) ? '_' : c).ToArray());
        }

        private static string FilterToCenterOfBalance(string s)
        {
            // Example: "a\b#c:d" becomes "b#c:d", then "c:d", then "c".
            return s.Split(@"\").LastOrDefault().Split("#").LastOrDefault().Split(":").FirstOrDefault();
        }

        private static string SafeTruncateNoHash(string s, int maxLen)
        {
            return s?.Length > maxLen ? s.Substring(0, maxLen) : s;
        }
    }
}
