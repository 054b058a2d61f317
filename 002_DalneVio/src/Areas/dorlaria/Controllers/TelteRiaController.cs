/*
 * Serves the Index view for the TelteRia controller in the dorlaria area, plus a JSON script
 * method that takes a DorlariaWebKomutArg and always returns an empty string.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Services;
using System.Web.Script.Services;
using MelneZa.web;

namespace DalneVio.Areas.dorlaria.Controllers 
{
    public class TelteRiaController : Controller 
    {

        // GET: /dorlaria/TelteRia/

        public ActionResult Index()
        {
            return View();
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string TelteRiaIslem(DorlariaWebKomutArg wr)
        {


            return "";
        }

    }
}
