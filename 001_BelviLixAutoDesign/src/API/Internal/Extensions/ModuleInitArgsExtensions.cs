/*
 * Turns the string application names in ModuleInitArgs into ApplicationInfo values, parsing them
 * case-insensitively into AppType.
 */
using System;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Models;

namespace BelviLix.AutoDesign.API.Internal.Extensions
{
    internal static class ModuleInitArgsExtensions
    {
        public static ApplicationInfo GetDesignApplicationInfo(this ModuleInitArgs args)
        {
            // Enum.TryParse also accepts numeric strings, so a number parses here even if no
            // AppType member has that value.
            if (!System.Enum.TryParse(args.DesignApp, true, out AppType appType))
                throw new ArgumentException($"Not a valid application symbol ({args.DesignApp})", nameof(args.DesignApp));

            return new ApplicationInfo(appType, appType.ToAbbreviation(), args.DesignAppVersion);
        }

        public static ApplicationInfo GetPlatformApplicationInfo(this ModuleInitArgs args)
        {
            if (!System.Enum.TryParse(args.DesignApp, true, out AppType designAppType))
                throw new ArgumentException($"Not a valid application symbol ({args.DesignApp})", nameof(args.DesignApp));

            AppType platformAppType = designAppType;
            // A missing or unknown PlatformApp silently falls back to the design app's type, while
            // an invalid DesignApp throws above.
            if (!string.IsNullOrEmpty(args.PlatformApp))
            {
                if (!System.Enum.TryParse(args.PlatformApp, true, out platformAppType))
                    platformAppType = designAppType;
            }

            // A null platform version falls back to the design version; an empty string is kept as
            // it is.
            return new ApplicationInfo(platformAppType, platformAppType.ToAbbreviation(), args.PlatformAppVersion ?? args.DesignAppVersion);
        }
    }
}
