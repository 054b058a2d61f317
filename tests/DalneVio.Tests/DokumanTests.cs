/*
 * Runs the Dokuman pages against the shared site fixture. The constructor puts a small JPEG and a
 * minimal PDF into the fixture's document folder and registers them as rows of a test document
 * type. Each test then makes a user with the given page and document rights, logs in, and checks
 * what Goster and ResSrc return. An image is shown on a page whose img points at ResSrc, and a PDF
 * is sent as the file itself. A user lacking either right, or a client with no session, is
 * redirected to Yetkisiz.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Http;
using Xunit;

namespace DalneVio.Tests
{
    /// <summary>
    /// Order and vehicle documents (Dokuman area): files in the folder that dokuman_tipleri.dizin
    /// names, read by users whose group has the page right and the document type detail's right.
    /// </summary>
    [Collection("site")]
    public class DokumanTests
    {
        readonly Site site;
        readonly byte[] resim, pdf;

        public DokumanTests(Site site)
        {
            // xUnit builds a new instance for each test, so these files and rows are written again
            // before every test.
            this.site = site;
            // An 8 by 4 bitmap saved as JPEG gives real image bytes, which are compared byte for
            // byte with what ResSrc returns.
            using (Bitmap b = new Bitmap(8, 4))
            using (MemoryStream m = new MemoryStream())
            {
                b.Save(m, ImageFormat.Jpeg);
                resim = m.ToArray();
            }
            // Only a PDF header and end marker, which is enough for the content type and the byte
            // comparison.
            pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");
            File.WriteAllBytes(Path.Combine(site.DokDizin, "wb_resim.jpg"), resim);
            // In the SQL that follows, each document detail has one image row and one PDF row
            // pointing at these two files. Its test ids are deleted before they are inserted, so
            // reruns don't collide. The three DOMAIN parameters are added with empty values only
            // where they are missing.
            File.WriteAllBytes(Path.Combine(site.DokDizin, "wb_belge.pdf"), pdf);
            // A document type of the tests' own; 9611 = an order document, 9612 = a vehicle document.
            Site.Sql("delete from dokuman_tipleri where dokumantipid = 96;" +
                "insert into dokuman_tipleri (dokumantipid, adi, dizin, kucukresim, yetkituru) values (96, 'wb', @p0, '0', '0');" +
                "delete from dokuman_listesi where dokumanlisteid between 96001 and 96004;" +
                "insert into dokuman_listesi (dokumanlisteid, dokumantipid, masterid, dokumantipleridetayid, dokumanadi, dosyaadi, dosyauzantisi, onsecili) values" +
                " (96001, 96, 96101, 9611, 'İrsaliye', 'wb_resim.jpg', 'jpg', '0'), (96002, 96, 96102, 9611, 'İrsaliye', 'wb_belge.pdf', 'pdf', '0')," +
                " (96003, 96, 96201, 9612, 'Ruhsat', 'wb_resim.jpg', 'jpg', '0'), (96004, 96, 96202, 9612, 'Ruhsat', 'wb_belge.pdf', 'pdf', '0');" +
                "insert into parametreler (parametre, deger, tip) select p, '', 'DOMAIN' from unnest(array['DOMAIN_NAME', 'DOMAIN_USER', 'DOMAIN_SIFRE']) p" +
                " on conflict (parametre) do nothing", site.DokDizin);
        }

        static void Yetkisize(HttpResponseMessage r)
        {
            // A refusal is a 302 redirect, not a 403; only the start of the location is checked,
            // so anything after it doesn't matter.
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            Assert.StartsWith("/Home/Yetkisiz", r.Headers.Location.OriginalString);
        }

        [Fact]
        public void SiparisDok_resmi_sayfada_pdfi_dosya_olarak_gosterir()
        {
            // After the name, password and group come the page ids and the document detail ids
            // that the user is granted; this user has both for orders.
            Site.Kullanici("wb_sip", "s", 9603, new[] { 9001 }, new[] { 9611 });
            var c = site.Oturum("wb_sip", "s");

            Assert.Contains("<img src=\"/Dokuman/SiparisDok/ResSrc/96101?d=9611\"", c.GetStringAsync("Dokuman/SiparisDok/Goster/96101?d=9611").Result);
            var r = c.GetAsync("Dokuman/SiparisDok/ResSrc/96101?d=9611").Result;
            // The test expects image/jpg exactly, not image/jpeg.
            Assert.Equal("image/jpg", r.Content.Headers.ContentType.MediaType);
            Assert.Equal(resim, r.Content.ReadAsByteArrayAsync().Result);
            r = c.GetAsync("Dokuman/SiparisDok/Goster/96102?d=9611").Result;
            // For a PDF, Goster answers with the file itself and no page; the media type is
            // lower-cased before comparing.
            Assert.Equal("application/pdf", r.Content.Headers.ContentType.MediaType.ToLowerInvariant());
            Assert.Equal(pdf, r.Content.ReadAsByteArrayAsync().Result);
        }

        [Fact]
        public void SiparisDok_sayfa_ya_da_dokuman_yetkisi_olmayani_Yetkisize_gonderir()
        {
            Site.Kullanici("wb_sip2", "s", 9604, new[] { 9001 }, new int[0]);
            Site.Kullanici("wb_sip3", "s", 9605, new int[0], new[] { 9611 });
            var dokumansiz = site.Oturum("wb_sip2", "s");
            var sayfasiz = site.Oturum("wb_sip3", "s");

            // Lacking the document right blocks both the page and the raw image, lacking the page
            // right blocks the image, and a client that never logged in is sent to Yetkisiz as
            // well.
            Yetkisize(dokumansiz.GetAsync("Dokuman/SiparisDok/Goster/96101?d=9611").Result);
            Yetkisize(dokumansiz.GetAsync("Dokuman/SiparisDok/ResSrc/96101?d=9611").Result);
            Yetkisize(sayfasiz.GetAsync("Dokuman/SiparisDok/ResSrc/96101?d=9611").Result);
            Yetkisize(site.Istemci().GetAsync("Dokuman/SiparisDok/Goster/96102?d=9611").Result);
        }

        [Fact]
        public void SozlAracDok_resmi_pdfi_ve_bulunamayani_gosterir()
        {
            Site.Kullanici("wb_arac", "a", 9606, new[] { 9004 }, new[] { 9612 });
            var c = site.Oturum("wb_arac", "a");

            Assert.Contains("<img src=\"/Dokuman/SozlAracDok/ResSrc/96201?d=9612\"", c.GetStringAsync("Dokuman/SozlAracDok/Goster/96201?d=9612").Result);
            Assert.Equal(resim, c.GetByteArrayAsync("Dokuman/SozlAracDok/ResSrc/96201?d=9612").Result);
            var r = c.GetAsync("Dokuman/SozlAracDok/Goster/96202?d=9612").Result;
            Assert.Equal("application/pdf", r.Content.Headers.ContentType.MediaType.ToLowerInvariant());
            Assert.Equal(pdf, r.Content.ReadAsByteArrayAsync().Result);
            // An id with no document row still gets a successful page saying it wasn't found,
            // since GetStringAsync would throw on an error status.
            Assert.Contains("Bulunamadı", c.GetStringAsync("Dokuman/SozlAracDok/ResSrc/96299?d=9612").Result);
        }

        [Fact]
        public void SozlAracDok_dokuman_yetkisi_olmayani_Yetkisize_gonderir()
        {
            Site.Kullanici("wb_arac2", "a", 9607, new[] { 9004 }, new int[0]);
            var c = site.Oturum("wb_arac2", "a");

            // The page right alone is not enough for either action.
            Yetkisize(c.GetAsync("Dokuman/SozlAracDok/Goster/96201?d=9612").Result);
            Yetkisize(c.GetAsync("Dokuman/SozlAracDok/ResSrc/96201?d=9612").Result);
        }
    }
}
