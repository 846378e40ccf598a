/*
 * Acts as the module's hand-built service locator. Resolve<T>() picks a service by the simple name
 * of T, creates it on first request and keeps it in a static property, so every later request gets
 * the same object, whichever DIContainerAccess or DIContainer instance asks. Services that need
 * others get them by calling Resolve recursively, so the first request for something near the top,
 * such as IModuleServices, builds its dependencies from the bottom up. A few types are built fresh
 * on each call. The overload taking key-value arguments builds objects from positional values and
 * never caches them.
 */
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Factories;
using BelviLix.AutoDesign.Common.Factories.Internal;
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Configuration;
using BelviLix.AutoDesign.Common.Interfaces.Services.Dialogs;
using BelviLix.AutoDesign.Common.Interfaces.Services.Settings;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Services.Configuration;
using BelviLix.AutoDesign.Common.Services.Dialogs;
using BelviLix.AutoDesign.Common.Services.Internal;
using BelviLix.AutoDesign.Common.Services.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviLix.AutoDesign.Common.Module
{
    internal partial class DIContainerAccess : IDIContainer
    {
        /// <summary>
        /// Shared entry point; DIContainer forwards all its calls here. The cached services below
        /// are static, so they are shared no matter which instance resolves them.
        /// </summary>
        internal static IDIContainer Instance { get; } = new DIContainerAccess();

        /// <summary>
        /// Each of these holds the one instance created for its case in Resolve&lt;T&gt;(); null
        /// means it has not been built yet. Once set, nothing in this class sets them back to null.
        /// </summary>
        private static DIContainer                    DIContainerInstance                   { get; set; }
        private static ModuleInfo                     ModuleInfoInstance                    { get; set; }
        private static RuntimeService                 RuntimeServiceInstance                { get; set; }
        private static Logger                         LoggerInstance                        { get; set; }
        private static ResourceService                ResourceServiceInstance               { get; set; }
        private static ConfigurationService           ConfigurationServiceInstance          { get; set; }
        private static TelemetryConfigurationService  TelemetryConfigurationServiceInstance { get; set; }
        private static EndpointConfigurationService   EndpointConfigurationServiceInstance  { get; set; }
        private static SettingsService                SettingsServiceInstance               { get; set; }
        private static TelemetryService               TelemetryServiceInstance              { get; set; }
        private static DialogService                  DialogServiceInstance                 { get; set; }
        private static DoNothingService               DoNothingServiceInstance              { get; set; }
        private static ErrorHandler                   ErrorHandlerInstance                  { get; set; }
        private static MADExceptionFactory            MADExceptionFactoryInstance           { get; set; }
        private static AppServices                    AppServicesInstance                   { get; set; }
        private static ModuleServices                 ModuleServicesInstance                { get; set; }

        /// <summary>
        /// Returns the cached instance for T, creating it and any dependencies it needs on first
        /// use. T must match one of the case names; anything else throws.
        /// </summary>
        public T Resolve<T>()
        {
            // Only the simple name is compared, with no namespace, so an interface and its class
            // share one case and one cache slot: Resolve<ILogger>() and Resolve<Logger>() both
            // return LoggerInstance.
            var typeName = typeof(T).Name;

            switch (typeName)
            {
                case "IDIContainer":
                case "DIContainer":
                    if (DIContainerInstance == null)
                    {
                        DIContainerInstance = new DIContainer();
                    }
                    // The cast through object lets the concrete class be returned as the type
                    // parameter T; it is checked at run time against the T actually requested.
                    return (T)(object)DIContainerInstance;

                case "IModuleInfo":
                case "ModuleInfo":
                    if (ModuleInfoInstance == null)
                    {
                        ModuleInfoInstance = ModuleInfoFactory.Create() as ModuleInfo;
                    }
                    return (T)(object)ModuleInfoInstance;

                case "IRuntimeService":
                case "RuntimeService":
                    if (RuntimeServiceInstance == null)
                    {
                        RuntimeServiceInstance = new RuntimeService();
                    }
                    return (T)(object)RuntimeServiceInstance;

                case "ILogger":
                case "Logger":
                    if (LoggerInstance == null)
                    {
                        LoggerInstance = new Logger();
                    }
                    return (T)(object)LoggerInstance;

                case "IResourceService":
                case "ResourceService":
                    if (ResourceServiceInstance == null)
                    {
                        ResourceServiceInstance = new ResourceService();
                    }
                    return (T)(object)ResourceServiceInstance;

                case "IConfigurationService":
                case "ConfigurationService":
                    if (ConfigurationServiceInstance == null)
                    {
                        // Both configuration services are resolved first and cached, so the
                        // TelemetryService built later receives the very same
                        // TelemetryConfigurationService object as this one.
                        ConfigurationServiceInstance = new ConfigurationService(Resolve<ITelemetryConfigurationService>(), Resolve<IEndpointConfigurationService>());
                    }
                    return (T)(object)ConfigurationServiceInstance;

                case "ITelemetryConfigurationService":
                case "TelemetryConfigurationService":
                    if (TelemetryConfigurationServiceInstance == null)
                    {
                        TelemetryConfigurationServiceInstance = new TelemetryConfigurationService();
                    }
                    return (T)(object)TelemetryConfigurationServiceInstance;

                case "IEndpointConfigurationService":
                case "EndpointConfigurationService":
                    if (EndpointConfigurationServiceInstance == null)
                    {
                        EndpointConfigurationServiceInstance = new EndpointConfigurationService();
                    }
                    return (T)(object)EndpointConfigurationServiceInstance;

                case "ISettingsService":
                case "SettingsService":
                    if (SettingsServiceInstance == null)
                    {
                        SettingsServiceInstance = new SettingsService();
                    }
                    return (T)(object)SettingsServiceInstance;

                case "ITelemetryService":
                case "TelemetryService":
                    if (TelemetryServiceInstance == null)
                    {
                        // Takes the cached telemetry configuration if ConfigurationService already
                        // created it, or creates and caches it now.
                        TelemetryServiceInstance = new TelemetryService(Resolve<ITelemetryConfigurationService>());
                    }
                    return (T)(object)TelemetryServiceInstance;

                case "IDialogService":
                case "DialogService":
                    if (DialogServiceInstance == null)
                    {
                        DialogServiceInstance = new DialogService(Resolve<IRuntimeService>(), Resolve<IDialogRequestHandlerProvider>());
                    }
                    return (T)(object)DialogServiceInstance;

                // This case pair joins an interface name to a differently named class: asking for
                // IDialogRequestHandlerProvider yields the cached DoNothingService.
                case "IDialogRequestHandlerProvider":
                case "DoNothingService":
                    if (DoNothingServiceInstance == null)
                    {
                        DoNothingServiceInstance = new DoNothingService();
                    }
                    return (T)(object)DoNothingServiceInstance;

                case "IErrorHandler":
                case "ErrorHandler":
                    if (ErrorHandlerInstance == null)
                    {
                        // Building the error handler first builds Logger, TelemetryService (with
                        // its configuration) and DialogService (with RuntimeService and
                        // DoNothingService) if they are not cached yet.
                        ErrorHandlerInstance = new ErrorHandler(Resolve<ILogger>(), Resolve<ITelemetryService>(), Resolve<IDialogService>());
                    }
                    return (T)(object)ErrorHandlerInstance;

                case "IMADExceptionFactory":
                case "MADExceptionFactory":
                    if (MADExceptionFactoryInstance == null)
                    {
                        MADExceptionFactoryInstance = new MADExceptionFactory();
                    }
                    return (T)(object)MADExceptionFactoryInstance;

                case "IAppServices":
                case "AppServices":
                    if (AppServicesInstance == null)
                    {
                        // Gathers ten services in the order the AppServices constructor declares
                        // them. Resolve<IDIContainer>() returns the cached DIContainer, which
                        // forwards back into this class, so holders of AppServices can resolve
                        // further services later.
                        AppServicesInstance = new AppServices(Resolve<IDIContainer>(), Resolve<IRuntimeService>(), Resolve<IConfigurationService>(), Resolve<ISettingsService>(),
                                                              Resolve<ILogger>(), Resolve<IResourceService>(), Resolve<IErrorHandler>(), Resolve<IMADExceptionFactory>(),
                                                              Resolve<ITelemetryService>(), Resolve<IDialogService>());
                    }
                    return (T)(object)AppServicesInstance;

                case "IModuleServices":
                case "ModuleServices":
                    if (ModuleServicesInstance == null)
                    {
                        // The error-code factory comes from FactoryResolver, not from this switch,
                        // and is asked for only when ModuleServices is first built.
                        ModuleServicesInstance = new ModuleServices(Resolve<IAppServices>(), Resolve<IModuleInfo>(), FactoryResolver.Resolve<IMADErrorCodeFactory>());
                    }
                    return (T)(object)ModuleServicesInstance;

                case "IDataSharingService":
                case "DataSharingService":
                    // A new DataSharingService is returned on every call; callers never share one.
                    return (T)(object)new DataSharingService();

                // Not cached either: the writer takes the log file that LogFileWriterFactory holds now.
                case "ILogFileWriter":
                case "LogFileWriter":
                    return (T)(object)LogFileWriterFactory.Create();

                default:
                    // nameof(T) gives the literal parameter name "T"; the message holds the simple
                    // type name that failed to match.
                    throw new ArgumentOutOfRangeException(nameof(T), "Unable to resolve the type '" + typeName + "'.");
            }
        }

        /// <summary>
        /// Builds a new object from positional arguments on each call. Only the order of args
        /// counts; the string keys are ignored. A null args throws from ToList, and too few entries
        /// throw from the list indexer.
        /// </summary>
        public T Resolve<T>(IEnumerable<KeyValuePair<string, object>> args)
        {
            // Copied to a list once so that entries can be read by index.
            var argList = args.ToList();
            var type    = typeof(T);

            switch (type.Name)
            {
                case "IApplicationInfo":
                case "ApplicationInfo":
                    // Entry 0 must already be an AppType, since it is unboxed directly; entries 1
                    // and 2 go through Convert.ChangeType to string and Version.
                    return (T)(object)new ApplicationInfo((AppType)argList[0].Value,
                                                          (string)Convert.ChangeType(argList[1].Value, typeof(string)),
                                                          (Version)Convert.ChangeType(argList[2].Value, typeof(Version)));
                case "IMADErrorCodeFactory":
                case "MADErrorCodeFactory":
                    // Both entries are cast directly, so they must already be strings or null.
                    return (T)(object)new MADErrorCodeFactory((string)argList[0].Value, (string)argList[1].Value);
                case "ILogFileWriter":
                case "LogFileWriter":
                    // One entry: the log file's path.
                    return (T)(object)new LogFileWriter((string)argList[0].Value);
                default:
                    // Unlike the parameterless overload, this message formats the Type itself,
                    // which prints its namespace-qualified name.
                    throw new ArgumentOutOfRangeException(nameof(T), string.Format("Unable to resolve the type '{0}'.", type));
            }
        }
    }
}
