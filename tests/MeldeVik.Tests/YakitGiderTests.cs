/*
 * Tests fuel depot summaries and business expense payments against seeded rows. YakitHazirla sets
 * unit price rounding to two places and rebuilds two stock items, a fuel depot, a material depot
 * and three movements on the fuel depot: a fill, a withdrawal and a later fill. Each movement is
 * split into fuel and two additive parts. The fuel tests read totals and the last fill price as of
 * a time or a movement. The expense test seeds details with different repeat rules and expects the
 * payment check to add one payment per qualifying detail, once.
 */
using System;
using System.Data;
using System.Linq;
using MeldeVik.utils;
using Npgsql;
using prj1;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>Fuel (depot T10D1) and business expenses (expenses 92501-92502).</summary>
    public class YakitGiderTests
    {
        static void YakitHazirla()
        {
            Db.Genel.ToString();
            // With two decimal places set here, the summary's unit price below comes out as 29.53.
            Db.Genel.ayarlar.yakit.YAKIT_BIRIMFIYAT_KESIR = 2;
            Db.Calistir(@"
                delete from yakit_har where depokodu = 'T10D1';
                delete from depolar where depokodu in ('T10D1', 'T10D2');
                delete from stoklar where stokkodu in ('92301', '92302');
                insert into stoklar (stokkodu, stokadi) values ('92301', 'Motorin'), ('92302', 'AdBlue');
                insert into depolar (depokodu, depoadi, tur, yakitstokkodu, katkistokkodu, katkistokkodu2, sorumlupersid) values
                    ('T10D1', 'Akaryakıt Deposu', 2, '92301', '92302', null, 91891), ('T10D2', 'Malzeme Deposu', 1, null, null, null, null);
                insert into yakit_har (yakitharid, depokodu, islemzamani, giriscikis, yakitharislemtipi, miktar, yakitmiktar, katkimiktar,
                    katkimiktar2, tutar, yakittutar, katkitutar, katkitutar2, yenibirimfiyat, yeniyakitorani, yeniyakitbirimfiyat) values
                    (92401, 'T10D1', '2024-03-01 10:00', 1, 1, 1050, 1000, 40, 10, 31000, 30000, 800, 200, 29.5238, 0.9524, 30),
                    (92402, 'T10D1', '2024-03-05 12:00', 2, 2, 200, 190, 8, 2, 5900, 5700, 160, 40, null, null, null),
                    (92403, 'T10D1', '2024-03-10 09:00', 1, 7, 525, 500, 20, 5, 16500, 16000, 400, 100, 30.10, 0.9524, 30.5);");
        }

        [Fact]
        public void GetYakitOzetList_deponun_o_zamana_kadarki_toplamlarini_verir()
        {
            YakitHazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                // Up to this time, 1050 litres in minus 200 out gives 850, with fuel 1000 - 190 =
                // 810 and additives 50 - 10 = 40. Value is 31000 - 5900 = 25100, and 25100 / 850 =
                // 29.529..., rounded to 29.53. The fuel ratio is 810 / 850.
                YakitUtils.YakitDepoOzetCls o = YakitUtils.GetYakitOzetList("T10D1", new DateTime(2024, 3, 6), null, c).Single();
                Assert.Equal(850m, o.Miktar);
                Assert.Equal(810m, o.yakitMiktar);
                Assert.Equal(40m, o.katkiMiktar + o.katkiMiktar2);
                Assert.Equal(25100m, o.Tutar);
                Assert.Equal(29.53m, o.BirimFiyat);
                Assert.Equal(810m / 850m, o.YakitOrani);

                // The selected movement and those after it are left out.
                YakitUtils.YakitDepoOzetCls s = YakitUtils.GetYakitOzetList("T10D1", new DateTime(2024, 3, 5, 12, 0, 0), 92402, c).Single();
                Assert.Equal(1050m, s.Miktar);
                // Before any movement all totals are zero, and unit price and ratio come back as 0
                // instead of failing on division by zero.
                YakitUtils.YakitDepoOzetCls bos = YakitUtils.GetYakitOzetList("T10D1", new DateTime(2024, 2, 1), null, c).Single();
                Assert.Equal(0m, bos.BirimFiyat);
                Assert.Equal(0m, bos.YakitOrani);
            }
        }

        [Fact]
        public void GetYakitLitreFiyati_son_dolumun_birim_fiyatini_verir()
        {
            YakitHazirla();
            // The price is the yenibirimfiyat of the last fill up to the given time. That is
            // 29.5238 after the first fill, and 30.10 once the time equals the second fill's time
            // exactly, so a fill at that same moment counts. Before any fill it is 0.
            Assert.Equal(29.5238m, YakitUtils.GetYakitLitreFiyati("T10D1", new DateTime(2024, 3, 6), 0));
            Assert.Equal(30.10m, YakitUtils.GetYakitLitreFiyati("T10D1", new DateTime(2024, 3, 10, 9, 0, 0), 0));
            Assert.Equal(0m, YakitUtils.GetYakitLitreFiyati("T10D1", new DateTime(2024, 2, 1), 0));
        }

        [Fact]
        public void DepoDolumBilgisi_son_dolumu_ve_toplamlari_bulur()
        {
            YakitHazirla();
            // The DateTime? cast selects the time-based constructor; the overload taking 92403
            // below starts from a movement.
            var z = new YakitUtils.DepoDolumBilgisiCls("T10D1", (DateTime?)new DateTime(2024, 3, 6), 0);
            z.VeriYukle();
            Assert.True(z.KayitBulundu);
            Assert.Equal(29.5238m, z.yeniBirimFiyat);
            Assert.Equal(850m, z.miktar);
            Assert.Equal(25100m, z.tutar);

            // From a movement: the fill before it and the totals before it.
            var h = new YakitUtils.DepoDolumBilgisiCls("T10D1", 92403, 1);
            h.VeriYukle();
            Assert.True(h.KayitBulundu);
            Assert.Equal(29.5238m, h.yeniBirimFiyat);
            Assert.Equal(850m, h.miktar);

            // With no time, the latest fill and every movement count: 1050 - 200 + 525 = 1375.
            var son = new YakitUtils.DepoDolumBilgisiCls("T10D1", (DateTime?)null, 0);
            son.VeriYukle();
            Assert.Equal(30.10m, son.yeniBirimFiyat);
            Assert.Equal(1375m, son.miktar);

            // KayitBulundu is false for an id with no movement, checked here without a VeriYukle
            // call.
            var yok = new YakitUtils.DepoDolumBilgisiCls("T10D1", 92499, 1);
            Assert.False(yok.KayitBulundu);
        }

        [Fact]
        public void YakitDepoBilgi_yakit_deposunu_stok_adlariyla_okur()
        {
            YakitHazirla();
            // The tur 2 depot is found and the tur 1 depot is not. The fuel and first additive
            // stock codes resolve to their stock names, and the null second additive code stays
            // null.
            var d = new YakitUtils.YakitDepoBilgiCls("T10D1");
            Assert.True(d.bulundu);
            Assert.Equal("Akaryakıt Deposu", d.depoAdi);
            Assert.Equal(92301, d.yakitStokKodu);
            Assert.Equal("Motorin", d.yakitAdi);
            Assert.Equal("AdBlue", d.katkiAdi);
            Assert.Null(d.katkiStokKodu2);
            Assert.Equal(91891, d.sorumluPersId);
            Assert.False(new YakitUtils.YakitDepoBilgiCls("T10D2").bulundu);
        }

        [Fact]
        public void IsletmeOdemeListesiKontrol_donemin_odemesini_bir_kez_ekler()
        {
            Db.Genel.ToString();
            // Of the five details, only 92511 and 92514 qualify. 92512 is inactive, 92513 belongs
            // to the other expense, which is itself inactive, and 92515 starts 30 days in the
            // future.
            Db.Calistir(@"
                delete from isletme_odemeleri where isletmegiderdetayid between 92511 and 92519;
                delete from isletme_gider_detaylari where isletmegiderdetayid between 92511 and 92519;
                delete from isletme_giderleri where isletmegiderid in (92501, 92502);
                insert into isletme_giderleri (isletmegiderid, isletmegideradi, aktif, isletmegidercinsid, masrafmid) values
                    (92501, 'Depo Kirası', 1, 2, 91731), (92502, 'Eski Kira', 0, 2, null);
                insert into isletme_gider_detaylari (isletmegiderdetayid, isletmegiderid, aktif, tutar, ektutar, parabirimi, baslzamani,
                    tekrarzamanbirimid, aralik, islemaygunu, islemhaftagunu, islemsaati) values
                    (92511, 92501, 1, 10000, 500, 'TL', '2024-01-15', 70, 1, 20, null, '09:00'),
                    (92512, 92501, 0, 99, 0, 'TL', '2024-01-15', 70, 1, 20, null, null),
                    (92513, 92502, 1, 99, 0, 'TL', '2024-01-15', 70, 1, 20, null, null),
                    (92514, 92501, 1, 750, 0, 'EUR', '2024-01-01', 60, 2, null, 5, null),
                    (92515, 92501, 1, 99, 0, 'TL', now() + interval '30 days', 70, 1, null, null, null);");
            // The second call also returns 0, and still only two payment rows exist, so a period
            // that already has a payment is not added again.
            Assert.Equal(0, IsletmeGiderUtils.IsletmeOdemeListesiKontrol(this, 92501));
            Assert.Equal(0, IsletmeGiderUtils.IsletmeOdemeListesiKontrol(this, 92501));
            using (NpgsqlConnection c = Db.Baglan())
            {
                DataTable t = MyDBUtils.GetAsTable(@"select isletmegiderdetayid, tarih, donemkodu, tutar, ektutartl, parabirimi, odendi
                    from isletme_odemeleri where isletmegiderdetayid between 92511 and 92519 order by 1", c);
                Assert.Equal(2, t.Rows.Count);
                DateTime bugun = DateTime.Today;
                // Monthly from 15 January, paid on the 20th at 09:00: the period that today falls in.
                DateTime ay = bugun.Day >= 15 ? new DateTime(bugun.Year, bugun.Month, 1) : new DateTime(bugun.Year, bugun.Month, 1).AddMonths(-1);
                Assert.Equal(ay.AddDays(19).AddHours(9), t.Rows[0]["tarih"]);
                Assert.Equal(ay.ToString("yyyy-MM"), t.Rows[0]["donemkodu"]);
                // Amount and extra amount are copied from the detail, the extra one into
                // ektutartl, and odendi starts at 0.
                Assert.Equal(10000m, t.Rows[0]["tutar"]);
                Assert.Equal(500m, t.Rows[0]["ektutartl"]);
                Assert.Equal(0, t.Rows[0]["odendi"]);
                // Every two weeks from Monday 1 January 2024, paid on the Friday.
                DateTime hafta = new DateTime(2024, 1, 1).AddDays((bugun - new DateTime(2024, 1, 1)).Days / 14 * 14);
                Assert.Equal(hafta.AddDays(4), t.Rows[1]["tarih"]);
                Assert.Equal(hafta.ToString("yyyy-MM-dd"), t.Rows[1]["donemkodu"]);
                Assert.Equal("EUR", t.Rows[1]["parabirimi"]);

                // Expense kind 2 reads back as IsletmeGiderCinsleri.bina along with the name and
                // masrafmid. An unknown id and -1 both give null rather than an exception.
                IsletmeGiderUtils.IsletmeGiderBilgi b = IsletmeGiderUtils.IsletmeGiderBilgiAl(92501, c, DateTime.Now);
                Assert.Equal("Depo Kirası", b.isletmeGiderAdi);
                Assert.Equal(IsletmeGiderUtils.IsletmeGiderCinsleri.bina, b.giderCinsi);
                Assert.Equal(91731, b.masrafmid);
                Assert.Null(IsletmeGiderUtils.IsletmeGiderBilgiAl(92599, c, DateTime.Now));
                Assert.Null(IsletmeGiderUtils.IsletmeGiderBilgiAl(-1, c, DateTime.Now));
            }
        }
    }
}
