/*
 * Tests the stock, stock-document, document-type, depot and service helpers against a database.
 * The static constructor seeds one shared batch of rows: two stock items, a service, an accounting
 * definition, three document types, a unit authorization, two depots and their addresses. Each
 * test then inserts its own rows with ids in the 912xx range and checks the helpers' return
 * values, the rows they write and the rows they remove. Belge and Satir build insert SQL for
 * document headers and lines, and Deger reads back a single value. YeniBelge builds an unsaved
 * two-line document that both the totals test and the save test start from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MeldeVik.stok;
using MeldeVik.utils;
using prj1;
using prj1.utils;
using Xunit;
using static MeldeVik.stok.StokHarModels;

namespace MeldeVik.Tests
{
    /// <summary>
    /// Stock items, their rules, stock documents (model, load, validation, save, delete), document
    /// types, depots and services. Ids 912xx / 912xxx.
    /// </summary>
    public class StokTests
    {
        /// <summary>
        /// Set before the seed batch runs, so if the constructor body were entered again it would
        /// return instead of inserting the same fixed ids a second time.
        /// </summary>
        static bool hazir;

        /// <summary>
        /// Runs before the first test in the class touches any member, so every test can rely on
        /// the seed rows existing.
        /// </summary>
        static StokTests()
        {
            if (hazir) return;
            hazir = true;
            // Item 9121 is priced in USD and has serial tracking, while 9122 is in TL and has
            // neither. Definition 9121 has rate 0.5 and serves as the withholding definition
            // later. User t912 may add, change and delete only document type 9121 in unit 9121.
            // Depot 9121 has eksicalisir null and depot 9122 has 0. Addresses B-1 (91202) and A-1
            // (91201) are inserted out of name order on purpose.
            Db.Calistir(@"insert into st_stoklar (ststokid, stokkodu, stokadi, girisbirimfiyat, girisparabirimi, kdvorani, serinotakip, muhasebekodu)
                    values (9121, 'T912-001', 'LASTİK 912', 2500, 'USD', 0.18, 1, '153.01'), (9122, 'T912-002', 'JANT 912', 10, 'TL', 0.18, 0, null);
                insert into hizmetler (hizmetid, hizmetkodu, hizmetadi, kdvorani, aktif) values (9121, 'HZ912', 'NAKLİYE 912', 0.18, 1);
                insert into dorlaria.dorlaria_hizmet_hesaplari (sirket, hizmetid, hiz_kod) values (1, 9121, 'M-HZ912');
                insert into mh_hesap_tanimlari (mhhesaptanimid, kisaadi, oran, tip) values (9121, '5/10', 0.5, 3);
                insert into belge_tipleri (belgetipid, belgetipadi, aktif, ekrantipi, giriscikis, stok, hizmet, cariborcalacak, faturagoster,
                    onay1, onay2, onay3, onay4, teslimalan, teslimeden, hesaptipi, cariharbaslikhesapborcalacak, cariharborchesaptipi,
                    cariharalacakhesaptipi, gidertipi, kasayetkikontrol, ekrantipi2)
                    values (9121, 'STOK GİRİŞ 912', 1, 2, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 1, 'A', 1, 2, 9, 0, 0),
                           (9122, 'ZİMMET 912', 1, 4, 2, 1, 0, 12, 0, 0, 0, 0, 0, 0, 0, 3, 'B', 1, 2, 0, 0, 4),
                           (9123, 'CARİ 912', 1, 1, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 1, null, 0, 0, 0, 0, 0);
                insert into alsat_birimleri (alsatbirimid) values (9121);
                insert into alsat_birim_belge_yetkileri (userkodu, alsatbirimid, belgetipid, aktif, oku, ekle, deg, sil, onay1, onay2, onay3, onay4, onaybeklemez)
                    values ('t912', 9121, 9121, 1, 1, 1, 1, 1, 0, 0, 0, 0, '0');
                insert into st_depolar (stdepoid, stdepoadi, eksicalisir, giriscikiseslestir) values (9121, 'ANA DEPO 912', null, 1), (9122, 'DEPO 9122', 0, null);
                insert into st_depo_adresleri (stdepoadresid, stdepoid, stdepoadresadi) values (91202, 9121, 'B-1'), (91201, 9121, 'A-1');");
            // Reset after the seed rows exist, because the withholding assertions depend on
            // definition 9121, which is inserted in this same batch.
            StokHarUtils.tevkifatlar = null;
        }

        /// <summary>
        /// Opens a connection of its own and returns the first column of the first row. A SQL null
        /// comes back as DBNull, and a query that returns no rows throws on Rows[0].
        /// </summary>
        static object Deger(string sql)
        {
            using (var c = Db.Baglan()) return MyDBUtils.GetAsTable(sql, c).Rows[0][0];
        }

        /// <summary>A header and lines of document type 9121 (stock entry) written directly.</summary>
        static string Belge(int id, string ek = "", string ekDeger = "")
        {
            // The extra column and value strings must each start with a comma. For example,
            // Belge(91235, ", faturano", ", 1234") gives "(..., parabirimi, faturano) values
            // (91235, 9121, '2025-03-01 10:00', 'TL', 1234);". Every header built here has type
            // 9121 and currency TL.
            return string.Format("insert into st_stok_har_baslik (ststokharbaslikid, belgetipid, islemzamani, parabirimi{1}) values ({0}, 9121, '2025-03-01 10:00', 'TL'{2});", id, ek, ekDeger);
        }

        static string Satir(int id, int baslik, string alanlar, string degerler)
        {
            // Every line is written with satirno 1 and satirtipi 1, so two lines under the same
            // header both get satirno 1. The field list and the value list must contain the same
            // number of items.
            return string.Format("insert into st_stok_har (ststokharid, ststokharbaslikid, satirno, satirtipi, {2}) values ({0}, {1}, 1, 1, {3});", id, baslik, alanlar, degerler);
        }

        [Fact]
        public void Stok_bilgisi_ozellikleri_ve_tam_kategori_adi()
        {
            // Category rows are (name, id, parent): 9122 is a child of 9121, so its full name is
            // the parent's name, a space, then its own name. Id 9129 has no row and gives "".
            Db.Calistir(@"insert into st_stok_ozellikleri (ststokozellikid, ststokid, tanim, deger, tip) values (91211, 9121, 'EBAT', '315/80', 2);
                insert into st_kategoriler values ('ARAÇ', 9121, null), ('LASTİK', 9122, 9121);
                insert into hzm_kategoriler values (9121, 'TAŞIMA', null), (9122, 'YURTİÇİ', 9121);");
            using (var c = Db.Baglan())
            {
                // The lookups by code and by id return the same item. Id 0 and an unknown code
                // both give null instead of throwing. Item 9122 has no serial record rule, so that
                // rule is null.
                StokUtils.StokBilgi s = StokUtils.StokBilgiAl("T912-001", c);
                Assert.Equal(9121, s.ststokid);
                Assert.Equal("USD", s.girisParaBirimi);
                Assert.Equal(2500m, s.girisBirimFiyat);
                Assert.Equal(0, s.zimmetlerkenBirimFiyatHesapla);
                Assert.Equal("LASTİK 912", StokUtils.StokBilgiAl(9121, c).stokAdi);
                Assert.Null(StokUtils.StokBilgiAl(0, c));
                Assert.Null(StokUtils.StokBilgiAl("YOK912", c));
                Assert.Null(StokUtils.StokBilgiAl(9122, c).SeriNoKayitKurali);

                // The property of type 2 reads back with the type name BAĞLAYICI. An item without
                // properties gives null, not an empty list.
                var oz = StokUtils.StokOzellikAl(9121, c);
                Assert.Equal("315/80", oz.Single().Deger);
                Assert.Equal("BAĞLAYICI", oz[0].TipAdi);
                Assert.Null(StokUtils.StokOzellikAl(9122, c));

                // The list caches each item it loads. The second lookup, by code, finds the entry
                // that the lookup by id added, so both calls return the same instance and the list
                // holds a single entry.
                var liste = StokUtils.StokList.GetNewStokList();
                Assert.Same(StokUtils.StokList.GetStokBilgiFromList(liste, 9121, c), StokUtils.StokList.GetStokBilgiFromList(liste, "T912-001", c));
                Assert.Single(liste);
            }
            Assert.Equal("ARAÇ LASTİK", StokUtils.TamKategoriAdi(9122));
            Assert.Equal("TAŞIMA YURTİÇİ", StokUtils.TamHzmKategoriAdi(9122));
            Assert.Equal("", StokUtils.TamKategoriAdi(9129));
        }

        [Fact]
        public void Seri_no_zimmet_ve_kayit_kurallari_bagli_stok_ve_mamul_urun()
        {
            // The rule for item 9121 matches tariff 5, has hesapkartikural 0 and arackural 20.
            // Record rule definition 9121 requires banka, pcnetwork and sirketkural. The serial
            // MU912 for 9122 and the line holding 9122/AS912 give the later checks something to
            // find.
            Db.Calistir(@"insert into st_demirbas_kural_tipleri values (20, 20, 20, 20, 9121);
                insert into st_demirbas_kurallari (stdemirbaskuralid, stdemirbaskuraltipid, ststokid, teltarifeid, hesapkartikural, arackural, aktif)
                    values (91211, 9121, 9121, 5, 0, 20, 1);
                insert into st_serino_kayit_kural_tanimlari (stserinokayitkuraltanimid, banka, pcnetwork, sirketkural) values (9121, 20, 15, 10);
                insert into st_serino_kayit_kurallari values (9121, 9121);
                insert into st_serino_kayit (ststokid, serino, sirket) values (9122, 'MU912', 1);
                insert into st_stok_har_baslik (ststokharbaslikid, belgetipid, islemzamani) values (91211, 9121, now());
                insert into st_stok_har (ststokharid, ststokharbaslikid, satirno, satirtipi, ststokid, serino) values (91211, 91211, 1, 1, 9122, 'AS912');");
            using (var c = Db.Baglan())
            {
                StokUtils.StokBilgi st = StokUtils.StokBilgiAl(9121, c);
                var z = new StokUtils.SeriNoZimmetKurallari(9121, Db.Genel);
                // an account card: the default (20) is lowered by a matching tariff rule (0)
                Assert.Equal(StokUtils.araczimmetKuralTipleri.zimmetlemez, z.ZimmetIcinUygunmu(4, 1, 1, null, 5, st, "SN1", c));
                // Tariff 6 matches no rule (the rule's teltarifeid is 5), so the result stays at
                // zimmetler.
                Assert.Equal(StokUtils.araczimmetKuralTipleri.zimmetler, z.ZimmetIcinUygunmu(4, 1, 1, null, 6, st, "SN1", c));
                Assert.Equal(StokUtils.araczimmetKuralTipleri.zimmetlemez, z.ZimmetIcinUygunmu(0, 1, 1, null, 5, st, "SN1", c));
                // Item 9122 has no rules, and the same arguments that gave zimmetler above give
                // zimmetlemez.
                Assert.Equal(StokUtils.araczimmetKuralTipleri.zimmetlemez,
                    new StokUtils.SeriNoZimmetKurallari(9122, Db.Genel).ZimmetIcinUygunmu(4, 1, 1, null, 5, st, "SN1", c));
                // Once the rule sets sirketkural, a call with a null company throws instead of
                // returning a result.
                Db.Calistir("update st_demirbas_kurallari set sirketkural = 10 where stdemirbaskuralid = 91211");
                var e = Assert.Throws<MyException>(() => new StokUtils.SeriNoZimmetKurallari(9121, Db.Genel).ZimmetIcinUygunmu(1, 1, null, null, 5, st, "SN1", c));
                Assert.Equal("Ürün için şirket bilgisi girilmelidir.", e.Message);

                // This rule comes from definition 9121. Checking the serial row gives -1 with the
                // two bank messages. With true as the second argument, the same row yields six
                // messages.
                StokUtils.SeriNoKayitKurallari k = st.SeriNoKayitKurali;
                Assert.True(k.ZorunluAlanVarmi(false));
                DataTable rs = MyDBUtils.GetAsTable("select * from st_serino_kayit where ststokid = 9122", c);
                Assert.Equal(-1, k.KayitKontrol(rs.Rows[0], false));
                Assert.Equal(new[] { "Ödeme Yapılacak Bankayı Giriniz! ", "Ödeme Yapılacak Banka Şubesini Giriniz! " }, k.Hatalar);
                k.KayitKontrol(rs.Rows[0], true);
                Assert.Equal(6, k.Hatalar.Count);
                Assert.Equal(StokUtils.YuklemeDurumlari.bulunamadi, new StokUtils.SeriNoKayitKurallari(c, 9122).yuklemeDurumu);
                // A definition whose only set field is garantibitis still counts as having a
                // required field.
                Db.Calistir(@"insert into st_serino_kayit_kural_tanimlari (stserinokayitkuraltanimid, garantibitis) values (9123, 20);
                    insert into st_serino_kayit_kurallari values (9123, 9123);");
                Assert.True(new StokUtils.SeriNoKayitKurallari(c, 9123).ZorunluAlanVarmi(false));

                // There is no link yet for 9121/SN912, so loading it gives 0. After Insert, a
                // fresh object finds the link. AsilStokUygunmu gives 1 while 9122/AS912 exists as
                // a stock line and -1 once the link points at the missing YOK912.
                var b = new StokUtils.StBagliStoklar(9121, "SN912");
                Assert.Equal(0, b.AsilStokYukle(c));
                b.asilStStokId = 9122;
                b.asilSeriNo = "AS912";
                Assert.Equal(1, b.Insert(c));
                Assert.True(new StokUtils.StBagliStoklar(9121, "SN912").AsilStokYukle(c) > 0);
                Assert.Equal(1, b.AsilStokUygunmu(c));
                b.asilSeriNo = "YOK912";
                Assert.Equal(1, b.Update(c));
                Assert.Equal(-1, b.AsilStokUygunmu(c));

                string mesaj = null;
                // Serial MU912 for 9122 in company 1 exists in st_serino_kayit and gives 1. A null
                // serial for the product gives 0 and fills mesaj.
                Assert.Equal(1, StokUtils.MamulUrunKontrol(9121, "SN912", 9122, "MU912", 1, ref mesaj, c));
                Assert.Equal(-1, StokUtils.MamulUrunKontrol(9121, "SN912", 9122, "MU999", 0, ref mesaj, c));
                Assert.Equal(0, StokUtils.MamulUrunKontrol(9121, null, 9122, "MU912", 1, ref mesaj, c));
                Assert.StartsWith("Mamül ürünlere", mesaj);
            }
        }

        [Fact]
        public void Cikis_icin_giris_satiri_secilir()
        {
            // Depot 9122 holds the following entries. 91221 is the oldest, with 3 left of 5. 91222
            // has 10 left and one exit line, 91224, that points at it. 91223 holds 2.5 of item
            // 9122.
            Db.Calistir(Belge(91221) + "update st_stok_har_baslik set islemzamani = '2025-01-01' where ststokharbaslikid = 91221;"
                + Satir(91221, 91221, "girisstdepoid, ststokid, girismiktar, kalan", "9122, 9121, 5, 3")
                + Belge(91222) + Satir(91222, 91222, "girisstdepoid, ststokid, girismiktar, kalan", "9122, 9121, 10, 10")
                + Belge(91223) + Satir(91223, 91223, "girisstdepoid, ststokid, girismiktar, kalan", "9122, 9122, 2.5, 2.5")
                + Satir(91224, 91223, "girisststokharid, ststokid, cikismiktar", "91222, 9121, 1"));
            using (var c = Db.Baglan())
            {
                // the oldest entry whose remainder plus what the pending document already took covers the quantity
                Assert.Equal(91221, StokUtils.StokHarGirisIdBul(9122, 9121, new Hashtable { { 91221, 2m } }, 0, 5, c));
                // With nothing pending, 91221 offers only 3, which is less than 5, so the next
                // entry, 91222 with 10 left, is chosen.
                Assert.Equal(91222, StokUtils.StokHarGirisIdBul(9122, 9121, new Hashtable(), 0, 5, c));
                // No single entry has 11 left, so 0 is returned instead of spreading the quantity
                // over several entries.
                Assert.Equal(0, StokUtils.StokHarGirisIdBul(9122, 9121, new Hashtable(), 0, 11, c));
                Assert.Equal(91223, StokUtils.StokHarGirisIdBul(9122, 9122, new Hashtable(), 0, 2.5m, c));
                // Sums the exit quantities that point at an entry. 91222 has the one unit taken by
                // 91224, and 91221 has none.
                Assert.Equal(1m, StokUtils.StokHarCikisSay(91222, c));
                Assert.Equal(0m, StokUtils.StokHarCikisSay(91221, c));
            }
        }

        [Fact]
        public void Stok_belgesi_silinir_zimmetler_ve_fatura_eslesmesi_geri_alinir()
        {
            // Document 91231 places SN912 on vehicle 9121 and also has a current-account row.
            // Entry 91233 has an exit, 91234, pointing at it. Documents 91235 and 91236 carry
            // invoices 1234/ABC and 5678/XYZ, both listed on order 9123 and both matched to it.
            Db.Calistir(Belge(91231) + Satir(91231, 91231, "zimmet, aracid, ststokid, serino, cikismiktar", "1, 9121, 9121, 'SN912', 1")
                + Satir(91232, 91231, "ststokid, girismiktar", "9122, 1")
                + "insert into arac_ekipmanlari values (9121, 9121, 'SN912', null, 91231);"
                + Belge(91233) + Satir(91233, 91233, "ststokid, girismiktar", "9121, 4")
                + Belge(91234) + Satir(91234, 91234, "girisststokharid, ststokid, cikismiktar", "91233, 9121, 1")
                + Belge(91235, ", kaynaktipid, faturano, faturaseri, faturatarihi", ", 4, 1234, 'ABC', '2025-03-01'") + Satir(91235, 91235, "ststokid, girismiktar", "9122, 1")
                + Belge(91236, ", faturano, faturaseri, faturatarihi", ", 5678, 'XYZ', '2025-03-05'") + Satir(91236, 91236, "ststokid, girismiktar", "9122, 1")
                + @"insert into siparis (siparisid, durumid, faturano, faturaserino) values (9123, 250, '1234,5678', 'ABC,XYZ');
                insert into ft_eslestir_baslik values (20, 9123, 91235);
                insert into ft_eslestir values (9123, 9123, 91235), (9123, 9123, 91236);
                insert into cari_har (harid, hesapid, ststokharbaslikid) values (91231, 1, 91231);");
            using (var c = Db.Baglan())
            {
                // Deleting the document removes its lines, its current-account row and the vehicle
                // equipment row it created.
                Assert.Equal(0, StokUtils.StokHareketFisiSil(91231, c));
                Assert.Equal(0L, Convert.ToInt64(Deger("select count(*) from st_stok_har where ststokharbaslikid = 91231")));
                Assert.Equal(0L, Convert.ToInt64(Deger("select count(*) from cari_har where harid = 91231")));
                Assert.Equal(0L, Convert.ToInt64(Deger("select count(*) from arac_ekipmanlari where aracid = 9121")));

                var e = Assert.Throws<MyException>(() => StokUtils.StokHareketFisiSil(91233, c));
                Assert.StartsWith("Silmek istediğiniz stok hareketlerine bağlı çıkış", e.Message);

                // Dropping 91235 removes its invoice from the order, leaving 91236's number,
                // series and date. The match header reads "10" because durumid is 10 and its
                // header id is cleared to null. One match row remains.
                Assert.Equal(0, StokUtils.StokHareketFisiSil(91235, c));
                Assert.Equal("5678 XYZ 05.03.2025", Deger("select faturano || ' ' || faturaserino || ' ' || to_char(faturatarihi, 'DD.MM.YYYY') from siparis where siparisid = 9123"));
                Assert.Equal("10", Deger("select durumid || coalesce(ststokharbaslikid::text, '') from ft_eslestir_baslik where fteslestirbaslikid = 9123"));
                Assert.Equal(1L, Convert.ToInt64(Deger("select count(ststokharid) from ft_eslestir where fteslestirbaslikid = 9123")));
            }
        }

        static StStokHarBilgi YeniBelge()
        {
            // User t912 is the one authorized for type 9121 in unit 9121 by the seed.
            var bilgi = new StStokHarBilgi { IslemKodu = StStokHarIslemKodlari.YeniKayit, IslemUserKodu = "t912" };
            bilgi.Baslik = new StStokHarBaslik(bilgi)
            {
                belgetipid = 9121, islemzamani = new DateTime(2025, 3, 14, 10, 0, 0), parabirimi = "TL", dovizkuru = 1, alsatbirimid = 9121,
                aciklama = "Giriş 912", belgeno = 9120000001L
            };
            using (var c = Db.Baglan()) bilgi.Baslik.BelgeTipi = new BelgeUtils.BelgeTipleri(9121, c);
            bilgi.Hareketler = new List<StStokHar>
            {
                new StStokHar(bilgi) { satirno = 1, satirtipi = 1, ststokid = 9122, girismiktar = 4, cikismiktar = 0, birimfiyat = 12.5m, kdvorani = 0.18m, kdv = 10, otv = 0, girisstdepoid = 9121, dbIslem = DBIslemKodu.Added },
                new StStokHar(bilgi) { satirno = 2, satirtipi = 2, hizmetid = 9121, girismiktar = 1, birimfiyat = 100, kdvorani = 0.18m, kdv = 18, otv = 0, dbIslem = DBIslemKodu.Added }
            };
            // An empty header stands as the original state of a document that has never been
            // saved.
            bilgi.Orjinal = new StStokHarBilgi { Baslik = new StStokHarBaslik() };
            return bilgi;
        }

        [Fact]
        public void Belge_toplamlari_hesaplanir()
        {
            StStokHarBilgi b = YeniBelge();
            b.Baslik.Hesapla();
            StStokHar h = b.Hareketler[0];
            Assert.Equal(new decimal?[] { 50, 60, 60 }, new[] { h.aratoplam, h.tutar, h.tutartl });
            Assert.Equal(new decimal?[] { 150, 28, 178 }, new[] { b.Baslik.toparatoplam, b.Baslik.topkdv, b.Baslik.toptutar });
            Assert.False(b.HizmetFaturasimi());

            // withholding: half of the VAT, in a USD document at rate 30
            b.Baslik.parabirimi = "USD";
            b.Baslik.dovizkuru = 30;
            b.Baslik.sttevkifattanimid = 9121;
            b.Baslik.Hesapla();
            Assert.Equal(new decimal?[] { 5, 55, 1650, 150 }, new[] { h.tevkifat, h.tutar, h.tutartl, h.tevkifattl });
            Assert.Equal(14m, b.Baslik.toptevkifat);
            Assert.Equal(4500m, b.Baslik.toparatoplamtl);
            // The service line resolves to the code that the seed stores for company 1.
            using (var c = Db.Baglan())
                Assert.Equal("M-HZ912", b.Hareketler[1].DorlariaMuhasebeKodu(1, c));

            b.Hareketler[0].girismiktar = null;
            // A null quantity is not treated as zero. Hesapla throws instead.
            Assert.Throws<InvalidOperationException>(() => b.Baslik.Hesapla());
        }

        [Fact]
        public void Belge_dogrulanir_kaydedilir_yuklenir_ve_degistirilir()
        {
            using (var c = Db.Baglan())
            {
                StStokHarBilgi b = YeniBelge();
                b.IslemUserKodu = null;
                // A missing user code fails validation with -53. The save path reports a zero unit
                // as -43 and a service VAT rate of 0.20, against the service's 0.18, as -65.
                Assert.Equal(-53, Assert.Throws<MyException>(() => StokHarUtils.stokHarBilgiValidate(b, c)).HataKodu);
                b = YeniBelge();
                b.Baslik.alsatbirimid = 0;
                Assert.Equal(-43, Assert.Throws<MyException>(() => StokHarUtils.StstokHarBilgiSakla(b, c)).HataKodu);
                b = YeniBelge();
                b.Hareketler[1].kdvorani = 0.20m;
                Assert.Equal(-65, Assert.Throws<MyException>(() => StokHarUtils.StstokHarBilgiSakla(b, c)).HataKodu);
                b = YeniBelge();
                b.IslemUserKodu = "baska912";
                // A user without a row in the unit's document authorizations fails with a
                // validation exception rather than an error code.
                Assert.Throws<MyValidationException>(() => StokHarUtils.StstokHarBilgiSakla(b, c));

                b = YeniBelge();
                b.Baslik.sttevkifattanimid = 9121;
                // The save fills in the new header id, which the reload below uses.
                Assert.Equal(0, StokHarUtils.StstokHarBilgiSakla(b, c));
                int id = b.Baslik.ststokharbaslikid;

                StStokHarBilgi y = new StokHarUtils().StStokHarBilgiYukle(id, c);
                Assert.Equal("Giriş 912", y.Baslik.aciklama);
                Assert.Equal("t912", y.Baslik.acuserkodu);
                Assert.Equal(9120000001L, y.Baslik.belgeno);
                Assert.Equal(9121, y.Baslik.sttevkifattanimid);
                // The reloaded total is 178 − 14 withholding = 164. The goods line carries its
                // stock code, while the service line has no stock code but a service code.
                Assert.Equal(164m, y.Baslik.toptutar);
                Assert.Equal(new[] { "T912-002", null }, y.Hareketler.OrderBy(h => h.satirno).Select(h => h.stokkodu));
                Assert.Equal("HZ912", y.Hareketler.Single(h => h.satirtipi == 2).hizmetKodu);
                Assert.Equal(9121, y.Hareketler[0].tevkifatmhhesaptanimid);
                Assert.Equal(0m, y.Hareketler.Single(h => h.satirtipi == 1).cikismiktar);
                Assert.Equal(9121, y.Baslik.BelgeTipi.belgeTipId);

                // changed: one line's price, one line removed, one added
                y.IslemKodu = StStokHarIslemKodlari.Guncelle;
                y.IslemUserKodu = "t912";
                StStokHar mal = y.Hareketler.Single(h => h.satirtipi == 1), hizmet = y.Hareketler.Single(h => h.satirtipi == 2);
                mal.birimfiyat = 20;
                mal.dbIslem = DBIslemKodu.Modified;
                hizmet.dbIslem = DBIslemKodu.Deleted;
                y.Hareketler.Add(new StStokHar(y) { satirno = 3, satirtipi = 1, ststokid = 9121, girismiktar = 1, birimfiyat = 5, kdvorani = 0, kdv = 0, otv = 0, dbIslem = DBIslemKodu.Added });
                Assert.Equal(0, StokHarUtils.StstokHarBilgiSakla(y, c));
                // An update records the changing user in deguserkodu.
                Assert.Equal("t912", Deger("select deguserkodu from st_stok_har_baslik where ststokharbaslikid = " + id));
                Assert.Equal("80,5", Deger("select string_agg(aratoplam::text, ',' order by satirno) from st_stok_har where ststokharbaslikid = " + id));
            }
        }

        [Fact]
        public void Belge_tipleri_depolar_ve_hizmetler()
        {
            // Sets a unit price on the document type so the loader can be seen reading it.
            Db.Calistir("update belge_tipleri set birimfiyat = 12.5 where belgetipid = 9121");
            using (var c = Db.Baglan())
            {
                var bt = new BelgeUtils.BelgeTipleri(9121, c);
                Assert.Equal("STOK GİRİŞ 912", bt.belgeTipAdi);
                Assert.Equal(12.5m, bt.birimfiyat);
                // Type 9121 has hesaptipi 1 and hesap type 'A'. It reports the current-account
                // kind for both the account check and the header.
                Assert.Equal(1, bt.HesapTipiCari());
                Assert.Equal(0, bt.HesapTipiKasa());
                Assert.Equal(prj1.utils.Sabitler.Muhasebe.HesapTipleri.cari, bt.CariHarBaslikHesapTipi());
                Assert.True(bt.GiderAracAktif() && bt.GiderCariAktif() && !bt.GiderPersonelAktif());
                // With 0 as the second argument, the screen type is the type's own ekrantipi of 2.
                Assert.Equal(2, BelgeUtils.EkranTipiBul(bt, 0, c));
                var zimmet = new BelgeUtils.BelgeTipleri(9122, c);
                Assert.Equal(2, zimmet.cariBorcAlacak);
                // "B": the header takes the credit type (kasa), the detail the debit type (cari)
                Assert.Equal(prj1.utils.Sabitler.Muhasebe.HesapTipleri.kasa, zimmet.CariHarBaslikHesapTipi());
                Assert.Equal(prj1.utils.Sabitler.Muhasebe.HesapTipleri.cari, zimmet.CariHarDetayHesapTipi());
                // An unknown id gives an object whose belgeTipId is -1 instead of an exception.
                Assert.Equal(-1, new BelgeUtils.BelgeTipleri(9129, c).belgeTipId);

                // Group 9121 grants t912 read, add and change rights on type 9123, but not delete.
                // Type 9121 has no group row, so t912 gets no add right there.
                Db.Calistir(@"insert into kull_grup_ind (kullgrupid, userkodu) values (9121, 't912');
                    insert into guven_kull_grup_belge_yetki (belgetipid, kullgrupid, ekle, duzenle, oku, sil, talepsizkayit) values (9123, 9121, 1, 1, 1, 0, 0);");
                string once = GuvenlikUtil.LoggedUser;
                GuvenlikUtil.LoggedUser = "t912";
                BelgeUtils.StdBelgeYetkileri y = new BelgeUtils.BelgeTipleri(9123, c).CariBelgeYetkileri;
                BelgeUtils.StdBelgeYetkileri yok = new BelgeUtils.BelgeTipleri(9121, c).CariBelgeYetkileri;
                // The logged user is restored before the assertions run, so a failing assertion
                // here cannot leave t912 in place for later tests.
                GuvenlikUtil.LoggedUser = once;
                Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { y.Oku, y.Ekle, y.Deg, y.Sil });
                Assert.Equal(0, yok.Ekle);

                // Clears the depot cache so the lookups read the seeded rows. The second lookup of
                // 9121 returns the cached instance.
                StokDepoUtils.DepoListReset();
                StokDepoUtils.DepoBilgi d = StokDepoUtils.DepoBilgiAl(9121, c);
                Assert.Equal("ANA DEPO 912", d.stDepoAdi);
                // Depot 9121 stores eksicalisir as null and reads as true, while depot 9122 stores
                // 0 and reads as false.
                Assert.True(d.eksiCalisir);
                Assert.True(d.girisCikisEslestir);
                Assert.Same(d, StokDepoUtils.DepoBilgiAl(9121, c));
                Assert.Null(StokDepoUtils.DepoBilgiAl(9129, c));
                Assert.False(StokDepoUtils.DepoBilgiAl(9122, c).eksiCalisir);
                // Addresses come back sorted by name, A-1 before B-1, although they were inserted
                // the other way round. That puts 91202 (B-1) at index 1. An unknown address id
                // gives null.
                Assert.Equal(new[] { "A-1", "B-1" }, d.DepoAdresleri.Select(a => a.StDepoAdresAdi));
                Assert.Equal(1, d.GetDepoAdresIndex(91202));
                Assert.Null(d.GetDepoAdres(91209));

                HizmetUtils.HizmetBilgi h = HizmetUtils.HizmetBilgiAl(9121, c);
                Assert.Equal("HZ912", h.hizmetKodu);
                Assert.Equal(0.18m, h.kdvOrani);
                Assert.Null(HizmetUtils.HizmetBilgiAl(9129, c));
                // For company 1 the stored code M-HZ912 resolves to the service. For company 2,
                // which has no stored code, the plain service code resolves instead. An unknown
                // code gives -1.
                Assert.Equal(9121, HizmetUtils.DorlariaKodundanHizmetIdBul(1, "M-HZ912", c));
                Assert.Equal(9121, HizmetUtils.DorlariaKodundanHizmetIdBul(2, "HZ912", c));
                Assert.Equal(-1, HizmetUtils.DorlariaKodundanHizmetIdBul(1, "YOK912", c));
            }
        }
    }
}
