/*
 * Holds the string fields of one telemetry event and exposes them to COM through an automatically
 * generated dispatch interface, so callers outside .NET can fill it in by property name.
 * TelemetryManager.AddCommand sends the object as the event's payload.
 */
using System;
using System.Runtime.InteropServices;

namespace AlbeTor
{
    [Guid("B7F68F98-6FF9-405A-8BF4-4B0BA6DEAE54")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    internal class TelemetryData
    {
        public TelemetryData()
        {
            // Every field except debug starts as an empty string, so properties a caller never
            // sets read back as empty rather than null.
            this.application = this.locale = this.marketArea = this.osIs64bit = this.platform = this.version =  this.command =  this.commandName = this.productId = this.activationId = string.Empty; 
            // Debug is the only field that starts non-empty, with the text True, and it keeps that
            // value unless a caller sets another one.
            this.debug = "True";
        }
        public string Application { get { return this.application; } set { this.application = value; } }
        public string Locale { get { return this.locale; } set { this.locale = value; } }
        public string MarketArea { get { return this.marketArea; } set { this.marketArea = value; } }
        /// <summary>
        /// This is text, not a bool, so the caller decides how the flag is written.
        /// </summary>
        public string OSIs64bit { get { return this.osIs64bit; } set { this.osIs64bit = value; } }
        public string Platform { get { return this.platform; } set { this.platform = value; } }
        public string Version { get { return this.version; } set { this.version = value; } }
        public string Command { get { return this.command; } set { this.command = value; } }
        public string CommandName { get { return this.commandName; } set { this.commandName = value; } }
        public string ProductId { get { return this.productId; } set { this.productId = value; } }
        public string ActivationId { get { return this.activationId;} set { this.activationId = value; } }
        public string Debug { get { return this.debug; } set { this.debug = value; } }
        private string application;
        private string locale;
        private string marketArea;
        private string osIs64bit;
        private string platform;
        private string version;
        private string command;
        private string commandName;
        private string productId;
        private string activationId;
        private string debug;
    }
}
