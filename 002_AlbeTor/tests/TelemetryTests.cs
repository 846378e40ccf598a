/*
 * Tests that TelemetryManager posts command events to a local HTTP collector only while telemetry
 * is on. Each test gets a fresh HttpListener on a free loopback port and puts its URL in
 * MAGITELEMETRY_PROD_URL. NewManager sets or removes the TelemetryEnabled registry value and
 * clears the singleton, so the next manager is built after that change. NextEvent waits for one
 * request, answers it and returns its body.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Win32;
using Xunit;

// The tests share the registry and the process environment.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlbeTor.Tests
{
    public class TelemetryTests : IDisposable
    {
        private const string Key = "HKEY_CURRENT_USER\\Software\\Welvidor Oy\\BelviLix";
        private readonly HttpListener collector = new HttpListener();

        public TelemetryTests()
        {
            // Port 0 lets the system choose a free loopback port; the socket is stopped again so
            // the HttpListener can take that port.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)socket.LocalEndpoint).Port + "/";
            socket.Stop();
            collector.Prefixes.Add(url);
            collector.Start();
            Environment.SetEnvironmentVariable("MAGITELEMETRY_PROD_URL", url);
        }

        public void Dispose()
        {
            collector.Close();
            // The null check and the false argument mean nothing is thrown when the key or the
            // value is missing, so every test ends with the value gone.
            Registry.CurrentUser.OpenSubKey("Software\\Welvidor Oy\\BelviLix", true)?.DeleteValue("TelemetryEnabled", false);
        }

        private static TelemetryManager NewManager(int? enabled)
        {
            if (enabled == null) Registry.CurrentUser.OpenSubKey("Software\\Welvidor Oy\\BelviLix", true)?.DeleteValue("TelemetryEnabled", false);
            else Registry.SetValue(Key, "TelemetryEnabled", enabled.Value);
            // Clearing the private static instance makes Instance() build a new manager instead of
            // returning the one from an earlier case.
            typeof(TelemetryManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return TelemetryManager.Instance();
        }

        private Task<string> NextEvent()
        {
            return collector.GetContextAsync().ContinueWith(context =>
            {
                string body = new StreamReader(context.Result.Request.InputStream).ReadToEnd();
                context.Result.Response.Close();
                return body;
            });
        }

        [Fact]
        public async Task AddCommandSendsTheCommandEvent()
        {
            foreach (int? enabled in new int?[] { null, 1 })
            {
                var request = NextEvent();
                NewManager(enabled).AddCommand(new TelemetryData { Command = "EDIT", CommandName = "Edit product", Locale = "fi-FI" });
                // If no event arrives within 5 seconds, WhenAny returns the delay task and the
                // test fails instead of waiting forever.
                Assert.Same(request, await Task.WhenAny(request, Task.Delay(5000)));
                string body = await request;
                Assert.Contains("\"Name\":\"MCACACommand\"", body);
                Assert.Contains("\"Command\":\"EDIT\"", body);
                Assert.Contains("\"CommandName\":\"Edit product\"", body);
                Assert.Contains("\"Locale\":\"fi-FI\"", body);
                Assert.Contains("\"Debug\":\"True\"", body);
            }
        }

        [Fact]
        public async Task NothingIsSentWhenDisabledOrDisposed()
        {
            var request = NextEvent();
            NewManager(0).AddCommand(new TelemetryData { Command = "EDIT" });
            TelemetryManager manager = NewManager(1);
            manager.Dispose();
            manager.AddCommand(new TelemetryData { Command = "EDIT" });
            // Passes when no request from either manager reaches the collector within one second.
            Assert.NotSame(request, await Task.WhenAny(request, Task.Delay(1000)));
        }
    }
}
