/*
 * Serves list and detail screens for v_st_teklifler records through SatinAlmaContext.
 * Authenticated users with UserRoleId 3 or lower only reach records whose tedarikcihesapkartkodu
 * equals their HesapKartKodu. GetTeklifList answers a w2ui grid request with a filtered, sorted
 * and paged JSON page plus the total count. The GET DetayList loads one record's detail rows and
 * sets ViewData flags. The POST DetayList updates birimfiyat on posted rows, saves once at the
 * end, and re-renders by calling the GET overload directly.
 */
namespace DalneVio.Areas.satinalma.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using System.Data.Entity;
    using DalneVio.Areas.satinalma.Models;
    using DalneVio.Code;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Web.Services;
    using System.Web.Script.Services;
    using DalneVio.Code.Security;

    public class TTeklifController : Controller
    {
        [Authorize]
        [ActionAccess("satinalma", "TTeklif", "List")]
        public ActionResult List()
        {


            return View();
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        [ActionAccess("satinalma", "TTeklif", "List")]
        public string GetTeklifList(W2uiUtils.w2uiReq wr)
        {
            // Passes the grid request and the current Request to W2uiReqCheck before any field of
            // wr is read.
            W2uiUtils.W2uiReqCheck(wr, Request);

            List<v_st_teklifler> teklifList;
            int total;

            using (SatinAlmaContext context = new SatinAlmaContext())
            {
                // Eager-loads ls_st_teklif_detay so the serialized records carry their detail rows
                // after the context is disposed.
                var teklifler = context.v_st_teklifler.Include(v => v.ls_st_teklif_detay);
                // The supplier filter applies only to authenticated users with UserRoleId 3 or
                // lower; every other caller gets the query unfiltered.
                if (HttpContext.User.Identity.IsAuthenticated)
                {
                    var user = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                    if (user.UserRoleId <= 3)
                    {
                        if (!user.HesapKartKodu.HasValue)
                        {
                            // Where(c => false) gives an empty result but keeps the query
                            // composable, so the later Count returns 0 and paging still works.
                            teklifler = teklifler.Where(c => false);
                        }
                        else
                        {
                            teklifler = teklifler.Where(c => c.tedarikcihesapkartkodu == user.HesapKartKodu);
                        }
                    }
                }
                // srt records whether an ordering is already applied, so later keys must use
                // ThenBy on the IOrderedQueryable cast. id records whether stteklifid was among
                // the requested keys.
                bool srt = false;
                bool id = false;
                if (wr.sort != null)
                {
                    // Array order sets key precedence: sort [aciklama desc, basltarihi asc] yields
                    // OrderByDescending(aciklama).ThenBy(basltarihi).ThenBy(stteklifid). Unknown
                    // fields are ignored, and any direction other than "desc" sorts ascending.
                    for (int i = 0; i < wr.sort.Length; i++)
                    {
                        W2uiUtils.w2uiGridSort item = wr.sort[i];

                        if (item.field == "basltarihi")
                        {
                            // The inner if/else takes the first else, so the outer else is the
                            // ascending branch.
                            if (item.direction == "desc")
                                if (srt)
                                    teklifler = ((IOrderedQueryable<v_st_teklifler>)teklifler).ThenByDescending(x => x.basltarihi);
                                else
                                    teklifler = teklifler.OrderByDescending(x => x.basltarihi);
                            else
                                if (srt)
                                teklifler = ((IOrderedQueryable<v_st_teklifler>)teklifler).ThenBy(x => x.basltarihi);
                            else
                                teklifler = teklifler.OrderBy(x => x.basltarihi);

                            srt = true;
                        }
                        if (item.field == "aciklama")
                        {
                            if (item.direction == "desc")
                                teklifler = (srt) ? ((IOrderedQueryable<v_st_teklifler>)teklifler).ThenByDescending(x => x.aciklama) : teklifler.OrderByDescending(x => x.aciklama);
                            else
                                teklifler = (srt) ? ((IOrderedQueryable<v_st_teklifler>)teklifler).ThenBy(x => x.aciklama) : teklifler.OrderBy(x => x.aciklama);
                            srt = true;
                        }
                        if (item.field == "stteklifid")
                        {
                            if (item.direction == "desc")
                                teklifler = (srt) ? ((IOrderedQueryable<v_st_teklifler>)teklifler).ThenByDescending(x => x.stteklifid) : teklifler.OrderByDescending(x => x.stteklifid);
                            else
                                teklifler = (srt) ? ((IOrderedQueryable<v_st_teklifler>)teklifler).ThenBy(x => x.stteklifid) : teklifler.OrderBy(x => x.stteklifid);
                            srt = true;
                            id = true;
                        }
                    }
                }
                // Appending stteklifid as the last key gives a stable order. It also guarantees an
                // ordered query, which LINQ to Entities requires before Skip.
                if (!id)
                    teklifler = (srt) ? ((IOrderedQueryable<v_st_teklifler>)teklifler).ThenBy(x => x.stteklifid) : teklifler.OrderBy(x => x.stteklifid);

                // Counted after filtering and sorting but before paging, so total is the full
                // match count the grid needs for its pager.
                total = teklifler.Count();
                // Non-positive offset or limit means no skip or no cap; offset 20 with limit 10
                // returns rows 21 to 30.
                if (wr.offset > 0)
                    teklifler = teklifler.Skip(wr.offset);
                if (wr.limit > 0)
                    teklifler = teklifler.Take(wr.limit);

                // Materialized inside the using block because the query cannot run after the
                // context is disposed.
                teklifList = teklifler.ToList();
            }

            // Builds the response object {status, total, records}; the cast to JArray holds
            // because a list serializes to a JSON array.
            JObject retobj = new JObject(new JProperty("status", "success"), new JProperty("total", total));
            JArray jdata = (JArray)JToken.FromObject(teklifList);

            retobj["records"] = jdata;

            return JsonConvert.SerializeObject(retobj);
        }

        [HttpGet]
        [WebMethod]
        [ActionAccess("satinalma", "TTeklif", "DetayList")]
        public ActionResult DetayList(int id)
        {
            // Turns off database initialization for SatinAlmaContext, so Entity Framework neither
            // creates nor checks the schema; this runs on every call.
            Database.SetInitializer<SatinAlmaContext>(null);
            List<v_st_teklif_detay> list;
            using (SatinAlmaContext context = new SatinAlmaContext())
            {
                var res = context.v_st_teklif_detay.Include(v => v.Ozellikler).Include(v => v.vStTeklif).Where(d => d.stteklifid == id);

                list = res.ToList();

                // Count() runs a second database query; no matching rows sends the user back to
                // List.
                if (res.Count() == 0)
                {
                    return RedirectToAction("List");
                }

                var user = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                // Ownership is judged from the first row's parent record only; a restricted user
                // with no HesapKartKodu is always redirected.
                if (user.UserRoleId <= 3 && (!user.HesapKartKodu.HasValue || user.HesapKartKodu.Value != list[0].vStTeklif.tedarikcihesapkartkodu))
                {
                    return RedirectToAction("List");
                }

                bool degYetki = false;

                if (list.Count > 0)
                {
                    // Editing is allowed only for the matching supplier while durumid is 20. For
                    // example, a user with no HesapKartKodu gets false even when the role check
                    // passed.
                    degYetki = (user.HesapKartKodu.HasValue && user.HesapKartKodu.Value == list[0].vStTeklif.tedarikcihesapkartkodu) && list[0].vStTeklif.durumid == 20;

                    ViewData["musteriKodu"] = list[0].vStTeklif.tedmusterikodu;
                    ViewData["durumAdi"] = list[0].vStTeklif.durumadi;
                }
                else
                {
                    degYetki = false;

                    ViewData["musteriKodu"] = null;
                    ViewData["durumAdi"] = null;
                }
                ViewData["degYetki"] = degYetki;

            }



            return View(list);
        }

        [HttpPost]
        [ActionAccess("satinalma", "TTeklif", "DetayList")]
        public ActionResult DetayList(v_st_teklif_detay[] list)
        {
            // Holds the stteklifid of the last processed item, used to re-render the GET overload.
            // With an empty list it stays -1, which finds no rows and redirects to List.
            int brokeId = -1;
            using (SatinAlmaContext context = new SatinAlmaContext())
            {
                var user = HttpContext.User.ToCustomPrincipal().CustomIdentity;

                foreach (var item in list)
                {
                    int? tmpId = item.stteklifid;
                    // Reading Value throws InvalidOperationException when a posted item has no
                    // stteklifid.
                    brokeId = tmpId.Value;

                    // Looks up the stored row by stteklifdetayid with its parent st_teklifler
                    // loaded. Anything other than exactly one match aborts with "Kayıt
                    // Bulunamadı."
                    List<st_teklif_detay> rows = context.st_teklif_detay.Include(c => c.st_teklifler).Where(c => c.stteklifdetayid == item.stteklifdetayid).ToList();

                    if (rows.Count == 1)
                    {
                        st_teklif_detay row = rows[0];
                        var teklif = context.v_st_teklif_detay.Include(v => v.vStTeklif).Where(d => d.stteklifdetayid == item.stteklifdetayid).Select(d => d.vStTeklif).FirstOrDefault();
                        // Unlike the GET path, this check applies regardless of UserRoleId: every
                        // poster must own the parent record through HesapKartKodu.
                        if (teklif == null || !user.HesapKartKodu.HasValue || user.HesapKartKodu.Value != teklif.tedarikcihesapkartkodu)
                        {
                            ModelState.AddModelError(string.Empty, "Kayıt Bulunamadı.");
                            // Returning early disposes the context without SaveChanges, so price
                            // changes tracked for earlier items are discarded, and the view shows
                            // the ModelState error.
                            return DetayList(brokeId);
                        }
                        // Only records with durumid 20 accept price changes, the same condition
                        // that sets degYetki in the GET overload.
                        if (row.st_teklifler.durumid != 20)
                        {
                            ModelState.AddModelError(string.Empty, "Bu teklif için fiyat kabulu yapılmamaktadır.");
                            return DetayList(brokeId);
                        }
                        else
                        {

                            // Only rows whose price actually changed are recalculated with
                            // TutarHesapla and marked Modified, so unchanged rows produce no
                            // UPDATE.
                            if (row.birimfiyat != item.birimfiyat)
                            {
                                row.birimfiyat = item.birimfiyat;
                                row.TutarHesapla();
                                context.Entry(row).State = EntityState.Modified;
                            }
                        }
                    }
                    else
                    {
                        ModelState.AddModelError(string.Empty, "Kayıt Bulunamadı.");
                        return DetayList(brokeId);
                    }

                }

                // ModelState also carries model binding errors from the posted array, so a binding
                // error skips the save but still re-renders the list.
                if (ModelState.IsValid)
                {


                    try
                    {
                        context.SaveChanges();
                    }
                    catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                    {
                        // Each validation error wraps the previous exception. The outermost
                        // exception therefore carries the last message, and its InnerException
                        // chain ends at dbEx.
                        Exception raise = dbEx;
                        foreach (var validationErrors in dbEx.EntityValidationErrors)
                        {
                            foreach (var validationError in validationErrors.ValidationErrors)
                            {
                                string message = string.Format("{0}:{1}",
                                    validationErrors.Entry.Entity.ToString(),
                                    validationError.ErrorMessage);
                                // raise a new exception nesting
                                // the current instance as InnerException
                                raise = new InvalidOperationException(message, raise);
                            }
                        }
                        throw raise;
                    }
                }


                return DetayList(brokeId);
            }

        }

        [HttpGet]
        [Authorize]
        public ActionResult Edit(int id)
        {
            using (SatinAlmaContext context = new SatinAlmaContext())
            {

                var res = context.v_st_teklif_detay.Include(v => v.Ozellikler).Include(v => v.vStTeklif).Where(d => d.stteklifid == id);

                var list = res.ToList();

                var user = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                // Applies the same supplier check as DetayList, but only when at least one row was
                // found.
                if (list.Count > 0 && user.UserRoleId <= 3 && (!user.HesapKartKodu.HasValue || user.HesapKartKodu.Value != list[0].vStTeklif.tedarikcihesapkartkodu))
                {
                    return RedirectToAction("List");
                }

                return View(list[0]);
            }
        }

        [HttpPost]
        public ActionResult Edit(v_st_teklif_detay dt)
        {
            // Discards the posted model and redirects to the Edit action.
            return RedirectToAction("Edit");
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetTeklifDetay(int stteklifid)
        {
            return "";
        }
    }
}
