/*
 * Exercises the invoice export through the running site. It checks the page and sample API answers
 * over HTTP, a command call with an unknown session, and a full queued command that runs until its
 * SQL Server connection fails. KomutHazirla seeds a user, company 96, a document type, header
 * 96501, the company's two parameters and one command row under the fixed Uuid. It then opens a
 * session row, whose id the last test puts into GuvenlikUtil.oturumid before calling
 * TelteRiaIslemWebReq in-process.
 */
using System;
using MelneZa.melneZaUtils;
using MelneZa.web;
using MeldeVik.Tests;
using Npgsql;
using prj1.utils;
using Xunit;

namespace DalneVio.Tests
{
    /// <summary>
    /// The invoice export API (api/TelteRiaApi) and the dorlaria page. A queued command is run by
    /// 003's TelteRiaIslem up to the accounting package's SQL Server, which can't run here: the
    /// company's connection points at 127.0.0.1, where none answers.
    /// </summary>
    [Collection("site")]
    public class TelteRiaTests
    {
        readonly Site site;
        /// <summary>
        /// A fixed command id, so each run deletes and reinserts the same command row.
        /// </summary>
        const string Uuid = "96f6a1c2-0b5e-4d7a-9c61-000000096501";

        public TelteRiaTests(Site site)
        {
            this.site = site;
        }

        /// <summary>A session of wb_api and a queued invoice send of header 96501 of company 96.</summary>
        int KomutHazirla()
        {
            Site.Kullanici("wb_api", "a", 9608, new int[0], new int[0]);
            // The connection parameter is stored encrypted with SifreUtils.sifrele, and API_HOST
            // is set to this site's Url.
            Site.Sql("delete from sirketler where sirket = 96; insert into sirketler (sirket, sirketadi) values (96, 'wb');" +
                "delete from belge_tipleri where belgetipid = 9601; insert into belge_tipleri (belgetipid, belgetipadi, telteriatipi) values (9601, 'wb hizmet', 0);" +
                "delete from st_stok_har_baslik where ststokharbaslikid = 96501;" +
                "insert into st_stok_har_baslik (ststokharbaslikid, belgetipid, islemzamani, sirket, faturaseri) values (96501, 9601, now(), 96, 'WB');" +
                "delete from dorlaria.dorlaria_params where sirket = 96;" +
                "insert into dorlaria.dorlaria_params (sirket, parametre, deger) values (96, 'DORLARIA14_BAGLANTI', @p0), (96, 'API_HOST', @p1);" +
                "delete from dorlaria.dorlaria_komutlari where komutuuid = @p2;" +
                "insert into dorlaria.dorlaria_komutlari (mikrokomutid, komutuuid, komuttipid, ststokharbaslikid, acuserkodu, aczaman, durumkodid)" +
                " values (96501, @p2, 1, 96501, 'wb_api', now(), 10)",
                MeldeVik.utils.SifreUtils.sifrele("Data Source=127.0.0.1,1;Initial Catalog=dorlaria;User Id=sa;Password=x;Connect Timeout=3"),
                site.Url, Uuid);
            // returning gives the new session id from the same insert, with no second query.
            return Convert.ToInt32(Site.Deger("insert into oturum_log (userkodu, clienthost) values ('wb_api', 'web') returning oturumid"));
        }

        [Fact]
        public void TelteRia_sayfasi_ve_API_deneme_metotlari_cevap_verir()
        {
            var c = site.Istemci();

            Assert.Contains("<title>Dorlaria</title>", c.GetStringAsync("dorlaria/TelteRia/Index").Result);
            // The plain get actions give fixed sample answers, compared as exact JSON text.
            Assert.Equal("[\"value1\",\"value2\"]", c.GetStringAsync("api/TelteRiaApi").Result);
            Assert.Equal("\"value\"", c.GetStringAsync("api/TelteRiaApi/5").Result);
            // The expected text puts the Npgsql connection type after ok.
            Assert.Contains("ok - Npgsql.NpgsqlConnection", c.GetStringAsync("api/TelteRiaApi/pgTest?i=1").Result);
        }

        [Fact]
        public void EvrakIslem_bilinmeyen_oturumu_159_ile_reddeder()
        {
            // A negative session id matches no oturum_log row, so the expected result is -159 with
            // no user code.
            DorlariaWebKomutArg r = DorlariaWebUtils.DorlariaKomutIslem(site.Url,
                new DorlariaWebKomutArg { OturumId = -96, uuid = new Guid(Uuid) });

            Assert.Equal(-159, r.sonucKodu);
            Assert.Null(r.userKodu);
        }

        [Fact]
        public void TelteRiaIslemWebReq_komutu_bu_sitede_TelteRiaIslem_ile_SQL_Serverina_kadar_calistirir()
        {
            int oturum = KomutHazirla();
            Genel g = Db.Genel;
            // The static session id stays set after this test, so it is shared by any later code
            // in the same process.
            GuvenlikUtil.oturumid = oturum;
            // Remembers the highest log id so the count below sees only rows written by this call;
            // coalesce gives 0 when the table is empty.
            long log = Convert.ToInt64(Site.Deger("select coalesce(max(id), 0) from log"));

            DorlariaKomutArg r;
            // The connection is used only for the duration of the call and is closed when it
            // returns.
            using (NpgsqlConnection c = Db.Baglan())
                r = new DorlariaKomutUtils().TelteRiaIslemWebReq(Uuid, c);

            // -158: TelteRiaIslem's failure once the command is loaded; here the SQL Server connection.
            Assert.Equal(-158, r.Sonuc);
            // Snix_Connect comes from the SQL Server client's connect step, so the run got as far
            // as opening that connection.
            Assert.Contains("Snix_Connect", r.Mesaj);
            // Exactly one DEBUG-LOG row with mesaj HizmetFaturasiGonder after the remembered id
            // shows that the send step ran once.
            Assert.Equal(1L, Site.Deger("select count(*) from log where id > @p0 and kod = 'DEBUG-LOG' and mesaj = 'HizmetFaturasiGonder'", log));
        }
    }
}
