/*
 * Maintains monthly attendance (puantaj) records per employee. It creates the missing pers_puantaj
 * rows for a year and month, and hands bulk edits, copies, lock checks, leave checks, approvals
 * and extra-hours updates to PostgreSQL functions. Leave totals come from a separate SQL Server
 * database whose connection string is stored encrypted. Three static lists act as caches shared by
 * every caller in the process: PuantajKoduMesai fills the code list, and PuantajResmiTailGunu
 * fills the two holiday lists that PuantajKodKontrol reads. If the holiday lists have not been
 * loaded, every date counts as an ordinary day. Most methods build SQL by concatenating values,
 * roll back the shared myDBUtils on an exception, report the error and return a sentinel such as
 * 0, -1, -99 or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using prj1;
using System.Management;
using System.Windows.Forms;
using MeldeVik.utils;
using prj1.utils;

namespace MeldeVik.personel
{
    /// <summary>
    /// All members are static. Apart from the three lists, no state is kept between calls. DateTime
    /// values concatenated into SQL become text in the current culture's default format.
    /// </summary>
    public class PersPuantajUtils
    {
        /// <summary>
        /// Filled only by PuantajKoduMesai, which clears it and reloads it, so readers see an empty
        /// list until that method has run.
        /// </summary>
        public static List<MesaiKontrol> mesai = new List<MesaiKontrol>();
        /// <summary>
        /// As loaded here, MesaiDurum is always 1 because the query filters on mesaidurum = 1.
        /// </summary>
        public class MesaiKontrol
        {
            public int Id { get; set; }
            public int MesaiDurum { get; set; }
           
        }

        /// <summary>
        /// Full-day holidays, those whose tatilsure equals 1. Only the tarih field is set on these
        /// entries.
        /// </summary>
        public static List<TatilKontrol> ResmiTatil = new List<TatilKontrol>();
        /// <summary>
        /// Holidays with any other tatilsure value. Only the yarimgun field is set on these
        /// entries.
        /// </summary>
        public static List<TatilKontrol> YarimGunResmiTatil = new List<TatilKontrol>();
        /// <summary>
        /// Each instance sets just one of its two fields; the other stays default(DateTime).
        /// </summary>
        public class TatilKontrol
        {
            public DateTime tarih { get; set; }
            public DateTime yarimgun { get; set; }
        }

        /// <summary>
        /// Group id and role id of one employee, as read from the personel table by
        /// PuantajBilgiDurum.
        /// </summary>
        public class PuantajBilgi
        {
            public int grupid;
            public int gorevid;
        }

        /// <summary>
        /// Adds a pers_puantaj row for each selected employee who has none yet for yil/ay. Selected
        /// employees are the active ones in any attendance group, plus anyone hired or leaving in
        /// that month, even if inactive. The month's existing rows are loaded into a DataSet, new
        /// rows are appended in memory, and one adapter Update writes them. Returns 1 on success
        /// and also when no employee matches, and 0 on error.
        /// </summary>
        public static int PuantajOlustur(int pgrupid, int yil, int ay, NpgsqlConnection cnn)
        {
            try
            {
                string kosul = "";
                DataSet ds = new DataSet();
                // A pgrupid of zero or less selects all groups. Otherwise the same filter is
                // appended to both halves of the union.
                if (pgrupid > 0)
                {
                    kosul = " and perspuantajgrupid= " + pgrupid;
                }
                // to_char(ay, '00') pads the number with a sign space, so ay = 3 gives ' 03', and
                // the trim turns it into '03' to compare with to_char(date, 'MM'). UNION drops
                // duplicate rows, so an active employee hired this month appears once.
                DataTable dt = MyDBUtils.GetAsTable(@"SELECT personelid, isegiristarihi, istencikistarihi 
                                                                    from personel where perspuantajgrupid is not null and aktif=1 " + kosul + @" union 
                                                                    SELECT personelid, isegiristarihi, istencikistarihi 
                                                                    from personel 
                                                                    where perspuantajgrupid is not null 
                                                                    and ((to_char(isegiristarihi, 'MM') = trim(BOTH ' ' FROM to_char(" + ay + @", '00')) 
                                                                    and to_char(isegiristarihi, 'YYYY') = '" + yil + @"') 
                                                                    or (to_char(istencikistarihi, 'MM') = trim(BOTH ' ' FROM to_char(" + ay + @", '00')) 
                                                                    and to_char(istencikistarihi, 'YYYY') = '" + yil + @"')) " + kosul, cnn);
                // Loads the month's rows for every group, not just pgrupid. The duplicate check
                // below therefore sees an employee's existing row whichever group it was created
                // under.
                NpgsqlDataAdapter da = new NpgsqlDataAdapter("select * from pers_puantaj where yil=" + yil + " and ay=" + ay, cnn);
                da.TableMappings.Add("Table", "pers_puantaj");
                da.Fill(ds, "pers_puantaj");
                // da.Update needs an insert command for the added rows. The adapter is passed by
                // ref so the helper can set it up.
                NpgsqlHelper.GetBuilderWithGeneratedCommands(ref da);

                // The only table in ds: the month's existing pers_puantaj rows, plus the rows
                // added below.
                DataTable dt1 = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        //tabloya daha onceden kaydedilmemiş ise otomatik olarak kaydetme.
                        if (dt1.Select("personelid =" + Convert.ToInt32(dr["personelid"])).Length == 0)
                        {
                            // Each new row takes its key from pers_puantaj_seq, one call per
                            // employee, before the transaction starts.
                            System.Int32 iuid = Genel.GenelStatic.myDBUtils.seq_al("pers_puantaj_seq");
                            DataRow newRow1 = dt1.NewRow();
                            newRow1["perspuantajid"] = iuid;
                            newRow1["yil"] = yil;
                            newRow1["ay"] = ay;
                            newRow1["personelid"] = dr["personelid"];       //personelid
                            // The creation time comes from the client clock and the user code from
                            // the settings object.
                            newRow1["aczaman"] = DateTime.Now;
                            newRow1["acuserkodu"] = Genel.GenelStatic.ayarlar.kullanici;
                            newRow1.EndEdit();
                            dt1.Rows.Add(newRow1);
                        }
                    }
                }
                else
                {
                    // No employee matched. A message is shown and 1 is returned, the same value as
                    // on success.
                    Genel.GenelStatic.Kaydedildi("İşlem Tarihi Aralığında Puantaj Oluşturulmamış!", "Puantaj Bilgi");
                    return 1;
                }

                // Only the adapter write sits inside the transaction. Update inserts every row in
                // the Added state in one pass.
                Genel.GenelStatic.myDBUtils.start_transaction();
                da.Update(ds, "pers_puantaj");
                Genel.GenelStatic.myDBUtils.commit();
                return 1;
            }
            catch (Exception ex)
            {
                // Also runs when the failure happened before start_transaction, for example in one
                // of the selects.
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Selects the same employee set as PuantajOlustur and calls
        /// fn_pers_puantaj_giris_cikis_knt once per employee, through myDBUtils.execSQL rather than
        /// cnn. Returns 1 if at least one employee matched, and 0 when none matched or on error,
        /// whereas PuantajOlustur returns 1 when none match.
        /// </summary>
        public static int puantajgiriscikisknt(int pgrupid, int yil, int ay, NpgsqlConnection cnn)
        {
            try
            {
                string kosul = "";
                DataSet ds = new DataSet();
                if (pgrupid > 0)
                {
                    kosul = " and perspuantajgrupid= " + pgrupid;
                }
                DataTable dt = MyDBUtils.GetAsTable(@"SELECT personelid, isegiristarihi, istencikistarihi 
                                                                    from personel where perspuantajgrupid is not null and aktif=1 " + kosul + @" union 
                                                                    SELECT personelid, isegiristarihi, istencikistarihi 
                                                                    from personel 
                                                                    where perspuantajgrupid is not null 
                                                                    and ((to_char(isegiristarihi, 'MM') = trim(BOTH ' ' FROM to_char(" + ay + @", '00')) 
                                                                    and to_char(isegiristarihi, 'YYYY') = '" + yil + @"') 
                                                                    or (to_char(istencikistarihi, 'MM') = trim(BOTH ' ' FROM to_char(" + ay + @", '00')) 
                                                                    and to_char(istencikistarihi, 'YYYY') = '" + yil + @"')) " + kosul, cnn);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Genel.GenelStatic.myDBUtils.execSQL("select fn_pers_puantaj_giris_cikis_knt(" + Convert.ToInt32(dr["personelid"]) + ")");
                    }
                    return 1;
                }

                return 0;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Finds the pers_puantaj rows of group pgrupid that fall in the months from tarih1 to
        /// tarih2, for all employees or only pid when pid is non-zero. It then calls
        /// fn_pers_puantaj_toplu_islem once per row found. The select has no DISTINCT, so an
        /// employee with rows in three months of the range gets three identical calls.
        /// </summary>
        public static int PuantajTopluIslem(int pgrupid, int pid, int pgorevid, DateTime tarih1, DateTime tarih2, int pkod, decimal mesai, bool Durum, bool tatildurum, NpgsqlConnection cnn)
        {
            try
            {
                string kosul = "";
                // A pid of 0 means every employee of the group.
                if (pid != 0)
                {
                    kosul += " and pp.personelid = " + pid;
                }
                // Year and month are combined into one yyyymm value, so a range such as November
                // 2023 to February 2024 matches every month in between.
                kosul += " and ((pp.yil * 100 + pp.ay) between " + (tarih1.Year * 100 + tarih1.Month) + " and " + (tarih2.Year * 100 + tarih2.Month) + ") ";
                DataTable dt = MyDBUtils.GetAsTable(@"select personelid from pers_puantaj pp
                                                            where pp.personelid in (select personelid from personel where perspuantajgrupid = " + pgrupid + ") " + kosul, cnn);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // decimal.ToString follows the current culture, so 7.5 can become "7,5",
                        // and the Replace turns it back into "7.5" for SQL. Booleans concatenate
                        // as True/False, which PostgreSQL reads as boolean literals. The dates are
                        // quoted in the current culture's format.
                        MyDBUtils.GetAsTable("select fn_pers_puantaj_toplu_islem(" + pgrupid + ", " + Convert.ToInt32(dr["personelid"]) + ", " + pkod + ", '" + tarih1 + "', '" + tarih2 + "', " + mesai.ToString().Replace(",", ".").ToString() + ", " + Durum + ", " + tatildurum + "," + pgorevid + ")", cnn);
                    }

                }
                else
                {
                    // The group has no rows in the range. A message is shown and 1 is returned, as
                    // on success.
                    Genel.GenelStatic.Kaydedildi("Puantaj Grubu İçerisinde Kayıtlı Personel Yok.", "Değişiklik Yok");
                    return 1;
                }
                // Shown once, after every call has finished. An exception in any call skips it and
                // goes to the catch.
                Genel.GenelStatic.Kaydedildi("Değişiklikler Kaydedildi.", null);
                return 1;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Reloads the static mesai list with the codes whose mesaidurum is 1. The list is cleared
        /// first, so if the query fails it stays empty. Returns 1 on success and 0 on error.
        /// </summary>
        public static int PuantajKoduMesai(NpgsqlConnection cnn)
        {
            try
            {
                mesai.Clear();
                DataTable dt = MyDBUtils.GetAsTable(@"select perspuantajkodid, mesaidurum from pers_puantaj_kodlari where mesaidurum=1", cnn);
                foreach (DataRow dr in dt.Rows)
                {
                    MesaiKontrol msi = new MesaiKontrol();
                    // The direct (int) casts need both columns to arrive as 32-bit integers. Any
                    // other type throws InvalidCastException and ends in the catch.
                    msi.Id = (int)dr[0];
                    msi.MesaiDurum = (int)dr[1];
                    mesai.Add(msi);
                }
                return 1;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Reloads both holiday lists from resmi_tatil_gunleri. Both lists are cleared before the
        /// query, so a failure leaves them empty.
        /// </summary>
        public static int PuantajResmiTailGunu(NpgsqlConnection cnn)
        {
            try
            {
                ResmiTatil.Clear();
                YarimGunResmiTatil.Clear();
                DataTable dt = MyDBUtils.GetAsTable(@"select tatiltarihi, tatilsure from resmi_tatil_gunleri", cnn);
                foreach (DataRow dr in dt.Rows)
                {
                    // Only a tatilsure numerically equal to 1 counts as a full day; 0.5 or any
                    // other value goes to the half-day list. A NULL tatilsure makes
                    // Convert.ToDecimal throw, and the load stops in the catch.
                    if (Convert.ToDecimal(dr["tatilsure"]) == 1)
                    {
                        TatilKontrol rst = new TatilKontrol();
                        // The value is stored as read, including any time part. PuantajKodKontrol
                        // matches with ==, so a date carrying a time of day never matches.
                        rst.tarih = (DateTime)dr[0];
                        ResmiTatil.Add(rst);
                    }
                    else
                    {
                        TatilKontrol rst = new TatilKontrol();
                        rst.yarimgun = (DateTime)dr[0];
                        YarimGunResmiTatil.Add(rst);
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Follows the same pattern as PuantajTopluIslem but for the single month of tarih. It
        /// calls fn_pers_puantaj_bugune_kopyala once per matched row, passing durum and the full
        /// tarih.
        /// </summary>
        public static int PuantajBuguneKopyala(int pgrupid, int pid, bool durum, DateTime tarih, NpgsqlConnection cnn)
        {
            try
            {
                string kosul = "";
                if (pid != 0)
                {
                    kosul += " and pp.personelid = " + pid;
                }
                // Only the year and month of tarih select the rows. The day and time reach the
                // database only as the text argument.
                kosul += " and pp.yil =" + tarih.Year + " and pp.ay=" + tarih.Month;
                DataTable dt = MyDBUtils.GetAsTable(@"select personelid from pers_puantaj pp
                                                            where pp.personelid in (select personelid from personel where perspuantajgrupid = " + pgrupid + ") " + kosul, cnn);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        MyDBUtils.GetAsTable("select fn_pers_puantaj_bugune_kopyala(" + pgrupid + ", " + Convert.ToInt32(dr["personelid"]) + ", " + durum + " , '" + tarih + "')", cnn);
                    }
                }
                else
                {
                    Genel.GenelStatic.Kaydedildi("Puantaj Grubu İçerisinde Kayıtlı Personel Yok.", "Değişiklik Yok");
                    return 1;
                }

                Genel.GenelStatic.Kaydedildi("Değişiklikler Kaydedildi.", null);
                return 1;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Users whose PERS_PUANTAJ_YETKI is 1 skip the check and get 0. Everyone else gets the
        /// integer from fn_pers_puantaj_ayi_kontrol for that month, year and group. An error also
        /// gives 0, the same as the bypass.
        /// </summary>
        public static int PuantajKilitKontrol(int pay, int pyil, int p_grupid, NpgsqlConnection cnn)
        {
            try
            {
                if (GuvenOzelYetkiler.PersYonetimYetkileri.PERS_PUANTAJ_YETKI != 1)
                {
                    return Convert.ToInt32(MyDBUtils.GetAsTable("select fn_pers_puantaj_ayi_kontrol(" + pay + " , " + pyil + " , " + p_grupid + ")", cnn).Rows[0]["fn_pers_puantaj_ayi_kontrol"]);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Returns 1 only when the user lacks PERS_PUANTAJ_YETKI = 1, durum is 1, and tarih falls
        /// in a different week from the database's current time. Only week numbers are compared, so
        /// a date in the same-numbered week of another year gives 0.
        /// </summary>
        public static int PuantajHaftaKilitKontrol(DateTime tarih, int durum)
        {
            try
            {
                if ((GuvenOzelYetkiler.PersYonetimYetkileri.PERS_PUANTAJ_YETKI != 1) && (durum == 1))
                {
                    if (Haftano(MyDBUtils.GetDbDateTime(1)) != Haftano(Convert.ToDateTime(tarih)))
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Any exception gives 0 and shows no message.
                return 0;
            }
        }

        /// <summary>
        /// Week number from the current culture's calendar, with CalendarWeekRule.FirstFourDayWeek
        /// and weeks starting on Saturday. A Friday and the Saturday after it therefore get
        /// different numbers, while a Saturday and the following Friday share one.
        /// </summary>
        public static int Haftano(DateTime dt)
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.Calendar cal = ci.Calendar;
            DayOfWeek dow = DayOfWeek.Saturday;
            return (cal.GetWeekOfYear(dt, System.Globalization.CalendarWeekRule.FirstFourDayWeek, dow));
        }

        /// <summary>
        /// True only when the user lacks PERS_PUANTAJ_YETKI = 1 and the two group ids differ. The
        /// permission bypass, equal ids and exceptions all give false.
        /// </summary>
        public static bool PuantajNakilKnt(int pgrupid, int cellgrupid)
        {
            try
            {
                if (GuvenOzelYetkiler.PersYonetimYetkileri.PERS_PUANTAJ_YETKI != 1)
                {
                    if (pgrupid != cellgrupid)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when the id is zero or negative, when the query yields a null table, or
        /// when it returns anything other than exactly one row. The query runs before the try, and
        /// the try has only an empty finally, so database exceptions reach the caller.
        /// </summary>
        public static PuantajBilgi PuantajBilgiDurum(int p_personelid, NpgsqlConnection p_cnn)
        {
            if (p_personelid <= 0)
                return null;
            System.Data.DataTable pusbilgi = MyDBUtils.GetAsTable(@"SELECT perspuantajgrupid, persgorevid FROM personel 
                                                WHERE personelid = " + MyFunctions.MetinOlarak(p_personelid), p_cnn);
            if (pusbilgi == null)
            {
                return null;
            }
            try
            {
                if (pusbilgi.Rows.Count == 1)
                {
                    DataRow dr = pusbilgi.Rows[0];
                    PuantajBilgi retVal = new PuantajBilgi();
                    retVal.grupid = MyFunctions.TamSayiOlarak(dr["perspuantajgrupid"]);
                    retVal.gorevid = MyFunctions.TamSayiOlarak(dr["persgorevid"]);
                    return retVal;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Passes group, month, year and pkontrol to fn_pers_puantaj_ekstra_mesai_isle and returns
        /// its integer result. 0 is returned on error.
        /// </summary>
        public static int PuantajEkstraMesai(int p_grupid, int pay, int pyil, int pkontrol, NpgsqlConnection cnn)
        {
            try
            {
                return Convert.ToInt32(MyDBUtils.GetAsTable("select fn_pers_puantaj_ekstra_mesai_isle(" + p_grupid + " , " + pay + " , " + pyil + ", " + pkontrol + ")", cnn).Rows[0]["fn_pers_puantaj_ekstra_mesai_isle"]);

            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Builds, but does not run, a select that looks up an attendance code by its text and
        /// limits it by the kind of day. A full-day holiday requires resmitatilkontrol=1. Otherwise
        /// a half-day holiday requires yarimguncalismakontrol=1, and any other day excludes codes 6
        /// and 7. When TatilGunu returns 2, haftatatilikontrol=1 is also required, unless the day
        /// is a full-day holiday. Codes 13 and four enum values are always excluded.
        /// </summary>
        public static string PuantajKodKontrol(string kod, DateTime dt, NpgsqlConnection cnn)
        {
            try
            {
                string kosul = "";
                // FindIndex gives -1 when no entry matches. Both lookups use exact DateTime
                // equality.
                int kontrol = ResmiTatil.FindIndex(f => f.tarih == dt);
                int yarimgun = YarimGunResmiTatil.FindIndex(f => f.yarimgun == dt);
                if (MyFunctions.TatilGunu(dt) == 2)
                {
                    kosul += " and haftatatilikontrol=1";
                }
                // A full-day holiday that falls on a TatilGunu == 2 day drops the weekly
                // condition, so only resmitatilkontrol applies. A half-day holiday on such a day
                // keeps both conditions.
                if ((MyFunctions.TatilGunu(dt) == 2) & (kontrol != -1))
                {
                    kosul = "";
                }
                if (kontrol != -1)
                {
                    kosul += " and resmitatilkontrol=1 ";
                }
                else if (yarimgun != -1)
                {
                    kosul += " and yarimguncalismakontrol=1 ";
                }
                else
                {
                    kosul += " and perspuantajkodid not in (6,7)";
                }
                // ToUpper uses the current culture, so under a Turkish culture "i" becomes "İ".
                // Single quotes in kod are doubled before the value goes into the literal.
                return @"select perspuantajkodid, puantajkodu, mesaidurum from pers_puantaj_kodlari  
                                 where puantajkodu='" + kod.ToUpper().Replace("'", "''") + "' and perspuantajkodid not in (13, " + Convert.ToInt32(Sabitler.perspuantajkodlari.Yİ) +
                                 ", " + Convert.ToInt32(Sabitler.perspuantajkodlari.Üİ) + "," + Convert.ToInt32(Sabitler.perspuantajkodlari.ÜİK) + ", " + Convert.ToInt32(Sabitler.perspuantajkodlari.Mİ) + ")" + kosul;
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return null;
            }
        }

        /// <summary>
        /// Refuses with a warning and returns 0 when fn_pers_hakedis_kontrol(pid, yil, ay, 0)
        /// returns 1. Otherwise it writes amesai to ekstramesai and mmesai to ekstramesai2; note
        /// the crossed order of the arguments. Returns 1 even when the update matches no row.
        /// </summary>
        public static int persekstramesai(int pid, int pyil, int pay, decimal mmesai, decimal amesai, NpgsqlConnection cnn)
        {
            try
            {
                if (Convert.ToInt32(MyDBUtils.GetAsTable("select fn_pers_hakedis_kontrol(" + pid + ", " + pyil + " , " + pay + ", 0)", cnn).Rows[0]["fn_pers_hakedis_kontrol"]) == 1)
                {
                    Genel.GenelStatic.Uyari("Personelin Ödeme Tablosu Bilgileri Oluşturulmuş.. " + "\r" + "Ekstra Mesai İşleyemezsiniz!", "Kayıt Hatası", "Personel Puantaj");
                    return 0;
                }
                else
                {
                    // The where clause calls fn_pers_hakedis_kontrol again, this time with three
                    // arguments, so the row changes only if that call returns 0 at update time.
                    Genel.GenelStatic.myDBUtils.execSQL(@"update pers_puantaj set ekstramesai=" + MyFunctions.SQLDecimal(amesai) + ", ekstramesai2=" + MyFunctions.SQLDecimal(mmesai) + @" where 
                                                                    personelid =" + pid + " and ay =" + pay + " and yil=" + pyil + "" + " and fn_pers_hakedis_kontrol(" + pid + ", " + pyil + " , " + pay + ") = 0");
                    return 1;
                }
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Returns the text of fn_pers_puantaj_log_detay for the employee, month and column. A null
        /// column name is sent as an empty string, and a SQL NULL result comes back as "" through
        /// DBNull.ToString().
        /// </summary>
        public static string PersPuantajDetay(int persid, int pyil, int pay, string pColumnName, NpgsqlConnection cnn)
        {
            try
            {
                return MyDBUtils.GetAsTable("select fn_pers_puantaj_log_detay(" + persid + ", " + pyil + ", " + pay + ", '" + (pColumnName ?? "").Replace("'", "''") + "')", cnn).Rows[0]["fn_pers_puantaj_log_detay"].ToString();
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return null;
            }
        }

        /// <summary>
        /// Reads the current user's change limits for one group. Nulls in degsure and
        /// degsurekontrol become 0, and haftakontrol is returned as stored. The user code goes in
        /// as a parameter and the group id as formatted text. There is no try, and the table may
        /// have no rows.
        /// </summary>
        public static System.Data.DataTable PuantajGuvenYetkiKontrol(int pgrupid, NpgsqlConnection cnn)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(string.Format(@"select coalesce(degsure, 0) as degsure, coalesce(degsurekontrol, 0) as degsurekontrol, haftakontrol 
                                                                            from guven_pers_puantaj_yetki y 
                                                                            where perspuantajgrupid= {0} and userkodu=:userkodu", pgrupid), cnn);
            cmd.Parameters.AddWithValue("userkodu", Convert.ToString(Genel.GenelStatic.ayarlar.kullanici));
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];

        }

        /// <summary>
        /// Sums the pz_gun_sayisi values with pz_izin_tipi 0 for one employee code in the SQL
        /// Server database of company sid. coalesce returns 0 when no row matches. Any exception,
        /// including a failed decrypt or connection, returns -1 and shows no message.
        /// </summary>
        public static int PersYillikIzinDorlaria(String perkod, int sid, NpgsqlConnection cnn)
        {
            try
            {
                // The connection string is stored encrypted per company in dorlaria_params. Rows[0]
                // throws if no row exists for that company, and that ends up in the -1 path.
                String mikconstr = SifreUtils.SifreCoz(Convert.ToString(MyDBUtils.GetAsTable(@"select deger from dorlaria.dorlaria_params where parametre='DORLARIA14_BAGLANTI' and sirket = " + Convert.ToString(sid), cnn).Rows[0]["deger"]));
                // An aggregate without GROUP BY produces exactly one row, so the Count == 0 branch
                // applies only if the helper returns an empty table.
                System.Data.DataTable dtMik = PersDorlariaUtils.MsSQLGetAsTable(string.Format(@"select coalesce(sum(p.pz_gun_sayisi), 0) as yizin 
                                                                            from dbo.PERSONEL_IZINLERI p
                                                                            where p.pz_pers_kod = '{0}' and p.pz_izin_tipi = 0", (perkod ?? "").Replace("'", "''")), mikconstr);
                if (dtMik.Rows.Count == 0)
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(dtMik.Rows[0]["yizin"]);
                }
            }
            catch (Exception ex)
            {
                return -1;
            }
        }

        /// <summary>
        /// The same lookup as PersYillikIzinDorlaria but returns every detail row. It has no catch, so
        /// a missing parameter row or a connection error reaches the caller.
        /// </summary>
        public static System.Data.DataTable PersYillikIzınDorlariaDetay(String perkod, int sid, NpgsqlConnection cnn)
        {
            // The decrypted value is used directly as the SqlDataAdapter connection string. The
            // adapter opens and closes that connection itself inside Fill.
            String mikconstr = SifreUtils.SifreCoz(Convert.ToString(MyDBUtils.GetAsTable(@"select deger from dorlaria.dorlaria_params where parametre='DORLARIA14_BAGLANTI' and sirket = " + Convert.ToString(sid), cnn).Rows[0]["deger"]));
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(@"select * from dbo.PERSONEL_IZINLERI where pz_pers_kod = '" + (perkod ?? "").Replace("'", "''") + "' and pz_izin_tipi = 0", mikconstr);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Lists the rows of fn_pers_puantaj_izin_takip_list from a fixed start date up to today.
        /// The column definition list f(myil, gsayi, btarih) is what PostgreSQL requires when a
        /// function returns untyped records. Errors reach the caller.
        /// </summary>
        public static System.Data.DataTable PersIzinAtapDetay(int persid, NpgsqlConnection cnn)
        {
            NpgsqlDataAdapter da = new NpgsqlDataAdapter("select * from fn_pers_puantaj_izin_takip_list(" + persid + ", cast('2012-06-01' as date), cast(now() as date), 0) f(myil integer, gsayi integer, btarih date)", cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Returns the integer computed by fn_pers_puantaj_toplam_izin_gun_hesapla for the leave
        /// type and two dates, or 0 on error.
        /// </summary>
        public static int PersPuantajToplamIzinGun(int pizinturu, DateTime izinbastrh, DateTime isebastrh, NpgsqlConnection cnn)
        {
            try
            {
                return Convert.ToInt32(MyDBUtils.GetAsTable("select fn_pers_puantaj_toplam_izin_gun_hesapla(" + pizinturu + " , '" + izinbastrh + "' , '" + isebastrh + "')", cnn).Rows[0]["fn_pers_puantaj_toplam_izin_gun_hesapla"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Returns the function's text result for the leave request. A SQL NULL becomes "" through
        /// Convert.ToString, while an error returns null.
        /// </summary>
        public static string PersPuantajIzinKontrol(int persid, DateTime izinbastrh, DateTime isebastrh, int taleplistid, int izintipi, NpgsqlConnection cnn)
        {
            try
            {
                return Convert.ToString(MyDBUtils.GetAsTable("select fn_pers_puantaj_izin_kontrol(" + persid + " , '" + izinbastrh + "' , '" + isebastrh + "',  " + taleplistid + ", " + izintipi + ")", cnn).Rows[0]["fn_pers_puantaj_izin_kontrol"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return null;
            }
        }


        /// <summary>
        /// Same shape as PersPuantajIzinKontrol, but calls fn_pers_puantaj_izin_iptal without a
        /// leave type.
        /// </summary>
        public static string PersPuantajIzinIptal(int persid, DateTime izinbastrh, DateTime isebastrh, int taleplistid, NpgsqlConnection cnn)
        {
            try
            {
                return Convert.ToString(MyDBUtils.GetAsTable("select fn_pers_puantaj_izin_iptal(" + persid + " , '" + izinbastrh + "' , '" + isebastrh + "',  " + taleplistid + ")", cnn).Rows[0]["fn_pers_puantaj_izin_iptal"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return null;
            }
        }

        /// <summary>
        /// Returns the integer from fn_pers_puantaj_onay for the group, date and islem. -99 marks
        /// the error path.
        /// </summary>
        public static int PersPuantajOnay(int puantajgrupid, DateTime onaytrh, int islem, NpgsqlConnection cnn)
        {
            try
            {
                return Convert.ToInt32(MyDBUtils.GetAsTable("select fn_pers_puantaj_onay(" + puantajgrupid + " , '" + onaytrh + "', " + islem + ")", cnn).Rows[0]["fn_pers_puantaj_onay"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return -99;
            }
        }

        /// <summary>
        /// Counts approval rows for the group on exactly that date. An unaliased count(*) column is
        /// named "count" by PostgreSQL, which is the key read here.
        /// </summary>
        public static int PersPuantajOnayKontrol(int puantajgrupid, DateTime onaytrh, NpgsqlConnection cnn)
        {
            try
            {
                return Convert.ToInt32(MyDBUtils.GetAsTable("select count(*) from pers_puantaj_onay where perspuantajgrupid = " + puantajgrupid + " and perspuantajtarihi = '" + onaytrh + "'", cnn).Rows[0]["count"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.myDBUtils.rollback();
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// One row per approval in the given month, ordered by date, with the day as two
        /// characters. to_char(7, '00') gives ' 07', and removing the space leaves '07'. Errors
        /// reach the caller.
        /// </summary>
        public static System.Data.DataTable PersPuantajOnayKolonRenkKontrol(int pgrupid, int pyil, int pay, NpgsqlConnection cnn)
        {
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(string.Format(@"select replace(to_char(cast(date_part('day', perspuantajtarihi) as integer), '00'), ' ', '') as trh 
    			                                                  from pers_puantaj_onay 
                                                                          where perspuantajgrupid = {0}
  			                                                  and date_part('year', perspuantajtarihi) = {1}
  			                                                  and date_part('month', perspuantajtarihi) = {2}
                                                                          order by perspuantajtarihi", pgrupid, pyil, pay), cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];

        }

        /// <summary>
        /// Calls fn_bl_pers_puantaj_yeni with the event id and the current user code, with quotes
        /// doubled. It always returns 1; an exception is not caught and reaches the caller.
        /// </summary>
        public static int PersPuantajMailGonder(int olayid, NpgsqlConnection cnn)
        {
            MyDBUtils.execSQL("select * from fn_bl_pers_puantaj_yeni(" + olayid + ", '" + (Convert.ToString(Genel.GenelStatic.ayarlar.kullanici) ?? "").Replace("'", "''") + "', null)", cnn);
            return 1;
        }

        /// <summary>
        /// Sends every id in puantajid as one integer[] parameter, so a single function call covers
        /// them all. Returns the function's integer, or 0 on error. Unlike the other catch blocks,
        /// this one does not call rollback.
        /// </summary>
        public static int PersPuantajTopluYetkiDuzenle(int[] puantajid, int yetki, int sure, int sureknt, int haftaknt, NpgsqlConnection cnn)
        {
            try
            {
                DataSet ds = new DataSet();
                NpgsqlCommand cmd = new NpgsqlCommand("select fn_pers_puantaj_toplu_yetki_duzenle(:puantajid, " + yetki + ", " + sure + ", " + sureknt + ", " + haftaknt + ")", cnn);
                cmd.Parameters.Add(new NpgsqlParameter("puantajid", NpgsqlTypes.NpgsqlDbType.Integer | NpgsqlTypes.NpgsqlDbType.Array)).Value = puantajid;
                NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd);
                da.Fill(ds);
                return Convert.ToInt32(ds.Tables[0].Rows[0]["fn_pers_puantaj_toplu_yetki_duzenle"]);
            }
            catch (Exception ex)
            {
                Genel.GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + ex.Message, "Kayıt Hatası", "Personel Puantaj");
                return 0;
            }
        }

        /// <summary>
        /// Returns a one-row table whose "count" column holds the number of documents linked to the
        /// leave request id.
        /// </summary>
        public static System.Data.DataTable PersPuantajIzinDokKontrol(int persizinid, NpgsqlConnection cnn)
        {
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(string.Format(@"select count(*) from dokuman_listesi d where d.perspuantajizintaleplistid ={0}", persizinid, Genel.GenelStatic.ayarlar.kullanici), cnn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];

        }

        /// <summary>
        /// Builds a "file:" path to a logo inside the folder named by the SIRKET_LOGO_PATH
        /// parameter. Five company ids have their own image files. Any other id, 0 included, gets
        /// the default image. The folder and file name are joined with a backslash.
        /// </summary>
        public static string PersIzinFormSirketLogo(int sirket)
        {
            string resPath = Genel.GenelStatic.ayarlar.parametre_oku("SIRKET_LOGO_PATH", "SIRKET", Genel.GenelStatic);
            if (sirket == 28)
            {
                return "file:" + resPath + @"\egetrans.jpg";
            }
            else if (sirket == 69)
            {
                return "file:" + resPath + @"\irg.png";
            }
            else if (sirket == 75)
            {
                return "file:" + resPath + @"\livapak.jpg";
            }
            else if (sirket == 124)
            {
                return "file:" + resPath + @"\starbox.jpg";
            }
            else if (sirket == 23)
            {
                return "file:" + resPath + @"\ozmar.png";
            }
            else
            {
                return "file:" + resPath + @"\lojistik.jpg";
            }
        }
    }
}
