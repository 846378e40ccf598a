// Stand-in for the telemetry server: listens on 127.0.0.1, appends each posted event as a line to a file and prints it.
using System.Net;
using System.Text;

// usage: TelemetryCollector <port> <events file>
int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
string file = args.Length > 1 ? args[1] : "telemetry-events.jsonl";

using var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Telemetry collector on http://127.0.0.1:{port}/, events to {Path.GetFullPath(file)}");
while (true)
{
    HttpListenerContext context = listener.GetContext();
    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
    {
        string body = reader.ReadToEnd().Replace("\r", "").Replace("\n", " ");
        File.AppendAllText(file, body + Environment.NewLine);
        Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url?.AbsolutePath}: {body}");
    }
    context.Response.StatusCode = 204;
    context.Response.Close();
}
