/*
 * Maps a design domain to the routing method that handles it; Undefined maps to MADMethod.None.
 */
using System;
using BelviLix.AutoDesign.API.Internal.Enum;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Models.Enums;

namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    public static class DesignDomainExtensions
    {
        public static MADMethod ToMADMethod(this DesignDomain domain)
        {
            switch (domain)
            {
                case DesignDomain.Undefined:
                    return MADMethod.None;
                case DesignDomain.RadiatorHeating:
                    return MADMethod.RouteRadiatorConnections;
                case DesignDomain.Underfloor:
                    return MADMethod.RouteUnderfloorHeating;

                // Any other value, including a number cast to DesignDomain that has no member,
                // throws instead of falling back to None.
                default:
                    throw new ArgumentOutOfRangeException(nameof(domain), domain, null);
            }
        }
    }
}
