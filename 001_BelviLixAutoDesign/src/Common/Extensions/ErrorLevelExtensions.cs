using BelviLix.AutoDesign.Common.Enums;

namespace BelviLix.AutoDesign.Common.Extensions
{
    internal static class ErrorLevelExtensions
    {
        /// <summary>
        /// First letter of the level's name, e.g. Error gives "E".
        /// </summary>
        public static string GetFirstCharacter(this ErrorLevel level) => level.ToString("G").Substring(0, 1);
    }
}
