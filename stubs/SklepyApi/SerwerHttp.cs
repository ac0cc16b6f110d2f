// Stand-in for the online stores' APIs: a small HTTP server on 127.0.0.1 (a free port) that a test
// starts; each store's class answers its protocol from the data the test gives it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SklepyApi
{
    public abstract class SerwerHttp : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        protected SerwerHttp()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Adres = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Adres);
            _listener.Start();
            Task.Run(Petla);
        }

        /// <summary>Adres bazowy serwera, zakończony ukośnikiem.</summary>
        public string Adres { get; }

        private async Task Petla()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch { return; }
                try
                {
                    lock (this)
                        Obsluz(ctx);
                }
                catch (Exception ex)
                {
                    try { Odpowiedz(ctx, 500, "text/plain", ex.Message); } catch { }
                }
            }
        }

        protected abstract void Obsluz(HttpListenerContext ctx);

        protected static string Tresc(HttpListenerRequest zadanie)
        {
            using var r = new StreamReader(zadanie.InputStream, zadanie.ContentEncoding ?? Encoding.UTF8);
            return r.ReadToEnd();
        }

        protected static void Odpowiedz(HttpListenerContext ctx, int kod, string typ, string tresc)
        {
            byte[] bajty = Encoding.UTF8.GetBytes(tresc ?? "");
            ctx.Response.StatusCode = kod;
            ctx.Response.ContentType = typ + "; charset=utf-8";
            ctx.Response.ContentLength64 = bajty.Length;
            ctx.Response.OutputStream.Write(bajty, 0, bajty.Length);
            ctx.Response.OutputStream.Close();
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch { }
        }
    }
}
