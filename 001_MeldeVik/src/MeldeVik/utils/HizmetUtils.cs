/*
 * Looks up hizmet records. One method loads a single hizmetler row into a HizmetBilgi holder, and
 * the other resolves a dorlaria code to a hizmetid, first through the company's mapping table and
 * then by matching hizmetkodu directly.
 */
using NpgsqlTypes;
using Npgsql;
using System;
using System.Data;
using static prj1.utils.Genel;
using prj1;
using prj1.utils;

namespace MeldeVik.utils
{
    public class HizmetUtils
    {
        /// <summary>
        /// Plain data holder filled by HizmetBilgiAl, with one field per selected column.
        /// </summary>
        public class HizmetBilgi
        {
            public int hizmetId;
            public string hizmetKodu;
            public string hizmetAdi;
            public decimal kdvOrani;
            public decimal otvOrani;
            public int hizmetKategoriId;
            public int aktif;
            public int birimId;
            public int hzmKasaTipId;//harmanlama
        }

        /// <summary>
        /// Returns null when no hizmetler row has this id, so callers must check the result.
        /// hizmetId is an int, so the interpolated SQL carries only its digits, and only the first
        /// returned row is read.
        /// </summary>
        public static HizmetBilgi HizmetBilgiAl(int hizmetId, NpgsqlConnection conn)
        {
            DataTable dtHizmet = MyDBUtils.GetAsTable($@"select h.hizmetid, h.hizmetkodu, h.hizmetadi, h.kdvorani, h.otvorani, 
                                h.hzmkategoriid, h.aktif, h.birimid, hzmkasatipid
                                 from hizmetler h where h.hizmetid = {hizmetId}", conn);
            if (dtHizmet.Rows.Count == 0)
            {
                return null;
            }
            DataRow hizmetRow = dtHizmet.Rows[0];
            HizmetBilgi hizmet = new HizmetBilgi()
            {
                hizmetId = hizmetRow["hizmetid"].TamSayiOlarak(),
                hizmetKodu = Convert.ToString(hizmetRow["hizmetkodu"]),
                hizmetAdi = Convert.ToString(hizmetRow["hizmetadi"]),
                kdvOrani = hizmetRow["kdvorani"].OndalikSayiOlarak(),
                otvOrani = hizmetRow["otvorani"].OndalikSayiOlarak(),
                hizmetKategoriId = hizmetRow["hzmkategoriid"].TamSayiOlarak(),
                aktif = hizmetRow["aktif"].TamSayiOlarak(),
                birimId = hizmetRow["birimid"].TamSayiOlarak(),
                hzmKasaTipId = hizmetRow["hzmkasatipid"].TamSayiOlarak()
            };
            return hizmet;
        }

        /// <summary>
        /// Returns the hizmetid mapped to dorlariaKodu for company sirket. If there is no mapping,
        /// it falls back to a hizmetler row whose hizmetkodu equals the code, and that fallback
        /// query has no sirket condition. Returns -1 when neither query finds a row, and the first
        /// row wins when several match.
        /// </summary>
        public static int DorlariaKodundanHizmetIdBul(int sirket, string dorlariaKodu, NpgsqlConnection pgConn)
        {
            DataTable dtHizmet = MyDBUtils.GetAsTable($@"select hizmetid from                                 
                    dorlaria.dorlaria_hizmet_hesaplari  h
                    where h.sirket = {sirket}
                    and hiz_kod = {MyFunctions.SQLEscapeText(dorlariaKodu, 1)}", pgConn);

            if (dtHizmet.Rows.Count == 0)
            {
                // For example, company 3 with no mapping row for code 'X' reaches this query, and
                // a hizmetler row with hizmetkodu 'X' then supplies the id.
                dtHizmet = MyDBUtils.GetAsTable($@"SELECT hizmetid from hizmetler 
                                                where hizmetkodu = {MyFunctions.SQLEscapeText(dorlariaKodu, 1)}", pgConn);
            }
            if (dtHizmet.Rows.Count == 0)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(dtHizmet.Rows[0][0]);
            }
        }
    }
}
