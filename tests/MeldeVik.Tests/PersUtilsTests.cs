/*
 * Covers the personnel lookups and field checks: finding an employee by name, reading short and
 * department records, title, occupation and driver data, and pure checks on national ID, IBAN, age
 * and ID serial numbers. The lookup test seeds its company, role, occupation, department and
 * driver rows in the same 90114 range that Hazirla clears.
 */
using System;
using MeldeVik.personel;
using Xunit;

namespace MeldeVik.Tests
{
    public class PersUtilsTests
    {
        [Fact]
        public void Personel_adindan_ve_numarasindan_bulunur()
        {
            PersOrtak.Hazirla(90114, 90116);
            Db.Calistir(@"insert into sirketler (sirket, sirketadi) values (90114, 'Deneme Lojistik');
                insert into pers_gorevleri (persgorevid, perssifatid, persgorevadi) values (90114, 7, 'ŞOFÖR');
                insert into pers_meslek_tanimlari (persmeslektanimid, persmeslekkodu, persmeslekadi) values (90114, '8322.01', 'Kamyon Şoförü');
                insert into departmanlar (departmanid, departmanadi) values (90114, 'Operasyon');
                insert into pys_soforler (pyssoforid, adi, soyadi, tip) values (90114, 'Cem', 'Yol', 2);
                insert into personel (personelid, adi, soyadi, tip, aktif, sirket, departmanid, persgorevid, persmeslektanimid, dogumtarihi,
                    isegiristarihi, kidemtarihi, istencikistarihi, tckimlikno, nufusserino) values
                    (90114, 'Zeynep', 'Korkmazoğlu', 1, 1, 90114, 90114, 90114, 90114, '1990-01-01', '2020-01-01', '2020-01-01', '2020-01-31', '10000000146', 'A23B45678'),
                    (90115, 'Zeynep', 'Korkmazoğlugil', 1, 0, 90114, null, null, null, null, null, null, null, null, null);");
            var cnn = Db.Genel.myDBUtils.GetConn();

            // With 1 the inactive 90115 is not found and the result is -1, while with 0 it is
            // found. The cut name "Zeynep Korkmazoğl" is a prefix of both surnames and returns -2.
            Assert.Equal(90114, PersUtils.AdindanPersIdBul("Zeynep Korkmazoğlu", 1, cnn));
            Assert.Equal(-2, PersUtils.AdindanPersIdBul("Zeynep Korkmazoğl", 0, cnn));
            Assert.Equal(90115, PersUtils.AdindanPersIdBul("Korkmazoğlugil", 0, cnn));
            Assert.Equal(-1, PersUtils.AdindanPersIdBul("Korkmazoğlugil", 1, cnn));

            PersonelBilgi p = PersUtils.PersonelKisaBilgiAl(90114, cnn);
            // Inactive staff show " *" before the id in persMetin, and an unknown id gives null.
            // calismagünü 30 matches the days from the 2020-01-01 entry date to the 2020-01-31
            // exit date.
            Assert.Equal("Zeynep Korkmazoğlu (90114)", p.persMetin());
            Assert.Equal("Deneme Lojistik|ŞOFÖR|7|8322.01|Kamyon Şoförü|30|90114", p.sirketadi + "|" + p.gorevadi + "|" + p.persSifatId + "|"
                + p.meslekkodu + "|" + p.meslekadi + "|" + p.calismagünü + "|" + p.departmanId);
            Assert.Equal(PersUtils.YasHesapla(new DateTime(1990, 1, 1)), p.yas);
            Assert.Equal("Zeynep Korkmazoğlugil * (90115)", PersUtils.PersonelKisaBilgiAl(90115, cnn).persMetin());
            Assert.Null(PersUtils.PersonelKisaBilgiAl(90116, cnn));

            Assert.Equal("Operasyon", PersUtils.DepartmanBilgisiAl(90114, cnn).departmanAdi);
            Assert.Null(PersUtils.DepartmanBilgisiAl(0, cnn));
            // unvan 7 is the perssifatid of the employee's role row.
            Assert.Equal(7, PersUtils.personelunvanal(90114, cnn).unvan);
            Assert.Equal("8322.01", PersUtils.personelmeslekkodual(90114, cnn).meslekkodu);
            PersonelBilgi s = PersUtils.PysSoforKisaBilgiAl(90114, cnn);
            Assert.Equal("Cem|Yol|2", s.Adi + "|" + s.Soyadi + "|" + s.tip);
            Assert.Equal(0, PersUtils.PersEvrakKopyala(" and p.personelid = 90114", cnn).Rows.Count);
        }

        [Fact]
        public void Kimlik_iban_yas_ve_nufus_seri_kontrolleri()
        {
            // 10000000146 fits the national ID check digits: (1+0+0+0+1)×7 − 0 = 14 gives the
            // tenth digit 4, and the first ten digits sum to 6, the eleventh digit. 00000000000
            // still returns false even though both of its check digits would come out as 0.
            Assert.True(PersUtils.KimlikDogrula("10000000146"));
            Assert.False(PersUtils.KimlikDogrula("10000000147"));
            Assert.False(PersUtils.KimlikDogrula("123"));
            Assert.False(PersUtils.KimlikDogrula("1000000014a"));
            Assert.False(PersUtils.KimlikDogrula("00000000000"));

            // Lower case and spaces are accepted, a changed last digit fails, and a DE-prefixed
            // number returns false.
            Assert.True(PersUtils.IbanKont("TR330006100519786457841326"));
            Assert.True(PersUtils.IbanKont("tr33 0006 1005 1978 6457 8413 26"));
            Assert.False(PersUtils.IbanKont("TR330006100519786457841327"));
            Assert.False(PersUtils.IbanKont("DE89 3704 0044 0532 0130 00"));

            DateTime d = DateTime.Today.AddYears(-30);
            Assert.Equal(30, PersUtils.YasHesapla(d));
            // A birthday that falls tomorrow leaves the year incomplete, giving 29. A null birth
            // date gives 0.
            Assert.Equal(29, PersUtils.YasHesapla(d.AddDays(1)));
            Assert.Equal(0, PersUtils.YasHesapla(null));

            var yeni = new PersonelBilgi { nufusserino = "A23B45678" };
            // A nine-character serial with no space splits after four characters. The spaced form
            // splits at the space and counts as the old type.
            Assert.Equal("True|A23B|45678", yeni.yeniKimlikMi() + "|" + yeni.HarfSeri() + "|" + yeni.SeriNo());
            var eski = new PersonelBilgi { nufusserino = "A01 123456" };
            Assert.Equal("False|A01|123456", eski.yeniKimlikMi() + "|" + eski.HarfSeri() + "|" + eski.SeriNo());
        }
    }
}
