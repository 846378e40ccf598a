/*
 * Exercises the common services through the singleton container: error handling with logging and
 * telemetry, error codes and the exception factory, text resources, data sharing, the liveness
 * guard, secrets and signing, and small helpers. The constructor reinitializes the runtime before
 * each test with a text-file log in a per-run temp file. Every test therefore starts from the same
 * application info. The container and runtime are process-wide, so the telemetry test clears its
 * environment variable and deletes the log in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Extensions;
using BelviLix.AutoDesign.Common.Factories.Internal;
using BelviLix.AutoDesign.Common.Interfaces.Factories;
using BelviLix.AutoDesign.Common.Interfaces.Models;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Models.Auth;
using BelviLix.AutoDesign.Common.Services;
using BelviLix.AutoDesign.Common.Services.Auth;
using BelviLix.AutoDesign.Common.Services.Cryptography;
using BelviLix.AutoDesign.Common.Utils;
using Xunit;
using KV = System.Collections.Generic.KeyValuePair<string, object>;

namespace BelviLix.AutoDesign.Tests
{
    // One class: the tests share the container's singletons, the runtime and the environment.
    public class CommonTests
    {
        /// <summary>
        /// A fresh GUID per run keeps repeated runs from sharing a log file.
        /// </summary>
        private static readonly string LogFile = Path.Combine(Path.GetTempPath(), $"belvilix-common-{Guid.NewGuid():N}.log");

        private static IDIContainer Container => DIContainer.Instance;

        /// <summary>
        /// xUnit creates a new instance per test, so this runs before each one.
        /// </summary>
        public CommonTests() => Init(LogType.TxtFile);

        /// <summary>
        /// Sets the current and design app info that the telemetry test later reads back from the
        /// posted record.
        /// </summary>
        private static void Init(LogType logType) =>
            Container.Resolve<IRuntimeService>().Initialize(new ConfigurationArgs
            {
                CurrentApp = new ApplicationInfo(AppType.MAD, "MA", new Version(1, 0)),
                DesignApp  = new ApplicationInfo(AppType.Revit, "RV", new Version(2025, 0)),
                LogType    = logType,
                LogFile    = LogFile,
            });

        /// <summary>
        /// A missing file counts as zero lines, so lines can be counted before anything has been
        /// written.
        /// </summary>
        private static string[] LogLines() => File.Exists(LogFile) ? File.ReadAllLines(LogFile) : new string[0];

        /// <summary>
        /// Keys for the resource service; NO_SUCH_TEXT has no stored text.
        /// </summary>
        private enum Texts { SERVICE_LAUNCH_FAILED, NO_SUCH_TEXT }

        [Fact]
        public async Task HandleException_LogsOneLineAndPostsTelemetryOnlyWhenUrlSet()
        {
            // A free loopback port lets a local HttpListener act as the telemetry endpoint.
            var port = FreePort();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var handler = Container.Resolve<IErrorHandler>();
            var ex = Container.Resolve<IMADExceptionFactory>().Create(ErrorLevel.Error, "E-MA-COMM-042", "Friendly text", "Developer text");

            // Pointing this variable at the listener turns telemetry on; the URL is read on each
            // handled error.
            Environment.SetEnvironmentVariable("BELVILIX_TELEMETRY_URL", $"http://127.0.0.1:{port}/events");
            try
            {
                // Receive starts on the thread pool before HandleException, so the post, which
                // waits for its response, is answered while this thread is blocked.
                var received = Receive(listener);
                handler.HandleException(ex);
                using var posted = JsonDocument.Parse(await received);
                // The posted JSON carries the code, the developer text as Message, the level by
                // name, and both app types from the runtime set in the constructor.
                Assert.Equal("E-MA-COMM-042", posted.RootElement.GetProperty("ErrorCode").GetString());
                Assert.Equal("Developer text", posted.RootElement.GetProperty("Message").GetString());
                Assert.Equal("Error", posted.RootElement.GetProperty("Level").GetString());
                Assert.Equal("MAD", posted.RootElement.GetProperty("AppType").GetString());
                Assert.Equal("Revit", posted.RootElement.GetProperty("DesignAppType").GetString());
                // Exactly one log line so far, holding the code followed by the developer text.
                var line = Assert.Single(LogLines());
                Assert.Contains("E-MA-COMM-042 Developer text", line);

                Environment.SetEnvironmentVariable("BELVILIX_TELEMETRY_URL", null);
                var unexpected = Receive(listener);
                handler.HandleException(ex);
                // The second receive must not finish within 300 ms, which shows that no post was
                // sent; the error is still logged as a second line.
                Assert.NotSame(unexpected, await Task.WhenAny(unexpected, Task.Delay(300)));
                Assert.Equal(2, LogLines().Length);

                // With logging set to None, handling the error adds no line.
                Init(LogType.None);
                handler.HandleException(ex);
                Assert.Equal(2, LogLines().Length);
            }
            finally
            {
                // Clears the variable and deletes the log even when an assert fails, since other
                // tests share both.
                Environment.SetEnvironmentVariable("BELVILIX_TELEMETRY_URL", null);
                File.Delete(LogFile);
            }
        }

        [Fact]
        public void ErrorCodesExceptionsAndTexts()
        {
            // A code is level letter, software abbreviation, module abbreviation and number, so
            // Error with 001 gives E-MA-COMM-001 and Warning gives W-MA-COMM-001.
            Assert.Equal("E-MA-COMM-001", FactoryResolver.Resolve<IMADErrorCodeFactory>().Create(ErrorLevel.Error, "001"));
            Assert.Equal("W-MA-COMM-001", FactoryResolver.Resolve<IMADErrorCodeFactory>().Create(ErrorLevel.Warning, "001"));
            // An empty software abbreviation or a null module abbreviation is refused, and
            // ParamName names the missing one.
            var noSoftware = Assert.Throws<ArgumentNullException>(() =>
                Container.Resolve<IMADErrorCodeFactory>(new[] { new KV("softwareAbbr", ""), new KV("moduleAbbr", "COMM") }));
            Assert.Equal("softwareAbbr", noSoftware.ParamName);
            var noModule = Assert.Throws<ArgumentNullException>(() =>
                Container.Resolve<IMADErrorCodeFactory>(new[] { new KV("softwareAbbr", "MA"), new KV("moduleAbbr", null) }));
            Assert.Equal("moduleAbbr", noModule.ParamName);

            var inner = new InvalidOperationException("inner");
            var ex = Container.Resolve<IMADExceptionFactory>().Create(ErrorLevel.Fatal, "F-MA-COMM-002", "Friendly", "Developer", inner);
            // Message equals the developer text, not the friendly text.
            Assert.Equal((ErrorLevel.Fatal, "F-MA-COMM-002", "Friendly", "Developer", "Developer"),
                         (ex.Level, ex.ErrorCode, ex.FriendlyMessage, ex.DeveloperMessage, ex.Message));
            Assert.Same(inner, ex.InnerException);

            var texts = Container.Resolve<IResourceService>();
            // A known key yields its stored text, and its developer message is a real entry, not
            // the default.
            Assert.Equal("The routing service could not be started.", texts.GetTextResource(Texts.SERVICE_LAUNCH_FAILED, false));
            Assert.False(texts.GetDeveloperMessage(Texts.SERVICE_LAUNCH_FAILED).IsDefaultTextResource());
            // An unknown key falls back to the default text resource instead of throwing.
            Assert.True(texts.GetDeveloperMessage(Texts.NO_SUCH_TEXT).IsDefaultTextResource());
        }

        [Fact]
        public void SharedPropertiesOfAProcess_AreReadBackFromTheStorage()
        {
            // Uses this test process's own id, in the same way the launcher uses its child's id.
            var id = DataShareId.CreateFromProcessId(Environment.ProcessId, DataShareContext.RoutingService);
            Container.Resolve<IDataSharingService>().ShareProperty(id, RoutingServiceConnectionInfo.SharedProperties.HostAddress, "127.0.0.1");
            Container.Resolve<IDataSharingService>().ShareProperty(id, RoutingServiceConnectionInfo.SharedProperties.Port, "50123");

            var storage = new MemoryMappedFileStorage();
            // Reading back through a fresh storage object shows that the values live in the shared
            // store, not inside the sharing service.
            storage.InitStorage(id.Id, false);
            using var shared = JsonDocument.Parse(storage.ReadDataAsJSON(id.Id));
            // The stored JSON uses HostAddress and Port as keys, the names the launcher waits for.
            Assert.Equal("127.0.0.1", shared.RootElement.GetProperty("HostAddress").GetString());
            Assert.Equal("50123", shared.RootElement.GetProperty("Port").GetString());

            // An empty id or the None context is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => new DataShareId("", DataShareContext.RoutingService));
            Assert.Throws<ArgumentException>(() => new DataShareId("x", DataShareContext.None));
        }

        [Fact]
        public void IsAliveGuard_RaisesDeceasedUntilDisposed()
        {
            var watched = new Alive();
            int deceased = 0;
            // The guard polls the watched object at the given interval and raises Deceased once
            // the object reports it is not alive; the 60 ms sleep while it stays alive must raise
            // nothing.
            var guard = new IsAliveGuard(watched, 10);
            guard.Deceased += (s, e) => Interlocked.Increment(ref deceased);
            Thread.Sleep(60);
            Assert.Equal(0, deceased);

            watched.IsAlive = false;
            // SpinUntil waits up to 2000 ms for the first Deceased, which allows for a slow
            // scheduler.
            Assert.True(SpinWait.SpinUntil(() => deceased > 0, 2000));
            guard.Dispose();
            // The short pause lets a check already in progress finish before the count is taken;
            // after that, the count must stay fixed.
            Thread.Sleep(30);
            int afterDispose = deceased;
            Thread.Sleep(100);
            Assert.Equal(afterDispose, deceased);
        }

        [Fact]
        public void SecretsAndSignatures()
        {
            var secrets = new SecretService();
            var key = Convert.ToBase64String(Encoding.UTF8.GetBytes("the app secret"));
            secrets.AddSecret(new ClientSecret { AppId = "app", AppKey = "key", Secret = key });
            // A secret is found only by its exact app id and key; another app id yields null.
            Assert.Equal(key, secrets.GetSecret("app", "key").Secret);
            Assert.Null(secrets.GetSecret("other-app", "key"));
            // Reusing an app key for a different app id throws ArgumentException.
            Assert.Throws<ArgumentException>(() => secrets.AddSecret(new ClientSecret { AppId = "app2", AppKey = "key", Secret = key }));

            var signing = new SigningService(new HashCalculationService());
            // The expected signature is HMAC-SHA256 of the UTF-8 body, keyed with the
            // Base64-decoded secret, then Base64 encoded.
            var expected = Convert.ToBase64String(HMACSHA256.HashData(Convert.FromBase64String(key), Encoding.UTF8.GetBytes("body")));
            Assert.Equal(expected, signing.Sign("body", key));
            Assert.NotEqual(expected, signing.Sign("body2", key));
            // A blank secret is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => signing.Sign("body", " "));

            // ClientSecret.Secret can be overwritten, and the last value wins.
            var secret = new ClientSecret { Secret = "first" };
            secret.Secret = "second";
            Assert.Equal("second", secret.Secret);
        }

        [Fact]
        public void Helpers()
        {
            // ToDerived copies public and private property values, so the private Note carries
            // over into the SubItem.
            var derived = TypeUtils.ToDerived<Item, SubItem>(new Item("kept") { Id = 7, Name = "seven" });
            Assert.Equal((7, "seven", "kept"), (derived.Id, derived.Name, derived.GetNote()));
            Assert.Equal(5L, 5.CastTo<long>());
            Assert.Equal(12, "12".CastTo<int>());
            // Null casts to the target type's default, and casting an int to bool throws
            // ArgumentOutOfRangeException.
            Assert.Equal(0, ((object)null).CastTo<int>());
            Assert.Throws<ArgumentOutOfRangeException>(() => 1.CastTo<bool>());

            var t = new DateTime(2026, 1, 1, 10, 0, 0);
            // The DateTime tolerance is inclusive: values exactly 5 seconds apart pass, 6 seconds
            // apart fail.
            Assert.True(t.AddSeconds(5).IsAlmostEqual(t, TimeSpan.FromSeconds(5)));
            Assert.False(t.IsAlmostEqual(t.AddSeconds(6), TimeSpan.FromSeconds(5)));
            // The default double tolerance lies between 5e-7 and 1e-5, and NaN never equals NaN.
            Assert.True(1.0000005.IsAlmostEqual(1.0));
            Assert.False(1.00001.IsAlmostEqual(1.0));
            Assert.False(double.NaN.IsAlmostEqual(double.NaN));

            var items = new[] { new Item { Id = 1, Name = "a" }, new Item { Id = 1, Name = "b" }, new Item { Id = 2, Name = "c" } };
            // Distinct by key keeps the first item for each key, so Id 1 yields a and not b.
            Assert.Equal(new[] { "a", "c" }, items.Distinct(i => i.Id).Select(i => i.Name));

            // Version is parsed from VersionStr; a null string gives a null Version.
            var app = new ApplicationInfo { VersionStr = "1.2.3" };
            Assert.Equal(new Version(1, 2, 3), app.Version);
            app.VersionStr = null;
            Assert.Null(app.Version);
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the OS pick a free port, which is read and then released for
            // the listener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static Task<string> Receive(HttpListener listener) => Task.Run(async () =>
        {
            // Takes one request, reads its body and closes the response so the sender's call
            // returns.
            var context = await listener.GetContextAsync();
            using var reader = new StreamReader(context.Request.InputStream);
            string body = await reader.ReadToEndAsync();
            context.Response.Close();
            return body;
        });

        /// <summary>
        /// Watched object whose IsAlive the test sets directly.
        /// </summary>
        private class Alive : IAlive
        {
            public bool IsAlive { get; set; } = true;
        }

        /// <summary>
        /// Has a private Note that only a constructor sets, to show that ToDerived copies private
        /// state.
        /// </summary>
        private class Item
        {
            public Item() { }
            public Item(string note) => Note = note;
            public int Id { get; set; }
            public string Name { get; set; }
            private string Note { get; set; }
            public string GetNote() => Note;
        }

        /// <summary>
        /// Adds nothing, so ToDerived must carry over everything from Item.
        /// </summary>
        private class SubItem : Item
        {
        }
    }
}
