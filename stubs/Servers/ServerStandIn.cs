// Stand-in for the outside servers CatiaAider talks to, on this machine:
// - the config API (<base>/api/MyConfig/Gets|Creates|Updates): keeps the settings it is sent, in memory;
// - the licence server (<base>/api/Authorize/...): refuses every request, as no licence can be had here.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CatiaAider.Servers;

public sealed class ServerStandIn : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly JArray _settings = new();
    private int _lastId;

    public ServerStandIn(int port)
    {
        BaseUrl = $"http://localhost:{port}";
        _listener.Prefixes.Add(BaseUrl + "/");
        _listener.Start();
        Task.Run(Serve);
    }

    public string BaseUrl { get; }

    public static void Main(string[] args)
    {
        using var server = new ServerStandIn(args.Length > 0 ? int.Parse(args[0]) : 5080);
        Console.WriteLine($"Config API and licence server stand-ins at {server.BaseUrl}/api");
        Thread.Sleep(Timeout.Infinite);
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            using var reader = new StreamReader(context.Request.InputStream);
            var (status, answer) = Answer(context.Request.Url!.AbsolutePath, reader.ReadToEnd());
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }

    private (int, string) Answer(string path, string body)
    {
        lock (_settings)
        {
            switch (path)
            {
                case "/api/MyConfig/Gets":
                    return (200, _settings.ToString(Formatting.None));
                case "/api/MyConfig/Creates":
                    foreach (var setting in JArray.Parse(body).Cast<JObject>())
                    {
                        setting["Id"] = ++_lastId;
                        _settings.Add(setting);
                    }
                    return (200, "true");
                case "/api/MyConfig/Updates":
                    foreach (var setting in JArray.Parse(body).Cast<JObject>())
                        _settings.FirstOrDefault(s => (int)s["Id"] == (int)setting["Id"])?.Replace(setting);
                    return (200, "true");
                default:
                    return path.StartsWith("/api/Authorize/")
                        ? (403, JsonConvert.ToString("This device is not licensed."))
                        : (404, "");
            }
        }
    }

    public void Dispose() => _listener.Close();
}
