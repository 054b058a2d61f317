/*
 * Tests market vehicle loading and driver saving against seeded rows. Hazirla's script deletes and
 * then reinserts a fixed set of rows: lookup rows, a driver, a tractor linked to a trailer and
 * that driver, and a lone tractor. Each test therefore starts from the same state whatever earlier
 * runs left behind. The load test builds PiyasaUtils.PysAracSet from the tractor, the trailer and
 * the driver, and expects the same linked set each way. It then checks a vehicle with no links and
 * an id with no row. The save test adds a driver by name and reads it back through
 * PiyasaUtils.PysSoforBilgiAl and a direct query.
 */
using System;
using System.Data;
using MeldeVik.piyasa;
using Npgsql;
using prj1;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>Market vehicles: tractor 91601 with trailer 91602 and driver 91611, tractor 91603 alone.</summary>
    public class PiyasaTests
    {
        /// <summary>
        /// Each delete covers the same fixed ids as the inserts, so the script can run any number
        /// of times. The driver delete also matches the surname the save test uses, which clears
        /// drivers that test created under generated ids.
        /// </summary>
        static void Hazirla()
        {
            Db.Genel.ToString();
            Db.Calistir(@"
                delete from pys_araclar where pysaracid between 91601 and 91603;
                delete from pys_soforler where pyssoforid = 91611 or soyadi = 'Piyasa T10';
                delete from web_iller where webilid = 91621;
                delete from web_ilceler where webilceid = 91631;
                delete from arac_cinsleri where araccinsid = 91641;
                delete from arac_markalari where aracmarkaid = 91642;
                insert into arac_cinsleri (araccinsid, araccinsadi) values (91641, 'Çekici');
                insert into arac_markalari (aracmarkaid, aracmarkaadi) values (91642, 'Marka');
                insert into web_iller (webilid, webiladi) values (91621, 'İzmir');
                insert into web_ilceler (webilceid, webilceadi) values (91631, 'Bornova');
                insert into pys_soforler (pyssoforid, adi, soyadi, pyssofordurumkodu, ehl_verildigisehirid, webilceid, ehl_belgeno)
                    values (91611, 'Hasan', 'Yol', 10, 91621, 91631, 'E-1');
                insert into pys_araclar (pysaracid, plaka, aracturid, pysaracdurumkodu, pysromorkaracid, pyssoforid, araccinsid, aracmarkaid, model) values
                    (91601, 'T10 PS 01', 1, 10, 91602, 91611, 91641, 91642, '2019'),
                    (91602, 'T10 PS 02', 2, 50, null, null, null, null, '2017'),
                    (91603, 'T10 PS 03', 1, 100, null, null, null, null, null);");
        }

        [Fact]
        public void PysAracSet_cekici_dorse_ve_soforu_birlikte_yukler()
        {
            Hazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                // With first argument 1 and the tractor's id, yuklenenTip is expected to be 1.
                // Reaching the same set from the trailer, or with first argument 2 from the
                // driver, gives 2 below.
                var s = new PiyasaUtils.PysAracSet(1, 91601, c);
                Assert.Equal(1, s.yuklenenTip);
                Assert.Equal("T10 PS 01", s.Arac.Plaka);
                Assert.Equal("Marka", s.Arac.markaAdi);
                Assert.Equal("Çekici", s.Arac.aracCinsAdi);
                // Status codes come back as names: the tractor's 10 is expected as Sağlam and the
                // trailer's 50 as Bilinmiyor. The driver's province and district names are joined
                // in through its two id columns.
                Assert.Equal("Sağlam", s.Arac.DurumAdi);
                Assert.Equal(91602, s.Romork.pysAracId);
                Assert.Equal("Bilinmiyor", s.Romork.DurumAdi);
                Assert.Equal("Hasan", s.Sofor.Adi);
                Assert.Equal("İzmir", s.Sofor.web_iladi);
                Assert.Equal("Bornova", s.Sofor.web_ilceadi);
            }

            // From the trailer or the driver, with the shared connection.
            var d = new PiyasaUtils.PysAracSet(1, 91602, null);
            Assert.Equal(2, d.yuklenenTip);
            Assert.Equal(91601, d.Arac.pysAracId);
            Assert.Equal(91611, d.Sofor.pysSoforId);
            var f = new PiyasaUtils.PysAracSet(2, 91611, null);
            Assert.Equal(2, f.yuklenenTip);
            Assert.Equal(91601, f.Arac.pysAracId);
            Assert.Equal(91602, f.Romork.pysAracId);

            // The lone tractor's status 100 reads as Bloke. Its trailer and driver columns are
            // null, so Romork and Sofor stay null instead of loading empty objects.
            var y = new PiyasaUtils.PysAracSet(1, 91603, null);
            Assert.Equal("Bloke", y.Arac.DurumAdi);
            Assert.Null(y.Romork);
            Assert.Null(y.Sofor);
            // An id with no row gives yuklenenTip 0 and a null Arac rather than an exception.
            var n = new PiyasaUtils.PysAracSet(1, 91699, null);
            Assert.Equal(0, n.yuklenenTip);
            Assert.Null(n.Arac);
        }

        [Fact]
        public void PysSoforKaydet_yeni_soforu_bilinmiyor_durumuyla_kaydeder()
        {
            Hazirla();
            int id = PiyasaUtils.PysSoforKaydet("Deneme", "Piyasa T10");
            Assert.True(id > 0);
            PiyasaUtils.ClsPysSoforBilgi s = PiyasaUtils.PysSoforBilgiAl(id);
            Assert.Equal("Deneme", s.Adi);
            // Only a name and surname are passed, and the stored status is expected to read as
            // Bilinmiyor.
            Assert.Equal("Bilinmiyor", s.DurumAdi);
            using (NpgsqlConnection c = Db.Baglan())
            {
                DataRow r = MyDBUtils.GetAsTable("select aktif, aczaman from pys_soforler where pyssoforid = " + id, c).Rows[0];
                Assert.Equal(1, r["aktif"]);
                // aktif is expected to be 1 and aczaman to be near now. The five-minute window
                // tolerates a clock difference between the test host and the database.
                Assert.True(Math.Abs(((DateTime)r["aczaman"] - DateTime.Now).TotalMinutes) < 5);
            }
        }
    }
}
