// Replacement for the maker's telemetry client: posts each event with its data as JSON to the server's URL.
using System;
using System.Net;
using System.Web.Script.Serialization;
using MagiTelemetry.Lib.Classes;

namespace MagiTelemetry.Lib
{
    public interface ITelemetryClient
    {
        void SendEvent(string name, object data);
        void Close();
    }

    public class MagiTelemetryClient : ITelemetryClient
    {
        private readonly string appGuid;
        private readonly string url;
        private bool closed;

        private MagiTelemetryClient(string appGuid, string url)
        {
            this.appGuid = appGuid;
            this.url = url;
        }

        /// <summary>
        /// A disabled client, or one whose server has no URL set, sends nothing.
        /// </summary>
        public static ITelemetryClient CreateClient(string appGuid, Server server, bool enabled)
        {
            return new MagiTelemetryClient(appGuid, enabled ? server.Url() : null);
        }

        public void SendEvent(string name, object data)
        {
            if (closed || string.IsNullOrEmpty(url)) return;
            string json = new JavaScriptSerializer().Serialize(new { AppGuid = appGuid, Name = name, Data = data });
            using (var web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                try
                {
                    web.UploadString(url, json);
                }
                catch (WebException)
                {
                    // An unreachable server loses the event; telemetry never stops the caller.
                }
            }
        }

        public void Close()
        {
            closed = true;
        }
    }
}
