/*
 * Handles one TCP connection for a NoahHttpServer. Process reads bytes into a buffer and feeds
 * them one at a time through a state machine covering the method, path, query arguments, version,
 * headers and body. It then lets the parent server fill the response and writes the status line,
 * headers and body. A request that ends before parsing is done gets a BAD_REQUEST response
 * instead. The connection and any response file stream are closed whatever the outcome.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using NoahL;
namespace NoahDownLoader
{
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
            this.client = client;
            this.Parent = Parent;
            // The buffer is sized once from the socket's receive buffer; a request longer than
            // that is simply read over several passes.
            myReadBuffer = new byte[client.ReceiveBufferSize];
        }
        /// <summary>
        /// Reads the request with the parser states (method, url, url arguments, version, headers,
        /// body), lets the server fill the response and writes it back; the connection closes after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Process()
        {
            NetworkStream ns = client.GetStream();
            // Key and value accumulators are reused, first for query arguments and later for
            // headers, and cleared after each pair is stored.
            string hKey = "", hValue = "";
            int bodyIndex = 0;
            // Header lookups ignore case, so a request sending content-length still has its body
            // read.
            noahHttpRequest = new NoahHttpRequestStruct { Method = "", URL = "", Version = "", Args = new Hashtable(), Headers = new Hashtable(StringComparer.OrdinalIgnoreCase) };
            noahHttpResponse = new NoahHttpResponseStruct { version = "HTTP/1.1", Headers = new Hashtable(), status = (int)RespState.OK };
            try
            {
                ParserState = RState.METHOD;
                while (ParserState != RState.OK)
                {
                    int rlen = ns.Read(myReadBuffer, 0, myReadBuffer.Length);
                    // A read of zero bytes means the caller closed the connection, so the loop
                    // stops with the parser unfinished.
                    if (rlen == 0)
                        break;
                    for (int ndx = 0; ndx < rlen && ParserState != RState.OK; ndx++)
                    {
                        // Each byte becomes one char, so a byte value maps directly to the
                        // character with the same code.
                        char c = (char)myReadBuffer[ndx];
                        switch (ParserState)
                        {
                            case RState.METHOD:
                                if (c == ' ') ParserState = RState.URL; else noahHttpRequest.Method += c;
                                break;
                            case RState.URL:
                                if (c == '?') ParserState = RState.URLPARM;
                                else if (c == ' ') ParserState = RState.VERSION;
                                else noahHttpRequest.URL += c;
                                break;
                            case RState.URLPARM:
                            case RState.URLVALUE:
                                // Only the first '=' switches to the value, so later '='
                                // characters stay part of the value.
                                if (c == '=' && ParserState == RState.URLPARM) ParserState = RState.URLVALUE;
                                else if (c == '&' || c == ' ')
                                {
                                    // Arguments without a key are dropped. For example, "?a=1&&b=2
                                    // " stores a=1 and b=2.
                                    if (hKey != "") noahHttpRequest.Args[Uri.UnescapeDataString(hKey)] = Uri.UnescapeDataString(hValue);
                                    hKey = hValue = "";
                                    ParserState = c == ' ' ? RState.VERSION : RState.URLPARM;
                                }
                                else if (ParserState == RState.URLPARM) hKey += c;
                                else hValue += c;
                                break;
                            case RState.VERSION:
                                if (c == '\n') ParserState = RState.HEADERKEY; else if (c != '\r') noahHttpRequest.Version += c;
                                break;
                            case RState.HEADERKEY:
                                // The key ends at the first colon; any later colons stay in the
                                // value.
                                if (c == ':') ParserState = RState.HEADERVALUE;
                                else if (c == '\n')
                                {
                                    // An empty line ends the headers; a body follows when they give its length.
                                    int.TryParse(noahHttpRequest.Headers["Content-Length"] as string, out noahHttpRequest.BodySize);
                                    noahHttpRequest.BodyData = new byte[noahHttpRequest.BodySize];
                                    ParserState = noahHttpRequest.BodySize > 0 ? RState.BODY : RState.OK;
                                }
                                else if (c != '\r') hKey += c;
                                break;
                            case RState.HEADERVALUE:
                                if (c == '\n')
                                {
                                    noahHttpRequest.Headers[hKey.Trim()] = hValue.Trim();
                                    hKey = hValue = "";
                                    ParserState = RState.HEADERKEY;
                                }
                                else if (c != '\r') hValue += c;
                                break;
                            case RState.BODY:
                                // Body bytes are copied raw, continuing across reads, until
                                // BodySize bytes have arrived.
                                noahHttpRequest.BodyData[bodyIndex++] = myReadBuffer[ndx];
                                if (bodyIndex == noahHttpRequest.BodySize) ParserState = RState.OK;
                                break;
                        }
                    }
                }
                if (ParserState == RState.OK)
                    Parent.OnResponse(ref noahHttpRequest, ref noahHttpResponse);
                else
                    noahHttpResponse.status = (int)RespState.BAD_REQUEST;
                // The response is written whether the request parsed or not, so a malformed
                // request still gets a status line.
                WriteResponse(ns);
            }
            catch (IOException)
            {
                // the caller went away
            }
            finally
            {
                // The file stream the server opened is closed here, after it has been copied or
                // even when writing failed.
                if (noahHttpResponse.fs != null)
                    noahHttpResponse.fs.Close();
                ns.Close();
                client.Close();
            }
        }

        private void WriteResponse(NetworkStream ns)
        {
            StringBuilder head = new StringBuilder();
            // The status line uses the status number followed by the RespState name with
            // underscores turned into spaces; for example, NOT_FOUND becomes "NOT FOUND".
            head.AppendFormat("{0} {1} {2}\r\n", noahHttpResponse.version, noahHttpResponse.status, ((RespState)noahHttpResponse.status).ToString().Replace('_', ' '));
            foreach (DictionaryEntry header in noahHttpResponse.Headers)
                head.AppendFormat("{0}: {1}\r\n", header.Key, header.Value);
            // Content-Length comes from BodySize, and "Connection: close" matches the socket being
            // closed after one response.
            head.AppendFormat("Content-Length: {0}\r\nConnection: close\r\n\r\n", noahHttpResponse.BodySize);
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            ns.Write(headBytes, 0, headBytes.Length);
            // A HEAD request gets the same headers, including the GET length, but no body.
            if (noahHttpRequest.Method == "HEAD")
                return;
            if (noahHttpResponse.fs != null)
                noahHttpResponse.fs.CopyTo(ns);
            else if (noahHttpResponse.BodyData != null)
                ns.Write(noahHttpResponse.BodyData, 0, noahHttpResponse.BodySize);
        }
        static NoahHttpRequest()
        {
            Localization.Initializer.Initialize();
        }
    }
}
