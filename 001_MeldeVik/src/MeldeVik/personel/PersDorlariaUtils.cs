/*
 * Copies staff records for one company from a SQL Server source into PostgreSQL staff tables, and
 * records how each run ended. The company's connection string and a few shared settings are read
 * from dorlaria.dorlaria_params first. After that, the source personnel, family, SGK-branch and
 * occupation rows are read. Every target table is loaded in full into one DataSet. Source rows are
 * then matched against the loaded rows and update existing rows or add new ones, entirely in
 * memory. Adapter Update calls inside one transaction then save everything, and AktarimLog writes
 * the outcome for full-company runs. TumunuAktar repeats this for each configured company. The
 * three static string fields are rebuilt at the start of every AtapAktar call.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using prj1;
using prj1.utils;
using MeldeVik.utils;
using static prj1.utils.Genel;
using Npgsql;
using System.Data.SqlClient;

namespace MeldeVik.personel
{
    /// <summary>
    /// Stateless apart from its static fields, so it is used only through static calls: TumunuAktar
    /// for every company, AtapAktar for one company or one person, and AktarimLog to store a run's
    /// outcome.
    /// </summary>
    public class PersDorlariaUtils
    {
        /// <summary>
        /// Created once by the static initializer when the class is first used, and then shared by
        /// every PostgreSQL read and every adapter in all calls. An exception thrown here surfaces
        /// as a TypeInitializationException on first use of the class.
        /// </summary>
        public static NpgsqlConnection _cnn = GenelStatic.myDBUtils.GetConn();
        /// <summary>
        /// The WHERE clause for the PERSONELLER source query, rebuilt by each AtapAktar call before
        /// it is used.
        /// </summary>
        private static string strDorlariaWhere;
        /// <summary>
        /// The WHERE clause for the PERSONEL_AILE_TANIMLARI source query. It takes the same person
        /// filter as strDorlariaWhere but never the working-state filter.
        /// </summary>
        private static string strDorlariaAileWhere;
        /// <summary>
        /// The PERS_BRUT_NET_CARPAN setting, kept as the raw string from parametre_oku. It is
        /// converted with Convert.ToDecimal at each salary calculation rather than once at load
        /// time.
        /// </summary>
        private static string brutNetCarpan;

        /// <summary>
        /// Runs a query on SQL Server using a raw connection string. SqlDataAdapter opens and
        /// closes the connection itself, so no connection object outlives the call. The first
        /// result set is returned. A statement that yields no result set leaves the DataSet empty,
        /// and Tables[0] then throws.
        /// </summary>
        public static DataTable MsSQLGetAsTable(string SQL, string cnn)
        {
            SqlDataAdapter ad = new SqlDataAdapter(SQL, cnn);

            DataSet ds = new DataSet();
            ad.Fill(ds);

            return ds.Tables[0];
         }

        /// <summary>
        /// Imports every company that has a per-company connection row. Companies are processed one
        /// after another, each with its own transaction and log entry. Return values are ignored,
        /// so one company failing does not stop the rest.
        /// </summary>
        public static void TumunuAktar()
        {
            // The sirket > 0 condition leaves out row 0, which AtapAktar reads separately as the
            // shared source for occupation definitions.
            foreach (DataRow dr1 in MyDBUtils.GetAsTable("select sirket from dorlaria.dorlaria_params where parametre='DORLARIA14_BAGLANTI' and sirket > 0",_cnn).Rows)
            {
                // Arguments 1, 1 request both updating and inserting. Argument 2 matches neither
                // case of the working-state switch, so leavers and current staff are both
                // imported. The null code selects all staff and also turns on logging.
                AtapAktar(Convert.ToInt32(dr1["sirket"]), 1, 1, 2, null);
            }
        }

        /// <summary>
        /// guncelle = 1 updates records already present, and yenikaydet = 1 inserts missing ones.
        /// With calismadurumu 0 only staff still working are imported, with 1 only those who have
        /// left, and with any other value all staff. DorlariaPerKod limits the run to one person's
        /// code, and null means all of them. Returns 1 when the data is saved and 0 on any failure.
        /// </summary>
        public static int AtapAktar(int sirket_id, int guncelle, int yenikaydet, int calismadurumu, string DorlariaPerKod)
        {
            // Any exception from the setting reads, the source queries, the per-row conversions or
            // the saves jumps to the catch. There the transaction is rolled back and 0 is
            // returned, so a single bad source value fails the whole company run.
            try
            {
                DataSet ds = new DataSet();

                // Each settings query reads Rows[0]. If a row is missing, IndexOutOfRangeException
                // is thrown and the whole run fails and is logged with state 0. Row 0 of
                // DORLARIA14_BAGLANTI holds this company's encrypted connection string.
                DataTable dtDorlariaSirketAyarlari = MyDBUtils.GetAsTable("select deger from dorlaria.dorlaria_params where parametre='DORLARIA14_BAGLANTI' and sirket = " + Convert.ToString(sirket_id),_cnn);
                // Unlike the connection setting, this row and the bank row below are not filtered
                // by company. Every company therefore gets the same address type id and the same
                // bank branch id.
                DataTable dtDorlariaSimgelerAyarlari = MyDBUtils.GetAsTable("select deger from dorlaria.dorlaria_params p where p.parametre='DORLARIA_ADRES'", _cnn);
                DataTable dtDorlariaBankasiAyarlari = MyDBUtils.GetAsTable("select deger from dorlaria.dorlaria_params p where p.parametre='DORLARIA_BANKA'", _cnn);
                DataTable dtDorlariaMasrafMerkeziAyarlari = GenelStatic.myDBUtils.GetAsTable("select masrafmid from dorlaria.dorlaria_pers_aktarim where sirket=" + sirket_id + "");
                
                // The stored value goes through SifreUtils.SifreCoz, and the result is used as the
                // SQL Server connection string for the personnel, family and SGK queries.
                string sifre = SifreUtils.SifreCoz(Convert.ToString(dtDorlariaSirketAyarlari.Rows[0]["deger"]));
                // A non-numeric value in either setting makes Convert.ToInt32 throw, which fails
                // the run before any source data is read.
                int adrestip_id = Convert.ToInt32(dtDorlariaSimgelerAyarlari.Rows[0]["deger"]);
                int bankasube_id = Convert.ToInt32(dtDorlariaBankasiAyarlari.Rows[0]["deger"]);
                // Only the string is stored here. A missing or non-numeric multiplier is not
                // detected until the first salary calculation calls Convert.ToDecimal on it.
                brutNetCarpan = GenelStatic.ayarlar.parametre_oku("PERS_BRUT_NET_CARPAN", "PERSONEL", GenelStatic.myDBUtils);

                // The "1=1" base lets each optional filter be appended as " and ...", whether or
                // not a filter came before it.
                strDorlariaWhere = " where 1=1 ";
                strDorlariaAileWhere = " where 1=1 ";
                if (DorlariaPerKod != null)
                {
                    // Single quotes in the code are doubled so it stays one SQL literal. For
                    // example, A'1 becomes 'A''1'.
                    strDorlariaWhere = strDorlariaWhere + " and per_kod = '" + DorlariaPerKod.Replace("'", "''") + "' ";
                    strDorlariaAileWhere = strDorlariaAileWhere + " and PA_PerKodu= '" + DorlariaPerKod.Replace("'", "''") + "' ";
                }

                // 0 keeps rows whose exit date lies before the cutoff literal and 1 keeps rows
                // after it. Any other value adds no condition. A row dated exactly at the cutoff
                // matches neither 0 nor 1, so it is imported only when all staff are requested.
                switch(calismadurumu) 
	            {
                    case 0:
                        strDorlariaWhere += " and per_cikis_tar < '01/01/1900' ";
                        break;
                    case 1:
                        strDorlariaWhere += " and per_cikis_tar > '01/01/1900' ";
                        break;
                }
               
               // The same source connection string is used for the personnel, family and SGK
               // queries. Only occupations come from the company-0 connection.
               DataTable dtPersoneller = MsSQLGetAsTable("select * from PERSONELLER "+ strDorlariaWhere, sifre);
               // Family rows are loaded for every selected code, including people the
               // working-state filter drops. They are only ever looked up by PA_PerKodu for staff
               // rows that passed the filter.
               DataTable dtAileler = MsSQLGetAsTable("select * from PERSONEL_AILE_TANIMLARI "+ strDorlariaAileWhere, sifre);
               // Builds one SGK registration number per branch by joining nine source columns with
               // hyphens. SubeKodu and TehlikeKodu are cut to their last character and IlKodu to
               // its last two. With SQL Server's default NULL concatenation, a NULL in any part
               // makes the whole sicilno NULL.
               DataTable dtSSK = MsSQLGetAsTable(@"select *, 
                                                                   ssk_sskno_Mahiyet + '-' +
                                                                   ssk_sskno_Iskolu  + '-' +
                                                                   right(ssk_sskno_SubeKodu, 1) + '-' +
                                                                   right(ssk_sskno_TehlikeKodu, 1) + '-' +
                                                                   ssk_sskno_SiraNo + '-' +
                                                                   right(ssk_sskno_IlKodu, 2) + '-' +
                                                                   ssk_sskno_Ilce + '-' +
                                                                   ssk_sskno_Kontrol_No + '-' + ssk_AraciKodu as sicilno
                                                                   from PERSONEL_SSK_TANIMLARI",sifre);

               DataTable dtDorlariaSirketAyarlariGenel = MyDBUtils.GetAsTable("select deger from dorlaria.dorlaria_params where parametre='DORLARIA14_BAGLANTI' and sirket = 0", _cnn);
               // Occupations always come from the company-0 connection, whichever company is
               // running, so every company receives the same occupation list.
               DataTable dtMeslekler = MsSQLGetAsTable("select * from MESLEK_TANIMLARI ", SifreUtils.SifreCoz(Convert.ToString(dtDorlariaSirketAyarlariGenel.Rows[0]["deger"])));

               // The full personel table is loaded for every company. The matching loop narrows it
               // with Select on sirket rather than in this query.
               NpgsqlDataAdapter myDataAdapter_personel =
                  new NpgsqlDataAdapter("select * from personel", _cnn);
               // Maps the adapter's default result name "Table" to "personel". Fill and the later
               // Update(ds, "personel") then refer to the same DataTable.
               myDataAdapter_personel.TableMappings.Add("Table", "personel");
               myDataAdapter_personel.Fill(ds, "personel");
               // Each adapter is passed by ref to NpgsqlHelper.GetBuilderWithGeneratedCommands
               // straight after its Fill. The same adapter objects are used for the Update calls
               // at the end.
               NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataAdapter_personel);


               NpgsqlDataAdapter myDataAdapter_pers_adresleri =
                  new NpgsqlDataAdapter("select * from pers_adresleri", _cnn);
               myDataAdapter_pers_adresleri.TableMappings.Add("Table", "pers_adresleri");
               myDataAdapter_pers_adresleri.Fill(ds, "pers_adresleri");
               NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataAdapter_pers_adresleri);


               NpgsqlDataAdapter myDataAdapter_pers_telefonlari =
                  new NpgsqlDataAdapter("select * from pers_telefonlari", _cnn);
               myDataAdapter_pers_telefonlari.TableMappings.Add("Table", "pers_telefonlari");
               myDataAdapter_pers_telefonlari.Fill(ds, "pers_telefonlari");
               NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataAdapter_pers_telefonlari);


               NpgsqlDataAdapter myDataAdapter_pers_yakinlari =
                  new NpgsqlDataAdapter("select * from pers_yakinlari", _cnn);
               myDataAdapter_pers_yakinlari.TableMappings.Add("Table", "pers_yakinlari");
               myDataAdapter_pers_yakinlari.Fill(ds, "pers_yakinlari");
               NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataAdapter_pers_yakinlari);

               
               // The cost-centre table gets new rows only on the insert path. Existing staff never
               // have their cost-centre rows touched.
               NpgsqlDataAdapter myDataAdapter_pers_masraf_merkezleri =
                 new NpgsqlDataAdapter("select * from pers_masraf_merkezleri", _cnn);
               myDataAdapter_pers_masraf_merkezleri.TableMappings.Add("Table", "pers_masraf_merkezleri");
               myDataAdapter_pers_masraf_merkezleri.Fill(ds, "pers_masraf_merkezleri");
               NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataAdapter_pers_masraf_merkezleri);


               NpgsqlDataAdapter myDataAdapter_pers_banka_hesaplari =
                 new NpgsqlDataAdapter("select * from pers_banka_hesaplari", _cnn);
               myDataAdapter_pers_banka_hesaplari.TableMappings.Add("Table", "pers_banka_hesaplari");
               myDataAdapter_pers_banka_hesaplari.Fill(ds, "pers_banka_hesaplari");
               NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataAdapter_pers_banka_hesaplari);

              
               // sgk_subeleri is loaded for all companies. Every lookup against it adds "sirket =
               // " so that branch numbers from different companies do not collide.
               NpgsqlDataAdapter myDataAdapter_sgk_subeleri =
                 new NpgsqlDataAdapter("select * from sgk_subeleri", _cnn);
               myDataAdapter_sgk_subeleri.TableMappings.Add("Table", "sgk_subeleri");
               myDataAdapter_sgk_subeleri.Fill(ds, "sgk_subeleri");
               NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataAdapter_sgk_subeleri);


               NpgsqlDataAdapter myDataAdapter_pers_ehliyet =
                new NpgsqlDataAdapter("select * from pers_ehliyet", _cnn);
               myDataAdapter_pers_ehliyet.TableMappings.Add("Table", "pers_ehliyet");
               myDataAdapter_pers_ehliyet.Fill(ds, "pers_ehliyet");
               NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataAdapter_pers_ehliyet);


               // Occupation definitions have no company column in any filter used here, so the
               // same rows are shared by all companies.
               NpgsqlDataAdapter myDataAdapter_pers_meslek_tanimlari =
                    new NpgsqlDataAdapter("select * from pers_meslek_tanimlari", _cnn);
               myDataAdapter_pers_meslek_tanimlari.TableMappings.Add("Table", "pers_meslek_tanimlari");
               myDataAdapter_pers_meslek_tanimlari.Fill(ds, "pers_meslek_tanimlari");
               NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataAdapter_pers_meslek_tanimlari);
             
               
               // These indexes depend on the order of the Fill calls above, because each Fill with
               // a new table name appends that table to ds.Tables. Reordering the adapters would
               // silently swap these variables.
               DataTable dt = ds.Tables[0];
               DataTable dt_ADRES = ds.Tables[1];
               DataTable dt_TELEFON = ds.Tables[2];
               DataTable dt_YAKINLAR = ds.Tables[3];
               DataTable dt_FIRMA = ds.Tables[4];
               DataTable dt_BANKA = ds.Tables[5];
               DataTable dt_SGK = ds.Tables[6];
               DataTable dt_EHLIYET = ds.Tables[7];
               DataTable dt_MESLEK = ds.Tables[8];
               // Reused across all iterations. selrowsP is also overwritten by the relatives
               // lookup at 490, so everything after that lookup refers to the matched staff row
               // through row, not through selrowsP.
               DataRow[] selrowsP;
               DataRow row;
               DataRow[] selrowsA;
               DataRow[] selrowsT;
               string EhliyetAciklama;
               DataRow[] selrowsY;
               int x;
               DataRow[] selrowsSGK;
               DataRow rowSGK;
               string[] EhliyetAciklamaArr;
               DataRow[] selrowsF;
               DataRow[] selrowsB;
               DataRow[] selrowsE;
               DataRow[] selrowsM;

                // Each source staff row either updates its first matching target row, adds a new
                // staff row with its child rows, or is skipped. It is skipped when a match exists
                // but guncelle is not 1, or when no match exists and yenikaydet is not 1.
                foreach (DataRow dr in dtPersoneller.Rows)
                {
                    // The source per_kod is matched against sirketmuhasebekodu within this
                    // company. That column is written back on both paths, so later runs find the
                    // same row.
                    selrowsP = dt.Select("sirketmuhasebekodu = '" + Convert.ToString(dr["per_kod"]) + "' and sirket = " + Convert.ToString(sirket_id) + "");
                    // The "else if (yenikaydet == 1)" belongs to this test, not to the guncelle
                    // test. A matched row with guncelle other than 1 is left alone and never
                    // inserted a second time.
                    if (selrowsP.Length > 0)
                    {

                        // update ve insert işlemleri aynı liste üzerinden yapılıyor
                        if (guncelle == 1)
                        {
                            // If several target rows carry the same code for this company, only
                            // the first one returned by Select is updated.
                            row = selrowsP[0];
                            row["adi"] = dr["per_adi"].ToString().ToUpper();
                            row["soyadi"] = dr["per_soyadi"].ToString().ToUpper();
                            // Looks up the SGK branch by the source branch number. Convert.ToInt32
                            // throws on a NULL branch number and fails the run. Branches added by
                            // the SGK loop further down are not in the table yet, so a staff row
                            // that points to a branch first seen in this run gets a null sgksubeid
                            // until the next run.
                            selrowsSGK = dt_SGK.Select("extid = " + Convert.ToInt32(dr["per_ucr_PSSK_sube"]) + " and sirket = " + Convert.ToString(sirket_id) + "");
                            if (selrowsSGK.Length > 0)
                            {
                                rowSGK = selrowsSGK[0];
                                row["sgksubeid"] = rowSGK["sgksubeid"];
                            }
                            else
                            {
                                // An existing branch link is cleared when the source branch is not
                                // found, rather than kept.
                                row["sgksubeid"] = DBNull.Value;
                            }
                            row["sigortagrubu"] = dr["per_ucr_sig_yuzde_gr"];
                            row["tckimlikno"] = dr["Per_TcKimlikNo"];
                            row["dogumtarihi"] = dr["per_nuf_dogum_tarih"];
                            row["dogumyeri"] = dr["per_nuf_dogum_yer"].ToString().ToUpper();
                            // Çıkış tarih dolu ise kayıt çalışmıyor
                            if (Convert.ToDateTime(dr["per_cikis_tar"]) < Convert.ToDateTime("01/01/1900"))
                            {
                                row["istencikistarihi"] = DBNull.Value;
                                row["aktif"] = 1;
                            }
                            else
                            {
                                row["istencikistarihi"] = dr["per_cikis_tar"];
                                row["aktif"] = 0;
                            }
                            row["sirket"] = sirket_id;
                            // The tax registration field receives the same TC identity number as
                            // tckimlikno.
                            row["vergisicilno"] = dr["Per_TcKimlikNo"];
                            row["isegiristarihi"] = dr["per_giris_tar"];
                            row["istencikisaciklama"] = dr["per_cikis_neden"];
                            row["perscikissebepid"] = dr["per_CikisSebebiSecimli"];
                            row["ozurlu"] = dr["per_kim_sakat_derece"];
                            
                            // Grades 1 to 4 set a fixed description. Any other value, including 0,
                            // leaves ozurluaciklama as it was, while ozurlu itself still takes the
                            // new grade.
                            switch (Convert.ToInt32(dr["per_kim_sakat_derece"]))
                            {
                                case 1:
                                row["ozurluaciklama"] =  "Birinci Dereceden";
                                    break;
                                case 2:
                                row["ozurluaciklama"] = "İkinci Dereceden";
                                    break;
                                case 3:
                                row["ozurluaciklama"] = "Üçüncü Dereceden";
                                    break;
                                case 4:
                                row["ozurluaciklama"] = "V. İnd. Dışı";
                                    break;
                            }

                            // Source 0 maps to "E" and every other value to "K". Convert.ToInt32
                            // throws on NULL, which fails the run.
                            if (Convert.ToInt32(dr["per_nuf_cinsiyet"]) == 0)
                            {
                                row["cinsiyet"] = "E";
                            }
                            else
                            {
                                row["cinsiyet"] = "K";
                            }
                            
                            // Only 0, 1 and 2 are mapped. Other values leave medenidurum unchanged
                            // on this path and unset on the insert path.
                            switch (Convert.ToInt32(dr["per_nuf_medeni_hal"]))
                            {
                                case 0:
                                    row["medenidurum"] = "E";
                                    break;
                                case 1:
                                    row["medenidurum"] = "B";
                                    break;
                                case 2:
                                    row["medenidurum"] = "D";
                                    break;
                            }
                            row["cocuksayisi"] = dr["per_kim_cocuk"];
                            row["maashesaptipi"] = dr["per_Brut_net"];
                            // per_Brut_net 0 means the source wage is gross, and net is derived as
                            // gross times the multiplier. With multiplier "0.7" and wage 10000,
                            // net is 7000.00. Otherwise the wage is net and gross is net divided
                            // by the multiplier: 7000 / 0.7 gives 10000.00. A zero multiplier on
                            // the division path throws DivideByZeroException.
                            if (Convert.ToInt32(dr["per_Brut_net"]) == 0)
                            {
                                row["resmibrutmaas"] = dr["per_ucret"];
                                row["resminetmaas"] = Math.Round(Convert.ToDecimal(brutNetCarpan) * Convert.ToDecimal(dr["per_ucret"]), 2);
                            }
                            else
                            {
                                row["resmibrutmaas"] = Math.Round(Convert.ToDecimal(dr["per_ucret"]) / Convert.ToDecimal(brutNetCarpan), 2);
                                row["resminetmaas"] = dr["per_ucret"];
                            }

                            // Personelin anası ve babası
                            selrowsA = dtAileler.Select("PA_PerKodu='" + dr["per_kod"].ToString() + "' and PA_Yakinlik= 1");
                            if (selrowsA.Length > 0)
                            {
                                row["anaadi"] = selrowsA[0]["PA_Ad"].ToString().ToUpper();
                            }

                            selrowsA = dtAileler.Select("PA_PerKodu='" + dr["per_kod"].ToString() + "' and PA_Yakinlik= 2");
                            if (selrowsA.Length > 0)
                            {
                                row["babaadi"] = selrowsA[0]["PA_Ad"].ToString().ToUpper();
                            }

                            row["dini"] = dr["per_nuf_din"].ToString().ToUpper();
                            row["nufusili"] = dr["per_nuf_il"].ToString().ToUpper();
                            row["nufusilce"] = dr["per_nuf_ilce"].ToString().ToUpper();
                            // Neighbourhood and village are joined with one space, so two empty
                            // sources still store a single space.
                            row["nufusmahallekoy"] = dr["per_nuf_mahalle"].ToString().ToUpper() + " " + dr["per_nuf_koy"].ToString().ToUpper();
                            row["nufusciltno"] = dr["per_nuf_ciltno"];
                            row["nufusailesirano"] = dr["per_nuf_kutukno"];
                            row["nufussirano"] = dr["per_nuf_sayfano"];
                            row["nufusverildigiyer"] = dr["per_nuf_ver_yer"].ToString().ToUpper();
                            row["nufuskayitno"] = dr["per_nuf_cuz_kayitno"];
                            row["nufusverilistarihi"] = dr["per_nuf_ver_tarih"];
                            row["nufusverilisnedeni"] = dr["per_nuf_ver_neden"].ToString().ToUpper();
                            row["nufusuyruk"] = dr["per_nuf_uyruk"].ToString().ToUpper();
                            row["nufusserino"] = dr["per_nuf_seri_no"];
                            row["kangrubu"] = dr["per_nuf_kangrup"];
                            row["oncekisoyadi"] = dr["per_ilksoyad"];
                            row["sigortasicilno"] = dr["per_sicil_no"];
                            row["sirketmuhasebekodu"] = dr["per_kod"];
                            row["kidemtarihi"] = dr["per_Kidem_Tarih"];
                            row["ehl_belgeno"] = dr["per_Ehl_Bel_No"];
                            row["ehl_belgeserino"] = dr["per_Ehl_Kart_No"];
                            row["ehl_verildigisehir"] = dr["per_Ehl_Ver_Il"];
                            row["ehl_verildigiilce"] = dr["per_Ehl_Ver_Ilce"];

                            // Matches the occupation by code against the definitions loaded at the
                            // start. An occupation first added by the loop at the end of this run
                            // is not found yet, and persmeslektanimid keeps its old value.
                            selrowsM = dt_MESLEK.Select("persmeslekkodu='" + dr["per_meslek_kodu"] + "'");
                            if (selrowsM.Length > 0)
                            {
                            row["persmeslektanimid"] = selrowsM[0]["persmeslektanimid"];
                            }
                            row.EndEdit();

                            // Personel adresi
                            selrowsF = dt_ADRES.Select("adrestipid = " + adrestip_id + " and personelid=" + row["personelid"] + "");
                            if (selrowsF.Length > 0)
                            {
                                DataRow row1 = selrowsF[0];
                                // The parts are joined with spaces. A DBNull part adds an empty
                                // string, so a missing street leaves a double space, as in "Cadde
                                // 12 3".
                                row1["adres"] = dr["per_adr_cadde"] + " " + dr["per_adr_sokak"] + " " + dr["per_adr_apartman_no"] + " " + dr["per_adr_daire_no"];
                                row1["ilce_semt"] = dr["per_adr_semt"] + " " + dr["per_adr_ilce"];
                                row1["koy_mahalle"] = dr["per_adr_mahalle"];
                                row1["postakodu"] = dr["per_adr_posta_kod"];
                                row1["degzaman"] = DateTime.Now;
                                row1["deguserkodu"] = "Dorlaria";
                                row1.EndEdit();
                               
                            }
                            else
                            {
                                // New child rows take their key from seq_al before anything is
                                // saved. The row itself reaches the database only through the
                                // Update calls at the end.
                                int seq_persadresid = GenelStatic.myDBUtils.seq_al("pers_adresleri_seq");
                                DataRow rowAdress = dt_ADRES.NewRow();
                                rowAdress["persadresid"] = seq_persadresid;
                                rowAdress["personelid"] = row["personelid"];
                                rowAdress["adrestipid"] = adrestip_id;
                                rowAdress["adres"] = dr["per_adr_cadde"] + " " + dr["per_adr_sokak"] + " " + dr["per_adr_apartman_no"] + " " + dr["per_adr_daire_no"];
                                rowAdress["ilce_semt"] = dr["per_adr_semt"] + " " + dr["per_adr_ilce"];
                                rowAdress["koy_mahalle"] = dr["per_adr_mahalle"];
                                rowAdress["postakodu"] = dr["per_adr_posta_kod"];
                                rowAdress["aczaman"] = DateTime.Now;
                                rowAdress["acuserkodu"] = "Dorlaria";
                                rowAdress.EndEdit();
                                dt_ADRES.Rows.Add(rowAdress);
                            }


                            // Ev telefon
                            selrowsT = dt_TELEFON.Select("personelid=" + row["personelid"] + " and teltipid=1 and mikroknt=1");
                            if (selrowsT.Length > 0)
                            {
                                DataRow rowEvTel = selrowsT[0];
                                // An existing imported phone is overwritten even when the source
                                // value is empty, so clearing a number at the source blanks telno
                                // here instead of removing the row.
                                rowEvTel["telno"] = dr["per_tel_no1"];
                                rowEvTel["degzaman"] = DateTime.Now;
                                rowEvTel["deguserkodu"] = "Dorlaria";
                                rowEvTel.EndEdit();
                               
                            }
                            else
                            {
                                // ToString turns both DBNull and an empty value into "", so a
                                // missing number never creates a new phone row.
                                if (dr["per_tel_no1"].ToString() != "")
                                {
                                    int seq_perstelid1 = GenelStatic.myDBUtils.seq_al("pers_telefonlari_seq");
                                    DataRow rowEvTel = dt_TELEFON.NewRow();
                                    rowEvTel["perstelid"] = seq_perstelid1;                               
                                    rowEvTel["personelid"] = row["personelid"];                               
                                    rowEvTel["teltipid"] = 1;                               
                                    rowEvTel["mikroknt"] = 1;                               
                                    rowEvTel["telno"] = dr["per_tel_no1"];
                                    rowEvTel["aktif"] = 1;
                                    rowEvTel["aczaman"] = DateTime.Now;
                                    rowEvTel["acuserkodu"] = "Dorlaria";
                                    rowEvTel.EndEdit();
                                    dt_TELEFON.Rows.Add(rowEvTel);
                                }
                               
                            }


                            //Cep Telefonu
                            selrowsT = dt_TELEFON.Select("personelid=" + row["personelid"] + " and teltipid=2 and mikroknt=1");
                            if (selrowsT.Length > 0)
                            {
                                DataRow rowCepTel = selrowsT[0];
                                rowCepTel["telno"] = dr["per_tel_cepno"];
                                rowCepTel["degzaman"] = DateTime.Now;
                                rowCepTel["deguserkodu"] = "Dorlaria";
                                rowCepTel.EndEdit();
                               
                            }
                            else
                            {
                                if (dr["per_tel_cepno"].ToString() != "")
                                {
                                    int seq_perstelid1 = GenelStatic.myDBUtils.seq_al("pers_telefonlari_seq");
                                    DataRow rowCepTel = dt_TELEFON.NewRow();
                                    rowCepTel["perstelid"] = seq_perstelid1;                               
                                    rowCepTel["personelid"] = row["personelid"];                               
                                    rowCepTel["teltipid"] = 2;                                
                                    rowCepTel["mikroknt"] = 1;                                 
                                    rowCepTel["telno"] = dr["per_tel_cepno"];
                                    rowCepTel["aktif"] = 1;
                                    rowCepTel["aczaman"] = DateTime.Now;
                                    rowCepTel["acuserkodu"] = "Dorlaria";
                                    rowCepTel.EndEdit();
                                    dt_TELEFON.Rows.Add(rowCepTel);
                                }
                            
                            }



                            // Acil durum telefonu
                            selrowsT = dt_TELEFON.Select("personelid=" + row["personelid"] + " and teltipid=3 and mikroknt=1");
                            if (selrowsT.Length > 0)
                            {
                                DataRow rowAcilTel = selrowsT[0];
                                rowAcilTel["telno"] = dr["per_tel_no2"];
                                rowAcilTel["degzaman"] = DateTime.Now;
                                rowAcilTel["deguserkodu"] = "Dorlaria";
                                rowAcilTel.EndEdit();
                               
                            }
                            else
                            {
                                if (dr["per_tel_no2"].ToString() != "")
                                {
                                    int seq_perstelid1 = GenelStatic.myDBUtils.seq_al("pers_telefonlari_seq");
                                    DataRow rowAcilTel = dt_TELEFON.NewRow();
                                    rowAcilTel["perstelid"] = seq_perstelid1;                               
                                    rowAcilTel["personelid"] = row["personelid"];                               
                                    rowAcilTel["teltipid"] = 3;                               
                                    rowAcilTel["mikroknt"] = 1;                               
                                    rowAcilTel["telno"] = dr["per_tel_no2"];
                                    rowAcilTel["aktif"] = 1;
                                    rowAcilTel["aczaman"] = DateTime.Now;
                                    rowAcilTel["acuserkodu"] = "Dorlaria";
                                    rowAcilTel.EndEdit();
                                    dt_TELEFON.Rows.Add(rowAcilTel);
                                }
                              
                            }



                            // Fax telefon
                            selrowsT = dt_TELEFON.Select("personelid=" + row["personelid"] + " and teltipid=6 and mikroknt=1");
                            if (selrowsT.Length > 0)
                            {
                              DataRow rowFaxTel = selrowsT[0];
                                rowFaxTel["telno"] = dr["per_tel_faxno"];
                                rowFaxTel["degzaman"] = DateTime.Now;
                                rowFaxTel["deguserkodu"] = "Dorlaria";
                                rowFaxTel.EndEdit();
                               
                            }
                            else
                            {
                                if (dr["per_tel_faxno"].ToString() != "")
                                {
                                    int seq_perstelid1 = GenelStatic.myDBUtils.seq_al("pers_telefonlari_seq");
                                    DataRow rowFaxTel = dt_TELEFON.NewRow();
                                    rowFaxTel["perstelid"] = seq_perstelid1;                               
                                    rowFaxTel["personelid"] = row["personelid"];                               
                                    rowFaxTel["teltipid"] = 6;                               
                                    rowFaxTel["mikroknt"] = 1;                               
                                    rowFaxTel["telno"] = dr["per_tel_faxno"];
                                    rowFaxTel["aktif"] = 1;
                                    rowFaxTel["aczaman"] = DateTime.Now;
                                    rowFaxTel["acuserkodu"] = "Dorlaria";
                                    rowFaxTel.EndEdit();
                                    dt_TELEFON.Rows.Add(rowFaxTel);
                                }
                                
                            }


                            // Personeyin Yakınları
                            selrowsY = dtAileler.Select("PA_PerKodu='" + dr["per_kod"].ToString() + "'");
                            for (x = 0; x < selrowsY.Length; x++)
                            {
                                DataRow rowY = selrowsY[x];
                                // Convert.ToInt32 on row["personelid"] needs the staff row to have
                                // an id. It does here, because matched rows come from the loaded
                                // table.
                                selrowsP = dt_YAKINLAR.Select("extid=" + Convert.ToInt32(rowY["PA_RECno"]) + " and personelid=" + Convert.ToInt32(row["personelid"]) + "");
                                if  (selrowsP.Length > 0)
                                {
                                    DataRow rowPY = selrowsP[0];


                                    // Codes 0 to 3 map to spouse, mother, father and child. Any
                                    // other code leaves yakinlik unchanged on an existing row and
                                    // unset on a new one.
                                    switch (Convert.ToInt32(rowY["PA_Yakinlik"]))
                                    {
                                        case 0:
                                            rowPY["yakinlik"] = "Eşi";
                                            break;
                                        case 1:
                                            rowPY["yakinlik"] = "Annesi";
                                            break;
                                        case 2:
                                            rowPY["yakinlik"] = "Babası";
                                            break;
                                        case 3:
                                            rowPY["yakinlik"] = "Çocuğu";
                                            break;
                                    }

                                    rowPY["adi"] = rowY["PA_Ad"];
                                    rowPY["soyadi"] = rowY["PA_Soyad"];
                                    rowPY["ilksoyadi"] = rowY["PA_IlkSoyad"];
                                    rowPY["tckimlikno"] = rowY["PA_TcKimlik"];

                                    // The same rule as for staff applies: 0 gives "E" and any
                                    // other value "K".
                                    if (Convert.ToInt32(rowY["PA_Cinsiyet"]) == 0)
                                    {
                                        rowPY["cinsiyet"] = "E";
                                    }
                                    else
                                    {
                                        rowPY["cinsiyet"] = "K";
                                    }

                                    rowPY["dogumtarihi"] = rowY["PA_DogumTar"];
                                    rowPY["dogumyeri"] = rowY["PA_DogumYer"];
                                    rowPY["ucretli"] = rowY["PA_Ucretli"];
                                    rowPY["sakatlik"] = rowY["PA_Sakatlik"];
                                    rowPY["evliliktarihi"] = rowY["PA_EvlilikTarihi"];
                                    rowPY["agi"] = rowY["PA_agine_tabii"];
                                    rowPY["okuyor"] = rowY["PA_OgrenimeDevamEdiyor"];
                                    rowPY["degzaman"] = DateTime.Now;
                                    rowPY["deguserkodu"] = "Dorlaria";
                                    rowPY.EndEdit();
                                    
                                }
                                else
                                {
                                    // A relative missing from the target gets a fresh id, and
                                    // extid records PA_RECno so the next run matches it instead of
                                    // adding it again.
                                    int seq_persyakinid = GenelStatic.myDBUtils.seq_al("pers_yakinlari_seq");
                                    DataRow rowNewYakin = dt_YAKINLAR.NewRow();
                                    rowNewYakin["persyakinid"] = seq_persyakinid;
                                    rowNewYakin["personelid"] = row["personelid"];
                                    rowNewYakin["extid"] = rowY["PA_RECno"];
                                    switch (Convert.ToInt32(rowY["PA_Yakinlik"]))
                                    {
                                        case 0:
                                            rowNewYakin["yakinlik"] = "Eşi";
                                            break;
                                        case 1:
                                            rowNewYakin["yakinlik"] = "Annesi";
                                            break;
                                        case 2:
                                            rowNewYakin["yakinlik"] = "Babası";
                                            break;
                                        case 3:
                                            rowNewYakin["yakinlik"] = "Çocuğu";
                                            break;
                                    }

                                    rowNewYakin["adi"] = rowY["PA_Ad"];
                                    rowNewYakin["soyadi"] = rowY["PA_Soyad"];
                                    rowNewYakin["ilksoyadi"] = rowY["PA_IlkSoyad"];
                                    rowNewYakin["tckimlikno"] = rowY["PA_TcKimlik"];

                                    if (Convert.ToInt32(rowY["PA_Cinsiyet"]) == 0)
                                    {
                                        rowNewYakin["cinsiyet"] = "E";
                                    }
                                    else
                                    {
                                        rowNewYakin["cinsiyet"] = "K";
                                    }

                                    rowNewYakin["dogumtarihi"] = rowY["PA_DogumTar"];
                                    rowNewYakin["dogumyeri"] = rowY["PA_DogumYer"];
                                    rowNewYakin["ucretli"] = rowY["PA_Ucretli"];
                                    rowNewYakin["sakatlik"] = rowY["PA_Sakatlik"];
                                    rowNewYakin["evliliktarihi"] = rowY["PA_EvlilikTarihi"];
                                    rowNewYakin["agi"] = rowY["PA_agine_tabii"];
                                    rowNewYakin["okuyor"] = rowY["PA_OgrenimeDevamEdiyor"];
                                    rowNewYakin["aczaman"] = DateTime.Now;
                                    rowNewYakin["acuserkodu"] = "Dorlaria";
                                    rowNewYakin.EndEdit();
                                    dt_YAKINLAR.Rows.Add(rowNewYakin);
                                    
                                }

                            }


                            // Personel banka hesap
                            selrowsB = dt_BANKA.Select("extid=1 and personelid=" + row["personelid"]);
                            if (selrowsB.Length > 0)
                            {
                                DataRow rowC = selrowsB[0];
                                rowC["iban"] = dr["per_ucr_hesapno"];
                                rowC["bankasubeid"] = bankasube_id;
                                rowC["degzaman"] = DateTime.Now;
                                rowC["deguserkodu"] = "Dorlaria";
                                rowC.EndEdit();


                            }
                            else
                            {
                                // The new account is marked active and as the salary account, with
                                // the same fixed branch id as every other imported account.
                                int seq_persbankahesapid = GenelStatic.myDBUtils.seq_al("pers_banka_hesaplari_seq");
                                DataRow rowNewB = dt_BANKA.NewRow();
                                rowNewB["persbankahesapid"] = seq_persbankahesapid;
                                rowNewB["personelid"] = row["personelid"];
                                rowNewB["extid"] = 1;
                                rowNewB["iban"] = dr["per_ucr_hesapno"];
                                rowNewB["bankasubeid"] = bankasube_id;
                                rowNewB["aktif"] = 1;
                                rowNewB["maashesabi"] = 1;
                                rowNewB["aczaman"] = DateTime.Now;
                                rowNewB["acuserkodu"] = "Dorlaria";
                                rowNewB.EndEdit();
                                dt_BANKA.Rows.Add(rowNewB);
                               
                            }

                            // Personel ehliyet
                            EhliyetAciklama = dr["per_Ehl_Sinif"].ToString();
                            EhliyetAciklamaArr = EhliyetAciklama.Split('-');
                            // Existing staff get licence rows only when ehl_tipi is 1, and staff
                            // added by this import are given 1 at 773. Convert.ToInt32 throws on a
                            // NULL ehl_tipi, which fails the run.
                            if (Convert.ToInt32(row["ehl_tipi"]) == 1)
                            {
                                foreach (string Ehliyetsimgesi in EhliyetAciklamaArr)
                                {
                                    if (!MyFunctions.DegerBosmu(Ehliyetsimgesi))
                                    {
                                        // One PostgreSQL query per licence piece per person, run
                                        // through _cnn outside the transaction. A piece with no
                                        // matching ehliyettipadi is skipped without error.
                                        DataTable dtEhliyetId = MyDBUtils.GetAsTable("select ehliyettipid from ehliyet_tipleri where ehliyettipadi='" + Ehliyetsimgesi.Replace("'", "''") + "'",_cnn);

                                        if (dtEhliyetId.Rows.Count > 0)
                                        {

                                            // Licence rows are keyed by type and person. Existing
                                            // ones get the current dates, and a class removed at
                                            // the source keeps its row here.
                                            selrowsE = dt_EHLIYET.Select("ehliyettipid = " + Convert.ToInt32(dtEhliyetId.Rows[0]["ehliyettipid"]) + " and personelid=" + row["personelid"] + "");
                                            if (selrowsE.Length > 0)
                                            {
                                                DataRow rowE = selrowsE[0];
                                                rowE["ehliyettipid"] = Convert.ToInt32(dtEhliyetId.Rows[0]["ehliyettipid"]);
                                                rowE["verilistarihi"] = dr["per_Ehl_Ver_Tar"];
                                                rowE["belgetarihi"] = dr["per_Ehl_Bel_Tar"];
                                                rowE["degzaman"] = DateTime.Now;
                                                rowE["deguserkodu"] = "Dorlaria";
                                                rowE.EndEdit();
                                               
                                            }
                                            else
                                            {
                                                int seq_persehliyetid = GenelStatic.myDBUtils.seq_al("pers_ehliyet_seq");
                                                DataRow rowNewE = dt_EHLIYET.NewRow();
                                                rowNewE["persehliyetid"] = seq_persehliyetid;
                                                rowNewE["personelid"] = row["personelid"];
                                                rowNewE["ehliyettipid"] = Convert.ToInt32(dtEhliyetId.Rows[0]["ehliyettipid"]);
                                                rowNewE["verilistarihi"] = dr["per_Ehl_Ver_Tar"];
                                                rowNewE["belgetarihi"] = dr["per_Ehl_Bel_Tar"];
                                                rowNewE["aczaman"] = DateTime.Now;
                                                rowNewE["acuserkodu"] = "Dorlaria";
                                                rowNewE.EndEdit();
                                                dt_EHLIYET.Rows.Add(rowNewE);
                                                
                                            }
                                            
                                        }
                                    }
                                   
                                }
                               
                        }                          
                       
                        }
                    }
                    else if (yenikaydet == 1)
                    {
                        // Yeni insert işlemi için tüm dögüye girmiyor
                        int seq_personelid = GenelStatic.myDBUtils.seq_al("personel_seq");
                        // seq_personelid links every child row added below to this staff row. That
                        // is why the child rows use it instead of reading back from rowNew.
                        DataRow rowNew = dt.NewRow();
                        rowNew["personelid"] = seq_personelid;
                        rowNew["adi"] = dr["per_adi"].ToString().ToUpper();
                        rowNew["soyadi"] = dr["per_soyadi"].ToString().ToUpper();
                        // The same branch lookup as the update path, with the same limit: branches
                        // added later in this run are not found yet.
                        DataRow[] selSGK = dt_SGK.Select("extid = " + Convert.ToInt32(dr["per_ucr_PSSK_sube"]) + " and sirket = " + Convert.ToString(sirket_id) + "");
                        if (selSGK.Length > 0)
                        {
                            rowSGK = selSGK[0];
                            rowNew["sgksubeid"] = rowSGK["sgksubeid"];
                        }
                        else
                        {
                            rowNew["sgksubeid"] = DBNull.Value;
                        }
                        rowNew["sigortagrubu"] = dr["per_ucr_sig_yuzde_gr"];
                        rowNew["tckimlikno"] = dr["Per_TcKimlikNo"];
                        rowNew["dogumtarihi"] = dr["per_nuf_dogum_tarih"];
                        rowNew["dogumyeri"] = dr["per_nuf_dogum_yer"].ToString().ToUpper();
                        // Çıkış tarih dolu ise kayıt çalışmıyor
                        if (Convert.ToDateTime(dr["per_cikis_tar"]) < Convert.ToDateTime("01/01/1900"))
                        {
                            rowNew["istencikistarihi"] = DBNull.Value;
                            rowNew["aktif"] = 1;
                        }
                        else
                        {
                            rowNew["istencikistarihi"] = dr["per_cikis_tar"];
                            rowNew["aktif"] = 0;
                        }
                        rowNew["sirket"] = sirket_id;
                        rowNew["vergisicilno"] = dr["Per_TcKimlikNo"];
                        rowNew["isegiristarihi"] = dr["per_giris_tar"];
                        rowNew["istencikisaciklama"] = dr["per_cikis_neden"];
                        rowNew["perscikissebepid"] = dr["per_CikisSebebiSecimli"];
                        rowNew["ozurlu"] = dr["per_kim_sakat_derece"];
                         switch (Convert.ToInt32(dr["per_kim_sakat_derece"]))
                            {
                                case 1:
                                    rowNew["ozurluaciklama"] = "Birinci Dereceden";
                                    break;
                                case 2:
                                    rowNew["ozurluaciklama"] = "İkinci Dereceden";
                                    break;
                                case 3:
                                    rowNew["ozurluaciklama"] = "Üçüncü Dereceden";
                                    break;
                                case 4:
                                    rowNew["ozurluaciklama"] = "V. İnd. Dışı";
                                    break;
                            }

                        if (Convert.ToInt32(dr["per_nuf_cinsiyet"]) == 0)
                        {
                            rowNew["cinsiyet"] = "E";
                        }
                        else
                        {
                            rowNew["cinsiyet"] = "K";
                        }

                        switch (Convert.ToInt32(dr["per_nuf_medeni_hal"]))
                        {
                            case 0:
                                rowNew["medenidurum"] = "E";
                                break;
                            case 1:
                                rowNew["medenidurum"] = "B";
                                break;
                            case 2:
                                rowNew["medenidurum"] = "D";
                                break;
                        }
                        rowNew["cocuksayisi"] = dr["per_kim_cocuk"];
                        rowNew["maashesaptipi"] = dr["per_Brut_net"];
						// Same gross and net derivation as the update path, using the multiplier
						// string converted again for this row.
						if (Convert.ToInt32(dr["per_Brut_net"]) == 0)
                        {
                            rowNew["resmibrutmaas"] = dr["per_ucret"];
							 rowNew["resminetmaas"] = Math.Round(Convert.ToDecimal(brutNetCarpan) * Convert.ToDecimal(dr["per_ucret"]), 2);
                        }
                        else
                        {
                            rowNew["resmibrutmaas"] = Math.Round(Convert.ToDecimal(dr["per_ucret"]) / Convert.ToDecimal(brutNetCarpan), 2);
                            rowNew["resminetmaas"] = dr["per_ucret"];
                        }
						
                        // These defaults are set only when the row is created. The update path
                        // never writes them, so values changed later in the target survive
                        // repeated imports.
                        rowNew["netmaas"] = 0;
                        rowNew["yolucretigunluk"] = 0;
                        rowNew["yemekucretigunluk"] = 0;
                        rowNew["ayliksabitprim"] = 0;
                        rowNew["netmaasbirimkodu"] = "TL";
                        rowNew["mesaiodeniyor"] = 1;
                        rowNew["emeklimesaiodeniyor"] = 0;
                        rowNew["fazlamesaiatap"] = 0;
                        rowNew["fazlamesaimikro"] = 1;
						rowNew["agiodenmiyor"] = 0;
                        // Setting ehl_tipi to 1 makes the update path process licences for this
                        // person on every later run.
                        rowNew["ehl_tipi"] = 1;
                        // && short-circuits, so Convert.ToInt32 runs only when DegerBosmu returns
                        // false for the value. Sigorta group 1 sets sgkemeklicalismagunu to 15.
                        // Any other group leaves it unset.
                        if (!MyFunctions.DegerBosmu(dr["per_ucr_sig_yuzde_gr"]) && Convert.ToInt32(dr["per_ucr_sig_yuzde_gr"]) == 1)
                        {
                            rowNew["sgkemeklicalismagunu"] =15;
                        }
                        
                        // Personelin anası ve babası
                        selrowsA = dtAileler.Select("PA_PerKodu='" + dr["per_kod"].ToString() + "' and PA_Yakinlik= 1");
                        if (selrowsA.Length > 0)
                        {
                            rowNew["anaadi"] = selrowsA[0]["PA_Ad"].ToString().ToUpper();
                        }

                        selrowsA = dtAileler.Select("PA_PerKodu='" + dr["per_kod"].ToString() + "' and PA_Yakinlik= 2");
                        if (selrowsA.Length > 0)
                        {
                            rowNew["babaadi"] = selrowsA[0]["PA_Ad"].ToString().ToUpper();
                        }

                        rowNew["dini"] = dr["per_nuf_din"].ToString().ToUpper();
                        rowNew["nufusili"] = dr["per_nuf_il"].ToString().ToUpper();
                        rowNew["nufusilce"] = dr["per_nuf_ilce"].ToString().ToUpper();
                        rowNew["nufusmahallekoy"] = dr["per_nuf_mahalle"].ToString().ToUpper() + " " + dr["per_nuf_koy"].ToString().ToUpper();
                        rowNew["nufusciltno"] = dr["per_nuf_ciltno"];
                        rowNew["nufusailesirano"] = dr["per_nuf_kutukno"];
                        rowNew["nufussirano"] = dr["per_nuf_sayfano"];
                        rowNew["nufusverildigiyer"] = dr["per_nuf_ver_yer"].ToString().ToUpper();
                        rowNew["nufuskayitno"] = dr["per_nuf_cuz_kayitno"];
                        rowNew["nufusverilistarihi"] = dr["per_nuf_ver_tarih"];
                        rowNew["nufusverilisnedeni"] = dr["per_nuf_ver_neden"].ToString().ToUpper();
                        rowNew["nufusuyruk"] = dr["per_nuf_uyruk"].ToString().ToUpper();
                        rowNew["nufusserino"] = dr["per_nuf_seri_no"];
                        rowNew["kangrubu"] = dr["per_nuf_kangrup"];
                        rowNew["oncekisoyadi"] = dr["per_ilksoyad"];
                        rowNew["sigortasicilno"] = dr["per_sicil_no"];
                        rowNew["sirketmuhasebekodu"] = dr["per_kod"];
                        rowNew["kidemtarihi"] = dr["per_Kidem_Tarih"];

                        // These flags are set to 0 for new rows only, like the defaults above. The
                        // import never reads or updates them afterwards.
                        rowNew["ehl_chipvar"] = 0;
                        rowNew["ehl_organb_tumu"] = 0;
                        rowNew["ehl_organb_bobrek"] = 0;
                        rowNew["ehl_organb_karaciger"] = 0;
                        rowNew["ehl_organb_goz"] = 0;
                        rowNew["ehl_organb_kalp"] = 0;
                        rowNew["ehl_organb_pankreas"] = 0;
                        rowNew["eskihukumlu"] = 0;
                        rowNew["terormagduru"] = 0;
                        rowNew["adlisicilkaydi"] = 0;
                        rowNew["bedenirahatsizlik"] = 0;
                        rowNew["gozalti"] = 0;
                        rowNew["mecburihizmet"] = 0;
                        rowNew["seyahatengeli"] = 0;
                        rowNew["isyerindebariniyor"] = 0;
                        rowNew["maashaczi"] = 0;
                        rowNew["primodeniyor"] = 0;
                        rowNew["irsaliyeucretiodeniyor"] = 0;
                        rowNew["mazotprimiodeniyor"] = 0;
                        rowNew["seferprimiodeniyor"] = 0;

                        rowNew["tip"] = 1;
                        selrowsM = dt_MESLEK.Select("persmeslekkodu='" + dr["per_meslek_kodu"] + "'");
                        if (selrowsM.Length > 0)
                        {
                            rowNew["persmeslektanimid"] = selrowsM[0]["persmeslektanimid"];
                        }
                        rowNew["aczaman"] = DateTime.Now;
                        rowNew["acuserkodu"] = "Dorlaria";
                        rowNew.EndEdit();
                        // The new staff row is added before its child rows. The child rows'
                        // personelid values refer to it when the tables are saved.
                        dt.Rows.Add(rowNew);


                        // Personelin adres bilgileri
                        int seq_persadresid2 = GenelStatic.myDBUtils.seq_al("pers_adresleri_seq");
                        DataRow rowAdress2 = dt_ADRES.NewRow();
                        rowAdress2["persadresid"] = seq_persadresid2;
                        rowAdress2["personelid"] = seq_personelid;
                        rowAdress2["adrestipid"] = adrestip_id;
                        rowAdress2["adres"] = dr["per_adr_cadde"] + " " + dr["per_adr_sokak"] + " " + dr["per_adr_apartman_no"] + " " + dr["per_adr_daire_no"];
                        rowAdress2["ilce_semt"] = dr["per_adr_semt"] + " " + dr["per_adr_ilce"];
                        rowAdress2["koy_mahalle"] = dr["per_adr_mahalle"];
                        rowAdress2["postakodu"] = dr["per_adr_posta_kod"];
                        rowAdress2["aczaman"] = DateTime.Now;
                        rowAdress2["acuserkodu"] = "Dorlaria";
                        rowAdress2.EndEdit();
                        dt_ADRES.Rows.Add(rowAdress2);

                        
                        // Ev telefonu
                        if (dr["per_tel_no1"].ToString() != "")
                        {
                            int seq_perstelid2 = GenelStatic.myDBUtils.seq_al("pers_telefonlari_seq");
                            DataRow rowEvTel2 = dt_TELEFON.NewRow();
                            rowEvTel2["perstelid"] = seq_perstelid2;
                            rowEvTel2["personelid"] = seq_personelid;
                            rowEvTel2["teltipid"] = 1; // Ev Telefon
                            rowEvTel2["mikroknt"] = 1;
                            rowEvTel2["aktif"] = 1;
                            rowEvTel2["telno"] = dr["per_tel_no1"];
                            rowEvTel2["aczaman"] = DateTime.Now;
                            // The home phone is recorded with a different creator code from the
                            // other rows. Anything that filters on acuserkodu = "Dorlaria" will not
                            // see these rows.
                            rowEvTel2["acuserkodu"] = "Aktarım";
                            rowEvTel2.EndEdit();
                            dt_TELEFON.Rows.Add(rowEvTel2);
                            
                        }


                        // Cep telefonu
                        if (dr["per_tel_cepno"].ToString() != "")
                        {
                            int seq_perstelid2 = GenelStatic.myDBUtils.seq_al("pers_telefonlari_seq");
                            DataRow rowEvTel2 = dt_TELEFON.NewRow();
                            rowEvTel2["perstelid"] = seq_perstelid2;
                            rowEvTel2["personelid"] = seq_personelid;
                            rowEvTel2["teltipid"] = 2; // Cep telefonu
                            rowEvTel2["mikroknt"] = 1;
                            rowEvTel2["aktif"] = 1;
                            rowEvTel2["telno"] = dr["per_tel_cepno"];
                            rowEvTel2["aczaman"] = DateTime.Now;
                            rowEvTel2["acuserkodu"] = "Dorlaria";
                            rowEvTel2.EndEdit();
                            dt_TELEFON.Rows.Add(rowEvTel2);
                            
                        }


                        // Acil durum telefonu
                        if (dr["per_tel_no2"].ToString() != "")
                        {
                            int seq_perstelid2 = GenelStatic.myDBUtils.seq_al("pers_telefonlari_seq");
                            DataRow rowEvTel2 = dt_TELEFON.NewRow();
                            rowEvTel2["perstelid"] = seq_perstelid2;
                            rowEvTel2["personelid"] = seq_personelid;
                            rowEvTel2["teltipid"] = 3; // Acil durum telefonu
                            rowEvTel2["mikroknt"] = 1;
                            rowEvTel2["aktif"] = 1;
                            rowEvTel2["telno"] = dr["per_tel_no2"];
                            rowEvTel2["aczaman"] = DateTime.Now;
                            rowEvTel2["acuserkodu"] = "Dorlaria";
                            rowEvTel2.EndEdit();
                            dt_TELEFON.Rows.Add(rowEvTel2);
                            
                        }


                        // Fax telefonu
                        if (dr["per_tel_faxno"].ToString() != "")
                        {
                            int seq_perstelid2 = GenelStatic.myDBUtils.seq_al("pers_telefonlari_seq");
                            DataRow rowEvTel2 = dt_TELEFON.NewRow();
                            rowEvTel2["perstelid"] = seq_perstelid2;
                            rowEvTel2["personelid"] = seq_personelid;
                            rowEvTel2["teltipid"] = 6; // Fax telefonu
                            rowEvTel2["mikroknt"] = 1;
                            rowEvTel2["aktif"] = 1;
                            rowEvTel2["telno"] = dr["per_tel_faxno"];
                            rowEvTel2["aczaman"] = DateTime.Now;
                            rowEvTel2["acuserkodu"] = "Dorlaria";
                            rowEvTel2.EndEdit();
                            dt_TELEFON.Rows.Add(rowEvTel2);
                           
                        }


                        // Personeyin Yakınları
                        selrowsY = dtAileler.Select("PA_PerKodu='" + dr["per_kod"].ToString() + "'");
                        // A new person has no relatives yet, so every source family row is
                        // inserted directly without a lookup, with extid set for later matching.
                        for (x = 0; x < selrowsY.Length; x++)
                        {
                            DataRow rowY = selrowsY[x];
                            int seq_persyakinid = GenelStatic.myDBUtils.seq_al("pers_yakinlari_seq");
                            DataRow rowNewYakin = dt_YAKINLAR.NewRow();
                            rowNewYakin["persyakinid"] = seq_persyakinid;
                            rowNewYakin["personelid"] = seq_personelid;
                            rowNewYakin["extid"] = rowY["PA_RECno"];

                            switch (Convert.ToInt32(rowY["PA_Yakinlik"]))
                            {
                                case 0:
                                    rowNewYakin["yakinlik"] = "Eşi";
                                    break;
                                case 1:
                                    rowNewYakin["yakinlik"] = "Annesi";
                                    break;
                                case 2:
                                    rowNewYakin["yakinlik"] = "Babası";
                                    break;
                                case 3:
                                    rowNewYakin["yakinlik"] = "Çocuğu";
                                    break;
                            }

                            rowNewYakin["adi"] = rowY["PA_Ad"];
                            rowNewYakin["soyadi"] = rowY["PA_Soyad"];
                            rowNewYakin["ilksoyadi"] = rowY["PA_IlkSoyad"];
                            rowNewYakin["tckimlikno"] = rowY["PA_TcKimlik"];

                            if (Convert.ToInt32(rowY["PA_Cinsiyet"]) == 0)
                            {
                                rowNewYakin["cinsiyet"] = "E";
                            }
                            else
                            {
                                rowNewYakin["cinsiyet"] = "K";
                            }

                            rowNewYakin["dogumtarihi"] = rowY["PA_DogumTar"];
                            rowNewYakin["dogumyeri"] = rowY["PA_DogumYer"];
                            rowNewYakin["ucretli"] = rowY["PA_Ucretli"];
                            rowNewYakin["sakatlik"] = rowY["PA_Sakatlik"];
                            rowNewYakin["evliliktarihi"] = rowY["PA_EvlilikTarihi"];
                            rowNewYakin["agi"] = rowY["PA_agine_tabii"];
                            rowNewYakin["okuyor"] = rowY["PA_OgrenimeDevamEdiyor"];
                            rowNewYakin["aczaman"] = DateTime.Now;
                            rowNewYakin["acuserkodu"] = "Dorlaria";
                            rowNewYakin.EndEdit();
                            dt_YAKINLAR.Rows.Add(rowNewYakin);
                            
                        }

                        // Personelin firmaları
                        int seq_persmasrafmid1 = GenelStatic.myDBUtils.seq_al("pers_masraf_merkezleri_seq");
                        DataRow rowNewF = dt_FIRMA.NewRow();
                        rowNewF["persmasrafmid"] = seq_persmasrafmid1;
                        rowNewF["masrafmid"] = sirket_id;
                        rowNewF["personelid"] = seq_personelid;
                        rowNewF["oran"] = 1;
                        rowNewF["aktif"] = 1;
                        rowNewF["aczaman"] = DateTime.Now;
                        rowNewF["acuserkodu"] = "Dorlaria";
                        rowNewF.EndEdit();
                        dt_FIRMA.Rows.Add(rowNewF);
                        

                        // Personelin banka bilgileri
                        int seq_persbankahesapid1 = GenelStatic.myDBUtils.seq_al("pers_banka_hesaplari_seq");
                        DataRow rowNewB = dt_BANKA.NewRow();
                        rowNewB["persbankahesapid"] = seq_persbankahesapid1;
                        rowNewB["personelid"] = rowNew["personelid"];
                        rowNewB["iban"] = dr["per_ucr_hesapno"];
                        rowNewB["bankasubeid"] = bankasube_id;
                        rowNewB["maashesabi"] = 1;
                        rowNewB["aktif"] = 1;
                        rowNewB["extid"] = 1;
                        rowNewB["aczaman"] = DateTime.Now;
                        rowNewB["acuserkodu"] = "Dorlaria";
                        rowNewB.EndEdit();
                        dt_BANKA.Rows.Add(rowNewB);
                        


                        // Personel ehliyet
                        EhliyetAciklama = dr["per_Ehl_Sinif"].ToString();
                        EhliyetAciklamaArr = EhliyetAciklama.Split('-');
                            // Same licence split as the update path. Because the person is new,
                            // each type found is added without checking for an existing row.
                            foreach (string Ehliyetsimgesi in EhliyetAciklamaArr)
                            {
                                if ( MyFunctions.DegerBosmu(Ehliyetsimgesi) == false )
                                {
                                   DataTable dtEhliyetId = MyDBUtils.GetAsTable("select ehliyettipid from ehliyet_tipleri where ehliyettipadi='" + Ehliyetsimgesi.Replace("'", "''") + "'",_cnn);

                                   if (dtEhliyetId.Rows.Count > 0)
                                    {
                                        int seq_persehliyetid = GenelStatic.myDBUtils.seq_al("pers_ehliyet_seq");
                                        DataRow rowNewE = dt_EHLIYET.NewRow();
                                        rowNewE["persehliyetid"] = seq_persehliyetid;
                                        rowNewE["personelid"] = seq_personelid;
                                        rowNewE["ehliyettipid"] = Convert.ToInt32(dtEhliyetId.Rows[0]["ehliyettipid"]);
                                        rowNewE["verilistarihi"] = dr["per_Ehl_Ver_Tar"];
                                        rowNewE["belgetarihi"] = dr["per_Ehl_Bel_Tar"];
                                        rowNewE["aczaman"] = DateTime.Now;
                                        rowNewE["acuserkodu"] = "Dorlaria";
                                        rowNewE.EndEdit();
                                        dt_EHLIYET.Rows.Add(rowNewE);
                                       
                                    }
                                    
                                }

                            }
                    }
                }

                // SGK Şubeleri
                foreach (DataRow dr in dtSSK.Rows)
                {
                    selrowsP = dt_SGK.Select("extid = " + Convert.ToInt32(dr["ssk_Sira_No"]) + " and sirket = " + Convert.ToString(sirket_id) + "");
                    if (selrowsP.Length > 0)
                    {

                        DataRow rowsgk = selrowsP[0];
                        rowsgk["sgksubeadi"] = dr["ssk_ismi"];
                        rowsgk["sgksicilno"] = dr["sicilno"];
                        // The two title columns are joined with a space. A DBNull part adds
                        // nothing, which leaves a trailing space.
                        rowsgk["sgkfirmaunvani"] = dr["ssk_FirmaUnvani"] + " " + dr["ssk_FirmaUnvani2"];
                        // The address is built as street, lane, district, door number and county
                        // separated by spaces, then "/" and the province. For example: "Cadde
                        // Sokak Semt 5 Ilce/Il".
                        rowsgk["sgkisyeriadresi"] = dr["ssk_cadde"] + " " + dr["ssk_sokak"] + " " + dr["ssk_Adr_Semt"] + " " + dr["ssk_iykapino"] + " " + dr["ssk_ilce"] + "/" + dr["ssk_il"];
                        rowsgk["degzaman"] = DateTime.Now;
                        rowsgk["deguserkodu"] = "Dorlaria";
                        rowsgk.EndEdit();
                       


                    }
                    else
                    {
                        // A new branch gets an id now, but staff rows processed above have already
                        // done their branch lookup, so they link to it only on a later run.
                        int seq_sgk_subeleri = GenelStatic.myDBUtils.seq_al("sgk_subeleri_seq");
                        DataRow rownewsgk = dt_SGK.NewRow();
                        rownewsgk["sgksubeid"] = seq_sgk_subeleri;
                        rownewsgk["sirket"] = sirket_id;
                        rownewsgk["extid"] = dr["ssk_Sira_No"];
                        rownewsgk["sgksubeadi"] = dr["ssk_ismi"];
                        rownewsgk["sgksicilno"] = dr["sicilno"];
                        rownewsgk["sgkfirmaunvani"] = dr["ssk_FirmaUnvani"] + " " + dr["ssk_FirmaUnvani2"];
                        rownewsgk["sgkisyeriadresi"] = dr["ssk_cadde"] + " " + dr["ssk_sokak"] + " " + dr["ssk_Adr_Semt"] + " " + dr["ssk_iykapino"] + " " + dr["ssk_ilce"] + "/" + dr["ssk_il"];
                        rownewsgk["aktif"] = 1;
                        rownewsgk["aczaman"] = DateTime.Now;
                        rownewsgk["acuserkodu"] = "Dorlaria";
                        rownewsgk.EndEdit();
                        dt_SGK.Rows.Add(rownewsgk);
                      

                    }

                }

                // Meslekler
                foreach (DataRow dr in dtMeslekler.Rows)
                {

                    // dt_MESLEK is not filtered by company, so every company run checks the same
                    // shared occupation list. After the first run, this normally finds every code.
                    selrowsM = dt_MESLEK.Select("persmeslekkodu = '" + Convert.ToString(dr["mslk_kod"]) + "'");
                    if (selrowsM.Length > 0)
                    {

                        DataRow rowm = selrowsM[0];
                        // Only a changed name is written, so unchanged occupations stay unmodified
                        // and their adapter Update has nothing to send for them.
                        if (rowm["persmeslekadi"].ToString() != dr["mslk_ismi"].ToString())
                        {
                            rowm["persmeslekadi"] = dr["mslk_ismi"];
                            rowm["degzaman"] = DateTime.Now;
                            rowm["deguserkodu"] = "Dorlaria";
                            rowm.EndEdit();
                            
                        }
                    }
                    else
                    {
                        // New occupation codes become visible to staff rows only on the next run,
                        // because staff matching has already finished.
                        int seq_pers_meslek_tanimlari = GenelStatic.myDBUtils.seq_al("pers_meslek_tanimlari_seq");
                        DataRow rownewmeslek = dt_MESLEK.NewRow();
                        rownewmeslek["persmeslektanimid"] = seq_pers_meslek_tanimlari;
                        rownewmeslek["persmeslekkodu"] = dr["mslk_kod"];
                        rownewmeslek["persmeslekadi"] = dr["mslk_ismi"];
                        rownewmeslek["aktif"] = 1;
                        rownewmeslek["aczaman"] = DateTime.Now;
                        rownewmeslek["acuserkodu"] = "Dorlaria";
                        rownewmeslek.EndEdit();
                        dt_MESLEK.Rows.Add(rownewmeslek);
                       

                    }

                }
               
                
                

                // Until here every change exists only in the DataSet. The only database work so
                // far is reads and seq_al calls, so this is the point where the target tables
                // start to change.
                GenelStatic.myDBUtils.start_transaction();

                // SGK branches and occupations are saved first, then personel, then the tables
                // that carry personelid. Rows that others refer to are written ahead of the rows
                // that refer to them.
                myDataAdapter_sgk_subeleri.Update(ds, "sgk_subeleri");
                myDataAdapter_pers_meslek_tanimlari.Update(ds, "pers_meslek_tanimlari");
                myDataAdapter_personel.Update(ds, "personel");
                myDataAdapter_pers_adresleri.Update(ds, "pers_adresleri");
                myDataAdapter_pers_telefonlari.Update(ds, "pers_telefonlari");
                myDataAdapter_pers_yakinlari.Update(ds, "pers_yakinlari");
                myDataAdapter_pers_masraf_merkezleri.Update(ds, "pers_masraf_merkezleri");
                myDataAdapter_pers_banka_hesaplari.Update(ds, "pers_banka_hesaplari");
                myDataAdapter_pers_ehliyet.Update(ds, "pers_ehliyet");
                // If any Update above throws, commit is skipped and the catch rolls the whole set
                // of saves back.
                GenelStatic.myDBUtils.commit();
                
               
                
               // A single-person run returns 1 without touching the log, so the stored status
               // always reflects the last full-company run.
               if (DorlariaPerKod == null) 
               {
                   AktarimLog(sirket_id, 1, null);
               }
               // Returning 1 means every table's Update call and the commit finished without an
               // exception.
               return 1;

            }
            catch (Exception Hata)
            {
                // rollback is called even when the failure happened before start_transaction, for
                // example when a settings row was missing.
                GenelStatic.myDBUtils.rollback();
                if (DorlariaPerKod == null)
                {
                    // Kişi tek aktarılıyorsa log a yazmıyor
                    AktarimLog(sirket_id, 0, Hata.Message);
                }
               return 0;
            }



        }

        /// <summary>
        /// This writes the result of the latest run into the company's row in dorlaria_pers_aktarim: 1
        /// for success and 0 for failure, with the current user, the database time and the error
        /// text. A null hatalog is stored as an empty string. If no row exists for the company,
        /// nothing is written and 1 is still returned.
        /// </summary>
        public static int AktarimLog(int sirketid, int aktarimdurumu, string hatalog)
        {
            try
            {
                // All values are inserted into the SQL text. The user name and error text have
                // single quotes doubled, and the time from MyDBUtils.GetDbDateTime is embedded as
                // a quoted literal. An update that matches no row raises no error.
                GenelStatic.myDBUtils.ExecScaler("update dorlaria.dorlaria_pers_aktarim " +
                "                                         set aktarmadurumu=" + aktarimdurumu +
                ", sonaktarmauserkodu='" + Convert.ToString(GenelStatic.ayarlar.kullanici).Replace("'", "''") +
                "', sonaktarmatarih= '" + MyDBUtils.GetDbDateTime() +
                "', hatalog= '" + (hatalog ?? "").Replace("'", "''") +
                "' where sirket= " + sirketid + "");
                // Returning 1 means only that the statement ran without an exception, not that a
                // row was changed.
                return 1;

            }
            catch (Exception Hata)
            {
                               // When AtapAktar's catch calls this, it has already rolled back, so
                               // this is a second rollback. The failure is then passed to
                               // GenelStatic.HataDBUpdate together with the message text.
                               GenelStatic.myDBUtils.rollback();
            GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + Hata.Message, "Kayıt Hatası", "Personel Dorlaria Aktarım");
               return 0;
            }



        }
    }
}
