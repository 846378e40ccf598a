// Replacement for the maker's helper library BelviLixHelper: parent paths of Windows or Unix style paths.
namespace BelviLixHelper
{
    public static class CommonMethods
    {
        private static readonly char[] Separators = { '\\', '/' };

        /// <summary>
        /// The folder that holds a file path: the path up to its last separator; empty when it holds none.
        /// </summary>
        public static string GetParentPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;
            int separator = path.LastIndexOfAny(Separators);
            return separator < 0 ? string.Empty : path.Substring(0, separator);
        }

        /// <summary>
        /// The parent of a path taken as its parts (a trailing separator is no part): all parts but the last;
        /// empty when the path has one part only, so that walking up ends.
        /// </summary>
        public static string GetParentPathParts(string path)
        {
            return GetParentPath(path?.TrimEnd(Separators));
        }
    }
}
