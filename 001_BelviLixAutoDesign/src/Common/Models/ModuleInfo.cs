/*
 * Describes a loaded module by its assembly identity and abbreviations, with the software
 * abbreviation derived from the parent app type.
 */
using System.Reflection;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Interfaces.Models;

namespace BelviLix.AutoDesign.Common.Models
{
    internal class ModuleInfo : IModuleInfo
    {
        /// <summary>
        /// Leaves Assembly, Name and Version null, since those properties are get-only and only the
        /// other constructor sets them.
        /// </summary>
        public ModuleInfo()
        {
        }

        public ModuleInfo(Assembly assembly, string moduleAbbr, AppType parentType)
        {
            this.Assembly = assembly;
            // Name and Version come from the assembly's AssemblyName, taken once at construction.
            var assemblyName = this.Assembly.GetName();
            this.Name = assemblyName.Name;
            this.Version = assemblyName.Version;

            this.ModuleAbbreviation = moduleAbbr;
            // Stores the app type alongside its abbreviation, so the two agree at construction;
            // both remain settable afterwards and can then diverge.
            this.SoftwareAbbreviation = parentType.ToAbbreviation();
            this.SoftwareType = parentType;
        }

        /// <inheritdoc />
        public Assembly Assembly { get; }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public System.Version Version { get; }

        /// <inheritdoc />
        public string ModuleAbbreviation { get; set; }

        /// <inheritdoc />
        public string SoftwareAbbreviation { get; set; }

        /// <inheritdoc />
        public AppType SoftwareType { get; set; }
    }
}
