/*
 * Tests the personnel transport helpers in PTUtils against one seeded customer. Hazirla's script
 * deletes child rows before their parents and then rebuilds the data. That data is two account
 * cards, a service type, a vehicle type, four routes, tariff lines with prices, a rented vehicle
 * with contract and driver, an owned vehicle on a route, a trip time, and one trip with two
 * operation rows. The tariff lines are laid out to reach each matching case: one plain line on
 * route 91007, two plain lines on 91009, age limits on 91008 and distance ranges on 91006. The
 * tests cover copying a day's trips, tariff and contract lookup, trip status from operation rows,
 * and the YukleArgs lookups.
 */
using System;
using System.Data;
using System.Linq;
using MeldeVik.personeltasima;
using Npgsql;
using prj1;
using prj1.utils;
using Xunit;
using static prj1.utils.Sabitler.PersonelTasima;

namespace MeldeVik.Tests
{
    /// <summary>Personnel transport: customer 91001, supplier 91002, service 91003, routes 91007-91009.</summary>
    public class UlasimTests
    {
        /// <summary>
        /// Operations are deleted through the customer's trips rather than by fixed ids. Rows that
        /// GunKopyala created under new ids are cleared too, and the delete runs before the trip
        /// delete that those rows reference.
        /// </summary>
        static void Hazirla()
        {
            Db.Calistir(@"
                delete from pt_servis_operasyon where ptservisid in (select ptservisid from pt_servisler where musterikartkodu = 91001);
                delete from pt_servisler where musterikartkodu = 91001;
                delete from pt_trf_musteri_hat_fiyatlari where pttrfmusterihatfiyatid between 91030 and 91039;
                delete from pt_trf_musteri_hatlari where pttrfmusterihatid between 91020 and 91029;
                delete from pt_trf_musteriler where pttrfmusteriid = 91010;
                delete from pt_arac_kira_sozlesmeleri where ptarackirasozlesmeid = 91211;
                delete from arac_kira_sozlesmeleri where arackirasozlesmeid = 91201;
                delete from pt_arac_hatlari where ptarachatid = 91221;
                delete from araclar where aracid in (91101, 91102);
                delete from hesap_kartlari where hesapkartkodu in (91001, 91002);
                delete from nak_hizmet_tipleri where nakhizmettipid = 91003;
                delete from talep_arac_tipleri where taleparactipid = 91004;
                delete from pt_hatlar where pthatid between 91006 and 91009;
                delete from pys_soforler where pyssoforid = 91301;
                delete from pt_sefer_saat_tanimlari where ptsefersaattanimid = 91501;

                insert into hesap_kartlari (hesapkartkodu, hesapkartadi, musterikodu) values
                    (91001, 'Deneme Fabrika', 'M91001'), (91002, 'Deneme Turizm', 'T91002');
                insert into nak_hizmet_tipleri (nakhizmettipid, nakhizmettipadi, personeltasima, ptsefertalepsayi)
                    values (91003, 'Personel Servisi', 1, 1);
                insert into talep_arac_tipleri (taleparactipid, adi) values (91004, 'Midibüs');
                insert into pt_hatlar (pthatid, pthatadi) values (91006, 'Hat 6'), (91007, 'Hat 7'), (91008, 'Hat 8'), (91009, 'Hat 9');
                insert into pt_trf_musteriler (pttrfmusteriid, musterikartkodu, iptalkodu) values (91010, 91001, 0);
                insert into pt_trf_musteri_hatlari (pttrfmusterihatid, pttrfmusteriid, nakhizmettipid, pthatid, ptpuantajtipid, yas, iptalkodu) values
                    (91020, 91010, 91003, 91007, 2, null, 0),
                    (91021, 91010, 91003, 91009, 2, null, 0), (91022, 91010, 91003, 91009, 2, null, 0),
                    (91023, 91010, 91003, 91008, 2, 3, 0), (91024, 91010, 91003, 91008, 2, 5, 0), (91025, 91010, 91003, 91008, 2, 8, 0);
                insert into pt_trf_musteri_hatlari (pttrfmusterihatid, pttrfmusteriid, nakhizmettipid, pthatid, ptpuantajtipid, minmesafe, maxmesafe, iptalkodu) values
                    (91026, 91010, 91003, 91006, 2, 0, 50, 0), (91027, 91010, 91003, 91006, 2, 51, 100, 0);
                insert into pt_trf_musteri_hat_fiyatlari (pttrfmusterihatfiyatid, pttrfmusterihatid, taleparactipid, fiyat, parabirimi,
                    odenecekfiyat, odenecekparabirimi, iptalkodu) values
                    (91030, 91020, 91004, 1500, 'TL', 1200, 'TL', 0), (91031, 91021, 91004, 700, 'TL', 600, 'TL', 0),
                    (91032, 91022, 91004, 800, 'TL', 700, 'TL', 0), (91033, 91023, 91004, 1000, 'TL', 900, 'TL', 0),
                    (91034, 91024, 91004, 1100, 'TL', 1000, 'TL', 0), (91035, 91025, 91004, 1200, 'TL', 1100, 'TL', 0),
                    (91036, 91026, 91004, 400, 'TL', 300, 'TL', 0), (91037, 91027, 91004, 650, 'TL', 500, 'TL', 0);
                insert into pys_soforler (pyssoforid, adi, soyadi) values (91301, 'Ali', 'Veli');
                insert into araclar (aracid, plaka, mulkiyet, ozmaldurum, kiraliksirketcarikodu, taleparactipid, model) values
                    (91101, 'T10 PT 01', 'K', null, 91002, 91004, 2020), (91102, 'T10 PT 02', 'Ö', 1, null, 91004, 2019);
                insert into arac_kira_sozlesmeleri (arackirasozlesmeid, aracid, sozlesmetipi, aktif, pyssoforid)
                    values (91201, 91101, 4, 1, 91301);
                insert into pt_arac_kira_sozlesmeleri (ptarackirasozlesmeid, arackirasozlesmeid, musterihesapkartkodu, nakhizmettipid,
                    pthatid, ucret, parabirimi, iptalkodu) values (91211, 91201, 91001, 91003, 91007, 900, 'TL', 0);
                insert into pt_arac_hatlari (ptarachatid, aracid, musterihesapkartkodu, nakhizmettipid, pthatid, aktif)
                    values (91221, 91102, 91001, 91003, 91007, 1);
                insert into pt_sefer_saat_tanimlari (ptsefersaattanimid, defsaat) values (91501, '07:30');
                insert into pt_servisler (ptservisid, musterikartkodu, serviszamani, ptpuantajtipid, nakhizmettipid, formtipi, talepsayi,
                    ptdurumkodid, aracid, pthatid, ucret, parabirimi) values
                    (91401, 91001, '2024-03-05 08:05:07', 2, 91003, 3, 1, 20, 91101, 91007, 1500, 'TL');
                insert into pt_servis_operasyon (ptservisoperasyonid, ptservisid, aracid, kapionayuserkodu, ucretgider) values
                    (91411, 91401, 91101, 'ali', 900), (91412, 91401, 91102, null, 0);");
        }

        [Fact]
        public void GunKopyala_musterinin_seferlerini_operasyonlariyla_yeni_gune_kopyalar()
        {
            Db.Genel.ToString();
            Hazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                string msj = null;
                // Copies the customer's trips to the next day with user code "test". Plate T10 PT
                // 02 appears only on one of the trip's operation rows, not on the trip itself, and
                // the trip is still copied, so n is 1.
                int n = PTUtils.GunKopyala(new DateTime(2024, 3, 5), new DateTime(2024, 3, 6), 91001, "test", 2, "91003, x", "T10 PT 02", c, ref msj);
                Assert.Equal(1, n);
                DataTable yeni = MyDBUtils.GetAsTable(@"select s.serviszamani, s.acuserkodu, s.ucret,
                    (select count(*) from pt_servis_operasyon o where o.ptservisid = s.ptservisid) operasyon
                    from pt_servisler s where musterikartkodu = 91001 and ptservisid <> 91401", c);
                Assert.Equal(1, yeni.Rows.Count);
                // The copy keeps the time of day and changes only the date. It records the given
                // user code as creator, keeps the fee 1500 and brings both operation rows.
                Assert.Equal(new DateTime(2024, 3, 6, 8, 5, 7), yeni.Rows[0]["serviszamani"]);
                Assert.Equal("test", yeni.Rows[0]["acuserkodu"]);
                Assert.Equal(1500m, yeni.Rows[0]["ucret"]);
                Assert.Equal(2L, yeni.Rows[0]["operasyon"]);

                // No trip on that day, another plate: nothing to copy.
                Assert.Equal(0, PTUtils.GunKopyala(new DateTime(2024, 3, 4), new DateTime(2024, 3, 6), 91001, "test", 2, null, null, c, ref msj));
                // As with the day that has no trip, a plate found nowhere on the trip gives 0
                // rather than an error.
                Assert.Equal(0, PTUtils.GunKopyala(new DateTime(2024, 3, 5), new DateTime(2024, 3, 6), 91001, "test", 2, null, "YOK 00", c, ref msj));

                // A service list with no number in it: the statement fails, everything is rolled back.
                Assert.Equal(-1, PTUtils.GunKopyala(new DateTime(2024, 3, 5), new DateTime(2024, 3, 7), 91001, "test", 2, "x", null, c, ref msj));
                // Failure returns -1 with the database error text in msj. The count of 2 is the
                // seeded trip plus the earlier copy, so no row for the later target day is left
                // behind.
                Assert.Contains("syntax", msj);
                Assert.Equal(2L, MyDBUtils.GetAsTable("select count(*) from pt_servisler where musterikartkodu = 91001", c).Rows[0][0]);
            }
        }

        [Fact]
        public void TarifeBul_hat_fiyatini_ve_hattaki_araclari_bulur()
        {
            Db.Genel.ToString();
            Hazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                string hata = null;
                // On route 91007 one plain line matches. Price 1500 and payable 1200 come from
                // price row 91030, with the route name, vehicle type name and customer code joined
                // in. yasaBagli is 0 because the line has no age limit.
                PTTarifeBilgi t = PTUtils.TarifeBul(91001, 91003, 91007, 91004, 2, null, null, c, 1, ref hata);
                Assert.NotNull(t);
                Assert.Equal(1500m, t.fiyat);
                Assert.Equal(1200m, t.odenecekFiyat);
                Assert.Equal(91030, t.ptTarifeMusteriHatFiyatId);
                Assert.Equal("Hat 7", t.ptHatAdi);
                Assert.Equal("Midibüs", t.talepAracTipAdi);
                Assert.Equal("M91001", t.musteriKodu);
                Assert.Equal(0, t.yasaBagli);

                // The rented vehicle of the route's contract and the company's own vehicle on the route.
                t.conn = c;
                PTAracSozlesme s = Assert.Single(t.Sozlesmeler);
                Assert.Equal(91101, s.aracId);
                Assert.Equal(900m, s.ucret);
                Assert.Equal(91002, s.tedarikciHesapKartKodu);
                Assert.Equal("T91002", s.tedarikciMusteriKodu);
                Assert.Equal("Ali Veli", s.sofor);
                Assert.Equal(91102, Assert.Single(t.OzmalAracList).aracId);
                // The two vehicles are counted together, and the rented one comes first.
                // IlkUygunAracId therefore gives 91101, and the plate list joins both plates with
                // a comma and no space.
                Assert.Equal(2, t.uygunAracSayisi());
                Assert.Equal(91101, t.IlkUygunAracId());
                Assert.Equal("T10 PT 01,T10 PT 02", t.SozlesmeliAracPlakalari());

                // By age: the line with the smallest age limit at or above the vehicle's age.
                PTTarifeBilgi y = PTUtils.TarifeBul(91001, 91003, 91008, 91004, 2, null, 4, c, 1, ref hata);
                Assert.Equal(1100m, y.fiyat);
                Assert.Equal(5m, y.yas);
                Assert.Equal(1, y.yasaBagli);

                // By distance: the line whose range holds the trip's 75 km.
                Assert.Equal(650m, PTUtils.TarifeBul(91001, 91003, 91006, 91004, 2, 75m, null, c, 1, ref hata).fiyat);

                // Two plain lines for one route, and a missing route: no tariff.
                Assert.Null(PTUtils.TarifeBul(91001, 91003, 91009, 91004, 2, null, null, c, 1, ref hata));
                Assert.Equal("Şartları sağlayan Birden fazla geçerli teklif bulundu.", hata);
                Assert.Null(PTUtils.TarifeBul(91001, 91003, 0, 91004, 2, null, null, c, 1, ref hata));
            }
        }

        [Fact]
        public void AracSozlesmeleri_aracin_hattaki_kira_sozlesmelerini_verir()
        {
            Db.Genel.ToString();
            Hazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                // Only the contract for this vehicle on route 91007, with this service type and
                // customer, is returned. It carries both contract ids, the fee, the supplier from
                // the vehicle's rental account and the driver id from the rental contract. On
                // route 91008 the result is empty, not null.
                PTAracSozlesme s = Assert.Single(PTUtils.AracSozlesmeleri(91101, 91007, 91003, 91001, c));
                Assert.Equal("T10 PT 01", s.plaka);
                Assert.Equal(91201, s.aracKiraSozlesmeId);
                Assert.Equal(91211, s.ptAracKiraSozlesmeId);
                Assert.Equal(900m, s.ucret);
                Assert.Equal(91002, s.tedarikciHesapKartKodu);
                Assert.Equal("T91002", s.tedarikciMusteriKodu);
                Assert.Equal(91301, s.pysSoforId);
                Assert.Empty(PTUtils.AracSozlesmeleri(91101, 91008, 91003, 91001, c));
            }
        }

        [Fact]
        public void ServisDurumBelirle_seferin_durumunu_operasyon_satirlarindan_bulur()
        {
            Db.Genel.ToString();
            Hazirla();
            PTUtils.TbHizmetler = null;
            using (NpgsqlConnection c = Db.Baglan())
            {
                DataTable baslik = MyDBUtils.GetAsTable("select * from pt_servisler where ptservisid = 91401", c);
                // The extra null ptdurumkodadi column gives ServisDurumBelirle somewhere to write
                // each operation row's status name, as checked below.
                DataTable detay = MyDBUtils.GetAsTable(@"select o.*, null::text ptdurumkodadi from pt_servis_operasyon o
                    where ptservisid = 91401 order by ptservisoperasyonid", c);
                // The trip's result is operasyon. The operation row with a kapionayuserkodu value
                // gets status 30 named OPER-ONAY, and the row without one gets 20 named OPERASYON.
                // Both are written into the detail table.
                Assert.Equal(SiparisDurumKodlari.operasyon, PTUtils.ServisDurumBelirle(this, baslik.Rows[0], detay));
                Assert.Equal(new object[] { 30, 20 }, detay.Rows.Cast<DataRow>().Select(r => r["ptdurumkodid"]));
                Assert.Equal(new object[] { "OPER-ONAY", "OPERASYON" }, detay.Rows.Cast<DataRow>().Select(r => r["ptdurumkodadi"]));

                // No operation rows yet: still a request. A standard puantaj closes the trip.
                Assert.Equal(SiparisDurumKodlari.talep, PTUtils.ServisDurumBelirle(this, baslik.Rows[0], detay.Clone()));
                // Puantaj type 1 instead of 2 gives kapandi even though operation rows exist.
                baslik.Rows[0]["ptpuantajtipid"] = 1;
                Assert.Equal(SiparisDurumKodlari.kapandi, PTUtils.ServisDurumBelirle(this, baslik.Rows[0], detay));

                // Loaded without a status and given one since: the stored status counts as none.
                baslik.Rows[0]["ptpuantajtipid"] = 2;
                // AcceptChanges makes DBNull the row's original status, and the current status
                // then becomes 20. With no detail table passed, the expected result is yok.
                baslik.Rows[0]["ptdurumkodid"] = DBNull.Value;
                baslik.AcceptChanges();
                baslik.Rows[0]["ptdurumkodid"] = 20;
                Assert.Equal(SiparisDurumKodlari.yok, PTUtils.ServisDurumBelirle(this, baslik.Rows[0], null));
            }
        }

        [Fact]
        public void YukleArgs_sefer_saatini_ve_hat_adini_okur()
        {
            Db.Genel.ToString();
            Hazirla();
            // Known ids give the stored trip time and route name. Unknown ids give the default
            // time 08:00 and a null route name.
            PTUtils.YukleArgs a = new PTUtils.YukleArgs { SeferSaatTanimId = 91501, PTHatId = 91007 };
            Assert.Equal("07:30", a.seferSaatTanimDefSaat);
            Assert.Equal("Hat 7", a.ptHatAdi);
            PTUtils.YukleArgs b = new PTUtils.YukleArgs { SeferSaatTanimId = 91599, PTHatId = 91099 };
            Assert.Equal("08:00", b.seferSaatTanimDefSaat);
            Assert.Null(b.ptHatAdi);
        }
    }
}
