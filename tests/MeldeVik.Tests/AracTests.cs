/*
 * Tests vehicle lookups, level ids, document expiry warnings, the re-purchase of a sold vehicle,
 * document listing, assignments and the vehicle group tree against the database. Every test first
 * calls Hazirla, which deletes and then reinserts a fixed set of rows in the 917xx–919xx ranges
 * and the plates T10 AR 0x, so each test starts from the same data whatever earlier tests changed.
 * The assignment test listens on Db.Genel.evnHataMesaj to capture the refusals that the utils
 * report there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MeldeVik.araclar;
using MeldeVik.operasyon;
using Npgsql;
using prj1;
using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>Vehicles and assignments: vehicles 91801-91804 (tractor, trailer, sold, no sale date).</summary>
    public class AracTests
    {
        /// <summary>
        /// Dependent rows (logs, assignments, documents, contracts) are deleted before the vehicles
        /// and lookups whose ids they hold, and inserted after them. current_date offsets keep the
        /// expiry checks stable: 91841 ends in 10 days and 91843 ended 5 days ago. Document type 1
        /// is inserted only when missing, because it is not in the deleted ranges. The level rows
        /// form a chain through ustkademedegerid: 91901 (level 0) → 91902 (level 1) → 91903 (level
        /// 7) → 91904 (level 8), and 91905 (level 2) sits under 91902 with 91906 (level 4) under
        /// it. The groups form a tree under 91931.
        /// </summary>
        static void Hazirla()
        {
            Db.Genel.ayarlar.prmYukle(Db.Genel);
            Db.Calistir(@"
                delete from arac_zimmetleri_log where aracid between 91801 and 91804;
                delete from arac_zimmetleri where aracid between 91801 and 91804;
                delete from sureli_belgeler where surelibelgeid between 91841 and 91849;
                delete from sureli_belge_tipleri where surelibelgetipid in (91831, 91832);
                delete from sirket_yetki_belgeleri where sirketbelgeid = 91821;
                delete from dokuman_listesi where dokumanlisteid between 91871 and 91879;
                delete from dokuman_tipleri_detay where dokumantipleridetayid between 91861 and 91869;
                delete from arac_kira_sozlesmeleri where arackirasozlesmeid = 91811;
                delete from araclar where plaka like 'T10 AR 0%';
                delete from arac_cinsleri where araccinsid in (91701, 91702);
                delete from arac_markalari where aracmarkaid = 91711;
                delete from arac_alt_markalari where aracaltmarkaid = 91712;
                delete from sirketler where sirket = 91721;
                delete from masraf_merkezleri where masrafmid = 91731;
                delete from kar_merkezleri where karmerkezid = 91741;
                delete from talep_arac_tipleri where taleparactipid = 91751;
                delete from arac_list_kademe_deger where kademedegerid between 91901 and 91909;
                delete from pys_araclar where pysaracid = 91881;
                delete from personel where personelid in (91891, 91892);
                delete from arac_gruplari where aracgrupid between 91931 and 91939;

                insert into arac_cinsleri (araccinsid, araccinsadi) values (91701, 'Çekici'), (91702, 'Yarı Römork');
                insert into arac_markalari (aracmarkaid, aracmarkaadi) values (91711, 'Marka');
                insert into arac_alt_markalari (aracaltmarkaid, aracaltmarkaadi) values (91712, 'Alt Marka');
                insert into sirketler (sirket, sirketadi) values (91721, 'Deneme Lojistik');
                insert into masraf_merkezleri (masrafmid, masrafmadi) values (91731, 'Filo');
                insert into kar_merkezleri (karmerkezid, karmerkezadi) values (91741, 'Yurtiçi');
                insert into talep_arac_tipleri (taleparactipid, adi) values (91751, 'Tır');
                insert into araclar (aracid, plaka, mulkiyet, ozmaldurum, aracturid, araccinsid, romorktakar, aracmarkaid, aracaltmarkaid,
                    sirket, masrafmid, karmerkezid, taleparactipid, model, istiap) values
                    (91801, 'T10 AR 01', 'Ö', 1, 1, 91701, 91702, 91711, 91712, 91721, 91731, 91741, 91751, 2018, 25000),
                    (91802, 'T10 AR 02', 'Ö', 1, 2, 91702, null, null, null, 91721, 91731, null, null, 2015, 30000);
                insert into araclar (aracid, plaka, mulkiyet, ozmaldurum, aracturid, sirket, masrafmid, satis_noterno, satis_notertarihi,
                    satis_faturano, satis_faturatarihi, satis_faturatutari, satis_piyasadegeri, satis_alici, satis_sirketici, gps_hatno) values
                    (91803, 'T10 AR 03', 'Ö', 1, 1, 91721, 91731, 'N-1', '2024-02-01', 'F-9', '2024-02-02', 700000, 750000, 'Alıcı', 0, 'H-1'),
                    (91804, 'T10 AR 04', 'Ö', 1, 1, 91721, 91731, null, null, null, null, null, null, null, 0, null);
                insert into arac_kira_sozlesmeleri (arackirasozlesmeid, aracid, sozlesmetipi, aktif, kirabedeli, calismasekli)
                    values (91811, 91801, 5, 1, 5000, 2);
                insert into sirket_yetki_belgeleri (sirketbelgeid, sirket) values (91821, 91721);
                insert into sureli_belge_tipleri (surelibelgetipid, surelibelgetipadi, uyarisuresi, pasifyapar, pasifyapmasuresi, satistatasi)
                    values (91831, 'Muayene', 30, 1, 0, 0), (91832, 'Taşıt Kartı', 15, 0, null, 1);
                insert into sureli_belgeler (surelibelgeid, aracid, surelibelgetipid, sirketbelgeid, belgetarihi, songecerliliktarihi) values
                    (91841, 91801, 91831, null, current_date - 355, current_date + 10),
                    (91842, 91801, 91832, 91821, current_date - 10, current_date + 200),
                    (91843, 91802, 91831, null, current_date - 370, current_date - 5),
                    (91844, 91803, 91831, null, current_date - 10, current_date + 100),
                    (91845, 91803, 91832, null, current_date - 10, current_date + 100);
                insert into dokuman_tipleri (dokumantipid, adi) select 1, 'Araç' where not exists (select 1 from dokuman_tipleri where dokumantipid = 1);
                insert into dokuman_tipleri_detay (dokumantipleridetayid, adi, satistatasi) values
                    (91861, 'Ruhsat Fotokopisi', 0), (91862, '', 0), (91863, 'Satış Sözleşmesi', 1);
                insert into dokuman_listesi (dokumanlisteid, masterid, dokumantipid, dokumantipleridetayid, dosyaadi, dosyauzantisi) values
                    (91871, 91801, 1, 91861, 'ruhsat.pdf', 'pdf'), (91872, 91801, 1, 91862, 'bos.pdf', 'pdf'),
                    (91873, 91803, 1, 91861, 'ruhsat3.pdf', 'pdf'), (91874, 91803, 1, 91863, 'satis3.pdf', 'pdf');
                insert into arac_list_kademe_deger (kademedegerid, kademeid, degerid, ustkademedegerid) values
                    (91901, 0, 91991, null), (91902, 1, 91701, 91901), (91903, 7, 91711, 91902), (91904, 8, 91712, 91903),
                    (91905, 2, 91992, 91902), (91906, 4, 91993, 91905);
                insert into pys_araclar (pysaracid, plaka, aracturid, pysaracdurumkodu) values (91881, 'T10 PY 01', 1, 10);
                insert into personel (personelid, adi, soyadi, aktif) values (91891, 'Ayşe', 'Sürücü', 1), (91892, 'Mehmet', 'Sürücü', 1);
                insert into arac_gruplari (aracgrupid, aracgrupadi, ustaracgrupid, sorumluid, aktif, altbolgeid) values
                    (91931, 'Filo', null, 91891, 1, null), (91932, 'Ege', 91931, null, 1, 5), (91933, 'İzmir', 91932, null, 1, null),
                    (91934, 'Marmara', 91931, null, 1, 6), (91935, 'Eski', 91932, null, 0, null);");
        }

        [Fact]
        public void AracBilgiAl_araci_adlari_ve_sozlesmesiyle_yukler()
        {
            Hazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                // Loading by plate resolves each lookup id to its name. The rental contract 91811
                // shows up as DisariyaKiralamaSozlesmesi while kiraSozlesmesi stays null.
                // TasitKartiSirket comes from document 91842's link to company document 91821 of
                // company 91721.
                AracBilgi a = AracUtils.AracBilgiAl("T10 AR 01", c);
                Assert.Equal(91801, a.aracId);
                Assert.Equal("ÖZMAL", a.mulkiyetAdi);
                Assert.True(a.OzmalVeyaOzelMi());
                Assert.True(a.MotorluAracmi());
                // yas is the current year minus model 2018, so the expected value follows the
                // clock.
                Assert.Equal(DateTime.Now.Year - 2018, a.yas);
                Assert.Equal(25000m, a.istiap);
                Assert.Equal("Çekici", a.aracCinsAdi);
                Assert.Equal("Marka", a.aracMarkaAdi);
                Assert.Equal("Alt Marka", a.aracAltMarkaAdi);
                Assert.Equal("Deneme Lojistik", a.aracSirketAdi);
                Assert.Equal("Filo", a.aracMasrafMAdi);
                Assert.Equal("Yurtiçi", a.karMerkezAdi);
                Assert.Equal("Tır", a.talepAracTipAdi);
                Assert.Equal(91702, a.romorktakar);
                Assert.Null(a.kiraSozlesmesi);
                Assert.Equal(5000m, a.DisariyaKiralamaSozlesmesi.kiraBedeli);
                // calismasekli, stored as 2, is read back as the string "2".
                Assert.Equal("2", a.DisariyaKiralamaSozlesmesi.calismaSekli);
                Assert.Equal(91721, a.TasitKartiSirket);

                // 91802's only document has no company link, so TasitKartiSirket stays null.
                AracBilgi b = AracUtils.AracBilgiAl(91802, c, DateTime.Now);
                Assert.Equal("T10 AR 02", b.plaka);
                Assert.True(b.Romorkmu());
                Assert.Equal(91731, b.masrafmid);
                Assert.Null(b.TasitKartiSirket);

                // An id with no vehicle and a negative id both give null rather than throwing.
                Assert.Null(AracUtils.AracBilgiAl(91899, c));
                Assert.Null(AracUtils.AracBilgiAl(-1, c));
            }
        }

        [Fact]
        public void PlakadanAracIdBul_tam_sonra_parca_plakayla_arar()
        {
            Hazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                // The middle argument is 1 or 0, as in the cases below. "AR 02" finds 91802 only
                // with 0, "T10 AR 0" matches several plates and gives -2, and no match gives -1.
                Assert.Equal(91801, AracUtils.PlakadanAracIdBul("T10 AR 01", 1, c));
                Assert.Equal(91802, AracUtils.PlakadanAracIdBul("AR 02", 0, c));
                Assert.Equal(-1, AracUtils.PlakadanAracIdBul("AR 02", 1, c));
                Assert.Equal(-2, AracUtils.PlakadanAracIdBul("T10 AR 0", 0, c));
                Assert.Equal(-1, AracUtils.PlakadanAracIdBul("T10 YOK", 0, c));
                // The same rules hold for pys_araclar, where 91881 is the only T10 PY plate.
                Assert.Equal(91881, AracUtils.PlakadanPysAracIdBul("T10 PY 01", 1, c));
                Assert.Equal(91881, AracUtils.PlakadanPysAracIdBul("10 PY 0", 0, c));
                Assert.Equal(-1, AracUtils.PlakadanPysAracIdBul("10 PY 0", 1, c));
            }
        }

        [Fact]
        public void Kademe_idleri_ust_kademelerin_zinciriyle_bulunur()
        {
            Hazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                // Each lookup walks the chain from the top: value 91991 is row 91901, 91701 under
                // it is 91902, 91711 under that is 91903, and so on; ids come back as strings.
                Assert.Equal("91901", AracUtils.GetAracTuruKDId("91991", c));
                Assert.Equal("91902", AracUtils.GetAracCinsiKDId("91991", "91701", c));
                Assert.Equal("91903", AracUtils.GetAracMarkaKDId("91991", "91701", "91711", c));
                Assert.Equal("91904", AracUtils.GetAracAltMaekaKDId("91991", "91701", "91711", "91712", c));
                Assert.Equal("91905", AracUtils.GetKullSekliKDId("91991", "91701", "91992", c));
                Assert.Equal("91906", AracUtils.GetAracTuruiKDId("91991", "91701", "91992", "91993", c));
                // 91702 has no row under 91901, and an empty value breaks the chain, so both give
                // null.
                Assert.Null(AracUtils.GetAracCinsiKDId("91991", "91702", c));
                Assert.Null(AracUtils.GetAracMarkaKDId("91991", "", "91711", c));
            }
        }

        [Fact]
        public void AracDurumDenetle_suresi_dolan_belgeleri_uyari_sayar()
        {
            Hazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                // With second argument 0, inspection 91841 has 10 days left, inside its 30-day
                // warning window, and counts as one warning. Document 91842 has 200 days left
                // against 15 and counts as none.
                AracUtils.AracDurumArgs a = new AracUtils.AracDurumArgs(91801, 0, 0, 0, 1, c);
                Assert.Equal(1, AracUtils.AracDurumDenetle(ref a));
                DataRow u = a.tbUyari.Rows[0];
                Assert.Equal(91841, u["surelibelgeid"]);
                Assert.Equal(10, u["kalansure"]);
                // pasifyap stays 0 while days remain, even though the Muayene type has pasifyapar
                // 1 with a 0-day period.
                Assert.Equal(0, u["pasifyap"]);
                Assert.Equal("Muayene belgesinin süresi 10 gün içinde doluyor.", u["mesaj"]);

                // With second argument 2, 91802's inspection ended 5 days ago, past the type's
                // 0-day period, so pasifyap becomes 1.
                AracUtils.AracDurumArgs r = new AracUtils.AracDurumArgs(91802, 2, 0, 0, 1, c);
                Assert.Equal(1, AracUtils.AracDurumDenetle(ref r));
                Assert.Equal(1, r.tbUyari.Rows[0]["pasifyap"]);

                // With second argument 1, the same vehicle counts no warnings, and tbUyari stays
                // null rather than empty.
                AracUtils.AracDurumArgs s = new AracUtils.AracDurumArgs(91801, 1, 0, 0, 1, c);
                Assert.Equal(0, AracUtils.AracDurumDenetle(ref s));
                Assert.Null(s.tbUyari);
            }
        }

        [Fact]
        public void YenidenSatinAl_satilan_araci_geri_alir_ve_belgelerini_tasir()
        {
            Hazirla();
            // The new id comes from araclar_seq: start it in this test's range.
            Db.Calistir("select setval('araclar_seq', 91850)");
            using (NpgsqlConnection c = Db.Baglan())
            {
                // 91803 keeps its id and returns to ownership. Its sale notary fields move into
                // the purchase fields, the market value 750000 becomes alis_tutari, and the sale
                // and company fields are cleared. eskiaracid points at a new row that holds the
                // sale under the plate with * appended, with ozmaldurum 2 and no GPS line.
                int yeni = AracUtils.yenidenSatinAl(91803, c);
                Assert.True(yeni > 0);
                DataRow eski = MyDBUtils.GetAsTable("select * from araclar where aracid = 91803", c).Rows[0];
                Assert.Equal("Ö", eski["mulkiyet"]);
                Assert.Equal(0, eski["ozmaldurum"]);
                Assert.Equal("N-1", eski["alis_noterno"]);
                Assert.Equal(new DateTime(2024, 2, 1), eski["alis_notertarihi"]);
                Assert.Equal(750000m, eski["alis_tutari"]);
                Assert.Equal(DBNull.Value, eski["satis_noterno"]);
                Assert.Equal(DBNull.Value, eski["sirket"]);
                Assert.Equal(yeni, eski["eskiaracid"]);
                DataRow arsiv = MyDBUtils.GetAsTable("select * from araclar where aracid = " + yeni, c).Rows[0];
                Assert.Equal("T10 AR 03*", arsiv["plaka"]);
                Assert.Equal(2, arsiv["ozmaldurum"]);
                Assert.Equal("N-1", arsiv["satis_noterno"]);
                Assert.Equal(DBNull.Value, arsiv["gps_hatno"]);
                // Documents that don't pass with the sale follow the new id.
                Assert.Equal(yeni, MyDBUtils.GetAsTable("select aracid from sureli_belgeler where surelibelgeid = 91844", c).Rows[0][0]);
                // Taşıt Kartı (91845) and Satış Sözleşmesi (91874) have satistatasi 1 and stay on
                // 91803, while Muayene (91844) and Ruhsat Fotokopisi (91873) have satistatasi 0
                // and move to the new id.
                Assert.Equal(91803, MyDBUtils.GetAsTable("select aracid from sureli_belgeler where surelibelgeid = 91845", c).Rows[0][0]);
                Assert.Equal(yeni, MyDBUtils.GetAsTable("select masterid from dokuman_listesi where dokumanlisteid = 91873", c).Rows[0][0]);
                Assert.Equal(91803, MyDBUtils.GetAsTable("select masterid from dokuman_listesi where dokumanlisteid = 91874", c).Rows[0][0]);

                // Without a sale date it throws before saving anything.
                Assert.ThrowsAny<InvalidCastException>(() => AracUtils.yenidenSatinAl(91804, c));
                // No T10 AR 04* row exists afterwards, so the failure came before any insert.
                Assert.Equal(0L, MyDBUtils.GetAsTable("select count(*) from araclar where plaka = 'T10 AR 04*'", c).Rows[0][0]);
            }
        }

        [Fact]
        public void AracEvrakKopyala_adi_olan_arac_belgelerini_dosya_adlariyla_listeler()
        {
            Hazirla();
            using (NpgsqlConnection c = Db.Baglan())
            {
                // The filter is raw SQL text using the alias dl. Of 91801's two documents only
                // 91871 comes back, because 91872's type has an empty name.
                DataTable t = AracUtils.AracEvrakKopyala(" and dl.masterid = 91801", c);
                DataRow r = Assert.Single(t.Rows.Cast<DataRow>());
                Assert.Equal("T10 AR 01", r["dizinadi"]);
                Assert.Equal("ruhsat.pdf", r["dosya"]);
                // The file name is plate, vehicle id, type name with spaces turned into
                // underscores, and document id, followed by the extension.
                Assert.Equal("T10 AR 01_91801_Ruhsat_Fotokopisi_91871.pdf", r["dosyaadi"]);
            }
        }

        [Fact]
        public void AracZimmetle_zimmetleri_yazar_okur_gecmisten_bulur_ve_siler()
        {
            Hazirla();
            // The refusals checked below arrive as messages on this event rather than as
            // exceptions; finally removes the handler so that later tests don't feed this list.
            List<Genel.MesajObj> mesajlar = new List<Genel.MesajObj>();
            Genel.delgHata dinle = o => mesajlar.Add((Genel.MesajObj)o);
            Db.Genel.evnHataMesaj += dinle;
            try
            {
                using (NpgsqlConnection c = Db.Baglan())
                {
                    DateTime bas = new DateTime(2024, 3, 1, 8, 0, 0);
                    // Both vehicles go to person 91891 from the same time, which is what couples
                    // them in the checks further on.
                    var cekici = new AracZimmetUtils.ZimmetIslemArgs("EKLE", 91801, 91891, "S", 1, bas, null, null);
                    var dorse = new AracZimmetUtils.ZimmetIslemArgs("EKLE", 91802, 91891, "S", 1, bas, null, null);
                    int cekiciZimmet = AracZimmetUtils.AracZimmetle(this, cekici, c);
                    int dorseZimmet = AracZimmetUtils.AracZimmetle(this, dorse, c);
                    Assert.True(cekiciZimmet > 0 && dorseZimmet > 0);

                    // A vehicle already held can't be assigned again.
                    var ikinci = new AracZimmetUtils.ZimmetIslemArgs("EKLE", 91801, 91892, "G", 1, bas.AddDays(1), null, null);
                    // -1 marks the refusal, and Single shows that exactly one message has been
                    // raised so far.
                    Assert.Equal(-1, AracZimmetUtils.AracZimmetle(this, ikinci, c));
                    Assert.Equal("Zimmetleme Yapılamadı", mesajlar.Single().baslik);
                    Assert.Contains("T10 AR 01 plakalı araç zaten zimmetli", mesajlar.Single().mesaj);

                    var pz = new AracZimmetUtils.PersAracZimmetleri(91891, c);
                    // Both assignments list under SurekliAracZimmetleri, none under
                    // GeciciAracZimmetleri, and each carries its loaded vehicle.
                    Assert.Equal(new[] { 91801, 91802 }, pz.SurekliAracZimmetleri.Select(z => z.aracId).OrderBy(x => x));
                    Assert.Empty(pz.GeciciAracZimmetleri);
                    Assert.Equal("T10 AR 02", pz.SurekliAracZimmetleri.Single(z => z.aracId == 91802).aracBilgi.plaka);

                    AracZimmetUtils.AracZimmet z1 = AracZimmetUtils.ZimmetBilgiAl(cekiciZimmet);
                    Assert.Equal(91891, z1.personelId);
                    Assert.Equal(bas, z1.zimmetzamani);

                    // The tractor and the trailer the same person holds are coupled.
                    AracZimmetUtils.AracZimmet zc = AracZimmetUtils.AracZimmetBilgisiAl(91801, c);
                    Assert.Equal("Ayşe", zc.personelBilgi.Adi);
                    Assert.Equal(91802, zc.bagliArac.aracId);
                    Assert.Equal(91801, AracZimmetUtils.AracZimmetBilgisiAl(91802, c).bagliArac.aracId);
                    // Returns the coupled vehicle for a time after bas, and -1 for a time before
                    // the assignment began.
                    Assert.Equal(91802, AracUtils.AracZimmetSorgula(91801, bas.AddDays(1), c));
                    Assert.Equal(-1, AracUtils.AracZimmetSorgula(91801, bas.AddDays(-1), c));

                    // The history: who held the vehicle at a time.
                    AracZimmetUtils.AracZimmet g = AracZimmetUtils.AracZimmetBilgisiAl(91801, 1, bas.AddHours(1));
                    Assert.Equal(91891, g.personelId);
                    Assert.Equal(91802, g.bagliArac.aracId);
                    Assert.Null(AracZimmetUtils.AracZimmetBilgisiAl(91801, 1, bas.AddDays(-1)));
                    // The newest log row of the tractor's assignment maps back to vehicle 91801.
                    int logId = Convert.ToInt32(MyDBUtils.GetAsTable("select max(araczimmetlogid) from arac_zimmetleri_log where araczimmetid = " + cekiciZimmet, c).Rows[0][0]);
                    Assert.Equal(91801, AracZimmetUtils.ZimmetLogBilgiAl(logId).aracId);

                    // This constructor takes an existing assignment id; the islemZamani set here
                    // is what the end time becomes.
                    var bitis = new AracZimmetUtils.ZimmetIslemArgs(cekiciZimmet, "BITIS", "Sözleşme sonu", 1, null, null, null)
                        { islemZamani = new DateTime(2024, 12, 31, 18, 0, 0) };
                    Assert.Equal(1, AracZimmetUtils.AracZimmetBitisZamaniDeg(this, bitis, c));
                    Assert.Equal(new DateTime(2024, 12, 31, 18, 0, 0), AracZimmetUtils.ZimmetBilgiAl(cekiciZimmet).bitisZamani);

                    // Deleting the trailer's assignment at bas+9 days ends its history there: at
                    // bas+10 there is no holder, while at bas+8 it is still coupled to 91801.
                    var sil = new AracZimmetUtils.ZimmetIslemArgs(dorseZimmet, "SIL", null, 0, null, bas.AddDays(9), null);
                    Assert.Equal(1, AracZimmetUtils.AracZimmetSil(this, sil, c));
                    Assert.Null(AracZimmetUtils.ZimmetBilgiAl(dorseZimmet));
                    Assert.Null(AracZimmetUtils.AracZimmetBilgisiAl(91802, 1, bas.AddDays(10)));
                    Assert.Equal(91801, AracZimmetUtils.AracZimmetBilgisiAl(91802, 1, bas.AddDays(8)).bagliArac.aracId);
                    // A second delete of the same assignment gives -1 and raises a message.
                    Assert.Equal(-1, AracZimmetUtils.AracZimmetSil(this, sil, c));
                    Assert.Equal("Zimmet Silinemedi", mesajlar.Last().baslik);
                }
            }
            finally
            {
                Db.Genel.evnHataMesaj -= dinle;
            }
        }

        [Fact]
        public void AgacYukle_arac_gruplarini_agac_olarak_yukler()
        {
            Hazirla();
            TreeView agac = new TreeView();
            // With -1 as the last argument nothing loads and -1 is returned. With 5, root Filo
            // loads with Ege (altbolgeid 5) and Ege's active child İzmir, while Marmara
            // (altbolgeid 6) and the inactive Eski are left out.
            Assert.Equal(-1, aracgruputils.AgacYukle(91931, agac, Db.Genel, 1, -1));
            Assert.Empty(agac.Nodes.Cast<TreeNode>());
            Assert.Equal(0, aracgruputils.AgacYukle(91931, agac, Db.Genel, 1, 5));
            TreeNode kok = agac.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("Filo", kok.Text);
            // Each node's Tag is an AracGrupTag carrying the group's sorumluid.
            Assert.Equal(91891, ((AracGrupTag)kok.Tag).sorumluId);
            TreeNode ege = kok.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("Ege", ege.Text);
            Assert.Equal(new[] { "İzmir" }, ege.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // AgacGrupAra searches nested nodes by group id and returns the very node, or null for
            // a group that was not loaded.
            Assert.Same(ege.Nodes[0], aracgruputils.AgacGrupAra(agac.Nodes, 91933));
            Assert.Null(aracgruputils.AgacGrupAra(agac.Nodes, 91934));
        }
    }
}
