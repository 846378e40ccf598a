/*
 * Sets up the runtime service and the global session data once from the caller's module arguments,
 * then forwards each JSON request to the router resolved from the DI container. Initialize fills
 * shared, process-wide state, so it has to run before Route. Route only resolves the router and
 * hands the JSON over.
 */
using System.Reflection;
using System.Threading.Tasks;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.API.Internal.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.GRPC.Common.Models;

namespace BelviLix.AutoDesign.API
{
    /// <summary>
    /// The library's entry: initialize once, then route design requests given as JSON.
    /// </summary>
    public static class MADApi
    {
        /// <summary>
        /// Set only after both the runtime and the session provider are set up, so a call that
        /// throws midway can be retried.
        /// </summary>
        private static bool initialized;

        public static void Initialize(ModuleInitArgs args)
        {
            // Later calls return at once and ignore their arguments, even when those differ from
            // the first call's.
            if (initialized)
            {
                return;
            }

            // The API assembly's own version is reported both as the current app version and to
            // the session provider.
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            // Logging goes to a text file only when a log file path is given; a null or empty path
            // turns logging off.
            DIContainer.Instance.Resolve<IRuntimeService>().Initialize(new ConfigurationArgs
            {
                CurrentApp = new ApplicationInfo(AppType.MAD, AppType.MAD.ToAbbreviation(), version),
                DesignApp = args.GetDesignApplicationInfo(),
                PlatformApp = args.GetPlatformApplicationInfo(),
                LogType = string.IsNullOrEmpty(args.LogFile) ? LogType.None : LogType.TxtFile,
                LogFile = args.LogFile
            });

            // The secret is passed beside the design app data, not inside it, and the app key
            // travels as PublicKey.
            RoutingServiceSessionProvider.GlobalInit(new MADAPIData { Version = version },
                new DesignAppData { AppId = args.AppId, PublicKey = args.AppKey, Culture = args.Culture, Title = args.Title },
                args.Secret);
            initialized = true;
        }

        /// <summary>
        /// Gives the result JSON; a request that fails gives an error result as JSON.
        /// </summary>
        public static Task<string> Route(string parameterJson) =>
            DIContainer.Instance.ResolveInternal<IRouter>().Route(parameterJson);
    }
}
