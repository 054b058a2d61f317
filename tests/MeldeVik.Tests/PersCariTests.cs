/*
 * Exercises the personnel ledger helpers on the shared connection: reading a document type's
 * rules, splitting a ledger row into monthly installments and undoing it, and moving payment
 * requests through statuses, payment marking and rollback. Each test clears its key range with
 * PersOrtak.Hazirla, seeds rows, and checks balances from BakiyeAl alongside raw SQL reads.
 */
using System;
using MeldeVik.personel;
using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    public class PersCariTests
    {
        [Fact]
        public void Belge_tipi_kurallari_okunur()
        {
            PersOrtak.Hazirla(90133, 90133);
            Db.Calistir("insert into belge_tipleri (belgetipid, cariborcalacak, teslimeden, teslimalan, odemekontrol) values (90133, 1, '1', '0', '1')");
            PersCariUtils.PersBelgeDurum d = PersCariUtils.BelgeTipiAl(90133, Db.Genel);
            // The flags come back in the order cariborcalacak, teslimeden, teslimalan,
            // odemekontrol. An unknown type gives null.
            Assert.Equal("1|1|0|1", d.BelgeDurum + "|" + d.TeslimEden + "|" + d.TeslimAlan + "|" + d.OdemeDurum);
            Assert.Null(PersCariUtils.BelgeTipiAl(90134, Db.Genel));
        }

        [Fact]
        public void Cari_satiri_taksitlendirilir_ve_geri_alinir()
        {
            PersOrtak.Hazirla(90111, 90111);
            Db.Calistir("insert into personel (personelid, adi, aktif, sirket, masrafmid, bolgeid, departmanid) values (90111, 'Taksit', 1, 1, 2, 3, 4)");
            var cnn = Db.Genel.myDBUtils.GetConn();

            int id = PersCariUtils.PersCariTaksitlendir(null, 90111, new DateTime(2024, 4, 15), 1000m, 0m, 1000m, 1044, cnn);
            Assert.NotEqual(0, id);
            // The new row takes bolgeid 3 from the employee and gets an aczaman value. The -1000
            // balance shows that it counts against the employee.
            Assert.Equal("1044|1000|2024-04-15|1|3", PersOrtak.Deger("select belgetipid || '|' || tltutar || '|' || islemtarihi::date || '|' || (aczaman is not null)::int || '|' || bolgeid from pers_cari_har where perscariharid = " + id));
            Assert.Equal(-1000d, PersCariUtils.BakiyeAl(90111, "1", Db.Genel));

            Assert.Equal(3, PersCariUtils.PersCariTaksitHesapla(90111, new DateTime(2024, 5, 15), 1000m, 3, id, 1, cnn));
            // Splitting 1000 over three months from May 15 gives 333.33, 333.33 and a last 333.34
            // that holds the leftover cent. The balance stays -1000 under both filters.
            Assert.Equal("2024-05-15:333.33 2024-06-15:333.33 2024-07-15:333.34", PersOrtak.Deger("select string_agg(islemtarihi::date || ':' || borc, ' ' order by islemtarihi) from pers_cari_har where belgetipid = 1075 and taksitid = " + id));
            Assert.Equal(-1000d, PersCariUtils.BakiyeAl(90111, "1", Db.Genel));
            Assert.Equal(-1000d, PersCariUtils.BakiyeAl(90111, "0", Db.Genel));
            // Before June 1 only the May installment's 333.33 shows, so the April row adds nothing
            // to this sum.
            Assert.Equal(-333.33d, PersCariUtils.CariBorcAlacak(90111, "sum(alacak) - sum(borc)", " and h.islemtarihi < '2024-06-01'", Db.Genel));

            Assert.Equal(3, PersCariUtils.PersCariOdemeTaksitDuzenle(id, 0, cnn));
            Assert.Equal("1000", PersOrtak.Deger("select sum(borc)::text from pers_cari_har where personelid = 90111 and aktif = 1"));
            // Undoing removes every ledger row of the employee, the original April row included.
            Assert.Equal(1, PersCariUtils.PersCariTaksitGeriAl(id, cnn));
            Assert.Equal(0L, PersOrtak.Deger("select count(*) from pers_cari_har where personelid = 90111"));
        }

        [Fact]
        public void Odeme_talebi_onaylanir_odenir_ve_adim_adim_geri_alinir()
        {
            PersOrtak.Hazirla(90112, 90112);
            Db.Calistir(@"insert into personel (personelid, adi, aktif, sirket) values (90112, 'Talep', 1, 1);
                insert into pers_cari_har_odeme_talep (perscariharodemetalepid, personelid, belgetipid, tutar) values (90112, 90112, 1044, 250), (90113, 90112, 1044, 400);");
            var cnn = Db.Genel.myDBUtils.GetConn();
            int[] ikisi = { 90112, 90113 };
            Func<string> durum = () => Convert.ToString(PersOrtak.Deger("select string_agg(durum::text, ',' order by perscariharodemetalepid) from pers_cari_har_odeme_talep where personelid = 90112"));

            // The result counts the requests changed: the first call changes none and the note
            // overload changes both. After these four calls, 90112 stands at 30 and 90113 at 5.
            Assert.Equal(0, PersCariUtils.PersCariHarOdemeTalepSurec(ikisi, 1, 2, cnn));
            Assert.Equal(2, PersCariUtils.PersCariHarOdemeTalepSurec(ikisi, 1, 5, cnn));
            Assert.Equal(2, PersCariUtils.PersCariHarOdemeTalepSurec(ikisi, 1, 2, "uygun", cnn));
            Assert.Equal(1, PersCariUtils.PersCariHarOdemeTalepSurec(new[] { 90113 }, 2, 2, "fazla", cnn));
            Assert.Equal("30,5", durum());

            // Moving 90112 on to 40 creates a ledger row linked back through perscariharid, which
            // shows as -250 in the balance.
            Assert.Equal(1, PersCariUtils.PersCariHarOdemeTalepSurec(new[] { 90112 }, 3, 3, cnn));
            Assert.Equal("40,5", durum());
            int har = Convert.ToInt32(PersOrtak.Deger("select perscariharid from pers_cari_har_odeme_talep where perscariharodemetalepid = 90112"));
            Assert.Equal(-250d, PersCariUtils.BakiyeAl(90112, "1,0", Db.Genel));

            Assert.Equal(1, PersCariUtils.PersCariHarOdemeIslem(har, 1, 90199, 90112, cnn));
            Assert.Equal("1|90199|90112", PersOrtak.Deger("select odeme || '|' || teslimedenpersid || '|' || teslimalanpersid from pers_cari_har where perscariharid = " + har));
            // Mode 2 with zero ids resets odeme on the same row.
            Assert.Equal(1, PersCariUtils.PersCariHarOdemeIslem(har, 2, 0, 0, cnn));
            Assert.Equal(0, PersOrtak.Deger("select odeme from pers_cari_har where perscariharid = " + har));

            // 90112 drops back to 30 and 90113 moves to 10. The balance returning to 0 shows that
            // the 250 row no longer counts.
            Assert.Equal(2, PersCariUtils.PersCariHarOdemeTalepSurec(ikisi, 10, 3, cnn));
            Assert.Equal("30,10", durum());
            Assert.Equal(0d, PersCariUtils.BakiyeAl(90112, "1,0", Db.Genel));
            // The count of 1 matches the single request that moved: 90112 goes to 40, while 90113
            // stays at 10.
            Assert.Equal(1, PersCariUtils.PersCariHarTalepOdeme(ikisi, cnn));
            Assert.Equal("40,10", durum());
        }
    }
}
