using Microsoft.Owin.Hosting;
using System;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.Owin;
using Microsoft.Owin.Security.OAuth;
using Owin;
using Privevex.Noah.Api.Web.Controllers;
using Privevex.Noah.Api.Web.IoC;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Interface;
using NoahBusinessAPI = Privevex.Noah.BusinessAPI.BusinessAPI;

namespace Privevex.Noah.RemoteHost.OwinSelfHost
{
    /// <summary>
    /// Owns the two running OWIN hosts. The hosts are kept in static fields, so there is only one
    /// pair per process.
    /// </summary>
    public static class OwinSelfHostApp
    {
        /// <summary>
        /// Disposing this handle shuts down the authorization host.
        /// </summary>
        private static IDisposable authServer;

        private static IDisposable apiServer;

        /// <summary>
        /// Holds the business manager and its BusinessAPI connection; disposing it closes the connection.
        /// </summary>
        private static WindsorContainer container;

        /// <summary>
        /// The addresses the hosts listen on (appSettings; "+" for every address of the machine).
        /// </summary>
        private static string AuthAddress
        {
            get { return ConfigurationManager.AppSettings["AuthorizationServerUrl"]; }
        }

        private static string ApiAddress
        {
            get { return ConfigurationManager.AppSettings["ApiServerUrl"]; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start()
        {
            // The URL reservations and the certificate binding are http.sys's, set through netsh:
            // elsewhere the listener binds its ports itself.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                if (!ValidatePorts(AuthAddress, ApiAddress))
                {
                    throw new InvalidOperationException("The ports of " + AuthAddress + " and " + ApiAddress + " could not be reserved");
                }
                UpdateCertificate();
            }

            container = new WindsorContainer();
            container.Register(
                Component.For<NoahBusinessAPI>().UsingFactoryMethod(() =>
                {
                    var businessAPI = new NoahBusinessAPI();
                    businessAPI.Initialize(null, NoahAppType.CLIENT);
                    return businessAPI;
                }),
                Component.For<IBusinessManager>().ImplementedBy<BusinessManager>().DependsOn(Dependency.OnValue("apiAddress", new Uri(ApiAddress.Replace("+", Environment.MachineName)))),
                Component.For<IAuthorizationManager>().ImplementedBy<AuthorizationManager>(),
                Classes.FromAssemblyContaining<DiscoveryController>().BasedOn<ApiController>().LifestyleTransient());
            // Connects to the Noah server now, so that a host without one does not start.
            container.Resolve<IBusinessManager>();

            var config = new HttpConfiguration();
            config.MapHttpAttributeRoutes();
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new { id = RouteParameter.Optional });
            config.Services.Replace(typeof(IHttpControllerActivator), new WindsorCompositionRoot(container));

            authServer = WebApp.Start(AuthAddress, app => app.UseOAuthAuthorizationServer(new OAuthAuthorizationServerOptions
            {
                TokenEndpointPath = new PathString("/token"),
                // The scheme of the address in the settings decides.
                AllowInsecureHttp = true,
                Provider = new AuthorizationServerProvider(container.Resolve<IAuthorizationManager>())
            }));
            apiServer = WebApp.Start(ApiAddress, app =>
            {
                app.UseOAuthBearerAuthentication(new OAuthBearerAuthenticationOptions());
                app.UseWebApi(config);
            });
        }

        /// <summary>
        /// Takes the port number from an address string for use in the reservation and binding
        /// checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetPort(string addr)
        {
            return new Uri(addr.Replace("+", "localhost").Replace("*", "localhost")).Port;
        }

        /// <summary>
        /// The result tells the caller whether both addresses passed the port checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ValidatePorts(string authAddress, string apiAddress)
        {
            var validator = new UrlValidator();
            return validator.VerifyPortIsBound((ushort)GetPort(authAddress)) && validator.VerifyPortIsBound((ushort)GetPort(apiAddress));
        }

        /// <summary>
        /// Binds the certificate of the settings (CertificateFile, CertificateFriendlyName) to the
        /// ports of the https addresses, installing it in the machine's store when it is not there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateCertificate()
        {
            var validator = new SslUrlValidator(ConfigurationManager.AppSettings["CertificateFile"], ConfigurationManager.AppSettings["CertificateFriendlyName"]);
            foreach (string address in new[] { AuthAddress, ApiAddress })
            {
                if (address.StartsWith(Uri.UriSchemeHttps + ":") && !validator.VerifyPortIsBound((ushort)GetPort(address)))
                {
                    throw new InvalidOperationException("No certificate is bound to " + address);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Stop()
        {
            authServer.Dispose();
            apiServer.Dispose();
            container.Dispose();
        }
    }
}
