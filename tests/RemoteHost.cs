using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace XmlRpcProxy.Tests
{
    /// <summary>
    /// The remote side of a test: an HttpListener that takes one request, keeps it and answers
    /// with the given methodResponse text.
    /// </summary>
    public sealed class RemoteHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public RemoteHost(string reply, int status = 200, string host = "127.0.0.1", bool challenge = false)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Url = string.Format("http://127.0.0.1:{0}/RPC2", port);
            _listener.Prefixes.Add(string.Format("http://{0}:{1}/", host, port));
            _listener.Start();
            Task.Run(() => Serve(reply, status, challenge));
        }

        public string Url { get; private set; }

        public HttpListenerRequest Request { get; private set; }

        public string Body { get; private set; }

        /// <summary>
        /// With challenge set, a request without an Authorization header gets a 401 that asks for
        /// Basic authentication, and the next request is the one kept.
        /// </summary>
        private void Serve(string reply, int status, bool challenge)
        {
            HttpListenerContext context = _listener.GetContext();
            using (StreamReader reader = new StreamReader(context.Request.InputStream))
            {
                Body = reader.ReadToEnd();
            }
            if (challenge && context.Request.Headers["Authorization"] == null)
            {
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"blog\"");
                context.Response.Close();
                Serve(reply, status, false);
                return;
            }
            Request = context.Request;

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
