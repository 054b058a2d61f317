/*
 * Serves the order list screen: List renders the view and sets the IrsaliyeGoster flag,
 * GetSiparisList returns grid rows as JSON, and Download exports an Excel sheet. Both data methods
 * first run the same permission check. For users with a role id up to 3 they limit rows to
 * customer codes granted to the user's groups. Both take a start date and an end date as
 * day-month-year text plus an order number: the grid through the first three filter entries, the
 * export through b, s and n. The grid queries view v_w_siparis_list through the Entity Framework
 * context, while the export builds SQL text over the same view.
 */
using DalneVio.Code;
using DalneVio.Code.Dokuman;
using DalneVio.Code.Security;
using static DalneVio.Code.WebUtils;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using prj1;
using prj1.utils;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web.Mvc;
using Npgsql;
using System.IO;
using System.Collections.Generic;
using DalneVio.Areas.siparis.Models;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;
using static DalneVio.Code.W2uiUtils;
using System.Web;

namespace DalneVio.Areas.siparis.Controllers
{
    public class SiparisController : Controller
    {
        // GET: /siparis/Siparis/
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        [ActionAccess("siparis", "Siparis", "List")]
        public ActionResult List()
        {
            // Day, month and year are joined with dots and are not zero-padded, so the fifth day
            // of the third month gives "5.3." followed by the year.
            ViewBag.Bugun = Convert.ToString(DateTime.Today.Day) + "." + Convert.ToString(DateTime.Today.Month) + "." + Convert.ToString(DateTime.Today.Year);
            ViewBag.pageWidth = "98%";

            // The connection lives only for the permission lookup and is disposed before the view
            // renders.
            using (NpgsqlConnection baglanti = GenBase.myDBUtils.YeniBaglantiAl()) {
                var snfostid = 202;
                CustomIdentity identity = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                // Reads the user's permission for the fixed id 202; only a result of exactly 1
                // turns IrsaliyeGoster on, and any other value leaves it false.
                var yetki = DokHelper.KullaniciOkuYetki(snfostid, identity.UserKodu, baglanti);
                if (yetki == 1) {
                    ViewBag.IrsaliyeGoster = true;
                } else {
                    ViewBag.IrsaliyeGoster = false;
                }
            }
        
            return View();
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public String GetSiparisList(w2uiReq wr)
        {

            // Uses the same area, controller and action names as List's attribute; on failure a
            // JSON error with code AccesDenied is returned instead of rows.
            GuvenlikUtilsUtils gv = new GuvenlikUtilsUtils("siparis", "Siparis", "List");
            if (!gv.MethodYetki())
            {
                var Error = new JObject(new JProperty("status", "error"),
                    new JProperty("message", "Yetki Hatası veya Oturum Zaman Aşımı"),
                    new JProperty("code", "AccesDenied"));
                return (JsonConvert.SerializeObject(Error));
            }

            W2uiReqCheck(wr, Request);
   
            try
            {

                int iCount = 0;
                // Passing null turns off Entity Framework's database initializer for this context,
                // so opening it does not try to create or check the schema.
                Database.SetInitializer<SiparisContext>(null);

                List<v_w_siparis_list> lstZ;

                using (var ctx = new SiparisContext())
                {
                    var iQ1 = ctx.v_w_siparis_list.AsQueryable();

                    // When the user is not authenticated or has a role id above 3, none of these
                    // restrictions apply and only the date and number filters below narrow the
                    // rows.
                    if (HttpContext.User.Identity.IsAuthenticated == true)
                    {
                        CustomIdentity identity = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                        if (identity.UserRoleId <= 3) {
                            // ozel yetkisi olup olmadigina bakalim
                            var iQry = from yetki in ctx.guven_snr_grp_hsp_karti_yetki
                                        join ind in ctx.kull_grup_ind on yetki.kullgrupid equals ind.kullgrupid
                                       where ind.userkodu == identity.UserKodu
                                       select yetki;

                            // The customer codes are loaded into memory first, and the Contains
                            // below becomes an IN list in the generated SQL; an empty list yields
                            // no rows at all.
                            List<int> lstMusteriKodlari = iQry.Select(z => z.hesapkartkodu).ToList();


                            iQ1 = iQ1.Where(s=> lstMusteriKodlari.Contains(s.musterikartkodu.Value));
                            // Besides the customer limit, these roles only see rows with durumid
                            // above 50, faturakesilmeyecek equal to 0 and karmerkezid 7; the
                            // export applies these three conditions to every role.
                            iQ1 = iQ1.Where(s => s.durumid > 50);
                            iQ1 = iQ1.Where(s => s.faturakesilmeyecek == 0);
                            iQ1 = iQ1.Where(s => s.karmerkezid == 7);

                        }

                    }

 
                    // myFilter is read by position: entry 0 is the start date, 1 the end date and
                    // 2 the order number. A non-null array needs at least three entries, or an
                    // IndexOutOfRangeException reaches the catch below.
                    if (wr.myFilter != null)
                    {
                        if (!string.IsNullOrEmpty(wr.myFilter[0].value))
                        {
                            string[] spl;
                            // The separator is the first one found in the order slash, dash, dot,
                            // and the parts are always read as day, month, year. A year-first
                            // value puts the year in the day slot, so DateTime throws and the
                            // catch returns an error status.
                            if (wr.myFilter[0].value.Contains("/"))
                            {
                                spl = wr.myFilter[0].value.Split('/');
                            }
                            else if (wr.myFilter[0].value.Contains("-"))
                            {
                                spl = wr.myFilter[0].value.Split('-');
                            }
                            else
                            {
                                spl = wr.myFilter[0].value.Split('.');
                            }
                            DateTime ilkTarih = new DateTime(Convert.ToInt32(spl[2]), Convert.ToInt32(spl[1]), Convert.ToInt32(spl[0]));
                            iQ1 = iQ1.Where(s => s.sipariszamani >= ilkTarih);
                        }
                        else
                        {
                            // An empty start date falls back to midnight today, the same lower
                            // bound used when no filter is sent at all.
                            iQ1 = iQ1.Where(s => s.sipariszamani >= DateTime.Today.Date);
                        }
                        if (!string.IsNullOrEmpty(wr.myFilter[1].value))
                        {
                            string[] spl;
                            if (wr.myFilter[1].value.Contains("/"))
                            {
                                spl = wr.myFilter[1].value.Split('/');
                            }
                            else if (wr.myFilter[1].value.Contains("-"))
                            {
                                spl = wr.myFilter[1].value.Split('-');
                            }
                            else
                            {
                                spl = wr.myFilter[1].value.Split('.');
                            }
                            DateTime sonTarih = new DateTime(Convert.ToInt32(spl[2]), Convert.ToInt32(spl[1]), Convert.ToInt32(spl[0]));
                            // Adding a day and comparing with < keeps the whole end day: for an
                            // end date D, an order at 23:59 on D passes because it is before
                            // midnight at the start of D+1.
                            sonTarih = sonTarih.AddDays(1);
                            iQ1 = iQ1.Where(s => s.sipariszamani < sonTarih);

                        }

                        // Only a positive result from TamSayiOlarak adds the number filter; a
                        // result of zero or below leaves the date range as the only restriction.
                        if (MyFunctions.TamSayiOlarak(wr.myFilter[2].value) > 0)
                        {
                            int id = MyFunctions.TamSayiOlarak(wr.myFilter[2].value);
                            iQ1 = iQ1.Where(s => s.siparisid == id);
                        }
                    } else
                    {
                        iQ1 = iQ1.Where(s => s.sipariszamani >= DateTime.Today);
                    }

                    // firstCol records whether an OrderBy has already been applied, and the
                    // IOrderedQueryable cast with ThenBy is used only after that. The first
                    // recognised sort key therefore starts the ordering and later keys refine it.
                    bool firstCol = false;
                    bool GenelOk = false;

                    if (wr.sort != null)
                    {

                        // Sort entries are applied in the order they arrive; fields other than
                        // sipariszamani and aciklama are ignored.
                        for (var sortPos = 0; sortPos < wr.sort.Length; sortPos++)
                        {
                            w2uiGridSort ColumnSort = wr.sort[sortPos];
                            if (ColumnSort.field == "sipariszamani")
                            {
                                if (ColumnSort.direction == "desc")
                                {
                                    if (firstCol)
                                        iQ1 = ((IOrderedQueryable<v_w_siparis_list>)iQ1).ThenByDescending(x => x.sipariszamani);
                                    else
                                        iQ1 = iQ1.OrderByDescending(x => x.sipariszamani);
                                }
                                else
                                {
                                    if (firstCol)
                                        iQ1 = ((IOrderedQueryable<v_w_siparis_list>)iQ1).ThenBy(x => x.sipariszamani);
                                    else
                                        iQ1 = iQ1.OrderBy(x => x.sipariszamani);
                                }
                                firstCol = true;
                            }
                            // The grid field aciklama is sorted by the view's sevk_aciklama
                            // column.
                            if (ColumnSort.field == "aciklama")
                            {
                                if (ColumnSort.direction == "desc")
                                {
                                    iQ1 =  firstCol ? ((IOrderedQueryable<v_w_siparis_list>)iQ1).ThenByDescending(x => x.sevk_aciklama) :
                                                      iQ1.OrderByDescending(x => x.sevk_aciklama);
                                }
                                else
                                {
                                    iQ1 = firstCol ? ((IOrderedQueryable<v_w_siparis_list>) iQ1).ThenBy(x => x.sevk_aciklama) :
                                                      iQ1.OrderBy(x => x.sevk_aciklama);
                                }
                                firstCol = true;
                            }

                            
                        }
                    }
                    // GenelOk is never set to true, so siparisid is always added as the last key.
                    // Rows with equal sort values then come back in a fixed order, and an unsorted
                    // request is still ordered by number.
                    if (!GenelOk)
                    {
                        iQ1 = firstCol ? ((IOrderedQueryable<v_w_siparis_list>)iQ1).ThenBy(x => x.siparisid) : iQ1.OrderBy(x => x.siparisid);
                    }

                        // No paging is applied: every matching row is loaded, and total equals the
                        // number of rows in records.
                        lstZ = iQ1.ToList();

                    iCount = lstZ.Count;
                }

                var sJson = JsonConvert.SerializeObject(lstZ);


                JObject objx = new JObject(new JProperty("status", "success"),
                                          new JProperty("total", iCount));

                // The records array is built from the same list, so the response carries status,
                // total and records.
                JArray siparisler = (JArray) JToken.FromObject(lstZ);
              


                objx["records"] = siparisler;

     
                return (JsonConvert.SerializeObject(objx));

            }
            catch (Exception ex)
            {
                // Any failure, including bad date text, becomes a JSON error with the exception
                // message rather than an HTTP error status.
                return (JsonConvert.SerializeObject(new JObject(new JProperty("status", "error"),
                                                       new JProperty("message", ex.Message))));

            }

        
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public ActionResult Download(string b, string s, string n)
        {


            // A failed permission check answers with a 404 result carrying the message, not a JSON
            // body.
            GuvenlikUtilsUtils gv = new GuvenlikUtilsUtils("siparis", "Siparis", "List");
            if (!gv.MethodYetki())
            {
                var Error = new JObject(new JProperty("status", "error"),
                    new JProperty("message", "Yetki Hatası veya Oturum Zaman Aşımı"),
                    new JProperty("code", "AccesDenied"));
                return HttpNotFound("Yetki Hatası veya Oturum Zaman Aşımı");
            }

            // The workbook is disposed when the action returns; by then SaveAs has already written
            // its bytes to the memory stream.
            using (XLWorkbook wb = new XLWorkbook())
            {
                try
                {
                    Database.SetInitializer<SiparisContext>(null);
                    using (NpgsqlConnection baglanti = GenBase.myDBUtils.YeniBaglantiAl())
                    {
                        String sWhere = "";
                        CustomIdentity identity = HttpContext.User.ToCustomPrincipal().CustomIdentity;
                        // For roles up to 3 the SQL gets an EXISTS check that keeps a row only if
                        // a group the user belongs to has a permission row for that row's
                        // musterikartkodu. The user code goes through SQLEscapeText before it is
                        // placed in the text.
                        if (identity.UserRoleId <= 3)
                        {
                            sWhere= $@" and  exists ( -- hesap icin ozel yetki verilmis olmali
                                            select 1 from guven_snr_grp_hsp_karti_yetki ky_
                                                where ky_.kullgrupid =
                                                        any(array(select kullgrupid from kull_grup_ind where userkodu = {MyFunctions.SQLEscapeText(identity.UserKodu)}))
		                                        and ky_.hesapkartkodu = s.musterikartkodu 
	                        )";
                        }



                        // Each column is aliased to the header text that becomes the sheet's first
                        // row. In PostgreSQL || yields null when any part is null, so the district
                        // and location parts are wrapped in COALESCE; the province names are not,
                        // so a null province makes the whole place column null.
                        String sqlMyStr = $@" select s.siparisid as ""No"", s.sipariszamani as ""Talep Zam."", s.kargo_aliciadi as ""Alıcı Adı"" ,
                            s.yuklemeyeriiladi || ' ' || COALESCE(yuklemeyeriilceadi, '') || ' ' || COALESCE(yuklemeyerisipariskonumadi, '') as ""Çıkış Yeri"", 
                            s.varisyeriiladi || ' ' || COALESCE(varisyeriilceadi, '') || ' ' || COALESCE(varisyerisipariskonumadi, '') as ""Varış Yeri"",
                            s.musteriirsaliyeno as ""Müşt. İrs.No"", s.yukagirligi as ""Ağırlık"",
                            s.tahminibitiszamani as ""Tahmini Tesl. Zam."",  
                            s.issonlanmazamani as ""Teslim Zam."", s.kargo_teslimalan as ""Teslim Alan"",
                            s.musterireferansno as ""Referans No""
                            from v_w_siparis_list s
                            where s.durumid > 50
                            and s.faturakesilmeyecek = 0
                            and s.karmerkezid = 7
                             " + sWhere;
  
                        String sWhere2 = "";


                        // Dates follow the grid's rules: the separator is tried as slash, then
                        // dash, then dot, and the parts are read as day, month, year; SQLTarihSaat
                        // turns the result into text for the SQL.
                        if (!string.IsNullOrEmpty(b))
                        {
                            string[] spl;
                            if (b.Contains("/"))
                            {
                                spl = b.Split('/');
                            }
                            else if (b.Contains("-"))
                            {
                                spl = b.Split('-');
                            }
                            else
                            {
                                spl = b.Split('.');
                            }
                            DateTime ilkTarih = new DateTime(Convert.ToInt32(spl[2]), Convert.ToInt32(spl[1]), Convert.ToInt32(spl[0]));
                            sWhere2 += " and s.sipariszamani >= " + MyFunctions.SQLTarihSaat(ilkTarih, 1);
                        }
                        else
                        {
                            // Without b the lower bound is DateTime.Now, the current moment,
                            // rather than midnight as in the grid.
                            sWhere2 += " and s.sipariszamani >= " + MyFunctions.SQLTarihSaat(DateTime.Now, 1);
                        }
                        if (!string.IsNullOrEmpty(s))
                        { 
                            string[] spl;
                            if (s.Contains("/"))
                            {
                                spl = s.Split('/');
                            }
                            else if (s.Contains("-"))
                            {
                                spl = s.Split('-');
                            }
                            else
                            {
                                spl = s.Split('.');
                            }
                            DateTime sonTarih = new DateTime(Convert.ToInt32(spl[2]), Convert.ToInt32(spl[1]), Convert.ToInt32(spl[0]));
                            // As in the grid, a day is added and compared with <, so orders at any
                            // time on the end day are included.
                            sonTarih = sonTarih.AddDays(1);
                            sWhere2 += " and s.sipariszamani < " + MyFunctions.SQLTarihSaat(sonTarih, 1);

                        }

                        if (MyFunctions.TamSayiOlarak(n) > 0)
                        {
                            int id = MyFunctions.TamSayiOlarak(n);
                            // The number is re-rendered from the parsed int, and it is positive
                            // here, so only digits reach the SQL.
                            sWhere2 += " and s.siparisid = " + Convert.ToString(id);
                        }

                        sqlMyStr += sWhere2;


                        DataTable dt1 = MyDBUtils.GetAsTable(sqlMyStr, baglanti);

                        // The table becomes one sheet named tab1 with the column aliases as
                        // headers.
                        wb.Worksheets.Add(dt1, "tab1");

                        // The stream is not disposed here because the FileStreamResult returned by
                        // File owns it and disposes it after writing the response.
                        MemoryStream j = new MemoryStream();
                        wb.SaveAs(j);
                        // Rewinding to 0 is needed because SaveAs leaves the position at the end,
                        // and without it the result would stream no bytes.
                        j.Position = 0;
                        return File(j, "application/octet-stream", "mytestfile.xlsx");
                    }

                }
                catch (Exception ex)
                {
                    JObject objx = new JObject(new JProperty("status", "error"),
                                                          new JProperty("message", ex.Message));
                    // Errors, including bad date text in b or s, return a 404 result whose message
                    // carries the exception text.
                    return HttpNotFound("Rapor Oluşturulamadı ! " + ex.Message);
                }
            }
        }

    }

}
