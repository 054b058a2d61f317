/*
 * Loads the PERS_ special-permission codes for the current user and turns them into integer flags
 * for personnel management. One query joins each code to the settings of the user's groups. Every
 * field is then set by the same step: 0 when its code has no row, otherwise the highest value of
 * one yetki column across the rows. Here the group filter sits in the WHERE clause after the join,
 * and the default columns are selected but never read, so there is no fallback to a code default.
 */
using System;
using System.Linq;
using static prj1.utils.Genel;
using prj1;
using Npgsql;
using System.Data;
namespace MeldeVik.utils
{
    public class ClsPersYonetimYetkileri
    {
        /// <summary>
        /// Each field below is assigned exactly once in the constructor, and a single code can feed
        /// more than one field through different yetki columns.
        /// </summary>
        public int PERS_CARI_BELGE_OKU;
        public int PERS_CARI_BELGE_DEGISTIR;
        public int PERS_KASA_YETKI;
        public int PERS_PUANTAJ_YETKI;
        public int PERS_MAKBUZ_BASMA_YETKI;
        public int PERS_WEB_SORGU;
        public int PERS_DETAY_LISTE;
        public int PERS_EXPORT_YETKI;
        public int PERS_CARI_YETKILI_BELGE_OKU;
        public int PERS_CARI_ODEME_SURECLERI;
        public int PERS_CARI_ODEME_YETKI;
        public int PERS_MAAS_PLANLAMA_YETKI;
        public int PERS_HAKEDIS_MALIYET_PLANLAMA_YETKI;
        public int PERS_EK_MALIYET_YETKI;

        public ClsPersYonetimYetkileri(NpgsqlConnection conn)
        {
            // A non-null connection is used as given; a null argument falls back to the shared
            // connection from GenelStatic.
            NpgsqlConnection conn2 = null;
            if (conn != null) conn2 = conn;
            if (conn2==null) conn2 = GenelStatic.myDBUtils.GetConn();
            // The user code is passed as :p1. Because kullgrupid is tested in WHERE rather than in
            // the join, only rows that pass the user's-group filter reach mDt, and the fields
            // below read nothing else.
            DataTable mDt = MyDBUtils.GetAsTable(
            @"SELECT k.guvenozelyetkikodu, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
            WHERE k.guvenozelyetkikodu like ('PERS_%' ) 
            and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)"
            ,conn2,GenelStatic.ayarlar.kullanici);


             // QWE01 nolu ödeme belgeleri oku
            if(mDt.Select("guvenozelyetkikodu = 'PERS_CARI_BELGE_YETKI' ").Length==0){
                PERS_CARI_BELGE_OKU = 0;
                PERS_CARI_BELGE_DEGISTIR = 0;
            }else{
                object xTemp;
                // Each column is maximised on its own: with one group at yetki1=1, yetki2=0 and
                // another at yetki1=0, yetki2=1, both read and change come out as 1.
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_CARI_BELGE_YETKI'");
                PERS_CARI_BELGE_OKU = Convert.ToInt32(xTemp);
                xTemp = mDt.Compute("Max(yetki2)", "guvenozelyetkikodu = 'PERS_CARI_BELGE_YETKI'");
                PERS_CARI_BELGE_DEGISTIR = Convert.ToInt32(xTemp);
            }



             // kasa değiştirme belgesi yetkisi
            if(mDt.Select("guvenozelyetkikodu = 'PERS_KASA_YETKI' ").Length==0){
                PERS_KASA_YETKI = 0;
                PERS_MAKBUZ_BASMA_YETKI = 0;
            }else{
                object xTemp;
                // The kasa code carries two flags: yetki1 for PERS_KASA_YETKI and yetki2 for
                // PERS_MAKBUZ_BASMA_YETKI.
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_KASA_YETKI'");
                PERS_KASA_YETKI = Convert.ToInt32(xTemp);
                xTemp = mDt.Compute("Max(yetki2)", "guvenozelyetkikodu = 'PERS_KASA_YETKI'");
                PERS_MAKBUZ_BASMA_YETKI = Convert.ToInt32(xTemp);
            }

            // Puantaj yetki
            if(mDt.Select("guvenozelyetkikodu = 'PERS_PUANTAJ_YETKI' ").Length==0){
                // A missing code means no permission; the same 0 result applies to every
                // single-flag code below.
                PERS_PUANTAJ_YETKI = 0;
            }else{
                object xTemp;
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_PUANTAJ_YETKI'");
                PERS_PUANTAJ_YETKI = Convert.ToInt32(xTemp);
            }
        
            // PERS_EXPORT_YETKI
            if(mDt.Select("guvenozelyetkikodu = 'PERS_EXPORT_YETKI' ").Length==0){
                PERS_EXPORT_YETKI = 0;
            }else{
                object xTemp;
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_EXPORT_YETKI'");
                PERS_EXPORT_YETKI = Convert.ToInt32(xTemp);
            }

            // PERS_CARI_YETKILI_BELGE_OKU
            if(mDt.Select("guvenozelyetkikodu = 'PERS_CARI_YETKILI_BELGE_OKU' ").Length==0){
                PERS_CARI_YETKILI_BELGE_OKU = 0;
            }else{
                object xTemp;
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_CARI_YETKILI_BELGE_OKU'");
                PERS_CARI_YETKILI_BELGE_OKU = Convert.ToInt32(xTemp);
            }

            // PERS_WEB_SORGU
            if(mDt.Select("guvenozelyetkikodu = 'PERS_WEB_SORGU' ").Length==0){
                PERS_WEB_SORGU = 0;
            }else{
                object xTemp;
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_WEB_SORGU'");
                PERS_WEB_SORGU = Convert.ToInt32(xTemp);
            }
            
            // PERS_DETAY_LISTE
            if(mDt.Select("guvenozelyetkikodu = 'PERS_DETAY_LISTE' ").Length==0){
                PERS_DETAY_LISTE = 0;
            }else{
                object xTemp;
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_DETAY_LISTE'");
                PERS_DETAY_LISTE = Convert.ToInt32(xTemp);
            }


            // PERS_CARI_ODEME_SURECLERI
            if(mDt.Select("guvenozelyetkikodu = 'PERS_CARI_ODEME_SURECLERI' ").Length==0){
                PERS_CARI_ODEME_SURECLERI = 0;
            }else{
                object xTemp;
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_CARI_ODEME_SURECLERI'");
                PERS_CARI_ODEME_SURECLERI = Convert.ToInt32(xTemp);
            }


            // PERS_CARI_ODEME_YETKI
            if(mDt.Select("guvenozelyetkikodu = 'PERS_CARI_ODEME_YETKILERI' ").Length==0){
                PERS_CARI_ODEME_YETKI = 0;
            }else{
                object xTemp;
                // This field is read from yetki2, not yetki1, of the code
                // PERS_CARI_ODEME_YETKILERI, whose name differs from the field's.
                xTemp = mDt.Compute("Max(yetki2)", "guvenozelyetkikodu = 'PERS_CARI_ODEME_YETKILERI'");
                PERS_CARI_ODEME_YETKI = Convert.ToInt32(xTemp);
            }

            // PERS_EK_MALIYET_YETKI
            if(mDt.Select("guvenozelyetkikodu = 'PERS_EK_MALIYET_YETKI' ").Length==0){
                PERS_EK_MALIYET_YETKI = 0;
            }else{
                object xTemp;
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_EK_MALIYET_YETKI'");
                PERS_EK_MALIYET_YETKI = Convert.ToInt32(xTemp);
            }


            // PERS_MAAS_PLANLAMA_YETKI
            if(mDt.Select("guvenozelyetkikodu = 'PERS_MAAS_PLANLAMA_YETKI' ").Length==0){
                PERS_MAAS_PLANLAMA_YETKI = 0;
            }else{
                object xTemp;
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_MAAS_PLANLAMA_YETKI'");
                PERS_MAAS_PLANLAMA_YETKI = Convert.ToInt32(xTemp);
            }


            // PERS_HAKEDIS_MALIYET_PLANLAMA_YETKI
            if(mDt.Select("guvenozelyetkikodu = 'PERS_HAKEDIS_MALIYET_PLANLAMA_YETKI' ").Length==0){
                PERS_HAKEDIS_MALIYET_PLANLAMA_YETKI = 0;
            }else{
                object xTemp;
                // Compute takes Max over the rows that match its filter string, and that string
                // repeats the Select test above, so both must name the same code for the 0 result
                // and the lookup to agree.
                xTemp = mDt.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PERS_HAKEDIS_MALIYET_PLANLAMA_YETKI'");
                PERS_HAKEDIS_MALIYET_PLANLAMA_YETKI = Convert.ToInt32(xTemp);
            }

            

        }
    }
}
