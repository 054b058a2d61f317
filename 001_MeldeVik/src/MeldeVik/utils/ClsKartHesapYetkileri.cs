/*
 * Loads the current user's account-card permission values into public int fields in the
 * constructor. One query fetches every code starting with HESAP_KARTI_ together with the grants of
 * the user's groups. Each field is resolved by code: 0 when the code has no row, the code's
 * default yetki1 when the row carries no grant, or else the highest yetki1 among the grant rows.
 * OzelYetkiKoduAl applies the same resolution to any code. GuvenHesapKarti reads these flags,
 * through the instance cached in GuvenOzelYetkiler, to build SQL filters.
 */
using System;
using Npgsql;
using prj1;
using static prj1.utils.Genel;
using prj1.utils;
using System.Data;

namespace MeldeVik.utils
{
    public class ClsKartHesapYetkileri   
    {      
        /// <summary>
        /// This field is read from the HESAP_KARTI_CARI_HAREKET_YETKILERI code. When it is 1,
        /// GuvenHesapKarti.GetHesapKartiCariHesapGuvenlikKosulu returns no condition at all.
        /// </summary>
        public int HESAP_KARTI_CARI_HAREKET_TAM_YETKI;
        public int HESAP_KARTI_ON_KAYIT;
        public int HESAP_KARTI_ON_KAYIT_ONAY;
        public int HESAP_KARTI_KAYIT;
        public int HESAP_KARTI_DETAY_DUZENLE;
        /// <summary>
        /// This field is resolved from rows with the code HESAP_KARTI_SINIRLI. GuvenHesapKarti adds
        /// its restricted-access filters only when the value is exactly 1.
        /// </summary>
        public int HESAP_KARTI_SINIRLI_ERISIM;
        /// <summary>
        /// GuvenHesapKarti adds the profit-centre filter when this is exactly 0, or when a caller
        /// forces it. Any other value lifts that filter.
        /// </summary>
        public int HESAP_KARTI_BUTUN_KAR_MERKEZLERI;
        public int HESAP_KARTI_SADECE_SPOT_KISIT;


        /// <summary>
        /// A null conn falls back to the shared connection from GenelStatic.myDBUtils. :p1 is bound
        /// to GenelStatic.ayarlar.kullanici, so the values reflect whichever user that setting
        /// names at construction time.
        /// </summary>
        public ClsKartHesapYetkileri(NpgsqlConnection conn)
        {
            NpgsqlConnection xconn = null;
            if (conn != null)
            {
                xconn = conn;
            }
            if (xconn == null)
            {
                xconn = GenelStatic.myDBUtils.GetConn();
            }
            // All HESAP_KARTI_ codes come back in one round trip. Each block below only filters
            // this in-memory table and does not query again.
            DataTable tb = MyDBUtils.GetAsTable(
            @"SELECT k.guvenozelyetkikodu, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
            WHERE k.guvenozelyetkikodu like ('HESAP_KARTI_%' ) 
            and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)", xconn, GenelStatic.ayarlar.kullanici);


            DataRow[] dizi;
            dizi = tb.Select("guvenozelyetkikodu = 'HESAP_KARTI_ON_KAYIT'");
            if (dizi.Length == 0)
            {
                HESAP_KARTI_ON_KAYIT = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    HESAP_KARTI_ON_KAYIT = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'HESAP_KARTI_ON_KAYIT'");
                    HESAP_KARTI_ON_KAYIT = Convert.ToInt32(xx);
                }
            }

            dizi = tb.Select("guvenozelyetkikodu = 'HESAP_KARTI_ON_KAYIT_ONAY'");
            if (dizi.Length == 0)
            {
                HESAP_KARTI_ON_KAYIT_ONAY = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    HESAP_KARTI_ON_KAYIT_ONAY = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'HESAP_KARTI_ON_KAYIT_ONAY'");
                    HESAP_KARTI_ON_KAYIT_ONAY = Convert.ToInt32(xx);
                }
            }

            dizi = tb.Select("guvenozelyetkikodu = 'HESAP_KARTI_KAYIT'");
            if (dizi.Length == 0)
            {
                HESAP_KARTI_KAYIT = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    HESAP_KARTI_KAYIT = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'HESAP_KARTI_KAYIT'");
                    HESAP_KARTI_KAYIT = Convert.ToInt32(xx);
                }
            }

            dizi = tb.Select("guvenozelyetkikodu = 'HESAP_KARTI_SADECE_SPOT_KISIT'");
            if (dizi.Length == 0)
            {
                HESAP_KARTI_SADECE_SPOT_KISIT = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    HESAP_KARTI_SADECE_SPOT_KISIT = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'HESAP_KARTI_SADECE_SPOT_KISIT'");
                    HESAP_KARTI_SADECE_SPOT_KISIT = Convert.ToInt32(xx);
                }
            }

            dizi = tb.Select("guvenozelyetkikodu = 'HESAP_KARTI_BUTUN_KAR_MERKEZLERI'");
            if (dizi.Length == 0)
            {
                HESAP_KARTI_BUTUN_KAR_MERKEZLERI = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    HESAP_KARTI_BUTUN_KAR_MERKEZLERI = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'HESAP_KARTI_BUTUN_KAR_MERKEZLERI'");
                    HESAP_KARTI_BUTUN_KAR_MERKEZLERI = Convert.ToInt32(xx);
                }
            }

            dizi = tb.Select("guvenozelyetkikodu = 'HESAP_KARTI_SINIRLI'");
            if (dizi.Length == 0)
            {
                HESAP_KARTI_SINIRLI_ERISIM = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    HESAP_KARTI_SINIRLI_ERISIM = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'HESAP_KARTI_SINIRLI'");
                    HESAP_KARTI_SINIRLI_ERISIM = Convert.ToInt32(xx);
                }
            }

            dizi = tb.Select("guvenozelyetkikodu = 'HESAP_KARTI_CARI_HAREKET_YETKILERI' ") ;
            if (dizi.Length == 0)
            {
                HESAP_KARTI_CARI_HAREKET_TAM_YETKI = 0;
            }
            else
            {
                // Unlike the other blocks, this one never reads the default column. When any row
                // exists, the result is the highest yetki1 among those rows.
                Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'HESAP_KARTI_CARI_HAREKET_YETKILERI'");
                HESAP_KARTI_CARI_HAREKET_TAM_YETKI = Convert.ToInt32(xx);
            }

            // HESAP_KARTI_DETAY_DUZENLE is resolved with the same three-way rule as the
            // hand-written blocks above.
            HESAP_KARTI_DETAY_DUZENLE = OzelYetkiKoduAl(tb, "HESAP_KARTI_DETAY_DUZENLE");
        }

        /// <summary>
        /// yetkiKodu is placed between single quotes in the DataTable filter expression, so it must
        /// not itself contain a quote. Example: a single row with null ykod and defyetki1 = 1
        /// returns 1. Grant rows with yetki1 values 0 and 1 also return 1.
        /// </summary>
        public int OzelYetkiKoduAl(DataTable tb, string yetkiKodu)
        {
            DataRow[] dizi;
            int ret = 0;
            dizi = tb.Select("guvenozelyetkikodu = '" + yetkiKodu + "'");
            if (dizi.Length == 0)
            {
                ret = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    ret = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    ret = Convert.ToInt32(tb.Compute("Max(yetki1)", "guvenozelyetkikodu = '" + yetkiKodu + "'"));
                }
            }
            return ret;
        }
    }
}
