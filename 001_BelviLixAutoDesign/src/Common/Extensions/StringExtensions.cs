namespace BelviLix.AutoDesign.Common.Extensions
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Starts the text that ResourceService gives for a key with no text of its own.
        /// </summary>
        internal const string DefaultTextResourcePrefix = "No text resource: ";

        public static bool IsDefaultTextResource(this string text) => text != null && text.StartsWith(DefaultTextResourcePrefix);
    }
}
