// Stand-in for the candle service, which can't be had here: an HTTP server on 127.0.0.1 that serves
// the countries, provinces, churches, software version and devices of a JSON data file, adds
// counters to devices and takes light requests. Each change is kept in memory and shown on the output.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    public sealed class CandleService : IDisposable
    {
        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "data.json");

        private readonly HttpListener listener = new HttpListener();
        private readonly JObject data;

        public CandleService(string dataFile)
        {
            using (var reader = new JsonTextReader(File.OpenText(dataFile)) { FloatParseHandling = FloatParseHandling.Decimal })
                data = JObject.Load(reader);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = new Uri("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add(Address.ToString());
            listener.Start();
            Task.Run(Serve);
        }

        public Uri Address { get; }

        public void Dispose() => listener.Close();

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            JToken reply;
            lock (data)
                reply = Handle(request.HttpMethod, request.Url.AbsolutePath.TrimEnd('/').Split('/'), request, body);
            var response = context.Response;
            response.StatusCode = reply == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes((reply ?? new JObject { ["message"] = "Not found" }).ToString());
            response.ContentType = "application/json; charset=utf-8";
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>The answer to one request; null when what it names is unknown.</summary>
        private JToken Handle(string method, string[] path, HttpListenerRequest request, string body)
        {
            string resource = string.Join("/", path.Take(path.Length - 1));
            int.TryParse(path.Last(), out int id);
            if (method == "GET" && request.Url.AbsolutePath == "/iotGetShadow")
            {
                switch (request.QueryString["request"])
                {
                    case "country": return data["countries"];
                    case "province": return data["provinces"];
                    case "churches": return data["churches"];
                    case "version": return data["version"];
                    default: return null;
                }
            }
            if (method == "GET" && resource == "/brilanex/api/ESP32DevicesApi/ByChurch")
            {
                if (!data["churches"].Any(church => (int)church["ID"] == id))
                    return null;
                return new JArray(data["devices"].Where(device => (int)device["ChurchID"] == id));
            }
            if (method == "PUT" && resource == "/brilanex/api/ESP32DevicesApi/ForMobile")
            {
                var device = data["devices"].FirstOrDefault(d => (int)d["ID"] == id);
                if (device == null)
                    return null;
                int before = (int)device["CountCandleLight"];
                device["CountCandleLight"] = before + (int)JObject.Parse(body)["counter"];
                Console.WriteLine($"[candle service] device {id} ({device["Name"]}): CountCandleLight {before} -> {device["CountCandleLight"]}");
                return device;
            }
            if (method == "GET" && request.Url.AbsolutePath == "/iotGroup")
            {
                string gtname = request.QueryString["gtname"], trigger = request.QueryString["trigger"];
                if (!data["churches"].Any(church => (string)church["Gtname"] == gtname))
                    return null;
                var lightRequest = new JObject { ["gtname"] = gtname, ["trigger"] = trigger };
                ((JArray)(data["lightRequests"] ?? (data["lightRequests"] = new JArray()))).Add(lightRequest);
                Console.WriteLine($"[candle service] light request: gtname={gtname} trigger={trigger}");
                return lightRequest;
            }
            return null;
        }
    }
}
