// Stand-in for the game's server: a small HTTP listener on this machine that takes the analytics
// posts, answers success and prints what it received.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class AnalyticsServer : IDisposable
    {
        readonly HttpListener listener = new();

        public AnalyticsServer(string url) => listener.Prefixes.Add(url);

        public void Start()
        {
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                Console.WriteLine("[server] " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body);
                byte[] answer = Encoding.UTF8.GetBytes("{\"success\":true}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
