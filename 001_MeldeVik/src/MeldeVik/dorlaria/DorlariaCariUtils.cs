/*
 * Looks up accounts and balances in a company's Dorlaria SQL Server database from a local
 * accounting code and currency. GetDorlariaHesapBilgi picks the company connection and searches
 * either the three cari code/currency pairs or the kasa rows, returning a DorlariaHesapBilgi. The
 * cha_ methods of that result turn its account type into the values a Dorlaria movement row uses.
 * GetDorlariaCariBakiye asks a Dorlaria SQL function for a cari balance and rounds it.
 */
using Npgsql;
using prj1;
using prj1.utils;
using static prj1.utils.Sabitler.Muhasebe;
using System;
using System.Data;
using System.Data.SqlClient;
using static MeldeVik.dorlaria.DorlariaUtils;

namespace MeldeVik.dorlaria
{
    public class DorlariaCariUtils
    {
        /// <summary>
        /// Dorlaria-side match for an account. sira tells which code/currency pair matched: 1, 2 or 3
        /// for the three cari pairs, and 0 for a kasa. cari_RECno is -1 for kasa.
        /// </summary>
        public class DorlariaHesapBilgi
        {
            public int cari_RECno;
            public int sira;
            public DorlariaParaBirimleri cari_doviz_cinsi;
            /// <summary>
            /// Holds the code passed to the lookup, not a value read back from the row, so it is
            /// the same whichever pair matched.
            /// </summary>
            public string cari_muh_kod;
            /// <summary>
            /// Read from the row only for cari matches; a kasa result leaves it at its default
            /// false.
            /// </summary>
            public bool cari_cari_kilitli_flg;
            public HesapTipleri muhHesapTipi;

            /// <summary>
            /// Gives "0" for cari and "1" for kasa, so for kasa it differs from cha_cari_cinsi,
            /// which gives "4"; other account kinds give null.
            /// </summary>
            public string cha_tpoz()
            {
                if (muhHesapTipi == HesapTipleri.cari)
                {
                    return "0";
                }
                else if (muhHesapTipi == HesapTipleri.kasa)
                {
                    return "1";
                }
                return null;
            }
            /// <summary>
            /// Gives "0" for cari and "4" for kasa, matching LandatraHesapTipi, and null for other
            /// kinds.
            /// </summary>
            public string cha_cari_cinsi()
            {
                if (muhHesapTipi == HesapTipleri.cari)
                {
                    return "0";
                }
                else if (muhHesapTipi == HesapTipleri.kasa)
                {
                    return "4";
                }
                return null;
            }
            /// <summary>
            /// For cari it returns the matched accounting code, for kasa an empty string, and null
            /// for other kinds, so an unsupported kind can be told apart from a kasa.
            /// </summary>
            public string cha_ciro_cari_kodu()
            {
                if (muhHesapTipi == HesapTipleri.cari)
                {
                    return cari_muh_kod;
                }
                else if (muhHesapTipi == HesapTipleri.kasa)
                {
                    return "";
                }
                return null;
            }
        }

        /// <summary>
        /// Always searches cari accounts, through the connection held by genel.
        /// </summary>
        public static DorlariaHesapBilgi GetDorlariaHesapBilgi(Genel genel, int sirket, string parabirimi, string muhasebeKodu)
        {
            return GetDorlariaHesapBilgi(genel.myDBUtils.GetConn(), sirket, parabirimi, muhasebeKodu, HesapTipleri.cari);
        }

        public static DorlariaHesapBilgi GetDorlariaHesapBilgi(NpgsqlConnection conn, int sirket, string parabirimi, string muhasebeKodu, HesapTipleri hesapTipi)
        {
            SqlConnection dorlariaConn = GetDorlariaSirketConnection(sirket, conn);
            // These two are called before any query, since every query below reads
            // HDorlariaVeriTabanlari[sirket] and HDorlariaParaBirimleri[parabirimi].
            GetHashHDorlariaVeriTabanlari(conn);
            GetHashHDorlariaParaBirimleri(conn);
            DataTable dt = null;

            if (hesapTipi == HesapTipleri.cari)
            {
                // The three pairs are tried in order and each needs exactly one matching row; zero
                // or several rows fall through to the next pair. For example, a code found twice
                // on the first pair and once on the second gives sira 2; with no pair matching
                // exactly once the method returns null.
                dt = MsSQLGetAsTable($@"select * 
                        from {HDorlariaVeriTabanlari[sirket]}.dbo.CARI_HESAPLAR
                        WHERE cari_muh_kod = {MyFunctions.SQLEscapeText(muhasebeKodu)}
                        and cari_doviz_cinsi = {HDorlariaParaBirimleri[parabirimi]} ", dorlariaConn);
                if (dt.Rows.Count == 1)
                {
                    DataRow r = dt.Rows[0];
                    return new DorlariaHesapBilgi()
                    {
                        cari_doviz_cinsi = (DorlariaParaBirimleri)HDorlariaParaBirimleri[parabirimi],
                        cari_muh_kod = muhasebeKodu,
                        sira = 1,
                        cari_RECno = Convert.ToInt32(r["cari_RECno"]),
                        muhHesapTipi = hesapTipi,
                        cari_cari_kilitli_flg = Convert.ToBoolean(r["cari_cari_kilitli_flg"]),
                    };
                }

                dt = MsSQLGetAsTable($@"select * 
                            from {HDorlariaVeriTabanlari[sirket]}.dbo.CARI_HESAPLAR
                            WHERE cari_muh_kod1 = {MyFunctions.SQLEscapeText(muhasebeKodu)}
                            and cari_doviz_cinsi1 = {HDorlariaParaBirimleri[parabirimi]} ", dorlariaConn);
                if (dt.Rows.Count == 1)
                {
                    DataRow r = dt.Rows[0];
                    return new DorlariaHesapBilgi()
                    {
                        cari_doviz_cinsi = (DorlariaParaBirimleri)HDorlariaParaBirimleri[parabirimi],
                        cari_muh_kod = muhasebeKodu,
                        sira = 2,
                        cari_RECno = Convert.ToInt32(r["cari_RECno"]),
                        muhHesapTipi = hesapTipi,
                        cari_cari_kilitli_flg = Convert.ToBoolean(r["cari_cari_kilitli_flg"]),
                    };
                }

                dt = MsSQLGetAsTable($@"select * 
                                                from {HDorlariaVeriTabanlari[sirket]}.dbo.CARI_HESAPLAR
                                                WHERE cari_muh_kod2 = {MyFunctions.SQLEscapeText(muhasebeKodu)}
                                                and cari_doviz_cinsi2 = {HDorlariaParaBirimleri[parabirimi]} ", dorlariaConn);
                if (dt.Rows.Count == 1)
                {
                    DataRow r = dt.Rows[0];
                    return new DorlariaHesapBilgi()
                    {
                        cari_doviz_cinsi = (DorlariaParaBirimleri)HDorlariaParaBirimleri[parabirimi],
                        cari_muh_kod = muhasebeKodu,
                        sira = 3,
                        cari_RECno = Convert.ToInt32(r["cari_RECno"]),
                        muhHesapTipi = hesapTipi,
                        cari_cari_kilitli_flg = Convert.ToBoolean(r["cari_cari_kilitli_flg"]),
                    };
                }

                return null;
            }
            else if (hesapTipi == HesapTipleri.kasa)
            {
                // Only kasa rows with kas_tip = 0 are searched, and exactly one must match; there
                // is no cari record, so the result has sira 0 and cari_RECno -1.
                dt = MsSQLGetAsTable($@"select * 
                        from {HDorlariaVeriTabanlari[sirket]}.dbo.KASALAR
                        WHERE kas_tip = 0 
                            and kas_muh_kod = {MyFunctions.SQLEscapeText(muhasebeKodu)}
                            and kas_doviz_cinsi = {HDorlariaParaBirimleri[parabirimi]} ", dorlariaConn);
                if (dt.Rows.Count == 1)
                {
                    DataRow r = dt.Rows[0];
                    return new DorlariaHesapBilgi()
                    {
                        cari_doviz_cinsi = (DorlariaParaBirimleri)HDorlariaParaBirimleri[parabirimi],
                        cari_muh_kod = muhasebeKodu,
                        sira = 0,
                        cari_RECno = -1,
                        muhHesapTipi = hesapTipi
                    };
                }
            }
            // Reached for a kasa without exactly one match and for any other account kind, such as
            // banka, which is never queried.
            return null;
        }

        /// <summary>
        /// Returns null when no CARI_HESAPLAR row has cari_kod equal to muhasebeKodu; here the code
        /// is compared with cari_kod, not with the cari_muh_kod columns.
        /// </summary>
        public static Decimal? GetDorlariaCariBakiye(Genel genel, int sirket, int caricinsi, string muhasebeKodu)
        {
            NpgsqlConnection conn = genel.myDBUtils.GetConn();
            SqlConnection dorlariaConn = GetDorlariaSirketConnection(sirket, conn);
            DataTable dt = null;

            // The function result is negated and taken as of the current local time; for example
            // 1234.567 becomes -1234.567 and is rounded below to -1234.57.
            dt = MsSQLGetAsTable($@"SELECT dbo.fn_CariHesapAnaDovizBakiye('',{caricinsi}, {MyFunctions.SQLEscapeText(muhasebeKodu)},'','',NULL,NULL,{MyFunctions.SQLTarihSaat(DateTime.Now, 1, "null", 0)},0) * -1 as bakiye
                                      FROM {HDorlariaVeriTabanlari[sirket]}.dbo.CARI_HESAPLAR WHERE cari_kod = {MyFunctions.SQLEscapeText(muhasebeKodu)}", dorlariaConn);

            if (dt.Rows.Count > 0)
            {
                // Only the first row is read; a NULL from the function arrives as DBNull, which
                // Convert.ToDecimal does not accept.
                return Math.Round(Convert.ToDecimal(dt.Rows[0]["bakiye"]),2);
            }

            return null;
        }
    }
}
