/*
 * Exercises the Entity Framework pages over HTTP with users and rows that the constructor seeds.
 * The pages are the order list, filtered by dates, number and sort, its Excel download, the
 * contracted vehicle list, and supplier quotes with their detail pages and price saving. The users
 * differ by role and account: ef_mus is role 3 on account 97001, granted through its group, ef_gen
 * is role 6 with no account, ef_yok lacks the page rights, and ef_hesapsiz has the rights but no
 * account. Tests post forms and read back JSON with status, total and records, or match fragments
 * of the returned HTML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalneVio.Tests
{
    /// <summary>
    /// The pages that read and write through Entity Framework (SiparisContext, SatinAlmaContext,
    /// AracDokContext): orders list and its Excel, contracted vehicles, supplier quotes. Rows of their
    /// own: accounts 97001 and 97002, orders 971xx, vehicles 972xx, quotes 973xx.
    /// </summary>
    [Collection("site")]
    public class EfSayfalariTests
    {
        readonly Site site;

        public EfSayfalariTests(Site site)
        {
            // xUnit makes a new instance per test, so this whole seed runs before each test; every
            // block deletes its id range first so it can repeat.
            this.site = site;
            // 9001-9004: the orders, quotes, quote detail and vehicle pages (db/web.sql).
            Kullanici("ef_mus", 9701, 3, 97001, new[] { 9001, 9002, 9003, 9004 });
            // ef_gen passes a null account, which the helper writes as a database NULL.
            Kullanici("ef_gen", 9702, 6, null, new[] { 9001, 9002, 9003, 9004 });
            Kullanici("ef_yok", 9703, 3, 97001, new int[0]);
            Site.Sql("delete from guven_snr_grp_hsp_karti_yetki where guvensnrgrphspkartiyetkiid = 9701;" +
                "insert into guven_snr_grp_hsp_karti_yetki (guvensnrgrphspkartiyetkiid, hesapkartkodu, kullgrupid) values (9701, 97001, 9701);" +
                "delete from siparis where siparisid between 97101 and 97199;" +
                "insert into siparis (siparisid, musterikartkodu, sipariszamani, durumid, faturakesilmeyecek, karmerkezid, sevk_aciklama, kargo_aliciadi) values" +
                " (97101, 97001, '2019-03-05 10:00', 60, 0, 7, 'b', 'Ali'), (97102, 97001, '2019-03-06 23:00', 60, 0, 7, 'a', 'Veli')," +
                " (97103, 97001, '2019-03-07 00:00', 60, 0, 7, 'c', 'Sonra'), (97104, 97001, '2019-03-04 23:59', 60, 0, 7, 'd', 'Önce')," +
                // another account's order, one not yet past state 50, one not invoiced, one of another cost centre
                " (97105, 97002, '2019-03-05 11:00', 60, 0, 7, 'e', 'Başka'), (97106, 97001, '2019-03-05 12:00', 40, 0, 7, 'f', 'Durum')," +
                " (97107, 97001, '2019-03-05 13:00', 60, 1, 7, 'g', 'Fatura'), (97108, 97001, '2019-03-05 14:00', 60, 0, 8, 'h', 'Merkez')," +
                " (97109, 97001, @p0, 60, 0, 7, 'i', 'Bugün'), (97110, 97001, @p1, 60, 0, 7, 'j', 'Dün')",
                DateTime.Now, DateTime.Today.AddDays(-1));
            // Group 9704 gets no account grant, so this role-3 user has no account to see.
            Kullanici("ef_hesapsiz", 9704, 3, null, new[] { 9001, 9002 });
            // Vehicle and quote seed: a stock item with two features hangs on detail 97311, and
            // hesap_kartlari gives account 97001 the code shown on the detail page. Deletes run
            // from features to details to quotes.
            Site.Sql("delete from araclar where aracid between 97201 and 97299; delete from arac_kira_sozlesmeleri where arackirasozlesmeid between 97201 and 97299;" +
                "delete from pt_arac_hatlari where ptarachatid = 97201; delete from pys_soforler where pyssoforid = 97201;" +
                "insert into araclar (aracid, plaka) values (97201, '34 EF 201'), (97202, '34 EF 202'), (97203, '34 EF 203'), (97204, '34 EF 204');" +
                "insert into pys_soforler (pyssoforid, adi, soyadi) values (97201, 'Hasan', 'Sürücü');" +
                // an open contract; a terminated one; another account's; one of another kind whose vehicle has an active route
                "insert into arac_kira_sozlesmeleri (arackirasozlesmeid, aracid, musterihesapkartkodu, sonlanmasekli, sozlesmetipi, pyssoforid, fesihtarihi) values" +
                " (97201, 97201, 97001, 'F', 4, 97201, null), (97202, 97202, 97001, 'F', 4, null, '2019-01-01'), (97203, 97203, 97002, 'F', 4, null, null), (97204, 97204, 97001, 'F', 3, null, null);" +
                "insert into pt_arac_hatlari (ptarachatid, aracid, aktif, musterihesapkartkodu) values (97201, 97204, 1, 97001);" +
                "delete from hesap_kartlari where hesapkartkodu = '97001'; insert into hesap_kartlari (hesapkartkodu, musterikodu) values ('97001', '120.97');" +
                "delete from st_stoklar where ststokid = 97401; insert into st_stoklar (ststokid, stokkodu, stokadi) values (97401, 'LST-97', 'Lastik 315/80');" +
                "delete from st_teklif_stok_ozellikleri where stteklifstokozellikid between 97351 and 97352;" +
                "delete from st_teklif_detay where stteklifid between 97301 and 97399; delete from st_teklifler where stteklifid between 97301 and 97399;" +
                "insert into st_teklifler (stteklifid, tedarikcihesapkartkodu, aciklama, basltarihi, durumid) values" +
                " (97301, 97001, 'Lastik', '2019-03-05', 20), (97302, 97001, 'Akü', '2019-03-06', 20), (97303, 97001, 'Yağ', '2019-03-07', 10), (97304, 97002, 'Filtre', '2019-03-08', 20);" +
                "insert into st_teklif_detay (stteklifdetayid, stteklifid, satirno, satirtipi, ststokid, miktar, birimfiyat, dovizkuru, tutar, tutartl) values" +
                " (97311, 97301, 1, 1, 97401, 4, 100, 1, 400, 400), (97312, 97301, 2, 1, 97401, 1, 50, 1, 50, 50)," +
                " (97331, 97303, 1, 1, 97401, 3, 7, 1, 21, 21), (97341, 97304, 1, 1, 97401, 1, 1, 1, 1, 1);" +
                "insert into st_teklif_stok_ozellikleri (stteklifstokozellikid, stteklifdetayid, ststokid, tanim, deger) values" +
                " (97351, 97311, 97401, 'Ebat', '315/80'), (97352, 97311, 97401, 'Marka', 'EF')");
        }

        static void Kullanici(string userkodu, int grup, int rol, int? hesap, int[] sayfalar)
        {
            // Every helper user has password s and no document detail rights; role and account are
            // set afterwards by a plain update.
            Site.Kullanici(userkodu, "s", grup, sayfalar, new int[0]);
            // The cast to object lets a null account fall through to DBNull.Value.
            Site.Sql("update kullanicilar set userroleid = @p1, hesapkartkodu = @p2 where userkodu = @p0", userkodu, rol, (object)hesap ?? DBNull.Value);
        }

        static JObject Post(HttpClient c, string yol, params string[] alanlar)
        {
            var form = new List<KeyValuePair<string, string>>();
            // alanlar alternates name and value; an odd count reads past the end and throws.
            for (int i = 0; i < alanlar.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(alanlar[i], alanlar[i + 1]));
            // The reply is parsed as JSON whatever the status code, so a non-JSON answer fails
            // here.
            return JObject.Parse(c.PostAsync(yol, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
        }

        static string Numaralar(JObject cevap, string alan, int? toplam = null)
        {
            Assert.Equal("success", (string)cevap["status"]);
            // Without toplam the total must equal the records returned; paged calls pass the full
            // count, such as 3 when two records are shown.
            Assert.Equal(toplam ?? ((JArray)cevap["records"]).Count, (int)cevap["total"]);
            return string.Join(",", cevap["records"].Select(r => (string)r[alan]));
        }

        static JObject Siparisler(HttpClient c, string ilk, string son, string no, params string[] siralar)
        {
            // Filters 0, 1 and 2 carry the start date, end date and order number, sent as empty
            // strings rather than left out.
            var alanlar = new List<string> { "myFilter[0][value]", ilk, "myFilter[1][value]", son, "myFilter[2][value]", no };
            for (int i = 0; i < siralar.Length; i += 2)
                alanlar.AddRange(new[] { "sort[" + i / 2 + "][field]", siralar[i], "sort[" + i / 2 + "][direction]", siralar[i + 1] });
            return Post(c, "siparis/Siparis/GetSiparisList", alanlar.ToArray());
        }

        [Fact]
        public void SiparisListesi_tarihleri_uc_bicimde_suzer_numarayla_bulur_iki_yone_siralar()
        {
            var c = site.Oturum("ef_mus", "s");
            string bugun = DateTime.Today.Day + "." + DateTime.Today.Month + "." + DateTime.Today.Year;
            // The list page fills the start filter with today as day.month.year without leading
            // zeros.
            Assert.Contains("name=\"myFilter[0][value]\" value=\"" + bugun + "\"", c.GetStringAsync("siparis/Siparis/List").Result);

            // The range covers whole days at both ends: 97101 and 97102 fall inside, while 97104,
            // a minute before the first day, and 97103, at midnight after the last day, stay out
            // until the end moves a day later.
            Assert.Equal("97101,97102", Numaralar(Siparisler(c, "5.3.2019", "6.3.2019", ""), "siparisid"));
            Assert.Equal("97102,97101", Numaralar(Siparisler(c, "5/3/2019", "6/3/2019", "", "sipariszamani", "desc"), "siparisid"));
            // Sorting on aciklama follows the sevk_aciklama values a, b and c of 97102, 97101 and
            // 97103.
            Assert.Equal("97102,97101,97103", Numaralar(Siparisler(c, "5-3-2019", "7-3-2019", "", "aciklama", "asc"), "siparisid"));
            Assert.Equal("97103,97101,97102", Numaralar(Siparisler(c, "5.3.2019", "7.3.2019", "", "aciklama", "desc"), "siparisid"));
            Assert.Equal("97102", Numaralar(Siparisler(c, "1.1.2019", "", "97102"), "siparisid"));
            // A date of only two parts gives status error instead of an empty list.
            Assert.Equal("error", (string)Siparisler(c, "5.2019", "", "")["status"]);
        }

        [Fact]
        public void SiparisListesi_rol3_yalniz_yetkili_hesaplarin_siparislerini_gorur_rol6_hepsini()
        {
            string[] gunun = { "5.3.2019", "5.3.2019", "" };

            Assert.Equal("97101", Numaralar(Siparisler(site.Oturum("ef_mus", "s"), gunun[0], gunun[1], gunun[2]), "siparisid"));
            string hepsi = Numaralar(Siparisler(site.Oturum("ef_gen", "s"), gunun[0], gunun[1], gunun[2]), "siparisid");
            // Role 6 also gets 97105 to 97108, which ef_mus does not: another account's order,
            // state 40, the no-invoice flag and cost centre 8.
            foreach (string no in new[] { "97101", "97105", "97106", "97107", "97108" })
                Assert.Contains(no, hepsi);
            // no account given to the user's groups: no rows
            Assert.Equal("", Numaralar(Siparisler(site.Oturum("ef_hesapsiz", "s"), gunun[0], gunun[1], gunun[2]), "siparisid"));
        }

        [Fact]
        public void SiparisListesi_filtresiz_bugunun_siparislerini_verir_yetkisize_hata_doner()
        {
            // A post with no fields acts like empty filters, so only 97109, stamped with the
            // current time, comes back and yesterday's 97110 does not.
            Assert.Equal("97109", Numaralar(Post(site.Oturum("ef_mus", "s"), "siparis/Siparis/GetSiparisList"), "siparisid"));
            Assert.Equal("97109", Numaralar(Siparisler(site.Oturum("ef_mus", "s"), "", "", ""), "siparisid"));

            JObject hata = Post(site.Oturum("ef_yok", "s"), "siparis/Siparis/GetSiparisList");
            Assert.Equal("error", (string)hata["status"]);
            // The denial code is spelled AccesDenied, and an anonymous client gets the same code.
            Assert.Equal("AccesDenied", (string)hata["code"]);
            Assert.Equal("AccesDenied", (string)Post(site.Istemci(), "siparis/Siparis/GetSiparisList")["code"]);
        }

        [Fact]
        public void SiparisExceli_listenin_satirlarini_xlsx_olarak_verir_yetkisize_404()
        {
            // Download takes b, s and n as start, end and number, with either date separator.
            var r = site.Oturum("ef_mus", "s").GetAsync("siparis/Siparis/Download?b=5.3.2019&s=6/3/2019&n=").Result;

            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            using (var zip = new ZipArchive(new MemoryStream(r.Content.ReadAsByteArrayAsync().Result)))
            {
                string sayfa = new StreamReader(zip.GetEntry("xl/worksheets/sheet1.xml").Open()).ReadToEnd();
                string metin = new StreamReader(zip.GetEntry("xl/sharedStrings.xml").Open()).ReadToEnd();
                Assert.Contains("<x:v>97101</x:v>", sayfa);
                Assert.Contains("<x:v>97102</x:v>", sayfa);
                // A1:K3 means eleven columns and three rows: the header and the two orders.
                Assert.Contains("<x:dimension ref=\"A1:K3\" />", sayfa);
                // Texts sit in the xlsx shared strings part, so the header and names are checked
                // there and the numbers in the sheet.
                Assert.Contains("Alıcı Adı", metin);
                Assert.Contains("Veli", metin);
            }
            // Without the page right the download answers 404, not a redirect or a JSON error.
            Assert.Equal(HttpStatusCode.NotFound, site.Oturum("ef_yok", "s").GetAsync("siparis/Siparis/Download?b=5.3.2019").Result.StatusCode);
        }
    
        [Fact]
        public void SozlAracDok_rol3_hesabinin_sozlesmeli_ya_da_hatli_aktif_araclarini_listeler_digerine_bos()
        {
            string sayfa = site.Oturum("ef_mus", "s").GetStringAsync("Dokuman/SozlAracDok/Index").Result;

            // Shown are 97201, with an open kind-4 contract and its driver's HTML-encoded name,
            // and 97204, whose contract is kind 3 but which has an active route for the account;
            // 97202, which has a termination date, and 97203, of another account, are left out.
            Assert.Contains("<td>34 EF 201</td>", sayfa);
            Assert.Contains("<td>Hasan S&#252;r&#252;c&#252;</td>", sayfa);
            Assert.Contains("<td>34 EF 204</td>", sayfa);
            Assert.DoesNotContain("34 EF 202", sayfa);
            Assert.DoesNotContain("34 EF 203", sayfa);
            // The role-6 user gets a page with no table cells at all.
            Assert.DoesNotContain("<td>", site.Oturum("ef_gen", "s").GetStringAsync("Dokuman/SozlAracDok/Index").Result);
        }

        [Fact]
        public void TeklifListesi_tedarikci_yalniz_kendi_tekliflerini_sayfalanmis_ve_sirali_gorur()
        {
            var c = site.Oturum("ef_mus", "s");

            // With no sort, the supplier's own three quotes come in id order, and 97304 of account
            // 97002 is not among them.
            Assert.Equal("97301,97302,97303", Numaralar(Post(c, "satinalma/TTeklif/GetTeklifList"), "stteklifid"));
            // Worked paging: by start date descending the order is 97303, 97302, 97301; offset 1
            // skips the first and limit 2 keeps 97302 and 97301, while total still counts 3.
            JObject sayfa = Post(c, "satinalma/TTeklif/GetTeklifList", "sort[0][field]", "basltarihi", "sort[0][direction]", "desc", "offset", "1", "limit", "2");
            Assert.Equal("97302,97301", Numaralar(sayfa, "stteklifid", 3));
            // Each record carries its detail lines, and 97301 has two.
            Assert.Equal(2, ((JArray)sayfa["records"][1]["ls_st_teklif_detay"]).Count);
            // By aciklama the texts Akü, Lastik and Yağ give 97302, 97301, 97303.
            Assert.Equal("97302,97301,97303", Numaralar(Post(c, "satinalma/TTeklif/GetTeklifList", "sort[0][field]", "aciklama", "sort[0][direction]", "asc"), "stteklifid"));
            Assert.Equal("97303,97302", Numaralar(Post(c, "satinalma/TTeklif/GetTeklifList", "sort[0][field]", "stteklifid", "sort[0][direction]", "desc", "limit", "2"), "stteklifid", 3));
            // Role 6 also sees other suppliers' quotes, so 97304 leads by id descending and the
            // total is 5.
            Assert.Equal("97304,97303", Numaralar(Post(site.Oturum("ef_gen", "s"), "satinalma/TTeklif/GetTeklifList", "sort[0][field]", "stteklifid", "sort[0][direction]", "desc", "limit", "2"), "stteklifid", 5));
            Assert.Equal("", Numaralar(Post(site.Oturum("ef_hesapsiz", "s"), "satinalma/TTeklif/GetTeklifList"), "stteklifid"));
        }

        static object Fiyat(int detay, string alan)
        {
            // The asserts compare with doubles, so these columns come back as double, and NULL as
            // DBNull.Value.
            return Site.Deger("select " + alan + " from st_teklif_detay where stteklifdetayid = @p0", detay);
        }

        static string Kaydet(HttpClient c, int teklif, int detay, string fiyat)
        {
            // Binds one row as list[0] with its detail id, quote id and new unit price, and
            // returns the page the post answers with.
            return c.PostAsync("satinalma/TTeklif/DetayList/" + teklif, new FormUrlEncodedContent(new Dictionary<string, string>
                { { "list[0].stteklifdetayid", detay.ToString() }, { "list[0].stteklifid", teklif.ToString() }, { "list[0].birimfiyat", fiyat } }))
                .Result.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void TeklifDetayi_durum20deki_teklifin_birim_fiyatini_kaydeder_tutari_yeniden_hesaplar()
        {
            var c = site.Oturum("ef_mus", "s");
            string sayfa = c.GetStringAsync("satinalma/TTeklif/DetayList/97301").Result;
            // The header joins the account's musterikodu from hesap_kartlari with the name shown
            // for state 20.
            Assert.Contains("<p>120.97 - TEKLİF ALINIYOR</p>", sayfa);
            Assert.Contains("<td>LST-97</td>", sayfa);
            Assert.Contains("name=\"list[0].birimfiyat\" value=\"100\"", sayfa);

            // The price is posted with a comma as decimal separator and is stored as 112.5.
            sayfa = Kaydet(c, 97301, 97311, "112,5");

            Assert.Equal(112.5, Fiyat(97311, "birimfiyat"));
            // tutar is recomputed as miktar times the new price, 4 × 112.5 = 450, and with
            // dovizkuru 1 tutartl is the same.
            Assert.Equal(450.0, Fiyat(97311, "tutar"));
            Assert.Equal(450.0, Fiyat(97311, "tutartl"));
            Assert.NotEqual(DBNull.Value, Fiyat(97311, "degzaman"));
            // Only the posted row gets degzaman; 97312 on the same quote stays NULL.
            Assert.Equal(DBNull.Value, Fiyat(97312, "degzaman"));
            Assert.Contains("<td>450</td>", sayfa);
        }

        [Fact]
        public void TeklifDetayi_baska_durumdakini_ve_baskasinin_teklifini_kaydetmez()
        {
            var c = site.Oturum("ef_mus", "s");
            string sayfa = c.GetStringAsync("satinalma/TTeklif/DetayList/97303").Result;
            // A quote in state 10 is shown read-only, with no text inputs for prices.
            Assert.Contains("HAZIRLIK", sayfa);
            Assert.DoesNotContain("type=\"text\"", sayfa);

            // Saving is refused three ways: a message for the wrong state, a page linking back to
            // the list for another supplier's quote, and Kayıt Bulunamadı for the role-6 user. The
            // price checks that follow confirm nothing was written.
            Assert.Contains("fiyat kabulu yap", Kaydet(c, 97303, 97331, "99"));
            Assert.Contains("/satinalma/TTeklif/List", Kaydet(c, 97304, 97341, "99"));
            Assert.Contains("Kayıt Bulunamadı.", Kaydet(site.Oturum("ef_gen", "s"), 97301, 97312, "99"));
            Assert.Equal(7.0, Fiyat(97331, "birimfiyat"));
            Assert.Equal(1.0, Fiyat(97341, "birimfiyat"));
            Assert.Equal(50.0, Fiyat(97312, "birimfiyat"));
            // A missing quote, and another supplier's quote on both the detail and edit pages,
            // redirect to the list.
            foreach (string sayfaYolu in new[] { "DetayList/97399", "DetayList/97304", "Edit/97304" })
            {
                var r = c.GetAsync("satinalma/TTeklif/" + sayfaYolu).Result;
                Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                Assert.EndsWith("/satinalma/TTeklif/List", r.Headers.Location.OriginalString);
            }
        }

        [Fact]
        public void TeklifKalemi_Edit_ilk_kalemi_ozellikleriyle_gosterir()
        {
            string sayfa = site.Oturum("ef_mus", "s").GetStringAsync("satinalma/TTeklif/Edit/97301").Result;

            // Edit shows the quote's first line, with the stock code and name, followed by its
            // feature rows.
            Assert.Contains("LST-97 Lastik 315/80", sayfa);
            Assert.Contains("<td>Ebat</td>", sayfa);
            Assert.Contains("<td>Marka</td>", sayfa);
        }
    }
}
