/*
 * Settings for one feature: identifying keys, grouping, manufacturer branding and flags for
 * enablement, visibility and endpoint behaviour.
 */
using System.Diagnostics;
using BelviLix.AutoDesign.Common.Interfaces.Models;

namespace BelviLix.AutoDesign.Common.Models.Configuration
{
    /// <summary>
    /// Shows the module key, feature key and the three state flags in the debugger, in that order.
    /// </summary>
    [DebuggerDisplay("{ModuleKey} {Key}: {IsEnabled} {IsVisible} {IsEnabledByDefault}")]
    internal class FeatureConfiguration : IFeatureConfiguration
    {
        /// <inheritdoc />
        public string Key { get; set; }

        /// <inheritdoc />
        public string HelpKey { get; set; }

        /// <inheritdoc />
        public string FeatureGroupKey { get; set; }

        /// <inheritdoc />
        public string FeatureStackKey { get; set; }

        /// <inheritdoc />
        public string ModuleKey { get; set; }

        /// <inheritdoc />
        public string ManufacturerName { get; set; }

        /// <inheritdoc />
        public string IconUrl { get; set; }

        /// <inheritdoc />
        public string ManufacturerLogoUrl { get; set; }

        /// <inheritdoc />
        public bool IsEnabled { get; set; }

        /// <inheritdoc />
        public bool IsEnabledByDefault { get; set; }

        /// <inheritdoc />
        public bool IsVisible { get; set; }

        /// <inheritdoc />
        public bool HasPlainEndpoint { get; set; }

        /// <inheritdoc />
        public bool UseToken { get; set; }

        /// <summary>
        /// Internal and not marked inheritdoc, so it is not part of IFeatureConfiguration and is
        /// visible only inside this assembly.
        /// </summary>
        internal bool IsPureControllerOnly { get; set; }

        /// <inheritdoc />
        public string FeatureName { get; set; }
    }
}
