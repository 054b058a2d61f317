/*
 * Exercises the account, voucher and permission helpers against shared rows that the static
 * constructor inserts once. These are a customer card with three currency accounts, a cash box, a
 * bank branch account, an accounting-definition account, an unlinked account and some document
 * types. Each test adds its own 913-numbered rows on top and reads them back through CariUtils,
 * CariKartUtils, KasaUtils, BankaUtils, MuhasebeUtils and the Dorlaria helpers. It checks both the
 * return values and the rows left in the database. Deger and Fis are small helpers the voucher
 * tests share.
 */
using System;
using System.Data;
using System.Linq;
using MeldeVik.dorlaria;
using MeldeVik.muhasebe;
using MeldeVik.unis;
using MeldeVik.utils;
using prj1;
using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>
    /// Accounts and vouchers, the PostgreSQL side of the accounting links and the UNIS
    /// connection string. Ids 913xx / 913xxx.
    /// </summary>
    public class CariTests
    {
        /// <summary>
        /// Set on the first run of the static constructor; when already set, the constructor
        /// returns before inserting the seed rows again.
        /// </summary>
        static bool hazir;

        static CariTests()
        {
            if (hazir) return;
            hazir = true;
            // Account 91311 is a plain TL account and 91312 the TL account flagged defhesap 1.
            // 91313 is a USD account with null company and null default flag, and 91317 links to
            // nothing. Document type 51 is inserted only when no row has that id yet.
            Db.Calistir(@"insert into hesap_kartlari (hesapkartkodu, hesapkartadi, musterikodu, vd, vdno) values (9131, 'ABC LTD 913', 'M913', 'KARŞIYAKA', '123');
                insert into kasalar (kasaid, kasaadi, aktif, altbolgeid) values (9131, 'MERKEZ KASA 913', 1, null);
                insert into bankalar values ('BANKA 913', 9131);
                insert into banka_subeleri values (9131, 'ALSANCAK', 9131);
                insert into banka_hesaplari (bankahesapid, bankaid, bankasubeid, bankasubeadi, aciklama, aktif) values (9131, 9131, 9131, 'ALSANCAK', 'VADESİZ', 1);
                insert into mh_hesap_tanimlari (mhhesaptanimid, mhhesaptanimadi, tip) values (9131, 'KDV 913', 1);
                insert into hesaplar (hesapid, hesapkodu, hesapkartkodu, parabirimi, sirket, defhesap, muhasebekodu) values
                    (91311, 'C913-TL', 9131, 'TL', 1, 0, '120.913'), (91312, 'C913-TL2', 9131, 'TL', 1, 1, '120.913'), (91313, 'C913-USD', 9131, 'USD', null, null, '120.913');
                insert into hesaplar (hesapid, hesapkodu, kasaid, parabirimi, sirket) values (91314, 'K913', 9131, 'TL', 1);
                insert into hesaplar (hesapid, hesapkodu, bankahesapid, parabirimi, sirket) values (91315, 'B913', 9131, 'TL', 1);
                insert into hesaplar (hesapid, hesapkodu, mhhesaptanimid, parabirimi, sirket) values (91316, 'MH913', 9131, 'TL', 2), (91317, 'BOS913', null, 'TL', 1);
                insert into belge_tipleri (belgetipid, belgetipadi, aktif, ekrantipi, kasayetkikontrol)
                    values (9131, 'VİRMAN 913', 1, 3, 1), (9132, 'STOK 913', 1, 2, 0);
                insert into belge_tipleri (belgetipid, belgetipadi, aktif, ekrantipi)
                    select 51, 'BANKAYA PARA YATIRMA', 1, 3 where not exists (select 1 from belge_tipleri where belgetipid = 51);");
        }

        static object Deger(string sql)
        {
            // Opens its own connection and returns the first column of the first row; an empty
            // result throws when Rows[0] is read.
            using (var c = Db.Baglan()) return MyDBUtils.GetAsTable(sql, c).Rows[0][0];
        }

        [Fact]
        public void Hesap_bilgisi_turune_gore_yuklenir()
        {
            using (var c = Db.Baglan())
            {
                // HesapBilgiAl returns the subclass that matches what the account links to. A card
                // gives CariHesap, a cash box KasaHesap, a bank account a name made of bank and
                // branch joined by " - ", and an accounting definition MuhasebeHesap.
                // LandatraHesapTipi comes out 0, 4, 2 and -1 for these four.
                Hesap cari = CariUtils.HesapBilgiAl(91311, c);
                Assert.IsType<CariKartUtils.CariHesap>(cari);
                Assert.Equal(new object[] { 9131, "ABC LTD 913", 1, "120.913", 0 }, new object[] { cari.KartKodu(), cari.hesapKartAdi, cari.sirket, cari.muhaebeKodu, cari.LandatraHesapTipi() });
                // A null sirket column is read back as -1.
                Assert.Equal(-1, CariUtils.HesapBilgiAl(91313, c).sirket);
                KasaUtils.KasaHesap kasa = KasaUtils.HesapBilgiAl(91314, c);
                Assert.Equal(new object[] { 9131, "MERKEZ KASA 913", 4 }, new object[] { kasa.KartKodu(), kasa.hesapKartAdi, kasa.LandatraHesapTipi() });
                Hesap banka = CariUtils.HesapBilgiAl(91315, c);
                Assert.Equal(new object[] { "BANKA 913 - ALSANCAK", 9131, 2 }, new object[] { banka.hesapKartAdi, banka.KartKodu(), banka.LandatraHesapTipi() });
                MuhasebeUtils.MuhasebeHesap mh = MuhasebeUtils.HesapBilgiAl(91316, c);
                Assert.Equal(new object[] { "KDV 913", 9131, -1 }, new object[] { mh.hesapKartAdi, mh.KartKodu(), mh.LandatraHesapTipi() });
                // An id with no hesaplar row gives null, and so does an account with no link.
                // Asking KasaUtils for a card account throws InvalidCastException.
                Assert.Null(CariUtils.HesapBilgiAl(91319, c));
                Assert.Throws<InvalidCastException>(() => KasaUtils.HesapBilgiAl(91311, c));
                Assert.Null(CariUtils.HesapBilgiAl(91317, c));
                // MuhasebeHesapBul matches both the definition and the company; 91316 belongs to
                // company 2, so asking for company 1 finds nothing.
                Assert.Equal(91316, MuhasebeUtils.MuhasebeHesapBul(9131, 2, c));
                Assert.Null(MuhasebeUtils.MuhasebeHesapBul(9131, 1, c));
            }
        }

        [Fact]
        public void Kart_hesaplari_varsayilan_hesap_hesap_idleri_ve_bakiye()
        {
            // Account 91399 has no hesaplar row, yet these cari_har rows are enough for BakiyeAl
            // below: a debit of 100 followed by a credit of 40.
            Db.Calistir(@"insert into cari_har (harid, hesapid, borc, alacak, tarih) values (91321, 91399, 100, 0, '2025-03-01'), (91322, 91399, 0, 40, '2025-03-10')");
            using (var c = Db.Baglan())
            {
                // A card returns all its accounts whatever their currency or company; an unknown
                // card gives null, not an empty list.
                Assert.Equal(new[] { 91311, 91312, 91313 }, CariKartUtils.KartHesaplari(9131, c).Select(h => h.HesapId).OrderBy(i => i));
                Assert.Null(CariKartUtils.KartHesaplari(-1, c));
                CariKartUtils.HesapKartiBilgi k = CariKartUtils.HesapKartiBilgiAl(9131, c);
                Assert.Equal(new[] { "M913", "ABC LTD 913", "KARŞIYAKA", "123" }, new[] { k.musteriKodu, k.hesapKartAdi, k.vd, k.vdNo });
                Assert.Null(CariKartUtils.HesapKartiBilgiAl(9139, c));
                // With true, TL gives the flagged 91312, and USD gives 91313 even though its
                // defhesap is null. With false, no USD account is returned. A currency the card
                // has no account in gives null.
                Assert.Equal(91312, k.GetDefHesap("TL", true).HesapId);
                Assert.Equal(91313, k.GetDefHesap("USD", true).HesapId);
                Assert.Null(k.GetDefHesap("USD", false));
                Assert.Null(k.GetDefHesap("EUR", true));

                // The card-code form returns the default TL account, or -1 when the card has no
                // account in that currency. The accounting-code form gives -2 for '120.913' in TL
                // and company 1, where both 91311 and 91312 match. It gives -1 for a code no
                // account carries.
                Assert.Equal(91312, CariKartUtils.HesapIdBul(9131, "TL", Db.Genel.myDBUtils));
                Assert.Equal(-1, CariKartUtils.HesapIdBul(9131, "EUR", Db.Genel.myDBUtils));
                Assert.Equal(-2, CariKartUtils.HesapIdBul("120.913", "TL", 1, c));
                Assert.Equal(-1, CariKartUtils.HesapIdBul("120.999", "TL", 1, c));
            }
            // The balance is credit minus debit: over all dates 40 - 100 = -60. Up to a cut-off
            // between the two rows only the debit counts, giving -100. From that cut-off on only
            // the credit counts, giving 40. An account with no rows gives 0.
            Assert.Equal(-60d, CariKartUtils.BakiyeAl(91399, 0, null, null, Db.Genel));
            Assert.Equal(-100d, CariKartUtils.BakiyeAl(91399, 0, null, new DateTime(2025, 3, 5), Db.Genel));
            Assert.Equal(40d, CariKartUtils.BakiyeAl(91399, 0, new DateTime(2025, 3, 5), new DateTime(2025, 3, 31), Db.Genel));
            Assert.Equal(0d, CariKartUtils.BakiyeAl(91398, 0, null, null, Db.Genel));
        }

        /// <summary>
        /// Builds a cari_har_fisi row with entry and exit amounts equal, in TL at rate 1. The where
        /// 1 = 2 query returns no rows but gives the table the real columns and types.
        /// </summary>
        static DataRow Fis(int id, int belgeTipi, int giris, int cikis, decimal tutar)
        {
            DataTable t;
            using (var c = Db.Baglan()) t = MyDBUtils.GetAsTable("select * from cari_har_fisi where 1 = 2", c);
            DataRow r = t.NewRow();
            r["cariharfisid"] = id; r["belgetipid"] = belgeTipi; r["girishesapid"] = giris; r["cikishesapid"] = cikis;
            r["tarih"] = new DateTime(2025, 5, 1); r["giristutar"] = tutar; r["cikistutar"] = tutar; r["girisdovizkuru"] = 1;
            r["cikisdovizkuru"] = 1; r["girisparabirimi"] = "TL"; r["cikisparabirimi"] = "TL"; r["tltutar"] = tutar;
            r["durumid"] = 1; r["islemid"] = 0; r["belgeseri"] = "A"; r["belgeno"] = "913";
            // Adding the row leaves it in the Added state, which CariHareket reports as EKle.
            t.Rows.Add(r);
            return r;
        }

        [Fact]
        public void Fis_hesap_satirlari_kaydedilir_degisir_ve_silinir()
        {
            Db.Calistir("insert into cari_har_fisi (cariharfisid, belgetipid) values (91331, 9131), (91332, 51), (91333, 9131)");
            DataRow fis = Fis(91331, 9131, 91314, 91311, 100);
            var ch = new CariHareket(Db.Genel, Sabitler.BelgeTipleri.Belirsiz, fis);
            Assert.Equal(CariHareket.KayitIslemTipleri.EKle, ch.KayitIslemTipi);
            // One save writes two lines. The entry account 91314 gets debit 100 with hartipi 2 and
            // B. The exit account 91311 gets credit 100 with hartipi 1 and A. Both carry company
            // 1.
            Assert.Equal(2, ch.Kaydet());
            Assert.Equal("91314 100 0 2 B 1|91311 0 100 1 A 1", Deger(@"select string_agg(hesapid || ' ' || borc || ' ' || alacak || ' ' || hartipi || ' ' || borcalacak || ' ' || sirket, '|' order by hartipi desc)
                from cari_har where cariharfisid = 91331"));

            // the credit account changes: its old line goes, a new one comes
            fis.AcceptChanges();
            // The row was made Unchanged just above, so this edit marks it Modified rather than
            // Added. The save then returns 3 and leaves lines only for 91312 and 91314.
            fis["cikishesapid"] = 91312;
            Assert.Equal(3, new CariHareket(Db.Genel, Sabitler.BelgeTipleri.Belirsiz, fis).Kaydet());
            Assert.Equal("91312,91314", Deger("select string_agg(hesapid::text, ',' order by hesapid) from cari_har where cariharfisid = 91331"));
            // Accepting again matters here: Delete on a row still in the Added state removes it
            // from the table outright, while on an Unchanged row it only marks it Deleted. The row
            // therefore reaches CariHareket in the Deleted state.
            fis.AcceptChanges();
            fis.Delete();
            // Deleting returns 2 and leaves no cari_har line for the voucher.
            Assert.Equal(2, new CariHareket(Db.Genel, (Sabitler.BelgeTipleri)9131, fis).Kaydet());
            Assert.Equal(0L, Convert.ToInt64(Deger("select count(*) from cari_har where cariharfisid = 91331")));

            var sifir = new CariHareket(Db.Genel, Sabitler.BelgeTipleri.Belirsiz, Fis(91333, 9131, 91314, 91311, 0));
            // A zero amount is refused with -2 and the message in KayitHataMesaji; the stock
            // document type 9132 is refused with -2 as well, even with an amount.
            Assert.Equal(-2, sifir.Kaydet());
            Assert.Equal("İşlem tutarını giriniz !", sifir.KayitHataMesaji);
            Assert.Equal(-2, new CariHareket(Db.Genel, Sabitler.BelgeTipleri.Belirsiz, Fis(91333, 9132, 91314, 91311, 10)).Kaydet());

            // Document type 51 saves two lines and removes two lines.
            var banka = new CariHareket(Db.Genel, Sabitler.BelgeTipleri.BankayaParaYatirma, Fis(91332, 51, 91315, 91314, 50));
            Assert.Equal(2, banka.Kaydet());
            Assert.Equal(2, banka.Sil());
            // The instance CariFisSil returns 1 for header 91333, which has no lines. The static
            // form returns 0 for 91332 after a fresh save, yet the counts below show both headers
            // and their lines gone.
            Assert.Equal(1, new CariKartUtils(Db.Genel).CariFisSil(91333, 1));
            Assert.Equal(2, new CariHareket(Db.Genel, Sabitler.BelgeTipleri.BankayaParaYatirma, Fis(91332, 51, 91315, 91314, 50)).Kaydet());
            using (var c = Db.Baglan()) Assert.Equal(0, CariKartUtils.CariFisSil(91332, c));
            Assert.Equal(0L, Convert.ToInt64(Deger("select count(*) from cari_har where cariharfisid in (91332, 91333)")));
            Assert.Equal(0L, Convert.ToInt64(Deger("select count(*) from cari_har_fisi where cariharfisid in (91332, 91333)")));
        }

        [Fact]
        public void Kasa_banka_ve_odeme_yetkileri()
        {
            Db.Calistir(@"insert into guven_kasalar_yetki (userkodu, kasaid, belgetipid, oku, duzenle, ekle, sil) values
                    ('t913', 9131, 9131, 1, 0, 1, 0), ('t913', 9131, 9131, 0, 1, 0, 0);
                insert into kull_grup_ind (kullgrupid, userkodu) values (9131, 't913'), (9132, 't913');
                insert into guven_ozel_yetki_kodlari (guvenozelyetkikodu, yetki1, yetki2) select k, 0, 0 from unnest(array['FATURA_ODEME_TALEP', 'FATURA_ODEME_DURUM']) k
                    where not exists (select 1 from guven_ozel_yetki_kodlari where guvenozelyetkikodu = k);
                insert into guven_kull_grup_ozel_yetki (guvenozelyetkikodu, kullgrupid, yetki1, yetki2) values
                    ('FATURA_ODEME_TALEP', 9131, 1, 0), ('FATURA_ODEME_TALEP', 9132, 0, 2), ('FATURA_ODEME_DURUM', 9132, 1, 0);");
            using (var c = Db.Baglan())
            {
                KasaUtils.Kasa k = KasaUtils.KasaBilgiAl(9131, c);
                Assert.Equal("MERKEZ KASA 913", k.KasaAdi);
                Assert.Null(k.AltBolgeId);
                // An unknown cash box gives null.
                Assert.Null(KasaUtils.KasaBilgiAl(9139, c));
                // The user has two rows for the same cash box and document type, and
                // GetKasaBelgeYetki combines them flag by flag. Read 1/0, edit 0/1 and add 1/0
                // each come out 1, while delete stays 0.
                KasaUtils.KasaYetki y = KasaUtils.GetKasaBelgeYetki(9131, 9131, "t913", c);
                Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { y.Oku, y.Duzenle, y.Ekle, y.Sil });
                // A user with no permission row gets Oku 0 rather than null.
                Assert.Equal(0, KasaUtils.GetKasaBelgeYetki(9131, 9131, "baska913", c).Oku);
                // GetAktifKasaDegYetkiliSql only builds the SQL. Run for cash box 9131 it lists
                // that box, and with 0 it yields one row.
                Assert.Equal(new[] { 9131 }, MyDBUtils.GetAsTable(KasaUtils.GetAktifKasaDegYetkiliSql("t913", 9131), c).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
                Assert.Single(MyDBUtils.GetAsTable(KasaUtils.GetAktifKasaDegYetkiliSql("t913", 0), c).Rows);

                MuhasebeBanka(c);

                // ClsCariHareket is built while Db.Genel.ayarlar.kullanici is the test user. The
                // shared setting is put back before asserting, so other tests see the original
                // user.
                string once = Db.Genel.ayarlar.kullanici;
                Db.Genel.ayarlar.kullanici = "t913";
                var odeme = new ClsCariHareket(c);
                Db.Genel.ayarlar.kullanici = once;
                // t913 is in groups 9131 and 9132. FATURA_ODEME_TALEP gives yetki1 1 from 9131 and
                // yetki2 2 from 9132, and FATURA_ODEME_DURUM gives yetki1 1 from 9132. These come
                // out as the cash, bank and status rights 1, 2 and 1.
                Assert.Equal(new[] { 1, 2, 1 }, new[] { odeme.FATURA_ODEME_TALEP_KASA, odeme.FATURA_ODEME_TALEP_BANKA, odeme.FATURA_ODEME_DURUM_DEG });
            }
        }

        /// <summary>
        /// Runs inside the permission test on its open connection.
        /// </summary>
        static void MuhasebeBanka(Npgsql.NpgsqlConnection c)
        {
            BankaUtils.BankaSubesi s = BankaUtils.BankaSubesiBilgiAl(9131, c);
            Assert.Equal(new object[] { "BANKA 913", "ALSANCAK", "VADESİZ", 1 }, new object[] { s.BankaAdi, s.BankaSubeAdi, s.Aciklama, s.Aktif });
            Assert.Null(BankaUtils.BankaSubesiBilgiAl(9139, c));
            // The check accepts the same TR number with or without spaces. It rejects it when the
            // last digit is changed, rejects a number of another country, and rejects null.
            Assert.True(BankaUtils.IbanKont("TR330006100519786457841326"));
            Assert.True(BankaUtils.IbanKont("TR33 0006 1005 1978 6457 8413 26"));
            Assert.False(BankaUtils.IbanKont("TR330006100519786457841327"));
            Assert.False(BankaUtils.IbanKont("DE89370400440532013000"));
            Assert.False(BankaUtils.IbanKont(null));
        }

        [Fact]
        public void Muhasebe_paketi_baglanti_parametreleri_ve_eslemeleri()
        {
            // The SQL Server connection string is stored encrypted through SifreUtils and points
            // at port 1 with a two-second timeout, so every call that must reach that server fails
            // quickly. MSSQL_UNIS_BAGLANTI is replaced the same way.
            Db.Calistir(@"insert into sirketler (sirket, sirketadi) values (9131, 'ŞİRKET 913');
                insert into dorlaria.dorlaria_params (sirket, parametre, deger) values (9131, 'DORLARIA_VERITABANI', 'MIKRO_DB913'),
                    (9131, 'API_HOST', 'http://127.0.0.1:8913'),
                    (9131, 'DORLARIA14_BAGLANTI', '" + SifreUtils.sifrele("Server=127.0.0.1,1;Database=MIKRO_DB913;User Id=sa;Password=x;Connect Timeout=2") + @"');
                insert into dorlaria.dorlaria_para_birimleri (birimkodu, mikroid) values ('T13', 913);
                delete from parametreler where parametre = 'MSSQL_UNIS_BAGLANTI';
                insert into parametreler (parametre, deger, tip) values ('MSSQL_UNIS_BAGLANTI', '" + SifreUtils.sifrele("Server=127.0.0.1;Database=UNIS;User Id=unis;Password=u") + "', 'UNIS');");
            using (var c = Db.Baglan())
            {
                // These lookups are cached in static fields. Clearing them makes the GetHash calls
                // read the rows inserted above, and afterwards the field holds the loaded map.
                DorlariaUtils.HDorlariaVeriTabanlari = null;
                DorlariaUtils.HDorlariaParaBirimleri = null;
                Assert.Equal("MIKRO_DB913", DorlariaUtils.GetHashHDorlariaVeriTabanlari(c)[9131]);
                Assert.Equal(913, DorlariaUtils.GetHashHDorlariaParaBirimleri(c)["T13"]);
                Assert.Equal("MIKRO_DB913", DorlariaUtils.HDorlariaVeriTabanlari[9131]);
                Assert.Equal("http://127.0.0.1:8913", DorlariaUtils.GetDorlariaApiHost(9131, c));
                // A company with no API_HOST row, or no connection row, gives null.
                Assert.Null(DorlariaUtils.GetDorlariaApiHost(9139, c));
                Assert.Equal("MIKRO_DB913", DorlariaUtils.GetDorlariaSirketConnection(9131, c).Database);
                Assert.Null(DorlariaUtils.GetDorlariaSirketConnection(9139, Db.Genel));
                // the accounting package's SQL Server is not here: the payment plan is not found
                Assert.Null(DorlariaUtils.GetDorlariaOdemePlaniGun(9131, "120.913", c));
                // With the server unreachable, the payment-plan lookup answers null while the
                // account lookup lets the exception through.
                Assert.ThrowsAny<Exception>(() => DorlariaCariUtils.GetDorlariaHesapBilgi(c, 9131, "T13", "120.913", Sabitler.Muhasebe.HesapTipleri.cari));

                var kasa = new DorlariaCariUtils.DorlariaHesapBilgi { muhHesapTipi = Sabitler.Muhasebe.HesapTipleri.kasa, cari_muh_kod = "100.01" };
                var cari = new DorlariaCariUtils.DorlariaHesapBilgi { muhHesapTipi = Sabitler.Muhasebe.HesapTipleri.cari, cari_muh_kod = "120.913" };
                // The cha_ helpers follow muhHesapTipi. A cash account gives tpoz 1, cinsi 4 and
                // an empty ciro code; a customer account gives 0, 0 and its own cari_muh_kod.
                Assert.Equal(new[] { "1", "4", "" }, new[] { kasa.cha_tpoz(), kasa.cha_cari_cinsi(), kasa.cha_ciro_cari_kodu() });
                Assert.Equal(new[] { "0", "0", "120.913" }, new[] { cari.cha_tpoz(), cari.cha_cari_cinsi(), cari.cha_ciro_cari_kodu() });

                // an invoice waiting for its e-invoice number: the lookup goes on to the accounting package
                Db.Calistir(@"insert into belge_tipleri (belgetipid, belgetipadi, aktif, telteriatipi) values (9133, 'E-FATURA 913', 1, 63);
                    insert into st_stok_har_baslik (ststokharbaslikid, belgetipid, islemzamani, extdurumid, faturatarihi, sirket, hesapid, faturano, faturaseri)
                        values (91341, 9133, now(), 20, now(), 1, 91311, 1234, 'ABC')");
                // EBelgeNoKontrol throws for the waiting invoice and leaves its ebelgeno null.
                Assert.ThrowsAny<Exception>(() => TelteRiaUtils.EBelgeNoKontrol(c));
                Assert.Equal(DBNull.Value, Deger("select ebelgeno from st_stok_har_baslik where ststokharbaslikid = 91341"));
                Db.Calistir("update st_stok_har_baslik set ebelgeno = '-' where ststokharbaslikid = 91341");
            }
            // cnnStr returns the decrypted MSSQL_UNIS_BAGLANTI value set above.
            Assert.Equal("Server=127.0.0.1;Database=UNIS;User Id=unis;Password=u", new UnisUtils().cnnStr());
        }
    }
}
