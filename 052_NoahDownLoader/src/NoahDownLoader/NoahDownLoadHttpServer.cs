using System.Runtime.CompilerServices;
using NoahL;
namespace NoahDownLoader
{
    /// <summary>
    /// HTTP server for downloaded files.
    /// </summary>
    public class NoahDownLoadHttpServer : NoahHttpServer
    {
        public string Folder;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahDownLoadHttpServer()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahDownLoadHttpServer(int thePort, string theFolder)
        {
        }
        /// <summary>
        /// The request and response are passed by reference, so changes made here reach the
        /// caller's structs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnResponse(ref NoahHttpRequestStruct rq, ref NoahHttpResponseStruct rp)
        {
        }
        /// <summary>
        /// Runs once, before first use of this type.
        /// </summary>
        static NoahDownLoadHttpServer()
        {
            Localization.Initializer.Initialize();
        }
    }
}
