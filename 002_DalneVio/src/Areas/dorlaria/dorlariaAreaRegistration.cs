/*
 * Registers the dorlaria MVC area so URLs shaped dorlaria/controller/action/id reach its
 * controllers, with action defaulting to Index and id optional.
 */
using System.Web.Mvc;
namespace DalneVio.Areas.dorlaria {
    public class dorlariaAreaRegistration : AreaRegistration 
    {
        public override string AreaName {
            get {
                return "dorlaria";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "dorlaria_default",
                "dorlaria/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
