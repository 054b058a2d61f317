/*
 * Reads the TOPLU_ISLEM_ special-permission codes for the current user and sets the stock-code
 * merge flag from them. The group filter sits in the WHERE clause after the join, and the default
 * columns are not read. The flag is therefore either 0 or the highest yetki1 among the remaining
 * rows.
 */
using System;
using System.Linq;
using static prj1.utils.Genel;
using prj1;
using Npgsql;
using System.Data;
namespace MeldeVik.utils
{
    public class ClsTopluIslemYetkileri
    {
        // toplu islemler
        //stok kodu birleştirme
        public int STOK_KODU_BIRLESTIRME;


        public ClsTopluIslemYetkileri(NpgsqlConnection conn)
        {
            // A null connection argument falls back to the shared connection.
            NpgsqlConnection conn2 = null;
            if (conn != null) conn2 = conn;
            if (conn2 == null) conn2 = GenelStatic.myDBUtils.GetConn();


            DataTable mDt =
                MyDBUtils.GetAsTable(
                    @"SELECT k.guvenozelyetkikodu, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                WHERE k.guvenozelyetkikodu like ('TOPLU_ISLEM_%' ) 
                and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)",
                    conn2, GenelStatic.ayarlar.kullanici);





            //STOK_KODU_BIRLESTIRME
            if (mDt.Select("guvenozelyetkikodu = 'TOPLU_ISLEM_STOK' ").Length == 0)
            {
                // Without a TOPLU_ISLEM_STOK row, the merge flag is 0.
                STOK_KODU_BIRLESTIRME = 0;
            }
            else
            {
                object xTemp;
                // The field is filled from code TOPLU_ISLEM_STOK, whose name differs from the
                // field's; groups at 0 and 1 give 1.
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'TOPLU_ISLEM_STOK'");
                STOK_KODU_BIRLESTIRME = Convert.ToInt32(xTemp);
            }
        }
    }
}
