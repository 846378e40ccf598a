using System;
using System.Threading;
using Microsoft.Win32;

namespace AlbeTor
{
    /// <summary>
    /// This part's own helper module: registry reads, folder-path helpers and the current thread id.
    /// </summary>
    internal static partial class Module1
    {
        public static bool FetchRegInfo(string key, string valueName, ref string value)
        {
            object regValue = Registry.GetValue(key, valueName, null);
            if (regValue == null) return false;
            value = regValue.ToString();
            return true;
        }

        public static long RegistryGetValueAsLong(string key, string valueName, bool createIfMissing, long defaultValue)
        {
            object regValue = Registry.GetValue(key, valueName, null);
            if (regValue == null)
            {
                if (createIfMissing) Registry.SetValue(key, valueName, defaultValue, RegistryValueKind.QWord);
                return defaultValue;
            }
            return Convert.ToInt64(regValue);
        }

        /// <summary>
        /// The folder part of a file path; empty when the path holds no folder.
        /// </summary>
        public static string GetFolderPath(string filePathName)
        {
            int separator = filePathName.LastIndexOfAny(new[] { '\\', '/' });
            return separator < 0 ? string.Empty : filePathName.Substring(0, separator);
        }

        public static string GetParentFolderPath(string folderPath)
        {
            return GetFolderPath(folderPath.TrimEnd('\\', '/'));
        }

        public static uint GetCurrentThreadId()
        {
            return (uint)Thread.CurrentThread.ManagedThreadId;
        }
    }
}
