/*
 * Loads stock records and their rules from PostgreSQL through Npgsql, and removes a stock movement
 * header together with the rows that depend on it. StokBilgiAl and StokBilgiYukle fill a StokBilgi
 * from st_stoklar. On first property read, StokBilgi builds its SeriNoKayitKurallari, its
 * SeriNoZimmetKurallari and its property list, using the shared connection from Genel.GenelStatic.
 * SeriNoZimmetKurallari.ZimmetIcinUygunmu reduces the loaded rule list to a single
 * araczimmetKuralTipleri verdict for a vehicle, a person or an account card, asking the user
 * through a MessageBox when a rule yields uyari. StokHareketFisiSil performs its deletes and
 * resets inside one transaction opened on the caller's connection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Data;
using prj1.utils;
using MeldeVik.araclar;
using MeldeVik.personel;
using prj1;
using Npgsql;
using System.Windows.Forms;


/*
 * burayı dikkatli kullan. bunlar kuralları hesaplayan fonksiyonlar. 
 */ 
namespace MeldeVik.stok
{
    /// <summary>
    /// Holds only static methods and nested types, so it is used without creating an instance.
    /// </summary>
    public class StokUtils
    {
        #region asil stoklar - bağlı stoklar

        /// <summary>
        /// One row of st_bagli_stoklar, looked up by the pair (stStokId, seriNo). Construct it with
        /// that pair, then either call AsilStokYukle to read the asil fields, or set asilStStokId
        /// and asilSeriNo yourself before calling Insert or Update.
        /// </summary>
        public class StBagliStoklar
        {
            /// <summary>
            /// Id of the matched st_bagli_stoklar row. AsilStokYukle sets it to 0 when no row is
            /// found. Insert takes a new id from the sequence but does not write it back to this
            /// field.
            /// </summary>
            public int stBagliStokId;
            /// <summary>
            /// stStokId is half of the lookup key. asilStStokId is set to -1 by AsilStokYukle when
            /// nothing matches, so a negative value means no link was found.
            /// </summary>
            public int stStokId, asilStStokId;
            public string seriNo;
            public string asilSeriNo, asilStokKodu, asilStokAdi;

            public StBagliStoklar(int stStokId, string seriNo)
            {
                this.stStokId = stStokId;
                this.seriNo = seriNo;
            }

            /// <summary>
            /// Joins st_bagli_stoklar to st_stoklar on asilststokid, so the same query also returns
            /// the asil stock's code and name. Returns the link row id, or 0 when there is no row.
            /// Because the join is an inner join, a link whose asilststokid has no st_stoklar row
            /// is treated as missing.
            /// </summary>
            public int AsilStokYukle(NpgsqlConnection conn)
            {
                DataTable t =  MyDBUtils.GetAsTable(string.Format(@"SELECT bs.stbaglistokid, bs.ststokid, bs.serino, bs.asilststokid, bs.asilserino, bs.aktif,
                                            s.stokadi asilstokadi, s.stokkodu asilstokkodu
                                        FROM st_bagli_stoklar bs, st_stoklar s
                                        WHERE bs.asilststokid = s.ststokid
                                            and bs.ststokid = {0} and bs.serino = {1} ", this.stStokId, MyFunctions.EscapeText(this.seriNo, 1)), conn) ;
                
                
                  // Every field is reset here so that an instance reused after an earlier
                  // successful load does not keep stale asil values.
                  if (t.Rows.Count == 0)
                  {
                      stBagliStokId = 0;
                      asilStStokId = -1;
                      asilSeriNo = null;
                      asilStokKodu = null;
                      asilStokAdi = null;
                      return 0;
                  }

                // Only the first row is read. The query has no ORDER BY, so if several rows share
                // the key, which one is used is not fixed.
                DataRow r = t.Rows[0];
                stBagliStokId = MyFunctions.TamSayiOlarak(r["stbaglistokid"]);
                asilStStokId = MyFunctions.TamSayiOlarak(r["asilststokid"]);
                asilSeriNo = MyFunctions.MetinOlarak(r["asilserino"]);
                asilStokKodu = MyFunctions.MetinOlarak(r["asilstokkodu"]);
                asilStokAdi = MyFunctions.MetinOlarak(r["asilstokadi"]);
                return stBagliStokId;

            }

            /// <summary>
            /// Inserts a new link row with aktif = 1, an id from st_bagli_stoklar_seq, the user
            /// from Ayarlar.kullanici_static and now(). Returns whatever MyDBUtils.execSQL returns.
            /// asilStStokId and asilSeriNo must be set before calling.
            /// </summary>
            public int Insert(NpgsqlConnection conn)
            {
                
                return MyDBUtils.execSQL(string.Format(@"INSERT INTO st_bagli_stoklar(
                                        stbaglistokid, 
                                        ststokid, serino, 
                                        asilststokid, asilserino, aktif, 
                                        acuserkodu, aczaman)
                                VALUES (nextval('st_bagli_stoklar_seq') , 
                                        {0}, {1}, 
                                        {2}, {3}, 1, 
                                        {4}, now() ) ", 
                                        stStokId, MyFunctions.EscapeText(seriNo, 1), 
                                        asilStStokId, MyFunctions.EscapeText(asilSeriNo), 
                                        MyFunctions.EscapeText(Ayarlar.kullanici_static, 1)), conn) ;
            }

            /// <summary>
            /// Changes the asil stock and serial on the row that matches (stStokId, seriNo) and
            /// records deguserkodu and degzaman. The placeholders are numbered out of order: {0}
            /// and {1} are the key in the WHERE clause, and {2} and {3} are the new values.
            /// </summary>
            public int Update(NpgsqlConnection conn)
            {
                return MyDBUtils.execSQL(string.Format(@"UPDATE st_bagli_stoklar
                            SET asilststokid = {2}, 
                                asilserino = {3},
                                degzaman = now(),
                                deguserkodu = {4}
                            WHERE ststokid = {0}
                                AND serino = {1} ", this.stStokId, MyFunctions.EscapeText(this.seriNo, 1), 
                                                                   this.asilStStokId, MyFunctions.EscapeText(this.asilSeriNo),
                                                                    MyFunctions.EscapeText(Ayarlar.kullanici_static, 1) ), conn);
            }

            /// <summary>
            /// Checks whether the asil stock and serial pair has any st_stok_har movement. Returns
            /// 1 when count(*) is above zero and -1 otherwise. count(*) returns exactly one row
            /// even when nothing matches, so Rows[0][0] always exists.
            /// </summary>
            public int AsilStokUygunmu(NpgsqlConnection con)
            {
                int cnt = Convert.ToInt32(MyDBUtils.GetAsTable(string.Format(@"SELECT count(*) from st_stok_har WHERE ststokid = {0} and serino = {1} ", this.asilStStokId, MyFunctions.EscapeText(this.asilSeriNo)), con).Rows[0][0]);               
                if (cnt == 0) return -1;
                return 1;
            }

           
        }

        #endregion

        #region stokbilgiyukleme

        /// <summary>
        /// Reads one st_stoklar row by id and maps it with StokBilgiYukle. Returns null for an id
        /// of 0 or below without querying, and also null when no row exists.
        /// </summary>
        public static StokUtils.StokBilgi StokBilgiAl(int ststokid, NpgsqlConnection conn)
        {
            if (ststokid <= 0) return null ;

            // girisparabirimi is aliased to parabirimi because StokBilgiYukle reads that column
            // name. The select list must keep every column that StokBilgiYukle reads.
            DataTable t = MyDBUtils.GetAsTable(string.Format(@"SELECT ststokid, stokkodu, stokadi, girisbirimfiyat, birimid, girisparabirimi parabirimi, kdvorani, otvorani, serinotakip, 
                         baglistok , zimmetlerkenbirimfiyathesapla, defdepoadres, parcalikullanim
                  FROM st_stoklar WHERE ststokid = {0}", ststokid), conn);

            if (t.Rows.Count == 0) { return null; }

           return StokBilgiYukle(t.Rows[0]);
           
        }

        /// <summary>
        /// Returns the stock's st_stok_ozellikleri rows as StokOzellikleri objects. It returns
        /// null, not an empty list, for an id of 0 or below and when the stock has no rows, so
        /// callers must check for null.
        /// </summary>
        public static List<StokUtils.StokOzellikleri> StokOzellikAl(int ststokid, NpgsqlConnection conn)
        {
            if (ststokid <= 0) return null;

            DataTable t = MyDBUtils.GetAsTable(string.Format(@"SELECT ststokozellikid, ststokid, tanim, deger, tip, acuserkodu, aczaman, 
                       deguserkodu, degzaman
                 FROM st_stok_ozellikleri
                 WHERE ststokid = {0}", ststokid), conn);

            if (t.Rows.Count == 0) { return null; }

            List<StokOzellikleri> r= new List<StokOzellikleri>();

            foreach (DataRow row in t.Rows)
            {
                // The constructor has no stock id parameter, so StStokId on each object stays 0.
                // The tip integer is cast straight to StokOzellikTipleri, so a number with no
                // matching member still becomes an enum value, and TipAdi reports it as null.
                StokOzellikleri o = new StokOzellikleri(MyFunctions.TamSayiOlarak(row["ststokozellikid"]), MyFunctions.MetinOlarak(row["tanim"]), 
                                               MyFunctions.MetinOlarak(row["deger"]), (Sabitler.Stok.StokOzellikTipleri)MyFunctions.TamSayiOlarak(row["tip"],0)) ;
               
                r.Add(o);
            }
            return r ;
        }

        /// <summary>
        /// Same lookup as the id overload but by stokkodu. A null or empty code returns null
        /// without a query. The select list matches the id overload column for column, so
        /// StokBilgiYukle can read rows from either query.
        /// </summary>
        public static StokUtils.StokBilgi StokBilgiAl(string ststokKodu, NpgsqlConnection conn)
        {
            if (string.IsNullOrEmpty(ststokKodu)) return null;

            DataTable t = MyDBUtils.GetAsTable(string.Format(@"SELECT ststokid, stokkodu, stokadi, girisbirimfiyat, birimid, girisparabirimi parabirimi, kdvorani, 
                    otvorani, serinotakip, baglistok , zimmetlerkenbirimfiyathesapla, defdepoadres, parcalikullanim
                  FROM st_stoklar WHERE stokkodu = {0}", MyFunctions.EscapeText(ststokKodu, 1)), conn);

            if (t.Rows.Count == 0) { return null; }

            return StokBilgiYukle(t.Rows[0]);
        }
        /// <summary>
        /// Maps a row from either StokBilgiAl query into a StokBilgi. The row must contain every
        /// column read here, including the parabirimi alias, or the DataRow indexer throws. The
        /// rule objects and the property list are not loaded here; StokBilgi builds them on first
        /// access.
        /// </summary>
        public static StokUtils.StokBilgi StokBilgiYukle(DataRow r)
        {
            return new StokUtils.StokBilgi()
            {
                ststokid = MyFunctions.TamSayiOlarak(r["ststokid"]),
                stokKodu = Convert.ToString(r["stokkodu"]),
                stokAdi = Convert.ToString(r["stokadi"]),
                girisBirimFiyat = MyFunctions.OndalikSayiOlarak(r["girisbirimfiyat"]),
                birimId = MyFunctions.TamSayiOlarak(r["birimid"]),
                girisParaBirimi = MyFunctions.MetinOlarak(r["parabirimi"]),
                KDVOrani = MyFunctions.OndalikSayiOlarak(r["kdvorani"]),
                OTVOrani = MyFunctions.OndalikSayiOlarak(r["otvorani"]),
                seriNoTakip = MyFunctions.TamSayiOlarak(r["serinotakip"]),
                parcaliKullanim = MyFunctions.TamSayiOlarak(r["parcalikullanim"]),
                bagliStok = MyFunctions.TamSayiOlarak(r["baglistok"]),
                defDepoAdres = MyFunctions.MetinOlarak(r["defdepoadres"]),
                zimmetlerkenBirimFiyatHesapla = MyFunctions.TamSayiOlarak(r["zimmetlerkenbirimfiyathesapla"])

            };

        }


        #endregion

        /// <summary>
        /// Builds the full name of an st_kategoriler category by walking up through ustkategoriid.
        /// The recursive CTE starts at the given id with sira 1; each step up puts the parent's
        /// kategoriadi in front of the name so far and adds 1 to sira. The row with the highest
        /// sira has reached the top ancestor. Example: C (id 7) under B (id 3) under A (id 1) gives
        /// "C" at sira 1, "B C" at sira 2 and "A B C" at sira 3, and "A B C" is returned. It runs
        /// on the shared connection, not a caller-supplied one.
        /// </summary>
        public static string TamKategoriAdi(int katgId)
        {
            DataTable t = MyDBUtils.GetAsTable(String.Format(@"  WITH RECURSIVE aracgruptree as (
                      SELECT k.stkategoriid id, k.ustkategoriid ustid,  
                                          kategoriadi || '' as tanim, 1 sira
                              FROM st_kategoriler k WHERE k.stkategoriid = {0}
                          UNION 
                      SELECT ag.stkategoriid,   ag.ustkategoriid ,      
                                          ag.kategoriadi || ' ' || agt.tanim  as tanim, agt.sira+1 sira
                              FROM aracgruptree agt, st_kategoriler ag where agt.ustid = ag.stkategoriid)
                      SELECT id, ustid, tanim, sira  FROM aracgruptree a 
                      ORDER BY sira DESC LIMIT 1 "
                    , katgId.ToString()), Genel.GenelStatic.myDBUtils.GetConn());

            // An unknown id gives the anchor query no row, so the result is an empty string, not
            // null.
            if (t.Rows.Count == 0) return "";

            return Convert.ToString(t.Rows[0]["tanim"]);

        }
        

        public static decimal stokFiyatNul(int stDepoKodu, int stStokKodu, decimal miktar)
        {
            return 0.0m;
        }
        /// <summary>
        /// Counts the st_stok_har rows whose girisststokharid points at the given movement, and
        /// returns the count as a decimal. count(*) always returns one row, so when nothing matches
        /// the result is 0.
        /// </summary>
        public static decimal StokHarCikisSay(int stokHarId, NpgsqlConnection conn)
        {
            DataTable t = MyDBUtils.GetAsTable("select count(*) from st_stok_har h where h.girisststokharid = " + stokHarId, conn);
            if (t.Rows.Count == 0) return 0.0m;
            return MyFunctions.OndalikSayiOlarak(t.Rows[0][0]);
        }

        /// <summary>
        /// fisList de de çıkışların olup olmadığını kontrol eder
        /// </summary>
        public static int StokHarGirisIdBul(int stDepoId, int stStokId, Hashtable cikisMiktarList, int orjIndex, decimal miktar, NpgsqlConnection conn)
        {
            // önce giriş istenen depoda mevcut mu?
            DataTable t = MyDBUtils.GetAsTable(string.Format(@"SELECT h.ststokharid, h.kalan, h.girismiktar, h.cikismiktar FROM st_stok_har h, st_stok_har_baslik b 
                        where h.ststokharbaslikid = b.ststokharbaslikid
                        and h.girisstdepoid = {0} and ststokid = {1}  and girismiktar > 0 
                        order by b.islemzamani, b.ststokharbaslikid, h.ststokharid
                        ", stDepoId, stStokId), conn);

            // Goes through the depot's entry rows (girismiktar > 0) from oldest to newest, ordered
            // by the header's islemzamani and then by the ids. It returns the first entry whose
            // kalan plus its amount in cikisMiktarList reaches miktar, or 0 when none does.
            foreach (DataRow r in t.Rows)
            {
                int girisId = MyFunctions.TamSayiOlarak(r["ststokharid"]);
                decimal kalan = MyFunctions.OndalikSayiOlarak(r["kalan"]);
                // Hashtable values are unboxed with (decimal), so each value must be stored as a
                // boxed decimal; an int or double value would throw InvalidCastException. Example:
                // kalan 3 plus a list value of 2 gives 5, which meets a miktar of 5, so this entry
                // is returned.
                if (cikisMiktarList.ContainsKey(girisId)) kalan += (decimal)cikisMiktarList[girisId];
                if (kalan >= miktar)
                {
                    return girisId;
                }
            }
            return 0;
        }

        /// <summary>
        /// Deletes a movement header and everything that depends on it. In order, it: refuses if
        /// any movement points at one of the header's lines through girisststokharid; for
        /// kaynaktipid 4, resets the matched orders and invoice links; deletes cari_har rows;
        /// clears iptalststokharid references; deletes the lines; calls the assignment database
        /// functions for each deleted line with zimmet = 1; clears header references; and deletes
        /// the header. Returns 0 after commit.
        /// </summary>
        public static int StokHareketFisiSil(int baslikId, NpgsqlConnection conn)
        {
            try
            {

                // This check runs before start_transaction, so a rejection here does not open a
                // transaction. Any st_stok_har row whose girisststokharid is one of this header's
                // lines blocks the whole delete.
                if (MyDBUtils.GetAsTable(String.Format(@"select h.ststokharid, h.ststokid from st_stok_har h where h.girisststokharid in (select ststokharid from st_stok_har where ststokharbaslikid = {0} ) ", baslikId), conn).Rows.Count > 0)
                {
                    throw new MyException("Silmek istediğiniz stok hareketlerine bağlı çıkış hareketleri vardır. Lütfen kontrol ediniz.");
                }

                // Every statement from here on runs in this transaction. The general Exception
                // handler below rolls it back.
                MyDBUtils.start_transaction(conn);

                DataTable bas = MyDBUtils.GetAsTable("select * from st_stok_har_baslik where ststokharbaslikid = " + baslikId.ToString() , conn);
                // Invoice reconciliation runs only when the header exists and its kaynaktipid is
                // exactly 4. A null kaynaktipid is checked first so that Convert.ToInt32 is not
                // called on DBNull.
                if (bas.Rows.Count > 0 && !Convert.IsDBNull(bas.Rows[0]["kaynaktipid"]) && Convert.ToInt32(bas.Rows[0]["kaynaktipid"]) == 4)
                {
                    foreach (DataRow r in bas.Rows)
                    {
                        // eşleştirilmiş faturaların ilk değerlerine sıfırla
                        DataTable ft = MyDBUtils.GetAsTable(@"select fe.siparisid
                                        from ft_eslestir fe, ft_eslestir_baslik feb
                                        where fe.fteslestirbaslikid = feb.fteslestirbaslikid
                                        and feb.ststokharbaslikid = :p1", conn, baslikId.ToString());
                        // For each order matched to this header through ft_eslestir_baslik, the
                        // order's invoice fields are rebuilt from its matches on other headers.
                        // The inner query groups those matches by faturano and faturaseri. The
                        // outer query joins the numbers and series with commas and takes the
                        // earliest faturatarihi.
                        foreach (DataRow f in ft.Rows)
                        {
                            // An aggregate with no GROUP BY returns one row even when nothing
                            // matches, so Rows[0] exists. With no other headers, string_agg and
                            // min return null. Convert.ToString then turns the nulls into empty
                            // strings, and the date is written as SQL null. Only orders whose
                            // durumid is 250 are updated.
                            DataRow fatkod = MyDBUtils.GetAsTable(String.Format(
                                                    @" select string_agg(b.faturaseri,',') faturaseri,  
                                                        string_agg(b.faturano::text,',') faturano, 
                                                        min(b.faturatarihi) faturatarihi
                                                from  ( 
                                                    select b.faturano faturano, b.faturaseri, min(b.faturatarihi) faturatarihi
                                                    from ft_eslestir fe, st_stok_har h, st_stok_har_baslik b
                                                    where fe.ststokharid = h.ststokharid
                                                        and h.ststokharbaslikid = b.ststokharbaslikid
                                                        and fe.siparisid = {0}
                                                        and b.ststokharbaslikid <> {1}
                                                    group by b.faturano, b.faturaseri
                                                ) b", Convert.ToString(f["siparisid"]), baslikId), conn).Rows[0];

                            // siparisteki faturaseri, faturano
                            MyDBUtils.execSQL(String.Format("update siparis set faturano = '{0}', faturatarihi = {1}, faturaserino = '{3}' where siparisid = {2} and durumid = 250",
                                   Convert.ToString(fatkod["faturano"]).Replace("'", "''"), Convert.IsDBNull(fatkod["faturatarihi"]) ? "null" : MyFunctions.SQLTarih(Convert.ToDateTime(fatkod["faturatarihi"]), Sabitler.SqlStringTipleri.ds_firebird),
                                   Convert.ToString(f["siparisid"]), Convert.ToString(fatkod["faturaseri"]).Replace("'", "''")), conn);
                           
                            //eslestirme tablosu
                            MyDBUtils.execSQL(@"
                                update ft_eslestir f
                                    set ststokharid = NULL
                                       
                                    where f.ststokharid
	                                    in (select ststokharid 
    		                                    from st_stok_har h 
                                                where h.ststokharbaslikid = " + baslikId.ToString() + ")", conn);

                            // Neither this statement nor the ft_eslestir update above filters by
                            // siparisid, so both act on every row tied to baslikId. After the
                            // first order has been handled, later passes find those links already
                            // cleared. Detached ft_eslestir_baslik rows get durumid 10.
                            MyDBUtils.execSQL(string.Format(@"update ft_eslestir_baslik   
                                        set ststokharbaslikid = null,
                                        durumid = {0}
                                        where ststokharbaslikid = {1} ", 10, baslikId), conn);
                        }
                        
                    }

                }

                // cari_har rows tied to the header are removed before the lines and the header
                // themselves are deleted.
                MyDBUtils.execSQL(string.Format(@"DELETE FROM cari_har WHERE ststokharbaslikid = {0} ", baslikId), conn);

                MyDBUtils.execSQL(string.Format(@"DELETE FROM cari_har WHERE ststokharbaslikid = {0} ", baslikId), conn);

                // Lines elsewhere that point at this header's lines through iptalststokharid are
                // unlinked first, so deleting these lines leaves no such references behind.
                MyDBUtils.execSQL(string.Format(@"UPDATE st_stok_har 
                                SET iptalststokharid = null 
                                WHERE iptalststokharid in (select ststokharid 
                                                            from st_stok_har 
                                                            WHERE ststokharbaslikid = {0} ) ", baslikId), conn);

                /* önce stok hareketinin tüm detayları okunur */

                DataTable dt = MyDBUtils.GetAsTable(String.Format(@"select h.* from st_stok_har h where ststokharbaslikid = {0}  ", baslikId), conn);

                /* stok hareketi silinir */
                MyDBUtils.execSQL(String.Format(@"DELETE FROM st_stok_har WHERE ststokharbaslikid = {0} ", baslikId), conn);



                // dt was read before the DELETE, so the deleted lines' values are still available
                // here. Only lines with zimmet = 1 are processed. Each target that is set
                // (vehicle, person, account card, product) gets its own function call, so one line
                // can trigger several calls.
                foreach (DataRow r in dt.Rows)
                {
                    // 1 : zimmetlendiyse zimmete hesaplanıp secene bakılır
                    if (MyFunctions.TamSayiOlarak(r["zimmet"]) == 1)
                    {
                        // 1.1 araca ise aractaki kaydı güncelle
                        if (r["aracid"] != DBNull.Value && r["ststokid"] != DBNull.Value)
                        {
                            // The line is already deleted inside this transaction, so the database
                            // function sees the data without it. A null serino or demirbasno is
                            // passed as the SQL literal NULL; otherwise the value is passed as
                            // escaped text.
                            MyDBUtils.execSQL(string.Format("select fn_arac_ekipman_zimmet_duzenle({0},{1}, {2}, {3})", 
                                Convert.ToInt32(r["aracid"]),
                                Convert.IsDBNull(r["serino"]) ? "NULL" : MyFunctions.EscapeText(MyFunctions.MetinOlarak(r["serino"]), 1),
                                Convert.ToInt32(r["ststokid"]),
                                Convert.IsDBNull(r["demirbasno"]) ? "NULL" : MyFunctions.EscapeText(MyFunctions.MetinOlarak(r["demirbasno"]), 1)), conn);
                        }
                        // 1.2 personele ise personeldeki kaydı güncelle
                        if (r["personelid"] != DBNull.Value && r["ststokid"] != DBNull.Value)
                        {
                            // Same call pattern as the vehicle case, keyed by personelid and made
                            // only when both personelid and ststokid are set.
                            MyDBUtils.execSQL(string.Format("select fn_pers_demirbas_zimmet_duzenle({0},{1}, {2}, {3})",
                                     Convert.ToInt32(r["personelid"]),
                                     Convert.IsDBNull(r["serino"]) ? "NULL" : MyFunctions.EscapeText(MyFunctions.MetinOlarak(r["serino"]), 1),
                                     Convert.ToInt32(r["ststokid"]),
                                     Convert.IsDBNull(r["demirbasno"]) ? "NULL" : MyFunctions.EscapeText(MyFunctions.MetinOlarak(r["demirbasno"]), 1)), conn);
                        }

                        // hesapkartkodugider is converted with Convert.ToInt32, so the column must
                        // hold a value that converts to an integer.
                        if (r["hesapkartkodugider"] != DBNull.Value && r["ststokid"] != DBNull.Value)
                        {
                            MyDBUtils.execSQL(string.Format("select fn_hesap_kartlari_zimmet_duzenle({0},{1}, {2}, {3})",
                                     Convert.ToInt32(r["hesapkartkodugider"]),
                                     Convert.IsDBNull(r["serino"]) ? "NULL" : MyFunctions.EscapeText(MyFunctions.MetinOlarak(r["serino"]), 1),
                                     Convert.ToInt32(r["ststokid"]),
                                     Convert.IsDBNull(r["demirbasno"]) ? "NULL" : MyFunctions.EscapeText(MyFunctions.MetinOlarak(r["demirbasno"]), 1)), conn);
                        }

                        //  1.3 mamül üründe de hesapla
                        if (r["urunststokid"] != DBNull.Value && r["urunserino"] != DBNull.Value && r["ststokid"] != DBNull.Value)
                        {
                            // For a line that went into a product, passes the product's stock id
                            // and serial first, then the line's own serial, stock id and
                            // demirbasno. Serial and demirbasno are read from
                            // DataRowVersion.Original.
                            MyDBUtils.execSQL(string.Format("select fn_st_urun_montaj_zimmet_duzenle( {0},{1}, {2}, {3}, {4} )",
                                Convert.ToInt32(r["urunststokid"]),
                                Convert.IsDBNull(r["urunserino"]) ? "NULL" : MyFunctions.EscapeText(MyFunctions.MetinOlarak(r["urunserino", DataRowVersion.Original]), 1),
                                Convert.IsDBNull(r["serino"]) ? "NULL" : MyFunctions.EscapeText(MyFunctions.MetinOlarak(r["serino", DataRowVersion.Original]), 1),
                                Convert.ToInt32(r["ststokid"]),
                                Convert.IsDBNull(r["demirbasno"]) ? "NULL" : MyFunctions.EscapeText(MyFunctions.MetinOlarak(r["demirbasno", DataRowVersion.Original]), 1)), conn);
                        }
                    }
                }

                // Headers that refer to this one through iptalststokharbaslikid are unlinked
                // before it is deleted.
                MyDBUtils.execSQL(string.Format(@"UPDATE st_stok_har_baslik
                                SET iptalststokharbaslikid = null WHERE iptalststokharbaslikid  = {0} ", baslikId), conn);

                MyDBUtils.execSQL(string.Format(@"DELETE FROM st_stok_har_baslik WHERE ststokharbaslikid = {0} ", baslikId), conn);

                // The commit happens only after all steps have succeeded; any earlier failure
                // leaves the work to the rollback in the handler.
                MyDBUtils.commit(conn);
                return 0;

            }
            catch (MyException ee)
            {
                // MyException is passed on as it is, without calling rollback. The only
                // MyException raised directly in this method comes from the check made before the
                // transaction starts.
                throw ee;
            }
            catch (Exception e)
            {
                // Any other failure rolls the transaction back and is rethrown as a MyException
                // that keeps only the original message.
                MyDBUtils.rollback(conn);
                throw new MyException(e.Message);
            }
        }

        /// <summary>
        /// Checks the product that a line goes into. Returns 0 and fills mesaj when any of the four
        /// inputs is missing (an id of 0 or below, or an empty serial). Returns 1 when
        /// st_serino_kayit has the product's stock id and serial. Otherwise returns -1. stStokId
        /// and serino are only checked for presence; the lookup uses just the product pair.
        /// </summary>
        public static int MamulUrunKontrol(int stStokId, string serino, int urunStStokId, string urunSerino, int hataGoster, ref string mesaj, NpgsqlConnection cnn)
        {
            if (stStokId <= 0 || String.IsNullOrEmpty(serino) || urunStStokId <= 0 || String.IsNullOrEmpty(urunSerino))
            {
                mesaj = "Mamül ürünlere çıkılan ürünlerde serino ve ürün bilgileri tam olmalıdır.\n Ürün SeriNo : " + serino + ",  Mamül Ürün SeriNo : " + urunSerino;
                return 0;
            }

            if (MyDBUtils.GetAsTable(String.Format(@"SELECT * FROM st_serino_kayit where ststokid = {0} and serino = {1} ",
                                                     urunStStokId.ToString(),
                                                      MyFunctions.EscapeText(urunSerino, 1)), cnn).Rows.Count > 0)
            { return 1; }

            // On the -1 path mesaj is left unchanged; the error text goes only to HataValidate,
            // and only when hataGoster is 1.
            if (hataGoster == 1)
            {
                Genel.GenelStatic.HataValidate("Mamül Ürün Bulunamadı, Lütfen kontrol ediniz. \n Serino : " + urunSerino
                    , "HATALI VERİ", "MeldeVik.utils.StokUtils.MamulUrunKontrol");
            }

            return -1;
        }

        /// <summary>
        /// Same recursive name building as TamKategoriAdi, but over hzm_kategoriler using
        /// hzmkategoriid and usthzmkategoriid. Returns an empty string for an unknown id.
        /// </summary>
        public static string TamHzmKategoriAdi(int katgId)
        {
            DataTable t = MyDBUtils.GetAsTable(String.Format(@"  WITH RECURSIVE aracgruptree as (
                      SELECT k.hzmkategoriid id, k.usthzmkategoriid ustid,  
                                          kategoriadi || '' as tanim, 1 sira
                              FROM hzm_kategoriler k WHERE k.hzmkategoriid = {0}
                          UNION 
                      SELECT ag.hzmkategoriid,   ag.usthzmkategoriid ,      
                                          ag.kategoriadi || ' ' || agt.tanim  as tanim, agt.sira+1 sira
                              FROM aracgruptree agt, hzm_kategoriler ag where agt.ustid = ag.hzmkategoriid)
                      SELECT id, ustid, tanim, sira  FROM aracgruptree a 
                      ORDER BY sira DESC LIMIT 1 "
                    , katgId.ToString()), Genel.GenelStatic.myDBUtils.GetConn());

            if (t.Rows.Count == 0) return "";

            return Convert.ToString(t.Rows[0]["tanim"]);

        }

        /// <summary>
        /// Load state of SeriNoKayitKurallari. Its constructor sets only bulunamadi; when rules are
        /// found, the field keeps its default value, yuklenmedi (0).
        /// </summary>
        public enum YuklemeDurumlari
        {
            yuklenmedi = 0,
            bulundu = 1,
            bulunamadi = 2
        }
        /// <summary>
        /// Verdict values in numeric order, 0 &lt; 10 &lt; 20. ZimmetIcinUygunmu compares them as
        /// integers to raise or lower its result, so this order matters.
        /// </summary>
        public enum araczimmetKuralTipleri
        {
            zimmetlemez = 0,
            uyari = 10,
            zimmetler = 20
        }

        /// <summary>
        /// Snapshot of one st_stoklar row plus rule objects that are built when first read. When
        /// seriNoTakip is 0, both rule properties return null.
        /// </summary>
        public class StokBilgi
        {
            public int ststokid;
            public string stokKodu;
            public string stokAdi;
            public decimal girisBirimFiyat;
            public int birimId;
            public string girisParaBirimi;
            public decimal KDVOrani;
            public decimal OTVOrani;
            public int seriNoTakip;
            public int parcaliKullanim;
            public int bagliStok;
            /// <summary>
            /// StokBilgiYukle overwrites this from the row, so the default of 1 applies only to
            /// instances built in other ways.
            /// </summary>
            public int zimmetlerkenBirimFiyatHesapla = 1; //belgeden geliyor zimmete geçerken bu varsa bu bilgi kullanılır
            public string defDepoAdres;
            private SeriNoKayitKurallari seriNoKayitKurali;
            private SeriNoZimmetKurallari seriNoZimmetKurali;
            private List<StokOzellikleri> stokOzellikleri;

            #region properties

            /// <summary>
            /// Built on first read with a null connection, so SeriNoKayitKurallari falls back to
            /// the shared connection; the result is cached. Returns null whenever seriNoTakip is 0,
            /// even if a value was assigned through the setter.
            /// </summary>
            public SeriNoKayitKurallari SeriNoKayitKurali
            {
                get
                {
                    if (seriNoTakip == 0) return null;

                    if (this.seriNoKayitKurali == null)
                    {
                        this.seriNoKayitKurali = new SeriNoKayitKurallari(null, this.ststokid);
                        return this.seriNoKayitKurali;
                    }

                    return this.seriNoKayitKurali;
                }

                set { seriNoKayitKurali = value; }
            }

            /// <summary>
            /// Same lazy pattern. Passing null for genel makes the SeriNoZimmetKurallari
            /// constructor run its queries through Genel.GenelStatic.
            /// </summary>
            public SeriNoZimmetKurallari SeriNoZimmetKurali
            {
                get
                {
                    if (seriNoTakip == 0) return null;

                    if (this.seriNoZimmetKurali == null)
                    {
                        this.seriNoZimmetKurali = new SeriNoZimmetKurallari(this.ststokid,null);
                        return this.seriNoZimmetKurali;
                    }

                    return this.seriNoZimmetKurali;
                }

                set { seriNoZimmetKurali = value; }
            }

            /// <summary>
            /// Loaded on first read through StokOzellikAl. That method returns null when the stock
            /// has no properties, so the cache stays null and every read repeats the query.
            /// </summary>
            public List<StokUtils.StokOzellikleri> StokOzellikleri
            {
                get
                {
                    if (this.stokOzellikleri == null)
                    {
                        this.stokOzellikleri = StokUtils.StokOzellikAl(this.ststokid, Genel.GenelStatic.myDBUtils.GetConn());
                        return this.stokOzellikleri;
                    }

                    return this.stokOzellikleri;
                }
                set { this.stokOzellikleri = value; }
            }
            
            #endregion
        }

        /// <summary>
        /// One row of st_demirbas_kurallari. A null filter field (aracMulkiyet, aracTurId,
        /// sirketKural, belgeSirketKural, aracOGSSinifi, or telTarifeId of null or 0) adds no
        /// condition in ZimmetIcinUygunmu. Each verdict field applies to one kind of target.
        /// </summary>
        public class SeriNoZimmetKuralDetay
        {
            public StokUtils.araczimmetKuralTipleri aracZimmetler, personelZimmetler, isletmeZimmetler, CariZimmetler;
            public string aracMulkiyet;
            public int? aracTurId;
            public TelefonTarife telTarife;
            public int? telTarifeId;
            public int? sirketKural;
            public int? belgeSirketKural;
            /// <summary>
            /// The shown code compares the vehicle's and the product's OGS class only for "E", "K"
            /// and "B"; any other text adds no condition.
            /// </summary>
            public string aracOGSSinifi;

            /// <summary>
            /// Text shown in the confirmation dialog when this rule leaves the verdict at uyari.
            /// </summary>
            public string mesaj;
        }
        
        /// <summary>
        /// Assignment rules for one stock. The constructor loads the default verdicts from the
        /// stock's rule type, along with the stock's rule rows. ZimmetIcinUygunmu then evaluates
        /// them for one target.
        /// </summary>
        public class SeriNoZimmetKurallari
        {
            /* **************** 
             Stok bilgisine göre ürünlerin kuralları tutulur. Daha sonra ürün seçişine göre metot zimmetlemeye uygunmu bak
             bunlar sadece ilk etaptaki kurallardır. Tüm kuralları hesaplayan view var içinde fonksiyon var. Oldukca kompleks o yüzden. 
        
            */
            private int stStokId;
            /// <summary>
            /// Default verdicts read from st_demirbas_kural_tipleri. They stay zimmetlemez (0) when
            /// the stock has no rules.
            /// </summary>
            private StokUtils.araczimmetKuralTipleri defAracZimmetler, defPersonelZimmetler, defIsletmeZimmetler, defCariZimmetler;

            /// <summary>
            /// Never null after construction; it stays empty when there are no rules, so the loops
            /// in ZimmetIcinUygunmu do nothing.
            /// </summary>
            private List<SeriNoZimmetKuralDetay> kuralList;

            #region properties

            /// <summary>
            /// stokid iin bilgilerini ayağa kaldırır
            /// </summary>
            public int StStokId
            {
                get { return stStokId; }
                set { stStokId = value; }
            }

            #endregion

            #region func

            /// <summary>
            /// verilen giderTipine bakarak ürünü zimmetleirken durumu kontrol eder, bu metot zimmetlemek için mevcut durumda çalışır.
            /// </summary>
            /// <param name="giderTipi">bunlara göre</param>
            /// <param name="giderId">bunlara göre okunan bilgileri kontrol eder</param>
            /// <param name="urunSirket">urunSirket=1,2,3 olabilir</param>
            /// <param name="st">hata mesajı için</param>
            /// <param name="seriNo">hata mesajı için</param>
            public araczimmetKuralTipleri ZimmetIcinUygunmu(
                int giderTipi, int giderId,
                int? urunSirket, int? urunOgsSinifi, int? urunTarifeId,                
                StokUtils.StokBilgi st, string seriNo, NpgsqlConnection conn)
            {
                // Stays zimmetlemez when giderTipi is none of arac, personel or hesapKarti.
                araczimmetKuralTipleri r = araczimmetKuralTipleri.zimmetlemez;

                if (giderTipi == Convert.ToInt32(Sabitler.StokHarGiderTipleri.arac))
                {
                    // Starts from the stock's default verdict. If the default is zimmetlemez, each
                    // matching rule can only raise r; otherwise each matching rule can only lower
                    // it. Example: a default of 20 with matching rules 20 and 0 ends at 0; a
                    // default of 0 with one matching rule of 20 ends at 20.
                    r = defAracZimmetler;

                    bool nihaiDegerDuzenlenir = defAracZimmetler == araczimmetKuralTipleri.zimmetlemez; // true ise nihaiArac degerinden düşük bir sayı alınır, değilse yüksek

                    // AracBilgiAl is called at most once per call, and only when some rule needs
                    // vehicle data.
                    AracBilgi arac = null; // burada bir kere okununca diğerlerinde de kullanılıyor.                                                
                    // Each rule starts out as applicable. Each check that fails marks it not
                    // applicable, and a rule that is not applicable does not change r.
                    foreach (var kural in kuralList) // STOK KURALLARINDA bir tane bile arac kuralı girilmişse geçer burayı
                    {
                        bool kuralarUygunmu = true;// araca göre kullanılmaktadır.

                        #region araç seçili

                        // Ownership is compared as a string with !=, so only an exact,
                        // case-sensitive match passes.
                        if (kuralarUygunmu && kural.aracMulkiyet != null)
                        {
                            if (arac == null)
                            {
                                arac = AracUtils.AracBilgiAl(giderId, conn);
                            }
                            if (kural.aracMulkiyet != arac.mulkiyet)
                                kuralarUygunmu = false;

                        }

                        // Both sides are nullable integers, so a vehicle with no aracTurId fails a
                        // rule that sets one.
                        if (kuralarUygunmu && kural.aracTurId.HasValue)
                        {
                            if (arac == null)
                            {
                                arac = AracUtils.AracBilgiAl(giderId, conn);
                            }
                            if (kural.aracTurId != arac.aracTurId)
                                kuralarUygunmu = false;
                        }

                        // With kullanamaz, the rule fails when the vehicle's company equals the
                        // product's company. With kullanabilir, it fails when they differ. Any
                        // other sirketKural value adds no condition. A missing product or vehicle
                        // company throws before the comparison.
                        if (kuralarUygunmu && kural.sirketKural != null)
                        {
                            if (urunSirket == null || urunSirket < 1) throw new MyException("Ürün için şirket bilgisi girilmelidir.");
                            if (arac == null)
                            {
                                arac = AracUtils.AracBilgiAl(giderId, conn);
                            }
                            if (arac.sirket == null || arac.sirket < 1) throw new MyException("Araç kaydında şirket belirtilmemiş.");

                            if ((int)Sabitler.Tanimlar.sirketKurallari.kullanamaz == kural.sirketKural) // kuraltipi = 10 ise  kullanamaz in anlamı ürün şirketinden alınamaz
                            {
                                if (arac.sirket == urunSirket) kuralarUygunmu = false;
                            }

                            if ((int)Sabitler.Tanimlar.sirketKurallari.kullanabilir == kural.sirketKural) // kuraltipi = 20  buda şu anlama gelir, sadece ürünü yazdığım şirketten aracıma alabilirim başka şirketten değil. 20 numra bu kullanabilir
                            {
                                if (arac.sirket != urunSirket) kuralarUygunmu = false;
                            }
                        }

                        // This block is entered without checking kuralarUygunmu. Its MyException
                        // checks on urunSirket and TasitKartiSirket therefore run for every rule
                        // with belgeSirketKural, while the comparisons themselves are still
                        // guarded.
                        if (kural.belgeSirketKural != null)
                        {
                            if (urunSirket == null || urunSirket < 1) throw new MyException("Ürün için şirket bilgisi girilmelidir.");
                            if (arac == null)
                            {
                                arac = AracUtils.AracBilgiAl(giderId, conn);
                            }

                            if (arac.TasitKartiSirket == null) throw new MyException("Araç Taşıt kartının bağlı olduğu şirket belirlenemedi!");

                            if (kuralarUygunmu)
                                if ((int)Sabitler.Tanimlar.sirketKurallari.kullanabilir == kural.belgeSirketKural) // kuraltipi = 20  buda şu anlama gelir, sadece ürünü yazdığım şirketten aracıma alabilirim başka şirketten değil. 20 numra bu kullanabilir
                                {
                                    if (arac.TasitKartiSirket != urunSirket) kuralarUygunmu = false;
                                }

                            if (kuralarUygunmu)
                                if ((int)Sabitler.Tanimlar.sirketKurallari.kullanamaz == kural.belgeSirketKural) // kuraltipi = 10 ise  kullanamaz in anlamı ürün şirketinden alınamaz
                                {
                                    if (arac.TasitKartiSirket == urunSirket) kuralarUygunmu = false;
                                }
                        }
                        // E requires equal classes, K requires the vehicle's class to be smaller,
                        // and B requires it to be larger. Each check is skipped when the rule's
                        // vehicle verdict is uyari. If urunOgsSinifi is null, the lifted < and >
                        // comparisons give false, so K and B pass, while E fails. Example: product
                        // class 3 and vehicle class 2 pass K and fail E and B.
                        if (kuralarUygunmu && kural.aracOGSSinifi != null)
                        {
                            if (arac == null)
                            {
                                arac = AracUtils.AracBilgiAl(giderId, conn);
                            }
                            // A failure under E or K uses continue to skip the remaining checks; a
                            // failure under B falls through with kuralarUygunmu false, which has
                            // the same effect.
                            if (kural.aracOGSSinifi == "E") // Eşit
                            {
                                if (arac.aracOgsSinifId != urunOgsSinifi && kural.aracZimmetler != araczimmetKuralTipleri.uyari)
                                {
                                    kuralarUygunmu = false;
                                    continue;
                                }
                            }
                            if (kural.aracOGSSinifi == "K") // Küçük
                            {
                                if (arac.aracOgsSinifId >= urunOgsSinifi && kural.aracZimmetler != araczimmetKuralTipleri.uyari)
                                {
                                    kuralarUygunmu = false;
                                    continue;
                                }
                            }
                            if (kural.aracOGSSinifi == "B") // Büyük
                            {
                                if (arac.aracOgsSinifId <= urunOgsSinifi && kural.aracZimmetler != araczimmetKuralTipleri.uyari)
                                {
                                    kuralarUygunmu = false;
                                }
                            }
                        }

                        // A rule with a nonzero telTarifeId requires the product's tariff to be
                        // exactly that id; a null urunTarifeId fails.
                        if (kuralarUygunmu && kural.telTarifeId != null && kural.telTarifeId != 0)
                            if (urunTarifeId != kural.telTarifeId) kuralarUygunmu = false;

                        #endregion

                        if (kuralarUygunmu)
                        {
                            // Applies the direction chosen by nihaiDegerDuzenlenir, comparing the
                            // integer values of the enums.
                            if (nihaiDegerDuzenlenir && Convert.ToInt32(r) < Convert.ToInt32(kural.aracZimmetler))
                                r = kural.aracZimmetler;
                            else if (!nihaiDegerDuzenlenir && Convert.ToInt32(r) > Convert.ToInt32(kural.aracZimmetler))
                                r = kural.aracZimmetler;


                            // When r is uyari, the user is asked. No throws MyException and aborts
                            // the whole call. Yes sets r to zimmetler, and later rules are then
                            // compared against 20; in lowering mode they can still bring it down.
                            if (r == araczimmetKuralTipleri.uyari)
                            {
                                // burayı sor mesaj göster
                                if (MessageBox.Show(kural.mesaj + "\n Ürün : " + st.stokKodu + " " + st.stokAdi + " : " + seriNo +
                                    "\n Zimmetleme İşlemi Yapılsın mı ?", "İşlemi Onayı", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                                    == DialogResult.No)
                                {
                                    r = araczimmetKuralTipleri.zimmetlemez;
                                    // kullanıcı zimmetlememe isteğinde bulundu uyarı ver
                                    throw new MyException("Zimmetleme işlemi kullanıcı isteğiyle iptal edildi !! ");

                                }
                                else r = araczimmetKuralTipleri.zimmetler;
                            }
                        }
                    }
                }



                // Same evaluation for a person, but rules check only the company and the tariff.
                // The person is loaded once, through PersonelKisaBilgiAl.
                if (giderTipi == Convert.ToInt32(Sabitler.StokHarGiderTipleri.personel))
                {
                    r = defPersonelZimmetler;

                    bool nihaiDegerDuzenlenir = defPersonelZimmetler == araczimmetKuralTipleri.zimmetlemez; // true ise nihaiArac degerinden düşük bir sayı alınır, değilse yüksek

                    PersonelBilgi pers = null; // burada bir kere okununca diğerlerinde de kullanılıyor.                                                
                    foreach (var kural in kuralList) // STOK KURALLARINDA bir tane bile arac kuralı girilmişse geçer burayı
                    {
                        bool kuralarUygunmu = true;// araca göre kullanılmaktadır.

                        #region araç seçili

                        // The product company is checked before the person is loaded, so a missing
                        // product company throws without a query.
                        if (kuralarUygunmu && kural.sirketKural != null)
                        {
                            if (urunSirket == null || urunSirket < 1) throw new MyException("Ürün için şirket bilgisi girilmelidir.");
                            if (pers == null)
                            {
                                pers = MeldeVik.personel.PersUtils.PersonelKisaBilgiAl(giderId, conn);
                            }

                            if (pers.sirket == null || pers.sirket < 1) throw new MyException("Personel kaydında şirket belirtilmemiş.");

                            if ((int)Sabitler.Tanimlar.sirketKurallari.kullanamaz == kural.sirketKural) // kuraltipi = 10 ise  kullanamaz in anlamı ürün şirketinden alınamaz
                            {
                                if (pers.sirket == urunSirket) kuralarUygunmu = false;
                            }

                            if ((int)Sabitler.Tanimlar.sirketKurallari.kullanabilir == kural.sirketKural) // kuraltipi = 20  buda şu anlama gelir, sadece ürünü yazdığım şirketten aracıma alabilirim başka şirketten değil. 20 numra bu kullanabilir
                            {
                                if (pers.sirket != urunSirket) kuralarUygunmu = false;
                            }
                        }

                        if (kuralarUygunmu && kural.telTarifeId != null && kural.telTarifeId != 0)
                            if (urunTarifeId != kural.telTarifeId) kuralarUygunmu = false;

                        #endregion

                        if (kuralarUygunmu)
                        {
                            if (nihaiDegerDuzenlenir && Convert.ToInt32(r) < Convert.ToInt32(kural.personelZimmetler))
                                r = kural.personelZimmetler;
                            else if (!nihaiDegerDuzenlenir && Convert.ToInt32(r) > Convert.ToInt32(kural.personelZimmetler))
                                r = kural.personelZimmetler;


                            if (r == araczimmetKuralTipleri.uyari)
                            {
                                // burayı sor mesaj göster
                                if (MessageBox.Show(kural.mesaj + "\n Ürün : " + st.stokKodu + " " + st.stokAdi + " : " + seriNo +
                                    "\n Zimmetleme İşlemi Yapılsın mı ?", "İşlemi Onayı", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                                    == DialogResult.No)
                                {
                                    r = araczimmetKuralTipleri.zimmetlemez;
                                    // kullanıcı zimmetlememe isteğinde bulundu uyarı ver
                                    throw new MyException("Zimmetleme işlemi kullanıcı isteğiyle iptal edildi !! ");

                                }
                                else r = araczimmetKuralTipleri.zimmetler;
                            }
                        }
                    }
                }

                // For an account card, only the tariff condition applies. defCariZimmetler and
                // each rule's CariZimmetler supply the values.
                if (giderTipi == Convert.ToInt32(Sabitler.StokHarGiderTipleri.hesapKarti))
                {
                    r = defCariZimmetler;

                    bool nihaiDegerDuzenlenir = defCariZimmetler == araczimmetKuralTipleri.zimmetlemez; // true ise nihaiArac degerinden düşük bir sayı alınır, değilse yüksek

                    foreach (var kural in kuralList) // STOK KURALLARINDA bir tane bile arac kuralı girilmişse geçer burayı
                    {
                        bool kuralarUygunmu = true;// araca göre kullanılmaktadır.

                        #region araç seçili                        

                        if (kuralarUygunmu && kural.telTarifeId != null && kural.telTarifeId != 0)
                            if (urunTarifeId != kural.telTarifeId) kuralarUygunmu = false;

                        #endregion

                        if (kuralarUygunmu)
                        {
                            if (nihaiDegerDuzenlenir && Convert.ToInt32(r) < Convert.ToInt32(kural.CariZimmetler))
                                r = kural.CariZimmetler;
                            else if (!nihaiDegerDuzenlenir && Convert.ToInt32(r) > Convert.ToInt32(kural.CariZimmetler))
                                r = kural.CariZimmetler;


                            if (r == araczimmetKuralTipleri.uyari)
                            {
                                // burayı sor mesaj göster
                                if (MessageBox.Show(kural.mesaj + "\n Ürün : " + st.stokKodu + " " + st.stokAdi + " : " + seriNo +
                                    "\n Zimmetleme İşlemi Yapılsın mı ?", "İşlemi Onayı", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                                    == DialogResult.No)
                                {
                                    r = araczimmetKuralTipleri.zimmetlemez;
                                    // kullanıcı zimmetlememe isteğinde bulundu uyarı ver
                                    throw new MyException("Zimmetleme işlemi kullanıcı isteğiyle iptal edildi !! ");

                                }
                                else r = araczimmetKuralTipleri.zimmetler;
                            }
                        }
                    }
                }

                // After a dialog answered Yes, r can be zimmetler even if the last matching rule
                // said uyari.
                return r;
            }

            /// <summary>
            /// Reads one rule type for the stock joined to st_demirbas_kural_tipleri for the
            /// default verdicts, then loads every rule row for that stock and type. The inner
            /// subquery groups by type and keeps one row with limit 1 and no ORDER BY. When genel
            /// is null, Genel.GenelStatic is used.
            /// </summary>
            public SeriNoZimmetKurallari(int stStokId, Genel genel)
            {
                this.stStokId = stStokId;

                if (genel == null)
                    genel = Genel.GenelStatic;

                DataTable dt = MyDBUtils.GetAsTable(String.Format(@"select t.defarackural, t.defisletmekural, t.defpersonelkural, a.ststokid, t.stdemirbaskuraltipid, t.defhesapkartikural from
                            (SELECT stdemirbaskuraltipid, ststokid FROM st_demirbas_kurallari where ststokid = {0} group by stdemirbaskuraltipid, ststokid limit 1) a,
                            st_demirbas_kural_tipleri t where a.stdemirbaskuraltipid = t.stdemirbaskuraltipid", stStokId), genel.myDBUtils.GetConn());

                // The list is created before the early return, so a stock with no rules gives an
                // empty list and default verdicts of zimmetlemez.
                kuralList = new List<SeriNoZimmetKuralDetay>();
                if (dt.Rows.Count == 0) { return; }

                DataRow r = dt.Rows[0];

                defAracZimmetler = ParseAracZimmetKural(MyFunctions.TamSayiOlarak(r["defarackural"]));
                defPersonelZimmetler = ParseAracZimmetKural(MyFunctions.TamSayiOlarak(r["defpersonelkural"]));
                defIsletmeZimmetler = ParseAracZimmetKural(MyFunctions.TamSayiOlarak(r["defisletmekural"]));
                defCariZimmetler = ParseAracZimmetKural(MyFunctions.TamSayiOlarak(r["defhesapkartikural"]));

                int stDemirbasTipId = MyFunctions.TamSayiOlarak(r["stdemirbaskuraltipid"]);

                foreach (DataRow k in MyDBUtils.GetAsTable(String.Format(@"SELECT stdemirbaskuralid, stdemirbaskuraltipid, ststokid, aciklama, 
                               arackural, personelkural, isletmekural, aracmulkiyet, aracturid, 
                               teltarifeid, sirketkural, belgesirketkural, aracogssinifi, aktif, 
                               acuserkodu, aczaman, deguserkodu, degzaman, mesaj, hesapkartikural
                          FROM st_demirbas_kurallari where ststokid = {0} and stdemirbaskuraltipid = {1}", stStokId, stDemirbasTipId), genel.myDBUtils.GetConn()).Rows)
                {
                    SeriNoZimmetKuralDetay o = new SeriNoZimmetKuralDetay();
                    o.aracMulkiyet = Convert.IsDBNull(k["aracmulkiyet"]) ? null : Convert.ToString(k["aracmulkiyet"]);
                    o.aracTurId = Convert.IsDBNull(k["aracturid"]) ? new int?() : Convert.ToInt32(k["aracturid"]);
                    // Each rule with a teltarifeid gets a TelefonTarife holding that id;
                    // ZimmetIcinUygunmu compares only telTarifeId.
                    if (Convert.IsDBNull(k["teltarifeid"]))
                    {
                        o.telTarifeId = null;
                        o.telTarife = null;
                    }
                    else
                    {
                        o.telTarifeId = MyFunctions.TamSayiOlarak(k["teltarifeid"]);
                        o.telTarife = new TelefonTarife(MyFunctions.TamSayiOlarak(k["teltarifeid"]), genel.myDBUtils.GetConn());
                    }
                    o.sirketKural = Convert.IsDBNull(k["sirketkural"]) ? new int?() : Convert.ToInt32(k["sirketkural"]);
                    o.belgeSirketKural = Convert.IsDBNull(k["belgesirketkural"]) ? new int?() : Convert.ToInt32(k["belgesirketkural"]);
                    o.aracOGSSinifi = Convert.IsDBNull(k["aracogssinifi"]) ? null : Convert.ToString(k["aracogssinifi"]);
                    o.mesaj = MyFunctions.MetinOlarak(k["mesaj"]);
                    // Verdict integers go through ParseAracZimmetKural, so any unknown code
                    // becomes zimmetlemez.
                    o.aracZimmetler = ParseAracZimmetKural(MyFunctions.TamSayiOlarak(k["arackural"]));
                    o.personelZimmetler = ParseAracZimmetKural(MyFunctions.TamSayiOlarak(k["personelkural"]));
                    o.isletmeZimmetler = ParseAracZimmetKural(MyFunctions.TamSayiOlarak(k["isletmekural"]));
                    o.CariZimmetler = ParseAracZimmetKural(MyFunctions.TamSayiOlarak(k["hesapkartikural"]));
                    this.kuralList.Add(o);
                }
            }

            /// <summary>
            /// int olarak gelirse enum a çeviren metot
            /// </summary>
            /// <param name="i">0,10 veya 20</param>
            /// <returns>enum aracZimmetKuralTipleri </returns>
            public static araczimmetKuralTipleri ParseAracZimmetKural(int i)
            {
                // Maps 10 and 20 to their members; any other integer, including 0, becomes
                // zimmetlemez. Example: 15 gives zimmetlemez.
                switch (i)
                {
                    case ((int)araczimmetKuralTipleri.uyari):
                        return araczimmetKuralTipleri.uyari;

                    case ((int)araczimmetKuralTipleri.zimmetler):
                        return araczimmetKuralTipleri.zimmetler;

                    default:
                        return araczimmetKuralTipleri.zimmetlemez;

                }
            }

            #endregion
        }

        /// <summary>
        /// Requirement level of each field. In KayitKontrol, kullanmaz and tercihli require
        /// nothing, zimmetdeZorunlu requires the field only when Zimmet is true, and zorunlu
        /// requires it in both cases.
        /// </summary>
        public enum SeriNoKayitDerece
        {
            kullanmaz = 0,
            tercihli = 10,
            zimmetdeZorunlu = 15,
            zorunlu = 20

        }

        #region SeriNoKayitKurallari

        public class SeriNoKayitKurallari
        {
            private int stStokId;
            /// <summary>
            /// Requirement levels, one per field. They keep the default kullanmaz (0) when the
            /// stock has no rule row.
            /// </summary>
            public SeriNoKayitDerece sirketKural, aracogssinifi, teltarife, odemeHesap, odemeTutar, banka, bankaHesapBilgi, aracMulkiyet, garantiBilgi, garantiBitis, pcNetwork;
            public YuklemeDurumlari yuklemeDurumu;            

            /// <summary>
            /// Null until KayitKontrol runs; each call to KayitKontrol replaces it with a new list.
            /// </summary>
            public List<String> Hatalar;

            #region properties {get; set;}
            /// <summary>
            /// stokid iin bilgilerini ayağa kaldırır
            /// </summary>
            public int StStokId
            {
                get { return stStokId; }
                set { stStokId = value; }
            }

            #endregion

            #region method

            /// <summary>
            /// Joins the stock's st_serino_kayit_kurallari row to its definition and reads the
            /// requirement levels. A null pCon falls back to the shared connection. When no row is
            /// found, yuklemeDurumu becomes bulunamadi and every level stays kullanmaz.
            /// </summary>
            public SeriNoKayitKurallari(NpgsqlConnection pCon, int stStokId)
            {
                NpgsqlConnection conn = pCon;
                if (conn == null) conn = Genel.GenelStatic.myDBUtils.GetConn();

                this.stStokId = stStokId;

                DataTable t = MyDBUtils.GetAsTable(String.Format(@"select k.ststokid, kt.sirketkural, kt.araccinsi, kt.aracmulkiyet, kt.aracmulkiyet,
                        kt.aracogssinifi, kt.aracturu, kt.odemetutar, kt.banka, kt.bankahesapbilgi, 
                        kt.garantibilgi, kt.garantibitis, kt.odemehesap, kt.pcnetwork, kt.teltarife
                         from st_serino_kayit_kurallari k, st_serino_kayit_kural_tanimlari kt
                        where k.stserinokayitkuraltanimid = kt.stserinokayitkuraltanimid
                        and k.ststokid = {0} ", stStokId), conn);

                if (t.Rows.Count == 0)
                {
                    this.yuklemeDurumu = YuklemeDurumlari.bulunamadi;
                    return;
                }
                else
                {
                    // Only the first row is used.
                    DataRow dr = t.Rows[0];
                    sirketKural = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["sirketkural"]));
                    aracogssinifi = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["aracogssinifi"]));
                    teltarife = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["teltarife"]));
                    odemeHesap = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["odemehesap"]));
                    odemeTutar = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["odemetutar"]));
                    banka = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["banka"]));
                    bankaHesapBilgi = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["bankahesapbilgi"]));
                    aracMulkiyet = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["aracmulkiyet"]));
                    garantiBilgi = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["garantibilgi"]));
                    garantiBitis = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["garantibitis"]));
                    pcNetwork = ParseSeriNoKayitDerece(MyFunctions.TamSayiOlarak(dr["pcnetwork"]));
                }
            }

            /// <summary>
            /// Accepts exactly 0, 10, 15 and 20; any other value becomes kullanmaz. Example: 5
            /// gives kullanmaz.
            /// </summary>
            public static SeriNoKayitDerece ParseSeriNoKayitDerece(int i)
            {
                switch (i)
                {
                    case ((int)SeriNoKayitDerece.kullanmaz):
                        return SeriNoKayitDerece.kullanmaz;

                    case ((int)SeriNoKayitDerece.tercihli):
                        return SeriNoKayitDerece.tercihli;

                    case ((int)SeriNoKayitDerece.zimmetdeZorunlu):
                        return SeriNoKayitDerece.zimmetdeZorunlu;

                    case ((int)SeriNoKayitDerece.zorunlu):
                        return SeriNoKayitDerece.zorunlu;

                    default:
                        return SeriNoKayitDerece.kullanmaz;

                }
            }

            /// <param name="zimmetlemeSirasinda">true ise zimmetlemece aşamasındaki zorunlu alanlar, false ise zorunlu alanlar ifade edilir</param>
            public bool ZorunluAlanVarmi(bool zimmetlemeSirasinda)
            {
                // With zimmetlemeSirasinda true, any field at zimmetdeZorunlu or zorunlu counts;
                // with false, only zorunlu counts. Example: if only banka is at zimmetdeZorunlu,
                // the result is true for true and false for false.
                return zimmetlemeSirasinda ?
                        sirketKural == SeriNoKayitDerece.zimmetdeZorunlu ||
                        sirketKural == SeriNoKayitDerece.zorunlu ||
                        aracogssinifi == SeriNoKayitDerece.zimmetdeZorunlu ||
                        aracogssinifi == SeriNoKayitDerece.zorunlu ||
                        teltarife == SeriNoKayitDerece.zimmetdeZorunlu ||
                        teltarife == SeriNoKayitDerece.zorunlu ||
                        odemeHesap == SeriNoKayitDerece.zimmetdeZorunlu ||
                        odemeHesap == SeriNoKayitDerece.zorunlu ||
                        odemeTutar == SeriNoKayitDerece.zimmetdeZorunlu ||
                        odemeTutar == SeriNoKayitDerece.zorunlu ||
                        banka == SeriNoKayitDerece.zimmetdeZorunlu ||
                        banka == SeriNoKayitDerece.zorunlu ||
                        bankaHesapBilgi == SeriNoKayitDerece.zimmetdeZorunlu ||
                        bankaHesapBilgi == SeriNoKayitDerece.zorunlu ||
                        aracMulkiyet == SeriNoKayitDerece.zimmetdeZorunlu ||
                        aracMulkiyet == SeriNoKayitDerece.zorunlu ||
                        garantiBilgi == SeriNoKayitDerece.zimmetdeZorunlu ||
                        garantiBilgi == SeriNoKayitDerece.zorunlu ||
                        garantiBitis == SeriNoKayitDerece.zimmetdeZorunlu ||
                        garantiBitis == SeriNoKayitDerece.zorunlu ||
                        pcNetwork == SeriNoKayitDerece.zimmetdeZorunlu ||
                        pcNetwork == SeriNoKayitDerece.zorunlu :


                        sirketKural == SeriNoKayitDerece.zorunlu ||                        
                        aracogssinifi == SeriNoKayitDerece.zorunlu ||                        
                        teltarife == SeriNoKayitDerece.zorunlu ||                        
                        odemeHesap == SeriNoKayitDerece.zorunlu ||                        
                        odemeTutar == SeriNoKayitDerece.zorunlu ||                        
                        banka == SeriNoKayitDerece.zorunlu ||                        
                        bankaHesapBilgi == SeriNoKayitDerece.zorunlu ||                        
                        aracMulkiyet == SeriNoKayitDerece.zorunlu ||                        
                        garantiBilgi == SeriNoKayitDerece.zorunlu ||                        
                        garantiBitis == SeriNoKayitDerece.zorunlu ||                        
                        pcNetwork == SeriNoKayitDerece.zorunlu ;

            }

            /// <summary>
            /// kayit uygun mu
            /// </summary>
            /// <param name="rs">arac, personel vs. içerir</param>
            /// <returns>Uygun değilse -1 uygunsa 0 döndürür.</returns>
            public int KayitKontrol(DataRow rs, bool Zimmet)
            {
                // Checks the given DataRow for DBNull columns according to each level. It adds one
                // message per missing column to Hatalar and returns -1 if any column is missing,
                // else 0. The row must contain every column that a required level refers to, or
                // the indexer throws.
                int r = 0;
                Hatalar = new List<string>();

                // & binds more tightly than ||, so each condition reads (level == zimmetdeZorunlu
                // and Zimmet) or level == zorunlu.
                if (sirketKural == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || sirketKural == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["sirket"]))
                    {
                        r = -1;
                        Hatalar.Add("Lütfen Şirketi Seçiniz");
                    }
                }

                if (aracogssinifi == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || aracogssinifi == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["ogssinifi"]))
                    {
                        r = -1;
                        Hatalar.Add("Lütfen OGS sınıfını seçiniz! ");
                    }
                }
                if (aracogssinifi == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || aracogssinifi == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["ogssinifi"]))
                    {
                        r = -1;
                        Hatalar.Add("Lütfen OGS Sınıfını Seçiniz! ");
                    }
                }
                // A required tariff needs the teltarifeid column to be filled.
                if (teltarife == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || teltarife == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["teltarifeid"]))
                    {
                        r = -1;
                        Hatalar.Add("Telefon tarifesini seçiniz! ");
                    }
                }
                // The odemeTutar level is checked against the aylikodeme column.
                if (odemeTutar == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || odemeTutar == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["aylikodeme"]))
                    {
                        r = -1;
                        Hatalar.Add("Aylık Ödeme Tutarını Giriniz! ");
                    }
                }
                // A required banka level adds two separate checks, bankaid here and bankasubeid
                // below, each with its own message.
                if (banka == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || banka == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["bankaid"]))
                    {
                        r = -1;
                        Hatalar.Add("Ödeme Yapılacak Bankayı Giriniz! ");
                    }
                }
                if (banka == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || banka == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["bankasubeid"]))
                    {
                        r = -1;
                        Hatalar.Add("Ödeme Yapılacak Banka Şubesini Giriniz! ");
                    }
                }
                // A required bankaHesapBilgi level needs both bankahesapno and iban, checked
                // separately below.
                if (bankaHesapBilgi == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || bankaHesapBilgi == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["bankahesapno"]))
                    {
                        r = -1;
                        Hatalar.Add("Banka Hesap Numarasını Giriniz! ");
                    }
                }
                if (bankaHesapBilgi == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || bankaHesapBilgi == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["iban"]))
                    {
                        r = -1;
                        Hatalar.Add("Banka Hesabı IBAN Numarasını Giriniz! ");
                    }
                }
                // A required pcNetwork level checks four columns separately, so a row that is
                // missing all four adds four messages.
                if (pcNetwork == SeriNoKayitDerece.zimmetdeZorunlu & Zimmet || pcNetwork == SeriNoKayitDerece.zorunlu)
                {
                    if (Convert.IsDBNull(rs["pc_ip"]))
                    {
                        r = -1;
                        Hatalar.Add("Lütfen IP adresini giriniz! ");
                    }
                    if (Convert.IsDBNull(rs["pc_domain"]))
                    {
                        r = -1;
                        Hatalar.Add("Lütfen Domain bilgisini giriniz! ");
                    }
                    if (Convert.IsDBNull(rs["pc_name"]))
                    {
                        r = -1;
                        Hatalar.Add("Lütfen bilgisayar adını giriniz!");
                    }
                    if (Convert.IsDBNull(rs["pc_user"]))
                    {
                        r = -1;
                        Hatalar.Add("Lütfen bilgisayar kullanıcı adını giriniz!");
                    }
                }

                // Returns -1 if at least one check failed; Hatalar lists every failed check, not
                // just the first.
                return r;
            }

            #endregion
        }

        #endregion

        #region StokOzellikleri class

        public class StokOzellikleri
        {
            private int stStokId;
            public int StStokOzellikId = -1; 
            public string Tanim, Deger;            
            public Sabitler.Stok.StokOzellikTipleri Tip = Sabitler.Stok.StokOzellikTipleri.serbest;
            #region Properties

            public int StStokId
            {
                get { return stStokId; }
                set { stStokId = value; }
            }

            /// <summary>
            /// Display name for Tip. serbest and baglayici get fixed upper-case labels; any other
            /// value returns null.
            /// </summary>
            public string TipAdi
            {
                get
                {
                    string r = null;
                    switch(this.Tip)
                    {
                        case Sabitler.Stok.StokOzellikTipleri.serbest:
                            r = "SERBEST";
                            break;
                        case Sabitler.Stok.StokOzellikTipleri.baglayici:
                            r = "BAĞLAYICI";
                            break;
                    }
                    return r;
                }
            }
            #endregion

            /// <summary>
            /// StStokId is not a parameter, so it stays 0 unless it is set through the property.
            /// </summary>
            public StokOzellikleri(int StStokOzellikId, string Tanim, string Deger, Sabitler.Stok.StokOzellikTipleri Tip)
            {
                this.StStokOzellikId = StStokOzellikId;
                this.Tanim = Tanim;
                this.Deger = Deger;   
                this.Tip = Tip;
            }
        }
        #endregion

        #region StokList
        /// <summary>
        /// Treats a caller-owned List&lt;StokBilgi&gt; as a cache: an entry is looked up by id or
        /// code, and on a miss it is loaded through StokBilgiAl and appended.
        /// </summary>
        public static class StokList
        {
            public static List<StokBilgi> GetNewStokList()
            {
                return new List<StokBilgi>();
            }

            /// <summary>
            /// Linear search by ststokid. A miss queries the database and appends the result, so
            /// later lookups for the same id hit the list. A miss that returns null is not cached,
            /// so it is queried again each time.
            /// </summary>
            public static StokBilgi GetStokBilgiFromList(List<StokBilgi> lst, int ststokid, NpgsqlConnection con)
            {
                foreach (StokBilgi ss in lst)
                {
                    if (ss.ststokid == ststokid)
                        return ss;
                }
                StokBilgi s = StokUtils.StokBilgiAl(ststokid, con);
                if (s == null) return null;
                lst.Add(s);

                return s;
            }

            /// <summary>
            /// Compares stokKodu with an ordinal, case-sensitive ==. An entry first loaded by id is
            /// also found here, because StokBilgiYukle fills stokKodu.
            /// </summary>
            public static StokBilgi GetStokBilgiFromList(List<StokBilgi> lst, string stokkodu, NpgsqlConnection con)
            {
                foreach (StokBilgi ss in lst)
                {
                    if (ss.stokKodu == stokkodu)
                        return ss;
                }
                StokBilgi s = StokUtils.StokBilgiAl(stokkodu, con);
                if (s == null) return null;
                lst.Add(s);

                return s;
            }
        }
        #endregion

        #region TelefonTarife Class
        /// <summary>
        /// Holds only a tariff id. SeriNoZimmetKuralDetay keeps one per rule that has a
        /// teltarifeid.
        /// </summary>
        public class TelefonTarife
        {
            private int telTarifeId;

            public int TelTarifeId
            {
                get { return telTarifeId; }
                set { telTarifeId = value; }
            }
            
            public TelefonTarife(int telTarifeId, Npgsql.NpgsqlConnection conn)
            {
                this.telTarifeId = telTarifeId;
            }
        }
        #endregion
    }
}
