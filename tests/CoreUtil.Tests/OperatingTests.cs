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
        public void NoLicenceServerIsKnownSoTheLicenceIsRefusedWhateverASettingNames()
        {
            // App.config names this listener, which calls any licence active.
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://localhost:47321/license/");
                listener.Start();
                Task<HttpListenerContext> asked = listener.GetContextAsync();
                asked.ContinueWith(t =>
                {
                    byte[] answer = Encoding.ASCII.GetBytes("3,2030,1,31,0,0,0,0,1");
                    t.Result.Response.OutputStream.Write(answer, 0, answer.Length);
                    t.Result.Response.Close();
                }, TaskContinuationOptions.OnlyOnRanToCompletion);

                Operating op = new Operating();
                Assert.False(op.GetStatus(1234));
                Assert.False(op.IsOK());
                Assert.Equal(1005, op.RecordStatus());
                Assert.Null(op.ExipreDate());
                Assert.False(asked.IsCompleted);
            }
        }
    }
}
