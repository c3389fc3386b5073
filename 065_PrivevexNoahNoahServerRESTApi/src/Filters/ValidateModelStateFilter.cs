using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Privevex.Noah.NoahServerRESTModel.Infrastructure;

namespace Privevex.Noah.NoahServerRESTApi.Filters
{
    /// <summary>
    /// A request whose body breaks the model's rules (lengths, required values) is answered 400
    /// with what was wrong, before the route runs.
    /// </summary>
    public class ValidateModelStateFilter : ActionFilterAttribute
    {
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            var body = actionContext.ActionDescriptor.ActionBinding.ParameterBindings.Where(b => b.WillReadBody).Select(b => b.Descriptor.ParameterName).ToList();
            var errors = actionContext.ModelState.Where(s => s.Value.Errors.Count > 0 && body.Any(name => s.Key == name || s.Key.StartsWith(name + "."))).ToList();
            if (errors.Count == 0)
            {
                return;
            }
            var error = new ModelValidationError
            {
                ModelErrorMessage = "The request is not valid.",
                ValidationErrors = errors.ToDictionary(s => s.Key, s => s.Value.Errors.Select(e => string.IsNullOrEmpty(e.ErrorMessage) ? e.Exception?.Message : e.ErrorMessage).ToList())
            };
            actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.BadRequest,
                new ResourceErrorResponse<ModelValidationError> { Message = error.ModelErrorMessage, Error = error });
        }
    }
}
