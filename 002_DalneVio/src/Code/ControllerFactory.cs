using System;
using System.Web.Mvc;
using System.Web.Routing;

namespace DalneVio.Code
{
    /// <summary>
    /// Controllers are found whatever the case of their name in the URL (the menu links to
    /// ~/siparis/siparis/List and ~/satinalma/tteklif/List); the route then carries the controller's
    /// own name, so that its views are found on a case-sensitive file system too.
    /// </summary>
    public class ControllerFactory : DefaultControllerFactory
    {
        protected override Type GetControllerType(RequestContext requestContext, string controllerName)
        {
            Type t = base.GetControllerType(requestContext, controllerName);
            if (t != null)
                requestContext.RouteData.Values["controller"] = t.Name.Substring(0, t.Name.Length - "Controller".Length);
            return t;
        }
    }
}
