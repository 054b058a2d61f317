using System.Web.Mvc;

namespace DalneVio.Controllers
{
    public class HomeController : Controller
    {
        [Authorize]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>The target of the refused: the document pages send the message as message or mesaj.</summary>
        public ActionResult Yetkisiz(string message, string mesaj)
        {
            ViewBag.Mesaj = string.IsNullOrEmpty(message) ? mesaj : message;
            return View();
        }
    }
}
