/*
 * Runs one full pass of BildirimUtils.EPostaGonder against a local SMTP server. The test seeds
 * mail parameters and three queued notifications with their details, files and recipients, then
 * calls the sender once. It then checks the status columns, the log and the mails that reached the
 * maildir. Gelen is the lookup every mail check uses; it needs ERP_MAILDIR set, while the port
 * falls back to 2525.
 */
using System;
using System.IO;
using System.Linq;
using MeldeVik.utils;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>
    /// Queued e-mail notifications sent through the SMTP server that .ci/run starts on 127.0.0.1
    /// (port ERP_SMTP_PORT); it keeps what it receives in the maildir ERP_MAILDIR.
    /// </summary>
    public class BildirimTests
    {
        static readonly string Port = Environment.GetEnvironmentVariable("ERP_SMTP_PORT") ?? "2525";
        static readonly string MailDir = Environment.GetEnvironmentVariable("ERP_MAILDIR");

        /// <summary>
        /// Returns the text of the first file under the maildir's new folder that holds both the
        /// recipient header and the exact subject line, or null if none does. The newline after the
        /// subject keeps "Test 911101" from matching the feedback copy, whose subject line goes on
        /// with " (Geri Bildirim)".
        /// </summary>
        static string Gelen(string alici, string konu)
        {
            foreach (string f in Directory.GetFiles(Path.Combine(MailDir, "new")))
            {
                string m = File.ReadAllText(f);
                if (m.Contains("X-RcptTo: " + alici) && m.Contains("Subject: " + konu + "\n")) return m;
            }
            return null;
        }

        [Fact]
        public void EPostaGonder_kuyruktaki_bildirimleri_alicilarina_ve_geri_bildirime_gonderir()
        {
            // A real file on disk backs the attachment row; its content is checked later,
            // base64-encoded, in the received mails.
            string ek = Path.Combine(Path.GetTempPath(), "bildirim911.pdf");
            File.WriteAllText(ek, "ek dosya");
            // The backslash makes the underscore literal in LIKE, so only names beginning BL_ are
            // cleared. Notification 911103 gets a recipient but no detail row, 'bozuk adres' is
            // not an address, and file row 911402 points at a file that does not exist while the
            // HTML body refers to it by cid.
            Db.Calistir(@"delete from parametreler where parametre like 'BL\_%';
                insert into parametreler (parametre, deger, tip) values ('BL_SMTP_SERVER', '127.0.0.1', 'BİLGİ'),
                  ('BL_PORT', '" + Port + @"', 'BİLGİ'), ('BL_SENDER', 'erp@ornek.com', 'BİLGİ'),
                  ('BL_USER', 'erp', 'BİLGİ'), ('BL_SIFRE', 'gizli', 'BİLGİ'), ('BL_EPOSTA', 'erp@ornek.com', 'BİLGİ');
                insert into bl_tanimlari (bltanimid, bltanimadi) values (911001, 'TEST');
                insert into bl_bildirimler (blbildirimid, bltanimid, bltipid, durum, denemesay) values
                  (911101, 911001, 1, 20, 0), (911102, 911001, 1, 20, 0), (911103, 911001, 1, 20, 0);
                insert into bl_bildirim_detay (blbildirimdetayid, blbildirimid, iceriktipi, konu, icerik, alttext) values
                  (911301, 911101, 1, 'Test 911101', 'Merhaba', null),
                  (911302, 911102, 2, 'Rapor 911102', '<p>Rapor</p><img src=""cid:c_911402""/>', 'Rapor');
                insert into bl_bildirim_detay_dosya (blbildirimdetaydosyaid, blbildirimdetayid, dosya, embedded) values
                  (911401, 911302, '" + ek + @"', 0), (911402, 911302, '/yok/resim911.jpg', 1);
                insert into bl_bildirim_alicilar (blbildirimaliciid, blbildirimid, eposta, durum, geribildirim) values
                  (911201, 911101, 'a911@ornek.com', 10, 0), (911202, 911101, 'b911@ornek.com', 10, 1),
                  (911203, 911101, 'bozuk adres', 10, 0), (911204, 911102, 'c911@ornek.com', 10, 0),
                  (911205, 911102, 'd911@ornek.com', 10, 0), (911206, 911102, 'e911@ornek.com', 10, 1),
                  (911207, 911103, 'f911@ornek.com', 10, 0);
                insert into parametreler (parametre, deger, tip) values ('DOMAIN_USER', '" + SifreUtils.sifrele("erp") + @"', 'DOMAIN')
                  on conflict do nothing");

            // The send pass returns 0 here even though one address and one file fail.
            Assert.Equal(0, BildirimUtils.EPostaGonder(Db.Genel));

            using (var c = Db.Baglan())
            {
                var b = prj1.MyDBUtils.GetAsTable("select blbildirimid, durum, denemesay from bl_bildirimler where blbildirimid in (911101, 911102, 911103) order by 1", c);
                // A notification without detail stops at 5 and mails nobody.
                Assert.Equal(new[] { 50, 50, 5 }, b.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r["durum"])));
                // The attempt counter of the first notification goes from 0 to 1 after this single
                // pass.
                Assert.Equal(1, Convert.ToInt32(b.Rows[0]["denemesay"]));
                var a = prj1.MyDBUtils.GetAsTable("select durum from bl_bildirim_alicilar where blbildirimaliciid between 911201 and 911207 order by blbildirimaliciid", c);
                // Rows are in blbildirimaliciid order. Only the malformed address drops to 5. The
                // recipient of 911103 keeps its seeded 10 because its notification had no detail.
                Assert.Equal(new[] { 30, 30, 5, 30, 30, 30, 10 }, a.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r["durum"])));
                // The missing inline picture is only logged.
                Assert.NotEmpty(prj1.MyDBUtils.GetAsTable("select 1 from log where mesaj like 'DOSYA BULUNAMADI!%resim911.jpg'", c).Rows);
            }

            string m = Gelen("a911@ornek.com", "Test 911101");
            Assert.NotNull(m);
            // The envelope sender comes from BL_SENDER.
            Assert.Contains("X-MailFrom: erp@ornek.com", m);
            Assert.Contains("Merhaba", m);
            // Recipients flagged geribildirim = 1 receive the subject with " (Geri Bildirim)"
            // appended.
            Assert.NotNull(Gelen("b911@ornek.com", "Test 911101 (Geri Bildirim)"));
            // Every recipient of the HTML mail, the feedback copy too, gets its body and its file.
            foreach (var (alici, konu) in new[] { ("c911@ornek.com", "Rapor 911102"), ("d911@ornek.com", "Rapor 911102"), ("e911@ornek.com", "Rapor 911102 (Geri Bildirim)") })
            {
                string html = Gelen(alici, konu);
                Assert.NotNull(html);
                Assert.Contains("bildirim911.pdf", html);
                Assert.Contains("<p>Rapor</p>", html);
                // The attachment is carried as base64 of its UTF-8 bytes, so the encoded form of
                // "ek dosya" shows the file content itself was sent.
                Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("ek dosya")), html);
            }
        }
    }
}
