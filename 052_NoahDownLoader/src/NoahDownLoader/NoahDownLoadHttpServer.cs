/*
 * Serves files from one folder over the HTTP handling of NoahHttpServer. For each parsed request,
 * OnResponse either opens the matching file as the response stream or builds a 404 page. The
 * request handler writes the response and closes the opened file afterward.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using NoahL;
namespace NoahDownLoader
{
    public class NoahDownLoadHttpServer : NoahHttpServer
    {
        public string Folder;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahDownLoadHttpServer()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahDownLoadHttpServer(int thePort, string theFolder) : base(thePort)
        {
            Folder = theFolder;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnResponse(ref NoahHttpRequestStruct rq, ref NoahHttpResponseStruct rp)
        {
            // GET (or HEAD) of a file in Folder sends the file; anything else is not found.
            string folder = Folder == null ? null : Path.GetFullPath(Folder);
            // The URL is unescaped, its leading slashes are dropped, and it is resolved against
            // the folder. For example, "/a%20b.zip" becomes "<folder>/a b.zip", while "/../x"
            // resolves outside the folder.
            string file = folder == null ? null : Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(rq.URL).TrimStart('/')));
            // The resolved path must start with the folder plus a separator, so paths leading
            // outside the folder, or to the folder itself, get the 404 page.
            if ((rq.Method == "GET" || rq.Method == "HEAD") && file != null && file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file))
            {
                // The stream stays open here; NoahHttpRequest copies it to the client and closes
                // it in its finally block.
                rp.fs = File.OpenRead(file);
                rp.BodySize = (int)rp.fs.Length;
                rp.status = (int)RespState.OK;
                rp.Headers["Content-Type"] = "application/octet-stream";
            }
            else
            {
                // The 404 body is kept in BodyData, which WriteResponse sends only when no file
                // stream is set.
                rp.BodyData = Encoding.ASCII.GetBytes("<html><body><h1>404 File not found</h1></body></html>");
                rp.BodySize = rp.BodyData.Length;
                rp.status = (int)RespState.NOT_FOUND;
                rp.Headers["Content-Type"] = "text/html";
            }
        }
        static NoahDownLoadHttpServer()
        {
            Localization.Initializer.Initialize();
        }
    }
}
