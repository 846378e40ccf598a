using BelviLix.AutoDesign.Common.Factories;
using BelviLix.AutoDesign.Common.Factories.Internal;
using BelviLix.AutoDesign.Common.Factories.Internal.Logging;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Models;

namespace BelviLix.AutoDesign.Common.Services
{
    /// <summary>
    /// Holds the applications this run serves. Initialize also sets the module's app type and the
    /// defaults of the log, log file and dialog factories.
    /// </summary>
    internal class RuntimeService : IRuntimeService
    {
        public IApplicationInfo CurrentApp  { get; private set; }
        public IApplicationInfo DesignApp   { get; private set; }
        public IApplicationInfo PlatformApp { get; private set; }

        public void Initialize(ConfigurationArgs args)
        {
            CurrentApp  = args.CurrentApp;
            DesignApp   = args.DesignApp;
            PlatformApp = args.PlatformApp;

            Module.Module.AppType                             = args.CurrentApp.Type;
            NewLogEntryHandlerFactory.DefaultLogType           = args.LogType;
            NewLogEntryHandlerFactory.LogFile                  = args.LogFile;
            LogFileWriterFactory.LogFile                       = args.LogFile;
            DialogRequestHandlerFactory.DefaultDialogTechUsed  = args.DialogTechUsed;
        }
    }
}
