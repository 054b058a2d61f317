using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using MeldeVik.Tests;
using MeldeVik.utils;
using MelneZa.melneZaUtils;
using prj1;
using Xunit;

namespace MelneZa.Tests
{
    /// <summary>
    /// The export itself (TelteRiaIslem, which the web API runs): it loads the command and the
    /// invoice, and stops at the accounting package's SQL Server, which can't run here.
    /// </summary>
    public class TelteRiaIslemTests
    {
        [Fact]
        public void TelteRiaIslem_belgeyi_yukler_SQL_Servera_baglanamayinca_eksi_158()
        {
            Veri.Hazirla();
            Veri.Giris("M5_GONDER");
            // The company's SQL Server connection: nothing listens on this port.
            Db.Calistir($@"insert into dorlaria.dorlaria_params (sirket, parametre, deger) values (5501, 'DORLARIA14_BAGLANTI',
                    '{SifreUtils.sifrele("Data Source=127.0.0.1,1;Initial Catalog=MIKRO_M5;User ID=m5;Password=m5;Connect Timeout=3")}');
                insert into dorlaria.dorlaria_komutlari (mikrokomutid, komutuuid, komuttipid, ststokharbaslikid, acuserkodu, durumkodid)
                values (nextval('dorlaria.dorlaria_komutlari_seq'), 'islem-550001', 1, 550001, 'M5_GONDER', 10)");
            using (var c = Db.Baglan())
            {
                var args = new DorlariaKomutUtils().TelteRiaIslem("islem-550001", c);

                Assert.Equal(-158, args.Sonuc);
                Assert.False(string.IsNullOrEmpty(args.Mesaj));
                Assert.Equal("M5_GONDER", args.Userkodu);
                Assert.Equal(10, Convert.ToInt32(MyDBUtils.GetAsTable("select durumkodid from dorlaria.dorlaria_komutlari where komutuuid = 'islem-550001'", c).Rows[0][0]));
                Assert.Equal(10, Convert.ToInt32(MyDBUtils.GetAsTable("select extdurumid from st_stok_har_baslik where ststokharbaslikid = 550001", c).Rows[0][0]));

                args = new DorlariaKomutUtils().TelteRiaIslem("yok-550001", c);
                Assert.Equal(-1, args.Sonuc);
                Assert.Equal("Komut Bulunamadı !", args.Mesaj);
            }
        }

        /// <summary>
        /// The import step that follows the SQL Server checks (DorlariaKomutUtils.cs:1744-1768):
        /// the invoice document is imported in the package's session and its result file in
        /// c:\Zalrilio2Data\ is read back by HataIslem and HataMesaj.
        /// </summary>
        [Fact]
        public void Aktarim_sonuc_dosyasi_HataIslem_ve_HataMesaj_ile_okunur()
        {
            Veri.Hazirla();
            Directory.CreateDirectory("c:/Zalrilio2Data");
            var row = new telteria.DorlariaRow { cha_satir_no = 0, cha_evrak_tip = "63", cha_evrakno_seri = "M5A", cha_evrakno_sira = "1234",
                cha_tarihi = "1.03.2024", cha_kod = "120.01.5501", cha_tip = "0", cha_meblag = 118m, cha_aratoplam = 100m, cha_d_kur = 1 };
            var fatura = new telteria.DorlariaFaturaHizmet { Evrak = 11, EvrakDesc = "Hizmet Satış Faturası Evrağı", row = new[] { row } };
            var u = new DorlariaKomutUtils();
            using (var c = Db.Baglan())
            {
                string log = @"c:\Zalrilio2Data\mikrolog_550001.xml";
                DorlariaServer.Server = null;
                Assert.Equal(1, DorlariaServer.Server.LogIn("M5_GONDER", Veri.Sirket, 2024, c));
                Assert.Equal(0, DorlariaServer.Server.MyeMain.EvrakImportXMLStr2(Xml(fatura), null, log));
                Assert.Equal("", u.HataIslem("islem-550001", log));

                // Each send writes a result file of its own (the code puts a time stamp in the name).
                row.cha_kod = null;
                log = @"c:\Zalrilio2Data\mikrolog_550001 2.xml";
                int sonuc = DorlariaServer.Server.MyeMain.EvrakImportXMLStr2(Xml(fatura), null, log);
                DorlariaServer.Server.LogOff();
                Assert.Equal("SONUC 16 : Kayit yapilamadi", u.HataMesaj(sonuc, false));
                Assert.Equal("cha_kod boş", u.HataIslem("islem-550001", log));

                Assert.Throws<FileNotFoundException>(() => u.HataIslem("islem-550001", @"c:\Zalrilio2Data\yok_550001.xml"));
            }
        }

        /// <summary>The document as DorlariaKomutUtils writes it (windows-1254, no namespaces).</summary>
        static string Xml(telteria.DorlariaFaturaHizmet fatura)
        {
            var xns = new XmlSerializerNamespaces();
            xns.Add("", "");
            Encoding enc = Encoding.GetEncoding("windows-1254");
            using (var m = new MemoryStream())
            {
                using (XmlWriter w = XmlWriter.Create(m, new XmlWriterSettings { Encoding = enc, Indent = true }))
                    new XmlSerializer(typeof(telteria.DorlariaFaturaHizmet)).Serialize(w, fatura, xns);
                return enc.GetString(m.ToArray());
            }
        }
    }
}
