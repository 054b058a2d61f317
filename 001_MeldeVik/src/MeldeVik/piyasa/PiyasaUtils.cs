/*
 * Loads market vehicles and drivers from pys_araclar and pys_soforler into small info objects, and
 * links a tractor, its trailer and its driver into one set. PysAracBilgiAl and PysSoforBilgiAl
 * each run one query by id, map a subset of the columns, and return null when no row exists. Their
 * overloads without a connection use GenelStatic.myDBUtils.GetConn(). PysAracSet starts from
 * either a vehicle id or a driver id and follows the pysromorkaracid and pyssoforid links in
 * whichever direction is needed. The info classes fetch their default picture from Dokumanlar on
 * demand, and PysSoforKaydet inserts a bare driver row.
 */
using System;
using System.Data;
using System.Linq;
using prj1;
using prj1.utils;
using static prj1.utils.Genel;
using Npgsql;
using System.Windows.Forms;
using MeldeVik.utils;
using System.Drawing;
using MeldeVik.utils.sabitler;

namespace MeldeVik.piyasa {
    public class PiyasaUtils {
        public static ClsPysAracBilgi PysAracBilgiAl (int aracID) {
            return PysAracBilgiAl(aracID, GenelStatic.myDBUtils.GetConn());
        }
        /// <summary>
        /// Filled by PysAracBilgiAl; pysRomorkId and pysSoforId hold -1 when the database column is
        /// null, and that value means no linked trailer or driver.
        /// </summary>
        public class ClsPysAracBilgi {
            public int aracTurId;
            public int pysAracId;
            public string Plaka;
            public PiyasaAraclari.SoforDurumKodlari Durum;
            public string DurumAdi;
            public string markaAdi;
            public string altMarkaAdi;
            public string aracCinsAdi;
            public string yil;
            public int pysRomorkId;
            public int pysSoforId;

            public System.Drawing.Image defImg;
            public bool imgYok = false;
            public System.Drawing.Image GetDefImg (bool yenile) {
                // A document lookup runs when yenile is true, or when nothing is in defImg and no
                // earlier lookup found the image missing. Otherwise whatever defImg holds is
                // returned.
                if (yenile || (!imgYok && defImg == null)) {
                    Dokumanlar.Dokuman doc = Dokumanlar.GetOnseciliResim(new Dokumanlar.GetDokArgs(-1) { masterId = pysAracId });
                    if (doc == null) {
                        // Remembering the miss makes later calls with yenile false skip the lookup
                        // and return defImg.
                        imgYok = true;
                        return null;
                    } else {
                        // The thumbnail is returned to the caller directly; this branch does not
                        // assign it to defImg.
                        return doc.GetThumb(yenile);
                    }
                } else {
                    return defImg;
                }
            }
        }
        /// <summary>
        /// Filled by PysSoforBilgiAl; its picture handling matches ClsPysAracBilgi but is keyed on
        /// pysSoforId.
        /// </summary>
        public class ClsPysSoforBilgi {
            public int pysSoforId;
            public string Adi;
            public string Soyadi;
            public PiyasaAraclari.SoforDurumKodlari Durum;
            public string DurumAdi;
            public string tckimlikno;
            public string nufusserino;
            public string nufusharfseri;
            public string ehl_belgeno;
            public string web_ilceadi;
            public string web_iladi;

            public System.Drawing.Image defImg;
            public bool imgYok = false;
            public System.Drawing.Image GetDefImg (bool yenile) {
                if (yenile || (!imgYok && defImg == null)) {
                    Dokumanlar.Dokuman doc = Dokumanlar.GetOnseciliResim(new Dokumanlar.GetDokArgs(-1) { masterId = pysSoforId });
                    if (doc == null) {
                        imgYok = true;
                        return null;
                    } else {
                        return doc.GetThumb(yenile);
                    }
                } else {
                    return defImg;
                }
            }
        }
        /// <summary>
        /// After construction, any of Arac, Romork and Sofor may be null. yuklenenTip is 1 for the
        /// tractor path, 2 for the trailer and driver paths, and stays 0 when nothing loaded or the
        /// vehicle type is neither 1 nor 2.
        /// </summary>
        public class PysAracSet {
            public ClsPysAracBilgi Arac;
            public ClsPysAracBilgi Romork;
            public ClsPysSoforBilgi Sofor;
            public NpgsqlConnection _conn;
            public int yuklenenTip;

            // 1 = Araç
            // 2 = Sofor
            public PysAracSet (int kaynakTipi, int Id, NpgsqlConnection conn) {
                // A null connection falls back to the shared connection, and that connection is
                // used for every nested lookup.
                if (conn == null) {
                    _conn = GenelStatic.myDBUtils.GetConn();
                } else _conn = conn;
                // If aracTurId is neither 1 nor 2, no branch runs and all three members remain
                // null.
                if (kaynakTipi == 1) {
                    var _Arac = PysAracBilgiAl(Id, _conn);
                    if (_Arac == null) {
                        Temizle();
                        return;
                    }
                    if (_Arac.aracTurId == 1) {
                        // Çekici Ekleniyor
                        yuklenenTip = 1;
                        Arac = _Arac;
                        // The -1 written by PysAracBilgiAl for a null link is checked here, so no
                        // query runs for a missing trailer or driver.
                        if (Arac.pysRomorkId == -1) Romork = null;
                        else Romork = PysAracBilgiAl(Arac.pysRomorkId, _conn);
                        if (Arac.pysSoforId == -1) Sofor = null;
                        else Sofor = PysSoforBilgiAl(Arac.pysSoforId, _conn);
                    } else if (_Arac.aracTurId == 2) {
                        // Dorse Ekleniyor
                        yuklenenTip = 2;
                        Romork = _Arac;
                        // A trailer does not store its tractor, so the tractor is found by
                        // searching for the trailer id in pysromorkaracid. If several rows match,
                        // only the first is used.
                        DataTable _res = MyDBUtils.GetAsTable("SELECT pysaracid FROM pys_araclar WHERE pysromorkaracid = " + _Arac.pysAracId, _conn);
                        if (_res.Rows.Count == 0) Arac = null;
                        else Arac = PysAracBilgiAl(Convert.ToInt32(_res.Rows[0][0]), _conn);
                        // The driver is reached through the tractor, so a trailer with no tractor
                        // also ends with no driver.
                        if (Arac == null || Arac.pysSoforId == -1) Sofor = null;
                        else Sofor = PysSoforBilgiAl(Arac.pysSoforId, _conn);
                    }
                } else {
                    // In the driver path the driver is loaded first, and a missing driver clears
                    // the whole set.
                    Sofor = PysSoforBilgiAl(Id, _conn);
                    if (Sofor == null) {
                        Temizle();
                        return;
                    }
                    yuklenenTip = 2;
                    // The driver's vehicle is found through pyssoforid, and the first row wins
                    // when more than one vehicle matches.
                    DataTable _res = MyDBUtils.GetAsTable("SELECT pysaracid FROM pys_araclar WHERE pyssoforid = " + Sofor.pysSoforId, _conn);

                    // When no vehicle points to this driver, the driver stays loaded and both
                    // vehicle slots are null.
                    if (_res.Rows.Count == 0) { Arac = null; Romork = null; return; }
                    Arac = PysAracBilgiAl(Convert.ToInt32(_res.Rows[0][0]), _conn);
                    // Here pysRomorkId is passed without the -1 check used in the vehicle path.
                    // For -1 the lookup gives null unless a row with that id exists.
                    if (Arac == null) Romork = null;
                    else Romork = PysAracBilgiAl(Arac.pysRomorkId, _conn);
                }
            }
            /// <summary>
            /// Used when the starting record is not found, so the set is left empty rather than
            /// partly filled.
            /// </summary>
            private void Temizle () {
                Arac = null;
                Romork = null;
                Sofor = null;
            }
        }
        /// <summary>
        /// The query selects many columns, but only the ones assigned below are kept. The LEFT
        /// JOINs mean a vehicle without a matching kind, brand or sub-brand is still returned.
        /// </summary>
        public static ClsPysAracBilgi PysAracBilgiAl (int aracID, NpgsqlConnection cnn) {
            ClsPysAracBilgi res = new ClsPysAracBilgi();
            DataTable _res = MyDBUtils.GetAsTable("SELECT a.pysaracid, a.aracmarkaid, a.plaka, a.model, a.motorno, a.sasino, " +
                    "       a.acuserkodu, a.deguserkodu, a.aczaman, a.degzaman, a.aciklama, a.aktif, " +
                    "       a.yakitturid, a.aractipid, a.renk, a.trafigecikistarihi, a.seferberlikemri, " +
                    "       a.alindigikm, a.kiralayan, a.aktifkm, a.ruhsat_serino, a.ruhsat_tescilsno, " +
                    "       a.ruhsat_tesciltarihi, a.motorgucu, a.silindirhacmi, a.takograftipi, " +
                    "       a.kantaragirligi, a.maxagirlik, a.netagirlik, a.yakittankhacmi, a.dingilsayisi, " +
                    "       a.dingilaraligi, a.dingilsekli, a.en, a.boy, a.yukseklik, a.brandakarkas, " +
                    "       a.jant, a.romorktakar, a.araccinsid, a.arackullsekilid, " +
                    "       a.aracturid, a.bolgeid, a.kasaturid, a.aracaltmarkaid, a.maxagirlikromorklu, " +
                    "       a.yolcusayisi, a.ayaktayolcusayisi, a.ruhsat_digerbilgiler, a.ruhsat_ipotek, " +
                    "       a.icyukseklik, a.kapakyuksekligi, " +
                    "       a.konteynerkilitsayisi, a.muhasebekodu, a.sirketmuhasebekodu, a.altbolgeid, " +
                    "       a.tasitbelgeid, a.tasitbelgegecerliliktarihi, a.kataragirligi, a.ruhsat_kullsekli, " +
                    "       a.ruhsat_verildigiyer, a.euroemisyonnormid, a.gps_hatno, a.gps_cihazid, " +
                    "       a.pysromorkaracid, a.pyssoforid, a.pyscarihesapkodu, a.pysaracdurumkodu,"+
                    "       c.araccinsadi, m.aracmarkaadi, altm.aracaltmarkaadi, a.nufusharfseri" +
                    "  FROM pys_araclar a " +
                    "  LEFT JOIN arac_cinsleri c ON a.araccinsid = c.araccinsid" +
                    "  LEFT JOIN arac_markalari m ON a.aracmarkaid = m.aracmarkaid" +
                    "  LEFT JOIN arac_alt_markalari altm ON a.aracaltmarkaid = altm.aracaltmarkaid    " +
                    "    WHERE a.pysaracid =  " + aracID, cnn);
            // The lookup is by primary id, so only the first row is read.
            if (_res.Rows.Count == 0) return null;
            DataRow _row = _res.Rows[0];
            // These Convert.ToInt32 calls throw if aracturid, pysaracid or pysaracdurumkodu is
            // null. The Convert.ToString calls turn a null, such as a brand missing from the join,
            // into an empty string.
            res.aracTurId = Convert.ToInt32(_row["aracturid"]);
            res.Plaka = Convert.ToString(_row["plaka"]);
            res.pysAracId = Convert.ToInt32(_row["pysaracid"]);
            res.markaAdi = Convert.ToString(_row["aracmarkaadi"]);
            res.altMarkaAdi = Convert.ToString(_row["aracaltmarkaadi"]);
            res.aracCinsAdi = Convert.ToString(_row["araccinsadi"]);
            res.yil = Convert.ToString(_row["model"]);
            // The vehicle status code is stored in the SoforDurumKodlari enum type. Its display
            // text is then taken from PiyasaAracDurumlari, keyed by the same code as a boxed int.
            res.Durum = (PiyasaAraclari.SoforDurumKodlari)Convert.ToInt32(_row["pysaracdurumkodu"]);
            res.DurumAdi = ((PiyasaAraclari.ClsAracDurum)PiyasaAraclari.PiyasaAracDurumlari[(object)Convert.ToInt32((object)res.Durum)]).metin;
            res.defImg = null;
            res.pysRomorkId = (Convert.IsDBNull(_row["pysromorkaracid"])) ? -1 : Convert.ToInt32(_row["pysromorkaracid"]);
            res.pysSoforId = (Convert.IsDBNull(_row["pyssoforid"])) ? -1 : Convert.ToInt32(_row["pyssoforid"]);
            return res;
        }
        /// <summary>
        /// The id is passed on as the driver id to the overload below, using the shared connection.
        /// </summary>
        public static ClsPysSoforBilgi PysSoforBilgiAl (int aracId) {
            return PysSoforBilgiAl(aracId, GenelStatic.myDBUtils.GetConn());
        }
        public static ClsPysSoforBilgi PysSoforBilgiAl (int soforId, NpgsqlConnection cnn) {
            ClsPysSoforBilgi res = new ClsPysSoforBilgi();
            // The district name comes from a scalar subquery on web_ilceler and the province name
            // from fn_web_pyssofor_ehl_il. A driver with no matching district therefore still
            // returns a row.
            DataTable _res = MyDBUtils.GetAsTable("SELECT p.pyssoforid, p.adi, p.soyadi, p.tckimlikno, p.dogumtarihi, p.dogumyeri, " +
                                                       "       p.aciklama, p.acuserkodu, p.deguserkodu, p.aczaman, p.degzaman, p.aktif, " +
                                                       "       p.vergisicilno, p.eposta, p.cinsiyet, p.medenidurum, p.cocuksayisi, p.irsaliyeucretiodeniyor, " +
                                                       "       p.mazotprimiodeniyor, p.psikoteknikdegtarihi, p.babaadi, p.anaadi, p.dini, " +
                                                       "       p.nufusili, p.nufusilce, p.nufusmahallekoy, p.nufusciltno, p.nufusailesirano, " +
                                                       "       p.nufussirano, p.nufusverildigiyer, p.nufuskayitno, p.nufusverilistarihi, " +
                                                       "       p.kullandigiaracid, p.egitimdurumu, p.bankaid, p.bankasubesi, p.bankahesapno, " +
                                                       "       p.bankaiban, p.sigortasicilno, p.ehl_chipvar, p.ehl_verildigisehirid, " +
                                                       "       p.ehl_verildigiilce, p.ehl_belgeno, p.ehl_duzenleyen, p.ehl_organb_tumu, " +
                                                       "       p.ehl_organb_bobrek, p.ehl_organb_karaciger, p.ehl_organb_goz, p.ehl_organb_kalp, " +
                                                       "       p.ehl_organb_pankreas, p.ehl_belgeserino, p.askerlikdurumu, p.askerlikaciklama, " +
                                                       "       p.sirkettecalisanakraba, p.tip, p.kangrubu, p.pyssofordurumkodu, p.nufusuyruk, " +
                                                       "       p.nufusserino, p.nufusverilisnedeni, p.oncekisoyadi," +
            "(select w.webilceadi from web_ilceler w where w.webilceid = p.webilceid) as webilceadi," +
            "fn_web_pyssofor_ehl_il(pyssoforid) as webiladi, p.nufusharfseri" +
                                                       "  FROM pys_soforler p" +
                                                       "  WHERE p.pyssoforid = " + Convert.ToString(soforId), cnn);
            if (_res.Rows.Count == 0) return null;
            DataRow _row = _res.Rows[0];
            res.Adi = Convert.ToString(_row["adi"]);
            res.Soyadi = Convert.ToString(_row["soyadi"]);
            res.pysSoforId = Convert.ToInt32(_row["pyssoforid"]);
            res.tckimlikno = Convert.ToString(_row["tckimlikno"]);
            res.nufusserino = Convert.ToString(_row["nufusserino"]);
            res.nufusharfseri = Convert.ToString(_row["nufusharfseri"]);
            res.ehl_belgeno = Convert.ToString(_row["ehl_belgeno"]);
            res.web_ilceadi = Convert.ToString(_row["webilceadi"]);
            res.web_iladi = Convert.ToString(_row["webiladi"]);

            // This works like the vehicle status, but the text comes from PiyasaSoforDurumlari.
            res.Durum = (PiyasaAraclari.SoforDurumKodlari)Convert.ToInt32(_row["pyssofordurumkodu"]);
            res.DurumAdi = ((PiyasaAraclari.ClsSoforDurum)PiyasaAraclari.PiyasaSoforDurumlari[(object)Convert.ToInt32((object)res.Durum)]).metin;
            res.defImg = null;
            return res;
        }

        /// <summary>
        /// Inserts an active driver with only a first name and surname, status Bilinmiyor, the
        /// current user as creator and the database time from GetDbDateTime(1). It returns the new
        /// id, or -1 after a rollback if any step throws.
        /// </summary>
        public static int PysSoforKaydet (string pysadi, string pyssoyadi) {
            try {
                // The id is drawn from personel_seq before the insert, and that same value is
                // written as pyssoforid.
                int _newId = GenelStatic.myDBUtils.seq_al("personel_seq");
                GenelStatic.myDBUtils.execSQL("insert into pys_soforler (pyssoforid, adi, soyadi, aktif, pyssofordurumkodu, acuserkodu, aczaman ) " +
                                                             " values (" + _newId + ", " + MyFunctions.EscapeText(pysadi) + ", " + MyFunctions.EscapeText(pyssoyadi) + ", 1," +
                                                             Convert.ToInt32(PiyasaAraclari.SoforDurumKodlari.Bilinmiyor) + ", " +
                                                             MyFunctions.EscapeText(GenelStatic.ayarlar.kullanici) + ", '" + MyDBUtils.GetDbDateTime(1) + "'" +
                                                             ")");
                return _newId;
            } catch (Exception) {
                GenelStatic.myDBUtils.rollback();
                return -1;
            }

        }
    }

    
}
