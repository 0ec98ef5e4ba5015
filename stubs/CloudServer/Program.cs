// Stand-in for the product's cloud (a server that can't be had here), on HttpListener at 127.0.0.1.
// Usage: CloudServer.exe [port, default 8765] [folder of files, default the current one]
// It answers only what the Domain library asks of the cloud:
//   /check    the connection check page that RequestManager looks for
//   /license  the licence check: it always refuses, with the status NotFound for the key it is given
//   GET of a file in the folder (the update setups): its bytes
//   POST to any other path: the body it received
//   anything else: 404
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace CloudServer
{
    public static class Program
    {
        private const string WatchdogPage = "<HTML><HEAD><TITLE>Success</TITLE></HEAD><BODY>Watchdog-e23f4d3c-db34-4f4f-8242-4354a4769bbb</BODY></HTML>";

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            string folder = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
            Start(port, folder);
            Console.WriteLine("Cloud stand-in at http://127.0.0.1:{0}/, files from {1}", port, folder);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts answering on the port, in the background.
        /// </summary>
        public static void Start(int port, string folder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    try
                    {
                        Answer(context, folder);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        private static void Answer(HttpListenerContext context, string folder)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            string file = Path.Combine(folder, Uri.UnescapeDataString(path.TrimStart('/')));
            byte[] body;

            if (path == "/check")
            {
                body = Encoding.UTF8.GetBytes(WatchdogPage);
            }
            else if (path == "/license")
            {
                body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { lkey = request.QueryString["lkey"], ls = "NotFound" }));
            }
            else if (request.HttpMethod == "POST")
            {
                using (var received = new MemoryStream())
                {
                    request.InputStream.CopyTo(received);
                    body = received.ToArray();
                }
            }
            else if (request.HttpMethod == "GET" && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
            }
            else
            {
                context.Response.StatusCode = 404;
                body = Encoding.UTF8.GetBytes("Not found: " + path);
            }

            Console.WriteLine("{0} {1} -> {2}", request.HttpMethod, request.Url.PathAndQuery, context.Response.StatusCode);
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
