/*
 * Serves vehicle-related documents for signed-in users. Index lists the active vehicles linked to
 * the user's account card. Goster and ResSrc both look up a document by id and d, check the user's
 * read right, and then deliver the file. PDFs are streamed straight from Goster. For images,
 * Goster renders a view that points at ResSrc, which returns the bytes. Network folders are opened
 * with stored credentials, while paths under C:\ are read directly. The Details, Create, Edit and
 * Delete actions only return a view or redirect to Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Npgsql;
using DalneVio.Code;
using System.Web.UI;
using System.Web.Security;
using System.Web.Services;
using System.IO;
using System.Data.Entity;
using DalneVio.Models;
using DalneVio.Code.Security;
using MeldeVik.utils;
using DalneVio.Code.Dokuman;
using DalneVio.Areas.Dokuman.Models;
using prj1;
using prj1.utils;

namespace DalneVio.Areas.Dokuman.Controllers
{
    public class SozlAracDokController : Controller
    {
        [WebMethod]
        [ActionAccess(Modul = "dokuman", Class = "SozlAracDok", Method = "Index")]
        public ActionResult Index()
        {
            // The permission is checked again at runtime with the same module, class and method
            // names as the attribute. A user without the right is sent to Home/Yetkisiz in the
            // root area.
            GuvenlikUtilsUtils gu = new GuvenlikUtilsUtils("dokuman", "SozlAracDok", "Index");
            if (!gu.MethodYetki())
            {
                return RedirectToAction("Yetkisiz", "Home", new { area = "" });
            }
            try
            {
                // Passing null turns off Entity Framework's database initializer for this context,
                // so no schema creation or check runs before the query.
                Database.SetInitializer<AracDokContext>(null);
                List<v_w_arac_list_aktif_ayrinti> tmpList;
                using (AracDokContext db = new AracDokContext())
                {
                    if (HttpContext.User.Identity.IsAuthenticated)
                    {
                        CustomIdentity ci = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                        // Only users with a UserRoleId of 3 or less and a non-null HesapKartKodu
                        // get a filtered list. Anonymous users and all other users fall through to
                        // an empty list.
                        if (ci.UserRoleId <= 3)
                        {
                            if (ci.HesapKartKodu != null)
                            {
                                // A vehicle qualifies in either of two cases. It is on a type 4
                                // contract for this account that is still running, meaning 'F'
                                // with no termination date or 'B' with an end date not yet passed.
                                // Or it has an active pt_arac_hatlari row for the account. The
                                // view row's own hesapkartkodu must match as well. For example, a
                                // 'B' contract that ended yesterday drops out.
                                string where = @"and aracid in (
                                            select 
	                                            aracid from 
	                                            arac_kira_sozlesmeleri k
                                                where k.musterihesapkartkodu = @hesapKartKodu
                                                        and ( (K.fesihtarihi is NULL 
	 			                                            and  K.sonlanmasekli = 'F' )
                                                            or 
                                                            (K.bitistarihi >= now()
                                                                and  K.sonlanmasekli = 'B' )
                                                            )  
                                                        and k.sozlesmetipi = 4
                                            union             
	                                            select aracid
	                                            from pt_arac_hatlari ah
	                                                where ah.musterihesapkartkodu = @hesapKartKodu
 		                                            and ah.aktif = 1
                                            )
                                            and hesapkartkodu = @hesapKartKodu
	                                            ";
                                // String.Format has no placeholders here, so this is plain
                                // concatenation. "where 1 = 1" lets the fragment begin with "and".
                                string sql = String.Format(@"select * from v_w_arac_list_aktif_ayrinti
                                                    where 1 = 1 " + where );

                                // The single named parameter supplies all three @hesapKartKodu
                                // uses, so the account code never enters the SQL text.
                                tmpList = db.v_w_arac_list_ayrinti.SqlQuery(sql, new NpgsqlParameter("hesapKartKodu", ci.HesapKartKodu.Value)).ToList();
                                return View(tmpList);
                            }

                        }
                    }
                }
                
                return View(new List<v_w_arac_list_aktif_ayrinti>());
            }
            catch (Exception vt)
            {
                // The exception message goes only to the console, and the view receives an empty
                // list.
                Console.WriteLine(vt.Message);
            }
            return View(new List<v_w_arac_list_aktif_ayrinti>());

        }

        // GET: Dokuman/SozlAracDok/Details/5
        public ActionResult Details(int id)
        {
            return View();
        }

        // GET: Dokuman/SozlAracDok/Create
        public ActionResult Create()
        {
            return View();
        }

        // POST: Dokuman/SozlAracDok/Create
        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: Dokuman/SozlAracDok/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: Dokuman/SozlAracDok/Edit/5
        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: Dokuman/SozlAracDok/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: Dokuman/SozlAracDok/Delete/5
        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
        /// <summary>
        /// Goster is gated by the same Index access entry as the list page.
        /// </summary>
        [WebMethod]
        [ActionAccess(Modul = "dokuman", Class = "SozlAracDok", Method = "Index")]
        public ActionResult Goster(int id,int d)
        {
            using (NpgsqlConnection pgConn = WebUtils.GenBase.myDBUtils.YeniBaglantiAl())
            {
                // Only the first match is used. With no match, execution reaches return null.
                List<MeldeVik.utils.Dokumanlar.Dokuman> tmpList = MeldeVik.utils.Dokumanlar.DokumanListAl(id, d, pgConn);
                if (tmpList.Count > 0) { 
                    Dokumanlar.Dokuman tmp = tmpList[0];
                    CustomIdentity ci = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                    // A result of 0 means the user has no read right for this document type
                    // detail.
                    if (DokHelper.KullaniciOkuYetki(tmp.dokumantipleridetayid, ci.UserKodu, pgConn) == 0)
                    {
                        return RedirectToAction("Yetkisiz", "Home", new { area = "", mesaj = "" });
                    }
                    // Images are not streamed here. The view gets an absolute ResSrc URL carrying
                    // the same id and d, and that second request repeats the lookup and the
                    // permission check.
                    if (tmp.ResimMi) {
                        ViewBag.id = id;
                        ViewBag.d = d;
                        string uri2 = string.Format("~/Dokuman/SozlAracDok/ResSrc/{0}?d={1}", ViewBag.id, ViewBag.d);
                        ViewBag.uri2 = (System.Web.VirtualPathUtility.ToAbsolute(uri2));
                        return View();
                    }
                    using (UNCAccessWithCredentials unc = new UNCAccessWithCredentials())
                    {
                        // This loads the domain user, domain and password into
                        // Ayarlar.NetworkCredentials, which the next call reads.
                        Ayarlar.getDomainInfo(pgConn);
                        if (unc.NetUseWithCredentials(tmp.dizin, Ayarlar.NetworkCredentials.User, Ayarlar.NetworkCredentials.Domain, Ayarlar.NetworkCredentials.Password))
                        {
                            Response.ContentType = "Application/pdf";
                            // The file is sent with a PDF content type whatever its extension.
                            // Response.End ends the request, so a successful write does not reach
                            // return null.
                            Response.WriteFile(tmp.dizin + "\\" + tmp.dosyaAdi);
                            Response.End();

                        }
                        else
                        {
                            throw new Exception("LOGIN ERROR : Dizine erişilemedi.");
                        }
                    }
                }
            }
            return null;
        }
        [HttpGet]
        [ActionAccess(Modul = "dokuman", Class = "SozlAracDok", Method = "Index")]
        public ActionResult ResSrc(int id, int d)
        {
            // Bilgi and Hata carry progress and error text to the ResSrcErr view.
            ViewBag.Bilgi = "ResSrc Başladı";
            ViewBag.Hata = "";
            Genel.LogYazdir2("ResSrc Start " + id.ToString(), "ZalrilioWeb DEBUG");
            using (NpgsqlConnection pgConn = WebUtils.GenBase.myDBUtils.YeniBaglantiAl())
            {
                List<MeldeVik.utils.Dokumanlar.Dokuman> tmpList = MeldeVik.utils.Dokumanlar.DokumanListAl(id, d, pgConn);
                if (tmpList.Count == 0)
                {
                    ViewBag.Hata = "Doküman Bulunamadı"; 
                }
                else {
                    ViewBag.Bilgi += "Step 0";
                
                    Dokumanlar.Dokuman tmp = tmpList[0];
                    if (tmp != null)
                    {
                        // Here the permission check uses User.Identity.Name, whereas Goster passes
                        // CustomIdentity.UserKodu.
                        if(DokHelper.KullaniciOkuYetki(tmp.dokumantipleridetayid, User.Identity.Name,pgConn) == 0){
                            return RedirectToAction("Yetkisiz", "Home", new { area = "", mesaj = "" });
                        }
                        if (tmp.ResimMi)
                        {
                            try
                            {
                                // ToUpper makes the drive test case-insensitive. Local C:\ paths
                                // are handed to File by path with no credential scope. Any other
                                // path is read fully into memory first.
                                if (tmp.dizin.ToUpper().StartsWith("C:\\"))
                                {
                                    return File(tmp.dizin + "\\" + tmp.dosyaAdi, "image/jpg");
                                }
                                else
                                {
                                    // The returned object is disposed when the using block exits,
                                    // so the file is read while the credential scope is open.
                                    using (DalneVio.Code.Dokuman.DokHelper.DokUserCredentials(tmp.dizin, pgConn))
                                    {
                                        return File(System.IO.File.ReadAllBytes(tmp.dizin + "\\" + tmp.dosyaAdi), "image/jpg");
                                    }
                                }

                            }
                            catch (Exception vt)
                            {
                                // Any failure while reading the image is logged and shown through
                                // ResSrcErr, not thrown.
                                ViewBag.Hata = "Step 5 " + vt.Message;
                                Genel.LogYazdir2("Step 5 " + vt.Message, "ZalrilioWeb DEBUG");
                                return View("ResSrcErr");
                            }
                        }
                        // Only non-image documents reach this point. They set the error text and
                        // then throw, so the ResSrcErr view is not shown for them.
                        Genel.LogYazdir2("Step 6 ", "ZalrilioWeb DEBUG");
                        ViewBag.Hata = "Resim Dosyası Değil";
                        throw new Exception("HATA : Dizine erişilemedi.");
                    }
                }
            }
            // Reached when DokumanListAl returns nothing, or when the first entry is null, in
            // which case Hata stays empty.
            return View("ResSrcErr");
        }
    }
}
