using System.Collections.Generic;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Logging;
using BelviLix.AutoDesign.Common.Services;

namespace BelviLix.AutoDesign.Common.Factories
{
    internal static class LogFileWriterFactory
    {
        public static string LogFile { get; set; }
        
        private static IDIContainer Container => DIContainer.Instance;

        public static ILogFileWriter Create()
        {
            string filepath = null;
            // The static LogFile may be null, in which case null is passed on as the path.
            if (LogFile != null)
            {
                filepath = LogFile;
            }

            return LogFileWriterFactory.Create(filepath: filepath);
        }

        public static ILogFileWriter Create(string filepath)
        {
            // The "file" key must match the writer's constructor parameter name, because the
            // container overrides that argument by name.
            var overwrite = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>(key: "file", value: filepath)
            };

            return Container.Resolve<ILogFileWriter>(overwrite);
        }
    }
}
