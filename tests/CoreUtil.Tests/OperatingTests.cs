using System.Net;
using System.Text;
using System.Threading.Tasks;
using CoreHelper;
using Xunit;

namespace CoreUtil.Tests
{
    public class OperatingTests
    {
        [Fact]
        public void NoLicenceServerAnsweringRefusesTheLicence()
        {
            Operating op = new Operating();
            Assert.False(op.GetStatus(1234));
            Assert.False(op.IsOK());
            Assert.Equal(1005, op.RecordStatus());
        }

        [Fact]
        public void LicenceServerThatRefusesBlocksTheLicence()
        {
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://localhost:47321/license/");
                listener.Start();
                string query = null;
                Task server = Task.Run(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    query = ctx.Request.Url.Query;
                    byte[] answer = Encoding.ASCII.GetBytes("5,2020,1,31,0,0,0,0,1");
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                });

                Operating op = new Operating();
                Assert.True(op.GetStatus(1234));
                server.Wait();
                Assert.Contains("SerialNo=1234", query);
                Assert.True(op.IsBlocked());
                Assert.False(op.IsOK());
                Assert.Equal(new System.DateTime(2020, 1, 31), op.ExipreDate());
                Assert.Null(op.WELVOLIAExipreDate());
            }
        }
    }
}
