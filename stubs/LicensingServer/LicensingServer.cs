// A stand-in for the vendor's licensing server, which can't be had here. It listens on 127.0.0.1 only and
// answers every invoice with a page that is not a licence: it always refuses.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LicensingServer
{
    public sealed class LicensingServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public LicensingServer()
        {
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>The address to which an invoice ID is appended.</summary>
        public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; } }

        /// <summary>The invoice IDs asked for, in order.</summary>
        public System.Collections.Concurrent.ConcurrentQueue<string> Requests { get; } = new System.Collections.Concurrent.ConcurrentQueue<string>();

        private async Task Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }

                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = await reader.ReadLineAsync() ?? string.Empty;
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                    string[] parts = requestLine.Split(' ');
                    Requests.Enqueue(parts.Length > 1 ? Uri.UnescapeDataString(parts[1].TrimStart('/')) : string.Empty);

                    byte[] body = Encoding.UTF8.GetBytes("<html><head>RESULT=UNKNOWN_INVOICE</head><body>No licence for this invoice.</body></html>");
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(head, 0, head.Length);
                    await stream.WriteAsync(body, 0, body.Length);
                }
            }
        }

        public void Dispose() { listener.Stop(); }
    }
}
