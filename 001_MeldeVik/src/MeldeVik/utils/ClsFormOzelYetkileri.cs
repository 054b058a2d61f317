/*
 * Works out the current user's FORM_SALT_OKUMA permission from the FORM_ special-permission codes.
 * The query left-joins each code to the rows of the user's groups, with the group filter inside
 * the join, so a code that no group defines still comes back once with a null ykod. A missing code
 * gives 0, a null ykod gives the code default, and otherwise the highest yetki1 across the user's
 * groups is used.
 */
using System;
using System.Linq;
using static prj1.utils.Genel;
using prj1;
using Npgsql;
using System.Data;
namespace MeldeVik.utils
{
    public class ClsFormOzelYetkileri
    {

        // tüm formlarda salt okuma yetkisi
        public int FORM_SALT_OKUMA;




        public ClsFormOzelYetkileri(NpgsqlConnection conn)
        {
            // A non-null connection is used as given; only a null argument falls back to the
            // shared connection from GenelStatic.
            NpgsqlConnection conn2 = null;
            if (conn != null) conn2 = conn;
            if (conn2==null) conn2 = GenelStatic.myDBUtils.GetConn();
            DataTable mDt = MyDBUtils.GetAsTable(
            @"SELECT k.guvenozelyetkikodu kkod, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                and y.kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)
            WHERE k.guvenozelyetkikodu like ('FORM_%' )"
            ,conn2,GenelStatic.ayarlar.kullanici);


            
            DataRow[] dr = mDt.Select("kkod = 'FORM_SALT_OKUMA'");
            if (dr.Length>0){
                DataRow drx = dr[0];
                // A null ykod takes the code's default from defyetki1 instead of group values.
                if (Convert.IsDBNull(drx["ykod"])){ //varsayılanı kullan
                   FORM_SALT_OKUMA = Convert.ToInt32(drx["defyetki1"]);
                }else{ // daha önce defineedilmiş
                    // Checking only the first row is enough, because every joined group row has a
                    // non-null ykod; with two groups at 0 and 1, Max gives 1.
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'FORM_SALT_OKUMA'");
                    FORM_SALT_OKUMA = Convert.ToInt32(xTemp);
                }

            }else{
                FORM_SALT_OKUMA = 0;
            }


            
       }
    }
}
