/*
 * Runs the payroll code against the live database and pins exact results: one worked month end to
 * end, refusal codes for exit runs, each run step on its own, closing-amount rounding and the
 * write-back of a transfer result. Each test clears its key range with PersOrtak.Hazirla, seeds
 * rows with SQL, calls the code on Db.Genel's connection and reads rows back. Tests that price
 * overtime or the employer share call Parametreler first.
 */
using System;
using System.Data;
using System.Linq;
using MeldeVik.personel;
using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    public class PersBordroTests
    {
        /// <summary>
        /// Splits each entry on '|' into name and value. The not-exists guard keeps any row already
        /// present, so the amounts expected below hold only while the stored values are these.
        /// </summary>
        static void Parametreler()
        {
            foreach (var p in new[] { "PERS_AYLIK_CALISMA_SAATI|225", "PERS_NORMAL_MESAI_CARPAN|1.5",
                "PERS_GENEL_TATIL_MESAI_CARPAN|2", "PERS_ISVEREN_MALI_MESULIYET_PAYI|0.5" })
            {
                string[] s = p.Split('|');
                Db.Calistir("insert into parametreler (parametre, deger) select '" + s[0] + "', '" + s[1]
                    + "' where not exists (select 1 from parametreler where parametre = '" + s[0] + "')");
            }
        }

        [Fact]
        public void PersHakedis_ornek_calisani_mart_2024_icin_isler_ve_kasaya_kapatir()
        {
            PersOrtak.Hazirla(90101, 90101);
            Parametreler();
            // Detail rows cover March 1–28: code 1 on the 25 days before the 26th, code 12 on the
            // 26th and 27th, and code 3 on the 28th.
            Db.Calistir(@"insert into kasalar (kasaid, aktif, kasaeldenodemelimit, kasaeldenodemekatsayi) values (90101, 1, 100, 10);
                insert into pers_puantaj_gruplari (perspuantajgrupid, aktif, ayicimesaikontrol, gunlimit, ayliksabitprimgunlimit, ayliksabitprimmazeret)
                    values (90101, 1, 0, 0, 26, 0);
                insert into personel (personelid, adi, soyadi, aktif, sirket, masrafmid, bolgeid, departmanid, netmaas, yolucretigunluk,
                    ayliksabitprim, mesaiodeniyor, eldenodemekasaid, perspuantajgrupid)
                    values (90101, 'Ali', 'Hakedis', 1, 1, 1, 1, 1, 9000, 50, 600, 1, 90101, 90101);
                insert into pers_puantaj (perspuantajid, personelid, yil, ay, toplamgun, ucretsizizin, mazeretsizgelmemek, haftasonumesaisi, haftaicifazlamesai)
                    values (90101, 90101, 2024, 3, 30, 2, 1, 8, 4);
                insert into pers_puantaj_detay (personelid, perspuantajtarihi, perspuantajkodid)
                    select 90101, d::date, case when d < '2024-03-26' then 1 when d < '2024-03-28' then 12 else 3 end
                    from generate_series('2024-03-01'::date, '2024-03-28'::date, interval '1 day') d;");

            // A second run of the same month also returns 1. The single pers_hakedis row and the
            // single set of cari rows checked below show that it adds nothing.
            Assert.Equal(1, new PersBordroUtils().PersHakedis(1, 90101, 1, 2024, 3));
            Assert.Equal(1, new PersBordroUtils().PersHakedis(1, 90101, 1, 2024, 3));

            DataTable t = PersOrtak.Oku("select belgetipid, borc, alacak, aktif, aciklama, islemtarihi from pers_cari_har where personelid = 90101 order by belgetipid");
            string satirlar = string.Join(" ", t.Rows.Cast<DataRow>().Select(r => r["belgetipid"] + ":" + Convert.ToDecimal(r["borc"]).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)
                + "/" + Convert.ToDecimal(r["alacak"]).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "/" + r["aktif"]));
            // The inactive 1037 debit of 10670 is the net of the six active rows: credits of 9000
            // + 1250 + 720 + 600 minus debits of 600 + 300. Under this ordering, Rows[1] below is
            // the 1033 row.
            Assert.Equal("1029:600.00/0.00/1 1033:0.00/9000.00/1 1037:10670.00/0.00/0 1040:0.00/1250.00/1 1051:0.00/720.00/1 "
                + "1057:300.00/0.00/1 1077:0.00/600.00/1", satirlar);
            Assert.Equal("2024 / MART AYI MAAŞ ÖDEMESİ.", t.Rows[1]["aciklama"]);
            Assert.Equal(new DateTime(2024, 3, 31, 23, 59, 59), t.Rows[1]["islemtarihi"]);

            DataTable h = PersOrtak.Oku("select oncekiaydandevir, hesapkesimdurum, hesapkesimturu, hesapkesimuserkodu from pers_hakedis where personelid = 90101 and yil = 2024 and ay = 3");
            Assert.Single(h.Rows);
            Assert.Equal(0m, h.Rows[0]["oncekiaydandevir"]);
            Assert.Equal(1, h.Rows[0]["hesapkesimdurum"]);
            // A balance of 10670 rather than 0 shows that the inactive 1037 row stays out of
            // filter "1".
            Assert.Equal(10670d, PersCariUtils.BakiyeAl(90101, "1", Db.Genel));
        }

        [Fact]
        public void PersHakedis_cikis_hesabi_zimmet_varken_reddedilir()
        {
            PersOrtak.Hazirla(90102, 90103);
            Db.Calistir(@"insert into personel (personelid, adi, aktif, perscikissebepid) values (90102, 'Arac', 0, 16), (90103, 'Demirbas', 0, 3);
                insert into arac_zimmetleri (araczimmetid, personelid, aracid, aktif) values (90102, 90102, 1, 1);
                insert into pers_demirbaslari (personelid) values (90102), (90103);");
            // Exit runs (third argument 2) are refused here. 90102 holds an active vehicle
            // assignment and a pers_demirbaslari row and gets -2; 90103 holds only the
            // pers_demirbaslari row and gets -1.
            Assert.Equal(-2, new PersBordroUtils().PersHakedis(1, 90102, 2, 2024, 3));
            Assert.Equal(-1, new PersBordroUtils().PersHakedis(1, 90103, 2, 2024, 3));
        }

        [Fact]
        public void Hakedis_adimlari_kart_acar_hesaplar_kontrol_eder_ve_geri_alir()
        {
            PersOrtak.Hazirla(90104, 90104);
            Parametreler();
            Db.Calistir(@"insert into personel (personelid, adi, aktif, sirket, genelekmaliyet1) values (90104, 'Adim', 1, 90104, 250);
                insert into pers_puantaj (perspuantajid, personelid, yil, ay, toplamgun, ekstramesai2) values (90104, 90104, 2024, 3, 30, 5);
                insert into pers_cari_har (perscariharid, personelid, belgetipid, islemtarihi, borc, alacak, aktif, hesapkesim) values
                    (nextval('pers_cari_har_seq'), 90104, 1033, '2024-02-29 23:59:59', 0, 500, 1, 1),
                    (nextval('pers_cari_har_seq'), 90104, 1029, '2024-02-29 23:59:59', 200, 0, 1, 1),
                    (nextval('pers_cari_har_seq'), 90104, 1033, '2024-03-31 23:59:59', 0, 900, 1, 1),
                    (nextval('pers_cari_har_seq'), 90104, 1040, '2024-03-31 23:59:59', 0, 100, 1, 1);");
            var cnn = Db.Genel.myDBUtils.GetConn();
            var b = new PersBordroUtils();

            Assert.Equal(1, PersBordroUtils.PersHakedisKartac(90104, 2024, 3, cnn));
            // 300 comes from February alone, 500 credit minus 200 debit. The March rows of 900 and
            // 100 are not carried over.
            Assert.Equal(300m, PersOrtak.Deger("select oncekiaydandevir from pers_hakedis where personelid = 90104 and yil = 2024 and ay = 3"));
            Assert.Equal(1, PersCariUtils.PersHakedisHesapla(90104, 2024, 3, cnn));
            // April has no card and no timesheet row for this employee, and its calculation
            // returns 0.
            Assert.Equal(0, PersBordroUtils.PersHakedisHesapla(90104, 2024, 4, cnn));
            // 250 matches the employee's genelekmaliyet1, and 0.5 matches the
            // PERS_ISVEREN_MALI_MESULIYET_PAYI parameter.
            Assert.Equal("250|0.5", PersOrtak.Deger("select genelekmaliyet || '|' || isverenmalimesuliyet from pers_hakedis where personelid = 90104"));

            // Mode 1 moves the seeded ekstramesai2 of 5 into ekstramesai and leaves 0 behind.
            Assert.Equal(1, b.PersHakedisEkstraMesaiDuzenle(90104, 1, 2024, 3, cnn));
            Assert.Equal("5|0", PersOrtak.Deger("select ekstramesai || '|' || ekstramesai2 from pers_puantaj where personelid = 90104"));
            Assert.Equal(1, PersBordroUtils.PersHakedisKontrol(90104, 2024, 3, cnn));

            Db.Calistir("update pers_hakedis set hesapkesimdurum = 1 where personelid = 90104");
            // Once the card is closed, the check gives 0 and mode 2 of the overtime step also
            // returns 0.
            Assert.Equal(0, PersBordroUtils.PersHakedisKontrol(90104, 2024, 3, cnn));
            Assert.Equal(0, b.PersHakedisEkstraMesaiDuzenle(90104, 2, 2024, 3, cnn));

            Assert.Equal(1, PersBordroUtils.PersHakedisGerial("belgetipid = 1033", 90104, 2024, 3, cnn));
            // Only March's 1033 row is gone: February's 1033 and 1029 rows and March's 1040 row
            // remain. The check returning 1 again shows that the rollback reopened the card.
            Assert.Equal("1033,1029,1040", PersOrtak.Deger("select string_agg(belgetipid::text, ',' order by islemtarihi, belgetipid desc) from pers_cari_har where personelid = 90104"));
            Assert.Equal(1, PersBordroUtils.PersHakedisKontrol(90104, 2024, 3, cnn));

            Assert.Equal(-1, PersBordroUtils.PersHakedisBordroTahakkuk(90104, 2024, 3, cnn));
            // The apostrophe in the description is written and read back unchanged.
            Assert.Equal(1, b.PersHakedisLog("HAKEDİŞ 90104", "Ali'nin ayı", cnn));
            Assert.Equal("Ali'nin ayı", PersOrtak.Deger("select aciklama from toplu_islemler where islem = 'HAKEDİŞ 90104' order by topluislemid desc limit 1"));
        }

        [Fact]
        public void Hesap_kapama_kasanin_adimina_yuvarlanir()
        {
            // Results land on multiples of the step: 1236 rises to 1240, but the exact half 1235
            // falls to 1230. An amount of 3 gives a full step of 10 rather than 0, and a step of 0
            // returns the amount as is.
            Assert.Equal(1240m, PersBordroUtils.PersHesapKapamaYuvarla(1236m, 10m));
            Assert.Equal(1230m, PersBordroUtils.PersHesapKapamaYuvarla(1235m, 10m));
            Assert.Equal(10m, PersBordroUtils.PersHesapKapamaYuvarla(3m, 10m));
            Assert.Equal(1236.4m, PersBordroUtils.PersHesapKapamaYuvarla(1236.4m, 0m));
        }

        [Fact]
        public void Dorlaria_aktarimi_sonucunu_sirketin_satirina_yazar()
        {
            PersOrtak.Hazirla(90191, 90192);
            Db.Calistir("insert into dorlaria.dorlaria_pers_aktarim (sirket) values (90191), (90192)");
            // Success writes status 1, an empty hatalog, the current user and a time to company
            // 90191's row. The failing transfer for 90192 returns 0 and leaves status 0 with an
            // error text.
            Assert.Equal(1, PersDorlariaUtils.AktarimLog(90191, 1, null));
            Assert.Equal(0, PersDorlariaUtils.AtapAktar(90192, 1, 1, 2, null));
            DataTable t = PersOrtak.Oku("select sirket, aktarmadurumu, sonaktarmauserkodu, sonaktarmatarih, hatalog from dorlaria.dorlaria_pers_aktarim where sirket in (90191, 90192) order by sirket");
            Assert.Equal(1, t.Rows[0]["aktarmadurumu"]);
            Assert.Equal("", t.Rows[0]["hatalog"]);
            Assert.Equal(Db.Genel.ayarlar.kullanici, t.Rows[0]["sonaktarmauserkodu"]);
            Assert.NotEqual(DBNull.Value, t.Rows[0]["sonaktarmatarih"]);
            Assert.Equal(0, t.Rows[1]["aktarmadurumu"]);
            Assert.NotEqual("", t.Rows[1]["hatalog"]);
        }
    }
}
