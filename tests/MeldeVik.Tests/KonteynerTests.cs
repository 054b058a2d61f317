/*
 * Exercises the container depot code against a live PostgreSQL. Each test inserts rows of its own
 * through Db.Calistir, mostly built with the Kont and Har helpers. It then calls KontHarUtils or
 * KontEdiUtils on a connection from Db.Baglan and reads the outcome back, often through Deger. A
 * static constructor seeds the lookup rows every test relies on. No test deletes what it inserted,
 * so tests rely on the ids staying apart, and the two EDI tests write under the system temp
 * folder, clearing their folder first.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using MeldeVik.konteyner;
using prj1;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>
    /// The container depot: lookups, the movement workflow through its database functions,
    /// seals, repair tariffs, driver phones, the weighbridge and the EDI files. Ids 911xx and
    /// 91xxx; each test has containers of its own.
    /// </summary>
    public class KonteynerTests
    {
        /// <summary>
        /// Set before seeding; the static constructor checks it, so the shared lookup rows are
        /// inserted at most once per process.
        /// </summary>
        static bool hazir;

        static KonteynerTests()
        {
            if (hazir) return;
            hazir = true;
            // The 20' and 40' sizes use fixed ids that may already exist, so they are inserted
            // only when missing. The two depots differ in degsure (null for 9111, 1 for 9112), and
            // the later KontStokDegKontrol asserts expect different answers for them.
            Db.Calistir(@"insert into kon_acentalar values ('CMA CGM 911', 9111), ('HLCU 911', 9112);
                insert into kon_hatlar values ('HAT 911', 9111);
                insert into kon_kont_bicimleri (brandano, kontbicimadi, kontbicimid, kontbicimkodu) values (1, 'DRY', 9111, 'DC');
                insert into kon_kont_boyutlari (cifttasinir, kontboyutadi, kontboyutid)
                    select 1, '20 LİK', 20 where not exists (select 1 from kon_kont_boyutlari where kontboyutid = 20);
                insert into kon_kont_boyutlari (cifttasinir, kontboyutadi, kontboyutid)
                    select 0, '40 LIK', 40 where not exists (select 1 from kon_kont_boyutlari where kontboyutid = 40);
                insert into kont_depolari (kontdepoid, kontdepoadi, degsure) values (9111, 'ALIAGA DEPO 911', null), (9112, 'DEPO 912', 1);");
        }

        /// <summary>A container card, in stock at depot when entry is given.</summary>
        static string Kont(int id, string no, int boyut, int yuk, int? depo, int? giris)
        {
            // Every card gets agency, line and format 9111, status 3 and aktif 1. A null depot or
            // entry becomes SQL null, which is not in stock: for Kont(9113, ..., null, null),
            // KontStok gives 0.
            return string.Format(@"insert into kont_konteyner (konteynerid, konteynerno, konacentaid, konhatid, kontbicimid, kontboyutid,
                kontyukdurum, kontdurumid, aktif, kontaktifdepoid, kontstokharaktifid) values ({0}, '{1}', 9111, 9111, 9111, {2}, {3}, 3, 1, {4}, {5});",
                id, no, boyut, yuk, depo?.ToString() ?? "null", giris?.ToString() ?? "null");
        }

        /// <summary>A movement header and one movement on it (header id = movement id unless given).</summary>
        static string Har(int id, int depo, string tarih, int kont, int hizmet, int surec, int giris, int cikis, int aktifGiris,
            string ekAlan = "", string ekDeger = "", int? baslik = null)
        {
            // A header row is written only when no header id is passed; with one (as 91104 on
            // header 91103), the movement joins that header and the date argument goes unused.
            // ekAlan and ekDeger are spliced after kontboyutid and the constant 20, so each must
            // begin with a comma, e.g. ", emanetstok" and ", 1". Every movement gets size 20
            // whatever the card's size.
            int b = baslik ?? id;
            return (baslik == null ? string.Format("insert into kont_stok_har_baslik (kontstokharbaslikid, kontdepoid, islemtarihi, aktif, devirkontrol) values ({0}, {1}, '{2}', 1, 0);", b, depo, tarih) : "")
                + string.Format(@"insert into kont_stok_har (kontstokharid, kontstokharbaslikid, konteynerid, nakhizmettipid, kontharsureckodid,
                    kontgiris, kontcikis, aktifgirisid, konacentaid, konhatid, kontbicimid, kontboyutid{8}) values ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, 9111, 9111, 9111, 20{9});",
                    id, b, kont, hizmet, surec, giris, cikis, aktifGiris, ekAlan, ekDeger);
        }

        static object Deger(string sql)
        {
            // Reads the first column of the first row; a query with no rows throws, and an SQL
            // null comes back as DBNull.Value.
            using (var c = Db.Baglan()) return MyDBUtils.GetAsTable(sql, c).Rows[0][0];
        }

        [Fact]
        public void Konteyner_bilgisi_stoku_ve_depodaki_hareketleri()
        {
            // Containers 9111 and 9112 are in stock at depot 9111 through entries 91101 and 91102;
            // 9113 has no depot. Entry 91101 is marked emanetstok and its header gets stfpartino
            // 9111. Movement 91105 (service 104) has a report query registered for agency 9111.
            Db.Calistir(Kont(9111, "CMAU9110001", 20, 0, 9111, 91101) + Kont(9112, "CMAU9110002", 20, 0, 9111, 91102)
                + Kont(9113, "CMAU9110003", 40, 0, null, null)
                + Har(91101, 9111, "2025-03-14 09:42", 9111, 100, 40, 1, 0, 91101, ", emanetstok", ", 1")
                + "update kont_stok_har_baslik set stfpartino = 9111 where kontstokharbaslikid = 91101;"
                + Har(91102, 9111, "2025-03-13 08:00", 9112, 100, 40, 1, 0, 91102)
                // two containers' PTI on one header: each keeps its own set temperature
                + Har(91103, 9111, "2025-03-15 10:00", 9111, 109, 40, 0, 0, 91101, ", ptisetdurum, ptisetderecesi", ", 0, 18")
                + Har(91104, 9111, "", 9112, 110, 40, 0, 0, 91102, ", ptisetdurum, ptisetderecesi", ", 1, 5", 91103)
                + Har(91105, 9111, "2025-03-16 11:00", 9111, 104, 40, 0, 0, 91101)
                + "insert into kont_acenta_rapor_ind values (91100, 104, 'select 1'); insert into kont_acenta_raporlari values (9111, 91100);");

            using (var c = Db.Baglan())
            {
                KontHarUtils.KontBilgi k = KontHarUtils.KontBilgiAl("CMAU9110001", 9111, c);
                Assert.Equal(9111, k.konteynerid);
                // yukdurum 0 reads back as "BOŞ". The entry date 2025-03-14 09:42 of header 91101
                // comes out as "14.03.2025 09:42:00", in the tr-TR form that Db.Genel sets as the
                // culture.
                Assert.Equal("BOŞ", k.yukdurumu);
                Assert.Equal("DC", k.kontbicimkodu);
                Assert.Equal(1, k.cifttasinir);
                Assert.Equal("14.03.2025 09:42:00", k.kontsongiristarihi);
                Assert.Null(KontHarUtils.KontBilgiAl("YOK9110000", 9111, c));

                Assert.Equal(1, KontHarUtils.KontStok(9111, c));
                Assert.Equal(0, KontHarUtils.KontStok(9113, c));
                // Container 9112 is a 20', seeded with cifttasinir 1, and gives 1; 9113 is a 40'
                // with no depot and gives 0.
                Assert.Equal(1, KontHarUtils.KontBoyutKontrol(9111, 9112, Db.Genel));
                Assert.Equal(0, KontHarUtils.KontBoyutKontrol(9111, 9113, Db.Genel));
                // The sign follows ptisetdurum: 91103 stores 0 and 18 and reads "-18"; 91104, on
                // the same header, stores 1 and 5 and reads "+5".
                Assert.Equal("-18", KontHarUtils.KontPtiSetDrecesi(9111, 9111, Db.Genel));
                Assert.Equal("+5", KontHarUtils.KontPtiSetDrecesi(9111, 9112, Db.Genel));
                // Gives the id of the container's service-104 movement, and 0 when no movement has
                // the asked service.
                Assert.Equal(91105, KontHarUtils.KontHasarTespitKontrol(9111, 9111, 104, Db.Genel));
                Assert.Equal(0, KontHarUtils.KontHasarTespitKontrol(9111, 9111, 105, Db.Genel));
                Assert.Equal(1, KontHarUtils.KontPartiNoKnt(9111, 100, Db.Genel));

                DataTable kisa = KontHarUtils.KontKisaBilgi("CMAU9110001", 9111, c);
                // Size 20 and format code DC make "20' DC"; a container not in stock at the depot
                // gives no row.
                Assert.Equal("20' DC", kisa.Rows[0]["tip"]);
                Assert.Empty(KontHarUtils.KontKisaBilgi("CMAU9110003", 9111, c).Rows);
                // Only container 9111's movements, in id order; 91104 shares header 91103 but
                // belongs to 9112, so it is left out.
                Assert.Equal(new[] { 91101, 91103, 91105 }, KontHarUtils.WsKontHareketList(9111, 9111, c).Rows.Cast<DataRow>()
                    .Select(r => Convert.ToInt32(r["kontstokharid"])));
                Assert.Equal(3, KontHarUtils.KontStokBilgi(9111, "", c).Rows.Count);
                DataTable son = KontHarUtils.KontSonGirisBilgi(9111, 9111, c);
                // The last entry is 91101, and its emanetstok 1 comes back as emanet.
                Assert.Equal(91101, Convert.ToInt32(son.Rows[0]["kontstokharid"]));
                Assert.Equal(1, Convert.ToInt32(son.Rows[0]["emanet"]));
                Assert.Equal(100, Convert.ToInt32(KontHarUtils.KontStokHarBilgi(91101, c).Rows[0]["nakhizmettipid"]));
                // The SQL is found through kont_acenta_raporlari (agency 9111 → 91100) and
                // kont_acenta_rapor_ind (91100, service 104); service 105 has none and gives null.
                Assert.Equal("select 1", KontHarUtils.KontRaporSql(9111, 104, c));
                Assert.Null(KontHarUtils.KontRaporSql(9111, 105, c));
            }
        }

        [Fact]
        public void Hareket_sureci_kontrol_onay_iptal_devir_ve_sevk()
        {
            Db.Calistir(Kont(9114, "CMAU9110004", 20, 0, 9112, 91111) + Kont(9117, "CMAU9110007", 20, 0, 9111, 91121)
                + Har(91111, 9112, "2025-03-10 08:00", 9114, 100, 40, 1, 0, 91111)
                + Har(91112, 9112, "2025-03-11 08:00", 9114, 102, 10, 0, 1, 91111)
                + Har(91121, 9111, "2025-03-10 08:00", 9117, 100, 40, 1, 0, 91121)
                + Har(91122, 9111, "2025-03-11 08:00", 9117, 109, 40, 0, 0, 91121)
                + Har(91123, 9111, "2025-03-12 08:00", 9117, 106, 30, 0, 0, 91121)
                + @"insert into trf_kont_tamir_bakim_baslik (trfkonttamirbakimbaslikid, kontdepoid, konhatid, baslamatarihi, kdvorani, konhatparabirimkodu)
                      values (91121, 9111, 9111, '2025-01-01', 0.20, 'USD');
                    insert into trf_kont_tamir_bakim_detay (trfkonttamirbakimdetayid, trfkonttamirbakimbaslikid, konttamirbakimhasarbolgeid, toplamtutar)
                      values (91121, 91121, 91, 150);
                    insert into kont_stok_har_tamir_bakim (kontstokharid, konttamirbakimhasarbolgeid) values (91123, 91);
                    insert into bl_tanimlari (bltanimid, konu) values (911003, 'Konteyner girişi');");

            using (var c = Db.Baglan())
            {
                // entry refused while in stock; exit only from the depot holding it
                Assert.Equal(0, KontHarUtils.KontStokKontrol(9114, 0, 9112, 1, c));
                Assert.Equal(1, KontHarUtils.KontStokKontrol(9114, 0, 9112, 2, c));
                Assert.Equal(0, KontHarUtils.KontStokKontrol(9114, 0, 9111, 2, c));
                // 9113 is in no depot, so an entry (1) is allowed.
                Assert.Equal(1, KontHarUtils.KontStokKontrol(9113, 0, 9111, 1, c));
                // one empty 20' at depot 9112, and header 91112 already asks for it
                Assert.Equal(1, KontHarUtils.KontTalepStokKontrol(9111, 9111, 9111, 20, 0, 0, 0, 0, 0, 9112, 91112, c));
                Assert.Equal(0, KontHarUtils.KontTalepStokKontrol(9111, 9111, 9111, 20, 0, 0, 0, 0, 0, 9112, 0, c));
                Assert.Equal(0, KontHarUtils.KontTalepStokKontrol(9111, 9111, 9111, 20, 9111, 9111, 9111, 20, 1, 9112, 91112, c));
                // A date of 9 March 12:00, before the entry of 10 March 08:00, gives one row; 11
                // March 12:00, after both the entry and the exit request, gives none.
                Assert.Single(KontHarUtils.KontStokHarTrhKnt(new DateTime(2025, 3, 9, 12, 0, 0), 91112, 9114, 9112, c).Rows);
                Assert.Empty(KontHarUtils.KontStokHarTrhKnt(new DateTime(2025, 3, 11, 12, 0, 0), 91112, 9114, 9112, c).Rows);
                Assert.Equal(0, KontHarUtils.KontStokDegKontrol(9112, 91111, c));
                Assert.Equal(1, KontHarUtils.KontStokDegKontrol(9111, 91121, c));

                // the exit request closed: the container leaves; cancelled: it is back in stock
                Assert.Equal(1, KontHarUtils.KontStokHarTalepSurec(91112, 1, 40, "", c));
                // Closing with process code 40 takes the container out of stock and clears its
                // active entry.
                Assert.Equal(0, KontHarUtils.KontStok(9114, c));
                Assert.Equal(DBNull.Value, Deger("select kontstokharaktifid from kont_konteyner where konteynerid = 9114"));
                // A first cancel returns 1 and restores 91111 as the active entry; a repeated
                // cancel of the same movement returns 0.
                Assert.Equal(1, KontHarUtils.KontStokHarIptal(91112, 91111, 1, c));
                Assert.Equal(0, KontHarUtils.KontStokHarIptal(91112, 91111, 1, c));
                Assert.Equal(91111, Convert.ToInt32(Deger("select kontstokharaktifid from kont_konteyner where konteynerid = 9114")));
                // Code 7 with a reason stores the text in redaciklama.
                Assert.Equal(1, KontHarUtils.KontStokHarTalepSurec(91112, 1, 7, "Mühür yok", c));
                Assert.Equal("Mühür yok", Deger("select redaciklama from kont_stok_har where kontstokharid = 91112"));

                // An unknown container number gets a new card in stock, and its id is returned.
                // The same number a second time gives 0. The card reads back as "DOLU".
                int yeni = KontHarUtils.KontDepoDevir("CMAU9110005", 9111, 9111, 20, 9111, 3, 1, 9111, c);
                Assert.True(yeni > 0);
                Assert.Equal(1, KontHarUtils.KontStok(yeni, c));
                Assert.Equal("DOLU", KontHarUtils.KontBilgiAl("CMAU9110005", 9111, c).yukdurumu);
                Assert.Equal(0, KontHarUtils.KontDepoDevir("CMAU9110005", 9111, 9111, 20, 9111, 3, 1, 9111, c));

                // From PTI 91122 a washing request (service 105, process code 10) is created and
                // its id returned. A second call for the same PTI, or a call on the entry 91121,
                // gives 0.
                int yikama = KontHarUtils.KontPtiYikamaOtoTalep(91122, Db.Genel);
                Assert.Equal(10, Convert.ToInt32(Deger("select kontharsureckodid from kont_stok_har where nakhizmettipid = 105 and kontstokharid = " + yikama)));
                Assert.Equal(0, KontHarUtils.KontPtiYikamaOtoTalep(91122, Db.Genel));
                Assert.Equal(0, KontHarUtils.KontPtiYikamaOtoTalep(91121, Db.Genel));

                Assert.Equal(1, KontHarUtils.KontTamirBakimHizmetHesapla(91123, Db.Genel));
                // Region 91 costs 150 in the tariff; VAT is 150 × 0.20 = 30.00, and the currency
                // comes from the tariff header.
                Assert.Equal("150 30.00 USD", Deger("select tutar || ' ' || kdv || ' ' || parabirimi from kont_stok_har_tamir_bakim where kontstokharid = 91123"));

                // Both movements get ship 7 and the count 2 comes back; the call with 0 in the
                // second argument clears sevkzaman again.
                Assert.Equal(2, KontHarUtils.KontStokHarSevkiyat(new[] { 91121, 91122 }, 1, 7, 3, c));
                Assert.Equal(7, Convert.ToInt32(Deger("select sevknakgemiid from kont_stok_har where kontstokharid = 91122")));
                Assert.Equal(2, KontHarUtils.KontStokHarSevkIslem(new[] { 91121, 91122 }, 0, 7, 3, c));
                Assert.Equal(DBNull.Value, Deger("select sevkzaman from kont_stok_har where kontstokharid = 91122"));

                Assert.Equal(1, KontHarUtils.KontMailGonder(911003, 91121, 40, "GİRİŞ", c));
                // The notification is stored with durum 20 and the subject of definition 911003;
                // an unknown definition throws.
                Assert.Equal("20 Konteyner girişi", Deger(@"select b.durum || ' ' || d.konu from bl_bildirimler b join bl_bildirim_detay d using (blbildirimid)
                    where b.bltanimid = 911003 and b.kaynakid = 91121"));
                Assert.ThrowsAny<Exception>(() => KontHarUtils.KontMailGonder(911999, 91121, 40, "GİRİŞ", c));
            }
        }

        [Fact]
        public void Muhur_stoku_kullanim_iade_ve_transfer()
        {
            // M911A has no exit date and is in stock; M911B left on 1 March and is not.
            Db.Calistir(@"insert into kont_muhur_stok_har (kontdepoid, konhatid, muhurno, muhurcikistarihi) values
                (9111, 9111, 'M911A', null), (9111, 9111, 'M911B', '2025-03-01')");
            using (var c = Db.Baglan())
            {
                Assert.Equal("M911A", KontHarUtils.KontMuhurStokKnt(9111, 9111, "M911A", c));
                Assert.Null(KontHarUtils.KontMuhurStokKnt(9111, 9111, "M911B", c));
                Assert.Single(KontHarUtils.KontMuhurStokBilgi(9111, 9111, "M911A", c).Rows);

                // The seventh argument picks the action: 2 takes M911A out of stock, 1 returns it,
                // and 3 moves it to depot 9112, where the next lookup finds it.
                Assert.Equal(1, KontHarUtils.KontMuhurStokIslem(9111, 9111, "M911A", 91101, 1, 0, 2, 1, Db.Genel));
                Assert.Null(KontHarUtils.KontMuhurStokKnt(9111, 9111, "M911A", c));
                Assert.Equal(1, KontHarUtils.KontMuhurStokIslem(9111, 9111, "M911A", 91101, 1, 0, 1, 1, Db.Genel));
                Assert.Equal("M911A", KontHarUtils.KontMuhurStokKnt(9111, 9111, "M911A", c));
                Assert.Equal(1, KontHarUtils.KontMuhurStokIslem(9112, 9111, "M911A", 0, 1, 0, 3, 1, Db.Genel));
                Assert.Equal("M911A", KontHarUtils.KontMuhurStokKnt(9112, 9111, "M911A", c));
            }
        }

        [Fact]
        public void Tamir_tarifesi_kopyalama_ve_doviz_paritesi()
        {
            Db.Calistir(@"insert into trf_kont_tamir_bakim_baslik (trfkonttamirbakimbaslikid, kontdepoid, konhatid, baslamatarihi, kdvorani, konhatparabirimkodu)
                    values (91131, 9112, 9111, '2025-01-01', 0.20, 'USD');
                insert into trf_kont_tamir_bakim_detay (trfkonttamirbakimdetayid, trfkonttamirbakimbaslikid, konttamirbakimhasarbolgeid, toplamtutar, aktif)
                    values (91131, 91131, 91, 150, 1), (91132, 91131, 92, 80, 1);
                insert into doviz_kurlari (tarih, parabirimi, kur) values (current_date, 'Q11', 30), (current_date, 'R11', 33);");
            using (var c = Db.Baglan())
            {
                Assert.Equal(1, KontHarUtils.KontTrfTamirBakimHatKopyala(new[] { 91132, 91133 }, 9112, 91131, c));
                DataTable t = KontHarUtils.KontTrfTamirBakim(9112, 91132, c);
                Assert.Equal("USD", t.Rows[0]["konhatparabirimkodu"]);
                Assert.Equal(0, Convert.ToInt32(t.Rows[0]["iptalkodu"]));
                Assert.Equal(230m, Convert.ToDecimal(Deger(@"select sum(d.toplamtutar) from trf_kont_tamir_bakim_detay d
                    join trf_kont_tamir_bakim_baslik b using (trfkonttamirbakimbaslikid) where b.kontdepoid = 9112 and b.konhatid = 91133")));
                // The parity is the second currency's rate over the first's: 30 / 33 = 0.90909…,
                // to four places 0.9091.
                Assert.Equal(0.9091, KontHarUtils.KontDovizPariteAl("R11", "Q11", Db.Genel));
            }
        }

        [Fact]
        public void Sofor_cep_telefonlari_okunur_eklenir_ve_degisir()
        {
            // setval puts the sequence at no less than 91149, so rows inserted through it get ids
            // from 91150 up and don't meet the seeded 91141. A mobile phone type is added only
            // when none exists.
            Db.Calistir(@"select setval('pers_telefonlari_seq', 91149) where (select last_value from pers_telefonlari_seq) < 91149;
                insert into tel_tipleri (ceptel, teltipid) select 1, 911 where not exists (select 1 from tel_tipleri where ceptel = 1);
                insert into pers_telefonlari (perstelid, personelid, telno, teltipid) select 91141, 9111, '5321110000', teltipid from tel_tipleri where ceptel = 1;
                insert into pys_sofor_telefonlari (pyssofortelid, pyssoforid, telno, teltipid) select 91141, 9111, '5321110001', teltipid from tel_tipleri where ceptel = 1;");
            string hata = null;
            // CepTelDB reports a failing write through Genel's error event and not by throwing, so
            // the test records the message type.
            prj1.utils.Genel.delgHata dinle = o => hata = ((prj1.utils.Genel.MesajObj)o).mesajTipi;
            Db.Genel.evnHataMesaj += dinle;
            using (var c = Db.Baglan())
            {
                Assert.Equal("5321110000", KontHarUtils.SoforCepBilgiAl(9111, c).telno);
                Assert.Equal("5321110001", KontHarUtils.PysCepBilgiAl(9111, c).telno);
                Assert.Null(KontHarUtils.SoforCepBilgiAl(9112, c));

                // Id -1 inserts a new number for personnel 9112; passing the existing id then
                // updates it.
                KontHarUtils.CepTelDB(-1, "5329110001", "pers_telefonlari", "perstelid", "personelid", 9112);
                KontHarUtils.SoforCepTel tel = KontHarUtils.SoforCepBilgiAl(9112, c);
                Assert.Equal("5329110001", tel.telno);
                KontHarUtils.CepTelDB(tel.id, "5329110002", "pers_telefonlari", "perstelid", "personelid", 9112);
                Assert.Equal("5329110002", KontHarUtils.SoforCepBilgiAl(9112, c).telno);
                Assert.Null(hata);
                // An unknown table raises the event with "DBUPDATE".
                KontHarUtils.CepTelDB(-1, "5329110003", "yok_telefonlari", "perstelid", "personelid", 9112);
                Assert.Equal("DBUPDATE", hata);
            }
            // Db.Genel is shared by all tests, so the handler is removed.
            Db.Genel.evnHataMesaj -= dinle;
        }

        [Fact]
        public void Kantar_ayarlari_ve_tartimlari()
        {
            // 9116 is a loaded container in stock at depot 9111. Movement 91152 (service 405)
            // holds the weighing figures, and its header a first weight of 24000. Depot 9111 gets
            // serial port settings with 2 ticket copies.
            Db.Calistir(Kont(9116, "CMAU9110006", 20, 1, 9111, 91151)
                + Har(91151, 9111, "2025-03-10 08:00", 9116, 101, 40, 1, 0, 91151)
                + Har(91152, 9111, "2025-03-11 08:00", 9116, 405, 40, 0, 0, 91151, ", ikincitarti, dba, kantarpayload, kantardara, kantaryukcinsi", ", 1850, 22150, 20000, 2200, 0")
                + @"update kont_stok_har_baslik set birincitarti = 24000, aracid = 9111, pysromorkplaka = '' where kontstokharbaslikid = 91152;
                insert into kont_kantar_parametre (kontdepoid, port, baudrate, databit, stopbit, parity, packetbyte, fisyazdirmasayisi,
                    birincitartikontrol, ikincitartikontrol, islemtipi) values (9111, '/dev/ttyS0', 9600, 8, 'One', 'None', 16, 2, 1, 1, 1);");
            using (var c = Db.Baglan())
            {
                KontHarUtils.KontKantarSeriPort p = KontHarUtils.KontKantarSeriPortAl(9111, c);
                Assert.Equal("/dev/ttyS0", p.port);
                Assert.Equal(9600, p.baudrate);
                Assert.Equal(2, p.fissayi);
                // A depot without settings gives null.
                Assert.Null(KontHarUtils.KontKantarSeriPortAl(9112, c));

                KontHarUtils.KontKantarBilgi k = KontHarUtils.KontKantarBilgiAl(9111, "CMAU9110006", c);
                Assert.Equal(24000m, k.birinciTarti);
                Assert.Equal(50m, k.durum);
                // A container with no weighing gives null.
                Assert.Null(KontHarUtils.KontKantarBilgiAl(9111, "CMAU9110001", c));

                DataTable son = KontHarUtils.KontKantarSonBilgi(9111, null, true, c);
                Assert.Equal("ALIAGA DEPO 911", son.Rows[0]["kontdepoadi"]);
                Assert.Equal(24000m, Convert.ToDecimal(son.Rows[0]["birincitarti"]));
                // Looked up by the plate 35ABC911, which no header carries, the result is empty.
                Assert.Empty(KontHarUtils.KontKantarSonBilgi("35ABC911", null, true, c).Rows);
            }
        }

        /// <summary>
        /// Gives the rows of the EDI files with fixed sender, location and code values, only for
        /// movements not yet marked (edikontrol 0) with process code 40. It ends in a space so a
        /// test can append "and …".
        /// </summary>
        const string EdiSql = @"select s.kontstokharid, 'ATAPDEPO' senderid2, 'TRALI' senderid, k.konteynerno, '22G1' isocode,
            b.islemtarihi, 'TRALI' poollocation, 'ALIAGA' currentpool, '45G1' groupcode, 'BK911' bookingno, 3900 tareweight,
            'S911' selnumber, s.nakhizmettipid
            from kont_stok_har s join kont_stok_har_baslik b on b.kontstokharbaslikid = s.kontstokharbaslikid
            join kont_konteyner k on k.konteynerid = s.konteynerid where s.edikontrol = 0 and s.kontharsureckodid = 40 ";

        [Fact]
        public void Edi_dosyalari_yazilir_bildirime_eklenir_ve_hareketler_isaretlenir()
        {
            string dizin = Path.Combine(Path.GetTempPath(), "edi911");
            if (Directory.Exists(dizin)) Directory.Delete(dizin, true);
            Directory.CreateDirectory(dizin);
            // Report query 11 (service 100) picks container 9118 and query 16 (service 102) picks
            // 9119; quotes are doubled to sit inside an SQL literal. Both run at 00:00 under
            // notification 911004. The EDI path parameter is replaced with the temp folder.
            Db.Calistir(Kont(9118, "CMAU9110008", 20, 0, 9111, 91161) + Kont(9119, "HLCU9110009", 20, 0, null, null)
                + Har(91161, 9111, "2025-03-14 09:42", 9118, 100, 40, 1, 0, 91161)
                + Har(91171, 9111, "2025-03-14 10:05", 9119, 102, 40, 0, 1, 91170)
                + "insert into kont_acenta_rapor_ind values (11, 100, '" + (EdiSql + "and s.konteynerid = 9118").Replace("'", "''") + "'), "
                + "(16, 102, '" + (EdiSql + "and s.konteynerid = 9119").Replace("'", "''") + "');"
                + @"insert into kont_acenta_rapor_saatleri values (9111, 9111, 11, 911004, '00:00'), (9111, 9112, 16, 911004, '00:00');
                insert into bl_tanimlari (bltanimid, konu) values (911004, 'EDI 911');
                delete from parametreler where parametre = 'KONT_DEPO_BL_EDI_PATH';
                insert into parametreler (parametre, deger, tip) values ('KONT_DEPO_BL_EDI_PATH', '" + dizin + "', 'KONTEYNER_DEPO');");

            new KontEdiUtils().kontedi();

            // Files land in day/depot/agency/time folders, with spaces in names turned to
            // underscores and "00:00" to 00_00_00.
            string gun = Path.Combine(dizin, DateTime.Now.ToString("dd.MM.yyyy"), "ALIAGA_DEPO_911");
            string mea = Directory.GetFiles(Path.Combine(gun, "CMA_CGM_911", "00_00_00"), "MEA_*.EDI").Single();
            string[] s = File.ReadAllLines(mea);
            Assert.Matches(@"^UNB\+UNOA:2\+ATAPDEPO\+CMA\+\d{6}:\d{4}\+\d{12}00'$", s[0]);
            Assert.Matches(@"^UNH\+\d{12}\+CODECO:D:00B:UN:SMDG20'$", s[1]);
            Assert.Matches(@"^BGM\+109\+\d{12}\+9\+AB'$", s[2]);
            Assert.Equal(new[] { "TDT+20++1++CMA:172:20:+++:146:ZZZ::'", "NAD+MS+TRALI:160:20'", "EQD+CN+CMAU9110008+22G1:102:5+2++4'",
                "DTM+7:202503140942:203'", "LOC+165+TRALI:139:6+ALIAGA'", "MEA+AAE+AAL+KGM:'", "CNT+16:1'" }, s.Skip(3).Take(7));
            // UNT counts the 10 segments from UNH through UNT.
            Assert.Matches(@"^UNT\+10\+\d{12}'$", s[10]);
            // the trailer carries the interchange reference of the UNB
            Assert.Equal("UNZ+1+" + s[0].Split('+')[5], s[11]);

            string[] g = File.ReadAllLines(Directory.GetFiles(Path.Combine(gun, "HLCU_911", "00_00_00"), "GOMT_*.EDI").Single());
            Assert.StartsWith("UNB+UNOC:1+ALIAGA+HLCU+", g[0]);
            Assert.Equal("EQD+CN+HLCU9110009+45G1:102:5++2+5'", g[4]);
            Assert.Equal("SEL+S911+CA'", g[10]);
            // UNT counts UNH through UNT
            Assert.Equal("UNT+13+", g[13].Substring(0, 7));
            Assert.Equal(13, Array.FindIndex(g, x => x.StartsWith("UNT")) - Array.FindIndex(g, x => x.StartsWith("UNH")) + 1);

            // Both movements written to files are marked, and each file is attached (embedded 0)
            // to a notification of definition 911004.
            Assert.Equal(2L, Convert.ToInt64(Deger("select count(*) from kont_stok_har where edikontrol = 1 and kontstokharid in (91161, 91171)")));
            Assert.Equal(2L, Convert.ToInt64(Deger(@"select count(*) from bl_bildirimler b join bl_bildirim_detay d using (blbildirimid)
                join bl_bildirim_detay_dosya f using (blbildirimdetayid) where b.bltanimid = 911004 and f.embedded = 0
                and (f.dosya like '%MEA\_%.EDI' or f.dosya like '%GOMT\_%.EDI')")));
            // registering under an unknown notification fails: nothing is marked
            Assert.Equal(0, KontEdiUtils.kontedimail(911998, new[] { mea }, Db.Genel.myDBUtils.GetConn()));
        }

        [Fact]
        public void Tamir_bakim_edisi_yazilir_ve_hareket_operasyona_gecer()
        {
            string dizin = Path.Combine(Path.GetTempPath(), "edi912");
            if (Directory.Exists(dizin)) Directory.Delete(dizin, true);
            // No folder is created here; konteditamirbakim makes the path it writes to.
            Db.Calistir(Kont(9120, "CMAU 911002-0", 20, 0, 9111, 91181)
                + Har(91181, 9111, "2025-03-14 09:00", 9120, 100, 40, 1, 0, 91181)
                + Har(91182, 9111, "2025-03-14 10:00", 9120, 106, 20, 0, 0, 91181)
                + "insert into bl_tanimlari (bltanimid, konu) select 20, 'KONTEYNER EDI CMA' where not exists (select 1 from bl_tanimlari where bltanimid = 20);");
            DataRow r;
            // The row from KontStokHarBilgi has no konteynerno, so the test adds the column and
            // sets it.
            using (var c = Db.Baglan()) r = KontHarUtils.KontStokHarBilgi(91182, c).Rows[0];
            r.Table.Columns.Add("konteynerno");
            r["konteynerno"] = "CMAU 911002-0";

            // Movement 91182 has process code 20, so the query is passed without the code-40
            // filter.
            KontEdiUtils.konteditamirbakim(r, 30, EdiSql.Replace("and s.kontharsureckodid = 40 ", ""), dizin);

            // The folder path uses depot, line, service and the container number without space or
            // dash; the EQD segment keeps "CMAU 911002-0" as stored.
            string mir = Directory.GetFiles(Path.Combine(dizin, DateTime.Now.ToString("dd.MM.yyyy"), "9111", "9111", "106", "CMAU9110020"), "MIR_*.EDI").Single();
            string[] s = File.ReadAllLines(mir);
            Assert.Equal(new[] { "BGM+6++9'", "TDT+20++1++CMA:172:20:+++:146:11::'", "NAD+CA+CMA:160:20'", "EQD+CN+CMAU 911002-0++++4'" }, s.Skip(2).Take(4));
            Assert.Equal("LOC+165+TRALI+ALIAGA'", s[7]);
            Assert.Equal("UNZ+1+" + s[0].Split('+')[5], s.Last());
            // After the file is written, the movement moves to code 30, the value given to the
            // call, and gets today as its operation date.
            Assert.Equal(30, Convert.ToInt32(Deger("select kontharsureckodid from kont_stok_har where kontstokharid = 91182")));
            Assert.Equal(DateTime.Today, Convert.ToDateTime(Deger("select tamirbakimedioperasyontarihi from kont_stok_har where kontstokharid = 91182")).Date);
        }
    }
}
