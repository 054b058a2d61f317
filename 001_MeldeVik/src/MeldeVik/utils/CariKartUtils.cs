/*
 * Reads cari account data from hesap_kartlari and hesaplar, computes balances from cari_har, and
 * deletes slips from cari_har and cari_har_fisi. HesapKartiBilgiAl builds a HesapKartiBilgi for
 * one card. Its LstHesap list is filled on first read by KartHesaplari, and GetDefHesap picks one
 * account per currency from it. The two CariFisSil methods differ in connection handling and
 * result convention. The instance one uses the Genel helper and returns 1 or -1; the static one
 * uses the passed connection, returns 0 and throws on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using prj1;
using prj1.utils;
using Npgsql;
using MeldeVik.muhasebe;
namespace MeldeVik.utils
{
    public class CariKartUtils
    {
        private Genel genel;
        /// <summary>
        /// Passed as the source name when CariFisSil logs a general failure.
        /// </summary>
        public String name = "CariUtils";

        public CariKartUtils(Genel p_genel)
        {
            this.genel = p_genel;
        }

        /// <summary>
        /// A code of -1 returns null, not an empty list. Any other code returns a list, empty when
        /// the card has no hesaplar rows.
        /// </summary>
        public static List<CariHesap> KartHesaplari(int hesapkartkodu, NpgsqlConnection conn)
        {
            if (hesapkartkodu == -1)
            {
                return null;
            }
            List<CariHesap> liste = new List<CariHesap>();
            DataTable oHesaplarTable = MyDBUtils.GetAsTable(
                "SELECT hesapid, hesapkodu, hesapkartkodu, parabirimi, sirket, defhesap FROM "
                + "hesaplar WHERE hesapkartkodu = " + System.Convert.ToString(hesapkartkodu),conn);
            foreach (DataRow oHesapRow in oHesaplarTable.Rows)
            {
                CariHesap hesap = new CariHesap();
                hesap.HesapKartKodu = Convert.ToInt32(oHesapRow["hesapkartkodu"]);
                hesap.HesapId = Convert.ToInt32(oHesapRow["hesapid"]);
                hesap.hesapKodu = Convert.ToString(oHesapRow["hesapkodu"]);
                hesap.paraBirimi = System.Convert.ToString(oHesapRow["parabirimi"]);
                hesap.sirket = MyFunctions.TamSayiOlarak(oHesapRow["sirket"], -1);
                // GetDefHesap treats an account as default only when defHesap equals 1.
                hesap.defHesap = MyFunctions.TamSayiOlarak(oHesapRow["defhesap"],0);
                liste.Add(hesap);
            }
            return liste;

        }

        /// <summary>
        /// Account whose HesapTipi the constructor fixes to cari; HesapKartKodu and HesapId read
        /// and write the inherited hesapKartKodu and hesapId fields.
        /// </summary>
        public class CariHesap : Hesap
        {
            public int HesapKartKodu
            {
                get { return hesapKartKodu; }
                set {hesapKartKodu = value; }
            }
            
            public CariHesap()
            {
                this.HesapTipi = prj1.utils.Sabitler.Muhasebe.HesapTipleri.cari;
            }

            public override int HesapId
            {
                get{ return hesapId; }
                set{hesapId = value;}
            }
        }

        public class HesapKartiBilgi
        {
            public String musteriKodu;
            public String hesapKartAdi;
            public String vd;
            public String vdNo;
            public int hesapKartKodu = -1;
            List<CariHesap> lstHesap;
            public List<CariHesap> LstHesap
            {
                get
                {
                    // Loaded once on first read. While hesapKartKodu is still -1, KartHesaplari
                    // returns null, so the getter returns null and tries again on every read.
                    if (lstHesap==null)
                    {
                        lstHesap = KartHesaplari(this.hesapKartKodu,Genel.GenelStatic.myDBUtils.GetConn());
                    }
                    return lstHesap;
                }
                set
                {
                    lstHesap= value;
                }
            }

            /// <summary>
            /// Needs LstHesap to be non-null, so hesapKartKodu must be a real code. The first
            /// account in the currency with defHesap 1 wins. Otherwise, if exactly one account has
            /// the currency and tekHesapVarsaGetir is true, that account is returned; else null.
            /// Example: two USD accounts with no default give null.
            /// </summary>
            public CariHesap GetDefHesap(string parabirimi, bool tekHesapVarsaGetir)
            {
                int sayi = 0;
                foreach (CariHesap hesap in LstHesap)
                {
                    if  (hesap.paraBirimi == parabirimi && hesap.defHesap == 1)
                    {
                        return hesap;
                    }
                   else if  (hesap.paraBirimi == parabirimi)
                   {
                       // If the loop ends without finding a default, this has counted every
                       // account in the currency, because a default returns early.
                       sayi++;
                   }

                }
                if (sayi == 1 & tekHesapVarsaGetir)
                {
                    // Second pass returns the single account counted above.
                    foreach (CariHesap hesap in LstHesap)
                    {
                        if (hesap.paraBirimi == parabirimi)
                        {
                            return hesap;
                        }
                    }

                }
                return null;
            }
        }

       
        /// <summary>
        /// Returns null when no card has that code. The account list is not read here; it loads on
        /// first access to LstHesap.
        /// </summary>
        public static HesapKartiBilgi HesapKartiBilgiAl(int hesapKartKodu, NpgsqlConnection conn)
        {
            DataTable oTable = MyDBUtils.GetAsTable(
                          "select k.hesapkartkodu, k.hesapkartadi, k.musterikodu, k.vd, k.vdno "
                        + " from hesap_kartlari k " +
                          "where k.hesapkartkodu = " + hesapKartKodu.ToString(), conn);
            if (oTable.Rows.Count == 0)
            {
                return null;
            }
            DataRow oRow = oTable.Rows[0];
            return new HesapKartiBilgi()
            {
                hesapKartKodu = Convert.ToInt32(oRow["hesapkartkodu"])
               ,
                musteriKodu = Convert.ToString(oRow["musterikodu"])
                ,
                hesapKartAdi = Convert.ToString(oRow["hesapkartadi"])
                ,
                vd = Convert.ToString(oRow["vd"])
                ,
                vdNo = Convert.ToString(oRow["vdno"])
            };
        }


        /// <summary>
        /// Returns -1 when the function yields no row or a database null.
        /// </summary>
        public static int HesapIdBul(int p_CariKartId, string p_ParaBirimi, MyDBUtils p_myDBUtils)
        {
            int ret = -1;
            DataTable oTable = p_myDBUtils.GetAsTable("SELECT fn_hesapid_bul(" + Convert.ToString(p_CariKartId)
                                                  + "," + MyFunctions.EscapeText(p_ParaBirimi) + ")");
            if (oTable.Rows.Count == 0)
            {
                return ret;
            }
            ret = MyFunctions.TamSayiOlarak(oTable.Rows[0][0], ret);
            return ret;
        }

        /// <summary>
        /// Looks up by muhasebekodu, sirket and currency. -1 means no account and -2 means more
        /// than one, so a caller can tell a missing mapping from an ambiguous one.
        /// </summary>
        public static int HesapIdBul(String muhasebeKodu, String paraBirimi, int sirket,NpgsqlConnection pgConn)
        {
            DataTable hesaplar = MyDBUtils.GetAsTable(String.Format
                                                ( @"select hesapid from hesaplar h 
                                    where h.muhasebekodu = {0} 
                                        and sirket = {1} 
                                        and parabirimi = {2} "
                                              , MyFunctions.SQLEscapeText(muhasebeKodu, 1), sirket
                                              ,MyFunctions.SQLEscapeText(paraBirimi, 1))
                                              ,pgConn);
            if (hesaplar.Rows.Count == 0)
            {
                return -1;
            }
            if (hesaplar.Rows.Count > 1)
            {
                return -2;
            }
            return Convert.ToInt32(hesaplar.Rows[0][0]);
        }

        /// <summary>
        /// The balance is sum(alacak) minus sum(borc): alacak 500 and borc 200 give 300. A date
        /// bound applies only when non-null, both bounds are inclusive, and a non-null bound must
        /// be a boxed DateTime or the cast throws. With no matching rows the SQL sums are NULL, and
        /// a DBNull result returns 0.
        /// </summary>
        public static double BakiyeAl(int p_hesapid, int p_har_id, Object p_basl_tar, Object p_bitis_tar, Genel genel)
        {
            Object bakiye;
            String strCari_Har_id_kosul = "";
            if (p_har_id != 0)
            {
                strCari_Har_id_kosul = "  ";
            }
            if (p_basl_tar == null && p_bitis_tar == null)
            {
                bakiye = genel.myDBUtils.ExecScaler("SELECT sum(alacak) - sum(borc) as bakiye from cari_har WHERE hesapid = " + Convert.ToString(p_hesapid) + strCari_Har_id_kosul);
            }
            else if (p_basl_tar == null && p_bitis_tar != null)
            {
                bakiye = genel.myDBUtils.ExecScaler("SELECT sum(alacak) - sum(borc) as bakiye from cari_har WHERE hesapid = " + Convert.ToString(p_hesapid) + " and tarih <= " + MyFunctions.SQLTarihSaat((DateTime)p_bitis_tar, 1, "null",0) + strCari_Har_id_kosul);
            }
            else if (p_basl_tar != null && p_bitis_tar == null)
            {
                bakiye = genel.myDBUtils.ExecScaler("SELECT sum(alacak) - sum(borc) as bakiye from cari_har WHERE hesapid = " + Convert.ToString(p_hesapid) + " and tarih >= " + MyFunctions.SQLTarihSaat((DateTime)p_basl_tar, 1, "null",0) + strCari_Har_id_kosul);
            }
            else
            {
                bakiye = genel.myDBUtils.ExecScaler("SELECT sum(alacak) - sum(borc) as bakiye from cari_har WHERE hesapid = " + Convert.ToString(p_hesapid) + " and tarih >= " + MyFunctions.SQLTarihSaat((DateTime)p_basl_tar, 1, "null",0) + " and tarih <= " + MyFunctions.SQLTarihSaat((DateTime)p_bitis_tar, 1, "null",0) + strCari_Har_id_kosul);
            }

            return bakiye == DBNull.Value ? 0 : System.Convert.ToDouble(bakiye);
        }

        /// <summary>
        /// With transaction_kontrol 1 the delete runs in its own transaction; any other value
        /// leaves transaction control to the caller. Only the cari_har_fisi row is deleted. Returns
        /// 1 on success and -1 after logging through HataDBUpdate.
        /// </summary>
        public int CariFisSil(int CariHarFisId, int transaction_kontrol)
        {
            try
            {
                if (transaction_kontrol == 1)
                {
                    genel.myDBUtils.start_transaction();
                }
                String oSql = "DELETE FROM cari_har_fisi WHERE cariharfisid =" + System.Convert.ToString(CariHarFisId);
                genel.myDBUtils.execSQL(oSql);
                if (transaction_kontrol == 1)
                {
                    genel.myDBUtils.commit();
                }
                return 1;
            }
            catch (DBConcurrencyException DB_ex)
            {
                genel.myDBUtils.rollback();
                this.genel.HataDBUpdate(genel.ayarlar.iletiler.h_DBConcurrencyException + DB_ex.Message, "Hata", "CariUtils.CariFisSil");
                return -1;
            }
            catch (Exception)
            {
                // Here the rollback happens only when this call opened the transaction, and the
                // log uses a fixed message rather than the exception text.
                if (transaction_kontrol == 1)
                {
                    genel.myDBUtils.rollback();
                }
                this.genel.HataDBUpdate("Fiş Silinirken hata oluştu \n", "Silme Hatası", this.name);
                return -1;
            }
        }

        /// <summary>
        /// Fills only the card code, card name and customer code; r must carry the hesapkartkodu,
        /// hesapkartadi and musterikodu columns, and HesapId stays unset.
        /// </summary>
        public static CariHesap HesapBilgiYukle(DataRow r)
        {
            return new CariHesap()
            {
                HesapKartKodu = Convert.ToInt32(r["hesapkartkodu"])
                ,
                hesapKartAdi = Convert.ToString(r["hesapkartadi"]),
                musteriKodu = Convert.ToString(r["musterikodu"])
            };
        }

        public static CariHesap HesapBilgiAl(int HesapId, NpgsqlConnection conn)
        {
            // A non-null result that is not a CariHesap makes this cast throw
            // InvalidCastException.
            return (CariHesap) CariUtils.HesapBilgiAl(HesapId, conn);
        }

        /// <summary>
        /// Deletes the slip's cari_har rows before its cari_har_fisi row, in one transaction on
        /// conn, so both go or neither does. Returns 0. On any failure it rolls back and rethrows
        /// only the message, as MyException.
        /// </summary>
        public static int CariFisSil(int baslikId, NpgsqlConnection conn)
        {
            try
            {
                MyDBUtils.start_transaction(conn);
                MyDBUtils.execSQL(String.Format("DELETE FROM cari_har WHERE cariharfisid = {0} ", baslikId),
                                 conn);
                MyDBUtils.execSQL(String.Format("DELETE FROM cari_har_fisi WHERE cariharfisid = {0} ", baslikId),
                                 conn);
                MyDBUtils.commit(conn);
                return 0;
            }
            catch (Exception ex)
            {
                MyDBUtils.rollback(conn);
                throw new MyException(ex.Message);
            }
        }
    }
}
