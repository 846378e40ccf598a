/*
 * Method call input that adds app credentials, a token, culture, title and API version to the
 * inherited method and JSON.
 */
using System;

namespace BelviLix.AutoDesign.GRPC.Common.Models
{
    internal class MethodInvokeRequestData : MethodInvokeData, ICloneable
    {
        public string App { get; set; }

        public string Key { get; set; }

        public string AuthorizationToken { get; set; }

        public string Culture { get; set; }

        public string Title { get; set; }

        public Version APIVersion { get; set; }

        /// <summary>
        /// Shallow copy that copies each property's reference; for strings and Version this gives
        /// an independent request.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
