// STAND-IN, not the product's code: the licence web server that talveNia's SOAP client
// (LiMaWebService) calls. The real server can't be had; this one listens on 127.0.0.1 on a free
// port and refuses every request with 403 Forbidden, counting them. The tests start it and point
// the client at its Url, as the service URL setting would. Compiled into the tests.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace StandIns
{
    internal sealed class LicenceWebServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        internal readonly string Url;
        internal int Requests;

        internal LicenceWebServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
            }
            catch (Exception)
            {
                return;
            }
            new StreamReader(context.Request.InputStream).ReadToEnd();
            Requests++;
            context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
            context.Response.Close();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
