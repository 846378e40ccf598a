/*
 * Bundles the ten shared application services into one read-only object, so a consumer takes a
 * single dependency instead of ten. The container fills it once with its cached instances, so
 * every holder sees the same services. The properties are set only in the constructor and expose
 * the arguments exactly as given, with no null checks.
 */
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Configuration;
using BelviLix.AutoDesign.Common.Interfaces.Services.Dialogs;
using BelviLix.AutoDesign.Common.Interfaces.Services.Settings;

namespace BelviLix.AutoDesign.Common.Services
{
    internal class AppServices: IAppServices
    {
        /// <summary>
        /// Each parameter has its own interface type, so passing arguments in the wrong order fails
        /// to compile rather than mixing up services.
        /// </summary>
        public AppServices(IDIContainer container, IRuntimeService runtime, IConfigurationService configuration, ISettingsService settings,
                  ILogger logger, IResourceService resources, IErrorHandler errorHandler, IMADExceptionFactory exceptionFactory,
                  ITelemetryService telemetry, IDialogService dialogs)
        {
            Container        = container;
            Runtime          = runtime;
            Configuration    = configuration;
            Settings         = settings;
            Logger           = logger;
            Resources        = resources;
            ExceptionFactory = exceptionFactory;
            ErrorHandler     = errorHandler;
            Telemetry        = telemetry;
            Dialogs          = dialogs;
        }

        /// <summary>
        /// Lets a holder resolve services that are not listed among these properties.
        /// </summary>
        public IDIContainer             Container        { get; }
        public IRuntimeService          Runtime          { get; }
        public IConfigurationService    Configuration    { get; }
        public ISettingsService         Settings         { get; }
        public ILogger                  Logger           { get; }
        public IResourceService         Resources        { get; }
        public IMADExceptionFactory     ExceptionFactory { get; }
        public IErrorHandler            ErrorHandler     { get; }
        public ITelemetryService        Telemetry        { get; }
        public IDialogService           Dialogs          { get; }
    }
}
