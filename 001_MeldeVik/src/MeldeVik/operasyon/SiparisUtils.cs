/*
 * Holds order helpers: an enum of edit-permission levels, cargo insurance premium calculations and
 * printing of a spot contract for a single order. SpotSozlesmeYazdir asks for a printer and reads
 * a text template. It fills the template's {b.column} and {tarih} placeholders from an order query
 * and sends the text raw to the chosen printer. The insurance methods are plain arithmetic on the
 * cargo value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MeldeVik.utils;
using prj1.utils;
using static prj1.utils.Genel;
using Npgsql;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Drawing.Printing;
using MeldeVik.Print;

namespace MeldeVik.operasyon
{
    public class SiparisUtils
    {
        // Siparis de yapılacak değişiklikler için yetki durumu
        public enum FaturaBigliDegistirmeYetki
        {
            /// <summary>
            /// No member has the value 2, so casting 2 to this enum gives an unnamed value.
            /// </summary>
            Yetkisiz = 0,
            KisitliYetkili = 1, 
            FiyatDisiBilgiDegistirme = 3,
            TamYetki = 4 // hepsini yapabilir
        }


        #region sigorta

        /// <summary>
        /// Yük bedelinden sigortaprimi hesaplama orani
        /// </summary>
        public static decimal SigortaPrimOrani(decimal yukBedeli)
        {
            // The rate drops once the value reaches 200000. For example, 100000 gives 100000 ×
            // 0.0007 = 70, and 200000 gives 200000 × 0.0002 = 40.
            if (yukBedeli < 200000)
                return (decimal)0.0007;
            else
                return (decimal)0.0002;

        }

        /// <summary>
        /// Yük bedelinden sigortaprimi hesaplama 
        /// </summary>
        public static decimal SigortaPrimiHes(decimal yukBedeli)
        {
            return yukBedeli * SigortaPrimOrani(yukBedeli);
        }

        /// <summary>
        /// Yük bedelinden müşteri sigorta primi hesaplama orani
        /// </summary>
        public static decimal MusteriSigortaOrani(decimal yukBedeli)
        {
            
                // Returns the same rate whatever the cargo value; for example, 100000 gives a
                // premium of 30.
                return (decimal)0.0003;
            

        }

        /// <summary>
        /// Yük bedelinden müşteri sigorta primi hesaplama 
        /// </summary>
        public static decimal MusteriSigortaHes(decimal yukBedeli)
        {
            return yukBedeli * MusteriSigortaOrani(yukBedeli);
        }


        #endregion

        /// <summary>
        /// Returns -1 if the print dialog is cancelled and 0 otherwise, including when the query
        /// finds no row and nothing is printed.
        /// </summary>
        public static int SpotSozlesmeYazdir(int siparisId)
        {
            // Belirtilen yazıcıya yollar
            string sExportFilePath = "";
            // A relative path, so the template is read from the process's current working
            // directory.
            string appPath = "sSiparisSozlesme.txt";
            List<string> trimRows = new List<string>();
            // Placeholders in the template have the form {b.column}, where column must be a column
            // of the query below, or the form {tarih}.
            string varName = "{",  
                endDil= "}",
                v = "b";

            
            int satirAdeti, satirCount;

            // This default is always replaced by the printer chosen in the dialog, because a
            // cancelled dialog returns before the name is used.
            string printerName = "OKI ML5720(Turkish)";

            PrintDialog drucken = new PrintDialog();
            PrintDocument pd = new PrintDocument();
            pd.DocumentName = "Print Document";
            drucken.Document = pd;
            drucken.AllowSelection = true;
            drucken.AllowSomePages = true;

            if (drucken.ShowDialog() != DialogResult.OK)
                return -1;

            printerName = drucken.PrinterSettings.PrinterName;

            #region file reader
            // Encoding.Default reads the template in the system's default code page.
            using (TextReader tr = new StreamReader(appPath, System.Text.Encoding.Default))
            {
                while (tr.Peek() >= 0)
                {
                    trimRows.Add(tr.ReadLine());
                }
            }
            #endregion
            // Hepsi uzerinden don

            satirAdeti = 1;

            string sql;
            sql = @"select s.siparisid, s.faturasirketadi,
	                s.tasiyicisirketadi,  m.hesapkartadi musterihesapkartadi,
                    s.yukagirligi, s.musteriirsaliyeno,
                    s.aracplaka, s.romorkplaka,
                    ac.araccinsadi,
                    s.varisyerisipariskonumadi, 
                    COALESCE(s.yuklemeyeriiladi,'') || ' ' || COALESCE(s.yuklemeyeriilceadi,'') || ' ' || COALESCE(s.yuklemeyerisipariskonumadi,'') yuklemeyeri,
                    COALESCE(s.varisyeriiladi,'') || ' ' || COALESCE(s.varisyeriilceadi,'') || ' ' || COALESCE(s.varisyerisipariskonumadi,'') varisyeri,
                    s.sg_yukbedeli, s.odenecektutartl, null::text yaziile, mc.adi malcinsi
                from v_siparis_list s
                left join hesap_kartlari td on td.hesapkartkodu = s.tasiyicisirketid
                left join hesap_kartlari m on s.musterikartkodu = m.hesapkartkodu
                left join araclar a on s.aracid = a.aracid
                left join arac_cinsleri ac on ac.araccinsid = a.araccinsid                
                left join siparis_kont_mal_cinsleri mc on mc.kontmalcinsid = s.kon_kontmalcinsid
                where siparisid = " + siparisId +
                    @"
                 -- and s.aracmulkiyet = 20
                    ";

            // The order id is an int, so it is concatenated into the WHERE clause as digits.
            DataTable dt = GenelStatic.myDBUtils.GetAsTable(sql);;

            satirCount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                string yaziily ;
                // The amount is written in words together with its fractional part.
                yaziily = MyFunctions.sayioku(Convert.ToDouble( dr["odenecektutartl"]),
                    GenelStatic.ayarlar.fatura.ANA_PB,
                    GenelStatic.ayarlar.fatura.ALT_PB, 2);

                // The yaziile column is selected as a null text column only so that the filled-in
                // words can be stored in the row and reached as {b.yaziile}.
                dr["yaziile"] = yaziily;


                int eklenecekfark = 0;
                foreach (string s in trimRows)
                {
                    // The shift is reset for each template line, because positions are counted
                    // within that line.
                    eklenecekfark = 0;
                    string s2 = s;
                    string ogr = s;
                    // s2 is the untouched template line used only to find braces, and ogr is the
                    // output line being rewritten. Each found brace pair is blanked in s2 at the
                    // end of the loop, so the next IndexOf finds the next placeholder.
                    while (s2.IndexOf(varName) >= 0)
                    {
                        int scBas = s2.IndexOf(varName);
                        int scBit = s2.IndexOf(endDil);
                        if (s2.IndexOf(varName) < 0)
                            break;
                        string str = s2.Substring(scBas + 1, scBit - scBas - 1);
                        if (str.StartsWith(v + "."))
                        {

                            int point = str.IndexOf(v + ".");
                            str = str.Substring(point + v.Length + 1);

                            string gidecek = Convert.ToString(dr[str.Trim()]);
                            // If the value would run past the end of the template line, the line
                            // is cut after the value. The text after the placeholder is dropped
                            // instead of shifted.
                            if (scBas + gidecek.Length + eklenecekfark + 1 > ogr.Length)
                            {
                                int len;
                                if (scBas + eklenecekfark < ogr.Length)
                                    len = scBas + eklenecekfark;
                                else
                                {
                                    ogr += " ";
                                    len = ogr.Length - 1;
                                }
                                ogr = ogr.Substring(0, len) + gidecek;
                            }
                            else
                                ogr = ogr.Substring(0, scBas + eklenecekfark) + gidecek + ogr.Substring(scBit + eklenecekfark + 1);

                            // The placeholder is scBit - scBas + 1 characters long, so the shift
                            // grows by the value length minus that. For example, {b.aracplaka} at
                            // positions 4 to 16 is 13 characters long; a 7-character plate gives 7
                            // - 1 - 12 = -6.
                            eklenecekfark += gidecek.Length - 1 - (scBit - scBas);

                        }

                        else if (str == "tarih")
                        {
                            // The current date in the short date format of the current culture.
                            string gidecek = DateTime.Now.ToString("d");
                            if (scBas + gidecek.Length + eklenecekfark + 1 > ogr.Length)
                                ogr = ogr.Substring(0, scBas + eklenecekfark) + gidecek;
                            else
                                ogr = ogr.Substring(0, scBas + eklenecekfark) + gidecek + ogr.Substring(scBit + eklenecekfark + 1);
                            eklenecekfark += gidecek.Length - 1 - scBit + scBas;

                        }
                        // Any other placeholder stays in the output as written. Only its braces
                        // are blanked in s2, so the loop moves on.
                        StringBuilder markier = new StringBuilder(s2);
                        markier[scBas] = ' ';
                        markier[scBit] = ' ';
                        s2 = markier.ToString();
                    }
                    // Each output line ends with the two characters "\n\r" in that order.
                    sExportFilePath += ogr + "\n\r";
                }


                satirCount++;
                // satirAdeti is 1, so a form feed follows the first row's text.
                if (satirCount == satirAdeti)
                    sExportFilePath += "\f"; // page

                RawPrinterHelper.SendStringToPrinter(printerName, sExportFilePath, -1);
            }

            return 0;        
        }
    }
}
