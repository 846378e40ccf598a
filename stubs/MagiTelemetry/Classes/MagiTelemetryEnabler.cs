// Replacement for the maker's telemetry client: whether telemetry is on, from a registry value.
using System;
using Microsoft.Win32;

namespace MagiTelemetry.Lib.Classes
{
    public static class MagiTelemetryEnabler
    {
        /// <summary>
        /// On when the value is non-zero; the default when the value is missing.
        /// </summary>
        public static bool FromRegistry(string key, string valueName, bool defaultValue)
        {
            object value = Registry.GetValue(key, valueName, null);
            return value == null ? defaultValue : Convert.ToInt64(value) != 0;
        }
    }
}
