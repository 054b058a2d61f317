/*
 * Exercises login, form and menu rights, the cached special rights and the SQL row-filter builders
 * against a shared PostgreSQL test database. The constructor seeds users, groups, forms,
 * special-right codes and per-area grant tables once per process, and each test picks the current
 * user with Oturum.Kullanici before calling the code under test. SQL builders are checked by
 * handing literal value tuples and a derived-table alias to Oturum.Suz and comparing the ids that
 * pass the built condition. Tests that add rows remove them in finally blocks, and several switch
 * back to yt_ali at the end.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MeldeVik.konteyner;
using MeldeVik.operasyon;
using MeldeVik.personel;
using MeldeVik.personeltasima;
using MeldeVik.stok;
using MeldeVik.teknikservis;
using MeldeVik.utils;
using Npgsql;
using prj1;
using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>
    /// Login, form and menu rights; special-rights caches and the row-security SQL builders.
    /// Users yt_ali (groups 8001, 8002), yt_ayse (group 8003, the wide rights), yt_veli (no group).
    /// </summary>
    public class RightsTests
    {
        /// <summary>
        /// Set only after the seed script has run, so the script runs once per process even though
        /// xUnit builds a new RightsTests instance for every test; a seed that throws leaves it
        /// false and the next constructor tries again.
        /// </summary>
        static bool hazir;

        public RightsTests()
        {
            // Culture is per thread and tests may run on different threads, so it is set on every
            // construction, before the early return, and not only on the run that seeds.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            if (hazir) return;
            // Each insert is preceded by a delete over the test ranges (ids 8001–8009, 8091–8109,
            // users prefixed yt_), so reruns on the same database start from the same rows without
            // touching real data. The special-right codes use on conflict do nothing because the
            // code table is shared and may already hold them. Group 8003 holds most wide rights,
            // so yt_ayse is the user for whom builders return no restriction.
            Db.Calistir(@"
delete from kullanicilar where userkodu in ('yt_ali', 'yt_veli', 'yt_ayse');
insert into kullanicilar (userkodu, sifre, adi, soyadi, aciklama, personelid) values
    ('yt_ali', md5('gizli'), 'Ali', 'Yılmaz', 'Operasyon', null), ('yt_veli', md5('gizli'), 'Veli', 'Kaya', null, 42),
    ('yt_ayse', md5('gizli'), 'Ayşe', 'Demir', null, null);
delete from kull_grup where kullgrupid between 8001 and 8009;
insert into kull_grup (kullgrupid, musteritemsilcisi, fwmusteritemsilcisi) values
    (8001, 1, 0), (8002, 0, 0), (8003, 3, 0), (8004, 2, 1), (8005, 2, 1);
delete from kull_grup_ind where kullgrupid between 8001 and 8009;
insert into kull_grup_ind values (8001, 'yt_ali'), (8002, 'yt_ali'), (8003, 'yt_ayse');
delete from guven_kull_grup_form_yetki where guvenformid between 8001 and 8009;
delete from guven_form where guvenformid between 8001 and 8009;
insert into guven_form (guvenformid, formadi, tip, defgenel) values
    (8001, 'FmYtArac', 1, 0), (8002, 'FmYtGizli', 1, 0), (8003, 'FmYtAcik', 1, 1), (8004, 'FmYtMm', 1, 0);
insert into guven_kull_grup_form_yetki (guvenformid, kullgrupid, genel, masrafmerkezi, kendi) values
    (8001, 8001, 1, 1, null), (8001, 8002, 2, null, 4), (8004, 8001, 0, 1, 0);
insert into guven_ozel_yetki_kodlari (guvenozelyetkikodu) values ('AND KONT DEPO'), ('FORM_SALT_OKUMA'), ('SP_UCRET_GORME'),
    ('SP_TAM_YETKI'), ('ARAC_KIRALIK_DEGISTIR'), ('DORLARIA_ENTEGRASYON'), ('STOK_BIRIM_BELGE_TAM_YETKI'), ('FATURA_ODEME_TALEP'),
    ('HESAP_KARTI_SINIRLI'), ('HESAP_KARTI_SADECE_SPOT_KISIT'), ('HESAP_KARTI_BUTUN_KAR_MERKEZLERI'), ('FW_KAYIT_GORME'),
    ('PERS_CARI_BELGE_YETKI'), ('PERS_KASA_YETKI'), ('PERS_PUANTAJ_YETKI'), ('PERS_CARI_YETKILI_BELGE_OKU'), ('KONT_DEPO_YETKI'),
    ('TEK_SER_ATOLYE_YETKI'), ('PT_TALEP'), ('SB_OZEL_YETKILERI'), ('YAKIT_DEPO_SIFIRLAMA'), ('TOPLU_ISLEM_STOK'),
    ('SATIN_ALMA_STA_ONAY'), ('SATIN_ALMA_STA_MALZ_KABUL'), ('ARAC_SOK_KONTROL_ONAY'), ('PERS_EXPORT_YETKI') on conflict do nothing;
delete from guven_kull_grup_ozel_yetki where kullgrupid between 8001 and 8009;
insert into guven_kull_grup_ozel_yetki (kullgrupid, guvenozelyetkikodu, yetki1, yetki2, yetki3, yetki4) values
    (8001, 'SP_UCRET_GORME', 1, 0, 1, 0), (8002, 'SP_UCRET_GORME', 0, 0, 0, 1),
    (8001, 'ARAC_KIRALIK_DEGISTIR', 1, 5, 0, 0), (8002, 'ARAC_KIRALIK_DEGISTIR', 0, -1, 0, 0),
    (8001, 'DORLARIA_ENTEGRASYON', 1, 0, 1, 0), (8002, 'FATURA_ODEME_TALEP', 2, 1, 0, 0),
    (8002, 'HESAP_KARTI_SINIRLI', 1, 0, 0, 0), (8001, 'PT_TALEP', 0, 1, 1, 0), (8002, 'SB_OZEL_YETKILERI', 1, 1, 0, 0),
    (8001, 'YAKIT_DEPO_SIFIRLAMA', 1, 0, 0, 0), (8001, 'TOPLU_ISLEM_STOK', 1, 0, 0, 0), (8002, 'SATIN_ALMA_STA_ONAY', 0, 1, 0, 0),
    (8001, 'SATIN_ALMA_STA_MALZ_KABUL', 1, 0, 0, 0),
    (8001, 'ARAC_SOK_KONTROL_ONAY', 1, 1, 0, 0), (8002, 'PERS_EXPORT_YETKI', 1, 0, 0, 0),
    (8003, 'AND KONT DEPO', 1, 0, 0, 0), (8003, 'STOK_BIRIM_BELGE_TAM_YETKI', 1, 0, 0, 0), (8003, 'SP_TAM_YETKI', 1, 1, 0, 0),
    (8003, 'HESAP_KARTI_SADECE_SPOT_KISIT', 1, 0, 0, 0), (8003, 'HESAP_KARTI_BUTUN_KAR_MERKEZLERI', 1, 0, 0, 0),
    (8003, 'FW_KAYIT_GORME', 1, 0, 0, 0), (8003, 'PERS_CARI_BELGE_YETKI', 1, 1, 0, 0), (8003, 'PERS_KASA_YETKI', 1, 0, 0, 0),
    (8003, 'PERS_PUANTAJ_YETKI', 1, 0, 0, 0), (8003, 'PERS_CARI_YETKILI_BELGE_OKU', 1, 0, 0, 0), (8003, 'KONT_DEPO_YETKI', 1, 0, 0, 0),
    (8003, 'TEK_SER_ATOLYE_YETKI', 1, 0, 0, 0);

delete from belge_tipleri where belgetipid between 8005 and 8007;
insert into belge_tipleri (belgetipid, aktif, onay1) values (8005, 1, 20), (8006, 1, 0), (8007, 1, 0);
delete from alsat_birimleri where alsatbirimid in (8003, 8004);
insert into alsat_birimleri values (8003), (8004);
delete from alsat_birim_belge_yetkileri where userkodu like 'yt\_%' or kullgrupid between 8001 and 8009;
insert into alsat_birim_belge_yetkileri (userkodu, kullgrupid, alsatbirimid, belgetipid, oku, ekle, onay1) values
    ('yt_ali', null, 8003, 8005, 1, 1, 10), (null, 8001, null, 8006, 1, 0, 0), (null, 8001, null, 8007, 0, 1, 0);

delete from hesap_kartlari_kar_merk_ind where hesapkartkodu between 8101 and 8109;
insert into hesap_kartlari_kar_merk_ind values (8101, 81), (8102, 81), (8103, 82);
delete from guven_kull_grup_kar_mer_yetki where kullgrupid between 8001 and 8009;
insert into guven_kull_grup_kar_mer_yetki (karmerkezid, kullgrupid, oku) values (81, 8001, 1), (82, 8001, 0);
delete from guven_snr_grp_hsp_karti_yetki where kullgrupid between 8001 and 8009;
insert into guven_snr_grp_hsp_karti_yetki (kullgrupid, hesapkartkodu) values (8001, 8101);
delete from cari_grup where carigrupid between 8091 and 8094;
insert into cari_grup values (8092, 'Müşteriler', null), (8093, 'Yurtiçi', 8092), (8094, 'Diğer', null);
delete from cari_grup_ind where carigrupid between 8091 and 8094;
insert into cari_grup_ind values (8091, 8104), (8093, 8102), (8094, 8101);
delete from guven_carigrup_kullgrup_yetki where kullgrupid between 8001 and 8009;
insert into guven_carigrup_kullgrup_yetki values (8092, 8001);
delete from pt_trf_musteriler where pttrfmusteriid between 8001 and 8003;
insert into pt_trf_musteriler (pttrfmusteriid, musterikartkodu, iptalkodu) values (8001, 8005, '0'), (8002, 8006, '0'), (8003, 8006, '1');

delete from guven_mus_tems_grp_yetki where kullgrupid between 8001 and 8009;
insert into guven_mus_tems_grp_yetki values (8004, 8001, 1);
delete from guven_sp_oper_sor_yetkileri where yetkiuserkodu like 'yt\_%';
insert into guven_sp_oper_sor_yetkileri values ('yt_veli', 'yt_ali');

delete from guven_pers_belge_yetki where userkodu like 'yt\_%';
insert into guven_pers_belge_yetki (userkodu, belgetipid, oku, degsure) values ('yt_ali', 8005, 1, 3), ('yt_ali', 8006, 0, 3);
delete from guven_kasalar_yetki where userkodu like 'yt\_%';
insert into guven_kasalar_yetki (userkodu, kasaid, oku) values ('yt_ali', 81, 1);
delete from guven_pers_puantaj_yetki where userkodu like 'yt\_%';
insert into guven_pers_puantaj_yetki (userkodu, perspuantajgrupid, oku, ekle, onay, degsure) values ('yt_ali', 81, 1, 1, 2, 4);
delete from guven_pers_banka_sirket_yetki where userkodu like 'yt\_%';
insert into guven_pers_banka_sirket_yetki values (1, 8001, 'yt_ali');
delete from guven_teknik_servis_atolye_yetki where userkodu like 'yt\_%';
insert into guven_teknik_servis_atolye_yetki values (0, 1, 81, 'yt_ali'), (1, 1, 82, 'yt_ali');
delete from kont_depolari where kontdepoid between 8001 and 8003;
insert into kont_depolari values ('Liman', 8001), ('Ova', 8002), ('Eski', 8003);
delete from guven_kont_depo_yetki where userkodu like 'yt\_%';
insert into guven_kont_depo_yetki (userkodu, kontdepoid, oku, ekle, sil, duzenle, transfer, degsure, taleponay, ontanimli) values
    ('yt_ali', 8001, 1, 1, 0, 1, 0, 7, 1, 0), ('yt_ali', 8002, 1, 0, 0, 0, 0, 0, 0, 1), ('yt_ali', 8003, 0, 0, 0, 0, 0, 0, 0, 0);
delete from masraf_merkezleri where masrafmid between 8001 and 8002;
insert into masraf_merkezleri values (null, 'Merkez', 8001), (null, 'Şube', 8002);
delete from kull_masrafm_yetki where userkodu like 'yt\_%';
insert into kull_masrafm_yetki values (8001, 'yt_ali');
delete from guven_kull_yakit_depo_yetki where userkodu like 'yt\_%';
insert into guven_kull_yakit_depo_yetki values ('YTD', 1, 0, 1, 0, 'yt_ali');
delete from rapor_kull_grup_yetki where kullgrupid between 8001 and 8009;
delete from raporlar where raporkodu like 'YTR%';
insert into raporlar values (1, 'YTR1'), (0, 'YTR2');
insert into rapor_kull_grup_yetki values (8001, 'YTR2', 2), (8002, 'YTR2', 1);");
            hazir = true;
        }

        [Fact]
        public void Giris_parolayi_denetler_ve_oturum_acar()
        {
            GuvenlikUtil gu = new GuvenlikUtil(Db.Genel);
            // A successful Login returns 1 and fills the static user fields on GuvenlikUtil that
            // the following asserts read.
            Assert.Equal(1, gu.Login("yt_ali", "gizli"));
            Assert.Equal("Ali", GuvenlikUtil.adi);
            Assert.Equal("Operasyon", GuvenlikUtil.aciklama);
            // The seeded personelid for yt_ali is null, and the expected value is -1.
            Assert.Equal(-1, GuvenlikUtil.personelid);
            // The login is expected to leave an oturum_log row whose id is the static oturumid.
            Assert.Equal("yt_ali", Oturum.Tablo("select userkodu from oturum_log where oturumid = " + GuvenlikUtil.oturumid).Rows[0][0]);
            // A wrong password and an unknown user both return 0, so the result alone does not
            // tell them apart.
            Assert.Equal(0, gu.Login("yt_ali", "yanlis"));
            Assert.Equal(0, gu.Login("yt_yok", "gizli"));

            Assert.Equal(1, gu.web_Login("yt_veli", "gizli"));
            Assert.Equal(42, GuvenlikUtil.personelid);
            // The stored hash is md5('gizli'), so the upper-case password must fail; the
            // comparison is case-sensitive.
            Assert.Equal(0, gu.web_Login("yt_veli", "GIZLI"));

            // The handheld login needs the special right 'AND KONT DEPO' too.
            Assert.Equal(-1, gu.and_Login("yt_ali", "gizli"));
            // After a refused handheld login the static name is expected to be null, so fields
            // from the earlier successful login do not survive.
            Assert.Null(GuvenlikUtil.adi);
            // The refusal is expected to write a 'yetkisiz' log row with code KONTDEPO; the newest
            // row is read because earlier runs may have left others.
            Assert.Equal("KONTDEPO", Oturum.Tablo("select kod from log where mesaj = 'yetkisiz' order by id desc limit 1").Rows[0][0]);
            // yt_ayse passes because group 8003 holds 'AND KONT DEPO'.
            Assert.Equal(1, gu.and_Login("yt_ayse", "gizli"));
            Assert.Equal("Ayşe", GuvenlikUtil.adi);

            KullaniciUtils.KullaniciBilgi k = KullaniciUtils.KullaniciBilgiAl("yt_ayse", Db.Genel.myDBUtils);
            Assert.Equal("Demir", k.Soyadi);
            // An unknown user code gives null instead of an empty KullaniciBilgi.
            Assert.Null(KullaniciUtils.KullaniciBilgiAl("yt_yok", Db.Genel.myDBUtils));
        }

        [Fact]
        public void Form_yetkileri_gruplardan_ve_varsayilandan_birlesir()
        {
            GuvenlikUtil gu = new GuvenlikUtil(Db.Genel);
            try
            {
                Oturum.Kullanici("yt_ali");
                // FmYtArac has grants from both of yt_ali's groups (8001 with genel 1, 8002 with
                // genel 2 and kendi 4), and the merged result is read, add and change without
                // delete.
                FormYetki f = gu.formYetkiKontrol("FmYtArac");
                Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { f.Oku, f.Ekle, f.Deg, f.Sil });
                // A form with no guven_form row gives no rights for an ordinary user.
                Assert.Equal(new[] { 0, 0, 0, 0 }, Haklar(gu.formYetkiKontrol("FmYtYok")));

                Oturum.Kullanici("yt_veli");
                // yt_veli has no groups, so only the form default applies: FmYtAcik has defgenel 1
                // and gives read only, FmYtArac has defgenel 0 and gives nothing.
                Assert.Equal(new[] { 1, 0, 0, 0 }, Haklar(gu.formYetkiKontrol("FmYtAcik")));
                Assert.Equal(new[] { 0, 0, 0, 0 }, Haklar(gu.formYetkiKontrol("FmYtArac")));

                Oturum.Kullanici("admin");
                // admin gets all four rights even for a form that has no row.
                Assert.Equal(new[] { 1, 1, 1, 1 }, Haklar(gu.formYetkiKontrol("FmYtYok")));

                // FORM_SALT_OKUMA leaves every form read-only.
                Db.Calistir("insert into guven_kull_grup_ozel_yetki (kullgrupid, guvenozelyetkikodu, yetki1) values (8002, 'FORM_SALT_OKUMA', 1)");
                Oturum.Kullanici("yt_ali");
                f = gu.formYetkiKontrol("FmYtArac");
                // Read stays while add, change and delete drop to 0, even though group grants
                // allow add and change.
                Assert.Equal(new[] { 1, 0, 0, 0 }, Haklar(f));
                Assert.True(f.SaltOkunur);
            }
            finally
            {
                // The row is removed in finally so a failed assert cannot leave every later form
                // check read-only.
                Db.Calistir("delete from guven_kull_grup_ozel_yetki where kullgrupid = 8002 and guvenozelyetkikodu = 'FORM_SALT_OKUMA'");
                Oturum.Kullanici("yt_ali");
            }
        }

        /// <summary>
        /// Array order Oku, Ekle, Deg, Sil matches the literal arrays in the asserts.
        /// </summary>
        static int[] Haklar(FormYetki f) { return new[] { f.Oku, f.Ekle, f.Deg, f.Sil }; }

        /// <summary>
        /// Tag carries the form spec that MenuYetkiDuzenle reads; a null tag is used for parent
        /// items whose visibility depends on their children.
        /// </summary>
        static ToolStripMenuItem Menu(string text, object tag, params ToolStripItem[] alt)
        {
            ToolStripMenuItem m = new ToolStripMenuItem(text) { Tag = tag };
            m.DropDownItems.AddRange(alt);
            return m;
        }

        [Fact]
        public void Menu_yetkisiz_formlari_gizler()
        {
            GuvenlikUtil gu = new GuvenlikUtil(Db.Genel);
            ToolStripMenuItem kart = Menu("Araç Kartı", "FmYtArac$E"), gizli = Menu("Gizli", "FmYtGizli"),
                serbest = Menu("Serbest", "*"), engel = Menu("Engelli", "x"), tanimsiz = Menu("Tanımsız", "FmYtYok"),
                rapor = Menu("Rapor", "FmYtGizli|FmYtArac$E"); // every form listed must be allowed
            ToolStripSeparator ayrac1 = new ToolStripSeparator(), ayrac2 = new ToolStripSeparator();
            ToolStripMenuItem araclar = Menu("Araçlar", null, kart, gizli, tanimsiz, ayrac1, serbest, rapor, ayrac2, engel);
            ToolStripMenuItem raporlar = Menu("Raporlar", null, Menu("Gizli 2", "FmYtGizli"));
            MenuStrip ms = new MenuStrip();
            ms.Items.AddRange(new ToolStripItem[] { araclar, raporlar });

            Oturum.Kullanici("yt_ali");
            gu.MenuYetkiDuzenle(ms);
            // Expected per item in order: the allowed form, the forbidden form, the form with no
            // row (kept), the first separator (kept, visible items follow it), "*", the "|" list
            // (hidden because FmYtGizli is refused), the trailing separator (hidden, nothing
            // visible after it) and "x".
            Assert.Equal(new[] { true, false, true, true, true, false, false, false },
                araclar.DropDownItems.Cast<ToolStripItem>().Select(i => i.Available).ToArray());
            // A parent whose only child is hidden is hidden too, and its Tag is expected to be
            // rewritten to "x".
            Assert.False(raporlar.Available);
            Assert.Equal("x", raporlar.Tag);

            // A fresh strip is built because the first one's Available flags and tags were already
            // changed by the previous call.
            ToolStripMenuItem g2 = Menu("Gizli", "FmYtGizli");
            MenuStrip ms2 = new MenuStrip();
            ms2.Items.Add(Menu("Araçlar", null, g2));
            Oturum.Kullanici("admin");
            gu.MenuYetkiDuzenle(ms2);
            // admin sees FmYtGizli, which yt_ali's groups do not grant.
            Assert.True(g2.Available);
            Oturum.Kullanici("yt_ali");
        }

        [Fact]
        public void Ozel_yetkiler_kullanicinin_gruplarindan_yuklenir()
        {
            Oturum.Kullanici("yt_ali");
            // The GuvenOzelYetkiler properties are read after the user switch and reflect the
            // current user's groups.
            ClsSiparisYetkileri sp = GuvenOzelYetkiler.SiparisYetkileri;
            // Group 8001 has SP_UCRET_GORME as 1,0,1,0 and group 8002 as 0,0,0,1, and the result
            // 1,0,1,1 holds each column set in either group.
            Assert.Equal(new[] { 1, 0, 1, 1 }, new[] { sp.SP_UCRET_GORME_TASIMA, sp.SP_UCRET_GORME_BEKLEME, sp.SP_UCRET_GORME_BOS_TASIMA, sp.SP_UCRET_GORME_EK_HIZMET });
            // SP_TAM_YETKI is granted only to group 8003, so yt_ali reads 0.
            Assert.Equal(0, sp.SP_TAM_YETKI_KAR_MERKEZI);
            Assert.Equal(1, GuvenOzelYetkiler.AracYonetimYetkileri.ARAC_KIRALIK_DEGISTIR);
            // Group 8001 has day value 5 and group 8002 has -1, and the expected value is -1, not
            // 5.
            Assert.Equal(-1, GuvenOzelYetkiler.AracYonetimYetkileri.ARAC_KIRALIK_DEGISTIR_GUN);
            ClsStokOzelYetkileri st = GuvenOzelYetkiler.StokOzelYetkileri;
            Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { st.DORLARIA_ENTEGRASYON_GONDER, st.DORLARIA_ENTEGRASYON_AL, st.DORLARIA_ENTEGRASYON_TAM_YETKI, st.STOK_BIRIM_BELGE_TAM_YETKI });
            // Both values come from group 8002's FATURA_ODEME_TALEP row (2, 1): yetki1 is read as
            // the cash value and yetki2 as the bank value.
            Assert.Equal(2, GuvenOzelYetkiler.CariHareket.FATURA_ODEME_TALEP_KASA);
            Assert.Equal(1, GuvenOzelYetkiler.CariHareket.FATURA_ODEME_TALEP_BANKA);
            Assert.Equal(1, GuvenOzelYetkiler.KartHesapYetkileri.HESAP_KARTI_SINIRLI_ERISIM);
            Assert.Equal(new[] { 0, 1, 1 }, new[] { GuvenOzelYetkiler.PTYetkileri.PT_TALEP_YETKI, GuvenOzelYetkiler.PTYetkileri.PT_TALEP_DUZENLE, GuvenOzelYetkiler.PTYetkileri.PT_TALEP_SILME });
            Assert.Equal(1, GuvenOzelYetkiler.SureliBelgeYetkileri.SURELI_BELGE_SIGORTA_NET_PRIMLERI_GORME);
            Assert.Equal(1, GuvenOzelYetkiler.YakitYetkileri.YAKIT_DEPO_SIFIRLAMA_TUMU);
            Assert.Equal(1, GuvenOzelYetkiler.TopIslemYetkileri.STOK_KODU_BIRLESTIRME);
            Assert.Equal(1, GuvenOzelYetkiler.SatinAlmaOzelYetkileri.SATIN_ALMA_STA_ONAY_IPTAL);
            Assert.Equal(1, GuvenOzelYetkiler.SatinAlmaOzelYetkileri.SATIN_ALMA_STA_MALZ_KABUL);
            Assert.Equal(1, GuvenOzelYetkiler.AracSokKontrolYetkileri.ARAC_SOK_KONTROL_ONAY_IPTAL_YETKI);
            Assert.Equal(1, GuvenOzelYetkiler.PersYonetimYetkileri.PERS_EXPORT_YETKI);
            // These codes are held only by group 8003 or by nobody, so yt_ali gets 0 for each.
            Assert.Equal(0, GuvenOzelYetkiler.ForrwarderYetkileri.FW_BUTUN_KAYTILARI_GORME);
            Assert.Equal(0, GuvenOzelYetkiler.KontDepoYonetimYetkileri.KONT_DEPO_YETKI);
            Assert.Equal(0, GuvenOzelYetkiler.TeknikServisYonetimYetkileri.TEK_SER_ATOLYE_YETKI);
            Assert.Equal(0, GuvenOzelYetkiler.FormOzelYetkileri.FORM_SALT_OKUMA);

            // A user with no group gets the codes' defaults.
            Db.Calistir("insert into guven_ozel_yetki_kodlari (guvenozelyetkikodu, yetki1) values ('SP_KILITLI_AY_DEGISTIRME', 1) on conflict (guvenozelyetkikodu) do update set yetki1 = 1");
            Oturum.Kullanici("yt_veli");
            // yt_veli has no groups, so values yt_ali had through his groups fall back to the code
            // defaults, here 0.
            Assert.Equal(0, GuvenOzelYetkiler.SiparisYetkileri.SP_UCRET_GORME_TASIMA);
            Assert.Equal(1, GuvenOzelYetkiler.SiparisYetkileri.SP_KILITLI_AY_DEGISTIRME);
            Assert.Equal(0, GuvenOzelYetkiler.AracYonetimYetkileri.ARAC_KIRALIK_DEGISTIR_GUN);
            Assert.Equal(0, GuvenOzelYetkiler.CariHareket.FATURA_ODEME_TALEP_KASA);
            Oturum.Kullanici("yt_ali");
        }
        [Fact]
        public void Belge_yetkileri_birim_ve_tip_bazinda_birlesir()
        {
            Oturum.Kullanici("yt_ali");
            using (NpgsqlConnection c = Db.Baglan())
            {
                // yt_ali has a user grant on unit 8003 for type 8005 with read, add and onay1 10,
                // so change and delete stay 0.
                GuvenAlSatBirimYetkileri.BelgeUserYetkileri y = new GuvenAlSatBirimYetkileri.BelgeUserYetkileri("yt_ali", 8003, 8005, c);
                Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { y.Oku, y.Ekle, y.Deg, y.Sil });
                Assert.Equal(Sabitler.AlSatBirimleri.OnayYetkiDurumlari.Yetkili, y.Onay1);
                Assert.Equal(Sabitler.AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz, y.Onay2);
                // The user grant is tied to unit 8003, so the same type in unit 8004 gives no read
                // right.
                y = new GuvenAlSatBirimYetkileri.BelgeUserYetkileri("yt_ali", 8004, 8005, c);
                Assert.Equal(0, y.Oku);
                // Group 8001's grant for type 8006 has a null unit and applies to unit 8004 as
                // well.
                Assert.Equal(1, new GuvenAlSatBirimYetkileri.BelgeUserYetkileri("yt_ali", 8004, 8006, c).Oku);

                // The list holds every type yt_ali has any grant for, through his user code or his
                // groups; order is not fixed, hence the sort.
                Assert.Equal(new[] { 8005, 8006, 8007 }, GuvenAlSatBirimYetkileri.KullaniciYetkiliBelgeler.BelgeIdList.OrderBy(i => i).ToArray());
                Assert.Equal(new[] { 8005, 8006, 8007 }, GuvenAlSatBirimYetkileri.KullaniciYetkiliBelgeler.idString.Split(',').Select(int.Parse).OrderBy(i => i).ToArray());
                // Asking for read on type 8006 returns both test units through the unit-less group
                // grant; other units in the database are filtered out before comparing.
                Assert.Equal(new[] { 8003, 8004 }, GuvenAlSatBirimYetkileri.YetkiliAlsatBirimIdList("yt_ali", 8006, 1, 0, 0, 0, c).Where(i => i == 8003 || i == 8004).OrderBy(i => i).ToArray());
                // Asking for read and add returns nothing, because the group grant for type 8006
                // has ekle 0.
                Assert.Empty(GuvenAlSatBirimYetkileri.YetkiliAlsatBirimIdList("yt_ali", 8006, 1, 1, 0, 0, c));
                // In unit 8003 with read and add required, only type 8005 qualifies; type 8007
                // grants add but not read.
                Assert.Equal(new[] { 8005 }, GuvenAlSatBirimYetkileri.AlsatBirimiYetkiliBelgeIdList("yt_ali", 8003, 1, 1, 0, 0, c).ToArray());
                // Expected Tercihli from the approval settings of type 8005 (onay1 20) together
                // with unit 8003.
                Assert.Equal(Sabitler.AlSatBirimleri.OnayYetkiDurumlari.Tercihli, new GuvenAlSatBirimYetkileri.BelgeOnayYetkileri(8003, 8005, c).Onay1);
            }
            Oturum.Kullanici("yt_veli");
            // With no grant at all the id string is "-1" and not an empty string.
            Assert.Equal("-1", GuvenAlSatBirimYetkileri.KullaniciYetkiliBelgeler.idString);

            // Stock movements: by unit and type the user may read (an add-only grant gives none); none
            // hidden with STOK_BIRIM_BELGE_TAM_YETKI.
            string hareketler = "(1, 8005, 8003), (2, 8005, 8004), (3, 8006, 8004), (4, 8006, null), (5, 8005, null), (6, 8007, 8003), (7, 8007, null)";
            Oturum.Kullanici("yt_ali");
            // The fragment is appended after where 1=1, so this builder is expected to return text
            // starting with a connector, or nothing.
            Assert.Equal(new[] { 1, 3, 4 }, Oturum.Suz(hareketler, "h(id, belgetipid, alsatbirimid) where 1=1 " + GuvenStok.GetStokHareketSQLGuvenlikKosulu("yt_ali", "h")));
            Oturum.Kullanici("yt_ayse");
            // An empty string means no filter, so the where 1=1 of a caller stays valid.
            Assert.Equal("", GuvenStok.GetStokHareketSQLGuvenlikKosulu("yt_ayse", "h"));
        }

        [Fact]
        public void Hesap_karti_suzgecleri_izinli_kartlari_birakir()
        {
            // Tuples are (id, hesapkartkodu, karttipi); cards 8101 and 8102 sit in profit center
            // 81, which group 8001 may read, and 8103 in center 82, which it may not.
            const string kartlar = "(1, 8101, 1), (2, 8102, 1), (3, 8103, 3), (4, 8104, 3), (5, 8005, 3), (6, 8006, 3), (7, 8107, 3), (8, 8107, 1)";
            const string hk = "hk(id, hesapkartkodu, karttipi) where 1=1 ";
            Oturum.Kullanici("yt_ali");
            // Only rows 1 and 2 pass: card 8103 is in a center with oku 0, and the other cards are
            // dropped.
            Assert.Equal(new[] { 1, 2 }, Oturum.Suz(kartlar, hk + GuvenHesapKarti.GetHesapKartiGuvenlikKosulu("yt_ali", "hk")));
            // Passing true also applies the restricted-card list, where group 8001 has only card
            // 8101.
            Assert.Equal(new[] { 1 }, Oturum.Suz(kartlar, hk + GuvenHesapKarti.GetHesapKartiGuvenlikKosulu("yt_ali", "hk", null, true)));
            // Customer groups reach down to their sub-groups.
            Assert.Equal(new[] { 2 }, Oturum.Suz(kartlar, hk + GuvenHesapKarti.GetHesapKartiCariHesapGuvenlikKosulu("yt_ali", "hk", null)));
            // This builder returns a bare condition, so the caller adds " and " itself; only the
            // restricted-list card 8101 remains.
            Assert.Equal(new[] { 1 }, Oturum.Suz(kartlar, hk + " and " + GuvenHesapKarti.GetSiparisSqlKosulHesapKartiSinirli("hk.hesapkartkodu", "yt_ali")));

            // Spot-only users: spot-group cards and cards with no live tariff, of card type 3.
            Db.Calistir("delete from parametreler where parametre = 'CARI_GRUP_SIPARIS_SPOT_LISTESI'; insert into parametreler values ('8091', 'CARI_GRUP_SIPARIS_SPOT_LISTESI', 'CG')");
            try
            {
                Oturum.Kullanici("yt_ayse");
                // Only type-3 rows pass; of them only card 8005, whose one tariff row has
                // iptalkodu '0', is dropped, and card 8006 also has a row with '1'.
                Assert.Equal(new[] { 3, 4, 6, 7 }, Oturum.Suz(kartlar, hk + GuvenHesapKarti.GetHesapKartiGuvenlikKosulu("yt_ayse", "hk")));
                Assert.Equal(new[] { 3, 4, 6, 7 }, Oturum.Suz(kartlar, hk + GuvenHesapKarti.GetHesapKartiSiparisSQLGuvenlikKosulu("yt_ayse", "hk")));
                // For a user outside the restricted rule the result is two spaces, not an empty
                // string, so callers may not test it for emptiness.
                Assert.Equal("  ", GuvenHesapKarti.GetSiparisSqlKosulHesapKartiSinirli("hk.hesapkartkodu", "yt_ayse"));
            }
            finally
            {
                // The spot-list parameter is removed in finally so other tests see no spot list.
                Db.Calistir("delete from parametreler where parametre = 'CARI_GRUP_SIPARIS_SPOT_LISTESI'");
                Oturum.Kullanici("yt_ali");
            }
        }

        [Fact]
        public void Siparis_suzgecleri_temsilci_grubu_kar_merkezi_ve_sorumluya_gore()
        {
            // Tuples are (id, musteritemsgrupid, karmerkezid, opsorumlusuuserkodu,
            // musterikartkodu); rows vary the representative group, profit center, responsible
            // user and card one at a time.
            const string sp = "(1, 8001, 81, 'x', 8101), (2, 8004, 81, 'x', 8101), (3, 8005, 81, 'x', 8101), (4, null, null, 'x', 8101),"
                + " (5, 8005, 82, 'yt_veli', 8102), (6, 8001, 82, 'x', 8101), (7, 8005, 82, 'yt_ali', 8102), (8, 8001, 81, 'x', 8102)";
            const string s = "s(id, musteritemsgrupid, karmerkezid, opsorumlusuuserkodu, musterikartkodu) where 1=1 ";
            Oturum.Kullanici("yt_ali");
            // Rows 5 and 7 pass through the responsible user: yt_ali himself, or yt_veli, whose
            // orders guven_sp_oper_sor_yetkileri opens to yt_ali. Row 2 passes through group 8004,
            // which guven_mus_tems_grp_yetki grants to group 8001.
            Assert.Equal(new[] { 1, 2, 4, 5, 7 }, Oturum.Suz(sp, s + GuvenSiparis.GetSiparisSQLGuvenlikKosulu("yt_ali", "s")));
            // Rows in center 82, where group 8001 has oku 0, are dropped; center 81 and the null
            // center pass whatever the other columns hold.
            Assert.Equal(new[] { 1, 2, 3, 4, 8 }, Oturum.Suz(sp, s + GuvenSiparis.GetSiparisSQLKarMerkeziKosulu("yt_ali", "s")));
            const string g = "(1, 8003, 'yt_ayse'), (2, 8004, 'yt_ali'), (3, 8002, 'yt_ali')";
            // Both fragments are appended, so a row must pass both: only group 8004 with user
            // yt_ali does; group 8002 fails even with the same user.
            Assert.Equal(new[] { 2 }, Oturum.Suz(g, "g(id, kullgrupid, userkodu) where 1=1 "
                + GuvenSiparis.GetSiparisSQLTemsGrupKosulu("yt_ali", "g") + GuvenSiparis.GetSiparisSQLTemsKullKosulu("yt_ali", "g")));

            const string fw = "(1, 'yt_ali', null), (2, 'x', 8004), (3, 'x', 8001), (4, 'x', 8005)";
            // This builder returns a whole condition placed right after where: row 1 passes on the
            // representative user and row 2 on group 8004.
            Assert.Equal(new[] { 1, 2 }, Oturum.Suz(fw, "f(id, musteritemsuserkodu, musteritemsgrupid) where " + GuvenFwSiparis.FWGuvenlikKosulSQL("yt_ali", "f")));

            Oturum.Kullanici("yt_ayse");
            Assert.Equal("", GuvenSiparis.GetSiparisSQLGuvenlikKosulu("yt_ayse", "s"));
            Assert.Equal("", GuvenSiparis.GetSiparisSQLKarMerkeziKosulu("yt_ayse", "s"));
            Assert.Equal("", GuvenSiparis.GetSiparisSQLTemsGrupKosulu("yt_ayse", "g") + GuvenSiparis.GetSiparisSQLTemsKullKosulu("yt_ayse", "g"));
            // With FW_KAYIT_GORME the result is a neutral " 1=1 " instead of an empty string,
            // matching its use directly after where.
            Assert.Equal(" 1=1 ", GuvenFwSiparis.FWGuvenlikKosulSQL("yt_ayse", "f"));

            // The static lock day is set before the call. For example, on the 3rd of a month the
            // lock date is the first of the previous month, and from the 5th on it is the first of
            // the current month.
            OperasyonUtils.SP_KILIT_GUN = 5;
            DateTime bugun = DateTime.Today;
            DateTime ilk = new DateTime(bugun.Year, bugun.Month, 1);
            Assert.Equal(bugun.Day < 5 ? ilk.AddMonths(-1) : ilk, GuvenSiparis.SiparisKilitTarih(true, Db.Genel.myDBUtils.GetConn()));
        }

        [Fact]
        public void Personel_atolye_depo_ve_masraf_merkezi_suzgecleri()
        {
            Oturum.Kullanici("yt_ali");
            // Dates are SQL expressions placed inside the value tuples, so row 2 is always five
            // days older than the others.
            string bugun = "current_date", eski = "current_date - 5";
            // Tuples are (id, belgetipid, islemtarihi, eldenodemekasaid, perspuantajgrupid,
            // sirket); yt_ali has read on type 8005 with degsure 3, and type 8006 with oku 0.
            string pr = "(1, 8005, " + bugun + ", 81, 81, 8001), (2, 8005, " + eski + ", 82, 82, 8002), (3, 8006, " + bugun + ", 81, 81, 8001)";
            string p = "p(id, belgetipid, islemtarihi, eldenodemekasaid, perspuantajgrupid, sirket) where 1=1 ";
            // Both type-8005 rows pass whatever their date, cash box or group; the type-8006 row
            // with oku 0 is dropped.
            Assert.Equal(new[] { 1, 2 }, Oturum.Suz(pr, p + GuvenPersonel.GetPersonelSQLGuvenlikKosulu("yt_ali", "p")));
            Assert.Equal(new[] { 1, 2 }, Oturum.Suz(pr, p + GuvenPersonel.GetPersonelSQLYetkiGuvenlikKosulu("yt_ali", "p")));
            // Only row 1 passes; row 2 has the same type, but it is five days old and also uses
            // cash box 82, timesheet group 82 and company 8002.
            Assert.Equal(new[] { 1 }, Oturum.Suz(pr, p + GuvenPersonel.GetPersonelSQLGuvenlikOdemeEmri("yt_ali", "p")));
            // The third argument is a condition on the grant row; here oku = 0 selects type 8006,
            // so only row 3 remains.
            Assert.Equal(new[] { 3 }, Oturum.Suz(pr, p + GuvenPersonel.GetPersonelSQLGuvenlikOdemeKontrol("yt_ali", "p", "oku = 0")));
            // yt_ali may read only cash box 81, so row 2 with box 82 is dropped.
            Assert.Equal(new[] { 1, 3 }, Oturum.Suz(pr, p + GuvenPersonel.GetPersonelSQLGuvenlikKasalar("yt_ali", "p")));
            // Takes no alias yet works against the p alias here, filtering to timesheet group 81.
            Assert.Equal(new[] { 1, 3 }, Oturum.Suz(pr, p + GuvenPersonel.GetPersonelSQLGuvenlikPuantajGruplari("yt_ali")));
            // guven_pers_banka_sirket_yetki lists company 8001 for yt_ali, so row 2 with company
            // 8002 is dropped.
            Assert.Equal(new[] { 1, 3 }, Oturum.Suz(pr, p + GuvenPersonel.GetPersonelSQLGuvenlikBankaOdemeleriSirketYetkileri("yt_ali")));
            using (NpgsqlConnection c = Db.Baglan())
            {
                // Group 81 has a grant row and gives 1; group 82 has none and gives 0.
                Assert.Equal(1, GuvenPersonel.GetPersonelSQLGuvenlikPuantajYetki("yt_ali", 81, c));
                Assert.Equal(0, GuvenPersonel.GetPersonelSQLGuvenlikPuantajYetki("yt_ali", 82, c));
                GuvenPersonel.GuvenPersPuantajYetki py = GuvenPersonel.GuvenPersPuantajYetkiAl(81, "yt_ali", c);
                Assert.Equal(2, py.onay);
                Assert.Equal(4, py.degsure);
                // With no grant row the result is null, not an object of zeros, so callers must
                // check it.
                Assert.Null(GuvenPersonel.GuvenPersPuantajYetkiAl(82, "yt_ali", c));

                GuvenKonteynerDepo.GuvenKontYetki ky = GuvenKonteynerDepo.GuvenKontYetkiAl(8001, "yt_ali", c);
                Assert.Equal(new[] { 1, 1, 0, 1, 7, 1 }, new[] { ky.oku, ky.ekle, ky.sil, ky.duzenle, ky.degsure, ky.tonay });
                // An unknown depot gives null, like the timesheet case.
                Assert.Null(GuvenKonteynerDepo.GuvenKontYetkiAl(8009, "yt_ali", c));
                // Readable depots only, the default one first.
                Assert.Equal(new[] { 8002, 8001 }, MyDBUtils.GetAsTable("select kontdepoid from kont_depolari where kontdepoid between 8001 and 8003 "
                    + GuvenKonteynerDepo.GetKonteynerDepoSQLGuvenlikDepo("yt_ali"), c).Rows.Cast<DataRow>().Select(r => (int)r[0]).ToArray());

                YetkiUtils.YakitDepoYetkiCls yd = new YetkiUtils.YakitDepoYetkiCls("YTD", "yt_ali", c);
                // Read from yt_ali's single row for depot YTD.
                Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { yd.oku, yd.ekle, yd.duzenle, yd.sil });
                // A user with no row gets an object whose oku is 0, not null.
                Assert.Equal(0, new YetkiUtils.YakitDepoYetkiCls("YTD", "yt_veli", c).oku);

                // Groups 8001 and 8002 grant YTR2 with 2 and 1, and yt_ali gets the larger, 2.
                Assert.Equal(2, Rapor.RaporYetkiKontrol("YTR2", "yt_ali", c));
                // The raporlar row for YTR1 has 1 in its first column where YTR2 has 0, and
                // yt_veli gets 1 on YTR1 with no group grant.
                Assert.Equal(1, Rapor.RaporYetkiKontrol("YTR1", "yt_veli", c));
                Assert.Equal(0, Rapor.RaporYetkiKontrol("YTR2", "yt_veli", c));
                // An unknown report code gives 0.
                Assert.Equal(0, Rapor.RaporYetkiKontrol("YTR9", "yt_ali", c));
            }
            string atolyeler = "(1, 81), (2, 82), (3, 83)", t = "t(id, atolyeid) where 1=1 ";
            // Both workshop rows 81 and 82 grant read, so workshop 83 alone is dropped.
            Assert.Equal(new[] { 1, 2 }, Oturum.Suz(atolyeler, t + GuvenTeknikServis.GetTeknikServisSQLAtolyeYetkiGuvenlikKosuluOku("yt_ali", "t", "atolyeid")));
            // Only the row for workshop 82 has its first column set, and only that workshop is
            // expected for change.
            Assert.Equal(new[] { 2 }, Oturum.Suz(atolyeler, t + GuvenTeknikServis.GetTeknikServisSQLAtolyeYetkiGuvenlikKosuluDeg("yt_ali", "t", "atolyeid")));
            Assert.Equal(" 1=1 ", GuvenPT.PTGuvenlikKosulSQL("yt_ali", "t"));

            // Uses the session user rather than a parameter and lists only center 8001 from
            // kull_masrafm_yetki.
            Assert.Equal(new[] { 8001 }, Oturum.Tablo(YetkiUtils.SQLListMasrafMerkezleri()).Rows.Cast<DataRow>().Select(r => (int)r["masrafmid"]).ToArray());
            string mm = "(1, 8001), (2, 8002)";
            Assert.Equal(new[] { 1 }, Oturum.Suz(mm, "m(id, masrafmid) where " + YetkiUtils.SQLWhereMasrafMerkezleri("m")));
            // Without an alias the column name is unqualified and still resolves against m.
            Assert.Equal(new[] { 1 }, Oturum.Suz(mm, "m(id, masrafmid) where " + YetkiUtils.SQLWhereMasrafMerkezleri()));

            Oturum.Kullanici("yt_ayse");
            // The five results are joined so that any non-empty one fails the assert; yt_ayse's
            // group 8003 rights turn each filter off.
            Assert.Equal("", GuvenPersonel.GetPersonelSQLGuvenlikKosulu("yt_ayse", "p") + GuvenPersonel.GetPersonelSQLGuvenlikOdemeEmri("yt_ayse", "p")
                + GuvenPersonel.GetPersonelSQLGuvenlikPuantajGruplari("yt_ayse") + GuvenKonteynerDepo.GetKonteynerDepoSQLGuvenlikDepo("yt_ayse")
                + GuvenTeknikServis.GetTeknikServisSQLAtolyeYetkiGuvenlikKosuluOku("yt_ayse", "t", "atolyeid"));
            Oturum.Kullanici("yt_ali");
        }

        [Fact]
        public void Form_guvenlik_kriteri_genel_ya_da_masraf_merkezi_okumasina_gore()
        {
            const string mm = "(1, 8001), (2, 8002)";
            Oturum.Kullanici("yt_ali");
            // FmYtArac has general grants from yt_ali's groups, so both centers pass.
            Assert.Equal(new[] { 1, 2 }, Oturum.Suz(mm, "m(id, masrafmid) where " + FormUtils.FormGuvenlikKriter("FmYtArac", null, "m")));
            // FmYtMm's grant has genel 0 and masrafmerkezi 1, so rows are limited to yt_ali's
            // center 8001.
            Assert.Equal(new[] { 1 }, Oturum.Suz(mm, "m(id, masrafmid) where " + FormUtils.FormGuvenlikKriter("FmYtMm", null, "m")));
            Oturum.Kullanici("yt_veli");
            // yt_veli has no group grant on FmYtMm, and the criterion keeps no row.
            Assert.Empty(Oturum.Suz(mm, "m(id, masrafmid) where " + FormUtils.FormGuvenlikKriter("FmYtMm", null, "m")));
            Oturum.Kullanici("admin");
            // admin gets " 1 = 1 ", spaced differently from the " 1=1 " of other builders, so
            // exact string asserts must match each one.
            Assert.Equal(" 1 = 1 ", FormUtils.FormGuvenlikKriter("FmYtMm", null, "m"));
            Oturum.Kullanici("yt_ali");
        }
    }
}
