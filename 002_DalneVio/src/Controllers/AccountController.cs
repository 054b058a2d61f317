using System.Web.Mvc;
using System.Web.Security;
using DalneVio.Code;
using prj1.utils;

namespace DalneVio.Controllers
{
    /// <summary>Sign-in: 001's web login (fn_web_oturum_ac), then the forms ticket.</summary>
    public class AccountController : Controller
    {
        [HttpGet]
        public ActionResult Login(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        [HttpPost]
        public ActionResult Login(string userkodu, string sifre, string returnUrl)
        {
            // Only a web_Login result of 1 signs the user in. Any other value shows the error and
            // keeps returnUrl for the next try.
            if (new GuvenlikUtil(WebUtils.GenBase).web_Login(userkodu, sifre) == 1)
            {
                // false gives a session cookie, which is dropped when the browser closes.
                FormsAuthentication.SetAuthCookie(userkodu, false);
                // An off-site, null or empty returnUrl falls back to Home.
                if (Url.IsLocalUrl(returnUrl))
                    return Redirect(returnUrl);
                return RedirectToAction("Index", "Home");
            }
            ViewBag.ReturnUrl = returnUrl;
            ViewBag.Hata = "Kullanıcı adı veya şifre hatalı";
            return View();
        }
    }
}
