/*
 * Wraps one telemetry client in a lazily created singleton that sends command events and closes
 * the client on dispose. Instance builds the manager on first use, and its constructor creates the
 * client with an enable switch read from the registry. AddCommand and Release do nothing when no
 * client exists.
 */
using System;
using System.Runtime.InteropServices;
using MagiTelemetry.Lib;
using MagiTelemetry.Lib.Classes;

namespace AlbeTor
{
    [Guid("273207AD-11D1-44DE-B9F6-553BC463A16D")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    internal class TelemetryManager: IDisposable
    {
        private static TelemetryManager instance = null;
        private ITelemetryClient telemetryClient;

        public static TelemetryManager Instance()
        {
            if (TelemetryManager.instance == null)
            {
                TelemetryManager.instance = new TelemetryManager();
            }
            return TelemetryManager.instance;
        }

        private TelemetryManager()
        {
            telemetryClient = null;
            Initialize();
        }
        public void Initialize()
        {
            // The enable switch comes from a per-user registry value, and true is passed as the
            // default.
            telemetryClient = MagiTelemetryClient.CreateClient("00000000-0000-0000-0000-000000000000", Server.Requested_Prod, MagiTelemetryEnabler.FromRegistry("HKEY_CURRENT_USER\\Software\\Welvidor Oy\\BelviLix", "TelemetryEnabled", true));
        }
        public void Release()
        {
            if (telemetryClient != null)
            {
                telemetryClient.Close();
            }
        }
        public void AddCommand(TelemetryData td)
        {
            if (telemetryClient != null)
            {
                // Each call sends one event under a fixed name, with the TelemetryData object as
                // its payload.
                telemetryClient.SendEvent("MCACACommand", td);
            }
        }
        #region IDisposable Members

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is false, nothing is released.
            if (disposing)
                Release();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
    }

    #endregion

    }
}
