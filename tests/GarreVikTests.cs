using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AlnoZa.GarreVik;
using Stubs;
using Xunit;

namespace Tests
{
    public class GarreVikTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free port. The probe is stopped so the port is free to be
        /// used next.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void OpensAndSavesServedFile()
        {
            byte[] content = Encoding.ASCII.GetBytes("served clip");
            string url = "http://127.0.0.1:" + FreePort() + "/clip.mp4";
            string path = Path.GetTempFileName();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
                listener.Start();
                // Every request gets the same bytes, whatever its path.
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        var response = listener.GetContext().Response;
                        response.OutputStream.Write(content, 0, content.Length);
                        response.Close();
                    }
                });

                IGarreVik engine = new GarreVikEngine();
                Assert.Equal(URLType.YT_URL_VIDEO, engine.GetGeneralInfoAboutUrl(url, false).Type);
                engine.Open(url);
                engine.Save(path, 0);

                // Expects 0 after a successful open and save.
                Assert.Equal(0u, engine.GetLastErrorCode());
                Assert.Equal(content, File.ReadAllBytes(path));
            }
            File.Delete(path);
        }

        [Fact]
        public void UnreachableUrlReportsSendRequestFailed()
        {
            IGarreVik engine = new GarreVikEngine();
            // Nothing listens on the just-freed port, so the connection is refused: a send
            // failure, not a protocol error.
            engine.Open("http://127.0.0.1:" + FreePort() + "/clip.mp4");

            Assert.Equal(TInternalErrorCode.K_HTTP_SEND_REQUEST_FAILED, (TInternalErrorCode)engine.GetLastErrorCode());
        }
    }
}
