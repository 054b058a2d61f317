/*
 * Reads and writes container stock, phone, repair tariff, seal and weighbridge records in
 * PostgreSQL through Npgsql. Each method builds SQL text from its arguments, and much of the logic
 * is left to server-side fn_... functions. Lookups such as KontBilgiAl, SoforCepBilgiAl and
 * KontKantarSeriPortAl require exactly one result row and pass it to a matching ...Yukle method
 * that maps columns by position into a nested class, so each select list and its mapper must stay
 * in the same order. Check and action methods usually return one scalar from a server function as
 * an int. Many catch exceptions, report them through HataDBUpdate (most of those also roll back)
 * and return a fallback such as 0 or null. Most stock queries keep only active headers (aktif = 1)
 * and follow a container's current entry through aktifgirisid.
 */
using System;
using System.Data;
using System.Windows.Forms;
using prj1.utils;
using System.Net.Mail;
using prj1;
using Npgsql;
using NpgsqlTypes;

namespace MeldeVik.konteyner
{
    /// <summary>
    /// Apart from the constructor, every member is static or a nested class. An instance only holds
    /// the Genel passed to the constructor, and no static method can read that field.
    /// </summary>
    public class KontHarUtils
    {
        prj1.utils.Genel genel;
        public KontHarUtils(prj1.utils.Genel pGenel)
        {
            this.genel = pGenel;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null input stays null, and C# string concatenation then treats it as
        /// empty, so the literal becomes ''.
        /// </summary>
        private static string SqlMetin(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        /// <summary>
        /// Flat record for one container row. Its fields are filled by position in KontBilgiYukle.
        /// The two DateTime fields stay at default(DateTime) and kontsongiristarihi stays null when
        /// their source columns are empty.
        /// </summary>
        public class KontBilgi
        {
            public int konteynerid;
            public string konteynerno;
            public int konacentaid;
            public string konacentaadi;
            public int konhatid;
            public string konhatadi;
            public int kontbicimid;
            public string kontbicimadi;
            public int kontboyutid;
            public string kontboyutadi;
            public decimal kontpayload;
            public decimal kontmaxkilo;
            public decimal kontdara;
            public int kontdurumid;
            public string kontdurum;           
            public int cifttasinir;
            public string kontbicimkodu;
            public int kontbrandano;
            public string yukdurumu;
            public string kontsongiristarihi;
            public string hesapkartadi;
            public int aktif;
            public string aciklama;

            public string blokeuserkodu;
            public DateTime blokezaman;
            public string karalisteuserkodu;
            public DateTime karalistezaman;
            public int musterikartkodu;
            public int blokekonacentaid;
            public string blokekonacentaadi;
            public int kontyuk;
        }

        /// <summary>
        /// Maps a row by column index, not by name, so it depends on the exact select list in
        /// KontBilgiAl. Index 18 is the BOŞ/DOLU text, 19 the account card name, 29 the blocking
        /// agency name and 30 the raw kontyukdurum value. Adding or reordering a column in that
        /// query shifts every later field.
        /// </summary>
        public static KontBilgi KontBilgiYukle(DataRow rowKont, NpgsqlConnection cnn)
        {
            KontBilgi resultInventory = new KontBilgi();
            resultInventory.konteynerid = MyFunctions.TamSayiOlarak(rowKont[0]);
            resultInventory.konteynerno = MyFunctions.MetinOlarak(rowKont[1]);
            resultInventory.konacentaid = MyFunctions.TamSayiOlarak(rowKont[2]);
            resultInventory.konacentaadi = MyFunctions.MetinOlarak(rowKont[3]);
            resultInventory.konhatid = MyFunctions.TamSayiOlarak(rowKont[4]);
            resultInventory.konhatadi =  MyFunctions.MetinOlarak(rowKont[5]);
            resultInventory.kontbicimid = MyFunctions.TamSayiOlarak(rowKont[6]);
            resultInventory.kontbicimadi = MyFunctions.MetinOlarak(rowKont[7]);
            resultInventory.kontboyutid = MyFunctions.TamSayiOlarak(rowKont[8]);
            resultInventory.kontboyutadi = MyFunctions.MetinOlarak(rowKont[9]);
            resultInventory.kontpayload = MyFunctions.OndalikSayiOlarak(rowKont[10]);
            resultInventory.kontmaxkilo = MyFunctions.OndalikSayiOlarak(rowKont[11]);
            resultInventory.kontdara = MyFunctions.OndalikSayiOlarak(rowKont[12]);
            resultInventory.kontdurumid = MyFunctions.TamSayiOlarak(rowKont[13]);
            resultInventory.kontdurum = MyFunctions.MetinOlarak(rowKont[14]);            
            resultInventory.cifttasinir = MyFunctions.TamSayiOlarak(rowKont[15]);
            resultInventory.kontbicimkodu = MyFunctions.MetinOlarak(rowKont[16]);
            resultInventory.kontbrandano = MyFunctions.TamSayiOlarak(rowKont[17]);
            resultInventory.yukdurumu = MyFunctions.MetinOlarak(rowKont[18]);
            resultInventory.hesapkartadi = MyFunctions.MetinOlarak(rowKont[19]);
            resultInventory.aktif = MyFunctions.TamSayiOlarak(rowKont[20]);
            resultInventory.aciklama = MyFunctions.MetinOlarak(rowKont[21]);

            resultInventory.blokeuserkodu = MyFunctions.MetinOlarak(rowKont[22]);
            // The block time is converted only when DegerBosmu reports a value. Otherwise
            // blokezaman keeps default(DateTime), so callers cannot tell "no block" apart from a
            // real minimum date.
            if (!MyFunctions.DegerBosmu(rowKont[23]))
                resultInventory.blokezaman = Convert.ToDateTime(rowKont[23]);

            resultInventory.karalisteuserkodu = MyFunctions.MetinOlarak(rowKont[24]);
            if (!MyFunctions.DegerBosmu(rowKont[25]))
                resultInventory.karalistezaman = Convert.ToDateTime(rowKont[25]);

            // This column is tested against DBNull directly instead of through DegerBosmu, so
            // kontsongiristarihi stays null whenever the subquery yields SQL NULL.
            if (!Convert.DBNull.Equals(rowKont[26]))
                resultInventory.kontsongiristarihi = MyFunctions.MetinOlarak(rowKont[26]);

            resultInventory.musterikartkodu = MyFunctions.TamSayiOlarak(rowKont[27]);
            resultInventory.blokekonacentaid = MyFunctions.TamSayiOlarak(rowKont[28]);
            resultInventory.blokekonacentaadi = MyFunctions.MetinOlarak(rowKont[29]);
            resultInventory.kontyuk = MyFunctions.TamSayiOlarak(rowKont[30]);
            return resultInventory;
        }

        /// <summary>
        /// Looks up a container by its number alone. KontDepo is used only to ask
        /// fn_kont_ozluk_info for the last entry date at that depot; it does not filter which
        /// container is found.
        /// </summary>
        public static KontHarUtils.KontBilgi KontBilgiAl(String KontNo, int KontDepo, NpgsqlConnection cnn)
        {
            KontBilgi result = null;

            // Every lookup table is left joined, so a container with missing agency, line, type,
            // size, status or account rows still comes back with nulls in those columns. The case
            // expression turns kontyukdurum 0 into BOŞ, 1 into DOLU and any other value into NULL.
            // The raw value is repeated as the last column for kontyuk.
            DataTable dtKonts = prj1.MyDBUtils.GetAsTable(@"select k.konteynerid, k.konteynerno, k.konacentaid, a.konacentaadi ,
                            k.konhatid, h.konhatadi, k.kontbicimid, t.kontbicimadi, k.kontboyutid, b.kontboyutadi, k.kontpayload, k.kontmaxkilo, k.kontdara,
                            k.kontdurumid, d.kontdurum, b.cifttasinir, t.kontbicimkodu, t.brandano, case k.kontyukdurum when 0 then 'BOŞ' when 1 then 'DOLU' end as yukdurum,  
                            hk.hesapkartadi, k.aktif, k.aciklama, k.blokeuserkodu, k.blokezaman, k.karalisteuserkodu, k.karalistezaman,
                            (select pgiris from fn_kont_ozluk_info(k.konteynerid, " + KontDepo + @")) as kontsongiristarihi, k.musterikartkodu, k.blokekonacentaid, aa.konacentaadi, k.kontyukdurum from kont_konteyner k
                            left join kon_acentalar a on (a.konacentaid = k.konacentaid)
                            left join kon_acentalar aa on (aa.konacentaid = k.blokekonacentaid)
                            left join kon_hatlar h on (h.konhatid = k.konhatid)
                            left join kon_kont_bicimleri t on (t.kontbicimid = k.kontbicimid)
                            left join  kon_kont_boyutlari b on (b.kontboyutid = k.kontboyutid)
                            left join kont_durumlari d on (d.kontdurumid = k.kontdurumid)
                            left join hesap_kartlari hk on (hk.hesapkartkodu = k.musterikartkodu)
                            where k.konteynerno=" + "'"+ SqlMetin(KontNo) +"'" , cnn);

            // Zero matches, and also two or more containers with the same number, both give null.
            // Callers must treat null as "not found or ambiguous".
            if (dtKonts.Rows.Count != 1)
                return result;
         
            result = KontBilgiYukle(dtKonts.Rows[0], cnn);
            return result;
        }

        /// <summary>
        /// Holds a phone row id and number. Both driver lookups return this type, even though they
        /// read different tables.
        /// </summary>
        public class SoforCepTel
        {
            public int id;
            public string telno;
          
        }

        /// <summary>
        /// Column 0 is taken as the row id and column 1 as the number. Both phone queries select
        /// their id column first and telno second to fit this.
        /// </summary>
        public static SoforCepTel CepBilgiYukle(DataRow rowArac, NpgsqlConnection cnn)
        {
            SoforCepTel result = new SoforCepTel();
            result.id = MyFunctions.TamSayiOlarak(rowArac[0]);
            result.telno = MyFunctions.MetinOlarak(rowArac[1]);
           
            return result;
        }

        //Personel Cep Telefon Bilgisi
        public static SoforCepTel SoforCepBilgiAl(int Soforid, NpgsqlConnection cnn)
        {
            SoforCepTel result = null;
            // The condition t.ceptel = 1 discards rows without a matching phone type, so the left
            // join acts like an inner join. Empty and null numbers are skipped, and ordering by
            // perstelid with limit 1 picks the oldest qualifying mobile number.
            DataTable dtArac = prj1.MyDBUtils.GetAsTable(@" select p.perstelid, p.telno 
                                                                 from pers_telefonlari p
                                                                 left join tel_tipleri t on (t.teltipid = p.teltipid)
                                                                 where t.ceptel = 1 and p.personelid = " + Soforid + " and p.telno <> '' and p.telno is not null order by perstelid limit 1", cnn);

            // With no qualifying phone the method returns null. The limit keeps the count from
            // exceeding one.
            if (dtArac.Rows.Count != 1)
                return result;

            result = CepBilgiYukle(dtArac.Rows[0], cnn);
            return result;
        }

        public class PysSoforCepTel
        {
            private int telid;
            private string telno;
        }

        //Pys Cep Telefon Bilgisi
        public static SoforCepTel PysCepBilgiAl(int Pysid, NpgsqlConnection cnn)
        {
            SoforCepTel result = null;
            // Same selection rules as SoforCepBilgiAl, but against the driver phone table keyed by
            // pyssoforid, ordered by pyssofortelid.
            DataTable dtArac = prj1.MyDBUtils.GetAsTable(@" select p.pyssofortelid, p.telno from pys_sofor_telefonlari p
                                                                 left join tel_tipleri t on (t.teltipid = p.teltipid)
                                                                 where t.ceptel = 1 
                                                                 and p.pyssoforid = " + Pysid + " and p.telno <> '' and p.telno is not null order by p.pyssofortelid limit 1 ", cnn);

            if (dtArac.Rows.Count != 1)
                return result;

            result = CepBilgiYukle(dtArac.Rows[0], cnn);
            return result;
        }

        /// <summary>
        /// Writes one mobile number into a caller-chosen table. tbname, idfielname and sidFieldname
        /// are pasted in as SQL identifiers, so they must be real table and column names.
        /// </summary>
        public static void CepTelDB(int id, string telno, string tbname, string idfielname, string sidFieldname, int sid)
        {
            try
            {
                // An id of -1 means "insert a new row". Any other id updates the existing row
                // whose idfielname column equals id; in that case sid is not used.
                if (id == -1)
                {
                    string query;
                    // The new key always comes from the pers_telefonlari_seq sequence, whatever
                    // table is named. teltipid comes from a scalar subquery, which PostgreSQL
                    // rejects if more than one tel_tipleri row has ceptel = 1. The creating user
                    // and the database time from GetDbDateTime(1) are stamped into acuserkodu and
                    // aczaman.
                    query =  "insert into " + tbname + "(" + idfielname + ", telno, " + sidFieldname + ", teltipid, acuserkodu, aczaman ) " +
                              " values (" + Genel.GenelStatic.myDBUtils.seq_al("pers_telefonlari_seq") + 
                              ", '" + SqlMetin(telno) + "', " + sid + ", " +
                              " (select teltipid from tel_tipleri where ceptel = 1), " +
                              "'" + Genel.GenelStatic.ayarlar.kullanici + "', '" + MyDBUtils.GetDbDateTime(1) + "')";

                    Genel.GenelStatic.myDBUtils.execSQL(query);
                }
                else
                {
                    // Only telno and the change stamp (deguserkodu, degzaman) are rewritten; the
                    // phone type and the owner column stay as they were.
                    Genel.GenelStatic.myDBUtils.execSQL("update " + tbname + " set telno='" + SqlMetin(telno) + "'" +
                                                       " ,  deguserkodu='" + Genel.GenelStatic.ayarlar.kullanici + "'," +
                                                       "   degzaman='" + MyDBUtils.GetDbDateTime(1) + "' where "
                                                       + idfielname + "= " + id);

                }
            }
            catch (Exception ex)
            {
                // A failed write is rolled back on the shared static DB utility and reported, and
                // the exception is not rethrown. The void return gives the caller no sign of
                // success or failure.
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
            }
        }

        //Kontrol Stok Hareketleri 
        public static int KontStokKontrol(int konteynerid, int kontbaslikid, int kontdepoid, int giriscikis, NpgsqlConnection cnn)
        {
            try
            {
                // The four ids go straight to fn_kont_stok_har_kontrol, and its integer verdict is
                // read from the column named after the function. On any error the method returns
                // 0, so a real result of 0 and a failure look the same.
                string query = "select fn_kont_stok_har_kontrol(" + konteynerid + ", " + kontbaslikid + ", " + kontdepoid + "," + giriscikis + ")";
                return Convert.ToInt32(MyDBUtils.GetAsTable(query, cnn).Rows[0]["fn_kont_stok_har_kontrol"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
                return 0;
            }
        }

        //Kontrol Stok 1 1 cift taşınır
        public static int KontBoyutKontrol(int kont1id, int kont2id, prj1.utils.Genel pGenel)
        {
            // Returns the smallest cifttasinir among the two containers' size rows. If either size
            // has 0, the result is 0; only when both have 1 is it 1. Containers with no size row
            // add NULL, which min ignores, and no values at all coalesce to 0. Passing the same id
            // twice checks one container. No exception handling here, so database errors
            // propagate.
            object OB = pGenel.myDBUtils.ExecScaler(@"select coalesce(min(b.cifttasinir), 0)
                                                  from kont_konteyner k
                                                  left join kon_kont_boyutlari b on (b.kontboyutid = k.kontboyutid)
                                                  where k.konteynerid in (" + kont1id + ", " + kont2id + ")");
            
            return Convert.ToInt32(OB);
        }

        //Kotrol Stok Talep Hareketleri 
        public static int KontTalepStokKontrol(int v1acentaid, int v1hatid, int v1bicim, int v1boyut, int v2acentaid, int v2hatid, int v2bicim, int v2boyut, int vciftkont, int vkontdepoid, int vkontbaslikid, NpgsqlConnection cnn)
        {
            try
            {
                // Eleven ints are passed by position: agency, line, type and size for the first
                // container, then the same for the second, then the pairing flag, depot and
                // header. The function's parameter order must match this.
                string query = "select fn_kont_depo_talep_kontrol(" + v1acentaid + "," + v1hatid + "," + v1bicim + ", " + v1boyut + ", " + v2acentaid + "," + v2hatid + "," + v2bicim + ", " + v2boyut + "," + vciftkont + ", " + vkontdepoid + "," + vkontbaslikid + " )";
                return Convert.ToInt32(MyDBUtils.GetAsTable(query, cnn).Rows[0]["fn_kont_depo_talep_kontrol"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
                return 0;
            }
        }

        public static DataTable KontStokHarTrhKnt(DateTime tarih, int stokharid, int konteynerid, int kontdepo, NpgsqlConnection cnn)
        {
            // The date is embedded with DateTime's default ToString, so its text follows the
            // current culture and the server must be able to parse it. The function's full result
            // set is returned, as the first table of the DataSet.
            NpgsqlDataAdapter da = new NpgsqlDataAdapter("select * from fn_kont_stok_har_trh_knt('" + tarih + "', " + stokharid + ", " + konteynerid + ", " + kontdepo + " )", cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }

        //Stok Hareketi İptal İşlemleri
        public static int KontStokHarIptal(int baslikid, int aktifgirisid, int sira, NpgsqlConnection cnn)
        {
            try
            {
                // Asks fn_kont_stok_har_iptal to cancel the movement identified by header, active
                // entry id and sequence number, and returns its int result; 0 also stands for an
                // exception.
                string query = "select fn_kont_stok_har_iptal(" + baslikid + ", " + aktifgirisid + ", " + sira + " )";
                return Convert.ToInt32(MyDBUtils.GetAsTable(query, cnn).Rows[0]["fn_kont_stok_har_iptal"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
                return 0;
            }
        }

        public static int KontStokHarTalepSurec(int stokharid, int durum, int sureckod, string redaciklama,  NpgsqlConnection cnn)
        {
            try
            {
                // Only redaciklama is text, so it alone is quoted and escaped. A null reason
                // reaches the function as an empty string, not SQL NULL.
                string query = "select fn_kont_stok_har_talep_surec(" + stokharid + ", " + durum + ", " + sureckod + ", '" + SqlMetin(redaciklama) + "' )";
                return Convert.ToInt32(MyDBUtils.GetAsTable(query, cnn).Rows[0]["fn_kont_stok_har_talep_surec"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
                return 0;
            }
        }

        //Parti Numarası Kontrol
        public static int KontPartiNoKnt(int StfPartiNo, int islemtipi, prj1.utils.Genel pGenel)
        {
            // Counts joined detail rows, not headers: a header with two detail rows of the given
            // service type counts 2. The filter on s.nakhizmettipid drops headers without details.
            // Any nonzero result means the batch number is already used for that operation type.
            object IO = pGenel.myDBUtils.ExecScaler(@"select count(*) from kont_stok_har_baslik b
                                                left join kont_stok_har s on (s.kontstokharbaslikid = b.kontstokharbaslikid)
                                                where b.aktif = 1 and b.stfpartino = " + StfPartiNo + " and s.nakhizmettipid = " + islemtipi + "");
           
            return Convert.ToInt32(IO);
        }
        //konteynerid' ye gore stok bilgileri
        
         public static DataTable KontStokBilgi(int konteynerid, string swhere, NpgsqlConnection cnn)
        {
            // swhere is appended verbatim after the fixed conditions, so it must be empty or start
            // with a connector such as "and ...". Only closed movements of the container's current
            // entry under active headers are listed, newest kontstokharid first. dosyano is read
            // from the movement that the container currently marks as active.
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(@"select s.konteynerid,
                                                            s.kontmuhursuz, s.muhurno, s.bookingno, s.aracikartkodu, ahsp.hesapkartadi as aracifirma, s.musterikartkodu, fhsp.hesapkartadi as firma,
                                                            s.stfparcaadeti, m.adi, s.kontmalcinsid, s.stfpono, s.stftoplamkg, s.stfmetrekare, s.stfirsaliyeno, s.stfbloktasno, s.stffabrikapartino, s.stfmusteripartino, s.stfgozetim,
                                                            s.naklimanid, l.naklimanadi, s.nakgemiid, g.nakgemiadi, s.stfgemiseferno, s.aciklama, s.nakambalajsekilid, amb.nakambalajsekiladi,
                                                            (select dosyano from kont_stok_har where kontstokharid = k.kontstokharaktifid limit 1) as dosyano, s.sevkuserkodu, s.sevkzaman,
                                                            s.sevknakgemiid, s.sevknaklimanid, bs.kontguzergahid
                                                            from kont_stok_har s
                                                                        left join kont_stok_har_baslik bs on (s.kontstokharbaslikid = bs.kontstokharbaslikid)
                                                                        left join kont_konteyner k on (s.konteynerid = k.konteynerid)
                                                                        left join hesap_kartlari ahsp on (ahsp.hesapkartkodu = s.aracikartkodu)
                                                                        left join hesap_kartlari fhsp on (fhsp.hesapkartkodu = s.musterikartkodu)
                                                                        left join siparis_kont_mal_cinsleri m on (m.kontmalcinsid = s.kontmalcinsid)
                                                                        left join nak_limanlar l on (l.naklimanid = s.naklimanid)
                                                                        left join nak_gemiler g on (g.nakgemiid = s.nakgemiid)
                                                                        left join nak_ambalaj_sekilleri amb on (amb.nakambalajsekilid = s.nakambalajsekilid)
                                                            where s.konteynerid = " + konteynerid + @" and s.aktifgirisid = k.kontstokharaktifid and bs.aktif = 1  and s.kontharsureckodid = " + Convert.ToInt32(Sabitler.kontharsurecleri.kapatildi) + @" " + swhere + " order by s.kontstokharid desc ", cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }

        public static int KontStokDegKontrol(int kontdepoid, int kontbaslikid, NpgsqlConnection cnn)
        {
            try
            {
                // Passes depot and header to fn_kont_depo_deg_sure_knt and returns its int answer,
                // with 0 on error.
                string query = "select fn_kont_depo_deg_sure_knt(" + kontdepoid + ", " + kontbaslikid + ")";
                return Convert.ToInt32(MyDBUtils.GetAsTable(query, cnn).Rows[0]["fn_kont_depo_deg_sure_knt"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
                return 0;
            }
        }

        //Acentalara Göre Rapor Kontrolu
        public static string KontRaporSql(int kontacentaid, int nakhizid, NpgsqlConnection cnn)
        {
            try
            {
                // Finds the report SQL text linked to an agency for one service type through
                // kont_acenta_raporlari and kont_acenta_rapor_ind.
                DataTable dt = MyDBUtils.GetAsTable(@"select i.raporsql from kont_acenta_raporlari r
                                                            left join kont_acenta_rapor_ind i on (r.kontacentaraporindid = i.kontacentaraporindid)
                                                            where r.konacentaid =" + kontacentaid + " and i.nakhizmettipid = " + nakhizid + "", cnn); 


                // No mapping, or more than one, yields null, so an agency must have exactly one
                // report per service type.
                if (dt.Rows.Count != 1)
                    return null;

                // A stored NULL raporsql comes back as an empty string, because DBNull.ToString()
                // returns "".
                return dt.Rows[0]["raporsql"].ToString();
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
                return null;
            }
        }

        //Konteyner Stok Hesaplama
        public static int KontStok(int konteynerid, NpgsqlConnection cnn)
        {
            try
            {
                // Stock is total entries minus total exits over active headers, counting only
                // process codes above talep, so pending requests are excluded. For example, two
                // entries (kontgiris 1) and one exit (kontcikis 1) give 2 - 1 = 1. A container
                // with no movements sums to NULL, which coalesce turns into 0.
                DataTable dtKontStok = MyDBUtils.GetAsTable(@"select coalesce(sum(s.kontgiris) - sum(s.kontcikis), 0) as kont
                                                            from kont_stok_har s 
                                                            left join kont_stok_har_baslik b on (b.kontstokharbaslikid = s.kontstokharbaslikid)
                                                            where b.aktif=1 and s.kontharsureckodid > " + Convert.ToInt32(Sabitler.kontharsurecleri.talep) + " and s.konteynerid = " + konteynerid + "", cnn);

                if (dtKontStok.Rows.Count == 0)
                    return 0;

                return Convert.ToInt32(dtKontStok.Rows[0]["kont"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
                return 0;
            }

        }

        public static int KontDepoDevir(string kontno, int kontacenta, int hat, int boyut, int tip, int durum, int yuk, int depoid, NpgsqlConnection cnn)
        {
            try
            {
                // Sends a container's number and attributes with the target depot to
                // fn_kont_depo_devir and returns the function's int result, or 0 on error.
                string query = "select fn_kont_depo_devir('" + SqlMetin(kontno) + "', " + kontacenta + ", " + hat + ", " + boyut + ", " + tip + ", " + durum + ", " + yuk + ", " + depoid + " )";
                return Convert.ToInt32(MyDBUtils.GetAsTable(query, cnn).Rows[0]["fn_kont_depo_devir"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
                return 0;
            }
        }
        public static DataTable WsKontHareketList(int kontdepoid, int konteynerid, NpgsqlConnection cnn)
        {
            // Lists, oldest first, all movements under active headers at or past the talep stage
            // that belong to the container's latest closed entry at this depot. The inner query
            // finds closed full or empty entry rows (kontgiris 1, kontcikis 0), and the outer max
            // picks the highest id among them. tipboyut joins the size id, an apostrophe-space and
            // the type code, e.g. 20 and DC become 20' DC. It uses the movement's own size and
            // type except when kontharsureckodid is 40, where the container's current ones are
            // used.
            NpgsqlDataAdapter da = new NpgsqlDataAdapter("select s.kontstokharid, s.konteynerid, k.konteynerno, b.islemtarihi, n.nakhizmettipadi,"
                                                            + @" case when s.kontharsureckodid <> 40 then kby.kontboyutid ||''' '||kb.kontbicimkodu else kbyy.kontboyutid ||''' '||kbb.kontbicimkodu end as tipboyut, n.nakhizmettipid"
                                                            + @" from kont_stok_har_baslik b"
                                                            + @" left join kont_stok_har s on (b.kontstokharbaslikid = s.kontstokharbaslikid)"
                                                            + @" left join kont_konteyner k on (k.konteynerid = s.konteynerid)"
                                                            + @" left join nak_hizmet_tipleri n on (n.nakhizmettipid = s.nakhizmettipid)"
                                                            + @" left join kon_kont_bicimleri kb on  (kb.kontbicimid = s.kontbicimid)"
                                                            + @" left join kon_kont_boyutlari kby on (kby.kontboyutid = s.kontboyutid)"
                                                            + @" left join kon_kont_bicimleri kbb on  (kbb.kontbicimid = k.kontbicimid)"
                                                            + @" left join kon_kont_boyutlari kbyy on (kbyy.kontboyutid = k.kontboyutid)"
                                                            + @" where s.aktifgirisid is not null"
                                                            + @" and s.kontharsureckodid >= " + Convert.ToInt32(Sabitler.kontharsurecleri.talep) + @" and b.aktif = 1  and s.aktifgirisid in "
                                                            + @" ("
                                                            + @"  select max(kont.kontstokharid)"
                                                            + @" from"
                                                            + @" ("
                                                            + @" select max(bb.islemtarihi) as trh, ss.kontstokharid"
                                                            + @" from kont_stok_har_baslik bb"
                                                            + @" left join kont_stok_har ss on (bb.kontstokharbaslikid = ss.kontstokharbaslikid)"
                                                            + @" where bb.aktif=1  "
                                                            + @" and bb.kontdepoid= " + kontdepoid + @"  and ss.kontgiris=1 and ss.kontcikis=0 "
                                                            + @" and ss.nakhizmettipid in (" + Convert.ToInt32(Sabitler.kontnakhizmettipleri.bosgiris) + @"," + Convert.ToInt32(Sabitler.kontnakhizmettipleri.dolugiris) + @")  and ss.kontharsureckodid = " + Convert.ToInt32(Sabitler.kontharsurecleri.kapatildi) + @"  and ss.konteynerid= " + konteynerid + @"  group by ss.kontstokharid"
                                                            + @" ) as kont"                                
                                                            + @" )"
                                                            + @" order by b.islemtarihi, s.kontstokharid"
                                                            , cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }
        //Konteyner Kısa Bilgileri
        public static DataTable KontKisaBilgi(string konteynerno, int kontdepo, NpgsqlConnection cnn)
        {
            // Returns a short container record only if the number matches and the container's
            // active depot is kontdepo, so a container at another depot gives an empty table. The
            // tip column uses the same size-apostrophe-code format as WsKontHareketList.
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(@"select k.konteynerid, k.konacentaid, a.konacentaadi, k.konhatid, h.konhatadi,
                                                            k.kontbicimid, k.kontboyutid, k.kontyukdurum,
                                                            b.kontboyutid ||''' '||t.kontbicimkodu as tip , case k.kontyukdurum when 0 then 'BOŞ' when 1 then 'DOLU' end as yuk, 
                                                            k.kontdurumid, d.kontdurum, kontdara, kontpayload, kontstokharaktifid
                                                            from kont_konteyner k
                                                            left join kon_acentalar a on (a.konacentaid = k.konacentaid)
                                                            left join kon_hatlar h on (h.konhatid = k.konhatid)
                                                            left join kon_kont_bicimleri t on (t.kontbicimid = k.kontbicimid)
                                                            left join kon_kont_boyutlari b on (b.kontboyutid = k.kontboyutid)
                                                            left join kont_durumlari d on (d.kontdurumid = k.kontdurumid)
                                                            where k.konteynerno = '" + SqlMetin(konteynerno) + "' and k.kontaktifdepoid= " + kontdepo + "" , cnn);

            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }

        public static int KontHasarTespitKontrol(int depoid, int kontid, int nakhizmettipi, prj1.utils.Genel pGenel)
        {
            // Finds the header of a movement of the given service type, at or past the talep
            // stage, on the container's current entry at this depot (from
            // fn_kont_stok_har_aktifgirisid). The movement's agency and line pair must also appear
            // among the pairs returned by fn_kont_acenta_hat_devir_knt for that entry. The result
            // is a header id, not a count.
            object IO = pGenel.myDBUtils.ExecScaler(string.Format(@"select kont.kontstokharbaslikid
                                                                from
                                                                (                                   
                                                                select s.kontstokharbaslikid, s.aktifgirisid, s.konacentaid, s.konhatid
                                                                from kont_stok_har_baslik b
                                                                left join kont_stok_har s on (b.kontstokharbaslikid = s.kontstokharbaslikid)
                                                                where b.aktif = 1 
                                                                and s.kontharsureckodid >= {0} and s.nakhizmettipid = {1}
                                                                and s.aktifgirisid = (select fn_kont_stok_har_aktifgirisid({2}, {3}))                               
                                                                ) as kont
                                                                where (kont.konacentaid, kont.konhatid) in (select p_acentaid, p_hatid from fn_kont_acenta_hat_devir_knt(kont.aktifgirisid))"
                                                                    , Convert.ToInt32(Sabitler.kontharsurecleri.talep), nakhizmettipi, depoid, kontid));

            // A SQL NULL result means no damage-check header was found and maps to 0. A nonzero
            // return is the header id itself.
            if (IO == DBNull.Value)
                return 0;
          
            return Convert.ToInt32(IO);
        }

        public static string KontPtiSetDrecesi(int depoid, int kontid, prj1.utils.Genel pGenel)
        {
            // Builds a set value text from the latest closed PTI movement (short or long type) of
            // the container's current entry, skipping devir rows. ptisetdurum 0 prefixes '-', 1
            // prefixes '+', so 0 and 18 give -18. Any other flag makes the concatenation NULL.
            // Within the subquery the highest kontstokharid wins, and group by makes
            // max(islemtarihi) that row's own date.
            object IO = pGenel.myDBUtils.ExecScaler(string.Format(
                                                               @"select case ss.ptisetdurum when 0 then '-' when 1 then '+' end || ss.ptisetderecesi as setderecesi
                                                               from kont_stok_har_baslik bb
                                                               left join kont_stok_har ss on (bb.kontstokharbaslikid = ss.kontstokharbaslikid)
                                                               where (bb.islemtarihi, ss.kontstokharid) =
                                                               (
                                                                  select max(b.islemtarihi), s.kontstokharid
                                                                  from kont_stok_har_baslik b
                                                                  left join kont_stok_har s on (b.kontstokharbaslikid = s.kontstokharbaslikid)
                                                                  where b.aktif=1
                                                                  and b.devirkontrol =0  
                                                                  and s.aktifgirisid = fn_kont_stok_har_aktifgirisid({0}, {1})
                                                                  and s.nakhizmettipid in ({2},{3}) 
                                                                  and s.kontharsureckodid = {4} 
                                                                  group by s.kontstokharid
                                                                  order by s.kontstokharid DESC
                                                                  limit 1
                                                               )"
                                                                    , depoid, kontid,
                                                                    Convert.ToInt32(Sabitler.kontnakhizmettipleri.ptikisa), Convert.ToInt32(Sabitler.kontnakhizmettipleri.ptiuzun),
                                                                    Convert.ToInt32(Sabitler.kontharsurecleri.kapatildi)));
            // Only a null object maps to null here. A DBNull result would pass through ToString()
            // and come back as an empty string.
            if (IO == null)
                return null;

            return IO.ToString();
        }

        public static int KontPtiYikamaOtoTalep(int pkontstokharid, prj1.utils.Genel pGenel)
        {
            // Asks fn_kont_pti_yikama_oto_talep to create the automatic washing request for this
            // movement. A NULL result is returned as 0, otherwise the function's int value.
            object IO = pGenel.myDBUtils.ExecScaler(string.Format("select fn_kont_pti_yikama_oto_talep({0})", pkontstokharid));

            if (IO == DBNull.Value)
                return 0;

            return Convert.ToInt32(IO);
        }

        public static int KontTrfTamirBakimHatKopyala(int[] hatid, int depoid, int baslikid, NpgsqlConnection cnn)
        {
            try
            {
                // One database timestamp is taken before the loop, so every copied header and
                // detail row gets the same aczaman.
                DateTime dbdate = MyDBUtils.GetDbDateTime();

                // An empty array writes nothing and still returns 1. An exception stops the loop,
                // leaves later lines uncopied and returns 0; this catch issues no rollback.
                foreach (int hat in hatid)
                {
                    // The new header key is drawn first, because the detail insert below must
                    // point its rows at it.
                    int trfbasid = Genel.GenelStatic.myDBUtils.seq_al("trf_kont_tamir_bakim_baslik_seq");
                    // Copies the source header's dates, labour multiplier, currencies and VAT rate
                    // into a new header for this depot and line. Only the key, depot, line and
                    // creation stamp change.
                    Genel.GenelStatic.myDBUtils.execSQL(@"insert into trf_kont_tamir_bakim_baslik 
                                                        (trfkonttamirbakimbaslikid, kontdepoid, konhatid, baslamatarihi, bitistarihi, 
                                                        kontdepoiscilikucretcarpani, kontdepoparabirimkodu,konhatparabirimkodu, kdvorani, acuserkodu, aczaman)
                                                        select " + trfbasid + @", " + depoid + @", " + hat + @", baslamatarihi, bitistarihi, 
                                                        kontdepoiscilikucretcarpani, kontdepoparabirimkodu,konhatparabirimkodu, kdvorani, '" + Genel.GenelStatic.ayarlar.kullanici + @"', '" + dbdate + "'" +
                                                        " from trf_kont_tamir_bakim_baslik where trfkonttamirbakimbaslikid=" + baslikid + "");

                    // Every detail row of the source header is duplicated under the new header,
                    // each taking a fresh key from trf_kont_tamir_bakim_detay_seq. Prices, times,
                    // totals, active flag and notes are copied unchanged.
                    Genel.GenelStatic.myDBUtils.execSQL(@"insert into trf_kont_tamir_bakim_detay 
                                                        (trfkonttamirbakimdetayid, trfkonttamirbakimbaslikid, konttamirbakimhasarbolgeid, 
                                                         malzemefiyati, iszamani, iscilikucreti, toplamtutar, aktif, aciklama, acuserkodu, aczaman)
                                                        select nextval('trf_kont_tamir_bakim_detay_seq'), " + trfbasid + @", konttamirbakimhasarbolgeid, malzemefiyati, iszamani, iscilikucreti, toplamtutar, aktif, aciklama, '" + Genel.GenelStatic.ayarlar.kullanici + @"', '" + dbdate + "'" + 
                                                        " from trf_kont_tamir_bakim_detay where trfkonttamirbakimbaslikid=" + baslikid + "");
                }

                return 1;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Müşteri Tarifeleri");
                return 0;
            }
        }

        public static DataTable KontTrfTamirBakim(int depoid, int konhatid, NpgsqlConnection cnn)
        {

            // Picks the single non-cancelled tariff header for the depot and line with the latest
            // start date, using the latest end date to break ties. The result table is empty when
            // none exists.
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(string.Format(@"select *
                                                                from trf_kont_tamir_bakim_baslik
                                                                where iptalkodu=0 and kontdepoid= {0} and konhatid= {1}
                                                                order by baslamatarihi desc, bitistarihi desc
                                                                limit 1", depoid, konhatid), cnn);

            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];

        }

        public static double KontDovizPariteAl(string depodoviz, string hatdoviz, prj1.utils.Genel pGenel)
        {
            // Divides the line currency's rate by the depot currency's rate, both for today's
            // server date, and rounds to 4 decimals. Note that {0} is hatdoviz and {1} is
            // depodoviz. For example, rates 30 and 1 give 30.0000, and rates 1 and 30 give 0.0333.
            // A zero depot rate raises a division error, and with no catch here it propagates.
            object IO = pGenel.myDBUtils.ExecScaler(string.Format(@"select round(cast((select fn_kur_al(cast(now() as date), '{0}', '') / 
                                                                                  (select fn_kur_al(cast(now() as date), '{1}', ''))) as numeric), 4) as parite", hatdoviz, depodoviz));
            if (IO == null)
                return 0;

            return Convert.ToDouble(IO);
        }

        public static int KontTamirBakimHizmetHesapla(int kontstokharid, prj1.utils.Genel pGenel)
        {
            // Asks fn_kont_stok_har_tamir_bakim_hizmet_hesapla to compute the repair service for
            // one movement and returns its int result. A null object becomes 0.
            object IO = pGenel.myDBUtils.ExecScaler(string.Format("select fn_kont_stok_har_tamir_bakim_hizmet_hesapla({0})", kontstokharid));

            if (IO == null)
                return 0;

            return Convert.ToInt32(IO);
        }

        public static int KontStokHarSevkIslem(int[] stokharid, int knt, int sevkgemi, int sevkliman, NpgsqlConnection cnn)
        {
            try
            {
                DataSet ds = new DataSet();
                // The movement ids travel as a typed parameter, while the flag, ship and port ids
                // are pasted into the text.
                NpgsqlCommand cmd = new NpgsqlCommand("select fn_kont_stok_har_sevk_islem(:stokharid, " + knt + ", " + sevkgemi + "," + sevkliman + ")", cnn);
                // The int array is bound as a PostgreSQL integer[] (Array | Integer), so the
                // server function receives every id in one call. An empty array is passed as an
                // empty array.
                cmd.Parameters.Add(new NpgsqlParameter("stokharid", NpgsqlDbType.Array | NpgsqlDbType.Integer)).Value = stokharid;
                NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd);
                da.Fill(ds);

                // Returns the function's int result. On error this catch only reports and returns
                // 0, with no rollback.
                return Convert.ToInt32(ds.Tables[0].Rows[0]["fn_kont_stok_har_sevk_islem"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Stok Hareketleri Sevkiya");
                return 0;
            }
        }

        public static int KontStokHarSevkiyat(int[] stokharid, int knt, int sevkgemi, int sevkliman,  NpgsqlConnection cnn)
        {
            // Forwards all arguments unchanged to KontStokHarSevkIslem, so both names behave
            // identically.
            return KontStokHarSevkIslem(stokharid, knt, sevkgemi, sevkliman, cnn);
        }

        public static string KontMuhurStokKnt(int pkontdepoid, int pkonhatid, string pmuhurno, NpgsqlConnection cnn)
        {
            try
            {
                // Looks for a seal with this number that has not yet left stock (muhurcikistarihi
                // null) at the given depot and line.
                DataTable dt = MyDBUtils.GetAsTable(string.Format(@"select muhurno
                                                                           from kont_muhur_stok_har
                                                                           where muhurcikistarihi is null and kontdepoid = {0} 
                                                                           and konhatid = {1} and muhurno = '{2}'", pkontdepoid, pkonhatid, SqlMetin(pmuhurno)), cnn);
                // Found returns the seal number, not found returns null. If several open rows
                // share the number, the first returned row is used.
                if (dt.Rows.Count > 0)
                    return dt.Rows[0]["muhurno"].ToString();

                return null;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Konteyner Depo Hareketleri");
                // On error the exception message itself is returned. A non-null result therefore
                // means either "seal in stock" or a failure text, and callers must compare it with
                // the requested number to tell them apart.
                return ex.Message;
            }
        }

        public static DataTable KontMuhurStokBilgi(int pkontdepoid, int pkonhatid, string pmuhurno, NpgsqlConnection cnn)
        {
            // Same open-seal filter as KontMuhurStokKnt, but returns every column of all matching
            // rows.
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(string.Format(@"select *
                                                                        from kont_muhur_stok_har
                                                                        where muhurcikistarihi is null and kontdepoid = {0} 
                                                                        and konhatid = {1} and muhurno = '{2}'", pkontdepoid, pkonhatid, SqlMetin(pmuhurno)), cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }

        public static int KontMailGonder(int olayid, int konstokharid, int kontharsureckod, string islemtipi, NpgsqlConnection cnn)
        {
            // Calls fn_bl_yeni with the event id, movement id, process code, escaped operation
            // type, current user and a NULL last argument. Any result set is ignored, and
            // exceptions propagate.
            MyDBUtils.execSQL("select * from fn_bl_yeni(" + olayid + ", " + konstokharid + ", " + kontharsureckod + @", '" + SqlMetin(islemtipi) + @"','" + prj1.utils.Genel.GenelStatic.ayarlar.kullanici + @"',null)", cnn);
            // The return value is 1 whenever execSQL did not throw.
            return 1;
        }

        public static DataTable KontSonGirisBilgi(int depoid, int kontid, NpgsqlConnection cnn)
        {
            // Returns the container's latest closed full or empty entry at this depot, skipping
            // devir rows. Only the highest kontstokharid is kept, via limit 1 inside the in-list.
            // All header and detail columns are included, plus an emanet value from
            // fn_kont_depo_emanet_stok_kontrol for that entry.
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(string.Format(@"select *, (select fn_kont_depo_emanet_stok_kontrol(bb.kontdepoid, ss.aktifgirisid)) as emanet
                                                                          from kont_stok_har_baslik bb
                                                                          left join kont_stok_har ss on (bb.kontstokharbaslikid = ss.kontstokharbaslikid)
                                                                          where (bb.islemtarihi, ss.kontstokharid) in
                                                                          (
                                                                              select max(b.islemtarihi) as trh, s.kontstokharid
                                                                              from kont_stok_har_baslik b
                                                                              left join kont_stok_har s on (b.kontstokharbaslikid = s.kontstokharbaslikid)
                                                                              where b.aktif=1 and 
                                                                              b.kontdepoid= {0}
                                                                              and s.kontgiris=1  and s.kontcikis=0 
                                                                              and s.nakhizmettipid in ({1},{2}) and s.kontharsureckodid ={3} 
                                                                              and b.devirkontrol=0 and s.konteynerid= {4}
                                                                              group by s.kontstokharid
                                                                              order by s.kontstokharid desc
                                                                              limit 1
                                                                          )", depoid, Convert.ToInt32(Sabitler.kontnakhizmettipleri.dolugiris), 
                                                                      Convert.ToInt32(Sabitler.kontnakhizmettipleri.bosgiris), 
                                                                      Convert.ToInt32(Sabitler.kontharsurecleri.kapatildi), kontid), cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }

        public static int KontMuhurStokIslem(int kontdepoid, int pkonhatid, string pmuhurno, int pkontstokharid, int pislem, int pemanetstok, int pmuhurislemtipi, int pmuhurdurum, prj1.utils.Genel pGenel)
        {
            // Passes depot, line, escaped seal number, movement id and four flags by position to
            // fn_kont_muhur_stok_islem. There is no exception handling; a database error
            // propagates to the caller.
            return Convert.ToInt32(pGenel.myDBUtils.ExecScaler(string.Format("select fn_kont_muhur_stok_islem({0}, {1}, '{2}', {3}, {4}, {5}, {6}, {7})", kontdepoid, pkonhatid, SqlMetin(pmuhurno), pkontstokharid, pislem, pemanetstok, pmuhurislemtipi, pmuhurdurum)));
        }

        public static DataTable KontStokHarBilgi(int kontstokharid, NpgsqlConnection cnn)
        {
            // Returns the detail row and its header for one movement id. select * over the join
            // exposes columns of both tables.
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(string.Format(@"select *                                 
                                                                          from kont_stok_har_baslik b
                                                                          left join kont_stok_har s on s.kontstokharbaslikid = b.kontstokharbaslikid
                                                                          where s.kontstokharid={0}", kontstokharid), cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }

        public static DataTable KontKantarSonBilgi(object arac, object romork, Boolean romorkdurum, NpgsqlConnection cnn)
        {
            // The filter starts as a space and every fragment begins with "and", so it can follow
            // the fixed conditions directly.
            string where = " ";

            // An int is treated as a vehicle id and a string as a plate. Null or any other type
            // adds no vehicle filter, so the newest weighing of any vehicle can match.
            if (arac is int)
                where = where + " and b.aracid = " + arac + " ";
            else if (arac is string)
                where = where + " and b.pysaracplaka = '" + SqlMetin((string)arac) + "' ";

            // With romorkdurum false the trailer is filtered like the vehicle, by id or by plate.
            // With true the row must have no trailer id and an empty or null trailer plate.
            if (romorkdurum == false)
            {
                if (romork is int)
                    where = where + " and b.romorkaracid=" + romork + " ";
                else if (romork is string)
                    where = where + " and b.pysromorkplaka='" + SqlMetin((string)romork) + "'  ";

            }
            else
                where = where + " and (b.romorkaracid is null and (pysromorkplaka is null or pysromorkplaka ='')) ";



            // Returns the most recent active header that has a first weighing, with depot name,
            // creating user's full name, driver name, time and first weight. The driver name comes
            // from personel when soforid is set and otherwise from pys_soforler.
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(string.Format(@"select kontdepoadi,
                                                                        (select k.adi ||' '|| k.soyadi  from kullanicilar k where k.userkodu = b.acuserkodu) opt,
                                                                        case when b.soforid is not null then p.adi ||' '|| p.soyadi else pys.adi ||' '|| pys.soyadi end sofor,
                                                                        b.islemtarihi, b.birincitarti
                                                                        from kont_stok_har_baslik b
                                                                        left join kont_stok_har s on (s.kontstokharbaslikid = b.kontstokharbaslikid)
                                                                        left join kont_depolari d on d.kontdepoid = b.kontdepoid
                                                                        left join pys_soforler pys on pys.pyssoforid = b.pyssoforid
                                                                        left join personel p on p.personelid = b.soforid
                                                                        where b.aktif=1 and b.birincitarti is not null {0}
                                                                        order by b.islemtarihi desc
                                                                        limit 1", where), cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }

        #region Kantar İşlemleri
        #region Kantar Classlar
        /// <summary>
        /// Weighbridge serial settings for one depot, filled by position from
        /// kont_kantar_parametre. fissayi comes from the fisyazdirmasayisi column.
        /// </summary>
        public class KontKantarSeriPort
        {
            public string port;
            public int baudrate;
            public int databit;
            public string stopbit;
            public string parity;
            public int packetbyte;
            public int fissayi;
            public int birincitartikontrol;
            public int ikincitartikontrol;
            public int islemtipi;

        }

        /// <summary>
        /// Weighing figures for a container's latest inner weighbridge movement. durum is computed
        /// in SQL, not stored.
        /// </summary>
        public class KontKantarBilgi
        {
            public decimal birinciTarti;
            public decimal ikinciTarti;
            public decimal DBA;
            public decimal kantarPayload;
            public decimal kantarDara;
            public decimal durum;
        }

        /// <summary>
        /// Reads columns 0 to 9 in the order of the select in KontKantarSeriPortAl; port, stopbit
        /// and parity are kept as text.
        /// </summary>
        public static KontKantarSeriPort KontKantarSeriPortYukle(DataRow rowKont, NpgsqlConnection cnn)
        {
            KontKantarSeriPort result = new KontKantarSeriPort();
            result.port = MyFunctions.MetinOlarak(rowKont[0]);
            result.baudrate = MyFunctions.TamSayiOlarak(rowKont[1]);
            result.databit = MyFunctions.TamSayiOlarak(rowKont[2]);
            result.stopbit = MyFunctions.MetinOlarak(rowKont[3]);
            result.parity = MyFunctions.MetinOlarak(rowKont[4]);
            result.packetbyte = MyFunctions.TamSayiOlarak(rowKont[5]);
            result.fissayi = MyFunctions.TamSayiOlarak(rowKont[6]);
            result.birincitartikontrol = MyFunctions.TamSayiOlarak(rowKont[7]);
            result.ikincitartikontrol = MyFunctions.TamSayiOlarak(rowKont[8]);
            result.islemtipi = MyFunctions.TamSayiOlarak(rowKont[9]);

            return result;
        }

        public static KontKantarSeriPort KontKantarSeriPortAl(int KontDepo, NpgsqlConnection cnn)
        {
            DataTable dtKonts = prj1.MyDBUtils.GetAsTable(string.Format(@"select port,baudrate, databit, stopbit, parity, packetbyte, fisyazdirmasayisi, 
                                                                birincitartikontrol, ikincitartikontrol, islemtipi
                                                                from kont_kantar_parametre where kontdepoid={0}", KontDepo), cnn);

            // Null is returned when the depot has no parameter row or more than one, so each depot
            // needs exactly one.
            if (dtKonts.Rows.Count != 1)
                return null;

            KontKantarSeriPort result = KontKantarSeriPortYukle(dtKonts.Rows[0], cnn);
            return result;
        }

        public static KontKantarBilgi KontKantarBilgiYukle(DataRow rowKont, NpgsqlConnection cnn)
        {
            KontKantarBilgi resultInventory = new KontKantarBilgi();
            // Every column is read with 0m as the second argument of OndalikSayiOlarak, including
            // durum, whose SQL value is NULL for non-zero kantaryukcinsi.
            resultInventory.birinciTarti = MyFunctions.OndalikSayiOlarak(rowKont[0], 0m);
            resultInventory.ikinciTarti = MyFunctions.OndalikSayiOlarak(rowKont[1], 0m);
            resultInventory.DBA = MyFunctions.OndalikSayiOlarak(rowKont[2], 0m);
            resultInventory.kantarPayload = MyFunctions.OndalikSayiOlarak(rowKont[3], 0m);
            resultInventory.kantarDara = MyFunctions.OndalikSayiOlarak(rowKont[4], 0m);
            resultInventory.durum = MyFunctions.OndalikSayiOlarak(rowKont[5], 0m);
            
            return resultInventory;
        }

        public static KontHarUtils.KontKantarBilgi KontKantarBilgiAl(int KontDepo, String KontNo, NpgsqlConnection cnn)
        {
            KontKantarBilgi result = null;

            // Takes the newest closed full or empty inner weighing movement on the entry that the
            // container's record marks as active at this depot. durum is payload plus tare minus
            // DBA only when kantaryukcinsi is 0. For example, 28000 + 2200 - 30000 gives 200.
            DataTable dtKonts = prj1.MyDBUtils.GetAsTable(string.Format(@"select b.birincitarti, s.ikincitarti, s.dba, s.kantarpayload, s.kantardara,
                                                                        case when s.kantaryukcinsi = 0 then (coalesce(s.kantarpayload, 0) + 
                                                                        coalesce(s.kantardara, 0) - coalesce(s.dba, 0)) else null end durum 
                                                                 from kont_stok_har_baslik b
                                                                 inner join kont_stok_har s on s.kontstokharbaslikid = b.kontstokharbaslikid
                                                                 where s.aktifgirisid in 
                                                                 (
                                                                     select k.kontstokharaktifid
                                                                     from kont_konteyner k
                                                                     where k.kontaktifdepoid = {0}
                                                                     and k.konteynerno = '{1}'
                                                                 )
                                                                 and b.aktif = 1
                                                                 and s.kontharsureckodid = {2}
                                                                 and s.nakhizmettipid in ({3},{4})
                                                                 order by b.islemtarihi desc
                                                                 limit 1", KontDepo, SqlMetin(KontNo), Convert.ToInt32(Sabitler.kontharsurecleri.kapatildi), Convert.ToInt32(Sabitler.kontnakhizmettipleri.ickantardolu), Convert.ToInt32(Sabitler.kontnakhizmettipleri.ickantarbos)), cnn);

            // No movement gives null. limit 1 keeps the count from exceeding one.
            if (dtKonts.Rows.Count != 1)
                return null;

            result = KontKantarBilgiYukle(dtKonts.Rows[0], cnn);
            return result;
        }
        #endregion
        #endregion

    }
}
