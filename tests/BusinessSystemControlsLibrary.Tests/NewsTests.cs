using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BusinessSystemControlsLibrary.Implementation;
using Xunit;

namespace BusinessSystemControlsLibrary.Tests
{
    public class NewsTests
    {
        [Fact]
        public void TheLiveNewsPageIsTakenOnlyWhenItCarriesTheNewsIdentifier()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string url = "http://127.0.0.1:" + port + "/";
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                Task.Run(() =>
                {
                    while (server.IsListening)
                    {
                        HttpListenerContext context = server.GetContext();
                        byte[] page = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/news" ? "<html>HIMSAID news</html>" : "<html>portal</html>");
                        context.Response.OutputStream.Write(page, 0, page.Length);
                        context.Response.Close();
                    }
                });

                Stream news = new NoahNewsWebRequest().RequestStream(url + "news", NoahNewsIdentifierConstants.PRIVEVEX_NEWS_IDENTIFIER);
                Stream other = new NoahNewsWebRequest().RequestStream(url + "other", NoahNewsIdentifierConstants.PRIVEVEX_NEWS_IDENTIFIER);

                Assert.Equal("<html>HIMSAID news</html>", new StreamReader(news).ReadToEnd());
                Assert.Null(other);
            }
        }
    }
}
