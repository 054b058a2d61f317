/*
 * Reads SQL Server connection strings and other settings from the PostgreSQL table
 * dorlaria.dorlaria_params, passing the stored connection text through SifreUtils.SifreCoz before
 * use. The instance part keeps one SQL Server connection in pb_cnn, opened lazily and guarded by
 * the baglandi flag, and can drop it with BaglantiKes. The static part builds per-company
 * connections, reads the API host, caches currency codes and database names in process-wide
 * hashtables, and looks up an account's payment-plan days. It also fills a
 * DataGridViewComboBoxColumn from a SQL Server query.
 */
using System;
using System.Collections;
using System.Linq;
using prj1.utils;
using prj1;
using Npgsql;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace MeldeVik.dorlaria
{
    public class DorlariaUtils
    {
        /// <summary>
        /// Holds the shared connection; baglan sets it, and BaglantiKes sets it back to null.
        /// </summary>
        public SqlConnection pb_cnn;
        public Genel genel;
        /// <summary>
        /// Becomes true only after Open succeeds, so a failed attempt is retried on the next
        /// GetConn.
        /// </summary>
        public bool baglandi=false;
        /// <summary>
        /// Returns null when the lazy connect in baglan fails.
        /// </summary>
        public SqlConnection GetConn()
        {
            if (!baglandi)
                baglan();
            return pb_cnn;
        }
        /// <summary>
        /// Opens a separate connection on each call; unlike pb_cnn it is not tracked here, so the
        /// caller owns it and must close it.
        /// </summary>
        public SqlConnection GetNewConnection()
        {
            SqlConnection conn = new SqlConnection(cnnStr());
            conn.Open();
            return conn;
        }
        /// <summary>
        /// Always reads the company-0 row and returns null when that row is missing.
        /// </summary>
        public string cnnStr()
        {
            DataTable dt = Genel.GenelStatic.myDBUtils
                .GetAsTable(String.Format(@"select deger from dorlaria.dorlaria_params mp
                                                        where sirket = 0
                                                        and mp.parametre = 'DORLARIA14_BAGLANTI'"));
            if (dt.Rows.Count == 0) return null;
            return MeldeVik.utils.SifreUtils.SifreCoz(Convert.ToString(dt.Rows[0][0]));
        }
        /// <summary>
        /// Any exception from building or opening the connection is swallowed; pb_cnn stays null
        /// and baglandi stays false.
        /// </summary>
        public SqlConnection baglan()
        {
            if (!baglandi)
            {
                try
                {
                    pb_cnn = new SqlConnection(cnnStr());
                    pb_cnn.Open();
                    baglandi = true;
                }
                catch (Exception x){
                    pb_cnn = null;
                    return null;
                }
            }
            return pb_cnn;
        }

        /// <summary>
        /// Errors from Close are ignored, and it always returns 1; the next GetConn opens a new
        /// connection.
        /// </summary>
        public int BaglantiKes()
        {
            try
            {
                if (pb_cnn != null)
                    pb_cnn.Close();
            }
            catch { }
            baglandi = false;
            pb_cnn = null;
            return 1;
        }
        //------------------------------------------------------------
        public static DataTable MsSQLGetAsTable(String SQL, SqlConnection cnn)
        {
            SqlDataAdapter da = new SqlDataAdapter(SQL, cnn);
            DataTable dt = new DataTable();
            if (!string.IsNullOrEmpty(SQL)) //SQL cümlesi var ise DataTable a çek
                da.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Needs cnn to be open already; it returns the number of affected rows reported by
        /// ExecuteNonQuery.
        /// </summary>
        public static int MSSQLExecSQL(string komut, SqlConnection cnn)
        {
            SqlCommand cmd = cnn.CreateCommand();
            cmd.CommandText = komut;
            int result = cmd.ExecuteNonQuery();
            return result;
        }
        /// <summary>
        /// Reads the parameter through the PostgreSQL connection held by genel's myDBUtils.
        /// </summary>
        public static SqlConnection GetDorlariaSirketConnection(int sirket, Genel genel)
        {
            return GetDorlariaSirketConnection(sirket, genel.myDBUtils.GetConn());
        }
        /// <summary>
        /// The returned connection is not opened. It is null when no parameter row for sirket joins
        /// to a row in sirketler, and only the first row is used.
        /// </summary>
        public static SqlConnection GetDorlariaSirketConnection(int sirket, NpgsqlConnection conn)
        {
            DataTable dt = MyDBUtils.GetAsTable(@" select s.sirket, s.sirketadi, mp.deger from dorlaria.dorlaria_params mp, sirketler s 
                                        where mp.sirket = s.sirket and mp.parametre = 'DORLARIA14_BAGLANTI' 
                                        and mp.sirket = " + Convert.ToString(sirket), conn);
            if (dt.Rows.Count > 0)
                return new SqlConnection(MeldeVik.utils.SifreUtils.SifreCoz(Convert.ToString(dt.Rows[0]["deger"])));
            else return null;
        }
        /// <summary>
        /// Returns the raw API_HOST value for the company, or null if there is no such row.
        /// </summary>
        public static string GetDorlariaApiHost(int sirket, NpgsqlConnection conn)
        {
            DataTable dt = MyDBUtils.GetAsTable(@" select mp.deger from dorlaria.dorlaria_params mp 
                                        where mp.parametre = 'API_HOST' 
                                        and mp.sirket = " + Convert.ToString(sirket), conn);
            if (dt.Rows.Count > 0)
                return Convert.ToString(dt.Rows[0]["deger"]);
            else return null;
        }
        
        //---------------------------------
        static Hashtable hDorlariaParaBirimleri = null;
        /// <summary>
        /// Same cache as HDorlariaParaBirimleri; whichever runs first fills it, and that one's
        /// connection is used. Keys are currency codes, values are accounting system ids.
        /// </summary>
        public static Hashtable GetHashHDorlariaParaBirimleri(NpgsqlConnection conn)
        {
            if (hDorlariaParaBirimleri == null)
            {
                DataTable dt = MyDBUtils.GetAsTable("select b.birimkodu, b.mikroid from dorlaria.dorlaria_para_birimleri b", conn);
                hDorlariaParaBirimleri = new Hashtable();
                foreach (DataRow row in dt.Rows)
                {
                    // A repeated birimkodu overwrites the earlier entry, so the last row read
                    // wins.
                    hDorlariaParaBirimleri[Convert.ToString(row["birimkodu"])] = Convert.ToInt32(row["mikroid"]);
                }
            }
            return hDorlariaParaBirimleri;
        }
        public enum DorlariaParaBirimleri { TL=0, USD=1, EUR=3, GBP=17 }
        /// <summary>
        /// Reads through the global Genel.GenelStatic.myDBUtils instead of a passed connection.
        /// </summary>
        public static Hashtable HDorlariaParaBirimleri
        {
            get
            {
                if (hDorlariaParaBirimleri == null)
                {
                    DataTable dt = Genel.GenelStatic.myDBUtils.GetAsTable("select b.birimkodu, b.mikroid from dorlaria.dorlaria_para_birimleri b");
                    hDorlariaParaBirimleri = new Hashtable();
                    foreach (DataRow row in dt.Rows)
                    {
                        hDorlariaParaBirimleri[Convert.ToString(row["birimkodu"])] = Convert.ToInt32(row["mikroid"]);
                    }
                }
                return hDorlariaParaBirimleri;
            }
            // Assigning null makes the next read, from either accessor, reload the table.
            set { hDorlariaParaBirimleri = value; }
        }
        //-----------------------------------------------------------------------
        static Hashtable hDorlariaVeriTabanlari;
        /// <summary>
        /// Keys are boxed ints holding company numbers, so lookups must use an int rather than a
        /// string. This method and HDorlariaVeriTabanlari share one cache, and whichever runs first
        /// fills it.
        /// </summary>
        public static Hashtable GetHashHDorlariaVeriTabanlari(NpgsqlConnection conn)
        {
            if (hDorlariaVeriTabanlari == null)
            {
                DataTable dt = MyDBUtils.GetAsTable("select p.sirket, p.deger from dorlaria.dorlaria_params p where parametre = 'DORLARIA_VERITABANI'", conn);
                hDorlariaVeriTabanlari = new Hashtable();
                foreach (DataRow row in dt.Rows)
                {
                    hDorlariaVeriTabanlari[Convert.ToInt32(row["sirket"])] = Convert.ToString(row["deger"]);
                }
            }
            return hDorlariaVeriTabanlari;
        }
        public static Hashtable HDorlariaVeriTabanlari
        {
            get
            {
                // Uses the global DB utilities; once filled, the cache is never refreshed unless
                // the setter replaces it.
                if (hDorlariaVeriTabanlari == null)
                {
                    DataTable dt = Genel.GenelStatic.myDBUtils.GetAsTable("select p.sirket, p.deger from dorlaria.dorlaria_params p where parametre = 'DORLARIA_VERITABANI'");
                    hDorlariaVeriTabanlari = new Hashtable();
                    foreach (DataRow row in dt.Rows)
                    {
                        hDorlariaVeriTabanlari[Convert.ToInt32(row["sirket"])] = Convert.ToString(row["deger"]);
                    }
                }
                return hDorlariaVeriTabanlari;
            }
            set { hDorlariaVeriTabanlari = value; }
        }
        //-------------- SOME UTILITIES
        public static Nullable<int> GetDorlariaOdemePlaniGun(int sirket, String muhasebeKodu, NpgsqlConnection pgConn, SqlConnection msConn = null)
        {
            // Any failure returns null, which is the same result as a missing account, so callers
            // cannot tell the two apart.
            try
            {
                // A connection made here is not opened by GetDorlariaSirketConnection; Fill opens and
                // closes it.
                if (msConn == null)
                    msConn = GetDorlariaSirketConnection(sirket, pgConn);
                // The account code is passed through SQLEscapeText before being concatenated into
                // the query. The LEFT JOIN keeps accounts that have no matching plan.
                DataTable dt = MsSQLGetAsTable(@"SELECT cari_odemeplan_no, cari_unvan1, odp_adi, dbo.ODEME_PLANLARI.odp_ortgun
                            FROM [dbo].[CARI_HESAPLAR]
	                        LEFT JOIN dbo.ODEME_PLANLARI ON ODEME_PLANLARI.odp_no = cari_odemeplan_no
                            WHERE [dbo].[CARI_HESAPLAR].cari_muh_kod = " + MyFunctions.SQLEscapeText(muhasebeKodu, 1), msConn);
                if (dt.Rows.Count > 0)
                {
                    // A plan day count is returned as is. When odp_ortgun is NULL, the negated
                    // plan number is returned instead: plan 5 with no day count gives -5, and plan
                    // 0 gives 0.
                    if (Convert.IsDBNull(dt.Rows[0]["odp_ortgun"]))
                         return MyFunctions.TamSayiOlarak(dt.Rows[0]["cari_odemeplan_no"]) * -1; 
                    else
                        return MyFunctions.TamSayiOlarak(dt.Rows[0]["odp_ortgun"]);
                }
                else return null;
            }
            catch
            {
                return null;
            }
        }
        //----------------

        public static int ColListItemYukle(DataGridViewComboBoxColumn lB, string SQL, SqlConnection cnnList, int bosSatirEkle, string defDeger, int colSay, int sifirla, DbType degerTipi)
        {
            return ColListItemYukle(lB, SQL, cnnList, bosSatirEkle, defDeger, colSay, sifirla, degerTipi, DBNull.Value, true, null);
        }
        public static int ColListItemYukle(DataGridViewComboBoxColumn lB, string SQL, SqlConnection cnnList, int bosSatirEkle, string defDeger, int colSay, int sifirla, DbType degerTipi, object bosSatirDeger, bool BosSatirIcinDBTypeKullan, string[] parameterList)
        {
            prj1.utils.ListUtils.DBCombolistItem aa;
            SqlCommand cnnCmd = cnnList.CreateCommand();
            cnnCmd.CommandText = SQL;
            // Parameters are named by position as p1, p2 and so on, so the SQL must refer to @p1
            // and onward. An empty string is sent as NULL; for example, {"", "X"} binds p1=NULL
            // and p2='X'.
            if (parameterList != null && parameterList.Length > 0)
            {
                for (int i = 0; i < parameterList.Length; i++)
                {
                    if (parameterList[i] == "")
                        cnnCmd.Parameters.Add(new SqlParameter("p" + Convert.ToString(i + 1), DBNull.Value));
                    else
                        cnnCmd.Parameters.Add(new SqlParameter("p" + Convert.ToString(i + 1), parameterList[i]));
                }
            }

            int rVal = 0;
            DataTable dt = null;

            SqlDataAdapter da = new SqlDataAdapter(cnnCmd);
            dt = new DataTable();
            if (!string.IsNullOrEmpty(SQL)) //SQL cümlesi var ise DataTable a çek
                da.Fill(dt);

            // Without sifirla == 1, new items are appended after the existing ones.
            if (sifirla == 1 && lB != null)
                lB.Items.Clear();

            // Column 0 becomes the value and column 1 the text. Columns 2 and 3 are read only when
            // colSay is above 2 or 3, so a colSay of 4 needs at least four columns.
            foreach (DataRow row in dt.Rows)
            {
                aa = new ListUtils.DBCombolistItem();
                aa.Deger = row[0];
                aa.Metin = Convert.ToString(row[1]);
                if (colSay > 2) aa.str2 = Convert.ToString(row[2]);
                if (colSay > 3) aa.str3 = Convert.ToString(row[3]);
                lB.Items.Add(aa);
                // Counts query rows only; the optional blank row is not included.
                rVal++;

            }
            // The blank row is added last with the text "---" and is marked _isNull when its value
            // is null or DBNull.
            if (bosSatirEkle == 1)
            {
                aa = new ListUtils.DBCombolistItem();
                aa.DbNullKullan = BosSatirIcinDBTypeKullan;
                aa.Deger = bosSatirDeger;
                if (bosSatirDeger == null || bosSatirDeger == System.DBNull.Value)
                    aa._isNull = true;
                aa.Metin = "---";
                lB.Items.Add(aa);
            }

            // For DbType.String the column binds to StrDeger; every other type binds to Deger.
            if (degerTipi == DbType.String)
                lB.ValueMember = "StrDeger";
            else lB.ValueMember = "Deger";

            lB.DisplayMember = "Metin";
            return rVal;
        }
    }
}
