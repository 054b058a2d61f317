/*
 * Tests order and purchasing utilities against seeded rows. Hazirla's script clears and reinserts
 * account cards, a company, two vehicles and several orders. One order has every field filled for
 * contract printing, and the others are set apart by state, account and how long ago their job
 * ended, for the invoicing test. Insurance premiums are checked as pure calculations. The print
 * test answers the print dialog through DialogYaniti and reads the raw text the default CUPS queue
 * writes to a file. The quote and purchase-order delete tests seed their own rows and count what
 * survives.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MeldeVik.operasyon;
using MeldeVik.utils;
using Npgsql;
using prj1;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>Orders (orders 92051-92054) and purchasing deletes (quotes 9210x, orders 9220x).</summary>
    public class SiparisTests
    {
        static void Hazirla()
        {
            Db.Genel.ToString();
            Db.Calistir(@"
                delete from siparis where siparisid between 92051 and 92059;
                delete from araclar where aracid in (92031, 92032);
                delete from hesap_kartlari where hesapkartkodu between 92001 and 92003;
                delete from sirketler where sirket = 92011;
                delete from arac_cinsleri where araccinsid = 92021;
                delete from siparis_kont_mal_cinsleri where kontmalcinsid = 92041;
                insert into hesap_kartlari (hesapkartkodu, hesapkartadi) values
                    (92001, 'Deneme Mermer A.Ş.'), (92002, 'Deneme Nakliyat'), (92003, 'İşletme');
                insert into sirketler (sirket, sirketadi) values (92011, 'Deneme Lojistik A.Ş.');
                insert into arac_cinsleri (araccinsid, araccinsadi) values (92021, 'Çekici');
                insert into araclar (aracid, plaka, araccinsid) values (92031, 'T10 SP 01', 92021), (92032, 'T10 SP 02', null);
                insert into siparis_kont_mal_cinsleri (kontmalcinsid, adi) values (92041, 'Mermer');
                insert into siparis (siparisid, durumid, musterikartkodu, faturasirket, tasiyicisirketid, aracid, romorkaracid,
                    yuklemeyeriiladi, yuklemeyeriilceadi, yuklemeyerisipariskonumadi, varisyeriiladi, varisyeriilceadi,
                    varisyerisipariskonumadi, yukagirligi, musteriirsaliyeno, sg_yukbedeli, odenecektutartl, kon_kontmalcinsid) values
                    (92051, 150, 92001, 92011, 92002, 92031, 92032, 'İzmir', 'Kemalpaşa', 'Fabrika', 'İstanbul', 'Tuzla', 'Liman',
                     24000, 'IRS-7', 300000, 9875.60, 92041);
                insert into siparis (siparisid, durumid, musterikartkodu, issonlanmazamani) values
                    (92052, 200, 92003, now() - interval '3 days'), (92053, 200, 92003, now() - interval '1 day'),
                    (92054, 200, 92001, now() - interval '5 days'), (92055, 150, 92003, now() - interval '5 days');");
        }

        [Fact]
        public void SigortaPrimiHes_yuk_bedelinin_dilimine_gore_hesaplar()
        {
            // The brackets show only through these pairs: 100000 gives 70, 300000 gives 60 and
            // 200000 gives 40, so the premium does not rise steadily with the load value. The
            // customer premium for 100000 is a separate figure, 30.
            Assert.Equal(70m, SiparisUtils.SigortaPrimiHes(100000));
            Assert.Equal(60m, SiparisUtils.SigortaPrimiHes(300000));
            Assert.Equal(40m, SiparisUtils.SigortaPrimiHes(200000));
            Assert.Equal(30m, SiparisUtils.MusteriSigortaHes(100000));
        }

        /// <summary>
        /// Starts the program without the shell and captures its standard output. The whole output
        /// is read before WaitForExit, so the child cannot block on a full pipe, and the text is
        /// trimmed.
        /// </summary>
        static string Komut(string dosya, string arg)
        {
            ProcessStartInfo psi = new ProcessStartInfo(dosya, arg) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                string s = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return s.Trim();
            }
        }

        /// <summary>The file behind the default CUPS queue (device file:...).</summary>
        static string YaziciDosyasi()
        {
            // lpstat -d prints the default destination after a colon, so the text after the first
            // colon is the queue name.
            string d = Komut("lpstat", "-d");
            string ad = d.Substring(d.IndexOf(':') + 1).Trim();
            // lpstat -v with a queue name prints a device line whose URI follows the first ": ".
            string v = Komut("lpstat", "-v " + ad);
            string uri = v.Substring(v.IndexOf(": ") + 2).Trim();
            if (uri.StartsWith("file:")) uri = uri.Substring(5);
            return "/" + uri.TrimStart('/');
        }

        [Fact]
        public void SpotSozlesmeYazdir_sozlesmeyi_secilen_yaziciya_ham_metin_gonderir()
        {
            Hazirla();
            string dosya = YaziciDosyasi();
            // The old output file is removed first so the polling below sees only text from this
            // print.
            if (File.Exists(dosya)) File.Delete(dosya);

            // Cancel is expected to make SpotSozlesmeYazdir return -1 without printing. OK returns
            // 0, and Basliklar is expected to hold just the one dialog title, Print.
            using (new DialogYaniti(DialogResult.Cancel, "Cancel"))
                Assert.Equal(-1, SiparisUtils.SpotSozlesmeYazdir(92051));
            using (DialogYaniti d = new DialogYaniti(DialogResult.OK, "OK"))
            {
                Assert.Equal(0, SiparisUtils.SpotSozlesmeYazdir(92051));
                Assert.Equal(new[] { "Print" }, d.Basliklar.ToArray());
            }

            string metin = null;
            // Polls up to 100 times at 200 ms, about 20 seconds, until the file ends with a form
            // feed. The queue can write the file after the call has returned, so the test waits
            // for the complete text.
            for (int i = 0; i < 100 && (metin == null || !metin.EndsWith("\f")); i++)
            {
                Thread.Sleep(200);
                if (File.Exists(dosya)) metin = File.ReadAllText(dosya, Encoding.UTF8);
            }
            Assert.NotNull(metin);
            // Every line ends in a newline followed by a carriage return, in that order, and the
            // job ends with a form feed. Splitting on that pair gives the contract lines.
            Assert.EndsWith("\n\r\f", metin);
            string[] satirlar = metin.Split(new[] { "\n\r" }, StringSplitOptions.None);
            Assert.Equal("                       SPOT TAŞIMA SÖZLEŞMESİ", satirlar[0]);
            // The date is today's, in the current culture's short date format.
            Assert.Equal("Sipariş No : 92051                            Tarih : " + DateTime.Now.ToString("d"), satirlar[2]);
            Assert.Contains("Fatura Eden  : Deneme Lojistik A.Ş.", satirlar);
            Assert.Contains("Taşıyıcı     : Deneme Nakliyat", satirlar);
            Assert.Contains("Müşteri      : Deneme Mermer A.Ş.", satirlar);
            // Labels are padded so the colons line up. Each expected value comes from the seeded
            // order's linked rows: the billing company, carrier and customer cards, both plates,
            // and the vehicle and goods kinds.
            Assert.Contains("Araç Plakası : T10 SP 01          Römork Plakası : T10 SP 02", satirlar);
            Assert.Contains("Araç Cinsi   : Çekici", satirlar);
            // Place lines join province, district and location name with single spaces.
            Assert.Contains("Yükleme Yeri : İzmir Kemalpaşa Fabrika", satirlar);
            Assert.Contains("Varış Yeri   : İstanbul Tuzla Liman", satirlar);
            Assert.Contains("Malın Cinsi  : Mermer", satirlar);
            // The payable amount 9875.60 appears with a comma as the decimal separator. The next
            // line writes it out in words, with lira and kuruş run together without spaces.
            Assert.Contains("Taşıma Ücreti: 9875,60 TL", satirlar);
            Assert.Contains("Yalnız       : DokuzBinSekizYüzYetmişBeşTLAltmışKrş", satirlar);
        }

        [Fact]
        public void IslatmeleriFaturalandir_iki_gunu_gecen_isletme_siparislerini_faturalar()
        {
            Hazirla();
            // The parameters name account 92003 and the invoice number to stamp. The finally block
            // deletes them again so no other test sees them.
            Db.Calistir(@"delete from parametreler where parametre in ('OP_DEF_ISLETME_HESAP_KART_KODU', 'OP_DEF_ISLETME_FATURA_NO');
                insert into parametreler (parametre, deger) values ('OP_DEF_ISLETME_HESAP_KART_KODU', '92003'), ('OP_DEF_ISLETME_FATURA_NO', 'ISL-1');");
            try
            {
                // Answering No is expected to return -1 and change nothing. Answering Yes returns
                // 1, matching the single order changed below, after two dialogs: the confirmation
                // and one with an empty title.
                using (new DialogYaniti(DialogResult.No))
                    Assert.Equal(-1, OperasyonUtils.IslatmeleriFaturalandir());
                using (DialogYaniti d = new DialogYaniti(DialogResult.Yes))
                {
                    Assert.Equal(1, OperasyonUtils.IslatmeleriFaturalandir());
                    Assert.Equal(new[] { "İşletme Faturalamayı Onaylayınız", "" }, d.Basliklar.ToArray());
                }
                using (NpgsqlConnection c = Db.Baglan())
                {
                    // Only 92052 qualifies: it is in state 200, on the configured account, and
                    // ended three days ago. It moves to state 250 with invoice ISL-1. 92053 ended
                    // only one day ago, 92054 is on another account and 92055 is in state 150, so
                    // all three keep their states.
                    DataTable t = MyDBUtils.GetAsTable("select siparisid, durumid, faturano from siparis where siparisid between 92052 and 92055 order by 1", c);
                    Assert.Equal(new object[] { 250, "ISL-1" }, new[] { t.Rows[0]["durumid"], t.Rows[0]["faturano"] });
                    Assert.Equal(200, t.Rows[1]["durumid"]);
                    Assert.Equal(200, t.Rows[2]["durumid"]);
                    Assert.Equal(150, t.Rows[3]["durumid"]);
                }
            }
            finally
            {
                Db.Calistir("delete from parametreler where parametre in ('OP_DEF_ISLETME_HESAP_KART_KODU', 'OP_DEF_ISLETME_FATURA_NO')");
            }
        }

        [Fact]
        public void TeklifSil_teklifi_satirlari_ve_stok_ozellikleriyle_siler()
        {
            // Quote 92101 has two detail lines, one of them with a stock property. Quote 92102 has
            // one line with one property. After deleting 92101, exactly one row should remain in
            // each table.
            Db.Calistir(@"
                delete from st_teklif_stok_ozellikleri where stteklifstokozellikid between 92121 and 92122;
                delete from st_teklif_detay where stteklifid in (92101, 92102);
                delete from st_teklifler where stteklifid in (92101, 92102);
                insert into st_teklifler (stteklifid, durumid) values (92101, 10), (92102, 10);
                insert into st_teklif_detay (stteklifdetayid, stteklifid, miktar) values (92111, 92101, 1), (92112, 92101, 2), (92113, 92102, 3);
                insert into st_teklif_stok_ozellikleri (stteklifstokozellikid, stteklifdetayid, tanim) values (92121, 92111, 'Renk'), (92122, 92113, 'Boy');");
            using (NpgsqlConnection c = Db.Baglan())
            {
                Assert.Equal(1, SatinAlma.TeklifSil(92101, c));
                DataRow r = MyDBUtils.GetAsTable(@"select
                    (select count(*) from st_teklifler where stteklifid in (92101, 92102)),
                    (select count(*) from st_teklif_detay where stteklifid in (92101, 92102)),
                    (select count(*) from st_teklif_stok_ozellikleri where stteklifstokozellikid in (92121, 92122))", c).Rows[0];
                // count(*) comes back as a long, hence 1L for each of the three counts.
                Assert.Equal(new object[] { 1L, 1L, 1L }, r.ItemArray);
            }
        }

        [Fact]
        public void SiparisSil_iptal_olmayan_siparisi_siler_taleplerini_iptal_eder()
        {
            // Header 92201 is in state 10 with requests 92211 and 92212. Header 92202 is in state
            // 30 with request 92213, and every request starts in state 20.
            Db.Calistir(@"
                delete from sta_siparis where stasiparisbaslikid in (92201, 92202);
                delete from sta_siparis_baslik where stasiparisbaslikid in (92201, 92202);
                delete from sta_talep where statalepid in (92211, 92212, 92213);
                insert into sta_siparis_baslik (stasiparisbaslikid, durumid) values (92201, 10), (92202, 30);
                insert into sta_siparis (stasiparisbaslikid, statalepid) values (92201, 92211), (92201, 92212), (92202, 92213);
                insert into sta_talep (statalepid, durumid) values (92211, 20), (92212, 20), (92213, 20);");
            // An unknown header gives -1 and header 92202 gives -2. Its request 92213 is still in
            // state 20 below, so that call changed nothing.
            Assert.Equal(-1, SatinAlma.SiparisSil(92299, Db.Genel));
            Assert.Equal(-2, SatinAlma.SiparisSil(92202, Db.Genel));
            // Deleting 92201 returns 3. Both of its requests move from state 20 to 30, and the
            // header row is gone.
            Assert.Equal(3, SatinAlma.SiparisSil(92201, Db.Genel));
            using (NpgsqlConnection c = Db.Baglan())
            {
                DataTable t = MyDBUtils.GetAsTable("select durumid from sta_talep where statalepid in (92211, 92212, 92213) order by statalepid", c);
                Assert.Equal(new object[] { 30, 30, 20 }, new[] { t.Rows[0][0], t.Rows[1][0], t.Rows[2][0] });
                Assert.Equal(0L, MyDBUtils.GetAsTable("select count(*) from sta_siparis_baslik where stasiparisbaslikid = 92201", c).Rows[0][0]);
            }
        }
    }
}
