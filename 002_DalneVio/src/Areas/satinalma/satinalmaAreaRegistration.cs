/*
 * Registers the satinalma area's routes, so its controllers answer under the satinalma/ URL
 * prefix.
 */
using System.Web.Mvc;

namespace DalneVio.Areas.satinalma
{
    public class satinalmaAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "satinalma";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "satinalma_default",
                "satinalma/{controller}/{action}/{id}",
                new { action = "DetayList", id = UrlParameter.Optional }
            );
            // This route needs both id and id2 and has no defaults; five-segment URLs do not fit
            // the first route and match here.
            context.MapRoute("satinalma_2", "satinalma/{controller}/{action}/{id}/{id2}");
        }
    }
}
