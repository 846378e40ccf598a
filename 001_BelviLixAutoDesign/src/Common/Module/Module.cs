/*
 * Holds the process-wide application type, which is set from outside, and derives its abbreviation
 * from the current value on every read.
 */
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using System.Runtime.InteropServices;

namespace BelviLix.AutoDesign.Common.Module
{
    [ComVisible(false)]
    internal static class Module
    {
        public static AppType  AppType { get; set; }
        public static string   AppAbbr => AppType.ToAbbreviation();
    }
}
