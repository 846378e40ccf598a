using System;
using BelviLix.AutoDesign.Common.Enums;

namespace BelviLix.AutoDesign.Common.Extensions
{
    internal static class AppTypeExtensions
    {
        /// <summary>
        /// The two-letter abbreviation used in error codes, e.g. MAD gives "MA". None gives an
        /// empty string, which an error code factory refuses.
        /// </summary>
        public static string ToAbbreviation(this AppType type)
        {
            switch (type)
            {
                case AppType.None:
                    return string.Empty;
                case AppType.MAD:
                    return "MA";
                case AppType.Revit:
                    return "RV";
                case AppType.AutoCAD:
                    return "AC";
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
