/*
 * Creates log file writers from the container and hands each one a file path as a constructor
 * override.
 */
using System.Collections.Generic;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Interfaces.Services.Logging;
using BelviLix.AutoDesign.Common.Services;

namespace BelviLix.AutoDesign.Common.Factories
{
    internal static class LogFileWriterFactory
    {
        /// <summary>
        /// Read at call time by the parameterless Create, so assign it before calling that method;
        /// a null value is passed through unchanged.
        /// </summary>
        public static string LogFile { get; set; }
        
        private static IDIContainer Container => DIContainer.Instance;

        public static ILogFileWriter Create()
        {
            return LogFileWriterFactory.Create(filepath: LogFile);
        }

        public static ILogFileWriter Create(string filepath)
        {
            // The "file" key names the writer's constructor parameter; the container passes the
            // values by position.
            var overrides = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>(key: "file", value: filepath)
            };

            return Container.Resolve<ILogFileWriter>(overrides);
        }
    }
}
