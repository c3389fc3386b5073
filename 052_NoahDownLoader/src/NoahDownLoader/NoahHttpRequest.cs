using System.Net.Sockets;
using System.Runtime.CompilerServices;
using NoahL;
namespace NoahDownLoader
{
    /// <summary>
    /// Holds the state for one accepted TcpClient connection together with the server that accepted
    /// it.
    /// </summary>
    internal class NoahHttpRequest
    {
        private TcpClient client;
        private RState ParserState;
        private NoahHttpRequestStruct noahHttpRequest;
        private NoahHttpResponseStruct noahHttpResponse;
        private byte[] myReadBuffer;
        private NoahHttpServer Parent;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahHttpRequest(TcpClient client, NoahHttpServer Parent)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Process()
        {
        }
        /// <summary>
        /// Runs once, before the first use of any member of this type.
        /// </summary>
        static NoahHttpRequest()
        {
            Localization.Initializer.Initialize();
        }
    }
}
