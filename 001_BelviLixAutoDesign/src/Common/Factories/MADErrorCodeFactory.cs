using System;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Interfaces.Factories;

namespace BelviLix.AutoDesign.Common.Factories
{
    /// <summary>
    /// Builds error code strings from a severity, the app abbreviation, the module abbreviation and
    /// a caller-supplied code.
    /// </summary>
    internal class MADErrorCodeFactory : IMADErrorCodeFactory
    {
        public MADErrorCodeFactory(string softwareAbbr, string moduleAbbr)
        {
            // Empty strings are rejected too, even though the exception type is
            // ArgumentNullException.
            if (string.IsNullOrEmpty(softwareAbbr))
            {
                throw new ArgumentNullException(nameof(softwareAbbr));
            }

            if (string.IsNullOrEmpty(moduleAbbr))
            {
                throw new ArgumentNullException(nameof(moduleAbbr));
            }

            this.SoftwareAbbreviation = softwareAbbr;
            this.ModuleAbbreviation = moduleAbbr;
        }

        /// <inheritdoc />
        public string SoftwareAbbreviation { get; }

        /// <inheritdoc />
        public string ModuleAbbreviation { get; }

        /// <inheritdoc />
        public string Create(ErrorLevel level, string errorCode)
        {
            // With software "AD", module "COMM" and code "017", the result is the level's first
            // character followed by "-AD-COMM-017".
            return $"{level.GetFirstCharacter()}-{this.SoftwareAbbreviation}-{this.ModuleAbbreviation}-{errorCode}";
        }
    }
}
