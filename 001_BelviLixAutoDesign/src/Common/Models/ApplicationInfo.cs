using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using System;

namespace BelviLix.AutoDesign.Common.Models
{
    /// <summary>
    /// Describes one application by type, title and version, with a string form of the version for
    /// code that works with text.
    /// </summary>
    internal class ApplicationInfo : IApplicationInfo
    {
        public ApplicationInfo()
        {
        }

        public ApplicationInfo(AppType type, string title, Version version)
        {
            this.Type = type;
            this.Title = title;
            this.Version = version;
        }

        /// <inheritdoc />
        public AppType Type { get; set; }

        /// <inheritdoc />
        public string Title { get; set; }

        /// <inheritdoc />
        public Version Version { get; set; }

        /// <summary>
        /// Round-trips through System.Version. For example, "1.2.3" parses to a Version that prints
        /// back as "1.2.3", and null clears Version.
        /// </summary>
        public string VersionStr
        {
            get => this.Version?.ToString();
            // Version.Parse throws on a malformed string, so a bad value fails here and leaves the
            // previous Version unchanged.
            set => this.Version = (value != null) ? System.Version.Parse(value) : null;
        }
    }
}
