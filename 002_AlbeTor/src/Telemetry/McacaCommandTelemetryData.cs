/*
 * Holds string fields describing one command event for telemetry; the constructor empties them all
 * and then sets Debug to "True".
 */
using System;

namespace AlbeTor.Telemetry
{
    class McacaCommandTelemetryData
    {
        public McacaCommandTelemetryData()
        {
            // The chained assignment gives every listed property string.Empty; Debug is then
            // overwritten.
            Application = Command = Locale = MarketArea = OSIs64bit = Platform = Version = CommandName = Debug = ProductId = ActivationId =  string.Empty;
            Debug = "True";
        }

        public string Application { get; set; }
        public string Locale { get; set; }
        public string MarketArea { get; set; }
        public string OSIs64bit { get; set; }
        public string Platform { get; set; }
        public string Version { get; set; }
        public string Command { get; set; }
        public string CommandName { get; set; }
        public string ProductId { get; set; }
        public string ActivationId { get; set; }
        public string Debug { get; set; }
    }
}
