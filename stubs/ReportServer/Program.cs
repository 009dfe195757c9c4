// Stand-in for the report server of SQL Server Reporting Services, which cannot be had here. It
// listens on localhost only, answers /ReportServer/ with a folder page that carries the version it
// was started with, and any other path with 404.
// Start: dotnet run --project stubs/ReportServer -- <port> <version>
namespace Microsoft.DDSolutions.Stubs.ReportServer
{
    using System;
    using System.Net;
    using System.Text;
    using System.Threading;

    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("Report server stand-in, version " + args[1] + ", at http://localhost:" + args[0] + "/ReportServer/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening on http://localhost:port/ and serves requests on a background thread
        /// until the returned listener is closed.
        /// </summary>
        public static HttpListener Start(int port, string version)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Thread thread = new Thread(delegate() { Serve(listener, version); });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static void Serve(HttpListener listener, string version)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // the listener was closed
                    return;
                }
                HttpListenerResponse response = context.Response;
                if (context.Request.Url.AbsolutePath.TrimEnd('/').Equals("/ReportServer", StringComparison.OrdinalIgnoreCase))
                {
                    string page = "<html><head><title>ReportServer - /</title></head><body><h1>ReportServer - /</h1><hr>"
                        + "<p>Microsoft SQL Server Reporting Services Version " + version + "</p></body></html>";
                    byte[] body = Encoding.UTF8.GetBytes(page);
                    response.ContentType = "text/html; charset=utf-8";
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    response.StatusCode = 404;
                }
                response.Close();
            }
        }
    }
}
