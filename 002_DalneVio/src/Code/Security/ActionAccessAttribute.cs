using System.Web.Mvc;
using System.Web.Routing;

namespace DalneVio.Code.Security
{
    /// <summary>
    /// The web page right of an action (guven_form area, controller, action): a user whose groups
    /// lack it is sent to Home/Yetkisiz.
    /// </summary>
    public class ActionAccessAttribute : ActionFilterAttribute
    {
        public ActionAccessAttribute()
        {
        }

        public ActionAccessAttribute(string modul, string cls, string method)
        {
            Modul = modul;
            Class = cls;
            Method = method;
        }

        public string Modul { get; set; }
        public string Class { get; set; }
        public string Method { get; set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!new GuvenlikUtilsUtils(Modul, Class, Method).MethodYetki())
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(
                    new { area = "", controller = "Home", action = "Yetkisiz" }));
        }
    }
}
