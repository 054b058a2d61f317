/*
 * Wraps PostgreSQL access through Npgsql around one lazily opened shared connection, pb_cnn, plus
 * static overloads that do the same work on a connection the caller passes in. GetConn is the
 * entry point for the instance helpers. While baglandi is false it calls baglan, which opens
 * pb_cnn and runs setDonemDB to set the search path and application name, so later execSQL,
 * GetAsTable, ExecScaler and reader calls all run on that prepared connection. A single
 * transaction is kept in trans between start_transaction and commit or rollback. Query helpers
 * fill ADO.NET DataTables, and the static GetAsTable and AddToTable bind string parameters named
 * p1, p2 and so on.
 */
using System;
using Npgsql;
using System.Data;
using prj1.utils;
using System.Windows.Forms;

namespace prj1
{
    /// <summary>
    /// Every connection this class opens takes its connection string from genel.ayarlar.t_baglanti.
    /// </summary>
    public class MyDBUtils
    {

        /// <summary>
        /// db and donemdb are the first two schemas in the search path, with db ahead of donemdb,
        /// so an unqualified name found in both resolves to db; with these defaults the path is
        /// db1,db12008,pg_catalog.
        /// </summary>
        public string db = "db1";
	    public string donemdb = "db12008";
        public string donem = "2008";
        /// <summary>
        /// Shared connection that every instance helper reaches through GetConn; each successful
        /// baglan replaces it, and BaglantiKes or a failed baglan sets it to null.
        /// </summary>
        public NpgsqlConnection pb_cnn;
        public Genel genel;
        /// <summary>
        /// True only after baglan has opened pb_cnn; GetConn reconnects whenever it is false.
        /// </summary>
        public bool baglandi = false;
        /// <summary>
        /// Open transaction on pb_cnn, or null; start_transaction refuses to begin a second one
        /// while this is set.
        /// </summary>
        public NpgsqlTransaction trans;
        /// <summary>
        /// Passed as the source name in database error reports.
        /// </summary>
        public string Name = "myDBUtils";
        /// <summary>
        /// The first call, and the first call after BaglantiKes, opens and prepares pb_cnn through
        /// baglan. In MVC mode it throws before touching the connection, so code there must use its
        /// own connections with the static overloads.
        /// </summary>
        public NpgsqlConnection GetConn()
        {
            if (Genel.MVCApp) throw new Exception("MVC projelerde Genel üzerindeki bağlantı kullanılamaz !");
            if (!baglandi) baglan();
            return pb_cnn;
        }

        /// <summary>
        /// Opens a separate connection with the same search path and application name as pb_cnn.
        /// The caller owns it and must close it, and open or SQL errors propagate, unlike in
        /// YeniBaglanti.
        /// </summary>
        public NpgsqlConnection YeniBaglantiAl()
        {
            
            NpgsqlConnection cnn = new NpgsqlConnection(genel.ayarlar.t_baglanti);
            cnn.Open();
            setDonemDB(cnn, db, donemdb);
            return cnn;
        }

        /// <summary>
        /// Closes the given connection and always returns 0.
        /// </summary>
        public static int BaglantiTemizle(NpgsqlConnection c_)
        {
            c_.Close();
            c_ = null;

            return 0;
        }

        /// <summary>
        /// CLIENTNAME is read first, and when it is unset or empty the machine's host name is used,
        /// so the session's application_name becomes Atap2-.- followed by that name.
        /// </summary>
        public static void setDonemDB(NpgsqlConnection c_, string db, string donemdb)
        {
            
            string sify_ = System.Environment.GetEnvironmentVariable("CLIENTNAME");
            if (string.IsNullOrEmpty(sify_)) sify_ = System.Net.Dns.GetHostName();
            // The search path order decides which schema an unqualified table or function comes
            // from: db first, then donemdb, then pg_catalog.
            execSQL("set search_path to " + db + "," + donemdb + ",pg_catalog",c_);
            execSQL("SET application_name TO '" + string.Format("Atap2-.-{0}", sify_) + "'",c_);
			  
        }

        /// <summary>
        /// Same setup as the static overload, but on pb_cnn. baglan calls this right after setting
        /// baglandi, so the execSQL calls inside reach GetConn without triggering another connect.
        /// </summary>
        public void setDonemDB()
        {

            string sify_ = System.Environment.GetEnvironmentVariable("CLIENTNAME");
            if (string.IsNullOrEmpty(sify_)) sify_ = System.Net.Dns.GetHostName();

            execSQL("set search_path to " + db + "," + donemdb + ",pg_catalog");
            execSQL("SET application_name TO '" + string.Format("Atap2-.-{0}", sify_) + "'");
        }

        /// <summary>
        /// Runs the statement on the shared connection, connecting first if needed, and returns
        /// ExecuteNonQuery's count of affected rows.
        /// </summary>
        public int execSQL(string komut)
        {
            IDbCommand cmd; 
	        cmd = GetConn().CreateCommand();
	        cmd.CommandText = komut;
	        return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Same as above, on the connection passed in, which must already be open.
        /// </summary>
        public static int execSQL(string komut, NpgsqlConnection cnn)
        {
            IDbCommand cmd;
            cmd = cnn.CreateCommand();
            cmd.CommandText = komut;
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Begins a transaction on pb_cnn and keeps it in trans. Only one may be open per instance:
        /// a second call logs and throws instead of nesting. Returns 1 on success.
        /// </summary>
        public int start_transaction()
        {
            if (trans != null)
            {
                Genel.LogYazdir2("Zaten çalışmakta olan bir transaction mevcut", "TRANSACTION");
                throw new Exception("Lütfen devam Etmekte olan işlemi bekleyiniz !");
            }
            trans = GetConn().BeginTransaction();
            
            return 1;
        }

        /// <summary>
        /// Requires a transaction from start_transaction, because with trans null the Commit call
        /// throws a NullReferenceException. Clearing trans afterwards lets the next
        /// start_transaction go ahead.
        /// </summary>
        public int commit()
        {
            trans.Commit();
	        trans = null;
            return 1;
        }

        /// <summary>
        /// With no transaction open it only clears trans, so error handlers can call it without
        /// checking first.
        /// </summary>
        public int rollback()
        {
            if (trans != null) trans.Rollback();
            trans = null;
            return 1;
        }

        /// <summary>
        /// The static transaction helpers send plain START TRANSACTION, COMMIT and ROLLBACK text on
        /// the given connection and keep no state, so matching the calls on one connection is up to
        /// the caller; each returns 1.
        /// </summary>
        public static int start_transaction(NpgsqlConnection conn)
        {
            execSQL("START TRANSACTION", conn);

		    return 1;
        }

        public static int commit(NpgsqlConnection conn)
        {
	 	    execSQL("COMMIT", conn);
            return 1;
        }

        public static int rollback(NpgsqlConnection conn)
        {
 		    execSQL("ROLLBACK", conn);
            return 1;
        }

        /// <summary>
        /// Combo box item. ToString returns Anahtar, so a ComboBox without a DisplayMember lists
        /// the key, while Deger holds the longer key - name text.
        /// </summary>
        internal class ItemNesne
        {
            public string Anahtar;
            public string Deger;

            public override string ToString()
            {
                return Anahtar;
            }
             
        }

        /// <summary>
        /// Creates pb_cnn without opening it and leaves baglandi false. The first GetConn then goes
        /// through baglan, which builds and opens a fresh connection in its place.
        /// </summary>
        public MyDBUtils(Genel pGenel)        
        {
            /// BaŞlangıçta bağlantı kontrol Edilmez...
		    genel = pGenel;
            pb_cnn = new NpgsqlConnection(genel.ayarlar.t_baglanti);
		    baglandi = false;
        }

        /// <summary>
        /// Veri tabanına bağlanmayı sağlayan sınıf...
        /// </summary>
        public NpgsqlConnection baglan()
        {
            // Reconnects when not yet connected, or in MVC mode when pb_cnn has been cleared.
            if (!baglandi || (Genel.MVCApp && pb_cnn == null)) // başlangıçta baglandı = false olacaktır
            {
                try
                {
                    pb_cnn = new NpgsqlConnection(genel.ayarlar.t_baglanti);
                    pb_cnn.Open();
                    // baglandi is set before setDonemDB because that method goes through execSQL
                    // and GetConn; if it were set later, GetConn would call baglan again. trans is
                    // cleared because a new connection carries no transaction.
                    baglandi = true;
                    trans = null;
                    setDonemDB();
                }
                catch (Exception ex)
                {
                    // On failure the error is reported, pb_cnn becomes null and Application.Exit
                    // is requested. Application.Exit returns to its caller, so baglan returns null
                    // and baglandi stays false.
                    Genel.GenelStatic.HataDB("Veri tabanı bağlantı hatası \n" + ex.Message, "Bağlantı Hatası !", Name);
                    pb_cnn = null;
                    Application.Exit();
                }

            }
            return (pb_cnn);
        }

        /// <summary>
        /// Closes pb_cnn, ignoring any close error, and resets the state so the next GetConn opens
        /// a new connection; always returns 1.
        /// </summary>
        public int BaglantiKes()
        {
            try
            {
                if (pb_cnn != null) pb_cnn.Close();
            }
            catch { }
            baglandi = false;
            pb_cnn = null;
            return 1;
        }

        /// <summary>
        /// Like YeniBaglantiAl, but errors are reported instead of thrown. The returned connection
        /// may therefore be unopened, only partly prepared, or null if construction failed, so
        /// callers should check its State.
        /// </summary>
        public NpgsqlConnection YeniBaglanti()
        {
            NpgsqlConnection conn = null;
            
		    try
            {
                conn = new NpgsqlConnection(genel.ayarlar.t_baglanti);
        	    conn.Open();
                execSQL("set search_path to " + db + "," + donemdb + ",pg_catalog", conn);
                string sify_ = System.Environment.GetEnvironmentVariable("CLIENTNAME");
                if (string.IsNullOrEmpty(sify_)) sify_ = System.Net.Dns.GetHostName();
                // Here application_name also carries VT_SURUM and kullanici, laid out as
                // Atap2-<VT_SURUM>-<kullanici>-<client or host name>.
                execSQL(string.Format("SET application_name TO 'Atap2-{1}-{2}-{0}'", sify_, genel.ayarlar.VT_SURUM, genel.ayarlar.kullanici), conn);
            }
            catch (Exception ex)
            {
        	    Genel.GenelStatic.HataDB("Veri tabanı bağlantı hatası \n" + ex.Message, "Bağlantı Hatası !", Name);    
            }
		    return conn;
        }

        /// <summary>
        /// Reads the next value of the named sequence on the shared connection. nextval yields a
        /// bigint, so Convert.ToInt32 throws an OverflowException once the sequence passes
        /// Int32.MaxValue. The 0 branch applies only when no row comes back.
        /// </summary>
        public int seq_al(string seq_name)
        {
            IDbCommand cmd;
	        cmd = GetConn().CreateCommand();
	        cmd.CommandText = "SELECT nextval('"+seq_name+"')";

            DataTable dt = null;
            NpgsqlDataAdapter navAdapt = new NpgsqlDataAdapter((NpgsqlCommand) cmd);
            dt = new DataTable();
            navAdapt.Fill(dt);

            if (dt.Rows.Count > 0) return Convert.ToInt32(dt.Rows[0][0]);
            else return 0;
        }

        /// <summary>
        /// Static variant that draws the sequence value on the given connection.
        /// </summary>
        public static int SeqAl(string seq_name, NpgsqlConnection cnn)
        {
            DataTable dt = GetAsTable("SELECT nextval('"+seq_name+"')", cnn);
            if (dt.Rows.Count > 0) return Convert.ToInt32(dt.Rows[0][0]);
            else return 0;
        }

        /// <summary>
        /// Static variant that uses the shared connection of Genel.GenelStatic.myDBUtils.
        /// </summary>
        public static int SeqAlSt(string seq_name)
        {
            NpgsqlConnection cnn = Genel.GenelStatic.myDBUtils.GetConn();
            DataTable dt = GetAsTable("SELECT nextval('" + seq_name + "')", cnn);
            if (dt.Rows.Count > 0) return Convert.ToInt32(dt.Rows[0][0]);
            else return 0;
        }

        /// <summary>
        /// Returns the first column of the first row unchanged: DBNull when that value is SQL NULL
        /// and null when the query yields no rows, so callers do their own conversion.
        /// </summary>
        public object ExecScaler(string p_komut)
        {
            IDbCommand cmd;
	        cmd = GetConn().CreateCommand();
            cmd.CommandText = p_komut;
	        return cmd.ExecuteScalar();
        }

        /// <summary>
        /// The counter key is quoted into a call of fn_sayac_al with two null arguments, and
        /// sayac_al_artir calls fn_sayac_al_artir the same way. A NULL result makes Convert.ToInt32
        /// throw.
        /// </summary>
        public int sayac_al(string p_sayac)
        {
            IDbCommand cmd;
	        cmd = GetConn().CreateCommand();
	        cmd.CommandText = "SELECT fn_sayac_al('" + p_sayac + "',null,null)";
	        return Convert.ToInt32(cmd.ExecuteScalar());
        }

        public int sayac_al_artir(string p_sayac)
        {
            IDbCommand cmd;
            cmd = GetConn().CreateCommand();
            cmd.CommandText = "SELECT fn_sayac_al_artir('" + p_sayac + "',null,null)";
            return Convert.ToInt32(cmd.ExecuteScalar());
        }

        /// <summary>
        /// Both the new value and the key pass through MyFunctions.EscapeText before they are
        /// placed in the UPDATE text.
        /// </summary>
        public void setSayac(string p_anahtar, string p_deger)
        {
            execSQL("UPDATE sayaclar SET sayac = " + MyFunctions.EscapeText(p_deger) + " WHERE anahtar = " + MyFunctions.EscapeText(p_anahtar));
        }

        /// <summary>
        /// Server time from the shared connection, with fractional seconds included.
        /// </summary>
        public static DateTime GetDbDateTime()
        {
            return GetDbDateTime(null, 1);
        }

        public static DateTime GetDbDateTime(int msDahil)
        {
            return GetDbDateTime(null, msDahil);
        }

        /// <summary>
        /// A null conn falls back to the shared connection. msDahil 1 returns NOW() with fractions,
        /// and any other value truncates to whole seconds, so 10:15:30.482 becomes 10:15:30. Both
        /// queries yield one row, so Rows[0] exists.
        /// </summary>
        public static DateTime GetDbDateTime(NpgsqlConnection conn, int msDahil = 1)
        {
            if (conn == null) conn = Genel.GenelStatic.myDBUtils.GetConn();
            DataTable tb = null;
	        if (msDahil == 1) tb = GetAsTable("SELECT NOW()", conn);
	        else tb = GetAsTable("SELECT date_trunc('seconds' , now())", conn);
	
	        return Convert.ToDateTime(tb.Rows[0][0]);
        }


        /// <summary>
        /// kategoriId is passed to ekalanadi as quoted text, so 7 becomes '7', and the first column
        /// of the single result row is returned as a string.
        /// </summary>
        public string YeniEkAlan(int kategoriId)
        {
            IDbCommand cmd;
	        cmd = GetConn().CreateCommand();
	        cmd.CommandText = "SELECT ekalanadi('" + Convert.ToString(kategoriId) + "')";
	        IDataReader dr;
	        dr = cmd.ExecuteReader();
	        dr.Read();
	        string tmpStr = Convert.ToString(dr[0]);
	        dr.Close();
	        return tmpStr;
        }

        /// <summary>
        /// stokKodu is trimmed and bound as a parameter, so a null code throws before the query
        /// runs; an empty string is returned when no stock row matches.
        /// </summary>
        public string stokAdiBul(string stokKodu)
        {
            NpgsqlCommand cmd;
            cmd = GetConn().CreateCommand();
            
            cmd.CommandText = "SELECT stokAdi FROM stoklar where stokKodu = :stokkodu";
            cmd.Parameters.Add(new NpgsqlParameter("stokkodu", stokKodu.Trim()));
            NpgsqlDataReader dr;
            dr = cmd.ExecuteReader();
            if (dr.Read() == true)
            {
                string stradi = Convert.ToString(dr[0]);
                dr.Close();
                return stradi;
            }
            else
            dr.Close();
            return "";
        }

       /// <summary>
       /// On a match, returns the reader still open and already positioned on the first row, so the
       /// caller reads columns directly and must close it. When nothing matches, the reader is
       /// closed and null is returned. While the reader is open it occupies the shared connection.
       /// </summary>
       public NpgsqlDataReader stokBilgiAl(string stokKodu)
       {
           NpgsqlCommand cmd;
           cmd = GetConn().CreateCommand();

           cmd.CommandText = "SELECT * FROM stoklar where stokKodu = :stokkodu";
           cmd.Parameters.Add(new NpgsqlParameter("stokkodu", stokKodu.Trim()));
           NpgsqlDataReader dr;
           dr = cmd.ExecuteReader();
           if (dr.Read() == true)
           {
               return dr;
           }
           else
           dr.Close();
           return null;
       }

        /// <summary>
        /// Adds one item per currency row, ordered by name, to whatever items cB1 already holds. It
        /// takes pb_cnn from genel.myDBUtils directly rather than through GetConn, so no lazy
        /// connect or MVC check happens here. Always returns 0.
        /// </summary>
        public int CBParaBirimiYukle(ComboBox cB1)
        {
             NpgsqlCommand paraComd = this.genel.myDBUtils.pb_cnn.CreateCommand();
             paraComd.CommandText = "SELECT birimkodu, birimadi from para_birimleri  ORDER BY birimadi";
             ItemNesne itm;
             DataTable tabl = null;
             NpgsqlDataAdapter navAdapt = new NpgsqlDataAdapter(paraComd);
             tabl = new DataTable();
             navAdapt.Fill(tabl);
             foreach (DataRow rw in tabl.Rows)
             {
                 itm = new ItemNesne();
                 itm.Anahtar = Convert.ToString(rw["birimkodu"]);
                 // For example, key USD and name Dollar give the Deger text "USD - Dollar".
                 itm.Deger = Convert.ToString(rw["birimkodu"]) + " - " + Convert.ToString(rw["birimadi"]);
                 cB1.Items.Add(itm);
             }
             return 0;
        }

        /// <summary>
        /// Belirtilen SQL cümlesini çalıştırır ve 1. satırı döndürür
        /// </summary>
        /// <param name="SQL"></param>
        /// <returns></returns>
        public DataRow SatirAl(string SQL)
        {
            DataTable TB = null;
            try
            {
                TB = GetAsTable(SQL);
            }
            catch (Exception e)
            {
                // In MVC mode the error is rethrown at once. Otherwise the SQL, connection state
                // and session id are recorded through setDurumBilgi and LogYazdir2 before
                // rethrowing; reading the state calls GetConn, which can open a connection if none
                // is open.
                if (Genel.MVCApp) throw e;
                Genel.GenelStatic.setDurumBilgi(e.Message, "HATA", 3, e.Message, "ListUtils.ListItemYukle");
                Genel.GenelStatic.setDurumBilgi("Connection" + GetConn().State.ToString(), "HATA", 3, "Connection" + GetConn().State.ToString(), "ListUtils.ListItemYukle");
                Genel.GenelStatic.setDurumBilgi("SQL" + SQL, "HATA", 3, "SQL" + SQL, "MyDBUtils.SatirAl");
                Genel.GenelStatic.setDurumBilgi("Oturum Id : " + GuvenlikUtil.oturumid.ToString(), "HATA", 3, "Oturum Id : " + GuvenlikUtil.oturumid.ToString(), "MyDBUtils.SatirAl");
                
                Genel.LogYazdir2(e.Message);
                Genel.LogYazdir2("Konum : MyDBUtils.SatirAl");
                Genel.LogYazdir2("Connection : " + GetConn().State.ToString());
                Genel.LogYazdir2("Oturum Id : " + GuvenlikUtil.oturumid.ToString());
                Genel.LogYazdir2("SQL : " + SQL);
                Genel.LogAppInfo();
                throw e;
            }

            // Returns null for zero rows, and only the first of several rows.
            if (TB.Rows.Count > 0)
            {
                return TB.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// Belirtilen SQL cümlesini yine belirtilen bağlantıyı kullanarak çalıştırır ve 1. satırı döndürür 
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="cnn"></param>
        /// <returns></returns>
        public static DataRow SatirAl(string SQL, NpgsqlConnection cnn)
        {
            DataTable TB = null;

            try
            {
                // Uses the two-argument static GetAsTable, so an empty SQL yields an empty table
                // and a null result.
                TB = GetAsTable(SQL, cnn);
            }
            catch (Exception e)
            {
                if (Genel.MVCApp) throw e;
                throw e;
            }

            if (TB.Rows.Count > 0)
            {
                return TB.Rows[0];
            }

            return null;
        }


        /// <summary>
        /// Fills ds1 with one table per result set and returns the number of rows Fill added.
        /// </summary>
        public int GetAsDS(DataSet ds1, string SQL)
        {
            NpgsqlDataAdapter npgsAdapt = new NpgsqlDataAdapter(SQL, GetConn());
            return npgsAdapt.Fill(ds1);
        }

        /// <summary>
        /// The first result table is named tbName, and an existing table with that name receives
        /// the rows.
        /// </summary>
        public int GetAsDS(DataSet ds1, string SQL, string tbName)
        {
            NpgsqlDataAdapter npgsAdapt = new NpgsqlDataAdapter(SQL, GetConn());
            return npgsAdapt.Fill(ds1, tbName);
        }

        /// <summary>
        /// An empty or null SQL skips the query and returns a table with no columns or rows.
        /// </summary>
        public DataTable GetAsTable(string SQL)
        {
            NpgsqlDataAdapter npgsAdapt = new NpgsqlDataAdapter(SQL, GetConn());
            
            DataTable tmpTB = new DataTable();
            if (!string.IsNullOrEmpty(SQL)) npgsAdapt.Fill(tmpTB);
            return tmpTB;
        }

        /// <summary>
        /// Binds parameterList as p1, p2 and so on through the static overload, on the shared
        /// connection.
        /// </summary>
        public DataTable GetAsTable(string SQL, string[] parameterList)
        {
            return GetAsTable(SQL, GetConn(), parameterList);
        }

        /// <summary>
        /// A call with only SQL and a connection resolves to the non-params overload below, so this
        /// one runs only when parameters are given. Parameter i is bound as p(i+1): with {"5", ""}
        /// the SQL sees p1 as the text 5 and p2 as NULL.
        /// </summary>
        public static DataTable GetAsTable(string SQL, NpgsqlConnection cnn, params string[] parameterList)
        {
            NpgsqlDataAdapter npgsAdapt = new NpgsqlDataAdapter(SQL, cnn);
            
            for (int i = 0; i < parameterList.Length; i++)
            {
                // Empty strings and nulls both become DBNull, so an empty text value cannot be
                // passed.
                if (parameterList[i] == "" || parameterList[i] == null)
                {
                    npgsAdapt.SelectCommand.Parameters.Add(new NpgsqlParameter("p" + (i + 1).ToString(), Convert.DBNull));    
                }
                else
                {
                    // Sent untyped, as a literal would be, so PostgreSQL takes it as the type it is compared with.
                    npgsAdapt.SelectCommand.Parameters.Add(new NpgsqlParameter("p" + (i + 1).ToString(), NpgsqlTypes.NpgsqlDbType.Unknown) { Value = parameterList[i] });    
                }

                
            }

            DataSet tmpDS = new DataSet();
            try
            {
                // SQL must be non-empty here, because when the fill is skipped the DataSet has no
                // table for Tables[0]. Errors are logged together with the SQL, user and session
                // id, then rethrown.
                if (!string.IsNullOrEmpty(SQL)) npgsAdapt.Fill(tmpDS);
            }
            catch (Exception ex)
            {
                Genel.LogYazdir2(ex.Message + " - " + SQL + " (Konum - MyDBUtils.GetAsTable - Kullanıcı " + Ayarlar.kullanici_static + " - oturumid : "+ 
                    GuvenlikUtil.oturumid.ToString());
                Genel.GenelStatic.setDurumBilgi(ex.Message +" - "+ SQL, "HATA", 3, ex.Message +" - "+ SQL, "MyDBUtils.GetAsTable");
                throw ex;
            }
            // Only the first result table is returned.
            return tmpDS.Tables[0];
        }

        /// <summary>
        /// Plain variant with no parameters and no error logging; an empty SQL returns an empty
        /// table.
        /// </summary>
        public static DataTable GetAsTable(string SQL, NpgsqlConnection cnn)
        {
            NpgsqlDataAdapter npgsAdapt = new NpgsqlDataAdapter(SQL, cnn);
            
            DataTable tmpTB = new DataTable();
            if (!string.IsNullOrEmpty(SQL)) npgsAdapt.Fill(tmpTB);
            return tmpTB;
        }

        /// <summary>
        /// Appends rows to the caller's table instead of creating a new one. Fill adds any columns
        /// tb lacks, and when tb has a primary key it updates matching rows instead of adding them;
        /// without a key, 3 existing rows plus 2 fetched give 5. parameterList may be null;
        /// otherwise binding works as in GetAsTable.
        /// </summary>
        public static DataTable AddToTable(DataTable tb, string SQL, NpgsqlConnection cnn, string[] parameterList)
        {
            NpgsqlDataAdapter npgsAdapt = new NpgsqlDataAdapter(SQL, cnn);
            if (parameterList != null)
            {
                for (int i = 0; i < parameterList.Length; i++)
                {
                    if (parameterList[i] == "" || parameterList[i] == null)
                    {
                        npgsAdapt.SelectCommand.Parameters.Add(new NpgsqlParameter("p" + (i + 1).ToString(), System.Convert.DBNull));
                    }
                    else
                    {
                        npgsAdapt.SelectCommand.Parameters.Add(new NpgsqlParameter("p" + (i + 1).ToString(), NpgsqlTypes.NpgsqlDbType.Unknown) { Value = parameterList[i] });
                    }
                }
            }

            // An empty SQL leaves tb unchanged.
            if (!string.IsNullOrEmpty(SQL)) npgsAdapt.Fill(tb);
            return tb;
        }

        public static DataTable AddToTable(DataTable tb, string SQL, NpgsqlConnection cnn)
        {
            return AddToTable(tb, SQL, cnn, null);
        }

        public delegate void delgDBHata(Object sender);

        
    }
}
