using System;

namespace BelviLix.AutoDesign.Common.Models
{
    /// <summary>
    /// What the calling application tells the library when it starts it.
    /// </summary>
    public class ModuleInitArgs
    {
        /// <summary>
        /// The design application's type by name, e.g. "Revit".
        /// </summary>
        public string DesignApp { get; set; }

        public Version DesignAppVersion { get; set; }

        /// <summary>
        /// The platform's type by name; empty means the design application.
        /// </summary>
        public string PlatformApp { get; set; }

        public Version PlatformAppVersion { get; set; }

        /// <summary>
        /// The caller's app id, key and secret, with which the routing service knows it.
        /// </summary>
        public string AppId { get; set; }

        public string AppKey { get; set; }

        public string Secret { get; set; }

        public string Culture { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Log file to append errors to; none means no log.
        /// </summary>
        public string LogFile { get; set; }
    }
}
