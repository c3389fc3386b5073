/*
 * Renders the default MVC view for the index page, with the title set to Home Page.
 */
using Privevex.Noah.Common;
using System.Web.Mvc;

namespace Privevex.Noah.Api.Web.Controllers
{
    public class HomeController : Controller
    {
        [FctVersion(Version = "1.0")]
        public ActionResult Index()
        {
            ViewBag.Title = "Home Page";

            return View();
        }

    }
}
