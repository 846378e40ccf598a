// Example: initializes the AutoDesign library and routes two design requests through the local routing service.
// Settings: BELVILIX_ROUTING_SERVICE_PATH (the routing service executable), BELVILIX_APP_SECRET (this app's secret).
using System;
using System.Threading.Tasks;
using BelviLix.AutoDesign.API;
using BelviLix.AutoDesign.Common.Models;

internal static class Program
{
    private static async Task Main()
    {
        MADApi.Initialize(new ModuleInitArgs
        {
            DesignApp = "Revit",
            DesignAppVersion = new Version(2025, 0),
            AppId = "example-app",
            AppKey = "example-key",
            Secret = Environment.GetEnvironmentVariable("BELVILIX_APP_SECRET"),
            Culture = "en-US",
            Title = "AutoDesign example"
        });

        Console.WriteLine(await MADApi.Route("{\"MetaData\":{\"DesignDomain\":\"RadiatorHeating\"},\"Input\":{\"Radiators\":\"4\"}}"));
        Console.WriteLine(await MADApi.Route("{\"MetaData\":{\"DesignDomain\":\"Underfloor\"},\"Input\":{\"Loops\":\"6\"}}"));
    }
}
