using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class HttpPostTests
    {
        // A loopback server that answers each POST with the upload's text, or with the given error status.
        static string Serve(HttpStatusCode status, Func<string, string> call)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                var server = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    string upload = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] reply = Encoding.UTF8.GetBytes("got " + upload);
                    context.Response.StatusCode = (int)status;
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });
                try { return call(url); }
                finally { server.Wait(5000); }
            }
        }

        static string FileWith(string text)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text, Encoding.UTF8);
            return file;
        }

        [Fact]
        public void UploadsTheFileAndReturnsTheReplyAsUtf8()
        {
            string file = FileWith("prezzo 5 €");
            string reply = Serve(HttpStatusCode.OK, url => new httppost.putf().hputfile(url, file));
            Assert.StartsWith("got ", reply);
            Assert.Contains("prezzo 5 €", reply);
        }

        [Fact]
        public void ErrorStatusOrMissingFileThrows()
        {
            string file = FileWith("x");
            Assert.Throws<WebException>(() => Serve(HttpStatusCode.InternalServerError, url => new httppost.putf().hputfile(url, file)));
            var missing = Assert.ThrowsAny<Exception>(() => new httppost.putf().hputfile("http://127.0.0.1:9/", Path.Combine(Path.GetTempPath(), "no-such-file.txt")));
            Assert.IsType<FileNotFoundException>(missing.GetBaseException());
        }
    }
}
