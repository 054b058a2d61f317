using System;
using System.Linq;
using static prj1.utils.Genel;
using prj1;
using Npgsql;
using System.Data;
namespace MeldeVik.utils
{
    /// <summary>
    /// Holds the STOK_ and DORLARIA_ permissions, loaded with a single query using two prefixes.
    /// </summary>
    public class ClsStokOzelYetkileri
    {

        // hareket ekranındaki cari tur sadece cari hesaplara uygun kodlar burada gösterilir
        public int STOK_HAR_CARI_YETKI;


        // DORLARIA_ENTEGRASYON entegrasyon yönlendir (Kaynak db den Erp db yeye)
        // DORLARIA_ENTEGRASYON entegrasyon al (Siparişleri al)
        //  DORLARIA_ENTEGRASYON_TAM_YETKI yetki1 ınsert update delete yapar yetki2 sadece ınsert update (gönderirken)
        public int DORLARIA_ENTEGRASYON_GONDER;
        /// <summary>
        /// Set from yetki2 of code DORLARIA_ENTEGRASYON.
        /// </summary>
        public int DORLARIA_ENTEGRASYON_AL;
        /// <summary>
        /// Set from yetki3 of code DORLARIA_ENTEGRASYON.
        /// </summary>
        public int DORLARIA_ENTEGRASYON_TAM_YETKI;


        //STOK_BIRIM_BELGE_TAM_YETKI birim belgesi yanıstma tam yetkisi (belgeyi ismi ile oluştururken girebilir)
        public int STOK_BIRIM_BELGE_TAM_YETKI;


        // ilk başta mikrodan sonra bizde tanımlandı yetkisiniz uygun hareketleri görebilir ve yanıstma yapar (Bakiye ürün listesi)
        public int STOK_YANSTIMA_TAM_YETKI;


        /// <summary>
        /// Loads STOK_ and DORLARIA_ rows together. Each field then falls back to 0 when its code is
        /// absent, or to the code default when ykod is null. Otherwise it takes the highest value
        /// across groups.
        /// </summary>
        public ClsStokOzelYetkileri(NpgsqlConnection conn)
        {
            NpgsqlConnection conn2 = null;
            if (conn != null) conn2 = conn;
            if (conn2==null) conn2 = GenelStatic.myDBUtils.GetConn();
            // The group filter is in the join's ON clause, so it applies to both prefixes.
            DataTable mDt = MyDBUtils.GetAsTable(
            @"SELECT k.guvenozelyetkikodu kkod, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                and y.kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)
            WHERE ( k.guvenozelyetkikodu like ('STOK_%' ) 
                    or
                    k.guvenozelyetkikodu like ('DORLARIA_%' ) 
                   )"
            ,conn2,GenelStatic.ayarlar.kullanici);


            //STOK_HAR_CARI_YETKI
            DataRow[] dr;
            dr = mDt.Select("kkod = 'STOK_HAR_CARI_YETKI'");
            if (dr.Length==0){
                STOK_HAR_CARI_YETKI = 0;
            }else{
                // Only the first row is checked to choose between default and group values. The
                // group value itself is still the maximum over all rows for the code.
                DataRow drx = dr[0];
                if (Convert.IsDBNull(drx["ykod"])){ //varsayılanı kullan
                    STOK_HAR_CARI_YETKI = Convert.ToInt32(drx["defyetki1"]);
                }else{ // daha önce defineedilmiş
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'STOK_HAR_CARI_YETKI'");
                    STOK_HAR_CARI_YETKI = Convert.ToInt32(xTemp);
                }
            }


            //DORLARIA_ENTEGRASYON
            dr = mDt.Select("kkod = 'DORLARIA_ENTEGRASYON'");
            // All three integration values come from one code, so they are cleared together.
            if (dr.Length==0){
                DORLARIA_ENTEGRASYON_GONDER = 0;
                DORLARIA_ENTEGRASYON_AL = 0;
                DORLARIA_ENTEGRASYON_TAM_YETKI = 0;
            }else{
                DataRow drx = dr[0];
                if (Convert.IsDBNull(drx["ykod"])){ //varsayılanı kullan
                    // Default columns defyetki1, defyetki2 and defyetki3 map in order to send,
                    // receive and full permission.
                    DORLARIA_ENTEGRASYON_GONDER = Convert.ToInt32(drx["defyetki1"]);
                    DORLARIA_ENTEGRASYON_AL = Convert.ToInt32(drx["defyetki2"]);
                    DORLARIA_ENTEGRASYON_TAM_YETKI = Convert.ToInt32(drx["defyetki3"]);
                }else{ // daha önce defineedilmiş
                    // Each column takes its own maximum, so the three results may come from
                    // different groups. For example, group A with 1,0,0 and group B with 0,1,0
                    // gives 1,1,0.
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'DORLARIA_ENTEGRASYON'");
                    DORLARIA_ENTEGRASYON_GONDER = Convert.ToInt32(xTemp);
                    xTemp = mDt.Compute("Max(yetki2)", "kkod = 'DORLARIA_ENTEGRASYON'");
                    DORLARIA_ENTEGRASYON_AL = Convert.ToInt32(xTemp);
                    xTemp = mDt.Compute("Max(yetki3)", "kkod = 'DORLARIA_ENTEGRASYON'");
                    DORLARIA_ENTEGRASYON_TAM_YETKI = Convert.ToInt32(xTemp);
                }
            }


            //STOK_BIRIM_BELGE_TAM_YETKI
            dr = mDt.Select("kkod = 'STOK_BIRIM_BELGE_TAM_YETKI'");
            if (dr.Length==0){
                STOK_BIRIM_BELGE_TAM_YETKI = 0;
            }else{
                DataRow drx = dr[0];
                if (Convert.IsDBNull(drx["ykod"])){ 
                   STOK_BIRIM_BELGE_TAM_YETKI = Convert.ToInt32(drx["defyetki1"]);
                }else{ 
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'STOK_BIRIM_BELGE_TAM_YETKI'");
                    STOK_BIRIM_BELGE_TAM_YETKI = Convert.ToInt32(xTemp);
                }
            }


            //STOK_YANSTIMA_TAM_YETKI
            dr = mDt.Select("kkod = 'STOK_YANSTIMA'");
            // The lookup code here is STOK_YANSTIMA, not the field name.
            if (dr.Length==0){
                STOK_YANSTIMA_TAM_YETKI = 0;
            }else{
                DataRow drx = dr[0];
                if (Convert.IsDBNull(drx["ykod"])){ 
                   STOK_YANSTIMA_TAM_YETKI = Convert.ToInt32(drx["defyetki1"]);
                }else{ 
                    object xTemp = mDt.Compute("Max(yetki1)", "kkod = 'STOK_YANSTIMA'");
                    STOK_YANSTIMA_TAM_YETKI = Convert.ToInt32(xTemp);
                }
            }


        }
    }
}
