/*
 * Builds the database state the MelneZa tests share, and signs in the way a desktop caller does.
 * Hazirla first deletes every row in the 5501/550001-550003/M5_ ranges and then inserts them
 * again, so each test starts from the same rows whatever an earlier run left behind. It creates
 * three users: one with encrypted package credentials and the integration right, one with neither,
 * and one whose stored package password was not produced by sifrele. It also creates three invoice
 * headers, each shaped for one outcome the tests check. Giris must run after Hazirla, because it
 * logs in against the users that Hazirla inserts.
 */
using MeldeVik.Tests;
using MeldeVik.utils;
using prj1;
using prj1.utils;
using Xunit;

namespace MelneZa.Tests
{
    /// <summary>
    /// This project's rows (company 5501, headers 550001-550003, users M5_*), made afresh by each
    /// test, and the sign-in a desktop caller does before using 003.
    /// </summary>
    public static class Veri
    {
        /// <summary>
        /// Baslik is the sendable header. Eslesmis has extdurumid 20 where the others have 10.
        /// UzunNo has the 11-digit invoice number 12345678901.
        /// </summary>
        public const int Sirket = 5501, Baslik = 550001, Eslesmis = 550002, UzunNo = 550003;

        public static void Hazirla()
        {
            // The password is encrypted the same way the code under test stores it, so
            // DorlariaServer.LogIn can read "gizli" back for MIKRO5.
            string sifre = SifreUtils.sifrele("gizli");
            // The backslash in 'M5\_%' escapes LIKE's single-character wildcard, so only user
            // codes that start with M5_ are deleted. DORLARIA_YIL is a company-0 row shared
            // outside this data. It is inserted only when missing and is never deleted here.
            Db.Calistir($@"
delete from dorlaria.dorlaria_komutlari where ststokharbaslikid between 550001 and 550003;
delete from dorlaria.dorlaria_params where sirket = 5501;
delete from sirketler where sirket = 5501;
delete from kullanicilar where userkodu like 'M5\_%';
delete from kull_grup_ind where kullgrupid in (5501, 5502);
delete from guven_kull_grup_ozel_yetki where kullgrupid in (5501, 5502);
delete from belge_tipleri where belgetipid = 5501;
delete from hizmetler where hizmetid = 5501;
delete from hesaplar where hesapid = 5501;
delete from st_stok_har where ststokharbaslikid between 550001 and 550003;
delete from st_stok_har_baslik where ststokharbaslikid between 550001 and 550003;

insert into sirketler (sirket, sirketadi, mikrosube) values (5501, 'M5 Lojistik', 0);
insert into dorlaria.dorlaria_params (sirket, parametre, deger) values (5501, 'DORLARIA_VERITABANI', 'MIKRO_M5');
insert into dorlaria.dorlaria_params (sirket, parametre, deger)
    select 0, 'DORLARIA_YIL', '2024' where not exists (select 1 from dorlaria.dorlaria_params where sirket = 0 and parametre = 'DORLARIA_YIL');
insert into kullanicilar (userkodu, sifre, adi, mikrouserkodu, mikrosifre) values
    ('M5_GONDER', md5('m5'), 'Gönderen', 'MIKRO5', '{sifre}'),
    ('M5_YETKISIZ', md5('m5'), 'Yetkisiz', null, null),
    ('M5_BOZUK', md5('m5'), 'Bozuk', 'MIKRO5', 'okunamaz');
insert into kull_grup_ind (kullgrupid, userkodu) values (5501, 'M5_GONDER'), (5502, 'M5_YETKISIZ');
insert into guven_ozel_yetki_kodlari (guvenozelyetkikodu, yetki1, yetki2, yetki3)
    select 'DORLARIA_ENTEGRASYON', '0', '0', '0' where not exists (select 1 from guven_ozel_yetki_kodlari where guvenozelyetkikodu = 'DORLARIA_ENTEGRASYON');
insert into guven_kull_grup_ozel_yetki (guvenozelyetkikodu, kullgrupid, yetki1, yetki2, yetki3) values
    ('DORLARIA_ENTEGRASYON', 5501, '1', '0', '0'), ('DORLARIA_ENTEGRASYON', 5502, '0', '0', '0');
insert into belge_tipleri (belgetipid, belgetipadi, telteriatipi, giriscikis, cariborcalacak, faturagoster, masrafdetaymal,
    masrafdetayhizmet, masrafdetaytransit, stok, hizmet, transit, demirbas, stokkodutekrarlamaz, iade, onay1, onay2, onay3, onay4)
    values (5501, 'M5 Hizmet Satış Faturası', 63, 2, 1, 2, '0', '0', '0', 0, 1, '0', '0', '0', 0, 0, 0, 0, 0);
insert into hizmetler (hizmetid, hizmetkodu, hizmetadi, kdvorani, hzmkasatipid, aktif) values (5501, 'HZM-5501', 'Nakliye', 0.18, 0, 1);
insert into hesaplar (hesapid, hesapkartkodu, muhasebekodu, hesaptipid, sirket, parabirimi) values (5501, 5501, '120.01.5501', 1, 5501, 'TL');
insert into st_stok_har_baslik (ststokharbaslikid, belgetipid, sirket, hesapid, parabirimi, dovizkuru, faturaseri, faturano,
    faturatarihi, islemzamani, extdurumid, toparatoplam, topkdv, toptutar, aciklama) values
    (550001, 5501, 5501, 5501, 'TL', 1, 'M5A', 1234, '2024-03-01', now(), 10, 100, 18, 118, 'Mart nakliyesi'),
    (550002, 5501, 5501, 5501, 'TL', 1, 'M5A', 1235, '2024-03-02', now(), 20, 100, 18, 118, null),
    (550003, 5501, 5501, 5501, 'TL', 1, 'M5A', 12345678901, '2024-03-03', now(), 10, 100, 18, 118, null);
insert into st_stok_har (ststokharid, ststokharbaslikid, satirno, satirtipi, hizmetid, sirket, cikismiktar, girismiktar,
    birimfiyat, aratoplam, kdvorani, kdv, tutar, yatirim, zimmet, aciklama) values
    (5500011, 550001, '1', '2', 5501, 5501, 1, 0, 100, 100, 0.18, 18, 118, '0', '0', 'İstanbul - Ankara');");
        }

        /// <summary>Signs in as the desktop caller does and drops the cached special rights.</summary>
        public static void Giris(string userkodu)
        {
            // The password "m5" matches the md5('m5') stored for every M5_ user. Any failed login
            // stops the test here.
            Assert.Equal(1, new GuvenlikUtil(Db.Genel).Login(userkodu, "m5"));
            GuvenlikUtil.LoggedUser = userkodu;
            Db.Genel.ayarlar.kullanici = userkodu;
            Ayarlar.kullanici_static = userkodu;
            // The rejection test calls Giris for one user and then another, so the rights read for
            // the first user must not carry over.
            GuvenOzelYetkiler.StokOzelYetkileri = null;
        }
    }
}
