using System;
using System.Globalization;
using System.Resources;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Interfaces.Services;

namespace BelviLix.AutoDesign.Common.Services
{
    /// <summary>
    /// Reads texts from the ErrorTexts resource shipped in this library: the key is the enum
    /// value's name, and its developer text is under the name plus "_Dev".
    /// </summary>
    internal class ResourceService : IResourceService
    {
        private static readonly ResourceManager Texts =
            new ResourceManager("BelviLix.AutoDesign.Common.Resources.ErrorTexts", typeof(ResourceService).Assembly);

        public string GetTextResource(Enum key, bool localized = true) =>
            GetText(key.ToString("G"), localized ? CultureInfo.CurrentUICulture : CultureInfo.InvariantCulture);

        public string GetDeveloperMessage(Enum key) => GetText(key.ToString("G") + "_Dev", CultureInfo.InvariantCulture);

        private static string GetText(string name, CultureInfo culture) =>
            Texts.GetString(name, culture) ?? StringExtensions.DefaultTextResourcePrefix + name;
    }
}
