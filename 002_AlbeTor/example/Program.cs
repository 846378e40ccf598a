using System;
using System.IO;
using Microsoft.Win32;

namespace AlbeTor.Example
{
    /// <summary>
    /// Edits one product through the MagiCreate editor found beside this program and sends one command event.
    /// usage: AlbeTor.Example.exe productFile
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // What the editor's installer does: tell where the editor is.
            Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Welvidor Oy\\MagiCreate", "Directory", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            Console.WriteLine("EditProduct: " + new MagiCreateHandler().EditProduct(Path.GetFullPath(args[0])));

            using (TelemetryManager telemetry = TelemetryManager.Instance())
            {
                telemetry.AddCommand(new TelemetryData { Application = "AlbeTor.Example", Command = "EDIT", CommandName = "Edit product", Debug = "False" });
            }
            Console.WriteLine("Command event sent to " + Environment.GetEnvironmentVariable("MAGITELEMETRY_PROD_URL"));
        }
    }
}
