/*
 * Identifies an application by its type and version.
 */
using System;
using BelviLix.AutoDesign.Common.Enums;

namespace BelviLix.AutoDesign.Common.Interfaces.Models
{
    internal interface IApplicationInfo
    {
        AppType Type { get; }

        Version Version { get; }
    }
}
