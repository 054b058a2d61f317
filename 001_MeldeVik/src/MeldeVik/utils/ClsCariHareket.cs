/*
 * Loads, for the user in GenelStatic.ayarlar.kullanici, the levels of the guven_ozel_yetki_kodlari
 * codes that start with FATURA_ODEME_, and keeps them in three integer fields. The constructor
 * joins each code to the group values of every group the user belongs to and keeps the highest
 * level found.
 */
using System;
using Npgsql;
using prj1;
using System.Data;

namespace MeldeVik.utils
{
    public class ClsCariHareket
    {

        public int FATURA_ODEME_TALEP_KASA;
        public int FATURA_ODEME_TALEP_BANKA;
        public int FATURA_ODEME_DURUM_DEG;
        
        /// <summary>
        /// A non-null conn is used as given; a null conn falls back to
        /// GenelStatic.myDBUtils.GetConn().
        /// </summary>
        public ClsCariHareket(NpgsqlConnection conn)
        {
            NpgsqlConnection mconn = null;
            if (conn != null)
            {
                mconn = conn;
            }
            if(mconn == null)
            {
                mconn = prj1.utils.Genel.GenelStatic.myDBUtils.GetConn();
            }
            
            // The user name is bound to :p1. yetki1 and yetki2 in the result are the group
            // columns; the code's own columns come back under the def aliases and are not read
            // below.
            DataTable yt = MyDBUtils.GetAsTable(@"SELECT k.guvenozelyetkikodu, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                WHERE k.guvenozelyetkikodu like ('FATURA_ODEME_%' ) 
                and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)",mconn,new string[]{prj1.utils.Genel.GenelStatic.ayarlar.kullanici});
            // A code with no row for the user's groups gives level 0.
            if (yt.Select("guvenozelyetkikodu = 'FATURA_ODEME_TALEP' ").Length == 0)
            {
                FATURA_ODEME_TALEP_KASA = 0;
                FATURA_ODEME_TALEP_BANKA = 0;
            }
            else
            {
                // Compute takes the maximum over all matching rows. For example, a user in two
                // groups with yetki1 of 1 and 2 gets FATURA_ODEME_TALEP_KASA = 2, and yetki2 gives
                // the BANKA value the same way.
                Object obj = yt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'FATURA_ODEME_TALEP'");
                FATURA_ODEME_TALEP_KASA = System.Convert.ToInt32(obj);
                obj = yt.Compute("Max(yetki2)", "guvenozelyetkikodu = 'FATURA_ODEME_TALEP'");
                FATURA_ODEME_TALEP_BANKA = System.Convert.ToInt32(obj);
            }
            if (yt.Select("guvenozelyetkikodu = 'FATURA_ODEME_DURUM' ").Length == 0)
            {
                FATURA_ODEME_DURUM_DEG = 0;
            }
            else
            {
                Object obj = yt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'FATURA_ODEME_DURUM'");
                FATURA_ODEME_DURUM_DEG = System.Convert.ToInt32(obj);
            }
        }
    }

}
