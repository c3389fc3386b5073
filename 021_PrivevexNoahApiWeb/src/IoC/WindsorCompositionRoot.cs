/*
 * Lets Web API obtain each controller from a Castle Windsor container. Create resolves the
 * controller type and registers a disposable with the request. When Web API disposes the request,
 * the container releases that controller along with what it tracked for it.
 */
using System;
using System.Net.Http;
using System.Web.Http.Dispatcher;
using Castle.Windsor;

namespace Privevex.Noah.Api.Web.IoC
{
    public class WindsorCompositionRoot : IHttpControllerActivator
    {
        private readonly IWindsorContainer container;
        public WindsorCompositionRoot(IWindsorContainer container)
        {
            this.container = container;
        }

        public System.Web.Http.Controllers.IHttpController Create(HttpRequestMessage request, System.Web.Http.Controllers.HttpControllerDescriptor controllerDescriptor, Type controllerType)
        {
            var controller = (System.Web.Http.Controllers.IHttpController)this.container.Resolve(controllerType);
            // Without this release, Windsor can keep tracked components alive for the lifetime of
            // the container.
            request.RegisterForDispose(
                new Release(
                () => this.container.Release(controller)));
            return controller;
        }

        private class Release : IDisposable
        {
            private readonly Action release;

            public Release(Action release)
            {
                this.release = release;
            }

            public void Dispose()
            {
                this.release();
            }
        }
    }
}
