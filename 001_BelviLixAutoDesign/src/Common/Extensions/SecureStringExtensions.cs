using System;
using System.Runtime.InteropServices;
using System.Security;

namespace BelviLix.AutoDesign.Common.Extensions
{
    internal static class SecureStringExtensions
    {
        /// <summary>
        /// Copies the secret out as a plain string; the unmanaged copy is zeroed before it is freed.
        /// </summary>
        public static string GetValue(this SecureString secure)
        {
            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(secure);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        /// <summary>
        /// Replaces the content with the given text; null leaves it empty.
        /// </summary>
        public static void SetValue(this SecureString secure, string value)
        {
            secure.Clear();
            foreach (char c in value ?? string.Empty)
            {
                secure.AppendChar(c);
            }
        }
    }
}
