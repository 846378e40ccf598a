using System;

namespace BelviLix.AutoDesign.Common.Interfaces.Services
{
    internal interface IResourceService
    {
        /// <param name="key">Enum value whose name is the resource key, e.g. an error code.</param>
        /// <param name="localized">true for the user's UI culture, false for the invariant text.</param>
        string GetTextResource(Enum key, bool localized = true);

        string GetDeveloperMessage(Enum key);
    }
}
