/*
 * Handles authorized app registration and removal through convention-routed POST and DELETE
 * actions. Each action checks the api-version header and builds the identity context before
 * handing off to the business manager. The HttpResponseMessage that the business manager returns
 * is passed back unchanged, so status codes come from that layer.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Privevex.Noah.Common;
using Privevex.Noah.Interface;
using Privevex.Noah.Public.Model;

namespace Privevex.Noah.Api.Web.Controllers
{
    [Authorize]
    [NoahMobileExceptionFilter]
    public class AppsController : ApiController
    {
        private readonly IBusinessManager _businessManager;

        public AppsController(IBusinessManager businessManager)
        {
            _businessManager = businessManager;
        }

        [FctVersion(Version = "1.0")]
        public HttpResponseMessage Post(AppRegInfo appsRegistration)
        {
			return _businessManager.PostAppRegInfo(Helper.VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "POST APP"), appsRegistration);
        }

        [FctVersion(Version = "1.0")]
        public HttpResponseMessage Delete(int id)
        {
            return _businessManager.DeleteApp(Helper.VersionAndContextHelper.CheckVersionGetContext(Request, this.User.Identity.Name, "DELETE APP"), id);
        }
    }

}
