/*
 * Tests DorlariaKomutUtils.YeniKomut, which queues an invoice-send command for a stock header. The
 * first test checks the new row's status, type, user and session, and that an earlier queued row
 * for the same header changes from status 10 to 5. The second test walks through the refusals: a
 * user without the integration right, a missing header, an already matched header and an over-long
 * invoice number. Every refusal returns Guid.Empty and sets Sonuc to -1, and none of them leaves a
 * row.
 */
using System;
using MeldeVik.Tests;
using MelneZa.melneZaUtils;
using prj1;
using prj1.utils;
using Xunit;

namespace MelneZa.Tests
{
    /// <summary>M1: queueing an invoice send (DorlariaKomutUtils.YeniKomut).</summary>
    public class YeniKomutTests
    {
        static DorlariaKomutArg Arg(int baslikId, Npgsql.NpgsqlConnection c)
        {
            // Each call gets a new argument object, because YeniKomut writes Sonuc and Mesaj back
            // into it.
            return new DorlariaKomutArg(DorlariaKomutTipleri.HizmetSatisFaturaGonder, baslikId) { Conn = c, genel = Db.Genel };
        }

        [Fact]
        public void Yeni_komut_kuyruga_girer_oncekini_iptal_eder()
        {
            Veri.Hazirla();
            Veri.Giris("M5_GONDER");
            using (var c = Db.Baglan())
            {
                // This row has no acuserkodu. It exists only so that the test can see its
                // durumkodid change once the new command is queued.
                Db.Calistir(@"insert into dorlaria.dorlaria_komutlari (mikrokomutid, komutuuid, komuttipid, ststokharbaslikid, durumkodid)
                    values (nextval('dorlaria.dorlaria_komutlari_seq'), 'eski-550001', 1, 550001, 10)");

                Guid uuid = DorlariaKomutUtils.YeniKomut(Arg(Veri.Baslik, c));

                Assert.NotEqual(Guid.Empty, uuid);
                var yeni = MyDBUtils.GetAsTable("select * from dorlaria.dorlaria_komutlari where komutuuid = '" + uuid + "'", c).Rows[0];
                Assert.Equal(10, Convert.ToInt32(yeni["durumkodid"]));
                Assert.Equal(1, Convert.ToInt32(yeni["komuttipid"]));
                Assert.Equal("M5_GONDER", yeni["acuserkodu"]);
                Assert.Equal(GuvenlikUtil.oturumid, Convert.ToInt32(yeni["oturumid"]));
                Assert.Equal(5, Convert.ToInt32(MyDBUtils.GetAsTable("select durumkodid from dorlaria.dorlaria_komutlari where komutuuid = 'eski-550001'", c).Rows[0][0]));
            }
        }

        [Fact]
        public void Yetkisiz_kullanici_eksik_eslesmis_ve_uzun_numarali_belge_reddedilir()
        {
            Veri.Hazirla();
            using (var c = Db.Baglan())
            {
                Veri.Giris("M5_YETKISIZ");
                var a = Arg(Veri.Baslik, c);
                // For the user without the right, the refusal comes with no message, unlike the
                // three header cases below.
                Assert.Equal(Guid.Empty, DorlariaKomutUtils.YeniKomut(a));
                Assert.Equal(-1, a.Sonuc);
                Assert.Null(a.Mesaj);

                Veri.Giris("M5_GONDER");
                foreach (var durum in new[] {
                    Tuple.Create(550099, "Kayıt Bulunamadı"),
                    Tuple.Create(Veri.Eslesmis, "Fatura zaten eşleştirilmiş"),
                    Tuple.Create(Veri.UzunNo, "Fatura numarası 10 haneden büyük olamaz") })
                {
                    a = Arg(durum.Item1, c);
                    Assert.Equal(Guid.Empty, DorlariaKomutUtils.YeniKomut(a));
                    Assert.Equal(-1, a.Sonuc);
                    Assert.Equal(durum.Item2, a.Mesaj);
                }
                // PostgreSQL's count(*) is bigint, so the value arrives as a long and must be
                // compared with 0L.
                Assert.Equal(0L, MyDBUtils.GetAsTable("select count(*) from dorlaria.dorlaria_komutlari where ststokharbaslikid between 550001 and 550003", c).Rows[0][0]);
            }
        }
    }
}
