// A stand-in for the product's file server (the part the business layer calls), for tests.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace TortaVia.FileServer
{
    /// <summary>
    /// A file server on 127.0.0.1, started by the constructor. <c>POST {Url}ajax/HandlerUploadify.ashx</c> with a
    /// multipart field <c>Filedata</c> stores the file as {Folder}/{new Guid} and answers that Guid as the body;
    /// <c>GET {Url}{Guid}</c> answers the stored bytes.
    /// </summary>
    public sealed class FileServerHost : IDisposable
    {
        private const string UploadPath = "/ajax/HandlerUploadify.ashx";

        private readonly HttpListener _listener;

        /// <summary>
        /// Starts the server.
        /// </summary>
        /// <param name="folder">Where files are stored (made when missing); null: a new folder under the temp folder.</param>
        /// <param name="port">The port; 0: a free one.</param>
        public FileServerHost(string folder = null, int port = 0)
        {
            Folder = Path.GetFullPath(folder ?? Path.Combine(Path.GetTempPath(), "nettrmp-fileserver-" + Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(Folder);
            for (int attempt = 0; ; attempt++)
            {
                int chosen = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{chosen}/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 10)
                {
                    listener.Close();
                    continue;
                }
                _listener = listener;
                Url = $"http://127.0.0.1:{chosen}/";
                break;
            }
            _ = Task.Run(ServeAsync);
        }

        /// <summary>
        /// The server root, ending with "/": what the business layer takes as its file-server address.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// The folder holding the stored files, each named by its Guid.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// The bytes stored under the id, or null when there is no such file.
        /// </summary>
        public byte[] ReadFile(Guid id)
        {
            string path = PathOf(id);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>
        /// Stops the server (the stored files stay).
        /// </summary>
        public void Dispose()
        {
            _listener.Close();
        }

        private string PathOf(Guid id)
        {
            return Path.Combine(Folder, id.ToString("D"));
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                HttpListenerRequest request = context.Request;
                string path = request.Url.AbsolutePath;
                if (request.HttpMethod == "POST" && path.Equals(UploadPath, StringComparison.OrdinalIgnoreCase))
                {
                    byte[] file = ReadUploadedFile(request);
                    if (file == null)
                    {
                        Answer(response, 400, Encoding.UTF8.GetBytes("no Filedata"));
                        return;
                    }
                    Guid id = Guid.NewGuid();
                    File.WriteAllBytes(PathOf(id), file);
                    Answer(response, 200, Encoding.UTF8.GetBytes(id.ToString("D")));
                    return;
                }
                if (request.HttpMethod == "GET" && Guid.TryParse(path.Trim('/'), out Guid fileId) && File.Exists(PathOf(fileId)))
                {
                    Answer(response, 200, File.ReadAllBytes(PathOf(fileId)), "application/octet-stream");
                    return;
                }
                Answer(response, 404, Array.Empty<byte>());
            }
            catch (Exception ex)
            {
                try
                {
                    Answer(response, 500, Encoding.UTF8.GetBytes(ex.Message));
                }
                catch (Exception)
                {
                    // the client is gone
                }
            }
        }

        private static void Answer(HttpListenerResponse response, int status, byte[] body, string contentType = "text/plain; charset=utf-8")
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        // The contents of the multipart part named Filedata, or null.
        private static byte[] ReadUploadedFile(HttpListenerRequest request)
        {
            string boundary = Boundary(request.ContentType);
            if (boundary == null)
            {
                return null;
            }
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                int headersStart = start + delimiter.Length;
                if (headersStart + 2 > body.Length || (body[headersStart] == '-' && body[headersStart + 1] == '-'))
                {
                    return null;
                }
                headersStart += 2;
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headersStart);
                if (headersEnd < 0)
                {
                    return null;
                }
                int next = IndexOf(body, Encoding.ASCII.GetBytes("\r\n--" + boundary), headersEnd + 4);
                if (next < 0)
                {
                    return null;
                }
                string headers = Encoding.UTF8.GetString(body, headersStart, headersEnd - headersStart);
                if (PartName(headers) == "Filedata")
                {
                    return body.AsSpan(headersEnd + 4, next - headersEnd - 4).ToArray();
                }
                start = next + 2;
            }
            return null;
        }

        private static string Boundary(string contentType)
        {
            if (contentType == null || !contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            foreach (string parameter in contentType.Split(';'))
            {
                string[] pair = parameter.Trim().Split('=', 2);
                if (pair.Length == 2 && pair[0].Equals("boundary", StringComparison.OrdinalIgnoreCase))
                {
                    return pair[1].Trim().Trim('"');
                }
            }
            return null;
        }

        private static string PartName(string headers)
        {
            foreach (string line in headers.Split("\r\n"))
            {
                if (!line.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                foreach (string parameter in line.Substring("Content-Disposition:".Length).Split(';'))
                {
                    string[] pair = parameter.Trim().Split('=', 2);
                    if (pair.Length == 2 && pair[0].Equals("name", StringComparison.OrdinalIgnoreCase))
                    {
                        return pair[1].Trim().Trim('"');
                    }
                }
            }
            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            int found = data.AsSpan(from).IndexOf(pattern);
            return found < 0 ? -1 : from + found;
        }
    }
}
