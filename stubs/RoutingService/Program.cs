// Stands in for the local routing service: the gRPC server that the AutoDesign API launches and calls.
using System;
using System.Linq;
using System.Net;
using BelviLix.AutoDesign.Common.Enums;
using BelviLix.AutoDesign.Common.Interfaces.Services;
using BelviLix.AutoDesign.Common.Models;
using BelviLix.AutoDesign.Common.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(options =>
    options.Listen(IPAddress.Loopback, 0, listen => listen.Protocols = HttpProtocols.Http2));
builder.Services.AddGrpc();

var app = builder.Build();
app.MapGrpcService<BelviLix.RoutingService.MADRoutingService>();
await app.StartAsync();

// Publishes where it listens through the data share of its own process.
var address = new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First());
var shareId = DataShareId.CreateFromProcessId(Environment.ProcessId, DataShareContext.RoutingService);
var sharing = DIContainer.Instance.Resolve<IDataSharingService>();
sharing.ShareProperty(shareId, RoutingServiceConnectionInfo.SharedProperties.HostAddress, address.Host);
sharing.ShareProperty(shareId, RoutingServiceConnectionInfo.SharedProperties.Port, address.Port.ToString());
Console.WriteLine($"Routing service {Environment.ProcessId} listens on {address}");

await app.WaitForShutdownAsync();
