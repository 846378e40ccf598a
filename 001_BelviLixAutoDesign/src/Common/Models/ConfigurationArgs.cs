/*
 * Carries one configuration's inputs: the current, design and platform app descriptions, plus the
 * log type, log file and dialog technology.
 */
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Models;

namespace BelviLix.AutoDesign.Common.Models
{
    internal class ConfigurationArgs
    {
        public IApplicationInfo CurrentApp { get; set; }

        public IApplicationInfo DesignApp { get; set; }

        public IApplicationInfo PlatformApp { get; set; }

        public LogType LogType { get; set; }

        public string LogFile { get; set; }

        public DialogTechType DialogTechUsed { get; set; }
    }
}
