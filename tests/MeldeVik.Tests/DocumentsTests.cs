/*
 * Checks that a picture saved for a document type lands in that type's folder, with a half-size
 * thumbnail only when the type asks for one, and that rows in dokuman_listesi are then listed and
 * looked up by id or by file name. The test builds a temporary root with one folder per type,
 * points types 17 and 19 at them in dokuman_tipleri, and resets Dokumanlar.DokumanTanimlari so
 * those folders are the ones used. Its finally block removes its rows and the whole folder tree
 * even when an assert fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MeldeVik.utils;
using Npgsql;
using prj1;
using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>Documents stored in their type's folder (a local folder for the share), listed and read back.</summary>
    public class DocumentsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test's thread carries tr-TR before
        /// it runs.
        /// </summary>
        public DocumentsTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
        }

        [Fact]
        public void Dokuman_klasore_kucuk_resmiyle_saklanir_ve_okunur()
        {
            // A fresh folder under the temp path on every run (the Guid in "N" form has no
            // dashes), so files left by an earlier run can't collide.
            string kok = Path.Combine(Path.GetTempPath(), "ytdok-" + Guid.NewGuid().ToString("N"));
            string arac = Path.Combine(kok, "arac"), sirket = Path.Combine(kok, "sirket");
            // Only the arac folder gets a thumbs subfolder, because type 17 is stored with
            // kucukresim 1 and type 19 with 0; the test later checks that no thumbs folder appears
            // under sirket.
            Directory.CreateDirectory(Path.Combine(arac, "thumbs"));
            Directory.CreateDirectory(sirket);
            string kaynak = Path.Combine(kok, "a.jpg");
            // The source is 600×400, so the expected 300×200 thumbnail is half of each side.
            using (Bitmap b = new Bitmap(600, 400))
                b.Save(kaynak, ImageFormat.Jpeg);
            try
            {
                // The upsert on dokumantipid lets reruns overwrite the folder and thumbnail flag
                // instead of failing on the key, and EscapeText turns each folder into a quoted
                // SQL literal. Rows of master 8123 left by an earlier run are deleted so the
                // listing below sees only this run's rows.
                Db.Calistir(string.Format(@"insert into dokuman_tipleri (dokumantipid, adi, aciklama, dizin, kucukresim, yetkituru)
                        values (17, 'Araç Şok Kontrol', '', {0}, 1, 0), (19, 'Şirket Süreli Belge', '', {1}, 0, 0)
                    on conflict (dokumantipid) do update set dizin = excluded.dizin, kucukresim = excluded.kucukresim;
                    insert into parametreler values ({2}, 'DOMAIN_USER', 'DOMAIN') on conflict do nothing;
                    delete from dokuman_listesi where masterid = 8123;",
                    arac.EscapeText(), sirket.EscapeText(), SifreUtils.sifrele("belge").EscapeText()));
                Dokumanlar.DokumanTanimlari = null;

                // With the name "123" the stored file takes that name plus the source's extension,
                // and the returned path joins folder and name with a backslash.
                string yol = Dokumanlar.ResimSakla(Dokumanlar.dokumanTipleri.aracsokkontrol, kaynak, "123", 1);
                Assert.Equal(arac + "\\123.jpg", yol);
                Assert.True(File.Exists(Path.Combine(arac, "123.jpg")));
                using (Image k = Image.FromFile(Path.Combine(arac, "thumbs", "123.jpg")))
                    Assert.Equal(new Size(300, 200), k.Size);

                // With a null name the source's own file name, a.jpg, is kept.
                Assert.Equal(sirket + "\\a.jpg", Dokumanlar.ResimSakla(Dokumanlar.dokumanTipleri.sirketSureliBelge, kaynak, null, 1));
                Assert.True(File.Exists(Path.Combine(sirket, "a.jpg")));
                Assert.False(Directory.Exists(Path.Combine(sirket, "thumbs")));
                // A source file that doesn't exist gives null.
                Assert.Null(Dokumanlar.ResimSakla(Dokumanlar.dokumanTipleri.aracsokkontrol, Path.Combine(kok, "yok.jpg"), "124", 1));

                // Four rows for master 8123; the last has detail id 5, so the listing asked for
                // detail 0 leaves it out.
                Db.Calistir(@"insert into dokuman_listesi (dokumantipid, masterid, dokumanadi, dosyaadi, dosyauzantisi, dokumantipleridetayid, acuserkodu, aczaman)
                    values (17, 8123, 'Ön görünüş', '123.jpg', 'jpg', 0, 'yt_ali', now()), (17, 8123, 'Rapor', 'ytrapor.pdf', 'pdf', 0, 'yt_ali', now()),
                           (17, 8123, 'Arka', 'ytyok.png', 'png', 0, 'yt_ali', now()), (17, 8123, 'Başka detay', 'ytb.jpg', 'jpg', 5, 'yt_ali', now())");
                using (NpgsqlConnection c = Db.Baglan())
                {
                    List<Dokumanlar.Dokuman> l = Dokumanlar.DokumanListAl(8123, 0, c);
                    // Expected order is Arka, Rapor, Ön görünüş, and "Başka detay" is absent.
                    Assert.Equal(new[] { "Arka", "Rapor", "Ön görünüş" }, l.Select(d => d.dokumanAdi).ToArray());
                    // The jpg row whose file and thumbnail were written above.
                    Dokumanlar.Dokuman on = l[2];
                    Assert.Equal(Dokumanlar.dokumanTipleri.aracsokkontrol, on.dokTipi);
                    Assert.Equal(arac, on.dizin);
                    Assert.Equal(1, on.kucukResim);
                    Assert.Equal("Rapor", Dokumanlar.DokumanBilgiAlByName("ytrapor.pdf", c).dokumanAdi);
                    Assert.Equal("123.jpg", Dokumanlar.DokumanBilgiAl(on.dokumanListeId, c).dosyaAdi);
                    Assert.Null(Dokumanlar.DokumanBilgiAl(-8123, c));
                    Assert.Null(Dokumanlar.DokumanBilgiAlByName("ythic.pdf", c));

                    // Passing false gives no thumbnail even though one exists; passing true loads
                    // the 300-pixel-wide one.
                    Assert.Null(on.GetThumb(false));
                    Assert.Equal(300, on.GetThumb(true).Width);
                    // The pdf row has no thumbnail, so null.
                    Assert.Null(l[1].GetThumb(true));
                    // A missing thumbnail shows the "no document" picture once.
                    Assert.Same(Dokumanlar.DokNullImg, l[0].GetThumb(true));
                    Assert.Null(l[0].GetThumb(true));
                }
            }
            finally
            {
                // Runs whether or not the asserts passed, so the next run starts with no rows for
                // master 8123.
                Db.Calistir("delete from dokuman_listesi where masterid = 8123");
                Directory.Delete(kok, true);
            }
        }
    }
}
