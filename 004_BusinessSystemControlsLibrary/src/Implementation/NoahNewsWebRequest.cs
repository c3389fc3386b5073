/*
 * Downloads a news page with HTTP GET and returns it as an in-memory stream only when the page
 * text contains a given identifier. Network or read failures and pages without the identifier
 * yield null.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using log4net;

namespace BusinessSystemControlsLibrary.Implementation
{
    public class NoahNewsWebRequest
    {
        public Stream RequestStream(string url, string identifier)
        {
            // This call sits outside the try, so a malformed URL throws to the caller instead of
            // returning null.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.ContentType = "text/html";
            httpWebRequest.Method = "GET";
            // A null proxy sends the request directly, bypassing any configured system proxy.
            httpWebRequest.Proxy = null;
            try
            {
                using (var httpWebResponse = httpWebRequest.GetResponse())
                {
                    using (var stream = httpWebResponse.GetResponseStream())
                    {
                        if (stream == null)
                        {
                            return null;
                        }
                        // The whole body is buffered so it can be searched as UTF-8 text and still
                        // be returned rewound to the start. The caller owns the returned
                        // MemoryStream and must dispose it.
                        var ms = new MemoryStream();
                        stream.CopyTo(ms);
                        var pageContent = Encoding.UTF8.GetString(ms.ToArray());
                        if (!DoesPageContainValidPrivevexIdentifier(identifier, pageContent))
                        {
                            ms.Dispose();
                            return null;
                        }
                        ms.Seek(0, SeekOrigin.Begin);
                        return ms;
                    }
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("NoahNewsWebRequest.RequestStream: ", ex);
            }
            return null;
        }

        private bool DoesPageContainValidPrivevexIdentifier(string identifier, string newsPage)
        {
            return newsPage.IndexOf(identifier, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
