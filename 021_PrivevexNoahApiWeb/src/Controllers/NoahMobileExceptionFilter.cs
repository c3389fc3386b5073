/*
 * Web API exception filter that maps an OptimisticConcurrencyException thrown by an action to a
 * 504 Gateway Timeout response whose body is the exception message. Every other exception is left
 * to the default handling.
 */
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Filters;
using Privevex.Noah.Common;

namespace Privevex.Noah.Api.Web.Controllers
{
    public class NoahMobileExceptionFilter : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            // The is check also matches subclasses of OptimisticConcurrencyException.
            if (actionExecutedContext.Exception is OptimisticConcurrencyException)
            {
                actionExecutedContext.Response = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.GatewayTimeout,
                    Content = new StringContent(actionExecutedContext.Exception.Message)
                };
            }
        }
    }
}
