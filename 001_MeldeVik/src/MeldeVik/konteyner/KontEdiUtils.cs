/*
 * Writes container EDIFACT CODECO message files to a network share, one file per movement row. It
 * then registers the file paths through the database function fn_bl_kont_edi and flags the source
 * kont_stok_har rows. kontedi reads the due schedule rows, connects to the share, runs each
 * schedule row's stored SQL through RaporIslem and writes one .EDI file per result row under a
 * date\depot\agency\time folder. RaporIslem relies on the cnn field that kontedi sets, so it must
 * only run inside kontedi. After each schedule row, kontedimail passes the collected paths, and
 * only a positive return leads to the edikontrol update. konteditamirbakim is static: it takes a
 * single DataRow for repair entry or exit and, after a positive kontedimail, applies its own SET
 * clause to the repair rows.
 */
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NpgsqlTypes;
using prj1;
using prj1.utils;
using static prj1.utils.Sabitler;
using static prj1.utils.Genel;
using MeldeVik.utils;

namespace MeldeVik.konteyner
{
    /// <summary>
    /// Instance state (cnn, adp, ds, tabloAdi, dizin, hedefdizin) is shared by kontedi,
    /// dizinkontrol and RaporIslem. The two static methods use none of these fields and get their
    /// connection or directory through parameters or GenelStatic.
    /// </summary>
    public class KontEdiUtils
    {
        /// <summary>
        /// Set at the start of kontedi and read by RaporIslem and by the kontedimail call, so every
        /// query in one kontedi run goes through this one connection.
        /// </summary>
        NpgsqlConnection cnn;
        /// <summary>
        /// Replaced on every RaporIslem call; it holds only the adapter of the most recent report
        /// query.
        /// </summary>
        NpgsqlDataAdapter adp;
        /// <summary>
        /// Replaced on every RaporIslem call; the returned reference is this same object, so a
        /// caller's DataSet is the field until the next call replaces it.
        /// </summary>
        DataSet ds;
        /// <summary>
        /// tabloAdi only names the DataSet in RaporIslem, dizin holds the share root read from
        /// settings, and hedefdizin is the folder that file names in the current schedule row are
        /// built from.
        /// </summary>
        string tabloAdi, dizin, hedefdizin;

        /// <summary>
        /// Joins the target root and a relative sub-path that may itself hold backslashes. It
        /// replaces every space in that sub-path with an underscore, creates the folder and stores
        /// it in the hedefdizin field. For example, depot "North Yard", agency "Ac B" and time
        /// 14:05:09 become "North_Yard\Ac_B\14_05_09" under the date folder.
        /// </summary>
        private string dizinkontrol(string hedef, string depoacenta)
        {
            // The Replace runs on the whole joined sub-path, so spaces inside the depot and agency
            // names are all turned into underscores, not only the separators.
            hedefdizin = hedef + @"\" + depoacenta.Replace(" ", "_");

            // Directory.CreateDirectory also builds any missing intermediate folders, so the
            // nested depot\agency\time levels appear in one call.
            if (!Directory.Exists(hedefdizin))
            {
                Directory.CreateDirectory(hedefdizin);
            }

            return hedefdizin;
        }

        /// <summary>
        /// Konteyner Servisten çağırıldığı yer :)
        /// </summary>
        public void kontedi()
        {
            // The connection is stored in the field before any query, because RaporIslem builds
            // its command on cnn and kontedimail receives the same object.
            cnn = GenelStatic.myDBUtils.GetConn();

            // Each returned row is one due report run, carrying the columns kontdepo, acenta,
            // rpsaat, rpid, sql and bltanim that are read below. The current time is passed to the
            // database function as a timestamp.
            DataTable _dbl = GenelStatic.myDBUtils.
                GetAsTable("select * from fn_kont_edi_bl_islem(cast(now() as TIMESTAMP))");

            // With no due rows the method returns without reading the share setting or opening a
            // share connection.
            if (_dbl.Rows.Count > 0)
            {
                // Share root path for the EDI files, read from the settings under the given
                // parameter and section names.
                dizin = GenelStatic.ayarlar.parametre_oku("KONT_DEPO_BL_EDI_PATH", "KONTEYNER_DEPO");
                                
                // The using block disposes the share connection when processing ends, including
                // when an exception leaves the block.
                using (UNCAccessWithCredentials unc = new UNCAccessWithCredentials())
                {
                    // Files are written only when the share connection succeeds; on a false result
                    // the method ends silently, with no logging and no rows flagged.
                    if (unc.NetUseWithCredentials(dizin, "EXAMPLE-DOMAIN", @"edi_user", "PASSWORD_PLACEHOLDER"))
                    {
                        //alt dizini yarat
                        string dizin1 = dizin + @"\" + DateTime.Now.Date.
                            ToString("dd.MM.yyyy");

                        // The day folder (format dd.MM.yyyy) is created once per run, and every
                        // schedule row's folders go beneath it.
                        if (!Directory.Exists(dizin1))
                        {
                            Directory.CreateDirectory(dizin1);
                        }

                        // Full paths of the files written, kept in step with kodlarEdi. Both lists
                        // live outside the row loop and are cleared only after a positive
                        // kontedimail. Otherwise their entries carry over and are sent again with
                        // the next schedule row's paths and event id.
                        List<string> koddosyayollari = new List<string>();
                        // kontstokharid values of the rows written, later joined into the SQL
                        // array literal of the edikontrol update.
                        List<string> kodlarEdi = new List<string>();
                        foreach (DataRow _dr in _dbl.Rows)
                        {
                            // rpsaat is formatted as HH_mm_ss to make a per-run folder, so two
                            // schedule rows for the same depot and agency with different run times
                            // write into separate folders.
                            hedefdizin = dizinkontrol(dizin1, _dr["kontdepo"] + @"\" + _dr["acenta"] + @"\" + Convert.ToDateTime(_dr["rpsaat"]).ToString("HH_mm_ss"));

                            // rpid selects the message layout in the switch below; a value
                            // matching no case writes no file, and the lists stay as they were.
                            int rpid = Convert.ToInt32(_dr["rpid"]);

                            switch (rpid)
                            {
                                #region [ MEA Giriş EDI ]
                                // For each row returned by the schedule row's own SQL, writes one
                                // file whose segments come from that row. The result columns
                                // senderid2, senderid, konteynerno, isocode, islemtarihi,
                                // poollocation, currentpool and kontstokharid must exist, or the
                                // indexer throws.
                                case 11:
                                    DataSet _ds1 = RaporIslem(_dr["sql"].ToString());
                                    // The callers read Tables[0], so the stored SQL must return at
                                    // least one result set; an empty result writes nothing for
                                    // this schedule row.
                                    if (_ds1.Tables[0].Rows.Count > 0)
                                    {
                                        // dt feeds only the file name; the segment timestamps
                                        // below read DateTime.Now again on each call.
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR1 in _ds1.Tables[0].Rows)
                                        {
                                            // File.CreateText replaces any existing file of the
                                            // same name. The file name has second resolution, so
                                            // dt is moved forward per row to give each file its
                                            // own name, for example MEA_..._143000, then _143001,
                                            // then _143002.
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\MEA_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                // The FileStream's Name is the full path of the file
                                                // just created, and that path is what fn_bl_kont_edi
                                                // receives.
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                // The id is recorded as soon as the file is created,
                                                // before any segment is written.
                                                kodlarEdi.Add(_drR1["kontstokharid"].ToString());

                                                // UNB interchange header: syntax UNOA level 2,
                                                // sender taken from senderid2, and a fixed receiver
                                                // code. The control reference is the yyMMddHHmmss
                                                // time with "00" appended, and UNZ at the end
                                                // repeats it.
                                                sw.WriteLine("UNB+UNOA:2+" + _drR1["senderid2"] + "+CMA+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                // UNH message header for a CODECO message, version
                                                // D, release 00B. Its reference is the current time
                                                // to the minute, and UNT repeats it as EDIFACT
                                                // requires.
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:00B:UN:SMDG20'");
                                                sw.WriteLine("BGM+109+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+9+AB'");

                                                sw.WriteLine("TDT+20++1++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("NAD+MS+" + _drR1["senderid"] + ":160:20'");
                                                // EQD container segment. A DBNull isocode prints as
                                                // an empty string through ToString before it reaches
                                                // Coalesce.
                                                sw.WriteLine("EQD+CN+" + _drR1["konteynerno"] + "+" + MyFunctions.Coalesce(_drR1["isocode"].ToString(), "") + ":102:5+2++4'");
                                                // The "yyy" pattern prints the year with at least
                                                // three digits, so a four-digit year prints in full,
                                                // the same as "yyyy". Qualifier 203 marks the value
                                                // as a date and time to the minute.
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR1["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                sw.WriteLine("LOC+165+" + _drR1["poollocation"] + ":139:6+" + _drR1["currentpool"] + "'");
                                                sw.WriteLine("MEA+AAE+AAL+KGM:'");
                                                sw.WriteLine("CNT+16:1'");
                                                // EDIFACT requires UNT to hold the number of
                                                // segments from UNH through UNT inclusive, ten here.
                                                // Adding or removing a segment in this block means
                                                // changing this literal.
                                                sw.WriteLine("UNT+10+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                // UNZ closes the interchange with one message and
                                                // repeats the UNB control reference. That value is
                                                // built from a fresh DateTime.Now reading.
                                                sw.WriteLine("UNZ+1+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.Close();

                                                // Moves the next file name one second forward; the
                                                // real clock is not advanced, so the file names can
                                                // run ahead of the wall clock.
                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                #endregion

                                #region [ MIY Giriş EDI ]
                                // Same pattern as case 11 with a MIY document code. An RFF with an
                                // empty booking reference and a second TDT are added, so UNT
                                // counts twelve segments.
                                case 12:
                                    DataSet _ds2 = RaporIslem(_dr["sql"].ToString());
                                    if (_ds2.Tables[0].Rows.Count > 0)
                                    {
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR2 in _ds2.Tables[0].Rows)
                                        {
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\MIY_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                kodlarEdi.Add(_drR2["kontstokharid"].ToString());

                                                sw.WriteLine("UNB+UNOA:2+" + _drR2["senderid2"] + "+CMA+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:00B:UN:SMDG20'");
                                                sw.WriteLine("BGM+MIY+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+9+AB'");
                                                sw.WriteLine("TDT+20++1++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("NAD+MS+" + _drR2["senderid"] + ":160:20'");
                                                // This EQD differs from case 11 only in its fifth
                                                // element, "2" instead of empty.
                                                sw.WriteLine("EQD+CN+" + _drR2["konteynerno"] + "+" + MyFunctions.Coalesce(_drR2["isocode"].ToString(), "") + ":102:5+2+2+4'");
                                                sw.WriteLine("RFF+BN:'");
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR2["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                sw.WriteLine("LOC+165+" + _drR2["poollocation"] + ":139:6+" + _drR2["currentpool"] + "'");
                                                sw.WriteLine("MEA+AAE+AAL+KGM:'");
                                                sw.WriteLine("TDT+1++3++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("CNT+16:1'");
                                                sw.WriteLine("UNT+12+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                sw.WriteLine("UNZ+1+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.Close();

                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                #endregion

                                #region [ MOS Giriş EDI ]
                                // Same layout as case 12 but with document code 36, and the RFF
                                // carries the row's bookingno, so the result set must include that
                                // column.
                                case 13:
                                    DataSet _ds3 = RaporIslem(_dr["sql"].ToString());
                                    if (_ds3.Tables[0].Rows.Count > 0)
                                    {
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR3 in _ds3.Tables[0].Rows)
                                        {
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\MOS_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                kodlarEdi.Add(_drR3["kontstokharid"].ToString());

                                                sw.WriteLine("UNB+UNOA:2+" + _drR3["senderid2"] + "+CMA+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:00B:UN:SMDG20'");
                                                sw.WriteLine("BGM+36+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+9+AB'");
                                                sw.WriteLine("TDT+20++1++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("NAD+MS+" + _drR3["senderid"] + ":160:20'");
                                                // The fifth EQD element here is 10, where the
                                                // neighbouring layouts use 2.
                                                sw.WriteLine("EQD+CN+" + _drR3["konteynerno"] + "+" + MyFunctions.Coalesce(_drR3["isocode"].ToString(), "") + ":102:5+2+10+4'");
                                                sw.WriteLine("RFF+BN:" + _drR3["bookingno"] + "'");
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR3["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                sw.WriteLine("LOC+165+" + _drR3["poollocation"] + ":139:6+" + _drR3["currentpool"] + "'");
                                                sw.WriteLine("MEA+AAE+AAL+KGM:'");
                                                sw.WriteLine("TDT+1++3++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("CNT+16:1'");
                                                sw.WriteLine("UNT+12+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                sw.WriteLine("UNZ+1+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.Close();

                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                #endregion

                                #region [ MES Çıkış EDI ]
                                // An exit message: LOC uses qualifier 9 with no current pool, and
                                // weight and seal segments are added. The result set must
                                // therefore also supply bookingno, tareweight and selnumber; UNT
                                // counts fourteen segments.
                                case 19:
                                    DataSet _ds4 = RaporIslem(_dr["sql"].ToString());
                                    if (_ds4.Tables[0].Rows.Count > 0)
                                    {
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR4 in _ds4.Tables[0].Rows)
                                        {
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\MES_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                kodlarEdi.Add(_drR4["kontstokharid"].ToString());

                                                sw.WriteLine("UNB+UNOA:2+" + _drR4["senderid2"] + "+CMA+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:00B:UN:SMDG20'");
                                                sw.WriteLine("BGM+184+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+9+AB'");
                                                sw.WriteLine("TDT+20++1++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("NAD+MS+" + _drR4["senderid"] + ":160:20'");
                                                sw.WriteLine("EQD+CN+" + _drR4["konteynerno"] + "+" + MyFunctions.Coalesce(_drR4["isocode"].ToString(), "") + ":102:5+2+2+4'");
                                                sw.WriteLine("RFF+BN:" + _drR4["bookingno"] + "'");
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR4["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                sw.WriteLine("LOC+9+" + _drR4["poollocation"] + ":139:6+'");
                                                // The tare weight appears twice: first with ".0"
                                                // appended to its text as the VGM measure, then
                                                // unchanged as the G measure.
                                                sw.WriteLine("MEA+AAE+VGM+KGM:" + _drR4["tareweight"] + ".0'");
                                                sw.WriteLine("MEA+AAE+G+KGM:" + _drR4["tareweight"] + "'");
                                                sw.WriteLine("SEL+" + _drR4["selnumber"] + "+CA'");
                                                sw.WriteLine("TDT+1++3++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("CNT+16:1'");
                                                sw.WriteLine("UNT+14+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                sw.WriteLine("UNZ+1+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.Close();

                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                #endregion

                                #region [ TPF Çıkış EDI ]
                                // Like case 19 but with a TPF document code, an extra NAD+CA party
                                // line and a single weight segment; UNT still counts fourteen.
                                case 28:
                                    DataSet _ds5 = RaporIslem(_dr["sql"].ToString());
                                    if (_ds5.Tables[0].Rows.Count > 0)
                                    {
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR5 in _ds5.Tables[0].Rows)
                                        {
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\TPF_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                kodlarEdi.Add(_drR5["kontstokharid"].ToString());

                                                sw.WriteLine("UNB+UNOA:2+" + _drR5["senderid2"] + "+CMA+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:00B:UN:SMDG20'");
                                                sw.WriteLine("BGM+TPF+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+9+AB'");
                                                sw.WriteLine("TDT+20++1++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("NAD+CA+CMA:160:20'");
                                                sw.WriteLine("NAD+MS+" + _drR5["senderid"] + ":160:20'");
                                                sw.WriteLine("EQD+CN+" + _drR5["konteynerno"] + "+" + MyFunctions.Coalesce(_drR5["isocode"].ToString(), "") + ":102:5+2+2+5'");
                                                sw.Write("RFF+BN:'");
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR5["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                sw.WriteLine("LOC+9+" + _drR5["poollocation"] + ":139:6+'");
                                                sw.WriteLine("MEA+AAE+G+KGM:" + _drR5["tareweight"] + "'");
                                                sw.WriteLine("SEL+" + _drR5["selnumber"] + "+CA'");
                                                sw.WriteLine("TDT+1++3++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("CNT+16:1'");
                                                sw.WriteLine("UNT+14+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                sw.WriteLine("UNZ+1+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.Close();

                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                #endregion

                                #region [ MED Girişten Çıkış EDI ]
                                // BGM here has document code 999 with no document number. A CF
                                // party line and a TMD segment are added, and the tare weight is
                                // sent with the T qualifier; UNT counts thirteen.
                                case 29:
                                    DataSet _ds6 = RaporIslem(_dr["sql"].ToString());
                                    if (_ds6.Tables[0].Rows.Count > 0)
                                    {
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR6 in _ds6.Tables[0].Rows)
                                        {
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\MED_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                kodlarEdi.Add(_drR6["kontstokharid"].ToString());

                                                sw.WriteLine("UNB+UNOA:2+" + _drR6["senderid2"] + "+CMA+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:00B:UN:SMDG20'");
                                                sw.WriteLine("BGM+999++9'");
                                                sw.WriteLine("TDT+20++1++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("NAD+CF+CMA:160:166'");
                                                sw.WriteLine("NAD+MS+" + _drR6["senderid"] + ":160:20'");
                                                // The EQD leaves the fifth and sixth elements empty,
                                                // keeping only the final 4.
                                                sw.WriteLine("EQD+CN+" + _drR6["konteynerno"] + "+" + MyFunctions.Coalesce(_drR6["isocode"].ToString(), "") + ":102:5+++4'");
                                                sw.WriteLine("TMD+2'");
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR6["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                sw.WriteLine("LOC+165+" + _drR6["poollocation"] + ":139:6+" + _drR6["currentpool"] + "'");
                                                sw.WriteLine("MEA+AAE+T+KGM:" + _drR6["tareweight"] + "'");
                                                sw.WriteLine("TDT+1++3++CMA:172:20:+++:146:ZZZ::'");
                                                sw.WriteLine("CNT+16:1'");
                                                sw.WriteLine("UNT+13+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                sw.WriteLine("UNZ+1+" + DateTime.Now.ToString("yyMMddHHmmss") + "00'");
                                                sw.Close();

                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                #endregion

                                #region [ Gate In Mesajı ]
                                // Gate-in layout with a different header: syntax UNOC level 1, the
                                // sender taken from currentpool, a different fixed receiver code,
                                // and kontstokharid as the interchange control reference. The
                                // message uses the D.95B release, and groupcode replaces isocode
                                // in EQD.
                                case 15:
                                    DataSet _ds7 = RaporIslem(_dr["sql"].ToString());
                                    if (_ds7.Tables[0].Rows.Count > 0)
                                    {
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR7 in _ds7.Tables[0].Rows)
                                        {
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\GIMT_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                kodlarEdi.Add(_drR7["kontstokharid"].ToString());

                                                // Unlike the first six layouts, the UNB reference is
                                                // the row's kontstokharid, so it stays the same for
                                                // a row on any later run.
                                                sw.WriteLine("UNB+UNOC:1+" + _drR7["currentpool"] + "+HLCU+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + _drR7["kontstokharid"] + "'");
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:95B:UN:ITG13'");
                                                sw.WriteLine("BGM+34+4+9'");
                                                sw.WriteLine("EQD+CN+" + _drR7["konteynerno"] + "+" + _drR7["groupcode"] + ":102:5++1+4'");
                                                sw.WriteLine("RFF+BN'");
                                                sw.WriteLine("TMD+3'");
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR7["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                // The pool code is followed by "::ZZZ" here, whereas
                                                // the first six layouts end the LOC segment right
                                                // after currentpool.
                                                sw.WriteLine("LOC+165+" + _drR7["poollocation"] + ":139:6+" + _drR7["currentpool"] + "::ZZZ'");
                                                sw.WriteLine("MEA+AAE+T+KGM:" + _drR7["tareweight"] + "'");
                                                sw.WriteLine("TDT+1++3'");
                                                // CNT reports 2 in every gate layout, while the
                                                // first six layouts report 1.
                                                sw.WriteLine("CNT+16:2'");
                                                sw.WriteLine("UNT+11+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                // Repeats the kontstokharid used as the UNB control
                                                // reference, as the interchange trailer requires.
                                                sw.WriteLine("UNZ+1+" + _drR7["kontstokharid"] + "'");
                                                sw.Close();

                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                #endregion

                                #region [ Gate Out Mesajı ]
                                // Gate-out layout: it adds a NAD+MS line from currentpool, a
                                // booking reference and a seal segment to the gate-in layout, and
                                // UNT counts thirteen.
                                case 16:
                                    DataSet _ds8 = RaporIslem(_dr["sql"].ToString());
                                    if (_ds8.Tables[0].Rows.Count > 0)
                                    {
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR8 in _ds8.Tables[0].Rows)
                                        {
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\GOMT_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                kodlarEdi.Add(_drR8["kontstokharid"].ToString());

                                                sw.WriteLine("UNB+UNOC:1+" + _drR8["currentpool"] + "+HLCU+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + _drR8["kontstokharid"] + "'");
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:95B:UN:ITG13'");
                                                sw.WriteLine("BGM+36+4+9'");
                                                sw.WriteLine("NAD+MS+" + _drR8["currentpool"] + ":160:20'");
                                                sw.WriteLine("EQD+CN+" + _drR8["konteynerno"] + "+" + _drR8["groupcode"] + ":102:5++2+5'");
                                                sw.WriteLine("RFF+BN:" + _drR8["bookingno"] + "'");
                                                sw.WriteLine("TMD+3'");
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR8["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                sw.WriteLine("LOC+165+" + _drR8["poollocation"] + ":139:6+" + _drR8["currentpool"] + "::ZZZ'");
                                                sw.WriteLine("MEA+AAE+T+KGM:" + _drR8["tareweight"] + "'");
                                                sw.WriteLine("SEL+" + _drR8["selnumber"] + "+CA'");
                                                sw.WriteLine("TDT+1++3'");
                                                sw.WriteLine("CNT+16:2'");
                                                sw.WriteLine("UNT+13+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                sw.WriteLine("UNZ+1+" + _drR8["kontstokharid"] + "'");
                                                sw.Close();

                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                #endregion
                                #region [ Gate Out Stuffing Mesajı ]
                                // Gate-out stuffing layout: document code 35 with a booking
                                // reference, no NAD and no seal; UNT counts eleven.
                                case 17:
                                    DataSet _ds9 = RaporIslem(_dr["sql"].ToString());
                                    if (_ds9.Tables[0].Rows.Count > 0)
                                    {
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR9 in _ds9.Tables[0].Rows)
                                        {
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\GOSF_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                kodlarEdi.Add(_drR9["kontstokharid"].ToString());

                                                sw.WriteLine("UNB+UNOC:1+" + _drR9["currentpool"] + "+HLCU+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + _drR9["kontstokharid"] + "'");
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:95B:UN:ITG13'");
                                                sw.WriteLine("BGM+35+4+9'");
                                                sw.WriteLine("EQD+CN+" + _drR9["konteynerno"] + "+" + _drR9["groupcode"] + ":102:5++1+4'");
                                                sw.WriteLine("RFF+BN:" + _drR9["bookingno"] + "'");
                                                sw.WriteLine("TMD+3'");
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR9["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                sw.WriteLine("LOC+165+" + _drR9["poollocation"] + ":139:6+" + _drR9["currentpool"] + "::ZZZ'");
                                                sw.WriteLine("MEA+AAE+T+KGM:" + _drR9["tareweight"] + "'");
                                                sw.WriteLine("TDT+1++3'");
                                                sw.WriteLine("CNT+16:2'");
                                                sw.WriteLine("UNT+11+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                sw.WriteLine("UNZ+1+" + _drR9["kontstokharid"] + "'");
                                                sw.Close();

                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                #endregion
                                #region [ St Uff Mesajı ]
                                // Stuffing layout: document code 957 with NAD, GID, booking and
                                // seal segments. Unlike the other gate layouts, LOC comes after
                                // TDT; UNT counts thirteen.
                                case 18:
                                    DataSet _ds10 = RaporIslem(_dr["sql"].ToString());
                                    if (_ds10.Tables[0].Rows.Count > 0)
                                    {
                                        DateTime dt = DateTime.Now;
                                        foreach (DataRow _drR10 in _ds10.Tables[0].Rows)
                                        {
                                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\STUFF_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                            {
                                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                                kodlarEdi.Add(_drR10["kontstokharid"].ToString());

                                                sw.WriteLine("UNB+UNOC:1+" + _drR10["currentpool"] + "+HLCU+" + DateTime.Now.ToString("yyMMdd:HHmm") + "+" + _drR10["kontstokharid"] + "'");
                                                sw.WriteLine("UNH+" + DateTime.Now.ToString("yyyyMMddHHmm") + "+CODECO:D:95B:UN:ITG13'");
                                                sw.WriteLine("BGM+957+4+9'");
                                                sw.WriteLine("NAD+MS+" + _drR10["currentpool"] + ":160:20'");
                                                sw.WriteLine("GID+1'");
                                                sw.WriteLine("EQD+CN+" + _drR10["konteynerno"] + "+" + _drR10["groupcode"] + ":102:5++1+5'");
                                                sw.WriteLine("RFF+BN:" + _drR10["bookingno"] + "'");
                                                sw.WriteLine("DTM+7:" + Convert.ToDateTime(_drR10["islemtarihi"]).ToString("yyyMMddHHmm") + ":203'");
                                                sw.WriteLine("MEA+AAE+T+KGM:" + _drR10["tareweight"] + "'");
                                                sw.WriteLine("SEL+" + _drR10["selnumber"] + "+CA'");
                                                sw.WriteLine("TDT+1++3+++++:146'");
                                                sw.WriteLine("LOC+165+" + _drR10["poollocation"] + ":139:6+" + _drR10["currentpool"] + "::ZZZ'");
                                                sw.WriteLine("CNT+16:2'");
                                                sw.WriteLine("UNT+13+" + DateTime.Now.ToString("yyyyMMddHHmm") + "'");
                                                sw.WriteLine("UNZ+1+" + _drR10["kontstokharid"] + "'");
                                                sw.Close();

                                                dt = dt.AddSeconds(1);
                                            }
                                        }
                                    }
                                    break;
                                    #endregion
                            }

                            // Runs once per schedule row, after its files are written, and sends
                            // whatever the lists hold at that point, including entries left by an
                            // earlier row whose registration did not return a positive value.
                            if (koddosyayollari.Count > 0)
                            {
                                // The schedule row's bltanim becomes the event id for
                                // fn_bl_kont_edi. A return of 0 or less, which includes the error
                                // path of kontedimail, skips the flag update.
                                if (kontedimail(Convert.ToInt32(_dr["bltanim"]), koddosyayollari.ToArray(), cnn) > 0)
                                {
                                    // The ids are joined for the SQL array literal; for example
                                    // ids 101 and 102 give array[101,102]. The ids must therefore
                                    // be numeric text, or the update statement fails to parse.
                                    string x = string.Join(",", kodlarEdi.ToArray());

                                    // The edikontrol = 0 condition leaves rows that are already
                                    // flagged unchanged, so an id listed twice or sent again is
                                    // updated at most once.
                                    GenelStatic.myDBUtils.execSQL(
                                        @"update kont_stok_har set edikontrol = 1 
                                                                  where edikontrol=0 
                                                                  and kontstokharid = ANY(array[" + x + "])");
                                    // Clearing only here ties each batch of files to exactly one
                                    // successful registration.
                                    koddosyayollari.Clear();
                                    kodlarEdi.Clear();
                                }
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// EDI kayıtlarını mail takip tablosuna yollamak için sistemi bildiriyoruz :)
        /// </summary>
        public static int kontedimail(int olayid, String[] dosya_path, NpgsqlConnection cnn)
        {
            // Any exception from command building, the query or reading the result is caught here,
            // so callers see only the integer.
            try
            {
                DataSet ds = new DataSet();
                // The event id is concatenated into the SQL text as a number, while the file paths
                // are bound as a parameter.
                NpgsqlCommand cmd = new NpgsqlCommand("select fn_bl_kont_edi(" + olayid + ", :dosya_path)", cnn);
                // The paths go to the function as one text[] array parameter, so any number of
                // files is sent in a single call.
                cmd.Parameters.Add(new NpgsqlParameter("dosya_path", NpgsqlDbType.Array | NpgsqlDbType.Text)).Value = dosya_path;
                new NpgsqlDataAdapter(cmd).Fill(ds);
                // The result is read from the first row, from the column named after the function,
                // which a scalar function call returns. Callers treat a value above zero as
                // success.
                return Convert.ToInt32(ds.Tables[0].Rows[0]["fn_bl_kont_edi"]);
            }
            catch (Exception ex)
            {
                // Rolls back through the shared database utility and logs the message through
                // HataDBUpdate. Returning 0 then makes every caller skip its flag update.
                GenelStatic.myDBUtils.rollback();
                GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " +
                    ex.Message, "Kayıt Hatası", "Konteyner EDI");
                return 0;
            }
        }

        /// <summary>
        /// EDI Dosyalarını bilgilendiren metot
        /// </summary>
        /// <param name="_sql">Raporun sorgulama ifadesi</param>
        private DataSet RaporIslem(string _sql)
        {
            // raporu çekiyoruz
            NpgsqlCommand command = new NpgsqlCommand();
            // The SQL comes straight from the schedule row and runs unchanged.
            command.CommandText = _sql;
            // Only used to name the DataSet ("ds_kont_stok_har"); nothing filters by this table.
            tabloAdi = "kont_stok_har";
            // Uses the field set in kontedi, so calling this method before kontedi has assigned
            // cnn leaves the command without a connection.
            command.Connection = cnn;
            //verinin gösterilmesi
            adp = new NpgsqlDataAdapter();
            adp.SelectCommand = command;
            // show the data
            ds = new DataSet("ds_" + tabloAdi);
            // Fill loads every result set of the query as a separate table, and the callers use
            // only the first one.
            adp.Fill(ds);
            return ds;
        }

        /// <summary>
        /// Konteyner Tamir bakım EDI yapan fonksiyon ;)
        /// </summary>
        public static void konteditamirbakim(DataRow _dr, int kontacentaraporindid, string raporsql, string dizin)
        {
            // Gets its own connection reference from the shared utility, because this static
            // method cannot see the instance cnn field.
            NpgsqlConnection cnn = GenelStatic.myDBUtils.GetConn();

            // The folder is built from the day, depot id, agency id, service type id and container
            // number, with spaces and hyphens removed from the number; for example "ABCU 123456-7"
            // becomes "ABCU1234567". Only the konteynerno part is cleaned; the id values are used
            // as they print.
            string hedefdizin = dizin + @"\" + DateTime.Now.Date.
                                    ToString("dd.MM.yyyy") + @"\" +
                                    _dr["kontdepoid"] + @"\" +
                                    _dr["konacentaid"] + @"\" +
                                    _dr["nakhizmettipid"] + @"\" +
                                    _dr["konteynerno"].ToString().Replace(" ", "").Replace("-", "");

            // CreateDirectory builds the whole nested path at once.
            if (!Directory.Exists(hedefdizin))
            {
                Directory.CreateDirectory(hedefdizin);
            }

            // These two lists, kodsql and olayid are all set inside the switch. The final block
            // runs only when a case has filled all of them.
            List<string> koddosyayollari = new List<string>();
            List<string> kodlarEdi = new List<string>();

            // The SET clause for the final kont_stok_har update; it stays null when the case wrote
            // nothing, which skips registration.
            String kodsql = null;
            int olayid = -1;

            // Only 30 (repair entry) and 31 (repair exit) produce files; any other value falls
            // through with nothing written and no update.
            switch (kontacentaraporindid)
            {
                #region [ Tamir Bakıma Giriş CMA EDI ]
                // Runs the passed report SQL narrowed to this row's kontstokharid. The text " and
                // s.kontstokharid = …" is appended, so raporsql must end in a WHERE clause and use
                // the alias s.
                case 30:
                    DataSet _ds1 = new DataSet();
                    GenelStatic.myDBUtils.GetAsDS(_ds1, raporsql + " and s.kontstokharid = " + _dr["kontstokharid"]);

                    if (_ds1.Tables[0].Rows.Count > 0)
                    {
                        // Here dt drives both the file name and every timestamp inside the file,
                        // so a file's contents always match its name.
                        DateTime dt = DateTime.Now;
                        foreach (DataRow _drR1 in _ds1.Tables[0].Rows)
                        {
                            // One MIR file per result row; dt moves one second per row so file
                            // names stay distinct.
                            using (StreamWriter sw = File.CreateText(hedefdizin + @"\MIR_" + dt.ToString("yyMMdd_HHmmss") + ".EDI"))
                            {
                                koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                kodlarEdi.Add(_drR1["kontstokharid"].ToString());

                                sw.WriteLine("UNB+UNOA:2+" + _drR1["senderid2"] + "+CMA+" + dt.ToString("yyMMdd:HHmm") +
                                            "+" + dt.ToString("yyMMddHHmmss") + "00'");
                                sw.WriteLine("UNH+" + dt.ToString("yyyyMMddHHmm") + "+CODECO:D:00B:UN:SMDG20'");
                                sw.WriteLine("BGM+6++9'");
                                sw.WriteLine("TDT+20++1++CMA:172:20:+++:146:11::'");
                                sw.WriteLine("NAD+CA+CMA:160:20'");
                                // The EQD carries only the container number and the final 4, with
                                // no ISO or group code.
                                sw.WriteLine("EQD+CN+" + _drR1["konteynerno"] + "++++4'");
                                sw.WriteLine("DTM+7:" + dt.ToString("yyyyMMddHHmm") + ":203'");
                                sw.WriteLine("LOC+165+" + _drR1["poollocation"] + "+" + _drR1["currentpool"] + "'");
                                sw.WriteLine("TDT+1++3'");
                                sw.WriteLine("CNT+16:1'");
                                sw.WriteLine("UNT+10+" + dt.ToString("yyyyMMddHHmm") + "'");
                                sw.WriteLine("UNZ+1+" + dt.ToString("yyMMddHHmmss") + "00'");
                                sw.Close();

                                // After the loop dt is one second past the last file's stamp. For
                                // example, one row written at 10:00:00 leaves dt at 10:00:01, and
                                // that value is what kodsql records as the operation date.
                                dt = dt.AddSeconds(1);
                            }
                        }

                        // The SET clause stores the operasyon process code, the operation date and
                        // the current user. The user name has its single quotes doubled so it fits
                        // inside the SQL string literal.
                        kodsql = string.Format(@" kontharsureckodid = {0}, 
                                               tamirbakimedioperasyontarihi = '{1}',
                                               deguserkodu= '{2}', degzaman=now()",
                                               Convert.ToInt32(kontharsurecleri.operasyon),
                                               dt,
                                               (GenelStatic.ayarlar.kullanici + "").Replace("'", "''"));

                        // Both repair cases register their files under this same event id.
                        olayid = Convert.ToInt32(Bildirimler.olaylar.KonteynerEdiCma);
                    }
                    break;

                #endregion

                #region [ Tamir Bakımdan Çıkış EDI ]
                // Reads every movement row of the same active entry, highest service type id
                // first, so the order of the rows decides the order in which files are written.
                case 31:
                    DataSet _ds2 = new DataSet();
                    // The text is appended to raporsql, so it needs the alias s, a WHERE clause
                    // that accepts "and", and no ORDER BY of its own.
                    GenelStatic.myDBUtils.GetAsDS(_ds2, raporsql + " and s.aktifgirisid = " + _dr["aktifgirisid"]
                        + " order by s.nakhizmettipid desc");

                    if (_ds2.Tables[0].Rows.Count > 0)
                    {
                        // _dt is only the starting point; the files use later stamps derived from
                        // it.
                        DateTime _dt = DateTime.Now;
                        // Every file in this case is stamped at least one minute after the start.
                        // baseDt does not advance inside the loop, so every RWM file shares one
                        // stamp.
                        DateTime baseDt = _dt.AddMinutes(1);
                        foreach (DataRow _drR2 in _ds2.Tables[0].Rows)
                        {
                            // A row with the repair service type produces an RWM exit file; a row
                            // with any type other than the two tested here writes nothing.
                            if (Convert.ToInt32(_drR2["nakhizmettipid"]) == Convert.ToInt32(kontnakhizmettipleri.tamirbakim))
                            {
                                #region [ RWM EDI ]
                                // Like the MIR layout, the name and all timestamps come from a
                                // single value, baseDt, so the file's name and contents agree.
                                using (StreamWriter sw = File.CreateText(hedefdizin + @"\RWM_" + baseDt.ToString("yyMMdd_HHmmss") + ".EDI"))
                                {
                                    koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                    kodlarEdi.Add(_drR2["kontstokharid"].ToString());

                                    sw.WriteLine("UNB+UNOA:2+" + _drR2["senderid2"] + "+CMA+" + baseDt.ToString("yyMMdd:HHmm") +
                                                "+" + baseDt.ToString("yyMMddHHmmss") + "00'");
                                    sw.WriteLine("UNH+" + baseDt.ToString("yyyyMMddHHmm") + "+CODECO:D:00B:UN:SMDG20'");
                                    sw.WriteLine("BGM+7++9'");
                                    sw.WriteLine("NAD+CA+CMA:160:20'");
                                    sw.WriteLine("EQD+CN+" + _drR2["konteynerno"] + "++++4'");
                                    sw.WriteLine("RFF+BN:'");
                                    sw.WriteLine("DTM+7:" + baseDt.ToString("yyyyMMddHHmm") + ":203'");
                                    sw.WriteLine("LOC+165+" + _drR2["poollocation"] + "+" + _drR2["currentpool"] + "'");
                                    sw.WriteLine("TDT+1++3'");
                                    sw.WriteLine("CNT+16:1'");
                                    sw.WriteLine("UNT+10+" + baseDt.ToString("yyyyMMddHHmm") + "'");
                                    sw.WriteLine("UNZ+1+" + baseDt.ToString("yyMMddHHmmss") + "00'");
                                    sw.Close();
                                }
                                #endregion
                            }

                            // An empty-entry row produces a MEA file stamped one minute after the
                            // RWM stamp. For example, a start at 10:00:00 gives RWM at 10:01:00
                            // and MEA at 10:02:00.
                            if (Convert.ToInt32(_drR2["nakhizmettipid"]) == Convert.ToInt32(kontnakhizmettipleri.bosgiris))
                            {
                                #region [ MEA EDI ]
                                // The extra minute keeps the MEA stamp after the RWM stamp in the
                                // same run, whatever order the rows arrive in.
                                DateTime baseDt1 = baseDt.AddMinutes(1);

                                using (StreamWriter sw = File.CreateText(hedefdizin + @"\MEA_" + baseDt1.ToString("yyMMdd_HHmmss") + ".EDI"))
                                {
                                    koddosyayollari.Add(((FileStream)sw.BaseStream).Name.ToString());
                                    kodlarEdi.Add(_drR2["kontstokharid"].ToString());

                                    sw.WriteLine("UNB+UNOA:2+" + _drR2["senderid2"] + "+CMA+" + baseDt1.ToString("yyMMdd:HHmm") +
                                                "+" + baseDt1.ToString("yyMMddHHmmss") + "00'");
                                    sw.WriteLine("UNH+" + baseDt1.ToString("yyyyMMddHHmm") + "+CODECO:D:00B:UN:SMDG20'");
                                    sw.WriteLine("BGM+109+" + baseDt1.ToString("yyyyMMddHHmm") + "+9+AB'");

                                    sw.WriteLine("TDT+20++1++CMA:172:20:+++:146:ZZZ::'");
                                    sw.WriteLine("NAD+MS+" + _drR2["senderid"] + ":160:20'");
                                    sw.WriteLine("EQD+CN+" + _drR2["konteynerno"] + "+" + MyFunctions.Coalesce(_drR2["isocode"].ToString(), "") + ":102:5+2++4'");
                                    sw.WriteLine("DTM+7:" + baseDt1.ToString("yyyMMddHHmm") + ":203'");
                                    sw.WriteLine("LOC+165+" + _drR2["poollocation"] + ":139:6+" + _drR2["currentpool"] + "'");
                                    sw.WriteLine("MEA+AAE+AAL+KGM:'");
                                    sw.WriteLine("CNT+16:1'");
                                    sw.WriteLine("UNT+10+" + baseDt1.ToString("yyyyMMddHHmm") + "'");
                                    sw.WriteLine("UNZ+1+" + baseDt1.ToString("yyMMddHHmmss") + "00'");
                                    sw.Close();
                                }
                                #endregion
                            }
                        }

                        // Besides closing the process and storing the close date (baseDt), this
                        // clause also sets edikontrol = 1, which the entry case does not.
                        kodsql = string.Format(@" edikontrol = 1, kontharsureckodid = {0}, 
                                               tamirbakimedikapanditarihi = '{1}',
                                               deguserkodu= '{2}', degzaman=now()",
                                                Convert.ToInt32(kontharsurecleri.kapatildi),
                                                baseDt,
                                                (GenelStatic.ayarlar.kullanici + "").Replace("'", "''"));

                        // Registered under the same event id as the repair-entry case.
                        olayid = Convert.ToInt32(Bildirimler.olaylar.KonteynerEdiCma);

                        // The container is made active and set to the normal status here. This
                        // happens before kontedimail, so it holds even when registration later
                        // fails and the movement rows stay unflagged.
                        prj1.MyDBUtils.execSQL(string.Format(@"update kont_konteyner set aktif = 1, 
                                                          kontdurumid={0} where konteynerid= {1}",
                        Convert.ToInt32(kontdurumlari.normal), Convert.ToInt32(_dr["konteynerid"])), cnn);
                    }
                    break;
                #endregion
            }

            // All three must be set, so a case that wrote no file, or an unmatched
            // kontacentaraporindid, leads to neither registration nor update.
            if (koddosyayollari.Count > 0 && kodsql != null && olayid > 0)
            {
                // Files are registered under olayid; only a positive result goes on to the
                // movement update.
                if (kontedimail(olayid, koddosyayollari.ToArray(), cnn) > 0)
                {
                    // Ids are joined for the array literal, for example "101,102".
                    string x = string.Join(",", kodlarEdi.ToArray());

                    // The filter nakhizmettipid = tamirbakim limits the update to repair rows. In
                    // case 31 an empty-entry row's id is in the list and its MEA file is
                    // registered, but that row is not updated by this statement.
                    GenelStatic.myDBUtils.execSQL(
                        string.Format(@"update kont_stok_har set {0} 
                                                                        where kontstokharid = ANY(array[{1}])
                                                                        and nakhizmettipid = {2}",
                                                                            kodsql,
                                                                            x,
                                                                            Convert.ToInt32(kontnakhizmettipleri.tamirbakim)
                        ));

                    koddosyayollari.Clear();
                    kodlarEdi.Clear();
                    kodsql = null;
                    olayid = -1;
                }
            }
        }
    }
}
