/*
 * Loads the current user's vehicle-management permission values from PostgreSQL into public int
 * fields, once, in the constructor. One query returns each listed permission code with its default
 * values and, through a left join, one row for each grant held by the user's groups. Each field is
 * then resolved from that in-memory table by code. A code missing from the table gives 0, a code
 * with no grant uses its default column, and otherwise the highest grant across the user's groups
 * wins.
 */
using System;
using Npgsql;
using prj1;
using static prj1.utils.Genel;
using prj1.utils;
using System.Data;

namespace MeldeVik.utils
{
    /// <summary>
    /// The values are fixed at construction. GuvenOzelYetkiler.AracYonetimYetkileri keeps the built
    /// instance until YetkiSifirla clears it, so later grant changes appear only after a rebuild.
    /// </summary>
    public class ClsAracYonetimYetkileri  
    {
        public int ARAC_OZMAL_TAM_DENETIM;
        public int ARAC_OZMAL_DOKUMAN_TAM_DENETIM;
        public int ARAC_KIRALIK_EKLE;
        public int ARAC_KIRALIK_DEGISTIR;
        /// <summary>
        /// The query has no code of this name. The value comes from the second value column of the
        /// ARAC_KIRALIK_DEGISTIR rows.
        /// </summary>
        public int ARAC_KIRALIK_DEGISTIR_GUN;
        public int PYS_SOFOR_LISTE_EXPORT;

        /// <summary>
        /// With a null conn, the shared connection from GenelStatic.myDBUtils is used. Rows are
        /// limited to the listed codes, and group values to the current settings user's groups.
        /// </summary>
        public ClsAracYonetimYetkileri(NpgsqlConnection conn)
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
            // The group filter sits in the join condition, so every listed code comes back even
            // without a grant. That is either one row with null grant columns, or one row per
            // granting group. PostgreSQL folds unquoted aliases such as defYetki1 to lowercase,
            // which is why the rows are read as defyetki1.
            DataTable tb = MyDBUtils.GetAsTable(
            @"SELECT k.guvenozelyetkikodu, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                and y.kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)
            WHERE k.guvenozelyetkikodu in (
                        'ARAC_OZMAL_TAM_DENETIM',
                        'ARAC_OZMAL_DOKUMAN_TAM_DENETIM',
                        'ARAC_KIRALIK_EKLE',
                        'ARAC_KIRALIK_DEGISTIR',
                        'PYS_SOFOR_LISTE_EXPORT' )", xconn, GenelStatic.ayarlar.kullanici);


            DataRow[] dizi;
            dizi = tb.Select("guvenozelyetkikodu = 'ARAC_OZMAL_TAM_DENETIM'");
            if (dizi.Length == 0)
            {
                ARAC_OZMAL_TAM_DENETIM = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                // Because of the join shape, a null ykod on the first row means the code has no
                // grant rows at all. Checking dizi[0] is therefore enough to choose between the
                // default and the grants.
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    ARAC_OZMAL_TAM_DENETIM = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    // Example: two groups granting yetki1 values 0 and 1 give two rows and a
                    // result of 1, so any single granting group can raise the value.
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'ARAC_OZMAL_TAM_DENETIM'");
                    ARAC_OZMAL_TAM_DENETIM = Convert.ToInt32(xx);
                }
            }

            if (dizi.Length == 0)
            {
                ARAC_OZMAL_DOKUMAN_TAM_DENETIM = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    ARAC_OZMAL_DOKUMAN_TAM_DENETIM = Convert.ToInt32(dr["defyetki2"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki2)", "guvenozelyetkikodu = 'ARAC_OZMAL_TAM_DENETIM'");
                    ARAC_OZMAL_DOKUMAN_TAM_DENETIM = Convert.ToInt32(xx);
                }
            }

            dizi = tb.Select("guvenozelyetkikodu = 'ARAC_KIRALIK_EKLE'");
            if (dizi.Length == 0)
            {
                ARAC_KIRALIK_EKLE = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    ARAC_KIRALIK_EKLE = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'ARAC_KIRALIK_EKLE'");
                    ARAC_KIRALIK_EKLE = Convert.ToInt32(xx);
                }
            }

            dizi = tb.Select("guvenozelyetkikodu = 'ARAC_KIRALIK_DEGISTIR'");
            if (dizi.Length == 0)
            {
                ARAC_KIRALIK_DEGISTIR = 0;
                ARAC_KIRALIK_DEGISTIR_GUN = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    ARAC_KIRALIK_DEGISTIR = Convert.ToInt32(dr["defyetki1"]);
                    ARAC_KIRALIK_DEGISTIR_GUN = Convert.ToInt32(dr["defyetki2"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'ARAC_KIRALIK_DEGISTIR'");
                    ARAC_KIRALIK_DEGISTIR = Convert.ToInt32(xx);

                    // The day value takes Min first. If the lowest grant is -1, that wins over
                    // every other grant; otherwise the highest grant is used. Example: grants 5
                    // and 10 give 10, while grants -1 and 10 give -1.
                    xx = tb.Compute("Min(yetki2)", "guvenozelyetkikodu = 'ARAC_KIRALIK_DEGISTIR'");
                    int xmax = Convert.ToInt32(xx);
                    if (xmax == -1)
                        ARAC_KIRALIK_DEGISTIR_GUN = xmax;
                    else
                    {
                        xx = tb.Compute("Max(yetki2)", "guvenozelyetkikodu = 'ARAC_KIRALIK_DEGISTIR'");
                        ARAC_KIRALIK_DEGISTIR_GUN = Convert.ToInt32(xx);

                    }

                }
            }


            dizi = tb.Select("guvenozelyetkikodu = 'PYS_SOFOR_LISTE_EXPORT'");
            if (dizi.Length == 0)
            {
                PYS_SOFOR_LISTE_EXPORT = 0;
            }
            else
            {
                DataRow dr = dizi[0];
                if (Convert.IsDBNull(dr["ykod"]))
                {
                    PYS_SOFOR_LISTE_EXPORT = Convert.ToInt32(dr["defyetki1"]);
                }
                else
                {
                    Object xx = tb.Compute("Max(yetki1)", "guvenozelyetkikodu = 'PYS_SOFOR_LISTE_EXPORT'");
                    PYS_SOFOR_LISTE_EXPORT = Convert.ToInt32(xx);
                }
            }

        }
    }
}
