// Stand-in for the outside servers that BeltaBex talks to: the GPSI site, the E-Z-GO endpoint and
// the licence server. It listens on loopback only and answers from what each request holds:
//   PUT  /Course/SetWeatherAlert/{siteID}/{True|False}  -> 200, XML <string>ok</string>
//   POST /ezgo/alert with a JSON body holding site_id and status -> 200, else 400
//   GET  /license?publicKey={guid}                       -> 200 with no key: it always refuses
// Every request is printed as "METHOD path body" and kept in Requests.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Sites
{
    public sealed class SitesStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public SitesStandIn(int port)
        {
            this.BaseAddress = $"http://127.0.0.1:{port}";
            this.listener.Prefixes.Add(this.BaseAddress + "/");
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        public string BaseAddress { get; }

        public BlockingCollection<string> Requests { get; } = new BlockingCollection<string>();

        private void Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try { context = this.listener.GetContext(); }
                catch (Exception) { return; }

                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string path = context.Request.Url.AbsolutePath;
                string record = $"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} {body}".TrimEnd();
                Console.WriteLine(record);

                string answer = string.Empty;
                int status = 404;
                if (context.Request.HttpMethod == "PUT" && Regex.IsMatch(path, @"^/Course/SetWeatherAlert/\d+/(True|False)$"))
                {
                    status = 200;
                    answer = "<string xmlns=\"http://schemas.microsoft.com/2003/10/Serialization/\">ok</string>";
                }
                else if (context.Request.HttpMethod == "POST" && path == "/ezgo/alert")
                {
                    bool complete = Regex.IsMatch(body, "\"site_id\":\\d+") && Regex.IsMatch(body, "\"status\":\"(redalert|allclear)\"");
                    status = complete ? 200 : 400;
                }
                else if (context.Request.HttpMethod == "GET" && path == "/license")
                {
                    status = 200;
                }

                context.Response.StatusCode = status;
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                this.Requests.Add(record);
            }
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
            using (var sites = new SitesStandIn(port))
            {
                Console.WriteLine("Listening on " + sites.BaseAddress);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
