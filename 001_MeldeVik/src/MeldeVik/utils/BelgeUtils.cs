/*
 * Loads one belge_tipleri row by id into a BelgeTipleri object whose fields the rest of the
 * program reads, and turns bit-packed columns such as hesaptipi, gidertipi and cariharkilitleme
 * into separate flags. The logged-in user's rights are fetched only when CariBelgeYetkileri is
 * first read. That query runs on the connection the constructor stored, and its result is cached
 * in a StdBelgeYetkileri from then on. EkranTipiBul picks the ekranTipi value for a given record.
 * For the two Zimmet types, when ekranTipi2 is set, it reads that value from st_stok_har_baslik.
 */
using System;
using System.Linq;
using System.Data;
using prj1;
using prj1.utils;
using Npgsql;
using System.Windows.Forms;
using static prj1.utils.Sabitler;
using MeldeVik.muhasebe;
using HesapTipleri = prj1.utils.Sabitler.Muhasebe.HesapTipleri;
using OnayYetkiDurumlari = prj1.utils.Sabitler.AlSatBirimleri.OnayYetkiDurumlari;
namespace MeldeVik.utils
{
    public class BelgeUtils
    {
        /// <summary>
        /// One user's rights for a single type, as Int32 flags. CariBelgeYetkileri fills it with
        /// the max over the matching permission rows, so each value is the strongest right found,
        /// or 0 when no row matches.
        /// </summary>
        [Serializable]
        public class StdBelgeYetkileri
        {
            public Int32 Oku { get; set; }
            public Int32 Ekle { get; set; }
            public Int32 Deg { get; set; }
            public Int32 Sil { get; set; }
            public Int32 TalepsizIslem { get; set; }
            public StdBelgeYetkileri()
            {
            }
        }

        /*Cari Belgeler*/
        [Serializable]
        public class BelgeTipleri
        {
            /// <summary>
            /// Set from the constructor argument and reset to -1 when no belge_tipleri row has that
            /// id, so callers can test for -1 to detect a failed lookup.
            /// </summary>
            public int belgeTipId;
            public String belgeTipAdi;
            public decimal birimfiyat;
            public Int32 faturaGoster;
            public Int32 girisCikis;
            public int cariBorcAlacak;
            public String etiket_belgetarihi;
            public String etiket_belgeno;
            public Int32 stok;
            public Int32 hizmet;
            public Int32 transit;
            public Int32 demirbas;
            public Int32 ekranTipi;
            public Int32 iade;
            public Int32 ekranTipi2;
            public Int32 iskonto;
            public Int32 masrafmBaslik;
            public Int32 masrafDetayMal;
            public Int32 masrafDetayHizmet;
            public Int32 masrafDetayTransit;
            public Int32 masrafDetayDemirbas;
            public Int32 giderTipi;
            public Int32 iptalBelgeTipId;
            public Int32 iptal;
            public Int32 zimmet;
            public String carigruplar;
            public Int32 stokKoduTekrarlamaz;
            public Int32 entegrasyon;
            public Int32 sirketBelgesi;

            /// <summary>
            /// Each of the four is cast straight from its onay column with no range check, so an
            /// integer the enum does not list gives an unnamed enum value.
            /// </summary>
            public OnayYetkiDurumlari onay1;
            public OnayYetkiDurumlari onay2;
            public OnayYetkiDurumlari onay3;
            public OnayYetkiDurumlari onay4;

            /// <summary>
            /// Bit set of account types, read through HesapTipiCari, HesapTipiKasa and
            /// HesapTipiBanka rather than compared as a whole.
            /// </summary>
            private Int32 hesapTipi;

            /// <summary>
            /// The initial values from here down survive only when the constructor finds no row; a
            /// found row overwrites each of them. modul, karmerkezi and kaynakTipi are then read
            /// with 0, not -1, as the second argument.
            /// </summary>
            public int teslimEden = 1;
            public int teslimAlan = 1;

            public int karmerkezi = -1;
            public int kaynakTipi = -1;
            public int modul = -1;

            public int telteRiaTipi = -1;
            public int kasayetkikontrol;
            public int kilitGunDonumu;
            public int kilitOnay = 1;
            public int kilitDekontBaski = 1;
            public int KilitBorcHesabi = 1;
            public int KilitAlacakHesabi = 1;
            public int KilitUcret = 1;

            /// <summary>
            /// Cache for CariBelgeYetkileri; null means not loaded yet.
            /// </summary>
            StdBelgeYetkileri cariBelgeYetkileri;
            /// <summary>
            /// Connection stored by the constructor and reused by the lazy rights query.
            /// </summary>
            NpgsqlConnection conn;
            public StdBelgeYetkileri CariBelgeYetkileri
            {
                get
                {
                    // Queried once per instance; assigning null through the setter makes the next
                    // read query again.
                    if (cariBelgeYetkileri == null)
                    {
                        if (conn == null)
                        {
                            conn = Genel.GenelStatic.myDBUtils.GetConn();
                        }
                        // The first half takes group rights through kull_grup_ind for types with
                        // kasayetkikontrol 0. The second takes per-user rows from
                        // guven_kasalar_yetki for types with kasayetkikontrol 1, so a type can
                        // match only one half. Both halves require y.ekle = 1, so Ekle is 1
                        // whenever a row comes back. A type the user cannot add to, or one that is
                        // inactive, has a kaynaktipi or has an ekrantipi other than 1, yields all
                        // zeros.
                        DataTable belgeTipleriTable = MyDBUtils.GetAsTable(String.Format(@"select b.belgetipid, b.belgetipadi, 
	                            max(y.ekle) ekle, max(y.duzenle) deg, 
                                max(y.oku) oku, max(y.sil) sil,
                                max(y.talepsizkayit) talepsizkayit 
                            from belge_tipleri b
                            inner join guven_kull_grup_belge_yetki y on y.belgetipid = b.belgetipid
                            inner join kull_grup_ind i on y.kullgrupid = i.kullgrupid
                             where i.userkodu = {0}
                             and y.belgetipid = {1}
                             and y.ekle = 1
                            AND (ekrantipi = 1) and aktif = 1 
                            and kaynaktipi is null 
                            and b.kasayetkikontrol = 0
                            GROUP BY b.belgetipid, b.belgetipadi
                        UNION
                         select b.belgetipid, b.belgetipadi, 
	                            max(y.ekle) ekle, max(y.duzenle) deg, 
                                max(y.oku) oku, max(y.sil) sil,
                                max(y.talepsizkayit) talepsizkayit
                          from belge_tipleri b
                          inner join guven_kasalar_yetki y on y.belgetipid = b.belgetipid
                          where y.userkodu = {0}
                             and y.belgetipid = {1}
                             and y.ekle = 1
                            AND (ekrantipi = 1) and aktif = 1 
                            and kaynaktipi is null 
                            and b.kasayetkikontrol = 1
                            GROUP BY b.belgetipid, b.belgetipadi
                            order by belgetipadi      
                        ", MyFunctions.SQLEscapeText(GuvenlikUtil.LoggedUser, 1), belgeTipId), conn);
                        cariBelgeYetkileri = new StdBelgeYetkileri();
                        // No row means no usable rights: every flag is 0, Oku included.
                        if (belgeTipleriTable.Rows.Count == 0)
                        {
                            cariBelgeYetkileri.Oku = cariBelgeYetkileri.Ekle = cariBelgeYetkileri.Deg = cariBelgeYetkileri.Sil = cariBelgeYetkileri.TalepsizIslem = 0;
                        }
                        else
                        {
                            // Each half groups by type and filters on a single belgetipid, and
                            // only one half can match, so the first row is the only row.
                            DataRow belgeTipiRow = belgeTipleriTable.Rows[0];
                            cariBelgeYetkileri.Oku = MyFunctions.TamSayiOlarak(belgeTipiRow["oku"]);
                            cariBelgeYetkileri.Ekle = MyFunctions.TamSayiOlarak(belgeTipiRow["ekle"]);
                            cariBelgeYetkileri.Deg = MyFunctions.TamSayiOlarak(belgeTipiRow["deg"]);
                            cariBelgeYetkileri.Sil = MyFunctions.TamSayiOlarak(belgeTipiRow["sil"]);
                            cariBelgeYetkileri.TalepsizIslem = MyFunctions.TamSayiOlarak(belgeTipiRow["talepsizkayit"]);
                        }
                    }
                    return cariBelgeYetkileri;
                }
                set
                {
                    cariBelgeYetkileri = value;
                }
            }

            public int HesapTipi
            {
                get { return hesapTipi; }
                set { hesapTipi = value; }
            }

            /// <summary>
            /// Math.Sign folds the masked value to 0 when the bit is clear and to 1 when it is set
            /// (for a positive flag value). This makes the three methods return 0 or 1, which
            /// HesapTipSayisi adds.
            /// </summary>
            public int HesapTipiCari()
            {
                return Math.Sign((HesapTipi & (int)HesapTipleri.cari));
            }

            public int HesapTipiKasa()
            {
                return Math.Sign((HesapTipi & (int)HesapTipleri.kasa));

            }

            public int HesapTipiBanka()
            {
                return Math.Sign((HesapTipi & (int)HesapTipleri.banka));

            }

            /// <summary>
            /// Counts the set account types: hesapTipi with the cari and banka bits gives 1 + 0 + 1
            /// = 2.
            /// </summary>
            public int HesapTipSayisi()
            {
                return HesapTipiCari() + HesapTipiKasa() + HesapTipiBanka();
            }


            public HesapTipleri CariHarBorcHesapTipi { get; set; }
            public HesapTipleri CariHarAlacakHesapTipi { get; set; }
            public String CariHarBaslikHesapBorcAlacak { get; set; }
            public int? borcmhhesaptanimid { get; set; }
            public int? alacakmhhesaptanimid { get; set; }
            public String EvrakBaslik { get; set; }
            public int siparisodeme { get; set; }
            /// <summary>
            /// "A" gives CariHarBorcHesapTipi and "B" gives CariHarAlacakHesapTipi; any other
            /// value, null included, gives Yok.
            /// </summary>
            public HesapTipleri CariHarBaslikHesapTipi()
            {
                if (CariHarBaslikHesapBorcAlacak == "A")
                {
                    return CariHarBorcHesapTipi;
                }
                if (CariHarBaslikHesapBorcAlacak == "B")
                {
                    return CariHarAlacakHesapTipi;
                }
                return HesapTipleri.Yok;
            }

            /// <summary>
            /// The detail account sits on the side opposite the header's, so the mapping is the
            /// reverse of CariHarBaslikHesapTipi.
            /// </summary>
            public HesapTipleri CariHarDetayHesapTipi()
            {
                if (CariHarBaslikHesapBorcAlacak == "A")
                {
                    return CariHarAlacakHesapTipi;
                }
                if (CariHarBaslikHesapBorcAlacak == "B")
                {
                    return CariHarBorcHesapTipi;
                }
                return HesapTipleri.Yok;
            }

            public BelgeTipleri(int belgeTipId):this(belgeTipId,null)
            {
               
            }
            /// <summary>
            /// A null conn is replaced by one from GetConn; either way it is kept in the conn field
            /// for the later rights query.
            /// </summary>
            public BelgeTipleri(int belgeTipId, NpgsqlConnection conn)
            {
                this.belgeTipId = belgeTipId;
                if (conn == null)
                {
                    conn = Genel.GenelStatic.myDBUtils.GetConn();
                }
                this.conn = conn;
                // Columns read with Convert.ToInt32, such as faturagoster, stok and
                // masrafdetaymal, must hold a value: Convert.ToInt32 throws InvalidCastException
                // on DBNull, and nothing here catches it.
                DataTable belgetiplertable = MyDBUtils.GetAsTable(String.Format(@"SELECT * FROM belge_tipleri WHERE belgetipid = {0}", belgeTipId),
                                                                              conn);
                if (belgetiplertable.Rows.Count > 0)
                {
                    DataRow r = belgetiplertable.Rows[0];
                    belgeTipAdi = Convert.ToString(r["belgetipadi"]);
                    birimfiyat = MyFunctions.OndalikSayiOlarak(r["birimfiyat"]);
                    faturaGoster = Convert.ToInt32(r["faturagoster"]);
                    girisCikis = Convert.ToInt32(r["giriscikis"]);
                    cariBorcAlacak = Convert.ToInt32(r["cariborcalacak"]);

                    // Example: a stored 21 becomes "21", and the character at index 1 gives 1; a
                    // stored 100 gives 0. Values from 0 to 9 are kept unchanged.
                    if ((cariBorcAlacak > 9))
                    {
                        String scariBorcAlacak = cariBorcAlacak.ToString();
                        cariBorcAlacak = Convert.ToInt32(scariBorcAlacak.Substring(1, 1)); //sınır olmayan '0000'ları at
                    }

                    masrafmBaslik = 0;
                    masrafDetayMal = Convert.ToInt32(r["masrafdetaymal"]);
                    masrafDetayHizmet = Convert.ToInt32(r["masrafdetayhizmet"]);
                    masrafDetayTransit = Convert.ToInt32(r["masrafdetaytransit"]);
                    telteRiaTipi = MyFunctions.TamSayiOlarak(r["telteriatipi"], -1);
                    iade = MyFunctions.TamSayiOlarak(r["iade"]);

                    etiket_belgetarihi = Convert.ToString(r["etiket_belgetarihi"]);
                    etiket_belgeno = Convert.ToString(r["etiket_belgeno"]);
                    stok = Convert.ToInt32(r["stok"]);
                    hizmet = Convert.ToInt32(r["hizmet"]);
                    transit = Convert.ToInt32(r["transit"]);
                    demirbas = Convert.ToInt32(r["demirbas"]);
                    iptal = MyFunctions.TamSayiOlarak(r["iptal"]);
                    giderTipi = MyFunctions.TamSayiOlarak(r["gidertipi"]);
                    iptalBelgeTipId = MyFunctions.TamSayiOlarak(r["iptalbelgetipid"]);
                    ekranTipi = MyFunctions.TamSayiOlarak(r["ekrantipi"]);
                    ekranTipi2 = MyFunctions.TamSayiOlarak(r["ekrantipi2"]);
                    carigruplar = Convert.ToString(r["carigruplar"]);
                    stokKoduTekrarlamaz = Convert.ToInt32(r["stokkodutekrarlamaz"]);
                    iskonto = MyFunctions.TamSayiOlarak(r["iskonto"]);
                    zimmet = MyFunctions.TamSayiOlarak(r["zimmet"]);
                    teslimEden = MyFunctions.TamSayiOlarak(r["teslimeden"]);
                    teslimAlan = MyFunctions.TamSayiOlarak(r["teslimalan"]);
                    modul = MyFunctions.TamSayiOlarak(r["modul"], 0);
                    karmerkezi = MyFunctions.TamSayiOlarak(r["karmerkezi"], 0);
                    kaynakTipi = MyFunctions.TamSayiOlarak(r["kaynaktipi"], 0);
                    entegrasyon = MyFunctions.TamSayiOlarak(r["entegrasyon"], 0);
                    sirketBelgesi = MyFunctions.TamSayiOlarak(r["sirketbelgesi"], 0);

                    onay1 = (OnayYetkiDurumlari)MyFunctions.TamSayiOlarak(r["onay1"]);
                    onay2 = (OnayYetkiDurumlari)MyFunctions.TamSayiOlarak(r["onay2"]);
                    onay3 = (OnayYetkiDurumlari)MyFunctions.TamSayiOlarak(r["onay3"]);
                    onay4 = (OnayYetkiDurumlari)MyFunctions.TamSayiOlarak(r["onay4"]);

                    HesapTipi = MyFunctions.TamSayiOlarak(r["hesaptipi"]);
                    CariHarBorcHesapTipi = (HesapTipleri)MyFunctions.TamSayiOlarak(r["cariharborchesaptipi"]);
                    CariHarAlacakHesapTipi = (HesapTipleri)MyFunctions.TamSayiOlarak(r["cariharalacakhesaptipi"]);
                    CariHarBaslikHesapBorcAlacak = MyFunctions.MetinOlarak(r["cariharbaslikhesapborcalacak"]);
                    // Database null becomes a null int? rather than a number, so callers can tell
                    // an unset account definition from a real id.
                    borcmhhesaptanimid = Convert.IsDBNull(r["borcmhhesaptanimid"]) ? null : new int?(Convert.ToInt32(r["borcmhhesaptanimid"]));
                    alacakmhhesaptanimid = Convert.IsDBNull(r["alacakmhhesaptanimid"]) ? null : new int?(Convert.ToInt32(r["alacakmhhesaptanimid"]));
                    EvrakBaslik = MyFunctions.MetinOlarak(r["evrakbaslik"]);
                    kasayetkikontrol = MyFunctions.TamSayiOlarak(r["kasayetkikontrol"]);

                    // One integer holds six lock bits, and each kilit field takes 0 or 1 from its
                    // own bit. For example, a value with only the OnayVeren and DekontBaski bits
                    // set gives kilitOnay 1 and kilitDekontBaski 1, and the other four 0.
                    int cariharkilitleme =  MyFunctions.TamSayiOlarak(r["cariharkilitleme"]);
                    kilitOnay = Math.Sign((cariharkilitleme & (int)CariHarKilitleme.OnayVeren));
                    kilitGunDonumu = Math.Sign((cariharkilitleme & (int)CariHarKilitleme.GunDonumu));
                    kilitDekontBaski = Math.Sign((cariharkilitleme & (int)CariHarKilitleme.DekontBaski));
                    KilitBorcHesabi = Math.Sign((cariharkilitleme & (int)CariHarKilitleme.KilitBorcHesabi));
                    KilitAlacakHesabi = Math.Sign((cariharkilitleme & (int)CariHarKilitleme.KilitAlacakHesabi));
                    KilitUcret = Math.Sign((cariharkilitleme & (int)CariHarKilitleme.KilitUcret));
                    siparisodeme = MyFunctions.TamSayiOlarak(r["siparisodeme"]);
                }
                else
                {
                    // Only the id is reset; every other field keeps its initial value, and a later
                    // CariBelgeYetkileri read would query with -1.
                    this.belgeTipId = -1;
                }
            }
            /// <summary>
            /// giderTipi holds one bit per method, from 0x01 for GiderAracAktif up to 0x20 for
            /// GiderKontTamirAktif. A giderTipi of 0x09 makes GiderAracAktif and GiderCariAktif
            /// true and the rest false.
            /// </summary>
            public bool GiderAracAktif()
            {
                return ((this.giderTipi & 0x01) > 0);
            }
            public bool GiderIsletmeAktif()
            {
                return ((this.giderTipi & 0x02) > 0);
            }
            public bool GiderPersonelAktif()
            {
                return ((this.giderTipi & 0x04) > 0);
            }
            public bool GiderCariAktif()
            {
                return ((this.giderTipi & 0x08) > 0);
            }
            public bool GiderUrunAktif()
            {
                return ((this.giderTipi & 0x10) > 0);
            }
            public bool GiderKontTamirAktif()
            {
                return ((this.giderTipi & 0x20) > 0);
            }
        }

        /// <summary>
        /// A zero ekranTipi2 means the type's own ekranTipi applies. Otherwise only the two Zimmet
        /// types read a value per record. A missing st_stok_har_baslik row, or any other type with
        /// ekranTipi2 set, returns 0.
        /// </summary>
        public static int EkranTipiBul(BelgeTipleri belgeTipi, int kayitId, NpgsqlConnection conn)
        {
            if (belgeTipi.ekranTipi2 == 0)
            {
                return belgeTipi.ekranTipi;
            }
            else if (belgeTipi.belgeTipId  == Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.ZimmetFormu) ||
                belgeTipi.belgeTipId == Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.ZimmetIadeFormu))
            {
                // kayitId is used as the st_stok_har_baslik id, so it has to be the header id of
                // the record being opened.
                DataTable zimmetTable = MyDBUtils.GetAsTable("SELECT ekrantipi from st_stok_har_baslik where ststokharbaslikid = " +
                                                        kayitId.ToString(), conn);
                if (zimmetTable.Rows.Count > 0)
                {
                    return MyFunctions.TamSayiOlarak(zimmetTable.Rows[0][0]);
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
    }
}
