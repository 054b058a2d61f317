/*
 * Registers the siparis MVC area with a single route, siparis/{controller}/{action}/{id}, where
 * action defaults to Index and id is optional; there is no controller default, so a URL must name
 * one.
 */
using System.Web.Mvc;

namespace DalneVio.Areas.siparis
{
    public class siparisAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "siparis";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "siparis_default",
                "siparis/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
