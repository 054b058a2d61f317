/*
 * Builds one person's monthly entitlement rows (pers_hakedis) and ledger rows (pers_cari_har) for
 * a given year and month. It combines accrual rows from a SQL Server database, timesheet rows from
 * pers_puantaj and the personel record. The connection string for the SQL Server database is read
 * from dorlaria_params and passed through SifreUtils.SifreCoz. PersHakedis is the main path: it
 * runs guard checks, refills the static caches kasadurum and pkod, and loads existing rows into
 * one DataSet. It then adds rows for each document type not yet present, commits them, and calls
 * fn_pers_hakedis_kartac and fn_pers_hakedis_hesapla for each person. Finally it adds a
 * hand-payment closing row from the resulting balance and commits again. Most other members wrap
 * one database call in a try/catch that calls rollback and returns 0, and
 * PersHakedisBordroTahakkuk copies a detailed pay slip from the same SQL Server source into
 * pers_hakedis_ucret_hesap_pusulasi.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using System.Globalization;
using prj1.utils;
using static prj1.utils.Genel;

namespace MeldeVik.personel
{
    public class PersBordroUtils
    {

        /// <summary>
        /// Taken once when the instance is constructed; every query and adapter in PersHakedis runs
        /// on this connection. The execSQL call on myDBUtils and the start_transaction/commit pairs
        /// go through GenelStatic.myDBUtils instead.
        /// </summary>
        private NpgsqlConnection _cnn = GenelStatic.myDBUtils.GetConn();
        private readonly CultureInfo clt = CultureInfo.GetCultureInfo("tr-TR");
        /// <summary>
        /// Used to parse the overtime multiplier parameters with '.' as the decimal separator
        /// regardless of the thread culture, so a stored "1.5" parses as 1.5.
        /// </summary>
        private readonly CultureInfo enclt = CultureInfo.GetCultureInfo("en-us");
        /// <summary>
        /// Assigned only when an inactive person with pers_demirbaslari rows is processed under
        /// hesaptur 2; a value of 16 lets the calculation go on and makes PersHakedis return 2. On
        /// other paths it keeps whatever an earlier call on the same instance left there, or null.
        /// </summary>
        private int? cikisturuzimmet;
        /// <summary>
        /// Person id resolved from the pt_pkod of each accrual row while pers_hakedis rows are
        /// built; 0 means the code matched no single person.
        /// </summary>
        private int pid;
        /// <summary>
        /// Read from the PERS_AYLIK_CALISMA_SAATI parameter on every PersHakedis call; it is the
        /// divisor that turns netmaas into an hourly rate and is converted with Convert.ToDecimal
        /// under the current culture.
        /// </summary>
        private String aylik_calisma_saati;
        /// <summary>
        /// Multiplier applied to bayrammesaisi hours and to the bm hours of the ayicimesai
        /// function; parsed with enclt at each use.
        /// </summary>
        private String bayram_mesai;
        /// <summary>
        /// Multiplier applied to haftasonumesaisi, haftaicifazlamesai, ekstramesai, hm and fm
        /// hours; parsed with enclt at each use.
        /// </summary>
        private String normal_mesai;
        /// <summary>
        /// Filter appended to the SQL Server accrual query so only rows whose pt_pkod equals this
        /// person's sirketmuhasebekodu are read; quotes in the code are doubled before it is
        /// embedded.
        /// </summary>
        private String dorlariaWhere;
        /// <summary>
        /// Static and shared by every instance; AyiciMesaiKontrol clears and refills it with the
        /// groups that have ayicimesaikontrol = 1 and their gunlimit. The ayicimesaiodemeleri loop
        /// only handles people whose perspuantajgrupid is in this list.
        /// </summary>
        static public List<PuantajGrup> pkod = new List<PuantajGrup>();
        /// <summary>
        /// Static and shared by every instance; eldenodemekasa clears and refills it from active
        /// kasalar rows. The closing-row step reads it to pick the limit and rounding step of the
        /// person's eldenodemekasaid.
        /// </summary>
        static public List<KasaEldenOdemeKontrol> kasadurum = new List<KasaEldenOdemeKontrol>();
        /// <summary>
        /// Set to " and personelid=&lt;perid&gt;" and appended to the pers_hakedis, pers_puantaj
        /// and pers_cari_har queries, so every loop in PersHakedis works on the rows of one person
        /// only.
        /// </summary>
        private string _strWhere;
        /// <summary>
        /// Minimum hand-payment amount copied from the matching kasadurum entry; a closing row is
        /// written only when the balance is above it. If no entry matches, the value from an
        /// earlier person or call stays, starting at 0.
        /// </summary>
        private decimal limitdeger;
        /// <summary>
        /// Rounding step copied from the matching kasadurum entry and passed to
        /// PersHesapKapamaYuvarla; like limitdeger it keeps its previous value when no kasa
        /// matches.
        /// </summary>
        private decimal katsayideger;
        private int sabitprimgunlimit;
        /// <summary>
        /// Static, so it is shared by all callers of PersHakedisGerial; a null sql argument leaves
        /// the value from the previous call in place.
        /// </summary>
        private static string _sql;
        /// <summary>
        /// Holds the quote-escaped note for PersHakedisLog; a null note leaves the previous value,
        /// and the initial null concatenates as an empty string.
        /// </summary>
        private string _not;

        /// <summary>
        /// Runs a query against SQL Server through a SqlDataAdapter built from a connection string;
        /// Fill opens and closes its own connection. Only the first result table is returned, so
        /// the statement must produce at least one result set.
        /// </summary>
        public static DataTable MsSQLGetAsTable(string SQL, string cnn)
        {
            System.Data.SqlClient.SqlDataAdapter myData = new System.Data.SqlClient.SqlDataAdapter(SQL, cnn);
            DataSet myDS = new DataSet();
            myData.Fill(myDS);
            return myDS.Tables[0];
        }
        /// <summary>
        /// Finds a person by sirketmuhasebekodu inside one company. Only an exact single match
        /// returns the id; no match or duplicate codes both return 0, which callers use as "skip".
        /// A null code is sent as an empty string parameter.
        /// </summary>
        public static int personelid(string muhkod, int sid, NpgsqlConnection cnn)
        {
            NpgsqlDataAdapter myData = new NpgsqlDataAdapter("select personelid from personel where sirketmuhasebekodu= @muhkod and sirket=" + sid, cnn);
            myData.SelectCommand.Parameters.AddWithValue("@muhkod", muhkod ?? "");
            var Table = new DataTable();
            myData.Fill(Table);
            if (Table.Rows.Count == 1)
            {
                return Convert.ToInt32(Table.Rows[0]["personelid"].ToString());
            }
            return 0;
        }
        /// <summary>
        /// Returns every column of the personel row for the id, or an empty table when none exists.
        /// Callers index Rows[0] directly, so an unknown id throws there; inside PersHakedis that
        /// ends in the catch block and a return value of 0.
        /// </summary>
        public static DataTable Personelbilgi(int personelid, NpgsqlConnection cnn)
        {
            NpgsqlDataAdapter myData = new NpgsqlDataAdapter("select * from personel where personelid= " + personelid +"",cnn);
            DataSet myDS = new DataSet();
            myData.Fill(myDS);

            return myDS.Tables[0];
        }

        /// <summary>
        /// Turns a text cell into an int with a default: null or "" gives defDeger, "1" gives 1.
        /// Any other non-numeric text makes Convert.ToInt32 throw.
        /// </summary>
        public int coalesce(string Deger, int defDeger)
        {
            if (string.IsNullOrEmpty(Deger))
                return defDeger;
            else
                return Convert.ToInt32(Deger);
        }
        //Personel hakediş hesaplamalarını yapan procedure çağırılır anlık 
        public int PersHakedis(int sirketid, int perid, int hesaptur, int yil, int ay)
        {
            // Return codes: -2 when an inactive person under hesaptur 2 still has arac_zimmetleri
            // rows, -1 when they have pers_demirbaslari rows and an exit reason other than 16, 2
            // on success with exit reason 16 under hesaptur 2, 1 on other successes. Any exception
            // gives 0 after rollback and an error entry in pers_hakedis. The steps run in a fixed
            // order: build rows in memory, first commit, database calculation, closing row, second
            // commit, status update.
            try
            {
                // Stays empty when the person has no sirketmuhasebekodu, and then every block
                // guarded by _Tablemik.Rows.Count is skipped: pers_hakedis rows, agi, icra, bes
                // and bank rows.
                DataTable _Tablemik = new DataTable();
                DataSet _myDS = new DataSet();
                NpgsqlDataAdapter myData;
                int _ssonDeger;
                _strWhere = "";
                dorlariaWhere = "";
                // Reset on every call, so the filters never carry over from an earlier person
                // handled by the same instance.
                _strWhere = " and personelid=" + perid;

                // Rows[0] is read on the next line before the row count is checked, so an unknown
                // perid throws here and the method returns 0 through the catch block.
                var persbilgi = Personelbilgi(perid, _cnn);
                dorlariaWhere = " and pt_pkod='" + persbilgi.Rows[0]["sirketmuhasebekodu"].ToString().Replace("'", "''") + "'";

                // The zimmet checks apply only to an inactive person (aktif 0) under hesaptur 2;
                // every other case goes straight to the calculation.
                if (persbilgi.Rows.Count > 0 && hesaptur == 2 && Convert.ToInt32(persbilgi.Rows[0]["aktif"]) == 0)
                {
                    //Arac Zimmeti Kontrolu
                    if (prj1.MyDBUtils.GetAsTable("select * from arac_zimmetleri where personelid = " + perid + "", _cnn).Rows.Count > 0)
                    {
                        // Any row in arac_zimmetleri for the person stops the run with -2 before
                        // anything is written.
                        _ssonDeger = -2;
                        return _ssonDeger;
                    }
                    //Personel zimmeti kontrol eder demirbaş durumu
                    if (PersZimmetKontrol(perid, _cnn) > 0)
                    {
                        // A null perscikissebepid counts as 0; the cast needs an integer column,
                        // other column types would throw.
                        cikisturuzimmet = persbilgi.Rows[0]["perscikissebepid"] == (object)DBNull.Value ? 0 : (int)persbilgi.Rows[0]["perscikissebepid"];
                        // Only exit reason 16 lets a person with pers_demirbaslari rows continue;
                        // it is also what makes the method return 2 at the end.
                        if (cikisturuzimmet != 16)
                        {
                            _ssonDeger = -1;
                            return _ssonDeger;
                        }
                    }
                }
                // The four parameters are read fresh on every call, so a change in the settings
                // takes effect on the next calculation without restarting.
                aylik_calisma_saati = prj1.utils.Genel.GenelStatic.ayarlar.parametre_oku("PERS_AYLIK_CALISMA_SAATI", "PERSONEL", prj1.utils.Genel.GenelStatic);
                bayram_mesai = prj1.utils.Genel.GenelStatic.ayarlar.parametre_oku("PERS_GENEL_TATIL_MESAI_CARPAN", "PERSONEL", prj1.utils.Genel.GenelStatic);
                normal_mesai = prj1.utils.Genel.GenelStatic.ayarlar.parametre_oku("PERS_NORMAL_MESAI_CARPAN", "PERSONEL", prj1.utils.Genel.GenelStatic);
                // Copied into every new pers_hakedis row as isverenmalimesuliyet after a separator
                // swap.
                string isvurenmaliyet = prj1.utils.Genel.GenelStatic.ayarlar.parametre_oku("PERS_ISVEREN_MALI_MESULIYET_PAYI", "PERSONEL", prj1.utils.Genel.GenelStatic);
                // Both caches are refilled before the loops that read them: kasadurum in the
                // closing-row step and pkod in the ayicimesaiodemeleri loop. Their return values
                // are ignored; on a failed query the lists stay empty because Clear runs first.
                eldenodemekasa(_cnn);
                AyiciMesaiKontrol(_cnn);

                // The date returned by u_ayin_son_gunu gets 23:59:59 added, e.g. 2024-02-29 00:00
                // becomes 2024-02-29 23:59:59. This value is the islemtarihi of every new ledger
                // row, and its Day is compared with leave counts in the ui, rapor and mz loops.
                var tablegun = prj1.MyDBUtils.GetAsTable("select u_ayin_son_gunu(" + ay + " , " + yil + ")" , _cnn);
                var _yonetimBordrotarihi = Convert.ToDateTime(Convert.ToDateTime(tablegun.Rows[0]["u_ayin_son_gunu"]).AddHours(23).AddMinutes(59).AddSeconds(59));
                // The SQL Server accruals are read only when the person has a sirketmuhasebekodu;
                // the connection string is looked up for the sirketid argument, not for the
                // person's own company.
                if (!prj1.utils.MyFunctions.DegerBosmu(persbilgi.Rows[0]["sirketmuhasebekodu"]))
                {
                    string cnnstring = utils.SifreUtils.SifreCoz(Convert.ToString(prj1.MyDBUtils.GetAsTable("select deger from dorlaria.dorlaria_params where parametre='DORLARIA14_BAGLANTI' and sirket = " + sirketid, _cnn).Rows[0]["deger"]));
                    // Reads the accrual rows for the month (pt_tah_ay), year (pt_maliyil) and the
                    // person's code.
                    _Tablemik = MsSQLGetAsTable("select * from PERSONEL_TAHAKKUKLARI where pt_tah_ay = " + ay + " and pt_maliyil = " + yil + dorlariaWhere + "", cnnstring);
                }

                // Existing pers_hakedis rows of the person for the month; they become Tables[0] of
                // _myDS and are compared by extid against the accrual rows.
                myData = new NpgsqlDataAdapter("select pershakedisid, personelid, yil, ay, brutmaas, brutucret, genelekmaliyet, isverenmalimesuliyet, iscisgkkesintiprim, " +
      " \t\t\t\t\t\t\t\t                                      gelirvergisi, damgavergisi, issizliksigortaiscipayi, sgkisverenpayi, issizliksigortaisverenpayi, " +
      "                                                                       acuserkodu, deguserkodu, aczaman, degzaman, extid " +
      "                                                                       from pers_hakedis where yil=" + yil + " and ay= " + ay + _strWhere + "", _cnn);
                // The mapping lets Fill and the later Update address the table by the name
                // "pers_hakedis".
                myData.TableMappings.Add("Table", "pers_hakedis");
                myData.Fill(_myDS, "pers_hakedis");
                // Run on the adapter after Fill and before rows are added; the Update call after
                // the first transaction writes the new pers_hakedis rows through this adapter.
                utils.NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myData);

                // Timesheet rows of the person for the month; they drive the maas, yol, yemek,
                // ayliksabitprim, overtime, ui, rapor, mz and ayicimesaiodemeleri loops, and the
                // per-person database calls after the first commit.
                DataTable puantaj = prj1.MyDBUtils.GetAsTable("select * from pers_puantaj where yil=" + yil + " and ay=" + ay + _strWhere + "" , _cnn);

                // The month's ledger rows, matched by year and month of islemtarihi, become
                // Tables[1]. Every duplicate check below runs Select on this table, so rows
                // already stored and rows added earlier in this run both count when deciding
                // whether a document type still needs a row.
                NpgsqlDataAdapter myDataCari = new NpgsqlDataAdapter("select perscariharid, personelid, belgetipid, islemtarihi, borc, alacak, " +
         "                                                                       tltutar, parabirimi, pb2tutar, dovizkuru, donem, belgeserino, " +
         "                                                                       evrakno, teslimedenpersid, teslimalanpersid, sirket, masrafmid, " +
         "                                                                       bolgeid, departmanid, aciklama, acuserkodu, deguserkodu, aczaman, " +
         "                                                                       degzaman, ekrantipi, odemezaman, odeme, trafikcezaid, " +
         "                                                                       eldenodemekasaid, hesapkesim, aktif, taksitid, borcdokumtarihi, " +
         "                                                                       bordrodokumtarihi, basimsayisi " +
         "                                                                       from pers_cari_har " +
         "                                                                       where cast(to_char(islemtarihi, 'YYYY') as integer) = " + yil + " and cast(to_char(islemtarihi, 'MM') as integer)=" + ay + _strWhere + "", _cnn);
                myDataCari.TableMappings.Add("Table", "pers_cari_har");
                myDataCari.Fill(_myDS, "pers_cari_har");
                utils.NpgsqlHelper.GetBuilderWithGeneratedCommands(ref myDataCari);

                // Rewrites each of the person's pers_puantaj rows for the month with its own id,
                // so the rows are updated without any column value changing.
                prj1.utils.Genel.GenelStatic.myDBUtils.execSQL("update pers_puantaj set perspuantajid=perspuantajid where ay = " + ay + " and yil =" + yil + _strWhere + "");

                // Adds a pers_hakedis row for each accrual row whose pt_RECno is not yet stored as
                // extid, so running the calculation again does not duplicate entitlements.
                if (_Tablemik.Rows.Count > 0)
                {
                    DataTable dt_pers_hak = _myDS.Tables[0];
                    foreach (DataRow hakRow in _Tablemik.Rows)
                    {
                        DataRow[] persdetayid = dt_pers_hak.Select("extid = " + Convert.ToInt32(hakRow["pt_RECno"]) + "");
                        if (persdetayid.Length == 0)
                        {
                            // The id is taken before the pid check, so an accrual row whose code
                            // cannot be resolved still uses up one sequence value.
                            int _pershakedisid = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_hakedis_seq");
                            pid = personelid(hakRow["pt_pkod"].ToString(), sirketid, _cnn);
                            DataTable _persbilgi = Personelbilgi(pid, _cnn);
                            DataRow _persHakedisDataRow = dt_pers_hak.NewRow();
                            // Rows whose pt_pkod matches no single person (pid 0) are skipped.
                            if (pid != 0)
                            {
                                _persHakedisDataRow["pershakedisid"] = _pershakedisid;
                                _persHakedisDataRow["extid"] = hakRow["pt_RECno"];
                                _persHakedisDataRow["personelid"] = pid;
                                _persHakedisDataRow["yil"] = yil;
                                _persHakedisDataRow["ay"] = ay;
                                _persHakedisDataRow["brutmaas"] = hakRow["pt_kazanc"];
                                _persHakedisDataRow["brutucret"] = hakRow["pt_brutucret"];
                                _persHakedisDataRow["iscisgkkesintiprim"] = hakRow["pt_sskprimi"];
                                _persHakedisDataRow["gelirvergisi"] = hakRow["pt_gv"];
                                _persHakedisDataRow["damgavergisi"] = hakRow["pt_dv"];
                                _persHakedisDataRow["issizliksigortaiscipayi"] = hakRow["pt_iszlksigperpayi"];
                                _persHakedisDataRow["sgkisverenpayi"] = hakRow["pt_sskisvhis"];
                                _persHakedisDataRow["issizliksigortaisverenpayi"] = hakRow["pt_iszlksigisvpayi"];
                                // A null genelekmaliyet1 on the personel row is stored as 0.00.
                                _persHakedisDataRow["genelekmaliyet"] = _persbilgi.Rows[0]["genelekmaliyet1"] == DBNull.Value ? 0.00m : Convert.ToDecimal(_persbilgi.Rows[0]["genelekmaliyet1"]);
                                // The '.' in the parameter is replaced by ',' before
                                // Convert.ToDecimal under the current culture; with tr-TR, "0.5"
                                // becomes "0,5" and parses as 0.5.
                                _persHakedisDataRow["isverenmalimesuliyet"] = Convert.ToDecimal(isvurenmaliyet.Replace(".", ","));
                                _persHakedisDataRow["aczaman"] = DateTime.Now;
                                _persHakedisDataRow["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                                _persHakedisDataRow.EndEdit();
                                dt_pers_hak.Rows.Add(_persHakedisDataRow);
                            }
                        }
                    }
                }

                // Salary credit: one Maas row per person, only when none exists for the month,
                // netmaas is set and above zero, and toplamgun is not null.
                DataTable dt_cari_har = _myDS.Tables[1];
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    DataRow[] drarow = dt_cari_har.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.Maas) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    var Persbilgi = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);
                    if (drarow.Length == 0 && Persbilgi.Rows[0]["netmaas"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) > decimal.Zero && gunrow["toplamgun"] != DBNull.Value)
                    {
                        int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");

                        DataRow _cariaylik = dt_cari_har.NewRow();
                        _cariaylik["perscariharid"] = _perscarihar;
                        _cariaylik["personelid"] = gunrow["personelid"];
                        _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                        _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.Maas);
                        _cariaylik["hesapkesim"] = 1;
                        _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                        _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                        _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                        _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                        _cariaylik["dovizkuru"] = 1;
                        _cariaylik["ekranTipi"] = 5;
                        _cariaylik["odeme"] = 0;
                        
                        _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;
                        _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                        _cariaylik["aktif"] = 1;
                        _cariaylik["basimsayisi"] = 0;
                        // Daily rate is netmaas / 30 regardless of the month's length, multiplied
                        // by toplamgun and rounded to 2 places; e.g. netmaas 9000 and toplamgun 20
                        // give 6000.00, netmaas 10000 and toplamgun 31 give 10333.33.
                        _cariaylik["alacak"] = Math.Round(Convert.ToDecimal(Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / 30 * Convert.ToInt32(gunrow["toplamgun"])), 2);
                        // dovizkuru is always 1 in these rows, so tltutar equals the rounded
                        // amount; the same pattern repeats in each loop below.
                        _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["alacak"]) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                        _cariaylik["borc"] = 0;
                        // The month name comes from the current culture and is upper-cased, so the
                        // text follows the machine's language settings.
                        _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI MAAŞ ÖDEMESİ.";
                        _cariaylik["aczaman"] = DateTime.Now;
                        _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                        _cariaylik.EndEdit();
                        dt_cari_har.Rows.Add(_cariaylik);
                    }
                }
                // agi credits come from the accrual rows; the agiodenmiyor flag is read from the
                // perid person, and a value of 1 skips the block.
                if (_Tablemik.Rows.Count > 0 && coalesce(persbilgi.Rows[0]["agiodenmiyor"].ToString(), 0) != 1)
                {
                    DataTable dt_ciroaylik = _myDS.Tables[1];
                    foreach (DataRow hakRow in _Tablemik.Rows)
                    {
                        int _mpersid = personelid(hakRow["pt_pkod"].ToString(), sirketid, _cnn);
                        if (_mpersid != 0) {
                            // An agi row already present for the resolved person prevents a second
                            // one.
                            DataRow[] camaaylik = dt_ciroaylik.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.agi) + " and personelid=" + _mpersid + "");
                            var _persbilgi = Personelbilgi(_mpersid, _cnn);
                            if (camaaylik.Length == 0)
                            {
                                int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                                DataRow _cariaylik = dt_ciroaylik.NewRow();
                                _cariaylik["perscariharid"] = _perscarihar;
                                _cariaylik["personelid"] = _mpersid;
                                _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                                _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.agi);
                                _cariaylik["hesapkesim"] = 1;
                                _cariaylik["sirket"] = _persbilgi.Rows[0]["sirket"];
                                _cariaylik["masrafmid"] = _persbilgi.Rows[0]["masrafmid"];
                                _cariaylik["bolgeid"] = _persbilgi.Rows[0]["bolgeid"];
                                _cariaylik["departmanid"] = _persbilgi.Rows[0]["departmanid"];
                                _cariaylik["dovizkuru"] = 1;
                                _cariaylik["ekranTipi"] = 5;
                                _cariaylik["odeme"] = 0;
                                _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;

                                _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                                _cariaylik["aktif"] = 1;
                                _cariaylik["basimsayisi"] = 0;
                                // The credit is pt_asgarigecimindirimi from the accrual row,
                                // rounded to 2 places.
                                _cariaylik["alacak"] = Math.Round(Convert.ToDecimal(hakRow["pt_asgarigecimindirimi"]), 2);
                                _cariaylik["tltutar"] = Math.Round(prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["alacak"]), 2);
                                _cariaylik["borc"] = 0;
                                _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI AGİ ÖDEMESİ.";
                                _cariaylik["aczaman"] = DateTime.Now;
                                _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                                _cariaylik.EndEdit();
                                dt_ciroaylik.Rows.Add(_cariaylik);
                            }
                        }
                    }



                }
                // Travel credit: one yol row per person when yolucretigunluk is above zero and
                // toplamgun is not null.
                DataTable dt_cariyol = _myDS.Tables[1];
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    DataRow[] drarow = dt_cariyol.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.yol) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    var Persbilgi = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);
                    if (drarow.Length == 0 && Persbilgi.Rows[0]["yolucretigunluk"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["yolucretigunluk"]) > decimal.Zero && gunrow["toplamgun"] != DBNull.Value)
                    {
                        int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                        DataRow _cariaylik = dt_cariyol.NewRow();
                        _cariaylik["perscariharid"] = _perscarihar;
                        _cariaylik["personelid"] = gunrow["personelid"];
                        _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                        _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.yol);
                        _cariaylik["hesapkesim"] = 1;
                        _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                        _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                        _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                        _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                        _cariaylik["dovizkuru"] = 1;
                        _cariaylik["ekranTipi"] = 5;
                        _cariaylik["odeme"] = 0;
                        _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;
                        _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                        _cariaylik["aktif"] = 1;
                        _cariaylik["basimsayisi"] = 0;
                        // The day count comes from PersToplamCalismaGunu (detail days whose code
                        // is flagged toplamcalismagunu), not from toplamgun, which only has to be
                        // non-null.
                        var toplamcalismagunu = PersToplamCalismaGunu(Convert.ToInt32(gunrow["personelid"]), yil, ay, _cnn);
                        // Daily travel amount times counted days, e.g. 50 × 22 = 1100.00. A failed
                        // count query returns 0, giving a 0.00 row.
                        _cariaylik["alacak"] = Math.Round(Convert.ToDecimal(Persbilgi.Rows[0]["yolucretigunluk"]) * toplamcalismagunu, 2);
                        _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["alacak"]) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                        _cariaylik["borc"] = 0;
                        _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI YOL ÜCRETİ ÖDEMESİ.";
                        _cariaylik["aczaman"] = DateTime.Now;
                        _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                        _cariaylik.EndEdit();
                        dt_cariyol.Rows.Add(_cariaylik);
                    }
                }
                // Meal credit works the same way as travel, using yemekucretigunluk and the same
                // day count.
                DataTable dt_cariyemek = _myDS.Tables[1];
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    DataRow[] drarow = dt_cariyemek.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.yemek) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    var Persbilgi = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);
                    if (drarow.Length == 0 && Persbilgi.Rows[0]["yemekucretigunluk"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["yemekucretigunluk"]) > decimal.Zero && gunrow["toplamgun"] != DBNull.Value)
                    {
                        int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                        DataRow _cariaylik = dt_cariyemek.NewRow();
                        _cariaylik["perscariharid"] = _perscarihar;
                        _cariaylik["personelid"] = gunrow["personelid"];
                        _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                        _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.yemek);
                        _cariaylik["hesapkesim"] = 1;
                        _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                        _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                        _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                        _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                        _cariaylik["dovizkuru"] = 1;
                        _cariaylik["ekranTipi"] = 5;
                        _cariaylik["odeme"] = 0;
                        _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;
                        _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                        _cariaylik["aktif"] = 1;
                        _cariaylik["basimsayisi"] = 0;
                        var toplamcalismagunu = PersToplamCalismaGunu(Convert.ToInt32(gunrow["personelid"]), yil, ay, _cnn);
                        // E.g. yemekucretigunluk 80 and 21 counted days give 1680.00.
                        _cariaylik["alacak"] = Math.Round(Convert.ToDecimal(Persbilgi.Rows[0]["yemekucretigunluk"]) * toplamcalismagunu, 2);
                        _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["alacak"]) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                        _cariaylik["borc"] = 0;
                        _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI YEMEK ÜCRETİ ÖDEMESİ.";
                        _cariaylik["aczaman"] = DateTime.Now;
                        _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                        _cariaylik.EndEdit();
                        dt_cariyemek.Rows.Add(_cariaylik);
                    }
                }
                // Fixed monthly bonus: one ayliksabitprim row per person when the personel value
                // is above zero and toplamgun is not null.
                DataTable dt_caribesprim = _myDS.Tables[1];
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    DataRow[] drarow = dt_caribesprim.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.ayliksabitprim) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    var Persbilgi = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);
                    if (drarow.Length == 0 && Persbilgi.Rows[0]["ayliksabitprim"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["ayliksabitprim"]) > decimal.Zero && gunrow["toplamgun"] != DBNull.Value)
                    {
                        int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                        DataRow _cariaylik = dt_caribesprim.NewRow();
                        _cariaylik["perscariharid"] = _perscarihar;
                        _cariaylik["personelid"] = gunrow["personelid"];
                        _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                        _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.ayliksabitprim);
                        _cariaylik["hesapkesim"] = 1;
                        _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                        _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                        _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                        _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                        _cariaylik["dovizkuru"] = 1;
                        _cariaylik["ekranTipi"] = 5;
                        _cariaylik["odeme"] = 0;
                        _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;
                        _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                        _cariaylik["aktif"] = 1;
                        _cariaylik["basimsayisi"] = 0;
                        // Settings come from the person's active puantaj group;
                        // PuantajGrupAyarlari returns null when the group has no single active
                        // row, and the next line then throws into the catch block.
                        var kastlanacakKontrol = PuantajGrupAyarlari(Convert.ToInt32(Persbilgi.Rows[0]["perspuantajgrupid"]), _cnn);
                        int ussuT;
                        // Group setting mazeret 0 deducts only ucretsizizin, mazeretsizgelmemek
                        // and rapor days; any other value also deducts yillikizin and mazeretizni.
                        if (kastlanacakKontrol.mazeret == 0)
                        {
                            ussuT = Convert.ToInt32(gunrow["ucretsizizin"] ?? 0) + Convert.ToInt32(gunrow["mazeretsizgelmemek"] ?? 0) + Convert.ToInt32(gunrow["rapor"] ?? 0);
                        }
                        else
                        {
                            ussuT = Convert.ToInt32(gunrow["yillikizin"] ?? 0) + Convert.ToInt32(gunrow["ucretsizizin"] ?? 0) + Convert.ToInt32(gunrow["mazeretizni"] ?? 0) + Convert.ToInt32(gunrow["mazeretsizgelmemek"] ?? 0) + Convert.ToInt32(gunrow["rapor"] ?? 0);
                        }
                        // Days that earn the bonus, e.g. toplamgun 30 with 2 days ucretsizizin and
                        // 1 day rapor under mazeret 0 gives 30 - 3 = 27.
                        int ToplamGun = Convert.ToInt32(gunrow["toplamgun"] ?? 0) - ussuT;


                        // With 0 or fewer days alacak is never assigned, yet the row is still
                        // added below.
                        if (ToplamGun > 0)
                        {
                            // Up to the group's ayliksabit day limit the bonus is prorated; above
                            // it the full amount is paid. E.g. bonus 3000 and limit 25: 20 days
                            // give 3000/30×20 = 2000.00, 27 days give 3000.00.
                            if (ToplamGun <= kastlanacakKontrol.ayliksabit)
                            {
                                _cariaylik["alacak"] = Math.Round(Convert.ToDecimal(Convert.ToDecimal(Persbilgi.Rows[0]["ayliksabitprim"]) / 30 * ToplamGun), 2);
                            }
                            else
                            {
                                _cariaylik["alacak"] = Math.Round(Convert.ToDecimal(Convert.ToDecimal(Persbilgi.Rows[0]["ayliksabitprim"])), 2);
                            }
                        }
                        _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["alacak"] ?? 0) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                        _cariaylik["borc"] = 0;
                        _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI, AYLIK SABİT PRİM ÖDEMESİ.";
                        _cariaylik["aczaman"] = DateTime.Now;
                        _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                        _cariaylik.EndEdit();
                        dt_caribesprim.Rows.Add(_cariaylik);
                    }
                }

                //AY SONU MESAİ ÖDEMELERİ
                DataTable dt_carimesaiayi = _myDS.Tables[1];
                // Overtime: per person, an aysonumesai credit and possibly a seferprimi credit.
                // Both are decided inside one check for an existing aysonumesai row.
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    // Reset for every person so amounts from the previous timesheet row do not
                    // leak into the next.
                    decimal _lastDecimal = 0;
                    decimal _firstDecimal = 0;
                    decimal _firstHaftaSonu = 0;
                    decimal _secondHaftaSonu = 0;
                    decimal _MesaiTutari = 0;
                    decimal _MesaiTutari2 = 0;

                    DataRow[] drarow = dt_carimesaiayi.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.aysonumesai) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    var Persbilgi = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);
                    if (drarow.Length == 0)
                    {


                        // Overtime for people with mesaiodeniyor = 1 who have weekend,
                        // weekday-excess or bayram hours.
                        if (prj1.utils.MyFunctions.TamSayiOlarak(Persbilgi.Rows[0]["mesaiodeniyor"]) == 1 && gunrow["toplamgun"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) > decimal.Zero)
                        {
                            if (Convert.ToDecimal(gunrow["haftasonumesaisi"]) > decimal.Zero || Convert.ToDecimal(gunrow["haftaicifazlamesai"]) > decimal.Zero || Convert.ToDecimal(gunrow["bayrammesaisi"]) > decimal.Zero)
                            {
                                // Hourly rate is netmaas / aylik_calisma_saati. E.g. netmaas
                                // 15000, 225 hours, normal 1.5, bayram 2: rate 66.67, weekend 4h →
                                // 400, weekday 6h → 600, bayram 8h → 1066.67, total 2066.67.
                                decimal Hesap = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(normal_mesai, enclt) * Convert.ToDecimal(gunrow["haftasonumesaisi"]);
                                _firstDecimal = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(normal_mesai, enclt) * Convert.ToDecimal(gunrow["haftaicifazlamesai"]);
                                _secondHaftaSonu = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(bayram_mesai, enclt) * Convert.ToDecimal(gunrow["bayrammesaisi"]);
                                _lastDecimal = Convert.ToDecimal(Math.Round(Convert.ToDecimal(Hesap + _firstDecimal + _secondHaftaSonu), 2));
                            }

                        }
                        // For seferprimiodeniyor = 1, weekday-excess hours are paid as seferprimi
                        // × hours instead of at the hourly rate, plus the weekend and bayram
                        // amounts. With seferprimi 40 and the figures above: 240 + 400 + 1066.67 =
                        // 1706.67.
                        if (prj1.utils.MyFunctions.TamSayiOlarak(Persbilgi.Rows[0]["seferprimiodeniyor"]) == 1 && gunrow["toplamgun"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) > decimal.Zero)
                        {
                            if (Convert.ToDecimal(gunrow["haftasonumesaisi"]) > decimal.Zero || Convert.ToDecimal(gunrow["haftaicifazlamesai"]) > decimal.Zero || Convert.ToDecimal(gunrow["bayrammesaisi"]) > decimal.Zero)
                            {
                                _secondHaftaSonu = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(normal_mesai, enclt) * Convert.ToDecimal(gunrow["haftasonumesaisi"]);
                                decimal _bayramsefer = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(bayram_mesai, enclt) * Convert.ToDecimal(gunrow["bayrammesaisi"]);
                                _MesaiTutari2 = Convert.ToDecimal((Convert.ToDecimal(Persbilgi.Rows[0]["seferprimi"]) * Convert.ToDecimal(gunrow["haftaicifazlamesai"])) + _secondHaftaSonu + _bayramsefer);
                                // When both flags are set, _lastDecimal is recomputed as weekend
                                // plus bayram only (1466.67 in the example), replacing the value
                                // from the mesaiodeniyor branch; otherwise it is set to 0.
                                if (prj1.utils.MyFunctions.TamSayiOlarak(Persbilgi.Rows[0]["mesaiodeniyor"]) == 1)
                                {
                                    decimal Hesap = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(normal_mesai, enclt) * Convert.ToDecimal(gunrow["haftasonumesaisi"]);
                                    _firstHaftaSonu = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(bayram_mesai, enclt) * Convert.ToDecimal(gunrow["bayrammesaisi"]);
                                    _lastDecimal = Convert.ToDecimal(Math.Round(Convert.ToDecimal(Hesap + _firstHaftaSonu), 2));
                                }
                                else
                                {
                                    _lastDecimal = 0;
                                }
                            }

                        }


                        // Extra hours are paid at the normal multiplier whenever netmaas is above
                        // zero, independent of both flags; e.g. 3 hours at rate 66.67 × 1.5 give
                        // 300.00.
                        if (Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) > decimal.Zero && gunrow["ekstramesai"] != DBNull.Value && Convert.ToDecimal(gunrow["ekstramesai"]) > decimal.Zero)
                        {
                            _MesaiTutari = Math.Round(Convert.ToDecimal(Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(normal_mesai, enclt) * Convert.ToDecimal(gunrow["ekstramesai"])), 2);
                        }
                        // One aysonumesai row holds the sum of the overtime amount and the
                        // extra-hours amount, each already rounded to 2 places.
                        if (_lastDecimal + _MesaiTutari > 0)
                        {
                            int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                            DataRow _cariaylik = dt_carimesaiayi.NewRow();
                            _cariaylik["perscariharid"] = _perscarihar;
                            _cariaylik["personelid"] = gunrow["personelid"];
                            _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                            _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.aysonumesai);
                            _cariaylik["hesapkesim"] = 1;
                            _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                            _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                            _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                            _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                            _cariaylik["dovizkuru"] = 1;
                            _cariaylik["ekranTipi"] = 5;
                            _cariaylik["odeme"] = 0;
                            _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;
                            _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                            _cariaylik["aktif"] = 1;
                            _cariaylik["basimsayisi"] = 0;
                            _cariaylik["alacak"] = Convert.ToDecimal(_lastDecimal + _MesaiTutari);
                            _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["alacak"]) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                            _cariaylik["borc"] = 0;
                            _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI, AY SONU MESAİ ÖDEMESİ";
                            _cariaylik["aczaman"] = DateTime.Now;
                            _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                            _cariaylik.EndEdit();
                            dt_carimesaiayi.Rows.Add(_cariaylik);
                        }
                        // The seferprimi amount goes into its own row with belgetipid seferprimi.
                        if (_MesaiTutari2 > 0)
                        {
                            int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                            DataRow _cariaylik = dt_carimesaiayi.NewRow();
                            _cariaylik["perscariharid"] = _perscarihar;
                            _cariaylik["personelid"] = gunrow["personelid"];
                            _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                            _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.seferprimi);
                            _cariaylik["hesapkesim"] = 1;
                            _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                            _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                            _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                            _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                            _cariaylik["dovizkuru"] = 1;
                            _cariaylik["ekranTipi"] = 5;
                            _cariaylik["odeme"] = 0;
                            _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;
                            _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                            _cariaylik["aktif"] = 1;
                            _cariaylik["basimsayisi"] = 0;
                            _cariaylik["alacak"] = Convert.ToDecimal(_MesaiTutari2);
                            _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["alacak"]) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                            _cariaylik["borc"] = 0;
                            _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI, AY İÇİ SEFER ÜCRETİ ÖDEMESİ";
                            _cariaylik["aczaman"] = DateTime.Now;
                            _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                            _cariaylik.EndEdit();
                            dt_carimesaiayi.Rows.Add(_cariaylik);
                        }

                    }

                }


                // icra deductions are booked as borc from pt_ozksnt3; payments to the person are
                // booked as alacak and deductions as borc throughout this method.
                if (_Tablemik.Rows.Count>0)
                {
                    DataTable dt_carihar = _myDS.Tables[1];
                    foreach (DataRow hakRow in _Tablemik.Rows)
                    {
                        int _mpersid = personelid(hakRow["pt_pkod"].ToString(), sirketid, _cnn);
                        DataRow[] hrrow = dt_carihar.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.icra) + " and personelid=" + _mpersid + "");
                        var persdet = Personelbilgi(_mpersid, _cnn);
                        if (hrrow.Length == 0 && hakRow["pt_ozksnt3"] != DBNull.Value && Convert.ToDecimal(hakRow["pt_ozksnt3"]) > decimal.Zero)
                        {
                            int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                            DataRow _cariaylik = dt_carihar.NewRow();
                            _cariaylik["perscariharid"] = _perscarihar;
                            _cariaylik["personelid"] = _mpersid;
                            _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                            _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.icra);
                            _cariaylik["hesapkesim"] = 1;
                            _cariaylik["sirket"] = persdet.Rows[0]["sirket"];
                            _cariaylik["masrafmid"] = persdet.Rows[0]["masrafmid"];
                            _cariaylik["bolgeid"] = persdet.Rows[0]["bolgeid"];
                            _cariaylik["departmanid"] = persdet.Rows[0]["departmanid"];
                            _cariaylik["dovizkuru"] = 1;
                            _cariaylik["ekranTipi"] = 5;
                            _cariaylik["odeme"] = 0;
                            _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;
                            _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                            _cariaylik["aktif"] = 1;
                            _cariaylik["basimsayisi"] = 0;
                            // The debit is the accrual's pt_ozksnt3 rounded to 2 places, and
                            // tltutar follows it.
                            _cariaylik["borc"] = Math.Round(Convert.ToDecimal(hakRow["pt_ozksnt3"]), 2);
                            _cariaylik["tltutar"] = Math.Round(prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["borc"]), 2);
                            _cariaylik["alacak"] = 0;
                            _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI İCRA TAKSİDİ.";
                            _cariaylik["aczaman"] = DateTime.Now;
                            _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                            _cariaylik.EndEdit();
                            dt_carihar.Rows.Add(_cariaylik);

                        }
                    }
                }
                // bes deductions follow the same pattern using pt_otobes_tutari.
                if (_Tablemik.Rows.Count>0)
                {
                    DataTable dt_carihar = _myDS.Tables[1];
                    foreach (DataRow hakRow in _Tablemik.Rows)
                    {
                        int _mpersid = personelid(hakRow["pt_pkod"].ToString(), sirketid, _cnn);
                        DataRow[] hrrow = dt_carihar.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.bes) + " and personelid=" + _mpersid + "");
                        var persdet = Personelbilgi(_mpersid, _cnn);

                        if (hrrow.Length == 0 && hakRow["pt_otobes_tutari"] != DBNull.Value && Convert.ToDecimal(hakRow["pt_otobes_tutari"]) > decimal.Zero)
                        {
                            int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                            DataRow _cariaylik = dt_carihar.NewRow();
                            _cariaylik["perscariharid"] = _perscarihar;
                            _cariaylik["personelid"] = _mpersid;
                            _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                            _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.bes);
                            _cariaylik["hesapkesim"] = 1;
                            _cariaylik["sirket"] = persdet.Rows[0]["sirket"];
                            _cariaylik["masrafmid"] = persdet.Rows[0]["masrafmid"];
                            _cariaylik["bolgeid"] = persdet.Rows[0]["bolgeid"];
                            _cariaylik["departmanid"] = persdet.Rows[0]["departmanid"];
                            _cariaylik["dovizkuru"] = 1;
                            _cariaylik["ekranTipi"] = 5;
                            _cariaylik["odeme"] = 0;
                            _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;
                            _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                            _cariaylik["aktif"] = 1;
                            _cariaylik["basimsayisi"] = 0;
                            _cariaylik["borc"] = Math.Round(Convert.ToDecimal(hakRow["pt_otobes_tutari"]), 2);
                            _cariaylik["tltutar"] = Math.Round(prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["borc"]), 2);
                            _cariaylik["alacak"] = 0;
                            _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI OTOMATİK BES TUTARI.";
                            _cariaylik["aczaman"] = DateTime.Now;
                            _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                            _cariaylik.EndEdit();
                            dt_carihar.Rows.Add(_cariaylik);

                        }
                    }
                }
                // Unpaid-leave deduction: a ui debit for people with netmaas above zero and
                // ucretsizizin days.
                DataTable dt_caririzin = _myDS.Tables[1];
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    DataRow[] drarow = dt_caririzin.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.ui) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    var Persbilgi = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);
                    if (drarow.Length == 0 && gunrow["toplamgun"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) > decimal.Zero && Convert.ToDecimal(gunrow["ucretsizizin"]) > decimal.Zero)
                    {
                        int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                        DataRow _cariaylik = dt_caririzin.NewRow();
                        _cariaylik["perscariharid"] = _perscarihar;
                        _cariaylik["personelid"] = gunrow["personelid"];
                        _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                        _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.ui);
                        _cariaylik["hesapkesim"] = 1;
                        _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                        _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                        _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                        _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                        _cariaylik["dovizkuru"] = 1;
                        _cariaylik["ekranTipi"] = 5;
                        _cariaylik["odeme"] = 0;
                        _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;

                        _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                        _cariaylik["aktif"] = 1;
                        _cariaylik["basimsayisi"] = 0;

                        // The divisor is 30 unless the month ends before day 30 and the leave
                        // count equals that last day. E.g. February with 28 days and 28 leave days
                        // divides by 28 and deducts the whole netmaas; netmaas 9000 with 3 leave
                        // days deducts 900.00.
                        decimal maxgunay = 30;
                        if (Convert.ToInt32(_yonetimBordrotarihi.Day) < 30)
                        {
                            if (Convert.ToInt32(_yonetimBordrotarihi.Day) == Convert.ToDecimal(gunrow["ucretsizizin"]))
                            {
                                maxgunay = Convert.ToDecimal(gunrow["ucretsizizin"]);
                            }
                        }
                        _cariaylik["borc"] = Math.Round(Convert.ToDecimal(Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / maxgunay) * Convert.ToDecimal(gunrow["ucretsizizin"]), 2);
                        _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["borc"]) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                        _cariaylik["alacak"] = 0;
                        // The day count is embedded in the description as its decimal text.
                        _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI İÇERİSİNDE " + Convert.ToDecimal(gunrow["ucretsizizin"]) + " GÜN ÜCRETSİZ İZİNLİ.";
                        _cariaylik["aczaman"] = DateTime.Now;
                        _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                        _cariaylik.EndEdit();
                        dt_caririzin.Rows.Add(_cariaylik);


                    }
                }

                // Sick-report deduction uses the rapor day count with the same divisor rule as
                // unpaid leave.
                DataTable dt_carirapor = _myDS.Tables[1];
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    DataRow[] drarow = dt_carirapor.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.rapor) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    var Persbilgi = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);
                    if (drarow.Length == 0 && gunrow["toplamgun"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) > decimal.Zero && Convert.ToDecimal(gunrow["rapor"]) > decimal.Zero)
                    {
                        int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                        DataRow _cariaylik = dt_carirapor.NewRow();
                        _cariaylik["perscariharid"] = _perscarihar;
                        _cariaylik["personelid"] = gunrow["personelid"];
                        _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                        _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.rapor);
                        _cariaylik["hesapkesim"] = 1;
                        _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                        _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                        _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                        _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                        _cariaylik["dovizkuru"] = 1;
                        _cariaylik["ekranTipi"] = 5;
                        _cariaylik["odeme"] = 0;
                        _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;

                        _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                        _cariaylik["aktif"] = 1;
                        _cariaylik["basimsayisi"] = 0;

                        decimal maxgunay = 30;
                        if (Convert.ToInt32(_yonetimBordrotarihi.Day) < 30)
                        {
                            if (Convert.ToInt32(_yonetimBordrotarihi.Day) == Convert.ToDecimal(gunrow["rapor"]))
                            {
                                maxgunay = Convert.ToDecimal(gunrow["rapor"]);
                            }
                        }

                        // E.g. netmaas 6000 and 5 rapor days give 6000/30×5 = 1000.00.
                        _cariaylik["borc"] = Math.Round(Convert.ToDecimal(Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / maxgunay) * Convert.ToDecimal(gunrow["rapor"]), 2);
                        _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["borc"]) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                        _cariaylik["alacak"] = 0;
                        _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI İÇERİSİNDE " + Convert.ToDecimal(gunrow["rapor"]) + " GÜN RAPORLU.";
                        _cariaylik["aczaman"] = DateTime.Now;
                        _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                        _cariaylik.EndEdit();
                        dt_carirapor.Rows.Add(_cariaylik);


                    }
                }

                // Unexcused-absence deduction uses mazeretsizgelmemek with the same divisor rule.
                DataTable dt_carimaz = _myDS.Tables[1];
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    DataRow[] drarow = dt_carimaz.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.mz) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    var Persbilgi = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);

                    if (drarow.Length == 0 && gunrow["toplamgun"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) > decimal.Zero && Convert.ToDecimal(gunrow["mazeretsizgelmemek"]) > decimal.Zero)
                    {
                        int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                        DataRow _cariaylik = dt_carimaz.NewRow();
                        _cariaylik["perscariharid"] = _perscarihar;
                        _cariaylik["personelid"] = gunrow["personelid"];
                        _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                        _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.mz);
                        _cariaylik["hesapkesim"] = 1;
                        _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                        _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                        _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                        _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                        _cariaylik["dovizkuru"] = 1;
                        _cariaylik["ekranTipi"] = 5;
                        _cariaylik["odeme"] = 0;
                        _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;

                        _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                        _cariaylik["aktif"] = 1;
                        _cariaylik["basimsayisi"] = 0;

                        decimal maxgunay = 30;
                        if (Convert.ToInt32(_yonetimBordrotarihi.Day) < 30)
                        {
                            if (Convert.ToInt32(_yonetimBordrotarihi.Day) == Convert.ToDecimal(gunrow["mazeretsizgelmemek"]))
                            {
                                maxgunay = Convert.ToDecimal(gunrow["mazeretsizgelmemek"]);
                            }
                        }
                        // E.g. netmaas 7500 and 2 days give 7500/30×2 = 500.00.
                        _cariaylik["borc"] = Math.Round(Convert.ToDecimal(Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / maxgunay) * Convert.ToDecimal(gunrow["mazeretsizgelmemek"]), 2);
                        _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["borc"]) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                        _cariaylik["alacak"] = 0;
                        _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI İÇERİSİNDE " + Convert.ToDecimal(gunrow["mazeretsizgelmemek"]) + " GÜN MAZERETSİZ GELMEMİŞ.";
                        _cariaylik["aczaman"] = DateTime.Now;
                        _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                        _cariaylik.EndEdit();
                        dt_carimaz.Rows.Add(_cariaylik);


                    }
                }

                // ayicimesaiodemeleri debit: only for people whose puantaj group is in pkod, who
                // have netmaas above zero and any weekend, weekday-excess or bayram hours.
                DataTable dt_cariucretsandik = _myDS.Tables[1];
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    decimal _hftsonuus35 = 0;
                    decimal _hftsonucisaatusaat = 0;
                    decimal _bayramusaat = 0;
                    DataRow[] drarow = dt_cariucretsandik.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.ayicimesaiodemeleri) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    var Persbilgi = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);
                    // FindIndex returns -1 when the group is not in pkod, and the person is
                    // skipped.
                    var drPersonelgrup = pkod.FindIndex(f => f.Id == Convert.ToInt32(Persbilgi.Rows[0]["perspuantajgrupid"]));
                    if (drPersonelgrup != -1 && drarow.Length == 0 && gunrow["toplamgun"] != DBNull.Value && Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) > decimal.Zero)
                    {
                        if (Convert.ToDecimal(gunrow["haftasonumesaisi"]) > decimal.Zero || Convert.ToDecimal(gunrow["haftaicifazlamesai"]) > decimal.Zero || Convert.ToDecimal(gunrow["bayrammesaisi"]) > decimal.Zero)
                        {
                            int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                            DataRow _cariaylik = dt_cariucretsandik.NewRow();
                            _cariaylik["perscariharid"] = _perscarihar;
                            _cariaylik["personelid"] = gunrow["personelid"];
                            _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                            _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.ayicimesaiodemeleri);
                            _cariaylik["hesapkesim"] = 1;
                            _cariaylik["sirket"] = Persbilgi.Rows[0]["sirket"];
                            _cariaylik["masrafmid"] = Persbilgi.Rows[0]["masrafmid"];
                            _cariaylik["bolgeid"] = Persbilgi.Rows[0]["bolgeid"];
                            _cariaylik["departmanid"] = Persbilgi.Rows[0]["departmanid"];
                            _cariaylik["dovizkuru"] = 1;
                            _cariaylik["ekranTipi"] = 5;
                            _cariaylik["odeme"] = 0;
                            _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;

                            _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                            _cariaylik["aktif"] = 1;
                            _cariaylik["basimsayisi"] = 0;

                            // The database function receives the group's Limit and returns the
                            // hour columns hm, fm and bm used below.
                            DataTable ayicimesai = prj1.MyDBUtils.GetAsTable("select * from fn_pers_puantaj_ayici_mesai(" + Convert.ToInt32(gunrow["personelid"]) + ", " + yil + ", " + ay + ", " + Convert.ToInt32(pkod[drPersonelgrup].Limit) + ")", _cnn);

                            // hm and fm hours are priced at the normal multiplier and bm hours at
                            // the bayram multiplier, all on netmaas / aylik_calisma_saati.
                            _hftsonuus35 = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(normal_mesai, enclt) * Convert.ToDecimal(ayicimesai.Rows[0]["hm"]);
                            _hftsonucisaatusaat = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(normal_mesai, enclt) * Convert.ToDecimal(ayicimesai.Rows[0]["fm"]);
                            _bayramusaat = Convert.ToDecimal(Persbilgi.Rows[0]["netmaas"]) / Convert.ToDecimal(aylik_calisma_saati) * decimal.Parse(bayram_mesai, enclt) * Convert.ToDecimal(ayicimesai.Rows[0]["bm"]);
                            // The three amounts are summed and rounded to 2 places as a debit;
                            // this row type gets no aciklama.
                            _cariaylik["borc"] = Math.Round(Convert.ToDecimal(_hftsonuus35 + _hftsonucisaatusaat + _bayramusaat), 2);
                            _cariaylik["tltutar"] = Math.Round((prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["borc"]) * prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["dovizkuru"])), 2);
                            _cariaylik["alacak"] = 0;
                            _cariaylik["aczaman"] = DateTime.Now;
                            _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                            _cariaylik.EndEdit();
                            dt_cariucretsandik.Rows.Add(_cariaylik);
                        }
                    }
                }

                // Bank payment: a hesapkapamabanka debit of pt_net per resolved person, skipped
                // when the code does not resolve or pt_net is not above zero.
                if (_Tablemik.Rows.Count > 0)
                {
                    DataTable dt_carihesap = _myDS.Tables[1];
                    foreach (DataRow hakRow in _Tablemik.Rows)
                    {
                        int _mpersid = personelid(hakRow["pt_pkod"].ToString(), sirketid, _cnn);
                        DataRow[] hesaprow = dt_carihesap.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.hesapkapamabanka) + " and personelid=" + _mpersid + "");
                        if (_mpersid != 0)
                        {
                            var persdet = Personelbilgi(_mpersid, _cnn);
                            if (hesaprow.Length == 0 && hakRow["pt_net"] != DBNull.Value && Convert.ToDecimal(hakRow["pt_net"]) > decimal.Zero)
                            {
                                int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                                DataRow _cariaylik = dt_carihesap.NewRow();
                                _cariaylik["perscariharid"] = _perscarihar;
                                _cariaylik["personelid"] = _mpersid;
                                _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                                _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.hesapkapamabanka);
                                _cariaylik["hesapkesim"] = 1;
                                _cariaylik["sirket"] = persdet.Rows[0]["sirket"];
                                _cariaylik["masrafmid"] = persdet.Rows[0]["masrafmid"];
                                _cariaylik["bolgeid"] = persdet.Rows[0]["bolgeid"];
                                _cariaylik["departmanid"] = persdet.Rows[0]["departmanid"];
                                _cariaylik["dovizkuru"] = 1;
                                _cariaylik["ekranTipi"] = 5;
                                _cariaylik["odeme"] = 0;
                                _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;

                                _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                                _cariaylik["aktif"] = 1;
                                _cariaylik["basimsayisi"] = 0;
                                _cariaylik["borc"] = Math.Round(Convert.ToDecimal(hakRow["pt_net"]), 2);
                                _cariaylik["tltutar"] = Math.Round(prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["borc"]), 2);
                                _cariaylik["alacak"] = 0;
                                _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper() + " AYI BANKA ÖDEMESİ.";
                                _cariaylik["aczaman"] = DateTime.Now;
                                _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                                _cariaylik.EndEdit();
                                dt_carihesap.Rows.Add(_cariaylik);
                            }

                        }
                    }


                }

                // First save: all new pers_hakedis and pers_cari_har rows are written inside one
                // transaction. The two database functions called next run only after these rows
                // are committed.
                GenelStatic.myDBUtils.start_transaction();
                myData.Update(_myDS, "pers_hakedis");
                myDataCari.Update(_myDS, "pers_cari_har");
                GenelStatic.myDBUtils.commit();
                // fn_pers_hakedis_kartac runs for every timesheet row before any
                // fn_pers_hakedis_hesapla call. Both wrappers catch their own errors, so a failure
                // here does not stop the run or reach the outer catch.
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    PersHakedisKartac(Convert.ToInt32(gunrow["personelid"]), yil, ay, _cnn);
                }
                foreach (DataRow gunrow in puantaj.Rows)
                {
                    PersHakedisHesapla(Convert.ToInt32(gunrow["personelid"]), yil, ay, _cnn);
                }

                // The same Tables[1] is reused; rows written by the first Update remain in it, so
                // the Select below also sees them.
                DataTable dt_caribordrohesap = _myDS.Tables[1];

                foreach (DataRow gunrow in puantaj.Rows)
                {
                    // A closing hand-payment row is added only when none exists for the person and
                    // month.
                    DataRow[] hesaprow = dt_caribordrohesap.Select("belgetipid = " + Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.hesapkapamaelden) + " and personelid=" + Convert.ToInt32(gunrow["personelid"]) + "");
                    if (hesaprow.Length == 0)
                    {

                        DataTable persdet = Personelbilgi(Convert.ToInt32(gunrow["personelid"]), _cnn);
                        // Balance from aktif = 1 ledger rows of the month: alacak - (borc -
                        // oncekiaydandevir). E.g. alacak 12000, borc 9000, devir 500 give 3500.
                        // The closing row itself is stored with aktif 0, so it does not enter this
                        // sum.
                        DataTable cariaylik = prj1.MyDBUtils.GetAsTable(@"select coalesce(i.alacak - (i.borc - ((coalesce(ph.oncekiaydandevir, 0)))), 0) as eldenodeme
                                                                      from pers_hakedis ph, 
                                                                       (select sum(p.borc) as borc,                                        
                                                                                sum(p.alacak) as alacak, personelid,
          					                                    cast(to_char(p.islemtarihi, 'YYYY') as integer) yil,
                                                                                cast(to_char(p.islemtarihi, 'MM') as integer) ay
                                                                        from pers_cari_har p 
                                                                            where aktif = 1
                                    	                                    group by personelid,
                                        	                                    cast(to_char(p.islemtarihi, 'YYYY') as integer),
                                                                                cast(to_char(p.islemtarihi, 'MM') as integer)) as i                                    
                                                                      where i.personelid = ph.personelid and i.ay = ph.ay and i.yil = ph.yil and
                                                                  ph.personelid= " + Convert.ToInt32(gunrow["personelid"]) + " and ph.ay = " + ay + " and ph.yil=" + yil + " order by ph.yil, ph.ay"
                        , _cnn);
                        // No row comes back when the person has no pers_hakedis row or no aktif
                        // ledger rows for the month, and then no closing row is written.
                        if (cariaylik.Rows.Count > 0)
                        {
                            // The last kasa whose kid equals the person's eldenodemekasaid sets
                            // limit and step; the cast throws on a null eldenodemekasaid.
                            foreach (KasaEldenOdemeKontrol kdurbilgi in kasadurum)
                            {
                                if (kdurbilgi.kid == (int)persdet.Rows[0]["eldenodemekasaid"])
                                {
                                    katsayideger = kdurbilgi.katsayi_knt;
                                    limitdeger = kdurbilgi.limit_knt;
                                }
                            }

                            // The balance must be above zero and above the kasa limit; e.g. with
                            // limit 100 a balance of 80 gets no closing row.
                            if (!prj1.utils.MyFunctions.DegerBosmu(Convert.ToDecimal(cariaylik.Rows[0]["eldenodeme"])) && Convert.ToDecimal(cariaylik.Rows[0]["eldenodeme"]) > decimal.Zero && Convert.ToDecimal(cariaylik.Rows[0]["eldenodeme"]) > limitdeger)
                            {
                                int _perscarihar = prj1.utils.Genel.GenelStatic.myDBUtils.seq_al("pers_cari_har_seq");
                                DataRow _cariaylik = dt_caribordrohesap.NewRow();

                                _cariaylik["perscariharid"] = _perscarihar;
                                _cariaylik["personelid"] = gunrow["personelid"];
                                _cariaylik["islemtarihi"] = Convert.ToDateTime(_yonetimBordrotarihi);
                                _cariaylik["belgetipid"] = Convert.ToInt32(prj1.utils.Sabitler.BelgeTipleri.hesapkapamaelden);
                                _cariaylik["hesapkesim"] = 1;
                                _cariaylik["sirket"] = persdet.Rows[0]["sirket"];
                                _cariaylik["masrafmid"] = persdet.Rows[0]["masrafmid"];
                                _cariaylik["bolgeid"] = persdet.Rows[0]["bolgeid"];
                                _cariaylik["departmanid"] = persdet.Rows[0]["departmanid"];
                                _cariaylik["eldenodemekasaid"] = persdet.Rows[0]["eldenodemekasaid"];
                                _cariaylik["teslimalanpersid"] = gunrow["personelid"];
                                _cariaylik["dovizkuru"] = 1;
                                _cariaylik["ekranTipi"] = 5;
                                _cariaylik["odeme"] = 0;
                                _cariaylik["parabirimi"] = prj1.utils.Genel.GenelStatic.ayarlar.defParaBirimi;

                                _cariaylik["donem"] = prj1.utils.Genel.GenelStatic.ayarlar.donem;
                                // Stored as inactive (aktif 0), unlike every other row added by
                                // this method.
                                _cariaylik["aktif"] = 0;
                                _cariaylik["basimsayisi"] = 0;
                                // Balance rounded to 2 places, snapped to the kasa step, then
                                // Math.Round to a whole number. E.g. step 50: 3537.20 becomes
                                // 3550, 3510.40 becomes 3500.
                                _cariaylik["borc"] = Math.Round((PersHesapKapamaYuvarla(Math.Round(Convert.ToDecimal(cariaylik.Rows[0]["eldenodeme"]), 2), katsayideger)));
                                _cariaylik["tltutar"] = Math.Round(prj1.utils.MyFunctions.OndalikSayiOlarak(_cariaylik["borc"]), 2);
                                _cariaylik["alacak"] = 0;
                                _cariaylik["aciklama"] = yil.ToString() + " / " + DateTimeFormatInfo.CurrentInfo.GetMonthName(ay).ToUpper();
                                _cariaylik["aczaman"] = DateTime.Now;
                                _cariaylik["acuserkodu"] = prj1.utils.Genel.GenelStatic.ayarlar.kullanici;
                                _cariaylik.EndEdit();
                                dt_caribordrohesap.Rows.Add(_cariaylik);

                            }
                        }
                    }
                }
                // Second save writes only the closing rows; pers_hakedis is not updated again.
                GenelStatic.myDBUtils.start_transaction();
                myDataCari.Update(_myDS, "pers_cari_har");
                GenelStatic.myDBUtils.commit();

                // Marks the month as calculated: user, database time, hesaptur, hesapkesimdurum 1
                // and the error log cleared.
                prj1.MyDBUtils.execSQL("update pers_hakedis set hesapkesimuserkodu='" + (prj1.utils.Genel.GenelStatic.ayarlar.kullanici ?? "").Replace("'", "''") + "', hesapkesimtarihi='" + prj1.MyDBUtils.GetDbDateTime() + "', " +
                                             "  hesapkesimturu=" + hesaptur + ", hesapkesimdurum=1, hesapkesimhatalog= null where personelid=" + perid + " and yil=" + yil + " and ay=" + ay + "", _cnn);

                // Exit reason 16 under hesaptur 2 is reported separately from a plain success.
                if (cikisturuzimmet == 16 && hesaptur == 2)
                {
                    return 2;
                }


                return 1;
            }
            catch (Exception ex)
            {
                // Rolls back, then writes the exception message (quotes doubled) into
                // hesapkesimhatalog with hesapkesimdurum 0. An exception thrown by this update
                // leaves the method uncaught.
                GenelStatic.myDBUtils.rollback();
                prj1.MyDBUtils.execSQL(@"update pers_hakedis set hesapkesimuserkodu='" + (GenelStatic.ayarlar.kullanici ?? "").Replace("'", "''") + "', hesapkesimtarihi='" + prj1.MyDBUtils.GetDbDateTime() + "', hesapkesimhatalog='" + ex.Message.Replace("'", "''") + "', hesapkesimturu=" + hesaptur + ", hesapkesimdurum=0  where personelid=" + perid + " and yil=" + yil + " and ay=" + ay + "", _cnn);
                return 0;
            }
        }
        /// <summary>
        /// Passes a quote-escaped SQL text with person, year and month to fn_pers_hakedis_gerial
        /// and returns the function's int result. Errors give 0 after rollback, so a function
        /// result of 0 and a failure look the same to the caller.
        /// </summary>
        public static int PersHakedisGerial(string sql, int p_id, int p_yil, int p_ay, NpgsqlConnection cnn)
        {
            try
            {

                if (sql != null)
                {
                    _sql = sql.Replace("'", "''").ToString();
                }
                return Convert.ToInt32(prj1.MyDBUtils.GetAsTable("select fn_pers_hakedis_gerial('" + _sql + "' , " + p_id + " , " + p_yil + " , " + p_ay + ")", cnn).Rows[0]["fn_pers_hakedis_gerial"]);

            }
            catch (Exception)
            {
                GenelStatic.myDBUtils.rollback();
                return 0;
            }
        }
        /// <summary>
        /// Runs fn_pers_hakedis_hesapla for one person and month with 0 as the fourth argument and
        /// returns its result; errors are recorded through HataDBUpdate and give 0.
        /// </summary>
        public static int PersHakedisHesapla(int persid, int pyil, int pay, NpgsqlConnection cnn)
        {
            try
            {
                return Convert.ToInt32(prj1.MyDBUtils.GetAsTable("select fn_pers_hakedis_hesapla(" + persid + " , " + pyil + " , " + pay + ", 0 )", cnn).Rows[0]["fn_pers_hakedis_hesapla"]);

            }
            catch (Exception ex)
            {
                GenelStatic.myDBUtils.rollback();
                GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }
        /// <summary>
        /// The function result is converted but discarded, so the method returns 1 whenever the
        /// call completes and 0 on an exception.
        /// </summary>
        public static int PersHakedisKontrol(int pid, int pyil, int pay, NpgsqlConnection cnn)
        {
            try
            {
                Convert.ToInt32(prj1.MyDBUtils.GetAsTable("select fn_pers_hakedis_kontrol(" + pid + ", " + pyil + " , " + pay + ", 1)", cnn).Rows[0]["fn_pers_hakedis_kontrol"]);
                return 1;

            }
            catch (Exception ex)
            {
                GenelStatic.myDBUtils.rollback();
                GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }
        /// <summary>
        /// Same pattern as PersHakedisKontrol for fn_pers_hakedis_kartac: 1 when the call
        /// completes, 0 after rollback and HataDBUpdate.
        /// </summary>
        public static int PersHakedisKartac(int pid, int pyil, int pay, NpgsqlConnection cnn)
        {
            try
            {
                Convert.ToInt32(prj1.MyDBUtils.GetAsTable("select fn_pers_hakedis_kartac(" + pid + ", " + pyil + " , " + pay + ")", cnn).Rows[0]["fn_pers_hakedis_kartac"]);
                return 1;

            }
            catch (Exception ex)
            {
                GenelStatic.myDBUtils.rollback();
                GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }
        /// <summary>
        /// Refills pkod from pers_puantaj_gruplari rows with ayicimesaikontrol = 1. The casts need
        /// integer columns; a null gunlimit throws, and groups added before that row stay in the
        /// list.
        /// </summary>
        public static int AyiciMesaiKontrol(NpgsqlConnection cnn)
        {
            try
            {
                pkod.Clear();
                foreach (DataRow Row in prj1.MyDBUtils.GetAsTable("select perspuantajgrupid, gunlimit from pers_puantaj_gruplari where ayicimesaikontrol = 1", cnn).Rows)
                {
                    PuantajGrup puantajgrp = new PuantajGrup
                    {
                        Id = (int)Row[0],
                        Limit = (int)Row[1]
                    };
                    pkod.Add(puantajgrp);
                }

                return 1;

            }
            catch (Exception ex)
            {
                GenelStatic.myDBUtils.rollback();
                GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Snaps an amount to a multiple of the step: up when the remainder is above half a step or
        /// the amount itself is below half a step, otherwise down. Step 50: 130 → 150, 120 → 100,
        /// 125 → 100, 10 → 50. A step of 0 or an empty step returns the amount unchanged.
        /// </summary>
        public static decimal PersHesapKapamaYuvarla(decimal tutar, decimal yuvarla)
        {
            if (!prj1.utils.MyFunctions.DegerBosmu(yuvarla) && yuvarla > 0)
            {
                if ((tutar % yuvarla) > (yuvarla / 2) || tutar < (yuvarla / 2))
                {
                    tutar = tutar + (yuvarla - (tutar % yuvarla));
                }
                else
                {
                    tutar = tutar - (tutar % yuvarla);
                }
            }
            return tutar;
        }
        /// <summary>
        /// Refills kasadurum from active kasalar with their limit and step; the decimal casts throw
        /// on null columns, after which the list holds only the kasas read before that row.
        /// </summary>
        public static int eldenodemekasa(NpgsqlConnection cnn)
        {
            try
            {
                kasadurum.Clear();
                foreach (DataRow Row in prj1.MyDBUtils.GetAsTable("select kasaid, kasaeldenodemelimit, kasaeldenodemekatsayi from kasalar where aktif=1", cnn).Rows)
                {
                    KasaEldenOdemeKontrol kasaeldodeme = new KasaEldenOdemeKontrol
                    {
                        kid = (int)Row[0],
                        limit_knt = (decimal)Row[1],
                        katsayi_knt = (decimal)Row[2]
                    };
                    kasadurum.Add(kasaeldodeme);
                }
                return 1;

            }
            catch (Exception ex)
            {
                GenelStatic.myDBUtils.rollback();
                GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Elden Ödeme Kasaları");
                return 0;
            }
        }
        /// <summary>
        /// Cached limit and rounding step of one kasa, keyed by kid.
        /// </summary>
        public class KasaEldenOdemeKontrol
        {
            public int kid { get; set; }
            public decimal limit_knt { get; set; }
            public decimal katsayi_knt { get; set; }

        }
        /// <summary>
        /// Id and day limit of one puantaj group with ayicimesaikontrol set; the limit is passed to
        /// fn_pers_puantaj_ayici_mesai.
        /// </summary>
        public class PuantajGrup
        {
            public int Id { get; set; }
            public int Limit { get; set; }
        }
        /// <summary>
        /// Day limit and deduction mode used by the ayliksabitprim calculation; both default to 0.
        /// </summary>
        public class PuantajGrupAyarBilgi
        {
            public int ayliksabit = 0;
            public int mazeret = 0;
        }

        /// <summary>
        /// Builds the settings from one row through MyFunctions.TamSayiOlarak; the row must contain
        /// ayliksabitprimgunlimit and ayliksabitprimmazeret.
        /// </summary>
        public static PuantajGrupAyarBilgi PuantajAyarYukle(DataRow rowKont, NpgsqlConnection cnn)
        {
            PuantajGrupAyarBilgi puantajgrupayarbilgi = new PuantajGrupAyarBilgi()
            {
                ayliksabit = prj1.utils.MyFunctions.TamSayiOlarak(rowKont["ayliksabitprimgunlimit"]),
                mazeret = prj1.utils.MyFunctions.TamSayiOlarak(rowKont["ayliksabitprimmazeret"])
            };
            return puantajgrupayarbilgi;
        }

        /// <summary>
        /// Returns null unless exactly one active group row has the id, so callers must handle
        /// null.
        /// </summary>
        public static PuantajGrupAyarBilgi PuantajGrupAyarlari(int pgid, NpgsqlConnection cnn)
        {
            DataTable personelkontrol =
                prj1.MyDBUtils.GetAsTable(@"select ayliksabitprimgunlimit, ayliksabitprimmazeret 
                                                  from pers_puantaj_gruplari where aktif=1 and perspuantajgrupid=" + pgid +
                                          "", cnn);
            if (personelkontrol.Rows.Count != 1)
                return null;
            return PuantajAyarYukle(personelkontrol.Rows[0], cnn);
        }

        /// <summary>
        /// Counts the person's rows in pers_demirbaslari; any count above 0 makes PersHakedis check
        /// the exit reason. Errors return 0, which reads the same as no rows.
        /// </summary>
        public static int PersZimmetKontrol(int persid, NpgsqlConnection cnn)
        {
            try
            {

                return Convert.ToInt32(prj1.MyDBUtils.GetAsTable("SELECT count(*) FROM pers_demirbaslari e WHERE e.personelid= " + persid + "", cnn).Rows[0]["count"]);

            }
            catch (Exception ex)
            {
                GenelStatic.myDBUtils.rollback();
                GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Zimmet Kontrol");
                return 0;
            }
        }
        /// <summary>
        /// Counts the person's pers_puantaj_detay rows in the month whose code has
        /// toplamcalismagunu = 1; rows without a matching code fail that condition and are not
        /// counted. Errors return 0.
        /// </summary>
        public static int PersToplamCalismaGunu(int persid, int yil, int ay, NpgsqlConnection cnn)
        {
            try
            {

                return Convert.ToInt32(prj1.MyDBUtils.GetAsTable(@"select count(*) as toplamgun 
                                                                    from pers_puantaj_detay p
                                                                    left join pers_puantaj_kodlari k on (p.perspuantajkodid = k.perspuantajkodid)
                                                                    where p.personelid = " + persid + @"  and 
                                                                          cast(to_char(p.perspuantajtarihi, 'YYYY') as integer) = " + yil + @"  and 
                                                                          cast(to_char(p.perspuantajtarihi, 'MM') as integer) = " + ay + @"  and
                                                                          k.toplamcalismagunu = 1", cnn).Rows[0]["toplamgun"]);

            }
            catch (Exception ex)
            {
                GenelStatic.myDBUtils.rollback();
                GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }


        /// <summary>
        /// Inserts one row into toplu_islemler with the operation text, database time, current user
        /// and note; quotes in each text are doubled. Returns 1 on success, 0 after rollback.
        /// </summary>
        public int PersHakedisLog(string islm, string not, NpgsqlConnection cnn)
        {
            try
            {
                if (not != null)
                {
                    _not = not.Replace("'", "''").ToString();
                }
                prj1.MyDBUtils.execSQL(@"insert into toplu_islemler (topluislemid, islem, islemzamani, userkodu, aciklama)
                                    values (nextval('toplu_islemler_seq'), '" + (islm ?? "").Replace("'", "''") + "' , '" +
                                       prj1.MyDBUtils.GetDbDateTime(1) + "', '" +
                                       (prj1.utils.Genel.GenelStatic.ayarlar.kullanici ?? "").Replace("'", "''") +
                                       "', '" + _not + "' )", cnn);
                return 1;
            }
            catch (Exception)
            {
                GenelStatic.myDBUtils.rollback();
                return 0;
            }
        }

        /// <summary>
        /// Calls fn_bl_yeni with the operation type, person id and current user, passing null for
        /// the other arguments; returns 1 when it completes, 0 after rollback.
        /// </summary>
        public static int PersMailGonder(int persid, int islemtipi, NpgsqlConnection cnn)
        {
            try
            {
                prj1.MyDBUtils.execSQL(@"select * from fn_bl_yeni(" + islemtipi + " ," + persid + ",null,null,'" + (prj1.utils.Genel.GenelStatic.ayarlar.kullanici ?? "").Replace("'", "''") + "',null)", cnn);
                return 1;
            }
            catch (Exception )
            {
                GenelStatic.myDBUtils.rollback();
                return 0;
            }
        }

        /// <summary>
        /// Copies the detailed pay slip from SQL Server into pers_hakedis_ucret_hesap_pusulasi.
        /// Rows are matched by extid = pt_RECno: a new row is inserted, a matching row is
        /// overwritten. Returns 0 when SQL Server has no rows, 1 after saving, -1 on any error.
        /// </summary>
        public static int PersHakedisBordroTahakkuk(int persid, int yil, int ay, NpgsqlConnection cnn)
        {
            try
            {
                DataSet _myDSHesap = new DataSet();
                DataTable persbilgi = Personelbilgi(persid, cnn);
                // Existing slip rows of the person and month, used both for the extid lookup and
                // as the target of the Update.
                NpgsqlDataAdapter tbAdap = new NpgsqlDataAdapter(@"select * from pers_hakedis_ucret_hesap_pusulasi 
                                                                     where personelid = " + persid +
                                                                     " and yil=" + yil + " and ay=" + ay + "", cnn);
                tbAdap.TableMappings.Add("Table", "pers_hakedis_ucret_hesap_pusulasi");
                tbAdap.Fill(_myDSHesap, "pers_hakedis_ucret_hesap_pusulasi");
                utils.NpgsqlHelper.GetBuilderWithGeneratedCommands(ref tbAdap);
                // The connection string is looked up for the person's own company.
                string cnnstring = utils.SifreUtils.SifreCoz(Convert.ToString(prj1.MyDBUtils.GetAsTable("select deger from dorlaria.dorlaria_params where parametre='DORLARIA14_BAGLANTI' and sirket = " + persbilgi.Rows[0]["sirket"] + "", cnn).Rows[0]["deger"]));
                // Joins the person, the accruals, the job title and currency names; the column
                // aliases below are the keys the copy loop reads. Several derived values are
                // computed here, such as gv_agi_oncesi = pt_gv + pt_asgarigecimindirimi.
                DataTable Tabletb = MsSQLGetAsTable(@"SELECT
                                                    --PERSONEL BİLGİ
                                                    pt.pt_RECno, p.per_kod, pt.pt_GorevKodu +' - '+ g.pgk_gorev_adi as gorevi,
                                                    case pt.pt_ucrettipi when 0 then 'Aylık' when 1 then 'Günlük' when 2 then 'Saatlik' end ucret_tipi,
                                                    pt.pt_brutucret, 
                                                    case pt.pt_dovizcins when '0' then REPLACE(k.KUR_SEMBOLU, 'Y', '') else k.KUR_SEMBOLU end doviz,
                                                    -- KAZANC
                                                    pt.pt_kazanc1_tkgun as ng_Gun, pt.pt_kazanc1_tksaat as ng_saat , pt.pt_kazanc1_tktutar as ng_tutar,
                                                    pt.pt_kazanc2_tkgun as ht_gun, pt.pt_kazanc2_tksaat as ht_saat, pt.pt_kazanc2_tktutar as ht_tutar,
                                                    pt.pt_kazanc3_tkgun as gt_gun, pt.pt_kazanc3_tksaat as gt_saat, pt.pt_kazanc3_tktutar as gt_tutar,
                                                    pt.pt_kazanc4_tkgun as ui_gun, pt.pt_kazanc4_tksaat as ui_saat, pt.pt_kazanc4_tktutar as ui_tutar,
                                                    pt.pt_kazanc5_tkgun as mz_gun, pt.pt_kazanc5_tksaat as mz_saat, pt.pt_kazanc5_tktutar as mz_tutar,
                                                    pt.pt_kazanc6_tkgun as rapor_gun, pt.pt_kazanc6_tksaat as rapor_saat, pt.pt_kazanc6_tktutar as rapor_tutar, 
                                                    pt.pt_sskgunu as kazanc_toplam_gun, pt.pt_gs as kazanc_toplam_saat, pt.pt_normalkazanc as toplam_kazanc,
                                                    -- EK KAZANC
                                                    pt.pt_ekkazanc1_tksaat as ek_tatil_mesai_saat, pt.pt_ekkazanc1_tktutar as ek_tatil_mesai_tutar,
                                                    pt.pt_ekkazanc2_tksaat as ek_hafta_ici_mesai_saat, pt.pt_ekkazanc2_tktutar as ek_hafta_ici_mesai_tutar,
                                                    pt.pt_ekkazanc3_tksaat as ek_genel_tatil_mesai_saat, pt.pt_ekkazanc3_tktutar as ek_genel_tatil_mesai_tutar,
                                                    coalesce(pt.pt_ekkazanc1_tksaat, 0) + coalesce(pt.pt_ekkazanc2_tksaat, 0) + coalesce(pt.pt_ekkazanc3_tksaat, 0) as ek_toplam_saat, pt.pt_ekkazanc ek_toplam_kazanc,
                                                    -- KAZANC + EK KAZANC
                                                    pt.pt_gs + coalesce(pt.pt_ekkazanc1_tksaat, 0) + coalesce(pt.pt_ekkazanc2_tksaat, 0) + coalesce(pt.pt_ekkazanc3_tksaat, 0) as genel_toplam_kazanc_saat, 
                                                    pt.pt_kazanc as genel_toplam_kazanc_tutar,
                                                    -- SOSYAL YARD.
                                                    pt.pt_sosyrdm14 as sosyal_yardim_izin, pt.pt_sosyrdm16 sosyal_yardim_ihbar_taz, pt.pt_sosyrdm as toplam_sosyal_yrd,
                                                    -- OZEL KESİNTİ
                                                    pt.pt_ozksnt2 as ozl_borc_taksit, pt.pt_ozksnt3 as ozl_icra_taksit, pt.pt_ozksnt5 ozl_avans, 
                                                    pt.pt_ozksnt6 as ozl_izin_avans, pt.pt_ozksnt14 as ozl_ters_bakiye,  pt.pt_ozksnt as toplam_ozel_kesinti,
                                                    -- YASAL KESİNTİ
                                                    pt.pt_sskgunu as ssk_gunu, pt.pt_devsskmatrah as devr_sgk_matrah, pt.pt_devgvmatrah as devr_gv_matrah, pt.pt_sskbrutmatrah as sgk_matrah,
                                                    pt.pt_digverindssk as sgk_muaf_ind, pt.pt_sskprimi as sgk_primi, pt.pt_gocverind as gocmen_ind, pt.pt_sakverind as sakatlik_ind,
                                                    pt.pt_digverindgv as gv_muaf_ind, pt.pt_toplamind as top_ind, pt.pt_gvmatrah as top_gv_matrah, pt_gvbrut as gv_matrah, pt.pt_dvmatrah as dv_matrah, 
                                                    pt.pt_gv as gelir_vergisi, coalesce(pt.pt_gv, 0) + coalesce(pt.pt_asgarigecimindirimi, 0) as gv_agi_oncesi, 
                                                    pt.pt_dv as damga_vergisi, pt.pt_iszlksigperpayi as issizlik_sig,
                                                    pt.pt_asgarigecimindirimi as agi, coalesce(pt.pt_net, 0) - coalesce(pt.pt_asgarigecimindirimi, 0) as net_agi_oncesi,
                                                    coalesce(pt.pt_yasksnt, 0) + coalesce(pt.pt_asgarigecimindirimi, 0) as top_agi_oncesi, pt.pt_yasksnt as top_yasal_kes,
                                                    -- GENEL TOPLAM
                                                    coalesce(pt.pt_kesinti, 0) + coalesce(pt.pt_asgarigecimindirimi, 0) as top_kesinti_agi_oncesi, pt.pt_kesinti as top_kesinti,
                                                    pt.pt_yuvfarki as yuv_fark, pt.pt_net as net_odenecek
                                                    FROM PERSONELLER(NOLOCK) p
                                                    LEFT OUTER JOIN PERSONEL_TAHAKKUKLARI(NOLOCK) pt ON pt_pkod = p.per_kod
                                                    INNER JOIN PERSONEL_GOREV_TANIMLARI(NOLOCK) g ON pgk_gorev_kodu = pt.pt_GorevKodu
                                                    INNER JOIN KUR_ISIMLERI_VIEW k on KUR_NUMARASI =pt.pt_dovizcins
                                                    WHERE pt_pkod= '" + persbilgi.Rows[0]["sirketmuhasebekodu"].ToString().Replace("'", "''") +
                                                    @"' AND pt_maliyil=" + yil + @" AND pt_tah_ay= " + ay + @" AND pt_tahno>=0",
                    cnnstring);
                // Nothing to copy means nothing is saved and the caller gets 0.
                if (Tabletb.Rows.Count == 0)
                    return 0;
                DataTable dt_pers_hak = _myDSHesap.Tables[0];

                foreach (DataRow hakRow in Tabletb.Rows)
                {
                    // A stored extid means the row is updated in place instead of inserted again.
                    DataRow[] ucretsandikid = dt_pers_hak.Select("extid = " + Convert.ToInt32(hakRow["pt_RECno"]) + "");
                    if (ucretsandikid.Length == 0)
                    {
                        // The id is taken before the per_kod check, so an unresolved code still
                        // uses up one sequence value.
                        int _impersonelhesapucretusandikid = GenelStatic.myDBUtils.seq_al("pers_hakedis_ucret_hesap_pusulasi_seq");
                        // per_kod is resolved within the person's company; 0 skips the row.
                        int _mpersid = personelid(hakRow["per_kod"].ToString(), Convert.ToInt32(persbilgi.Rows[0]["sirket"]), cnn);
                        DataRow _ucretsandikaylik = dt_pers_hak.NewRow();
                        if (_mpersid != 0)
                        {
                            _ucretsandikaylik["pershakedisucrethesappusulaid"] = _impersonelhesapucretusandikid;
                            _ucretsandikaylik["extid"] = hakRow["pt_RECno"];
                            _ucretsandikaylik["personelid"] = _mpersid;
                            _ucretsandikaylik["yil"] = yil;
                            _ucretsandikaylik["ay"] = ay;
                            _ucretsandikaylik["gorevi"] = hakRow["gorevi"];
                            _ucretsandikaylik["ucrettipi"] = hakRow["ucret_tipi"];
                            _ucretsandikaylik["brutucret"] = hakRow["pt_brutucret"];
                            _ucretsandikaylik["doviz"] = hakRow["doviz"];

                            _ucretsandikaylik["kazancnormalgun"] = hakRow["ng_Gun"];
                            _ucretsandikaylik["kazancnormalsaat"] = hakRow["ng_saat"];
                            _ucretsandikaylik["kazancnormaltutar"] = hakRow["ng_tutar"];
                            _ucretsandikaylik["kazanchaftatatiligun"] = hakRow["ht_gun"];
                            _ucretsandikaylik["kazanchaftatatilisaat"] = hakRow["ht_saat"];
                            _ucretsandikaylik["kazanchaftatatilitutar"] = hakRow["ht_tutar"];
                            _ucretsandikaylik["kazancgeneltatilgun"] = hakRow["gt_gun"];
                            _ucretsandikaylik["kazancgeneltatilsaat"] = hakRow["gt_saat"];
                            _ucretsandikaylik["kazancgeneltatiltutar"] = hakRow["gt_tutar"];
                            _ucretsandikaylik["kazancucretliizingun"] = hakRow["ui_gun"];
                            _ucretsandikaylik["kazancucretliizinsaat"] = hakRow["ui_saat"];
                            _ucretsandikaylik["kazancucretliizintutar"] = hakRow["ui_tutar"];
                            _ucretsandikaylik["kazancmazeretiznigun"] = hakRow["mz_gun"];
                            _ucretsandikaylik["kazancmazeretiznisaat"] = hakRow["mz_saat"];
                            _ucretsandikaylik["kazancmazeretiznitutar"] = hakRow["mz_tutar"];
                            _ucretsandikaylik["kazancraporgun"] = hakRow["rapor_gun"];
                            _ucretsandikaylik["kazancraporsaat"] = hakRow["rapor_saat"];
                            _ucretsandikaylik["kazancraportutar"] = hakRow["rapor_tutar"];
                            _ucretsandikaylik["kazanctoplamgun"] = hakRow["kazanc_toplam_gun"];
                            _ucretsandikaylik["kazanctoplamsaat"] = hakRow["kazanc_toplam_saat"];
                            _ucretsandikaylik["kazanctoplamtutar"] = hakRow["toplam_kazanc"];

                            _ucretsandikaylik["ekkazanctatilmesaisaat"] = hakRow["ek_tatil_mesai_saat"];
                            _ucretsandikaylik["ekkazanctatilmesaitutar"] = hakRow["ek_tatil_mesai_tutar"];
                            _ucretsandikaylik["ekkazanchaftaicimesaisaat"] = hakRow["ek_hafta_ici_mesai_saat"];
                            _ucretsandikaylik["ekkazanchaftaicimesaitutar"] = hakRow["ek_hafta_ici_mesai_tutar"];
                            _ucretsandikaylik["ekkazancgeneltatilsaat"] = hakRow["ek_genel_tatil_mesai_saat"];
                            _ucretsandikaylik["ekkazancgeneltatiltutar"] = hakRow["ek_genel_tatil_mesai_tutar"];
                            _ucretsandikaylik["ekkazanctoplamsaat"] = hakRow["ek_toplam_saat"];
                            _ucretsandikaylik["ekkazanctoplamtutar"] = hakRow["ek_toplam_kazanc"];
                            _ucretsandikaylik["kazancgeneltoplamsaat"] = hakRow["genel_toplam_kazanc_saat"];
                            _ucretsandikaylik["kazancgeneltoplamtutar"] = hakRow["genel_toplam_kazanc_tutar"];
                            _ucretsandikaylik["sosyalyardimizin"] = hakRow["sosyal_yardim_izin"];
                            _ucretsandikaylik["sosyalyardimihbartaz"] = hakRow["sosyal_yardim_ihbar_taz"];
                            _ucretsandikaylik["sosyalyardimgeneltoplam"] = hakRow["toplam_sosyal_yrd"];
                            _ucretsandikaylik["ozelkesintiborctaksidi"] = hakRow["ozl_borc_taksit"];
                            _ucretsandikaylik["ozelkesintiicrataksidi"] = hakRow["ozl_icra_taksit"];
                            _ucretsandikaylik["ozelkesintiavans"] = hakRow["ozl_avans"];
                            _ucretsandikaylik["ozelkesintiizinavans"] = hakRow["ozl_izin_avans"];
                            _ucretsandikaylik["ozelkesintitersbakiye"] = hakRow["ozl_ters_bakiye"];
                            _ucretsandikaylik["ozelkesintigeneltoplam"] = hakRow["toplam_ozel_kesinti"];

                            _ucretsandikaylik["yasalkesintisgkgunu"] = hakRow["ssk_gunu"];
                            _ucretsandikaylik["yasalkesintidevrsgkmatrah"] = hakRow["devr_sgk_matrah"];
                            _ucretsandikaylik["yasalkesintidevrgvmatrah"] = hakRow["devr_gv_matrah"];
                            _ucretsandikaylik["yasalkesintisgkmatrah"] = hakRow["sgk_matrah"];
                            _ucretsandikaylik["yasalkesintisgkmuafind"] = hakRow["sgk_muaf_ind"];
                            _ucretsandikaylik["yasalkesintisgkprim"] = hakRow["sgk_primi"];
                            _ucretsandikaylik["yasalkesintigocmenind"] = hakRow["gocmen_ind"];
                            _ucretsandikaylik["yasalkesintisakatind"] = hakRow["sakatlik_ind"];
                            _ucretsandikaylik["yasalkesintigvmuafind"] = hakRow["gv_muaf_ind"];
                            _ucretsandikaylik["yasalkesintitopind"] = hakRow["top_ind"];
                            _ucretsandikaylik["yasalkesintitopgvmatrah"] = hakRow["top_gv_matrah"];
                            _ucretsandikaylik["yasalkesintigvmatrah"] = hakRow["gv_matrah"];
                            _ucretsandikaylik["yasalkesintidvmatrah"] = hakRow["dv_matrah"];
                            _ucretsandikaylik["yasalkesintigv"] = hakRow["gelir_vergisi"];
                            _ucretsandikaylik["yasalkesintigvagioncesi"] = hakRow["gv_agi_oncesi"];
                            _ucretsandikaylik["yasalkesintidv"] = hakRow["damga_vergisi"];
                            _ucretsandikaylik["yasalkesintiissizliksig"] = hakRow["issizlik_sig"];
                            _ucretsandikaylik["yasalkesintiagi"] = hakRow["agi"];
                            _ucretsandikaylik["yasalkesintinetagioncesi"] = hakRow["net_agi_oncesi"];
                            _ucretsandikaylik["yasalkesintitopagioncesi"] = hakRow["top_agi_oncesi"];
                            _ucretsandikaylik["yasalkesintigeneltoplam"] = hakRow["top_yasal_kes"];

                            _ucretsandikaylik["toplamkesintiagioncesi"] = hakRow["top_kesinti_agi_oncesi"];
                            _ucretsandikaylik["toplamkesinti"] = hakRow["top_kesinti"];
                            _ucretsandikaylik["yuvarlamafarki"] = hakRow["yuv_fark"];
                            _ucretsandikaylik["netodenecek"] = hakRow["net_odenecek"];

                            _ucretsandikaylik["aczaman"] = DateTime.Now;
                            _ucretsandikaylik["acuserkodu"] = GenelStatic.ayarlar.kullanici;
                            _ucretsandikaylik.EndEdit();
                            dt_pers_hak.Rows.Add(_ucretsandikaylik);
                        }
                    }
                    else
                    {
                        // Only the first matching row is refreshed; it gets degzaman and
                        // deguserkodu instead of the creation fields.
                        DataRow _ucretsandikright = ucretsandikid[0];
                        _ucretsandikright["gorevi"] = hakRow["gorevi"];
                        _ucretsandikright["ucrettipi"] = hakRow["ucret_tipi"];
                        _ucretsandikright["brutucret"] = hakRow["pt_brutucret"];
                        _ucretsandikright["doviz"] = hakRow["doviz"];

                        _ucretsandikright["kazancnormalgun"] = hakRow["ng_Gun"];
                        _ucretsandikright["kazancnormalsaat"] = hakRow["ng_saat"];
                        _ucretsandikright["kazancnormaltutar"] = hakRow["ng_tutar"];
                        _ucretsandikright["kazanchaftatatiligun"] = hakRow["ht_gun"];
                        _ucretsandikright["kazanchaftatatilisaat"] = hakRow["ht_saat"];
                        _ucretsandikright["kazanchaftatatilitutar"] = hakRow["ht_tutar"];
                        _ucretsandikright["kazancgeneltatilgun"] = hakRow["gt_gun"];
                        _ucretsandikright["kazancgeneltatilsaat"] = hakRow["gt_saat"];
                        _ucretsandikright["kazancgeneltatiltutar"] = hakRow["gt_tutar"];
                        _ucretsandikright["kazancucretliizingun"] = hakRow["ui_gun"];
                        _ucretsandikright["kazancucretliizinsaat"] = hakRow["ui_saat"];
                        _ucretsandikright["kazancucretliizintutar"] = hakRow["ui_tutar"];
                        _ucretsandikright["kazancmazeretiznigun"] = hakRow["mz_gun"];
                        _ucretsandikright["kazancmazeretiznisaat"] = hakRow["mz_saat"];
                        _ucretsandikright["kazancmazeretiznitutar"] = hakRow["mz_tutar"];
                        _ucretsandikright["kazancraporgun"] = hakRow["rapor_gun"];
                        _ucretsandikright["kazancraporsaat"] = hakRow["rapor_saat"];
                        _ucretsandikright["kazancraportutar"] = hakRow["rapor_tutar"];
                        _ucretsandikright["kazanctoplamgun"] = hakRow["kazanc_toplam_gun"];
                        _ucretsandikright["kazanctoplamsaat"] = hakRow["kazanc_toplam_saat"];
                        _ucretsandikright["kazanctoplamtutar"] = hakRow["toplam_kazanc"];

                        _ucretsandikright["ekkazanctatilmesaisaat"] = hakRow["ek_tatil_mesai_saat"];
                        _ucretsandikright["ekkazanctatilmesaitutar"] = hakRow["ek_tatil_mesai_tutar"];
                        _ucretsandikright["ekkazanchaftaicimesaisaat"] = hakRow["ek_hafta_ici_mesai_saat"];
                        _ucretsandikright["ekkazanchaftaicimesaitutar"] = hakRow["ek_hafta_ici_mesai_tutar"];
                        _ucretsandikright["ekkazancgeneltatilsaat"] = hakRow["ek_genel_tatil_mesai_saat"];
                        _ucretsandikright["ekkazancgeneltatiltutar"] = hakRow["ek_genel_tatil_mesai_tutar"];
                        _ucretsandikright["ekkazanctoplamsaat"] = hakRow["ek_toplam_saat"];
                        _ucretsandikright["ekkazanctoplamtutar"] = hakRow["ek_toplam_kazanc"];
                        _ucretsandikright["kazancgeneltoplamsaat"] = hakRow["genel_toplam_kazanc_saat"];
                        _ucretsandikright["kazancgeneltoplamtutar"] = hakRow["genel_toplam_kazanc_tutar"];

                        _ucretsandikright["sosyalyardimizin"] = hakRow["sosyal_yardim_izin"];
                        _ucretsandikright["sosyalyardimihbartaz"] = hakRow["sosyal_yardim_ihbar_taz"];
                        _ucretsandikright["sosyalyardimgeneltoplam"] = hakRow["toplam_sosyal_yrd"];

                        _ucretsandikright["ozelkesintiborctaksidi"] = hakRow["ozl_borc_taksit"];
                        _ucretsandikright["ozelkesintiicrataksidi"] = hakRow["ozl_icra_taksit"];
                        _ucretsandikright["ozelkesintiavans"] = hakRow["ozl_avans"];
                        _ucretsandikright["ozelkesintiizinavans"] = hakRow["ozl_izin_avans"];
                        _ucretsandikright["ozelkesintitersbakiye"] = hakRow["ozl_ters_bakiye"];
                        _ucretsandikright["ozelkesintigeneltoplam"] = hakRow["toplam_ozel_kesinti"];

                        _ucretsandikright["yasalkesintisgkgunu"] = hakRow["ssk_gunu"];
                        _ucretsandikright["yasalkesintidevrsgkmatrah"] = hakRow["devr_sgk_matrah"];
                        _ucretsandikright["yasalkesintidevrgvmatrah"] = hakRow["devr_gv_matrah"];
                        _ucretsandikright["yasalkesintisgkmatrah"] = hakRow["sgk_matrah"];
                        _ucretsandikright["yasalkesintisgkmuafind"] = hakRow["sgk_muaf_ind"];
                        _ucretsandikright["yasalkesintisgkprim"] = hakRow["sgk_primi"];
                        _ucretsandikright["yasalkesintigocmenind"] = hakRow["gocmen_ind"];
                        _ucretsandikright["yasalkesintisakatind"] = hakRow["sakatlik_ind"];
                        _ucretsandikright["yasalkesintigvmuafind"] = hakRow["gv_muaf_ind"];
                        _ucretsandikright["yasalkesintitopind"] = hakRow["top_ind"];
                        _ucretsandikright["yasalkesintitopgvmatrah"] = hakRow["top_gv_matrah"];
                        _ucretsandikright["yasalkesintigvmatrah"] = hakRow["gv_matrah"];
                        _ucretsandikright["yasalkesintidvmatrah"] = hakRow["dv_matrah"];
                        _ucretsandikright["yasalkesintigv"] = hakRow["gelir_vergisi"];
                        _ucretsandikright["yasalkesintigvagioncesi"] = hakRow["gv_agi_oncesi"];
                        _ucretsandikright["yasalkesintidv"] = hakRow["damga_vergisi"];
                        _ucretsandikright["yasalkesintiissizliksig"] = hakRow["issizlik_sig"];
                        _ucretsandikright["yasalkesintiagi"] = hakRow["agi"];
                        _ucretsandikright["yasalkesintinetagioncesi"] = hakRow["net_agi_oncesi"];
                        _ucretsandikright["yasalkesintitopagioncesi"] = hakRow["top_agi_oncesi"];
                        _ucretsandikright["yasalkesintigeneltoplam"] = hakRow["top_yasal_kes"];

                        _ucretsandikright["toplamkesintiagioncesi"] = hakRow["top_kesinti_agi_oncesi"];
                        _ucretsandikright["toplamkesinti"] = hakRow["top_kesinti"];
                        _ucretsandikright["yuvarlamafarki"] = hakRow["yuv_fark"];
                        _ucretsandikright["netodenecek"] = hakRow["net_odenecek"];

                        _ucretsandikright["degzaman"] = DateTime.Now;
                        _ucretsandikright["deguserkodu"] = GenelStatic.ayarlar.kullanici;
                        _ucretsandikright.EndEdit();
                    }
                }

                // Inserts and updates are written together in one transaction.
                GenelStatic.myDBUtils.start_transaction();
                tbAdap.Update(_myDSHesap, "pers_hakedis_ucret_hesap_pusulasi");
                GenelStatic.myDBUtils.commit();

                return 1;
            }
            catch (Exception )
            {
                GenelStatic.myDBUtils.rollback();
                return -1;
            }
        }

        /// <summary>
        /// Runs fn_pers_hakedis_ekstra_mesai_duzenle with person, operation, year and month and
        /// returns its int result; errors are recorded through HataDBUpdate and give 0.
        /// </summary>
        public int PersHakedisEkstraMesaiDuzenle(int pid, int pislem, int pyil, int pay, NpgsqlConnection cnn)
        {
            try
            {
                return Convert.ToInt32(prj1.MyDBUtils.GetAsTable("select fn_pers_hakedis_ekstra_mesai_duzenle(" + pid + ", " + pislem + ", " + pyil + " , " + pay + ")"
                    , cnn).Rows[0]["fn_pers_hakedis_ekstra_mesai_duzenle"]);

            }
            catch (Exception ex)
            {
                GenelStatic.myDBUtils.rollback();
                GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }
    }
}
