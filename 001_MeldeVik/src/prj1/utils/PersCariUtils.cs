/*
 * Handles personnel account movements in the pers_cari_har table and their installment, earnings
 * and payment-request steps, mostly by building SQL text and calling PostgreSQL functions through
 * MyDBUtils. Reads use either pGenel.myDBUtils or the connection passed in, while some writes go
 * through the shared Genel.GenelStatic.myDBUtils instance. The writing methods catch every
 * exception, report it through HataDBUpdate and return 0, so 0 doubles as their failure value.
 * Most of them first call rollback on the shared instance, which acts on that instance's own
 * transaction field, not on cnn. Only PersCariHarOdemeIslem opens and commits a transaction
 * itself.
 */
using System;
using System.Data;
using Npgsql;


namespace prj1.utils
{
    public class PersCariUtils
    {

        /// <summary>
        /// Stored by the constructor; the static methods take Genel as an argument or use
        /// Genel.GenelStatic instead.
        /// </summary>
        private Genel genel;

        public string name = "PersCariUtils";

        /// <summary>
        /// Holds the cariborcalacak, teslimeden, teslimalan and odemekontrol values from one
        /// belge_tipleri row, in field order, as read by BelgeTipiAl.
        /// </summary>
        public class PersBelgeDurum
        {
            public int BelgeDurum;
            public int TeslimEden;
            public int TeslimAlan;
            public int OdemeDurum;
        }

        public PersCariUtils(Genel pGenel)
        {
	        genel = pGenel;
        }

        /// <summary>
        /// The balance is sum(alacak) minus sum(borc) over the matching rows, so alacak 500 and
        /// borc 200 give 300; durum is inserted unchanged into the IN list.
        /// </summary>
        public static double BakiyeAl(int persid, string durum, Genel pGenel)
        {
            // Belirtilen bakiye durumuna göre personel borç alacak bilgisi cekilir.
            // 1: Sadece aktif kayitlar, 0: sadece pasifler, 1,0: hepsi

            object tmpObj = pGenel.myDBUtils.ExecScaler("SELECT sum(alacak) - sum(borc) as bakiye from pers_cari_har WHERE personelid = " + Convert.ToString(persid) + " and aktif in (" + durum + ")");

            // With no matching rows the sums are NULL, which arrives as DBNull and is turned into
            // 0.
            if (tmpObj == DBNull.Value) tmpObj = 0;
	        return Convert.ToDouble(tmpObj);
        }


        /// <summary>
        /// Returns null when the type id has no row. Otherwise it copies the four columns, and a
        /// NULL in any of them makes Convert.ToInt32 throw.
        /// </summary>
        public static PersBelgeDurum BelgeTipiAl(int pBelgeTipiDurum, Genel pGenel)
        {
            // Belgetipinin borc alacak durumu bilgisi getirilir. Borc alacak;teslimeden teslimalan odemekontrol

            DataTable tbBelgeTipi = pGenel.myDBUtils.GetAsTable("SELECT cariborcalacak, teslimeden, teslimalan, odemekontrol FROM belge_tipleri WHERE belgetipid = " + System.Convert.ToString(pBelgeTipiDurum));
	        if (tbBelgeTipi.Rows.Count == 0) return null;
            DataRow rs = null;
            rs = tbBelgeTipi.Rows[0];
                if (rs != null)
                {
                    PersBelgeDurum belgedurum = new PersBelgeDurum();
                    belgedurum.BelgeDurum = Convert.ToInt32(rs["cariborcalacak"]);
                    belgedurum.TeslimEden    = Convert.ToInt32(rs["teslimeden"]);
                    belgedurum.TeslimAlan    = Convert.ToInt32(rs["teslimalan"]);
                    belgedurum.OdemeDurum    = Convert.ToInt32(rs["odemekontrol"]);

                    return belgedurum;

                }
            
            return null;
        }

        /// <summary>
        /// Bir personelin puantajını hakedise dönüştürme
        /// </summary>
        /// <param name="persid"></param>
        /// <param name="pyil">Hakediş Yılı</param>
        /// <param name="pay">Ay</param>
        /// <param name="cnn">bağlantı</param>
        /// <returns></returns>
        public static int PersHakedisHesapla(int persid, int pyil, int pay, NpgsqlConnection cnn)
        {
            try
            {
                // fn_pers_hakedis_hesapla receives the person, year, month and a fixed 1 as the
                // fourth argument. Its result column carries the function's name, which is how the
                // value is read back. The call runs on cnn, but the failure path rolls back the
                // shared instance.
                int tmpObj = Convert.ToInt32(MyDBUtils.GetAsTable("select fn_pers_hakedis_hesapla(" + persid + " , " + pyil + " , " + pay + ", 1)", cnn).Rows[0]["fn_pers_hakedis_hesapla"]);
                return tmpObj;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Hakediş");
                return 0;
            }
        }
	






        /// <summary>
        /// Personelin Bilgileri alınır
        /// </summary>
        /// <param name="personelid"></param>
        /// <param name="cnn"></param>
        /// <returns></returns>
        public static DataTable Personelbilgi(int personelid, NpgsqlConnection cnn)
        {
            // personelid is written into the SQL text; with no such person the table has columns
            // but no rows.
            NpgsqlDataAdapter navAdapt = new NpgsqlDataAdapter("select * from personel where personelid= " + personelid + "", cnn);
            DataSet tmpDS = new DataSet();
            navAdapt.Fill(tmpDS);
            return tmpDS.Tables[0];       
        }

        /// <summary>
        /// Personel cariye kAyit at...
        /// </summary>
        /// <param name="id">Eğer taksitli işlenecekse o işlenmiş taksit satırı id</param>
        /// <param name="pid">Cari İçin personel ID</param>
        /// <param name="tarih">İşlem Tarihi</param>
        /// <param name="borc">cari har borc</param>
        /// <param name="alacak">cari har alacak</param>
        /// <param name="tutar">cari har tl alacak</param>
        /// <param name="islemTipi"> cari har belge tipi </param>
        /// <param name="cnn">bağlantı</param>
        /// <returns></returns>
        public static int PersCariTaksitlendir(int? id, int pid, DateTime tarih, decimal borc, decimal alacak, decimal tutar, int islemTipi, NpgsqlConnection cnn)
        {

            try
            {
                // The person is read on cnn first, because sirket, masrafmid, bolgeid and
                // departmanid are copied from that row. A missing row makes Rows[0] throw, which
                // ends in the catch with a 0 result.
                DataTable tbPers = Personelbilgi(pid, cnn);

                // The key comes from pers_cari_har_seq on the shared connection, and the insert
                // runs there too, while the lookups use cnn.
                int tmpPersCariId = Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");


                // Decimals go through ToString with commas turned into dots, so 1234,50 under a
                // comma-decimal culture becomes 1234.50 in the SQL; the date is quoted as its
                // DateTime.ToString text. The fixed values are dovizkuru 1, degzaman null,
                // ekrantipi 5, hesapkesim 0, aktif 1 and basimsayisi 0, and taksitid is set to id
                // or null.
                Genel.GenelStatic.myDBUtils.execSQL("insert into pers_cari_har (perscariharid, personelid, belgetipid, islemtarihi, borc, alacak, tltutar, parabirimi,\r\n" +
                        "                                                    dovizkuru, donem, sirket, masrafmid, bolgeid, departmanid, acuserkodu, degzaman, ekrantipi, hesapkesim, aktif, taksitid, basimsayisi)\r\n" +
                        "                                                    values (" + tmpPersCariId + ", " + pid + ", " + islemTipi + ", '" + tarih + "', " + borc.ToString().Replace(",", ".") + "," + alacak.ToString().Replace(",", ".") + ", " + tutar.ToString().Replace(",", ".") + " ,'" + (Genel.GenelStatic.ayarlar.defParaBirimi + "") + "', 1, '" +
                        Genel.GenelStatic.ayarlar.donem + "', " + tbPers.Rows[0]["sirket"]+ ", " + tbPers.Rows[0]["masrafmid"] + ", "
                        + tbPers.Rows[0]["bolgeid"] + ", " + tbPers.Rows[0]["departmanid"] + ", '" + Genel.GenelStatic.ayarlar.kullanici + "', null, 5, 0, 1, " + (id==null ? "null" : Convert.ToString(id)) + ", 0 )");

                // When id is given, the method returns the key of the first row on cnn whose
                // taksitid equals id, instead of the sequence value.
                if (id != null)
                {
                    Object tmpTr = MyDBUtils.GetAsTable("select perscariharid from pers_cari_har where taksitid=" + (int)id + "", cnn).Rows[0]["perscariharid"];
                    return Convert.ToInt32(tmpTr);

                }

                return tmpPersCariId;
                   
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }

            
        }

        /// <summary>
        /// Personel Cari Hareket Taksitlendir
        /// </summary>
        /// <param name="persid">Personel id</param>
        /// <param name="trh">Taksit baslama tarih</param>
        /// <param name="tltutar">Toplam taksit edilecek tutar</param>
        /// <param name="sayi">Toplam Taksit Sayisi</param>
        /// <param name="cnn">Database baglantisi</param>
        /// <returns></returns>
        public static int PersCariTaksitHesapla(int persid, DateTime trh, decimal tltutar, int sayi, int id, int durum, NpgsqlConnection cnn)
        {
            try
            {
                
                // trh is quoted as DateTime text and tltutar is written with a dot as decimal
                // separator; sayi, id and durum go in unchanged. The function's result column,
                // named after the function, is returned.
                int tmpObj = Convert.ToInt32(MyDBUtils.GetAsTable("select fn_pers_cari_taksit(" + persid + " , '" + trh + "' , " + tltutar.ToString().Replace(",", ".") + ", " + sayi + " , "+id+","+durum+")", cnn).Rows[0]["fn_pers_cari_taksit"]);
                return tmpObj;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Cari Taksit");
                return 0;
            }

        }

        /// <summary>
        /// Personel Cari Hareket seçilen taksiti geri alır
        /// </summary>
        /// <param name="id">Taksit id</param>
        /// <param name="cnn">Database baglantisi</param>
        /// <returns></returns>
        public static int PersCariTaksitGeriAl(int id, NpgsqlConnection cnn)
        {
            try
            {
                // Installment rows that point to id through taksitid are deleted before the row
                // whose key is id. Both deletes run on cnn, with no transaction opened here.
                MyDBUtils.execSQL("delete from pers_cari_har where taksitid=" + id + "", cnn);
                MyDBUtils.execSQL("delete from pers_cari_har where perscariharid=" + id + "", cnn);
                return 1;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Cari Taksit");
                return 0;
            }

        }

        /// <summary>
        /// Cari borç / Alacak
        /// </summary>
        /// <param name="persid"></param>
        /// <param name="strDurum"></param>
        /// <param name="strWhere"></param>
        public static double CariBorcAlacak(int persid, string strDurum, string strWhere, Genel pGenel)
        {

            // strDurum is the selected expression, and strWhere is appended right after h.aktif
            // =1, so it must begin with its own AND. For example, strDurum sum(borc) with strWhere
            // and h.belgetipid = 3. A NULL result becomes 0.
            object tmpObj = pGenel.myDBUtils.ExecScaler("SELECT " + strDurum + " as bakiye from pers_cari_har h WHERE h.personelid = " + Convert.ToString(persid) + " and h.aktif =1 " + strWhere+"");
            if (tmpObj == DBNull.Value) tmpObj = 0;
            return Convert.ToDouble(tmpObj);

        }


        /// <summary>
        /// Talebe Redderme Eklenerek Surece Sokuldu.
        /// </summary>
        /// <param name="talepid"> || talepid </param>
        /// <param name="durum"> 1 : Onaylama 2: Redde 3: Odemeye Gönder 10: Adım Adım Geri Al </param>
        /// <param name="yetki"> 
        /// 1:    Rapor
        /// 2:    Onaylama
        /// 3:    Muhasebe
        /// 4:    KasaOdemeYetki
        /// 5    AmirOnaylama
        /// </param>
        /// <param name="cnn"></param>
        /// <returns></returns>
        public static int PersCariHarOdemeTalepSurec(int[] talepid, int durum, int yetki, string aciklama, NpgsqlConnection cnn)
        {
            try
            {
                NpgsqlDataAdapter npgsAdapt;

                // durum and yetki are spliced into the SQL, while talepid goes as an integer[]
                // parameter and aciklama as text, or NULL when it is null. Its catch reports the
                // error and returns 0 without calling rollback.
                string query = "select fn_pers_cari_odeme_surec(:talepid, " + durum + ", " + yetki + ", :aciklama )";

                NpgsqlCommand command = new NpgsqlCommand(query, cnn);

                command.Parameters.Add(new NpgsqlParameter("talepid", NpgsqlTypes.NpgsqlDbType.Integer | NpgsqlTypes.NpgsqlDbType.Array)).Value = talepid;
                command.Parameters.Add(new NpgsqlParameter("aciklama", NpgsqlTypes.NpgsqlDbType.Text)).Value = (object)aciklama ?? DBNull.Value;

                DataSet tmpDs = new DataSet();
                npgsAdapt = new NpgsqlDataAdapter(command);
                npgsAdapt.Fill(tmpDs);
                return Convert.ToInt32(tmpDs.Tables[0].Rows[0]["fn_pers_cari_odeme_surec"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Cari Ödeme Talep");
                return 0;
            }
        }

        public static int PersCariHarOdemeTalepSurec(int[] talepid, int durum, int yetki, NpgsqlConnection cnn)
        {
            // Same call with no aciklama, so the function receives NULL.
            return PersCariHarOdemeTalepSurec(talepid, durum, yetki, null, cnn);
        }

        public static int PersCariOdemeTaksitDuzenle(int taksitbaslikid, int islem, NpgsqlConnection cnn)
        {
            try
            {
                // Returns the integer result of fn_pers_cari_odeme_taksit_duzenle for the given
                // header id and islem.
                return Convert.ToInt32(MyDBUtils.GetAsTable("select fn_pers_cari_odeme_taksit_duzenle(" + taksitbaslikid + ", " + islem + " )", cnn).Rows[0]["fn_pers_cari_odeme_taksit_duzenle"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Cari Ödeme Talep");
                return 0;
            }

        }

        /// <summary>
        /// Talepten Cari Hareketi
        /// </summary>
        /// <param name="cnn"></param>
        /// <returns></returns>
        public static int PersCariHarTalepOdeme(int[] talepid, NpgsqlConnection cnn)
        {
            try
            {

                NpgsqlDataAdapter npgsAdapt;
                string query = "select fn_pers_cari_talep_odeme(:talepid)";

                NpgsqlCommand command = new NpgsqlCommand(query, cnn);

                // All ids are bound as one integer array, so the function gets the whole set in a
                // single call. This catch also does no rollback.
                command.Parameters.Add(new NpgsqlParameter("talepid", NpgsqlTypes.NpgsqlDbType.Integer | NpgsqlTypes.NpgsqlDbType.Array)).Value = talepid;

                DataSet tmpDs = new DataSet();
                npgsAdapt = new NpgsqlDataAdapter(command);
                npgsAdapt.Fill(tmpDs);
                return Convert.ToInt32(tmpDs.Tables[0].Rows[0]["fn_pers_cari_talep_odeme"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Cari Ödeme Talep");
                return 0;
            }
        }

        /// <summary>
        /// Odeme Close Open
        /// </summary>
        /// <param name="perscariharid">sayac ID</param>
        /// <param name="islem">1: Odeme yapildi; 2: odenmedi</param>
        /// <param name="teslimeden"></param>
        /// <param name="teslimalan"></param>
        /// <param name="cnn"></param>
        /// <returns></returns>
        public static int PersCariHarOdemeIslem(int perscariharid, int islem, int teslimeden, int teslimalan, NpgsqlConnection cnn)
        {
            try
            {
                // The transaction opens on the shared connection while the function runs on cnn,
                // so it covers that call only when cnn is that same connection. If the shared
                // instance already holds a transaction, start_transaction throws, and the catch
                // then rolls back that earlier transaction.
                Genel.GenelStatic.myDBUtils.start_transaction();
                int tmpObj = Convert.ToInt32(MyDBUtils.GetAsTable("select fn_pers_cari_har_odeme_islem(" + perscariharid + " ," + islem + ", " + teslimeden + ", " + teslimalan + ")", cnn).Rows[0]["fn_pers_cari_har_odeme_islem"]);
                Genel.GenelStatic.myDBUtils.commit();
                return tmpObj;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Cari İşlemleri");
                return 0;
            }
        }
    } 


}
