/*
 * Returns a user's permission for a report: 0 when the report code is unknown, and 1 when its
 * defyetki is 1. Otherwise it returns the highest yetki among the user's groups for that report,
 * or 0 through coalesce when no group grants one; null codes are sent as empty strings.
 */
using System;
using System.Linq;
using Npgsql;
using System.Data;
using prj1;

namespace MeldeVik.utils
{
    public class Rapor
    {
        public static int RaporYetkiKontrol(string raporKodu, string kullanici, NpgsqlConnection cnn)
        {

            DataTable dt = MyDBUtils.GetAsTable(string.Format(@"select r.defyetki, (select coalesce(max(yetki),0) from rapor_kull_grup_yetki y 
                    where y.kullgrupid in (select kullgrupid from kull_grup_ind ind where ind.userkodu = {1} ) 
                    and y.raporkodu = {0}) yetki
                     from raporlar r
                    where r.raporkodu = {0}
                        ", prj1.utils.MyFunctions.SQLEscapeText(raporKodu ?? "", 1), prj1.utils.MyFunctions.SQLEscapeText(kullanici ?? "", 1)), cnn);

            if (dt.Rows.Count == 0) return 0; //bu rapor yok

            DataRow dr = dt.Rows[0];

            //Defaultta Yetkisi Varsa
            if (Convert.ToInt32(dr[0]) == 1)
                return 1; // Kesinlikle Sorgululabilinir

            return Convert.ToInt32(dr[1]);
        }

    }
}
