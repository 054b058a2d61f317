/*
 * Static helpers that read vehicle rows from PostgreSQL through Npgsql and map them into AracBilgi
 * objects. They also look up ids by plaka, resolve chained kademe ids, run a status-check database
 * function, and clone an araclar row into a new record. The AracBilgiAl overloads fetch at most
 * one row from v_arac_list_tumu by id or by plaka and hand it to AracBilgiYukle. When a time is
 * given, AracBilgiYukle also asks fn_arac_masrafmid for masrafmid. Most methods use the connection
 * passed in, while yenidenSatinAl also goes through the shared Genel.GenelStatic.myDBUtils for its
 * sequence, plaka checks and transaction. Lookups report "not found" or "ambiguous" through null
 * or the negative codes -1 and -2 rather than by throwing.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Npgsql;
using MeldeVik.utils;
using prj1.utils;
using prj1;

namespace MeldeVik.araclar
{
    /// <summary>
    /// Holds no state of its own; every method is static and works only through the connection
    /// argument or Genel.GenelStatic.myDBUtils, so the methods can be called in any order.
    /// </summary>
    public class AracUtils
    {
        //Arac bilgileri yükleme
        public static AracBilgi AracBilgiAl(int pAracId, NpgsqlConnection cnn)
        {
            // Passing a null time makes AracBilgiYukle take masrafmid and its name straight from
            // the view row instead of calling fn_arac_masrafmid.
            return AracBilgiAl(pAracId, cnn, null);
        }
        //Arac bilgileri yükleme
        public static AracBilgi AracBilgiAl(string pAracPlaka, NpgsqlConnection cnn)
        {
            // Same as the id overload: a null time keeps masrafmid as stored in the view row.
            return AracBilgiAl(pAracPlaka, cnn, null);
        }
        //Arac bilgileri yükleme
        public static AracBilgi AracBilgiAl(int pAracId, NpgsqlConnection cnn, DateTime? p_zaman)
        { 
            // An id of -1 is treated as "no vehicle" and returns null without touching the
            // database.
            if (pAracId == -1) 
                return null;
            // The integer id is appended as text, so the WHERE clause compares aracid with a
            // numeric literal.
            DataTable tbArac = MyDBUtils.GetAsTable( " SELECT * from v_arac_list_tumu WHERE aracid = " +
                Convert.ToString(pAracId), cnn);
            // Both zero rows and more than one row give null, so a caller cannot tell "missing"
            // from "ambiguous".
            if (tbArac.Rows.Count != 1)
                return null;

            // The matched row is passed on with the caller's connection and time, so the time
            // decides where masrafmid comes from.
            return AracBilgiYukle(tbArac.Rows[0], cnn, p_zaman);
        }
        //Arac bilgileri yükleme
        public static AracBilgi AracBilgiAl(string pAracPlaka, NpgsqlConnection cnn, DateTime? p_zaman)
        {
            // A null or empty plaka returns null before any query is run.
            if (String.IsNullOrEmpty(pAracPlaka))
                return null;
            // The plaka is passed through MyFunctions.EscapeText before it is appended to the SQL
            // text.
            DataTable tbArac = MyDBUtils.GetAsTable( " SELECT * from v_arac_list_tumu WHERE plaka = " +
                MyFunctions.EscapeText(pAracPlaka), cnn);
            // Duplicate plaka rows in the view also give null here, just as an empty result does.
            if (tbArac.Rows.Count != 1)
                return null;

            return AracBilgiYukle(tbArac.Rows[0], cnn, p_zaman);
        }
        /// <summary>
        /// Copies one v_arac_list_tumu row column by column into a new AracBilgi. The row must
        /// carry every column named below, since the DataRow indexer throws ArgumentException for
        /// an unknown column name. When p_zaman has a value, masrafmid is recomputed for that
        /// moment by fn_arac_masrafmid over conn. Otherwise it is read from the row. The kira and
        /// disariyakiralama contract objects are created only when their id columns are not null.
        /// </summary>
        public static AracBilgi AracBilgiYukle (DataRow rowArac, NpgsqlConnection conn, DateTime? p_zaman = null)
        { 
            AracBilgi araci = new AracBilgi();
            
            araci.aracId = MyFunctions.TamSayiOlarak(rowArac["aracid"]);
            araci.plaka = MyFunctions.MetinOlarak(rowArac["plaka"]);
            araci.istiap = MyFunctions.OndalikSayiOlarak(rowArac["istiap"]);
            // yas is derived from the clock, as the current calendar year minus the model column,
            // so the same row gives a larger value each new year.
            araci.yas = DateTime.Now.Year - MyFunctions.TamSayiOlarak(rowArac["model"]);
            araci.mulkiyet = MyFunctions.MetinOlarak(rowArac["mulkiyet"]);
            araci.mulkiyetAdi = MyFunctions.MetinOlarak(rowArac["mulkiyetadi"]);
            araci.ruhsatSeriNo = MyFunctions.MetinOlarak(rowArac["ruhsat_serino"]);
            araci.motorNo = MyFunctions.MetinOlarak(rowArac["motorno"]);
            araci.sasiNo = MyFunctions.MetinOlarak(rowArac["sasino"]);
            araci.kantaragirligi = MyFunctions.TamSayiOlarak(rowArac["kantaragirligi"]);
            araci.yolcuSayisi = MyFunctions.TamSayiOlarak(rowArac["yolcusayisi"]);
            // A missing ozmaldurum becomes -1 so it stays distinct from any stored value such as
            // 0.
            if (Convert.IsDBNull(rowArac["ozmaldurum"]))
                araci.ozmaldurum = -1;
            else
                araci.ozmaldurum = MyFunctions.TamSayiOlarak(rowArac["ozmaldurum"]);
            // A null kiralikdurum maps to Yok; any other integer is cast directly, and a C# enum
            // cast accepts numbers that match no named member.
            if (Convert.IsDBNull(rowArac["kiralikdurum"]))
                araci.KiralikDurum = Sabitler.AracKiralikDurmlari.Yok;
            else
                araci.KiralikDurum = (Sabitler.AracKiralikDurmlari)Convert.ToInt32(rowArac["kiralikdurum"]);

            // ozmaldurumAdi is set to null explicitly on DBNull instead of going through
            // MetinOlarak.
            if (Convert.IsDBNull(rowArac["ozmaldurumadi"]))
                araci.ozmaldurumAdi = null;
            else
                araci.ozmaldurumAdi = MyFunctions.MetinOlarak(rowArac["ozmaldurumadi"]);
            // kiraliksirketcarikodu is nullable, so a missing value stays null rather than
            // becoming 0.
            araci.kiraliksirketcarikodu = rowArac["kiraliksirketcarikodu"] != DBNull.Value ? Convert.ToInt32(rowArac["kiraliksirketcarikodu"]) : (int?)null;
            araci.aracCinsId = MyFunctions.TamSayiOlarak(rowArac["araccinsid"]);
            araci.aracCinsAdi = MyFunctions.MetinOlarak(rowArac["araccinsadi"]);
            araci.aracMarkaAdi = MyFunctions.MetinOlarak(rowArac["aracmarkaadi"]);
            araci.aracAltMarkaAdi = MyFunctions.MetinOlarak(rowArac["aracaltmarkaadi"]);
            // aracOgsSinifId, romorktakar, arackullsekilid and talepAracTipId follow the same
            // pattern: DBNull gives null, anything else is converted to an int.
            araci.aracOgsSinifId = !Convert.IsDBNull(rowArac["aracogssinifid"]) ? Convert.ToInt32(rowArac["aracogssinifid"]) : (int?)null;
            // sirket is kept nullable so a vehicle with no company reads as null.
            if (Convert.IsDBNull(rowArac["sirket"]))
                araci.sirket = null;
            else
                araci.sirket = Convert.ToInt32(rowArac["sirket"]);
            araci.aracSirketAdi = MyFunctions.MetinOlarak(rowArac["sirketadi"]);
            araci.aracTurId = MyFunctions.TamSayiOlarak(rowArac["aracturid"]);
            araci.romorktakar = !Convert.IsDBNull(rowArac["romorktakar"]) ? MyFunctions.TamSayiOlarak(rowArac["romorktakar"]) : (int?)null;
            araci.gps_cihazid = MyFunctions.MetinOlarak(rowArac["gps_cihazid"]);
            araci.gps_hatno = MyFunctions.MetinOlarak(rowArac["gps_hatno"]);
            araci.arackullsekilid = !Convert.IsDBNull(rowArac["arackullsekilid"]) ? MyFunctions.TamSayiOlarak(rowArac["arackullsekilid"]) : (int?)null;
            araci.talepAracTipId = !Convert.IsDBNull(rowArac["taleparactipid"]) ? MyFunctions.TamSayiOlarak(rowArac["taleparactipid"]) : (int?)null;
            araci.talepAracTipAdi = MyFunctions.MetinOlarak(rowArac["taleparactipadi"]);
            araci.ruhsattckimlikno = MyFunctions.MetinOlarak(rowArac["ruhsat_tckimlikno"]);
            araci.ruhsatvergikimlikno = MyFunctions.MetinOlarak(rowArac["ruhsat_vergikimlikno"]);
            // Without a time, masrafmid and aracMasrafMAdi both come from the current view row.
            if (! p_zaman.HasValue)
            {
                    if (Convert.IsDBNull(rowArac["masrafmid"]))
                        araci.masrafmid = null;
                    else
                        araci.masrafmid = Convert.ToInt32(rowArac["masrafmid"]);
                    araci.aracMasrafMAdi = MyFunctions.MetinOlarak(rowArac["masrafmadi"]);
            }
            else
            {



                // The time is turned into a SQL literal by MyFunctions.SQLTarihSaat with the same
                // extra arguments that AracZimmetSorgula and yenidenSatinAl use.
                String swhere = MyFunctions.SQLTarihSaat(p_zaman, 1, "null", 0);
                // fn_arac_masrafmid gets the vehicle id and the time literal, and only the first
                // column of its first row is read; in this branch aracMasrafMAdi is not assigned.
                DataTable tbSelect = MyDBUtils.GetAsTable(
                         string.Format("SELECT * from fn_arac_masrafmid({0},{1}) ",
                                        araci.aracId, swhere), conn);
                // Rows[0] assumes the function returns at least one row; an empty result would
                // throw IndexOutOfRangeException.
                if (Convert.IsDBNull(tbSelect.Rows[0][0]))
                    araci.masrafmid = null;
                else
                    araci.masrafmid = Convert.ToInt32(tbSelect.Rows[0][0]);
            }


            // karMerkezAdi is filled only when karmerkezid is present; otherwise both stay unset
            // or null.
            if (Convert.IsDBNull(rowArac["karmerkezid"]))
                araci.karmerkezid = null;
            else
            {
                araci.karmerkezid = MyFunctions.TamSayiOlarak(rowArac["karmerkezid"]);
                araci.karMerkezAdi = MyFunctions.MetinOlarak(rowArac["karmerkezadi"]);
            }
            // kmSapmasi is read as a nullable decimal, so a missing value is null rather than
            // zero.
            if (Convert.IsDBNull(rowArac["kmsapmasi"]))
                araci.kmSapmasi = null;
            else
                araci.kmSapmasi = Convert.ToDecimal(rowArac["kmsapmasi"]);

            // bolgeid uses the same null-or-int pattern as karmerkezid.
            if (Convert.IsDBNull(rowArac["bolgeid"]))
                araci.bolgeid = null;
            else
                araci.bolgeid = MyFunctions.TamSayiOlarak(rowArac["bolgeid"]);

            araci.kiraliksirketcarikodu = rowArac["kiraliksirketcarikodu"] != DBNull.Value ? Convert.ToInt32(rowArac["kiraliksirketcarikodu"]) : (int?)null;
            // Unlike the other integer columns, aracgorevtipid is read with -1 as a second
            // argument to TamSayiOlarak.
            araci.aracGorevTipId = MyFunctions.TamSayiOlarak(rowArac["aracgorevtipid"], -1);
            //kiralık arac çalışma sekli
            if (Convert.IsDBNull(rowArac["kirasozlesmeid"]))
            {
                // With no kirasozlesmeid, both the id and the nested contract are null, so callers
                // should check kiraSozlesmesi for null before using it.
                araci.kirasozlesmeid = null;
                araci.kiraSozlesmesi = null;
            }
            else
            {
                // The nested AracSozlesme is filled from the kira-prefixed columns of the same
                // row; no extra query is made.
                araci.kirasozlesmeid = MyFunctions.TamSayiOlarak(rowArac["kirasozlesmeid"]);
                araci.kiraSozlesmesi = new AracSozlesme();
                // kirsaSozlesmeId reuses the id just read and is converted back to int for the
                // contract object.
                araci.kiraSozlesmesi.kirsaSozlesmeId = Convert.ToInt32(araci.kirasozlesmeid);
                // aracId was set from the same row above, so the contract points back to this
                // vehicle.
                araci.kiraSozlesmesi.aracId = (int)araci.aracId;
                araci.kiraSozlesmesi.calismaSekli = Convert.ToString(rowArac["kiracalismasekli"]);
                araci.kiraSozlesmesi.fesihTarihi = MyFunctions.TarihOlarak(rowArac["kirafesihtarihi"]);
                araci.kiraSozlesmesi.kiraBedeli = MyFunctions.OndalikSayiOlarak(rowArac["kirakirabedeli"]);
                araci.kiraSozlesmesi.kiraBitisTarihi = MyFunctions.TarihOlarak(rowArac["kirabitistarihi"]);
                araci.kiraSozlesmesi.yakitOrani = MyFunctions.OndalikSayiOlarak(rowArac["kirayakitorani"]);
                araci.kiraliksirketcarikodu = rowArac["kiraliksirketcarikodu"] != DBNull.Value ? Convert.ToInt32(rowArac["kiraliksirketcarikodu"]) : (int?)null;
                araci.kiraSozlesmesi.pyssoforid = rowArac["pyssoforid"] != DBNull.Value ? Convert.ToInt32(rowArac["pyssoforid"]) : (int?)null;
                // The fare fields are wrapped in decimal?, but new decimal?(x) always has a value,
                // so they are never null after this block.
                araci.kiraSozlesmesi.seferUcreti = new decimal?(MyFunctions.OndalikSayiOlarak(rowArac["kiraseferucreti"]));
                araci.kiraSozlesmesi.soforseferucreti = new decimal?(MyFunctions.OndalikSayiOlarak(rowArac["kirasoforseferucreti"]));
                araci.kiraSozlesmesi.muavinseferucreti = new decimal?(MyFunctions.OndalikSayiOlarak(rowArac["kiramuavinseferucreti"]));
            }
            // Builds the second contract from the dkira-prefixed columns in the same way as above;
            // yakitOrani is not set on this one.
            if (Convert.IsDBNull(rowArac["disariyakiralamasozlesmeid"]))
            {
                araci.disariyakiralamasozlesmeid = null;
                araci.DisariyaKiralamaSozlesmesi = null;
            }
            else
            {
                // The contract is created only when disariyakiralamasozlesmeid is not null;
                // otherwise DisariyaKiralamaSozlesmesi stays null.
                araci.disariyakiralamasozlesmeid = MyFunctions.TamSayiOlarak(rowArac["disariyakiralamasozlesmeid"]);
                araci.DisariyaKiralamaSozlesmesi = new AracSozlesme();
                araci.DisariyaKiralamaSozlesmesi.kirsaSozlesmeId = Convert.ToInt32(araci.disariyakiralamasozlesmeid);
                araci.DisariyaKiralamaSozlesmesi.aracId = (int)araci.aracId;
                araci.DisariyaKiralamaSozlesmesi.calismaSekli = Convert.ToString(rowArac["dkiracalismasekli"]);
                araci.DisariyaKiralamaSozlesmesi.fesihTarihi = MyFunctions.TarihOlarak(rowArac["dkirafesihtarihi"]);
                araci.DisariyaKiralamaSozlesmesi.kiraBedeli = MyFunctions.OndalikSayiOlarak(rowArac["dkirakirabedeli"]);
                araci.DisariyaKiralamaSozlesmesi.kiraBitisTarihi = MyFunctions.TarihOlarak(rowArac["dkirabitistarihi"]);
                // pyssoforid is the one nullable field here; it reads dkirapyssoforid and keeps
                // null when the column is DBNull.
                araci.DisariyaKiralamaSozlesmesi.pyssoforid = rowArac["dkirapyssoforid"] != DBNull.Value ? Convert.ToInt32(rowArac["dkirapyssoforid"]) : (int?)null;
                araci.DisariyaKiralamaSozlesmesi.seferUcreti = new decimal?(MyFunctions.OndalikSayiOlarak(rowArac["dkiraseferucreti"]));
                araci.DisariyaKiralamaSozlesmesi.soforseferucreti = new decimal?(MyFunctions.OndalikSayiOlarak(rowArac["dkirasoforseferucreti"]));
                araci.DisariyaKiralamaSozlesmesi.muavinseferucreti = new decimal?(MyFunctions.OndalikSayiOlarak(rowArac["dkiramuavinseferucreti"]));
            }
            return araci;
        }

        /// <summary>
        /// Asks fn_arac_zimmet_sorgula for p_bagliaracid of the given vehicle at the given time. It
        /// returns -1 when the function yields no rows or a null first value.
        /// </summary>
        public static int AracZimmetSorgula(int aracid, DateTime zaman, NpgsqlConnection con)
        {
            DataTable tbll = MyDBUtils.GetAsTable(
                        string.Format("select p_bagliaracid from fn_arac_zimmet_sorgula ({0}, {1})",
                                        aracid, MyFunctions.SQLTarihSaat(zaman, 1, "null", 0)), con);
            // Only the first row is used if several come back; the function decides their order.
            if (tbll.Rows.Count > 0 && !Convert.IsDBNull(tbll.Rows[0][0]))
                return Convert.ToInt32(tbll.Rows[0][0]);
            return -1;

        }

        public static string AracListYetkiKosul(string pIslogid)
        {
            return "";
        }
        //plaka ile IDsi bilinmeyen araclari araclardan sorguluyor
        public static int PlakadanAracIdBul(string strPlaka, int tamPlaka, NpgsqlConnection cnn)
        {
            // The exact-match query runs first and skips rows whose mulkiyet is 'P'.
            DataTable tbl = MyDBUtils.GetAsTable(
                "SELECT aracid FROM araclar WHERE  mulkiyet <> 'P' AND plaka = " + MyFunctions.EscapeText(strPlaka), cnn);
            if (tbl == null || tbl.Rows.Count == 0)
            {
                // A tamPlaka of 1 means exact match only; any other value allows the substring
                // fallback below.
                if (tamPlaka == 1)
                    return -1;
                // The fallback wraps strPlaka in % on both sides. For example, strPlaka "34" with
                // tamPlaka 0 and three rows containing "34" returns -2, while exactly one such row
                // returns its aracid.
                DataTable tblal = MyDBUtils.GetAsTable(
                "SELECT aracid FROM araclar WHERE mulkiyet <> 'P' AND plaka LIKE " + MyFunctions.EscapeText( "%" +strPlaka+"%"),cnn);
                // Results map as follows: no rows gives -1, several rows give -2, and one row
                // gives its id.
                if (tblal == null || tblal.Rows.Count == 0) return -1;
                if (tblal.Rows.Count > 1) return -2;
                return Convert.ToInt32(tblal.Rows[0][0]);
            }
            // Several exact matches give -2 right away, without trying the substring search.
            if (tbl.Rows.Count > 1) return -2;
            return Convert.ToInt32(tbl.Rows[0][0]);
        }

        //plaka ile IDsi bilinmeyen araclari pys_araclardan sorguluyor
        //OZEL ARACLARDA SORGULAMA YAPILMIYOR
        public static int PlakadanPysAracIdBul(string strPlaka, int tamPlaka, NpgsqlConnection cnn)
        {
            // Same exact-then-substring search and the same -1/-2 codes as PlakadanAracIdBul, but
            // on pys_araclar, returning pysaracid, with no mulkiyet filter.
            DataTable tbl = MyDBUtils.GetAsTable(
                "SELECT pysaracid FROM pys_araclar WHERE plaka = " + MyFunctions.EscapeText(strPlaka), cnn);
            if (tbl == null || tbl.Rows.Count == 0)
            {
                // With tamPlaka 1, an exact-match miss returns -1 at once.
                if (tamPlaka == 1)
                    return -1;
                DataTable tblal = MyDBUtils.GetAsTable(
                "SELECT pysaracid FROM pys_araclar WHERE plaka LIKE " + MyFunctions.EscapeText( "%" + strPlaka + "%"), cnn);
                if (tblal == null || tblal.Rows.Count == 0) return -1;
                if (tblal.Rows.Count > 1) return -2;
                return Convert.ToInt32(tblal.Rows[0][0]);
            }
            if (tbl.Rows.Count > 1) return -2;
            return Convert.ToInt32(tbl.Rows[0][0]);
        }
        //araclarKademeliDegerlerinden Kademe ID bulunuyor
        public static string GetAracTuruKDId(string pAracTuruId, NpgsqlConnection cnn)
        {
            // Returns the kademedegerid of the top-level entry (kademeid 0) whose degerid is
            // pAracTuruId, or null. Convert.ToInt64 throws FormatException for non-numeric text.
            if (pAracTuruId == null || pAracTuruId == "")
                return null;

            DataTable tbl = MyDBUtils.GetAsTable(
                    "select kademedegerid from arac_list_kademe_deger kd WHERE kademeid =0 and degerid=" + Convert.ToInt64(pAracTuruId), cnn);
            // With no ORDER BY, if several rows match, which one comes first is up to the
            // database.
            if (tbl.Rows.Count > 0)
            {
                return Convert.ToString(tbl.Rows[0][0]);
            }
            return null;
        }
        //araclarKademeliDegerlerinden Kademe ID bulunuyor
        public static string GetAracCinsiKDId(string pAracTuruId, string pAracCinsiId, NpgsqlConnection cnn)
        {
            // Resolves a level-1 entry under its level-0 parent. Each nested subquery yields the
            // parent's kademedegerid, which must equal the child's ustkademedegerid.
            if (pAracCinsiId == null || pAracCinsiId == "" || pAracTuruId == null || pAracTuruId == "")
                return null;

            // PostgreSQL raises an error if a scalar subquery used with = returns more than one
            // row, so a duplicate parent entry makes this query fail rather than return null.
            DataTable tbl = MyDBUtils.GetAsTable(
                @"select kademedegerid from arac_list_kademe_deger kd 
                WHERE kademeid = 1 and degerid = " + Convert.ToInt64(pAracCinsiId) +
                                            @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                                            WHERE kademeid = 0 and degerid= " + Convert.ToInt64(pAracTuruId) + ")", cnn);
            if (tbl.Rows.Count > 0)
            {
                return Convert.ToString(tbl.Rows[0][0]);
            }
            return null;
        }



        //araclarKademeliDegerlerinden Kademe ID bulunuyor
        public static string GetAracMarkaKDId(string pAracTuruId, string pAracCinsiId, string pMarkaId, NpgsqlConnection cnn)
        {
            // Walks the chain 0 → 1 → 7. For example, turu 3, cinsi 5, marka 9: the innermost
            // query finds the (0,3) entry, say id 10; the next finds (1,5) with parent 10, say 22;
            // the outer query returns the (7,9) entry whose parent is 22.
            if (pAracCinsiId == null || pAracCinsiId == "" || pMarkaId == null || pMarkaId == "" || pAracTuruId == null || pAracTuruId == "")
                return null;

            DataTable tbl = MyDBUtils.GetAsTable(
                @"select kademedegerid from arac_list_kademe_deger kd 
                WHERE kademeid = 7 and degerid = " + Convert.ToInt64(pMarkaId) +
                                            @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                                            WHERE kademeid = 1 and degerid= " + Convert.ToInt64(pAracCinsiId) +
                                            @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                                            WHERE kademeid = 0 and degerid= " + Convert.ToInt64(pAracTuruId) + "))", cnn);
            // When any link in the chain is missing, the subquery gives NULL, no row matches, and
            // null is returned.
            if (tbl.Rows.Count > 0)
            {
                return Convert.ToString(tbl.Rows[0][0]);
            }
            return null;
        }

        //araclarKademeliDegerlerinden Kademe ID bulunuyor
        public static string GetAracAltMaekaKDId(string pAracTurId, string pAracCinsiId, string pMarkaId, string pAltMarkaId, NpgsqlConnection cnn)
        {
            // All four ids must be non-empty, because the chain runs 0 → 1 → 7 → 8 and each
            // level's degerid comes from one argument.
            if (pAracCinsiId == null || pAracCinsiId == "" ||
                pAracTurId == null || pAracTurId == "" ||
                pMarkaId == null || pMarkaId == "" ||
                pAltMarkaId == null || pAltMarkaId == "")
                return null;

            // The nesting is one level deeper than GetAracMarkaKDId, with the kademeid 8 entry as
            // the outermost match.
            DataTable tbl = MyDBUtils.GetAsTable(
                @"select kademedegerid from arac_list_kademe_deger kd 
                WHERE kademeid = 8 and degerid = " + Convert.ToInt64(pAltMarkaId) +
                                            @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                                            WHERE kademeid = 7 and degerid = " + Convert.ToInt64(pMarkaId) +
                                            @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                                            WHERE kademeid = 1 and degerid= " + Convert.ToInt64(pAracCinsiId) +
                                            @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                                            WHERE kademeid = 0 and degerid= " + Convert.ToInt64(pAracTurId) + ")))", cnn);
                   
            if (tbl.Rows.Count > 0)
            {
                return Convert.ToString(tbl.Rows[0][0]);
            }
            return null;
        }



        //araclarKademeliDegerlerinden Kademe ID bulunuyor
        public static string GetKullSekliKDId(string pAracTuruId, string pAracCinsiId, string pKullSekliId, NpgsqlConnection cnn)
        {
            // Chain 0 → 1 → 2: the kademeid 2 entry is looked up under the tur/cins pair rather
            // than under a marka.
            if (pAracCinsiId == null || pAracCinsiId == ""
                || pKullSekliId == null || pKullSekliId == "" || pAracTuruId == null || pAracTuruId == "")
                return null;

            DataTable tbl = MyDBUtils.GetAsTable(
                @"select kademedegerid from arac_list_kademe_deger kd 
                WHERE kademeid = 2 and degerid = " + Convert.ToInt64(pKullSekliId) +
                                            @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                                            WHERE kademeid = 1 and degerid = " + Convert.ToInt64(pAracCinsiId) +
                                            @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                                            WHERE kademeid = 0 and degerid= " + Convert.ToInt64(pAracTuruId) + "))", cnn);
            if (tbl.Rows.Count > 0)
            {
                return Convert.ToString(tbl.Rows[0][0]);
            }
            return null;
        }

        //araclarKademeliDegerlerinden Kademe ID bulunuyor
        public static string GetAracTuruiKDId(
            string pAracTurId, string pAracCinsiId, string pKullSekliId, string pKasaTurId, NpgsqlConnection cnn)
        {

            // Chain 0 → 1 → 2 → 4; the kademeid 4 entry hangs under the kademeid 2 entry from
            // GetKullSekliKDId's chain.
            if (pAracCinsiId == null || pAracCinsiId == "" || pAracTurId == null || pAracTurId == ""
                || pKullSekliId == null || pKullSekliId == "" || pKasaTurId == null || pKasaTurId == "")
                return null;

            // Each argument goes through Convert.ToInt64 before it is appended, so non-numeric
            // text throws before any SQL is sent.
            DataTable tbl = MyDBUtils.GetAsTable(
                @"select kademedegerid from arac_list_kademe_deger kd 
                WHERE kademeid = 4 and degerid = " + Convert.ToInt64(pKasaTurId) +
                    @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                    WHERE kademeid = 2 and degerid = " + Convert.ToInt64(pKullSekliId) +
                        @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                        WHERE kademeid = 1 and degerid= " + Convert.ToInt64(pAracCinsiId) +
                            @" and ustkademedegerid = (select kademedegerid from arac_list_kademe_deger kd 
                            WHERE kademeid = 0 and degerid= " + Convert.ToInt64(pAracTurId) + ")))", cnn);
            if (tbl.Rows.Count > 0)
            {
                return Convert.ToString(tbl.Rows[0][0]);
            }
            return null;
        }

        /// <summary>
        /// Carries both the inputs and the results of AracDurumDenetle. The constructor sets the
        /// inputs and zeroes uyariSay, and the method then fills uyariSay and, when requested,
        /// tbUyari.
        /// </summary>
        public class AracDurumArgs
        {
            public int aracId;
            public int belgeUyariSeviye;
            public int alanOnay;
            public int mulkiyet;

            /// <summary>
            /// Output: after AracDurumDenetle this holds the number of rows returned by
            /// fn_arac_durum_denetle_rec.
            /// </summary>
            public int uyariSay;
            /// <summary>
            /// Input flag: only the value 1 asks AracDurumDenetle to store the result table in
            /// tbUyari.
            /// </summary>
            public int tabloAl;
            /// <summary>
            /// Set only when there is at least one row and tabloAl is 1; otherwise it keeps its
            /// earlier value, which is null on a new object.
            /// </summary>
            public DataTable tbUyari;
            /// <summary>
            /// The connection AracDurumDenetle queries through; it is taken as given and not opened
            /// or closed here.
            /// </summary>
            public NpgsqlConnection cnn;

            public AracDurumArgs(int aracId, int belgeUyariSeviye, int alanOnay, int mulkiyet, int tabloAl, NpgsqlConnection cnn)
            {
                this.aracId = aracId;
                this.belgeUyariSeviye = belgeUyariSeviye;
                this.alanOnay = alanOnay;
                this.mulkiyet = mulkiyet;
                uyariSay = 0;
                this.tabloAl = tabloAl;
                this.cnn = cnn;
            }
        }

        /// <summary>
        /// Runs fn_arac_durum_denetle_rec for the args and returns the row count. The method only
        /// writes fields of args, so the caller's object receives the results whether or not ref is
        /// used.
        /// </summary>
        public static int AracDurumDenetle(ref AracDurumArgs args)
        {
            NpgsqlConnection c = args.cnn;

            // The column list after the alias list is needed because PostgreSQL requires a column
            // definition list when a function returning a set of records is called in FROM. The
            // names and types here must match what the function actually returns.
            DataTable tbUyari = MyDBUtils.GetAsTable(@"SELECT * from fn_arac_durum_denetle_rec(" + 
                args.aracId.ToString() + "," + 
                args.belgeUyariSeviye.ToString()+ "," + 
                args.alanOnay.ToString()+ "," + 
                args.mulkiyet.ToString()+ @")
                                      list
                                       (
                                              aracid INTEGER, 
                                              uyaritipid VARCHAR, 
                                              uyaritipadi VARCHAR, 
                                              alanadi VARCHAR, 
                                              surelibelgeid INTEGER, 
                                              surelibelgetipid INTEGER, 
                                              surelibelgetipadi VARCHAR(400), 
                                              belgetarihi DATE, 
                                              songecerliliktarihi DATE, 
                                              uyarisuresi INTEGER, 
                                              pasifyapmasuresi INTEGER, 
                                              kalansure INTEGER, 
                                              pasifyapar INTEGER, 
                                              uyarivar INTEGER, 
                                              pasifyap INTEGER, 
                                              mesaj TEXT
                                      )        
                                    ", c);


            // uyariSay is always overwritten, even with 0, so values from a previous run do not
            // carry over.
            args.uyariSay = tbUyari.Rows.Count;
            if (args.uyariSay > 0 && args.tabloAl == 1)
            {
                args.tbUyari = tbUyari;
            }
            return args.uyariSay;

        }

        /// <summary>
        /// Clones one araclar row into a new row with a fresh aracid from araclar_seq and a plaka
        /// made unique by appending '*'. It rewrites the original row's alis/satis columns and
        /// saves both rows through the adapter inside a myDBUtils transaction. It then moves
        /// sureli_belgeler and type-1 dokuman_listesi rows whose type has satistatasi 0 to the new
        /// id, and returns the new id.
        /// </summary>
        public static int yenidenSatinAl(int aracId, NpgsqlConnection cnn)
        {
            // The adapter reads and later saves through cnn, while the sequence, plaka checks and
            // execSQL calls go through Genel.GenelStatic.myDBUtils.
            NpgsqlDataAdapter adapAraclar = new NpgsqlDataAdapter(
                                        new NpgsqlCommand("SELECT * FROM araclar WHERE aracid = " +
                                            System.Convert.ToInt32(aracId), cnn));
            // enj stays -1 only if the table has no column named aracid.
            int enj = -1;
            DataSet dsAraclar = new DataSet("dsAraclar");
            adapAraclar.Fill(dsAraclar);
            // The builder supplies the commands that Update uses to insert the new row and update
            // the changed original.
            NpgsqlCommandBuilder bldAraclar = NpgsqlHelper.GetBuilderWithGeneratedCommands(ref adapAraclar);
            // Rows[0] throws IndexOutOfRangeException if aracId matches no row.
            DataRow rowAractan = dsAraclar.Tables[0].Rows[0];
            // NewRow only creates the row with the table's schema; it is not part of the table
            // until Rows.Add further down.
            DataRow rowAracyen = dsAraclar.Tables[0].NewRow();

            for (int i = 0; i < dsAraclar.Tables[0].Columns.Count; i++)
            {
                if (dsAraclar.Tables[0].Columns[i].ColumnName == "aracid")
                {
                    // The id is taken from the sequence before the transaction starts, and
                    // PostgreSQL sequence values are not returned on rollback.
                    enj = Genel.GenelStatic.myDBUtils.seq_al("araclar_seq");
                    rowAracyen[i] = enj; 

                }
                else if (dsAraclar.Tables[0].Columns[i].ColumnName == "plaka")
                {
                    String plaka = rowAractan[i].ToString();
                    Boolean plakavar = true;
                    // At least one '*' is always added, and more are added while the candidate
                    // exists: "AB12" is tried as "AB12*", then "AB12**" if that is taken, and so
                    // on.
                    while (plakavar)
                    {
                        plaka += "*";
                        DataTable tbl = Genel.GenelStatic.myDBUtils.GetAsTable(
                            "select plaka from araclar where plaka = " + MyFunctions.EscapeText(plaka));
                        if (tbl.Rows.Count == 0)
                        {
                            plakavar = false;
                        }
                    }
                    rowAracyen[i] = plaka;
                }
                else
                {
                    // Every other column is copied as is, so the new row starts as an exact copy
                    // of the original apart from aracid and plaka.
                    rowAracyen[i] = rowAractan[i];
                }
            }
            // The copy gets ozmaldurum 2 and the original gets 0 just below.
            rowAracyen["ozmaldurum"] = 2;

            // bunu yaparken orijinalin columlarını birebir alıp üzeirnde değişiklik yapıtık.
            rowAractan["mulkiyet"] = "Ö";
            // The original row's alis columns receive its satis values, and the satis columns are
            // then cleared. The reads must come before the clears: alis_noterno, alis_tutari and
            // alis_noteryevmiye copy satis values that are set to DBNull a few lines later.
            rowAractan["ozmaldurum"] = 0;
            rowAractan["alis_plaka"] = DBNull.Value;
            rowAractan["alis_satici"] = DBNull.Value;
            rowAractan["alis_noterno"] = rowAractan["satis_noterno"];
            rowAractan["alis_notertarihi"] = rowAractan["satis_notertarihi"];
            rowAractan["alis_faturatarihi"] = rowAractan["satis_faturatarihi"];
            rowAractan["alis_faturano"] = rowAractan["satis_faturano"];
            rowAractan["alis_faturatutari"] = rowAractan["satis_faturatutari"];
            rowAractan["alis_km"] = DBNull.Value;
            rowAractan["alis_fizikitarih"] = DBNull.Value;
            rowAractan["alis_cekibelgeli"] = 0;
            rowAractan["alis_tutari"] = rowAractan["satis_piyasadegeri"];
            rowAractan["satis_alici"] = DBNull.Value;
            rowAractan["satis_noterno"] = DBNull.Value;
            rowAractan["satis_notertarihi"] = DBNull.Value;
            rowAractan["satis_faturatarihi"] = DBNull.Value;
            rowAractan["satis_faturano"] = DBNull.Value;
            rowAractan["satis_faturatutari"] = DBNull.Value;
            rowAractan["alis_piyasadegeri"] = DBNull.Value;
            rowAractan["satis_piyasadegeri"] = DBNull.Value;
            rowAractan["alis_noteryevmiye"] = rowAractan["satis_noteryevmiye"];
            rowAractan["satis_noteryevmiye"] = DBNull.Value;
            rowAractan["sirket"] = DBNull.Value;
            rowAractan["masrafmid"] = DBNull.Value;
            // The original row's eskiaracid points to the newly created id, linking the two
            // records.
            rowAractan["eskiaracid"] = enj;

            // yenisini uyduruyoruz
            rowAracyen["gps_cihazid"] = DBNull.Value;
            // The GPS columns are cleared on the copy only, so the original row keeps them.
            rowAracyen["gps_hatno"] = DBNull.Value;
            // The sirketici flags end up as satis_sirketici 1 on the copy, and alis_sirketici 1
            // with satis_sirketici 0 on the original.
            rowAracyen["satis_sirketici"] = 1;
            rowAractan["alis_sirketici"] = 1;
            rowAractan["satis_sirketici"] = 0;
            String swhere;
            // satis_notertarihi was copied from the original before it was cleared there, so the
            // original must have a value; Convert.ToDateTime on DBNull throws InvalidCastException
            // before the transaction starts.
            swhere = MyFunctions.SQLTarihSaat(System.Convert.ToDateTime(rowAracyen["satis_notertarihi"]), 1, "null", 0);

            rowAracyen.EndEdit();
            // Adding the row marks it Added, and the original is already Modified, so the single
            // Update call below inserts one row and updates the other.
            dsAraclar.Tables[0].Rows.Add(rowAracyen);
            try
            {
                Genel.GenelStatic.myDBUtils.start_transaction();
                adapAraclar.Update(dsAraclar);

                // Only sureli_belgeler rows whose type has satistatasi 0 move to the new id; the
                // others stay with the original aracId.
                Genel.GenelStatic.myDBUtils.execSQL(
                   @" update sureli_belgeler b
                            set aracid = " + enj + @" where b.aracid = " + System.Convert.ToString(aracId) +
                    @" and (select t.satistatasi from sureli_belge_tipleri t where t.surelibelgetipid = b.surelibelgetipid) = 0 ");

                // The same move is applied to dokuman_listesi rows with dokumantipid 1 whose
                // detail type has satistatasi 0.
                String strSQLCommand = string.Format(@"update dokuman_listesi d
                                set masterid = {0}
                                where d.masterid = {1}
                                and d.dokumantipid = {2}
                                and (select t.satistatasi from dokuman_tipleri_detay t 
                                        where d.dokumantipleridetayid  = t.dokumantipleridetayid) = 0
                                ",enj, aracId, 1);

                Genel.GenelStatic.myDBUtils.execSQL(strSQLCommand);

                Genel.GenelStatic.myDBUtils.commit();
            }
            catch (Exception ex)
            {
                // On failure, the work is rolled back and reported through HataDBUpdate, and enj
                // is still returned below even though no row with that id was saved.
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("İşlem yapılamadı \n" + ex.Message, "Kayıt Hatası", "AracUtils.yenidenSatinAl");
            }

            return enj;

        }



        /// <summary>
        /// Lists the type-1 documents of araclar rows for copying. Each row carries the masterid, a
        /// directory name from plaka with '*' replaced by '-', the stored file name, a target name
        /// and the type's dizin. The target name joins plaka, aracid, the detail type name with
        /// spaces as underscores, dokumanlisteid and the extension, e.g. "AB12*", 7, "X Y", 55,
        /// "pdf" gives "AB12-_7_X_Y_55.pdf". swhere is appended raw after the fixed filters, so it
        /// must begin with a connector such as "and". Rows with an empty type name or a null
        /// extension are left out.
        /// </summary>
        public static DataTable AracEvrakKopyala(string swhere, NpgsqlConnection cnn)
        {
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(
                string.Format(@"select dl.masterid, replace(a.plaka, '*', '-') as dizinadi,
                                                                                dl.dosyaadi dosya,
                                                                                replace(a.plaka, '*', '-') ||'_'|| a.aracid ||'_'||replace(dt.adi, ' ', '_') ||'_'|| dl.dokumanlisteid ||'.'|| dosyauzantisi dosyaadi, d.dizin
                                                                                from dokuman_listesi dl 
                                                                                left join dokuman_tipleri d on (d.dokumantipid = dl.dokumantipid)
                                                                                left join dokuman_tipleri_detay dt on (dl.dokumantipleridetayid = dt.dokumantipleridetayid)
                                                                                left join araclar a on (a.aracid = dl.masterid)
                                                                                where a.aracid is not null 
                                                                                and (dt.adi is not null and dt.adi <> '')
                                                                                and dl.dosyauzantisi is not null
                                                                                and dl.dokumantipid in (1) {0}
                                                                                order by a.aracid", swhere), cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            // Fill puts the single result set into Tables[0], which is returned even when it has
            // no rows.
            return ds.Tables[0];
        }



    }
}
