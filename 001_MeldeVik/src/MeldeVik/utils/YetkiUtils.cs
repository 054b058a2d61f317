/*
 * Builds SQL text that limits masraf_merkezleri queries to the rows a user is linked to in
 * kull_masrafm_yetki, and loads one user's oku/ekle/duzenle/sil values for a depo. The static
 * builders only return strings for callers to run. Without an explicit user they take
 * GenelStatic.ayarlar.kullanici.
 */
using System;
using System.Linq;
using static prj1.utils.Genel;
using Npgsql;
using prj1;
using prj1.utils;
using System.Windows.Forms;
using System.Data;

namespace MeldeVik.utils
{
    public class YetkiUtils
    {
        private prj1.utils.Genel genel;

        public YetkiUtils(prj1.utils.Genel pGenel)
        {
            this.genel = pGenel;
        }

        /// <summary>
        /// Uses the given user code rather than the current one.
        /// </summary>
        public static string SQLListMasrafMerkezleri(string userkodu)
        {
                return
                @"SELECT masrafmid, masrafmadi, masrafmaciklama FROM masraf_merkezleri
                    WHERE masrafmid in (select masrafmid from kull_masrafm_yetki where userkodu = " + MyFunctions.EscapeText(userkodu) + ") ";
        }
        public static string SQLListMasrafMerkezleri()
        {
            string userkodu = GenelStatic.ayarlar.kullanici;
                return
                @"SELECT masrafmid, masrafmadi, masrafmaciklama FROM masraf_merkezleri where 
                    masrafmid in (select masrafmid from kull_masrafm_yetki where userkodu = " + MyFunctions.EscapeText(userkodu) + ") ";
        }

        /// <summary>
        /// Filter without a table prefix, for queries where masrafmid is unambiguous.
        /// </summary>
        public static string SQLWhereMasrafMerkezleri()
        {
            return SQLWhereMasrafMerkezleri("");
        }
        /// <summary>
        /// Returns a parenthesised condition with spaces on both sides so it can follow WHERE or
        /// AND directly; tbAdi "m" gives " (m.masrafmid in (...)) ", and a blank tbAdi gives the
        /// unqualified column.
        /// </summary>
        public static string SQLWhereMasrafMerkezleri(string tbAdi)
        {
            string userkodu = GenelStatic.ayarlar.kullanici;

            if (MyFunctions.strBosmu(tbAdi)) {
                return " (masrafmid in (select masrafmid from kull_masrafm_yetki where userkodu = " + MyFunctions.EscapeText(userkodu) + ")) ";
            }
            else {
                return " (" + tbAdi + ".masrafmid in (select masrafmid from kull_masrafm_yetki where userkodu = " + MyFunctions.EscapeText(userkodu) + ")) ";
            }
        }

        /// <summary>
        /// One user's four rights on one depo, read in the constructor; a missing row leaves all
        /// four at 0.
        /// </summary>
        public class YakitDepoYetkiCls
        {
            public string depoKodu = null;
            public string kullanici = null;
            public int oku = 0;
            public int ekle = 0;
            public int sil = 0;
            public int duzenle = 0;

            public YakitDepoYetkiCls(string depoKodu, string kullanici, NpgsqlConnection cnn)
            {
                this.depoKodu = depoKodu;
                this.kullanici = kullanici;

                // The {0} and {1} placeholders receive the escaped depo code and user code.
                DataTable dt = MyDBUtils.GetAsTable(String.Format(" SELECT oku, ekle, duzenle, sil from guven_kull_yakit_depo_yetki where depokodu = {0} and userkodu = {1}",
                                                                              MyFunctions.EscapeText(depoKodu), MyFunctions.EscapeText(kullanici)), cnn);
                if(dt.Rows.Count == 0) {
                    this.oku = 0;
                    this.ekle = 0;
                    this.sil = 0;
                    this.duzenle = 0;
                    return;
                }

                DataRow dr = dt.Rows[0];
                this.oku = MyFunctions.TamSayiOlarak(dr["oku"]);
                this.ekle = MyFunctions.TamSayiOlarak(dr["ekle"]);
                this.duzenle = MyFunctions.TamSayiOlarak(dr["duzenle"]);
                this.sil = MyFunctions.TamSayiOlarak(dr["sil"]);


            }
        }
    }
}
