/*
 * Drives the routing API end to end against a separately built service process found beside the
 * test output. Each test's constructor puts the secret and the service path into the environment
 * and initializes MADApi; Route sends a JSON parameter and parses the JSON result. The first test
 * checks that calls share one service process and session until that process dies, and that a
 * stopped process is reported as not alive. The other tests check the error codes for bad
 * parameters, failed launches and failed handshakes, and that the last two reach both the
 * telemetry endpoint and the log file, in order.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using BelviLix.AutoDesign.API;
using BelviLix.AutoDesign.API.Internal.Extensions;
using BelviLix.AutoDesign.API.Internal.Interfaces.Services;
using BelviLix.AutoDesign.API.Internal.Services;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Services;
using Xunit;

// The tests of this assembly share the container's singletons, the runtime and the environment.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelviLix.AutoDesign.Tests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so the environment setup and Initialize run again
    /// before each one, while the static LogFile and ServicePath stay the same for the whole run.
    /// </summary>
    public class RoutingTests
    {
        /// <summary>
        /// The constructor passes this value both to the environment and to Initialize; the
        /// handshake test changes only the environment copy and restores it in its finally block.
        /// </summary>
        private const string Secret = "cm83mSsuKp78FGP9sv1uRBVmYUL=";
        private const string SecretVariable = "BELVILIX_APP_SECRET";
        /// <summary>
        /// The service executable is looked up here; the launch-failure test points it at a folder
        /// that does not exist.
        /// </summary>
        private const string PathVariable = "BELVILIX_ROUTING_SERVICE_PATH";
        /// <summary>
        /// A new name per test run (the N format is 32 hex digits without hyphens), so the last
        /// assertion of the error test sees only lines written during this run.
        /// </summary>
        private static readonly string LogFile = Path.Combine(Path.GetTempPath(), $"belvilix-routing-{Guid.NewGuid():N}.log");

        /// <summary>
        /// The stand-in's build output beside this test's, e.g. stubs/RoutingService/bin/Debug/net10.0.
        /// </summary>
        private static readonly string ServicePath = GetServicePath();

        public RoutingTests()
        {
            Environment.SetEnvironmentVariable(SecretVariable, Secret);
            Environment.SetEnvironmentVariable(PathVariable, ServicePath);
            MADApi.Initialize(new ModuleInitArgs
            {
                DesignApp = "Revit", DesignAppVersion = new Version(2025, 0), AppId = "routing-tests", AppKey = "key-1",
                Secret = Secret, Culture = "en-US", Title = "Routing tests", LogFile = LogFile
            });
        }

        private static string GetServicePath()
        {
            // The trailing separator is trimmed so that the DirectoryInfo is the framework folder
            // itself and its parent is the configuration folder.
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // Goes five levels up: for root/tests/Project/bin/Debug/net10.0 the parents are Debug,
            // bin, Project, tests and then root.
            var root = output.Parent.Parent.Parent.Parent.Parent.FullName;
            // Reuses this output's configuration and framework folder names so the two builds
            // match; the final RoutingService segment is what the path variable points at.
            return Path.Combine(root, "stubs", "RoutingService", "bin", output.Parent.Name, output.Name, "RoutingService");
        }

        /// <summary>
        /// Builds the text by plain concatenation without escaping, so both arguments must already
        /// be JSON fragments: Parameter("Underfloor", "\"Loops\":\"2\"") gives
        /// {"MetaData":{"DesignDomain":"Underfloor"},"Input":{"Loops":"2"}}, and an empty input
        /// gives an empty Input object.
        /// </summary>
        private static string Parameter(string domain, string input) =>
            "{\"MetaData\":{\"DesignDomain\":\"" + domain + "\"},\"Input\":{" + input + "}}";

        /// <summary>
        /// The JsonDocument is left undisposed, so the returned element stays readable for the
        /// assertions that follow.
        /// </summary>
        private static async Task<JsonElement> Route(string json) => JsonDocument.Parse(await MADApi.Route(json)).RootElement;

        /// <summary>
        /// GetProperty throws when Solutions or the name is absent, and that fails the test.
        /// </summary>
        private static string Solution(JsonElement result, string name) => result.GetProperty("Solutions").GetProperty(name).GetString();

        /// <summary>
        /// On a successful result Error is JSON null, and GetProperty on it would throw, so this is
        /// only for error results.
        /// </summary>
        private static string ErrorCode(JsonElement result) => result.GetProperty("Error").GetProperty("ErrorCode").GetString();

        [Fact]
        public async Task Route_ReachesTheServiceInOneSession_AndRelaunchesItOnceItEnded()
        {
            // Two different design domains in a row; the assertions expect the domain's method
            // name in each solution and the same ServiceProcessId and Session in both, so one
            // process and one session serve both calls.
            var radiators = await Route(Parameter("RadiatorHeating", "\"Radiators\":\"3\""));
            var underfloor = await Route(Parameter("Underfloor", "\"Loops\":\"2\""));

            // A successful result still carries an Error property, whose value is JSON null.
            Assert.Equal(JsonValueKind.Null, radiators.GetProperty("Error").ValueKind);
            Assert.Equal("RadiatorHeating", radiators.GetProperty("MetaData").GetProperty("DesignDomain").GetString());
            Assert.Equal("3 routed by RouteRadiatorConnections", Solution(radiators, "Radiators"));
            Assert.Equal("Underfloor", underfloor.GetProperty("MetaData").GetProperty("DesignDomain").GetString());
            Assert.Equal("2 routed by RouteUnderfloorHeating", Solution(underfloor, "Loops"));
            Assert.Equal(Solution(radiators, "ServiceProcessId"), Solution(underfloor, "ServiceProcessId"));
            Assert.Equal(Solution(radiators, "Session"), Solution(underfloor, "Session"));

            // ServiceProcessId arrives as a solution string, so it is parsed before the lookup;
            // the using disposes the Process handle, not the service.
            using (var service = Process.GetProcessById(int.Parse(Solution(underfloor, "ServiceProcessId"))))
            {
                // A service that stops answering is not alive once the status call has waited its time.
                var session = await DIContainer.Instance.ResolveInternal<RoutingServiceSessionProvider>().GetSession();
                // Freezes the service without ending it, so the session resolved just before
                // remains but nothing answers.
                kill(service.Id, SIGSTOP);
                // IsAlive is read on a pool thread so the test can bound the wait itself.
                var alive = Task.Run(() => session.IsAlive);
                // answered is false only if IsAlive has not returned within 20 seconds.
                bool answered = alive.Wait(TimeSpan.FromSeconds(20));
                // Resumes the process before any assertion, so a failing assertion does not leave
                // it stopped.
                kill(service.Id, SIGCONT);
                Assert.True(answered);
                Assert.False(alive.Result);

                // WaitForExit makes sure the service is gone before the next Route, which must
                // then start a new one.
                service.Kill();
                service.WaitForExit();
            }

            // The call after the kill must relaunch, so both ServiceProcessId and Session must
            // differ from those of the first two calls.
            var again = await Route(Parameter("RadiatorHeating", "\"Radiators\":\"1\""));
            Assert.Equal("1 routed by RouteRadiatorConnections", Solution(again, "Radiators"));
            Assert.NotEqual(Solution(underfloor, "ServiceProcessId"), Solution(again, "ServiceProcessId"));
            Assert.NotEqual(Solution(underfloor, "Session"), Solution(again, "Session"));
        }

        [DllImport("libc")]
        private static extern int kill(int pid, int signal);
        /// <summary>
        /// The values of SIGCONT and SIGSTOP on Linux.
        /// </summary>
        private const int SIGCONT = 18, SIGSTOP = 19;

        /// <summary>
        /// The platform app name matches no AppType, so GetPlatformApplicationInfo takes the type
        /// from DesignApp instead.
        /// </summary>
        [Fact]
        public void Initialize_AnUnknownPlatformAppFallsBackToTheDesignApp() =>
            Assert.Equal(AppType.Revit, new ModuleInitArgs { DesignApp = "Revit", PlatformApp = "NoSuchApp" }.GetPlatformApplicationInfo().Type);

        [Fact]
        public async Task Route_GivesErrorResults_AndHandsLaunchAndHandshakeFailuresToTheErrorHandler()
        {
            // The message holds backslashes, quotes and a newline; the assertion needs
            // ToJsonSerializedMADResult to escape them so that DeveloperMessage reads back
            // unchanged.
            var message = "Could not load C:\\Program Files\\x.dll: \"bad\"\nformat";
            var unhandled = JsonDocument.Parse(new Exception(message).ToJsonSerializedMADResult()).RootElement;
            Assert.Equal(("E-MA-API-UNHANDLED_FATAL_ERROR", message), (ErrorCode(unhandled), unhandled.GetProperty("Error").GetProperty("DeveloperMessage").GetString()));

            // An empty string counts as a missing parameter, while text that is not complete JSON
            // fails deserialization instead.
            Assert.Equal("E-MA-API-PARAMETER_MISSING", ErrorCode(await Route("")));
            Assert.Equal("E-MA-API-PARAMETER_DESERIALIZATION_FAILED", ErrorCode(await Route("{\"MetaData\":")));

            // The API passes this domain on, but the service has no method for it: the error code
            // comes from the service side (E-RS-SVC), names method None, and must carry a
            // non-empty FriendlyMessage.
            var refused = await Route(Parameter("Undefined", ""));
            Assert.Equal("E-RS-SVC-UNKNOWN_METHOD", ErrorCode(refused));
            Assert.Equal("Method 'None' is unknown.", refused.GetProperty("Error").GetProperty("DeveloperMessage").GetString());
            Assert.False(string.IsNullOrEmpty(refused.GetProperty("Error").GetProperty("FriendlyMessage").GetString()));

            var events = new ConcurrentQueue<string>();
            // Binding to port 0 lets the OS pick a free port; the probe is stopped at once so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // A background loop for the rest of the test that keeps each request body as one queue
            // entry, in arrival order, and closes the response so the sender is not left waiting.
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    events.Enqueue(new StreamReader(context.Request.InputStream).ReadToEnd());
                    context.Response.Close();
                }
            });
            // Sends telemetry to the local listener; the finally block clears it again so no other
            // test sends anything there.
            Environment.SetEnvironmentVariable("BELVILIX_TELEMETRY_URL", $"http://127.0.0.1:{port}/events");
            // The test relies on this being the provider Route uses: disposing its current process
            // makes the next Route launch a new one under the changed environment.
            var provider = DIContainer.Instance.ResolveInternal<IRoutingServiceProcessProvider>();
            try
            {
                // Ends any service left from earlier calls; otherwise Route would reuse it and
                // never try the missing path.
                provider.GetRoutingServiceProcess().Dispose();
                Environment.SetEnvironmentVariable(PathVariable, Path.Combine(Path.GetTempPath(), "no-such-folder", "RoutingService"));
                Assert.Equal("E-MA-API-SERVICE_LAUNCH_FAILED", ErrorCode(await Route(Parameter("RadiatorHeating", ""))));

                // Restores the valid path but gives the environment a secret other than the one
                // passed to Initialize; the test expects this mismatch to fail the handshake.
                Environment.SetEnvironmentVariable(PathVariable, ServicePath);
                Environment.SetEnvironmentVariable(SecretVariable, "b3TlEEHkv3TkqpF1");
                Assert.Equal("E-MA-API-CLIENT_SERVER_HANDSHAKE_FAILED", ErrorCode(await Route(Parameter("RadiatorHeating", ""))));
            }
            finally
            {
                // Clears telemetry and restores the secret whatever the outcome, then ends the
                // service started with the wrong secret so that later tests launch a matching one.
                Environment.SetEnvironmentVariable("BELVILIX_TELEMETRY_URL", null);
                Environment.SetEnvironmentVariable(SecretVariable, Secret);
                provider.GetRoutingServiceProcess().Dispose();
            }

            var codes = new[] { "E-MA-API-SERVICE_LAUNCH_FAILED", "E-MA-API-CLIENT_SERVER_HANDSHAKE_FAILED" };
            Assert.Equal(codes, events.Select(e => JsonDocument.Parse(e).RootElement.GetProperty("ErrorCode").GetString()));
            // LogFile is shared by every test in the class, yet each line must contain exactly one
            // of the two codes (codes.Single throws for a line with neither), so the log must hold
            // just these two lines in this order.
            Assert.Equal(codes, File.ReadAllLines(LogFile).Select(line => codes.Single(line.Contains)));
        }
    }
}
