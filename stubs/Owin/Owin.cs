// Stand-in for the OWIN self-host the server's REST API runs in (Owin, Microsoft.Owin,
// Microsoft.Owin.Hosting and Web API's OWIN adapter are not served). WebApp.Start calls the
// startup class's Configuration(IAppBuilder), listens with HttpListener on the given URL and hands
// each request to the Web API server the startup registered (UseWebApi), through an
// HttpMessageInvoker; the caller's address travels in the request as the OWIN context. Middleware
// (OAuth.cs) are DelegatingHandlers in front of the Web API server.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Owin
{
    public interface IAppBuilder
    {
        IAppBuilder Use(object middleware, params object[] args);
    }

    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            return builder.Use(new HttpServer(configuration));
        }
    }
}

namespace Microsoft.Owin
{
    public class OwinRequest
    {
        public string RemoteIpAddress { get; set; }
    }

    public class OwinContext
    {
        public OwinContext()
        {
            Request = new OwinRequest();
        }

        public OwinRequest Request { get; private set; }
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        private class AppBuilder : global::Owin.IAppBuilder
        {
            private readonly List<HttpMessageHandler> middleware = new List<HttpMessageHandler>();

            public global::Owin.IAppBuilder Use(object middleware, params object[] args)
            {
                this.middleware.Add((HttpMessageHandler)middleware);
                return this;
            }

            /// <summary>
            /// The pipeline in the order of the Use calls: a DelegatingHandler hands a request it
            /// does not answer on to the next; one that nothing answers gets 404.
            /// </summary>
            public HttpMessageHandler Handler
            {
                get
                {
                    HttpMessageHandler next = new NotFound();
                    for (int i = middleware.Count - 1; i >= 0; i--)
                    {
                        DelegatingHandler handler = middleware[i] as DelegatingHandler;
                        if (handler != null)
                        {
                            handler.InnerHandler = next;
                        }
                        next = middleware[i];
                    }
                    return next;
                }
            }
        }

        private class NotFound : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.NotFound));
            }
        }

        private class Host : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly HttpMessageHandler handler;
            private readonly HttpMessageInvoker invoker;

            public Host(string url, HttpMessageHandler handler)
            {
                this.handler = handler;
                invoker = new HttpMessageInvoker(handler, false);
                listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
                listener.Start();
                Task.Run(Listen);
            }

            private async Task Listen()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Task.Run(() => Serve(context));
                }
            }

            private async Task Serve(HttpListenerContext context)
            {
                HttpListenerResponse response = context.Response;
                try
                {
                    var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url);
                    if (context.Request.HasEntityBody)
                    {
                        request.Content = new StreamContent(context.Request.InputStream);
                    }
                    foreach (string name in context.Request.Headers)
                    {
                        string[] values = context.Request.Headers.GetValues(name);
                        if (!request.Headers.TryAddWithoutValidation(name, values) && request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(name, values);
                        }
                    }
                    var owinContext = new Microsoft.Owin.OwinContext();
                    owinContext.Request.RemoteIpAddress = context.Request.RemoteEndPoint.Address.ToString();
                    request.Properties["MS_OwinContext"] = owinContext;

                    using (HttpResponseMessage answer = await invoker.SendAsync(request, CancellationToken.None))
                    {
                        response.StatusCode = (int)answer.StatusCode;
                        foreach (var header in answer.Headers)
                        {
                            if (header.Key != "Transfer-Encoding")
                            {
                                response.AddHeader(header.Key, string.Join(",", header.Value));
                            }
                        }
                        byte[] body = answer.Content == null ? new byte[0] : await answer.Content.ReadAsByteArrayAsync();
                        if (answer.Content != null && answer.Content.Headers.ContentType != null)
                        {
                            response.ContentType = answer.Content.Headers.ContentType.ToString();
                        }
                        response.ContentLength64 = body.Length;
                        response.OutputStream.Write(body, 0, body.Length);
                    }
                }
                catch (Exception)
                {
                    response.StatusCode = (int)HttpStatusCode.InternalServerError;
                }
                finally
                {
                    response.Close();
                }
            }

            public void Dispose()
            {
                listener.Close();
                invoker.Dispose();
                handler.Dispose();
            }
        }

        /// <summary>
        /// Starts listening on url (http://host:port, "+" for every address) with the Web API server
        /// the startup class registers in its Configuration(IAppBuilder).
        /// </summary>
        public static IDisposable Start<TStartup>(string url)
        {
            object startup = Activator.CreateInstance(typeof(TStartup));
            return Start(url, builder => typeof(TStartup).GetMethod("Configuration", new[] { typeof(global::Owin.IAppBuilder) }).Invoke(startup, new object[] { builder }));
        }

        /// <summary>
        /// The same with the configuration given as a delegate.
        /// </summary>
        public static IDisposable Start(string url, Action<global::Owin.IAppBuilder> startup)
        {
            var builder = new AppBuilder();
            startup(builder);
            return new Host(url, builder.Handler);
        }
    }
}
