using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace OtaServer
{
    /// <summary>
    /// HTTP GET of the files under files/ beside the program.
    /// </summary>
    static class Downloads
    {
        public static void Start(Uri prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix.ToString());
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    var relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring(prefix.AbsolutePath.Length));
                    var path = Path.GetFullPath(Path.Combine(Data.Dir, "files", relative));
                    using (var response = context.Response)
                    {
                        if (!path.StartsWith(Path.Combine(Data.Dir, "files")) || !File.Exists(path))
                        {
                            response.StatusCode = 404;
                            continue;
                        }
                        var bytes = File.ReadAllBytes(path);
                        response.ContentType = "application/octet-stream";
                        response.ContentLength64 = bytes.Length;
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                }
            });
        }
    }
}
