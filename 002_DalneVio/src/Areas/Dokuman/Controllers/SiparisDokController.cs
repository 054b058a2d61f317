/*
 * Serves order documents to the browser. Goster looks up the first document matching id and d and
 * checks the current user's read permission. It then either renders a view whose image source
 * points back at ResSrc, or streams the file as a PDF after connecting to its directory with
 * network credentials loaded from settings. ResSrc repeats the permission check and returns the
 * image bytes. Each action opens one database connection and passes it to every lookup.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using MeldeVik.utils;
using static MeldeVik.utils.Dokumanlar;
using DalneVio.Code.Dokuman;
using System.IO;
using DalneVio.Code.Security;
using System.Web.Services;
using static DalneVio.Code.WebUtils;
using Npgsql;

namespace DalneVio.Areas.Dokuman.Controllers
{
    public class SiparisDokController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
        [WebMethod]
        [ActionAccess("siparis", "Siparis", "List")]
        public ActionResult Goster(int id, int d)
        {
            using (NpgsqlConnection conn = GenBase.myDBUtils.YeniBaglantiAl())
            {
                // Only the first entry of the list is used; an empty list falls through to
                // returning null.
                List<Dokumanlar.Dokuman> dok = Dokumanlar.DokumanListAl(id, d, conn);
                if (dok.Count > 0)
                {
                    Dokumanlar.Dokuman d2 = dok[0];

                    CustomIdentity identity = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                    //ZALRILIO Dokuman Kisi Yetkisi
                    int intDokKisiYetki = DokHelper.KullaniciOkuYetki(d, identity.UserKodu, conn);
                    // A read permission of zero sends the user to the unauthorized page before
                    // anything is read from disk.
                    if (intDokKisiYetki == 0)
                    {
                        return RedirectToAction("Yetkisiz", "Home", new { area = "", message = "" });
                    }


                    if (d2.ResimMi)
                    {
                        ViewBag.id = id;
                        ViewBag.d = d;
                        // Example: id 12 and d 3 build "~/Dokuman/SiparisDok/ResSrc/12?d=3", which
                        // is made root-absolute so the view can use it as an image source.
                        string uri = string.Format("~/Dokuman/SiparisDok/ResSrc/{0}?d={1}", ViewBag.id, ViewBag.d);
                        ViewBag.uri2 = VirtualPathUtility.ToAbsolute(uri);
                        return View();
                    }

                    using (UNCAccessWithCredentials unc = new UNCAccessWithCredentials())
                    {
                        // Loads the domain settings before NetworkCredentials is read on the next
                        // line.
                        prj1.Ayarlar.getDomainInfo(conn);
                        if (unc.NetUseWithCredentials(d2.dizin, prj1.Ayarlar.NetworkCredentials.User, prj1.Ayarlar.NetworkCredentials.Domain, prj1.Ayarlar.NetworkCredentials.Password))
                        {
                            Response.ContentType =  "Application/pdf";
                            Response.WriteFile(d2.dizin + "\\" + d2.dosyaAdi);
                            // Response.End stops the request after the file is written, so the
                            // return null below is not reached on success.
                            Response.End();
                        }
                        else
                            throw new Exception("LOGIN ERROR : Dizine erişilemedi.");
                    }
                    
                }

                return null;
            }
        }


        [HttpGet]
        [ActionAccess("siparis", "Siparis", "List")]
        public ActionResult ResSrc(int id, int d)
        {
            using (NpgsqlConnection conn = GenBase.myDBUtils.YeniBaglantiAl())
            {
                CustomIdentity identity = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                //ZALRILIO Dokuman Kisi Yetkisi
                int intDokKisiYetki = DokHelper.KullaniciOkuYetki(d, identity.UserKodu, conn);
                // Unlike Goster, this action checks permission before the document lookup.
                if (intDokKisiYetki == 0)
                {
                    return RedirectToAction("Yetkisiz", "Home", new { area = "", message = "" });
                }

                List<Dokumanlar.Dokuman> dok = Dokumanlar.DokumanListAl(id, d, conn);
                if (dok.Count > 0)
                {
                    Dokumanlar.Dokuman d2 = dok[0];
                    if (d2.ResimMi)
                    {
                        try
                        {
                            // Paths on the local C: drive are served straight from the path. Other
                            // paths are read into memory while the credential scope is open,
                            // because the using block disposes the scope once the read is done.
                            if (d2.dizin.ToUpper().StartsWith("C:\\"))
                                return File(d2.dizin + "\\" + d2.dosyaAdi, "image/jpg");
                            else
                                using (DokHelper.DokUserCredentials(d2.dizin, conn))
                                {
                                    return File(System.IO.File.ReadAllBytes(d2.dizin + "\\" + d2.dosyaAdi), "image/jpg");
                                }
                        }
                        catch (Exception ex)
                        {
                            // A failure is recorded in ViewBag and logged, and the method then
                            // returns null instead of throwing.
                            ViewBag.Hata = "Step 5 " + ex.Message;
                            prj1.utils.Genel.LogYazdir2( "Step 5 "+ ex.Message, "ZalrilioWeb DEBUG");
                        }
                    }
                    else
                        throw new Exception("HATA : Dizine erişilemedi.");
                }

                return null;
            }
        }

    }
}
