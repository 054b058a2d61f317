/*
 * Signs in against the running site shared through the "site" collection and checks four things:
 * the sign-in result, the session log row, the menu built from a group's page rights and the page
 * shown when access is refused. Tests that need a user first rebuild it with Site.Kullanici, so
 * they do not depend on each other's leftovers.
 */
using System.Net;
using Xunit;

namespace DalneVio.Tests
{
    [Collection("site")]
    public class GirisMenuTests
    {
        /// <summary>
        /// Shared through the collection fixture, so every test class in the "site" collection
        /// talks to the same started site.
        /// </summary>
        readonly Site site;

        public GirisMenuTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void Giris_kullaniciyi_tanir_ve_oturumunu_acar()
        {
            // The empty page and document arrays leave group 9601 with no page rights, so only the
            // sign-in itself is exercised.
            Site.Kullanici("wb_giris", "Sifre.1", 9601, new int[0], new int[0]);
            // Counting before and after keeps the check true however many sessions earlier runs
            // left for this user.
            long once = (long)Site.Deger("select count(*) from oturum_log where userkodu = 'wb_giris'");
            var c = site.Istemci();

            var r = site.GirisYap(c, "wb_giris", "Sifre.1");

            // A successful sign-in answers with a redirect, and the client does not follow it, so
            // the 302 stays visible here.
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            Assert.Equal(once + 1, (long)Site.Deger("select count(*) from oturum_log where userkodu = 'wb_giris'"));
            // The cookie kept by this client carries the session into the next request, whose page
            // shows the user code.
            Assert.Contains("<p>wb_giris</p>", c.GetStringAsync("Home/Index").Result);
        }

        [Fact]
        public void Giris_yanlis_sifreyi_reddeder()
        {
            Site.Kullanici("wb_giris", "Sifre.1", 9601, new int[0], new int[0]);
            var c = site.Istemci();

            var r = site.GirisYap(c, "wb_giris", "yanlis");

            // A refused sign-in renders the form again with 200 and an error text instead of
            // redirecting.
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            Assert.Contains("hatalı", r.Content.ReadAsStringAsync().Result);
            // No session cookie was set, so the home page sends the client to the login page.
            var ana = c.GetAsync("Home/Index").Result;
            Assert.Equal(HttpStatusCode.Found, ana.StatusCode);
            Assert.Contains("Account/Login", ana.Headers.Location.ToString());
        }

        [Fact]
        public void Menu_yalniz_gruplarin_acabildigi_sayfalari_gosterir()
        {
            // 9001 = siparis/Siparis/List, 9004 = dokuman/SozlAracDok/Index (db/web.sql).
            Site.Kullanici("wb_menu", "m", 9602, new[] { 9001, 9004 }, new int[0]);

            // Oturum already asserts the sign-in redirect before handing back the signed-in
            // client.
            string sayfa = site.Oturum("wb_menu", "m").GetStringAsync("Home/Index").Result;

            Assert.Contains("href=\"/siparis/siparis/List\"", sayfa);
            Assert.Contains("href=\"/dokuman/SozlAracDok/Index\"", sayfa);
            // Group 9602 got only pages 9001 and 9004, so no text tteklif may appear in the page.
            Assert.DoesNotContain("tteklif", sayfa);
        }

        [Fact]
        public void Yetkisiz_reddedilene_yetkisi_olmadigini_soyler()
        {
            // Needs no sign-in: the message comes from the query string, with + decoded to a
            // space.
            string sayfa = site.Istemci().GetStringAsync("Home/Yetkisiz?mesaj=Belge+kapali").Result;

            Assert.Contains("yetkiniz yok", sayfa);
            Assert.Contains("Belge kapali", sayfa);
        }
    }
}
