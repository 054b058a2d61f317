/*
 * Registers the Dokuman MVC area so URLs shaped Dokuman/controller/action/id reach its
 * controllers, with action defaulting to Index and id optional.
 */
using System.Web.Mvc;
namespace DalneVio.Areas.Dokuman {
    public class DokumanAreaRegistration : AreaRegistration 
    {
        public override string AreaName {
            get {
                return "Dokuman";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
            	"Dokuman_default",
            	"Dokuman/{controller}/{action}/{id}",
            	new { action = "Index", id = UrlParameter.Optional }
            );


        }
    }
}
