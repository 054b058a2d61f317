/*
 * Turns the current user's purchasing (SATIN_ALMA_) special permissions into integer flags,
 * several of which come from different yetki columns of one code. The query left-joins each code
 * to the rows of the user's groups, with the group filter inside the join. As a result every
 * defined code appears at least once, with a null ykod when none of the user's groups sets it. The
 * same query runs three times into mDt. Each block below reads the most recently fetched table,
 * picks the code's rows with Select, and then either copies the defaults from the first row or
 * takes column maxima with Compute.
 */
using System;
using System.Linq;
using static prj1.utils.Genel;
using prj1;
using Npgsql;
using System.Data;
namespace MeldeVik.utils
{
    public class ClsSatinAlmaOzelYetkileri
    {

        // STA Onaylama yetkisi
        public int SATIN_ALMA_STA_ONAY;

        // STA Onaylama İptal yetkisi
        public int SATIN_ALMA_STA_ONAY_IPTAL;

        // Talep (sipariş) onaylama iptal - depo özelinde toplu sipariş
        public int SATIN_ALMA_TALEP_DEP_ONAY;

        // Talep (sipariş) onaylama iptal - depo özelinde toplu sipariş iptal
        public int SATIN_ALMA_TALEP_DEP_ONAY_IPTAL;

        // Talep (sipariş) onaylama iptal - tüm depolarda toplu sipariş
        public int SATIN_ALMA_TALEP_TUM_DEP_ONAY;

        // Talep (sipariş) onaylama iptal - tüm depolarda toplu sipariş iptal
        public int SATIN_ALMA_TALEP_TUM_DEP_ONAY_IPTAL;

        // STA sipariş kabul yetkisi
        public int SATIN_ALMA_STA_SIPARS_KABUL;

        // STA sipariş kabulu iptal yetkisi
        public int SATIN_ALMA_STA_SIPARIS_KABUL_IPTAL;


        // STA sipariş faturalama
        public int SATIN_ALMA_STA_SIPARS_FATURALAMA;
        /// <summary>
        /// Set from yetki2, or defyetki2, of the code SATIN_ALMA_STA_SIPARS_FATURALAMA, next to the
        /// faturalama flag taken from column 1.
        /// </summary>
        public int SATIN_ALMA_STA_SIPARS_FATURALAMA_IPTAL;




        // STA malzeme kabul
        public int SATIN_ALMA_STA_MALZ_KABUL;


        /// <summary>
        /// Each code carries a group of related flags in yetki1 to yetki4. Missing codes give 0, a
        /// null ykod gives the code defaults, and otherwise each column takes its maximum across
        /// groups.
        /// </summary>
        public ClsSatinAlmaOzelYetkileri(NpgsqlConnection conn)
        {
            // A null argument falls back to the shared connection; conn2 is then used for all
            // three queries.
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
                        WHERE k.guvenozelyetkikodu like ('SATIN_ALMA_%' )"
            ,conn2,GenelStatic.ayarlar.kullanici);


             // SATIN_ALMA_STA_ONAY yetkisi
            DataRow[] dr = mDt.Select("kkod = 'SATIN_ALMA_STA_ONAY'");
            // No row means the code itself is not defined, so both approval flags are 0.
            if (dr.Length==0){
                SATIN_ALMA_STA_ONAY = 0;
                SATIN_ALMA_STA_ONAY_IPTAL = 0;
            }else{
                DataRow drx = dr[0];
                // Only the first row is checked. When the join finds group rows, every row has a
                // non-null ykod; when it finds none, there is a single row with a null ykod. So
                // dr[0] decides for all rows.
                if (Convert.IsDBNull(drx["ykod"])){ //varsayılanı kullan
                    SATIN_ALMA_STA_ONAY = Convert.ToInt32(drx["defyetki1"]);
                    SATIN_ALMA_STA_ONAY_IPTAL = Convert.ToInt32(drx["defyetki2"]);
                }else{ // daha önce defineedilmiş
                    // Each column takes its own maximum: groups with yetki1 of 1 and 0 give 1 for
                    // STA_ONAY, whatever the yetki2 values are.
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'SATIN_ALMA_STA_ONAY'");
                    SATIN_ALMA_STA_ONAY = Convert.ToInt32(xTemp);
                    xTemp = mDt.Compute("Max(yetki2)", "kkod = 'SATIN_ALMA_STA_ONAY'");
                    SATIN_ALMA_STA_ONAY_IPTAL = Convert.ToInt32(xTemp);
                }
            }


            // This one code holds four flags: yetki1 and yetki2 for single-depot approval and its
            // cancel, yetki3 and yetki4 for all-depots approval and its cancel.
            dr = mDt.Select("kkod = 'SATIN_ALMA_TALEP_DEP_ONAY'");
            if (dr.Length==0){
                SATIN_ALMA_TALEP_DEP_ONAY = 0;
                SATIN_ALMA_TALEP_DEP_ONAY_IPTAL = 0;
                SATIN_ALMA_TALEP_TUM_DEP_ONAY = 0;
                SATIN_ALMA_TALEP_TUM_DEP_ONAY_IPTAL = 0;
            }else{
                DataRow drx = dr[0];
                if (Convert.IsDBNull(drx["ykod"])){ //varsayılanı kullan
                    // The defaults map column by column in the same way, from defyetki1 to
                    // defyetki4.
                    SATIN_ALMA_TALEP_DEP_ONAY = Convert.ToInt32(drx["defyetki1"]);
                    SATIN_ALMA_TALEP_DEP_ONAY_IPTAL = Convert.ToInt32(drx["defyetki2"]);
                    SATIN_ALMA_TALEP_TUM_DEP_ONAY = Convert.ToInt32(drx["defyetki3"]);
                    SATIN_ALMA_TALEP_TUM_DEP_ONAY_IPTAL = Convert.ToInt32(drx["defyetki4"]);
                }else{ // daha önce defineedilmiş
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'SATIN_ALMA_TALEP_DEP_ONAY'");
                    SATIN_ALMA_TALEP_DEP_ONAY = Convert.ToInt32(xTemp);
                    xTemp = mDt.Compute("Max(yetki2)", "kkod = 'SATIN_ALMA_TALEP_DEP_ONAY'");
                    SATIN_ALMA_TALEP_DEP_ONAY_IPTAL = Convert.ToInt32(xTemp);
                    xTemp = mDt.Compute("Max(yetki3)", "kkod = 'SATIN_ALMA_TALEP_DEP_ONAY'");
                    SATIN_ALMA_TALEP_TUM_DEP_ONAY = Convert.ToInt32(xTemp);
                    xTemp = mDt.Compute("Max(yetki4)", "kkod = 'SATIN_ALMA_TALEP_DEP_ONAY'");
                    SATIN_ALMA_TALEP_TUM_DEP_ONAY_IPTAL = Convert.ToInt32(xTemp);
                }
            }



            // The same query runs again and replaces mDt. The blocks after this read only the new
            // table, and dr is reassigned before it is used.
            mDt = MyDBUtils.GetAsTable(
            @"SELECT k.guvenozelyetkikodu kkod, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                and y.kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)
                        WHERE k.guvenozelyetkikodu like ('SATIN_ALMA_%' )"
            ,conn2,GenelStatic.ayarlar.kullanici);


             // SATIN_ALMA_STA_SIPARS_KABUL yetkisi
            dr = mDt.Select("kkod = 'SATIN_ALMA_STA_SIPARS_KABUL'");
            // The kabul code feeds SATIN_ALMA_STA_SIPARS_KABUL from column 1 and
            // SATIN_ALMA_STA_SIPARIS_KABUL_IPTAL from column 2.
            if (dr.Length==0){
                SATIN_ALMA_STA_SIPARS_KABUL = 0;
                SATIN_ALMA_STA_SIPARIS_KABUL_IPTAL = 0;
            }else{
                DataRow drx = dr[0];
                if (Convert.IsDBNull(drx["ykod"])){ //varsayılanı kullan
                    SATIN_ALMA_STA_SIPARS_KABUL = Convert.ToInt32(drx["defyetki1"]);
                    SATIN_ALMA_STA_SIPARIS_KABUL_IPTAL = Convert.ToInt32(drx["defyetki2"]);
                }else{ // daha önce defineedilmiş
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'SATIN_ALMA_STA_SIPARS_KABUL'");
                    SATIN_ALMA_STA_SIPARS_KABUL = Convert.ToInt32(xTemp);
                    xTemp = mDt.Compute("Max(yetki2)", "kkod = 'SATIN_ALMA_STA_SIPARS_KABUL'");
                    SATIN_ALMA_STA_SIPARIS_KABUL_IPTAL = Convert.ToInt32(xTemp);
                }
            }

            // A third identical fetch; both the faturalama block and the malzeme kabul block read
            // this table.
            mDt = MyDBUtils.GetAsTable(
            @"SELECT k.guvenozelyetkikodu kkod, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                and y.kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)
                        WHERE k.guvenozelyetkikodu like ('SATIN_ALMA_%' )"
            ,conn2,GenelStatic.ayarlar.kullanici);


             // SATIN_ALMA_STA_SIPARS_FATURALAMA yetkisi
            dr = mDt.Select("kkod = 'SATIN_ALMA_STA_SIPARS_FATURALAMA'");
            if (dr.Length==0){
                SATIN_ALMA_STA_SIPARS_FATURALAMA = 0;
                SATIN_ALMA_STA_SIPARS_FATURALAMA_IPTAL = 0;
            }else{
                DataRow drx = dr[0];
                if (Convert.IsDBNull(drx["ykod"])){ //varsayılanı kullan
                    SATIN_ALMA_STA_SIPARS_FATURALAMA = Convert.ToInt32(drx["defyetki1"]);
                    SATIN_ALMA_STA_SIPARS_FATURALAMA_IPTAL = Convert.ToInt32(drx["defyetki2"]);
                }else{ // daha önce defineedilmiş
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'SATIN_ALMA_STA_SIPARS_FATURALAMA'");
                    SATIN_ALMA_STA_SIPARS_FATURALAMA = Convert.ToInt32(xTemp);
                    xTemp = mDt.Compute("Max(yetki2)", "kkod = 'SATIN_ALMA_STA_SIPARS_FATURALAMA'");
                    SATIN_ALMA_STA_SIPARS_FATURALAMA_IPTAL = Convert.ToInt32(xTemp);
                }
            }

             // SATIN_ALMA_STA_MALZ_KABUL yetkisi
            dr = mDt.Select("kkod = 'SATIN_ALMA_STA_MALZ_KABUL'");
            // Single-flag code: only column 1 is read, both for the default and for the group
            // maximum.
            if (dr.Length==0){
                SATIN_ALMA_STA_MALZ_KABUL = 0;
            }else{
                DataRow drx = dr[0];
                if (Convert.IsDBNull(drx["ykod"])){ //varsayılanı kullan
                    SATIN_ALMA_STA_MALZ_KABUL = Convert.ToInt32(drx["defyetki1"]);
                }else{ // daha önce defineedilmiş
                    // The Compute filter repeats the Select filter, so both must name the same
                    // code for the branch and the value to agree.
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'SATIN_ALMA_STA_MALZ_KABUL'");
                    SATIN_ALMA_STA_MALZ_KABUL = Convert.ToInt32(xTemp);
                }
            }


        }
    }
}
