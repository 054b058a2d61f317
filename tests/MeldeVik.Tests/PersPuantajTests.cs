/*
 * Checks the timesheet helpers: building and bulk-filling a month, copying a day, trimming days
 * after an exit, extra-hour updates, month and week locks, code lookup by kind of day, leave
 * counting, overlap checks and cancellation, and day approval with permission edits. Each test
 * resets its key range, seeds rows with SQL, and asserts on return codes and on rows read back.
 * The holiday row for April 23, 2024 uses on conflict do nothing, so reruns still pass.
 */
using System;
using System.Data;
using MeldeVik.personel;
using MeldeVik.utils;
using prj1;
using Xunit;

namespace MeldeVik.Tests
{
    public class PersPuantajTests
    {
        /// <summary>
        /// Builds a 2024 date, in April unless another month is given.
        /// </summary>
        static DateTime T(int gun, int ay = 4) { return new DateTime(2024, ay, gun); }

        [Fact]
        public void Puantaj_olusturulur_toplu_doldurulur_kopyalanir_ve_giris_cikisa_gore_temizlenir()
        {
            PersOrtak.Hazirla(90105, 90107);
            Db.Calistir(@"insert into personel (personelid, adi, aktif, perspuantajgrupid, isegiristarihi, istencikistarihi) values
                (90105, 'Calisan', 1, 90105, '2020-01-06', null), (90106, 'Ayrilan', 0, 90105, '2020-01-06', '2024-04-03'),
                (90107, 'Eski', 0, 90105, '2020-01-06', '2023-05-01');
                insert into pers_puantaj_detay (personelid, perspuantajtarihi, perspuantajkodid)
                    select 90106, d::date, 1 from generate_series('2024-04-02'::date, '2024-04-05'::date, interval '1 day') d;");
            var cnn = Db.Genel.myDBUtils.GetConn();

            // Building April twice still returns 1 and leaves one row each for 90105 and 90106.
            // 90107, gone since May 2023, gets none.
            Assert.Equal(1, PersPuantajUtils.PuantajOlustur(90105, 2024, 4, cnn));
            Assert.Equal(1, PersPuantajUtils.PuantajOlustur(90105, 2024, 4, cnn));
            Assert.Equal("90105:0|90106:0", PersOrtak.Deger("select string_agg(personelid || ':' || (ucretsizizin + ekstramesai), '|' order by personelid) from pers_puantaj where yil = 2024 and ay = 4 and personelid between 90105 and 90107"));

            // Days 1–7 get code 1 with 2.5 hours, yet day 07 never appears below, since April 7,
            // 2024 is a Sunday. Day 08 comes from the copy onto Monday, April 8.
            Assert.Equal(1, PersPuantajUtils.PuantajTopluIslem(90105, 90105, 0, T(1), T(7), 1, 2.5m, true, false, cnn));
            Assert.Equal(1, PersPuantajUtils.PuantajBuguneKopyala(90105, 90105, false, T(8), cnn));
            Assert.Equal("01:1:2.5 02:1:2.5 03:1:2.5 04:1:2.5 05:1:2.5 06:1:2.5 08:1:2.5", PersOrtak.Deger(@"select string_agg(to_char(perspuantajtarihi, 'DD') || ':' || perspuantajkodid || ':' || mesai, ' ' order by perspuantajtarihi)
                from pers_puantaj_detay where personelid = 90105"));
            Assert.Contains("NG 2.5", PersPuantajUtils.PersPuantajDetay(90105, 2024, 4, "d08", cnn));

            // Of 90106's seeded days 2–5, only 2 and 3 survive: the exit day, April 3, is kept and
            // the later days are removed.
            Assert.Equal(1, PersPuantajUtils.puantajgiriscikisknt(90105, 2024, 4, cnn));
            Assert.Equal("02,03", PersOrtak.Deger("select string_agg(to_char(perspuantajtarihi, 'DD'), ',' order by perspuantajtarihi) from pers_puantaj_detay where personelid = 90106"));

            Db.Calistir("update pers_puantaj set ekstramesai2 = 3 where personelid = 90105 and yil = 2024 and ay = 4");
            // Starting from ekstramesai2 = 3, mode 1 followed by mode 0 ends with 3 in ekstramesai
            // and 0 in ekstramesai2.
            Assert.Equal(1, PersPuantajUtils.PuantajEkstraMesai(90105, 4, 2024, 1, cnn));
            Assert.Equal(1, PersPuantajUtils.PuantajEkstraMesai(90105, 4, 2024, 0, cnn));
            Assert.Equal("3|0", PersOrtak.Deger("select ekstramesai || '|' || ekstramesai2 from pers_puantaj where personelid = 90105 and yil = 2024 and ay = 4"));

            // A range over the turn of the year reaches the April rows as well.
            Assert.Equal(1, PersPuantajUtils.PuantajTopluIslem(90105, 90105, 0, new DateTime(2023, 12, 30), T(9), 1, 1m, true, false, cnn));
            Assert.Equal(1m, PersOrtak.Deger("select mesai from pers_puantaj_detay where personelid = 90105 and perspuantajtarihi = '2024-04-09'"));
        }

        [Fact]
        public void Hakedisi_kapanmis_ay_kilitlidir_ve_ekstra_mesai_islenmez()
        {
            PersOrtak.Hazirla(90108, 90108);
            Db.Calistir(@"insert into personel (personelid, adi, aktif, perspuantajgrupid) values (90108, 'Kilit', 1, 90108);
                insert into pers_puantaj (perspuantajid, personelid, yil, ay, toplamgun) values (90108, 90108, 2024, 4, 30);");
            var cnn = Db.Genel.myDBUtils.GetConn();

            // Month comes before year here, unlike in persekstramesai. Without a pers_hakedis row
            // April is open, and the update stores its last argument, 4.5, in ekstramesai and 2 in
            // ekstramesai2.
            Assert.Equal(0, PersPuantajUtils.PuantajKilitKontrol(4, 2024, 90108, cnn));
            Assert.Equal(1, PersPuantajUtils.persekstramesai(90108, 2024, 4, 2m, 4.5m, cnn));
            Assert.Equal("4.5|2", PersOrtak.Deger("select ekstramesai || '|' || ekstramesai2 from pers_puantaj where personelid = 90108"));

            Db.Calistir("insert into pers_hakedis (pershakedisid, personelid, yil, ay, hesapkesimdurum) values (nextval('pers_hakedis_seq'), 90108, 2024, 4, 1)");
            // A closed April card locks April only. The blocked update returns 0 and leaves 4.5|2
            // in place.
            Assert.NotEqual(0, PersPuantajUtils.PuantajKilitKontrol(4, 2024, 90108, cnn));
            Assert.Equal(0, PersPuantajUtils.PuantajKilitKontrol(5, 2024, 90108, cnn));
            Assert.Equal(0, PersPuantajUtils.persekstramesai(90108, 2024, 4, 7m, 7m, cnn));
            Assert.Equal("4.5|2", PersOrtak.Deger("select ekstramesai || '|' || ekstramesai2 from pers_puantaj where personelid = 90108"));

            // Dates come from the database clock. Today is open; two weeks back is locked with a
            // second argument of 1 and open with 0.
            DateTime bugun = MyDBUtils.GetDbDateTime(1);
            Assert.Equal(0, PersPuantajUtils.PuantajHaftaKilitKontrol(bugun, 1));
            Assert.Equal(1, PersPuantajUtils.PuantajHaftaKilitKontrol(bugun.AddDays(-14), 1));
            Assert.Equal(0, PersPuantajUtils.PuantajHaftaKilitKontrol(bugun.AddDays(-14), 0));
            Assert.True(PersPuantajUtils.PuantajNakilKnt(1, 2));
        }

        [Fact]
        public void Kod_gunun_turune_gore_aranir_ve_haftalar_cumartesi_baslar()
        {
            Db.Calistir("insert into resmi_tatil_gunleri (tatiltarihi, tatilsure) values ('2024-04-23', 1) on conflict do nothing");
            var cnn = Db.Genel.myDBUtils.GetConn();
            Assert.Equal(1, PersPuantajUtils.PuantajResmiTailGunu(cnn));

            // The lookup returns SQL text: the kind is upper-cased into puantajkodu and two fixed
            // exclusion lists are appended.
            string sql = PersPuantajUtils.PuantajKodKontrol("ng", T(17), cnn);
            Assert.EndsWith("puantajkodu='NG' and perspuantajkodid not in (13, 2, 12,11, 4) and perspuantajkodid not in (6,7)", sql);
            // Runs that SQL and returns the first perspuantajkodid, or "-" when no row matches.
            Func<string, DateTime, string> kod = (k, t) =>
            {
                DataTable r = MyDBUtils.GetAsTable(PersPuantajUtils.PuantajKodKontrol(k, t, cnn), cnn);
                return r.Rows.Count == 0 ? "-" : Convert.ToString(r.Rows[0]["perspuantajkodid"]);
            };
            // April 17, 2024 is a Wednesday, the 21st a Sunday and the 23rd the seeded holiday. Of
            // the days tried, "ng" finds a code only on the Wednesday, "bt" only on the holiday
            // and "ht" on the Sunday, while "yi" finds nothing.
            Assert.Equal("1", kod("ng", T(17)));
            Assert.Equal("-", kod("bt", T(17)));
            Assert.Equal("6", kod("bt", T(23)));
            Assert.Equal("-", kod("ng", T(23)));
            Assert.Equal("8", kod("ht", T(21)));
            Assert.Equal("-", kod("ng", T(21)));
            Assert.Equal("-", kod("yi", T(17)));

            // Friday, March 15, 2024 falls in week 11, and the Saturday after it already falls in
            // week 12.
            Assert.Equal(11, PersPuantajUtils.Haftano(new DateTime(2024, 3, 15)));
            Assert.Equal(12, PersPuantajUtils.Haftano(new DateTime(2024, 3, 16)));
        }

        [Fact]
        public void Izin_gunleri_sayilir_cakisan_izin_reddedilir_ve_iptal_edilir()
        {
            PersOrtak.Hazirla(90109, 90109);
            Db.Calistir(@"insert into resmi_tatil_gunleri (tatiltarihi, tatilsure) values ('2024-04-23', 1) on conflict do nothing;
                insert into personel (personelid, adi, aktif, isegiristarihi) values (90109, 'Izinli', 1, '2017-03-01');
                insert into pers_puantaj_izin_talep_list (perspuantajizintaleplistid, personelid, izintipi, izinbaslangictarihi, isebaslamatarihi)
                    values (90109, 90109, 2, '2024-04-19', '2024-04-25');
                insert into pers_puantaj_detay (personelid, perspuantajtarihi, perspuantajkodid) values
                    (90109, '2024-04-19', 2), (90109, '2024-04-22', 2), (90109, '2024-04-25', 1);");
            var cnn = Db.Genel.myDBUtils.GetConn();

            // Between April 19 and 25 lie Saturday the 20th, Sunday the 21st and the holiday on
            // the 23rd. Type 12 yields 6 for this range and type 2 yields 4.
            Assert.Equal(4, PersPuantajUtils.PersPuantajToplamIzinGun(2, T(19), T(25), cnn));
            Assert.Equal(6, PersPuantajUtils.PersPuantajToplamIzinGun(12, T(19), T(25), cnn));

            // A request inside the stored 19–25 leave is refused with its dates in dd.MM.yyyy. One
            // starting on the return day, the 25th, passes, and giving the stored request's id as
            // the fourth argument lets it skip itself.
            Assert.StartsWith("Bu tarihlerde başka bir izin talebi var: 19.04.2024 - 25.04.2024",
                PersPuantajUtils.PersPuantajIzinKontrol(90109, T(22), T(24), 0, 2, cnn));
            Assert.Equal("", PersPuantajUtils.PersPuantajIzinKontrol(90109, T(25), T(29), 0, 2, cnn));
            Assert.Equal("", PersPuantajUtils.PersPuantajIzinKontrol(90109, T(22), T(24), 90109, 2, cnn));

            // Cancelling sets durum to 5 and deletes the code 2 days on the 19th and 22nd, keeping
            // the code 1 day on the 25th. Afterwards the overlap check passes, and an unknown id
            // gets the not-found text.
            Assert.Equal("", PersPuantajUtils.PersPuantajIzinIptal(90109, T(19), T(25), 90109, cnn));
            Assert.Equal(5, PersOrtak.Deger("select durum from pers_puantaj_izin_talep_list where perspuantajizintaleplistid = 90109"));
            Assert.Equal("25:1", PersOrtak.Deger("select string_agg(to_char(perspuantajtarihi, 'DD') || ':' || perspuantajkodid, ',') from pers_puantaj_detay where personelid = 90109"));
            Assert.Equal("", PersPuantajUtils.PersPuantajIzinKontrol(90109, T(22), T(24), 0, 2, cnn));
            Assert.Equal("İzin talebi bulunamadı.", PersPuantajUtils.PersPuantajIzinIptal(90109, T(19), T(25), 90199, cnn));

            DataTable takip = PersPuantajUtils.PersIzinAtapDetay(90109, cnn);
            // The first row is dated 2018-03-01, one year after the 2017-03-01 start, with gsayi
            // 14. The sixth row shows 20.
            Assert.Equal("1|14|2018-03-01", takip.Rows[0]["myil"] + "|" + takip.Rows[0]["gsayi"] + "|" + ((DateTime)takip.Rows[0]["btarih"]).ToString("yyyy-MM-dd"));
            Assert.Equal("6|20", takip.Rows[5]["myil"] + "|" + takip.Rows[5]["gsayi"]);
            // count(*) arrives as a 64-bit integer, hence 0L.
            Assert.Equal(0L, PersPuantajUtils.PersPuantajIzinDokKontrol(90109, cnn).Rows[0]["count"]);
            Assert.Equal(-1, PersPuantajUtils.PersYillikIzinDorlaria("P90109", 90109, cnn));
            // Company 28 has its own logo file, while another id such as 90109 gets lojistik.jpg.
            Assert.EndsWith(@"\egetrans.jpg", PersPuantajUtils.PersIzinFormSirketLogo(28));
            Assert.EndsWith(@"\lojistik.jpg", PersPuantajUtils.PersIzinFormSirketLogo(90109));
        }

        [Fact]
        public void Gun_onaylanir_geri_alinir_ve_yetkiler_toplu_duzenlenir()
        {
            PersOrtak.Hazirla(90110, 90110);
            // The permission row names the current user, which PersOrtak.Hazirla fills in when
            // missing.
            Db.Calistir("insert into guven_pers_puantaj_yetki (perspuantajgrupid, userkodu, oku, ekle) values (90110, '" + Db.Genel.ayarlar.kullanici + "', 1, 0)");
            var cnn = Db.Genel.myDBUtils.GetConn();

            // Each approval call returns the state it set, and the check follows it. While the day
            // is approved, the colour query lists day 17.
            Assert.Equal(1, PersPuantajUtils.PersPuantajOnay(90110, T(17), 1, cnn));
            Assert.Equal(1, PersPuantajUtils.PersPuantajOnayKontrol(90110, T(17), cnn));
            Assert.Equal("17", PersPuantajUtils.PersPuantajOnayKolonRenkKontrol(90110, 2024, 4, cnn).Rows[0]["trh"]);
            Assert.Equal(0, PersPuantajUtils.PersPuantajOnay(90110, T(17), 0, cnn));
            Assert.Equal(0, PersPuantajUtils.PersPuantajOnayKontrol(90110, T(17), cnn));

            int id = Convert.ToInt32(PersOrtak.Deger("select guvenperspuantajyetkiid from guven_pers_puantaj_yetki where perspuantajgrupid = 90110"));
            // The bulk edit writes 3, 1 and 1 into degsure, degsurekontrol and haftakontrol of the
            // one permission row.
            Assert.Equal(1, PersPuantajUtils.PersPuantajTopluYetkiDuzenle(new[] { id }, 1, 3, 1, 1, cnn));
            DataRow y = PersPuantajUtils.PuantajGuvenYetkiKontrol(90110, cnn).Rows[0];
            Assert.Equal("3|1|1", y["degsure"] + "|" + y["degsurekontrol"] + "|" + y["haftakontrol"]);
        }
    }
}
