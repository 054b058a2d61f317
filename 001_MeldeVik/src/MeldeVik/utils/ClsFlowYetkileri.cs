/*
 * Reads the logged-in user's special permission codes from the database into plain int fields,
 * with one class per code prefix (FW_, PT_, KONT_DEPO_, SB_, YAKIT_, TEK_SER_, ARAC_SOK_KONTROL_).
 * Each constructor uses the given connection or a shared one. It runs one query that joins the
 * code table guven_ozel_yetki_kodlari to the grants in guven_kull_grup_ozel_yetki for the groups
 * listed for the user in kull_grup_ind, then reads the resulting DataTable code by code with
 * Select and Compute. A code fills up to three fields from its yetki1, yetki2 and yetki3 columns,
 * and where several groups grant the same code the highest value wins. Values are read only while
 * the constructor runs.
 */
using Npgsql;
using prj1;
using static prj1.utils.Genel;
using System;
using System.Data;

namespace MeldeVik.utils
{
    /// <summary>
    /// Loads the forwarding (FW_) permissions of the logged-in user. A code the user's groups hold
    /// no row for takes its defaults. A code they do hold takes the highest value found across
    /// all of the user's groups.
    /// </summary>
    public class ClsForrwarderYetkileri
    {
        /// <summary>
        /// Filled from yetki1 of the FW_LIST code, and 0 when FW_LIST returns no row.
        /// </summary>
        public int FW_LIST_EXCEL_EXPORT; //SQL tarafında FW_LIST i göstermeyen yetkililer göremiyor olsada kodlarda bu nedenle bakılıyor
        /// <summary>
        /// Filled from yetki2 of the same FW_LIST rows, maximised separately from yetki1.
        /// </summary>
        public int FW_LIST_TOPLAM_GOSTER; //SQL tarafında FW_LIST i göstermeyen yetkililer göremiyor olsada kodlarda bu nedenle bakılıyor
        /// <summary>
        /// Filled from yetki1 of the FW_KAYIT_GORME code, so the field name and the code name
        /// differ.
        /// </summary>
        public int FW_BUTUN_KAYTILARI_GORME;
        /// <summary>
        /// This field takes yetki1 of FW_FIYAT_GORME, and the VERILEN field below takes yetki2 of
        /// the same code.
        /// </summary>
        public int FW_FIYAT_GORME_ALINAN;
        public int FW_FIYAT_GORME_VERILEN;

        /// <summary>
        /// All loading happens here. Pass a connection to reuse it, or null to fall back to
        /// GenelStatic.myDBUtils.GetConn(). There is no try/catch, so a failing query or Int32
        /// conversion propagates out of the constructor and no instance is created.
        /// </summary>
        public ClsForrwarderYetkileri(NpgsqlConnection conn)
        {
            // Equivalent to conn ?? GetConn(): the caller's connection is kept when given, and the
            // shared one is fetched only when conn is null.
            NpgsqlConnection c = null;
            if (null != conn)
                c = conn;
            if (null == c)
                c = GenelStatic.myDBUtils.GetConn();

            // The user-group filter sits in the LEFT JOIN condition, not in WHERE, so every FW_
            // code row comes back. It appears once per granting group when the user's groups hold
            // it, or as a row with null y columns (ykod, yetki1..yetki5) when none do. PostgreSQL
            // lowercases the unquoted alias defYetki1, which matches the defyetki1 reads below.
            // GenelStatic.ayarlar.kullanici is supplied for the :p1 placeholder.
            DataTable yetkiler = MyDBUtils.GetAsTable(@"SELECT k.guvenozelyetkikodu kkod, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                and y.kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)
            WHERE k.guvenozelyetkikodu like ('FW_%' )", c, GenelStatic.ayarlar.kullanici);

            // Finding no FW_LIST rows means the code itself is not defined, so both
            // list permissions stay at 0.
            DataRow[] rows = yetkiler.Select("kkod = 'FW_LIST'");
            if (rows.Length == 0)
            {
                FW_LIST_EXCEL_EXPORT = 0;
                FW_LIST_TOPLAM_GOSTER = 0;
            }
            else
            {
                // Defaults from the code table are used only when the ykod column of the first
                // matching row is null.
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    // Only rows[0] is checked because a grant from any group fills ykod on every
                    // FW_LIST row, so a null ykod here means no group holds the code.
                    FW_LIST_EXCEL_EXPORT = Convert.ToInt32(rows[0]["defyetki1"]);
                    FW_LIST_TOPLAM_GOSTER = Convert.ToInt32(rows[0]["defyetki2"]);
                }
                else
                {
                    // Max runs over all FW_LIST rows, one per granting group, so the strongest
                    // grant wins: groups holding yetki1 values 0 and 1 give FW_LIST_EXCEL_EXPORT =
                    // 1. Compute returns an object, hence the Convert.ToInt32.
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'FW_LIST'");
                    FW_LIST_EXCEL_EXPORT = Convert.ToInt32(maxDeger);
                    // yetki2 is maximised independently of yetki1, so the two results can come
                    // from different groups: group A with (1, 0) and group B with (0, 1) yield 1
                    // for both fields.
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'FW_LIST'");
                    FW_LIST_TOPLAM_GOSTER = Convert.ToInt32(maxDeger);
                }
            }

            // The rows variable is reused for the next code. FW_KAYIT_GORME feeds only
            // FW_BUTUN_KAYTILARI_GORME, from its yetki1 column.
            rows = yetkiler.Select("kkod = 'FW_KAYIT_GORME'");
            if (rows.Length == 0)
            {
                FW_BUTUN_KAYTILARI_GORME = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    // No group grants FW_KAYIT_GORME here, so the code's own yetki1 default
                    // applies.
                    FW_BUTUN_KAYTILARI_GORME = Convert.ToInt32(rows[0]["defyetki1"]);
                }
                else
                {
                    // The highest yetki1 among the user's groups that hold FW_KAYIT_GORME.
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'FW_KAYIT_GORME'");
                    FW_BUTUN_KAYTILARI_GORME = Convert.ToInt32(maxDeger);
                }
            }

            // FW_FIYAT_GORME carries two values. yetki1 goes to FW_FIYAT_GORME_ALINAN and yetki2
            // to FW_FIYAT_GORME_VERILEN, in both the default branch and the maximum branch.
            rows = yetkiler.Select("kkod = 'FW_FIYAT_GORME'");
            if (rows.Length == 0)
            {
                FW_FIYAT_GORME_ALINAN = 0;
                FW_FIYAT_GORME_VERILEN = 0;
            }
            else
            {
                if (Convert.IsDBNull((rows[0]["ykod"])))
                {
                    // Both defaults come from the same code row, defyetki1 and defyetki2.
                    FW_FIYAT_GORME_ALINAN = Convert.ToInt32(rows[0]["defyetki1"]);
                    FW_FIYAT_GORME_VERILEN = Convert.ToInt32(rows[0]["defyetki2"]);
                }
                else
                {
                    // Two separate Max passes run over the FW_FIYAT_GORME rows, one per column, so
                    // each field gets its own group maximum.
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'FW_FIYAT_GORME'");
                    FW_FIYAT_GORME_ALINAN = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'FW_FIYAT_GORME'");
                    FW_FIYAT_GORME_VERILEN = Convert.ToInt32(maxDeger);
                }
            }
        }
    }

    /// <summary>
    /// Loads the transport operation (PT_) permissions. Each code is read the same way: 0 when the
    /// code has no row, the code's defaults when ykod is null, and otherwise the maximum
    /// over the user's groups.
    /// </summary>
    public class ClsPTYetkileri
    {
        /// <summary>
        /// Each group of three fields below takes yetki1, yetki2 and yetki3 of one PT_ code, in
        /// that order. These three come from PT_TALEP.
        /// </summary>
        public int PT_TALEP_YETKI;
        public int PT_TALEP_DUZENLE;
        public int PT_TALEP_SILME;

        public int PT_OPERASYON_YETKI;
        public int PT_OPERASYON_DUZENLE;
        public int PT_OPERASYON_SILME;

        public int PT_ARAC_OPERASYON_ONAY;
        public int PT_ARAC_OPERASYON_ONAY_DUZENLE;
        public int PT_ARAC_OPERASYON_ONAY_IPTAL;

        public int PT_KAPATMA_YETKI;
        public int PT_KAPATMA_DUZENLE;
        public int PT_KAPATMA_SILME;

        public int PT_FATURALAMA_YETKI;
        public int PT_FATURALAMA_DUZENLE;
        public int PT_FATURALAMA_SILME;

        /// <summary>
        /// PT_OP_FATURALAMA fills only two fields, from yetki1 and yetki2.
        /// </summary>
        public int PT_OP_FATURALAMA_YETKI;
        public int PT_OP_FATURALAMA_DUZENLE;

        public int PT_ALINAN_UCRETLERI_GORME;
        public int PT_VERILEN_UCRETLERI_GORME;
        public int PT_VERILEN_UCRETLERI_DEGISTIRME;

        public int PT_SINIRLI_KULLANICI_DIS;
        public int PT_KILITLI_TARIHTEN_ONCESINE_KAYIT;



        /// <summary>
        /// This uses the same connection fallback and exception behaviour as the FW_ loader. The
        /// nine code blocks below run in sequence against one DataTable, and each block writes only
        /// its own fields.
        /// </summary>
        public ClsPTYetkileri(NpgsqlConnection conn)
        {
            NpgsqlConnection c = null;
            if (null != conn)
                c = conn;
            if (null == c)
                c = GenelStatic.myDBUtils.GetConn();

            // The LEFT JOIN has the same shape as the FW_ query with prefix PT_%, so each PT_ code
            // returns either its grant rows or one row with null y columns. Every read below
            // filters on an exact kkod value, so any other rows the LIKE pattern matches are not
            // read.
            DataTable yetkiler = MyDBUtils.GetAsTable(@"SELECT k.guvenozelyetkikodu kkod, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                and y.kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)
            WHERE k.guvenozelyetkikodu like ('PT_%' )", c, GenelStatic.ayarlar.kullanici);

            // Select takes an exact kkod match. Because the join keeps every code row, an empty
            // result means PT_TALEP is not in the code table at all.
            DataRow[] rows = yetkiler.Select("kkod = 'PT_TALEP'");
            if (rows.Length == 0)
            {
                PT_TALEP_YETKI = 0;
                PT_TALEP_DUZENLE = 0;
                PT_TALEP_SILME = 0;
            }
            else
            {
                // ykod is null only when no group of the user grants PT_TALEP. In that case the
                // defaults defyetki1, defyetki2 and defyetki3 apply.
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    PT_TALEP_YETKI = Convert.ToInt32(rows[0]["defyetki1"]);
                    PT_TALEP_DUZENLE = Convert.ToInt32(rows[0]["defyetki2"]);
                    PT_TALEP_SILME = Convert.ToInt32(rows[0]["defyetki3"]);
                }
                else
                {
                    // These are three independent maxima over the PT_TALEP grant rows. Grants
                    // (1,1,0) and (1,0,1) give YETKI 1, DUZENLE 1 and SILME 1, a combination no
                    // single group holds.
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'PT_TALEP'");
                    PT_TALEP_YETKI = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'PT_TALEP'");
                    PT_TALEP_DUZENLE = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki3)", "kkod = 'PT_TALEP'");
                    PT_TALEP_SILME = Convert.ToInt32(maxDeger);
                }
            }

            // PT_OPERASYON follows the same three-column pattern as PT_TALEP.
            rows = yetkiler.Select("kkod = 'PT_OPERASYON'");
            if (rows.Length == 0)
            {
                PT_OPERASYON_YETKI = 0;
                PT_OPERASYON_DUZENLE = 0;
                PT_OPERASYON_SILME = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    PT_OPERASYON_YETKI = Convert.ToInt32(rows[0]["defyetki1"]);
                    PT_OPERASYON_DUZENLE = Convert.ToInt32(rows[0]["defyetki2"]);
                    PT_OPERASYON_SILME = Convert.ToInt32(rows[0]["defyetki3"]);
                }
                else
                {
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'PT_OPERASYON'");
                    PT_OPERASYON_YETKI = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'PT_OPERASYON'");
                    PT_OPERASYON_DUZENLE = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki3)", "kkod = 'PT_OPERASYON'");
                    PT_OPERASYON_SILME = Convert.ToInt32(maxDeger);
                }
            }

            // The code read here is PT_OPERASYON_ONAY, while the fields carry ARAC in their names.
            // yetki2 maps to the _DUZENLE field and yetki3 to the _IPTAL field.
            rows = yetkiler.Select("kkod = 'PT_OPERASYON_ONAY'");
            if (rows.Length == 0)
            {
                PT_ARAC_OPERASYON_ONAY = 0;
                PT_ARAC_OPERASYON_ONAY_DUZENLE = 0;
                PT_ARAC_OPERASYON_ONAY_IPTAL = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    PT_ARAC_OPERASYON_ONAY = Convert.ToInt32(rows[0]["defyetki1"]);
                    PT_ARAC_OPERASYON_ONAY_DUZENLE = Convert.ToInt32(rows[0]["defyetki2"]);
                    PT_ARAC_OPERASYON_ONAY_IPTAL = Convert.ToInt32(rows[0]["defyetki3"]);
                }
                else
                {
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'PT_OPERASYON_ONAY'");
                    PT_ARAC_OPERASYON_ONAY = Convert.ToInt32(maxDeger);//PT_ARAC_OPERASYON_ONAY = PT_OPERASYON_ONAY 
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'PT_OPERASYON_ONAY'");
                    PT_ARAC_OPERASYON_ONAY_DUZENLE = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki3)", "kkod = 'PT_OPERASYON_ONAY'");
                    PT_ARAC_OPERASYON_ONAY_IPTAL = Convert.ToInt32(maxDeger);
                }
            }

            // PT_KAPATMA maps yetki1 to YETKI, yetki2 to DUZENLE and yetki3 to SILME.
            rows = yetkiler.Select("kkod = 'PT_KAPATMA'");
            if (rows.Length == 0)
            {
                PT_KAPATMA_YETKI = 0;
                PT_KAPATMA_DUZENLE = 0;
                PT_KAPATMA_SILME = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    PT_KAPATMA_YETKI = Convert.ToInt32(rows[0]["defyetki1"]);
                    PT_KAPATMA_DUZENLE = Convert.ToInt32(rows[0]["defyetki2"]);
                    PT_KAPATMA_SILME = Convert.ToInt32(rows[0]["defyetki3"]);
                }
                else
                {
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'PT_KAPATMA'");
                    PT_KAPATMA_YETKI = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'PT_KAPATMA'");
                    PT_KAPATMA_DUZENLE = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki3)", "kkod = 'PT_KAPATMA'");
                    PT_KAPATMA_SILME = Convert.ToInt32(maxDeger);
                }
            }

            // PT_FATURALAMA uses the same yetki1/yetki2/yetki3 to YETKI/DUZENLE/SILME mapping.
            rows = yetkiler.Select("kkod = 'PT_FATURALAMA'");
            if (rows.Length == 0)
            {
                PT_FATURALAMA_YETKI = 0;
                PT_FATURALAMA_DUZENLE = 0;
                PT_FATURALAMA_SILME = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    PT_FATURALAMA_YETKI = Convert.ToInt32(rows[0]["defyetki1"]);
                    PT_FATURALAMA_DUZENLE = Convert.ToInt32(rows[0]["defyetki2"]);
                    PT_FATURALAMA_SILME = Convert.ToInt32(rows[0]["defyetki3"]);
                }
                else
                {
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'PT_FATURALAMA'");
                    PT_FATURALAMA_YETKI = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'PT_FATURALAMA'");
                    PT_FATURALAMA_DUZENLE = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki3)", "kkod = 'PT_FATURALAMA'");
                    PT_FATURALAMA_SILME = Convert.ToInt32(maxDeger);
                }
            }

            // Only yetki1 and yetki2 are read for PT_OP_FATURALAMA, in both branches.
            rows = yetkiler.Select("kkod = 'PT_OP_FATURALAMA'");
            if (rows.Length == 0)
            {
                PT_OP_FATURALAMA_YETKI = 0;
                PT_OP_FATURALAMA_DUZENLE = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    PT_OP_FATURALAMA_YETKI = Convert.ToInt32(rows[0]["defyetki1"]);
                    PT_OP_FATURALAMA_DUZENLE = Convert.ToInt32(rows[0]["defyetki2"]);
                }
                else
                {
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'PT_OP_FATURALAMA'");
                    PT_OP_FATURALAMA_YETKI = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'PT_OP_FATURALAMA'");
                    PT_OP_FATURALAMA_DUZENLE = Convert.ToInt32(maxDeger);
                }
            }

            // All three fee fields come from the single PT_UCRET_GORME code:
            // PT_ALINAN_UCRETLERI_GORME from yetki1, PT_VERILEN_UCRETLERI_GORME from yetki2 and
            // PT_VERILEN_UCRETLERI_DEGISTIRME from yetki3.
            rows = yetkiler.Select("kkod = 'PT_UCRET_GORME'");
            if (rows.Length == 0)
            {
                PT_ALINAN_UCRETLERI_GORME = 0;
                PT_VERILEN_UCRETLERI_GORME = 0;
                PT_VERILEN_UCRETLERI_DEGISTIRME = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    PT_ALINAN_UCRETLERI_GORME = Convert.ToInt32(rows[0]["defyetki1"]);
                    PT_VERILEN_UCRETLERI_GORME = Convert.ToInt32(rows[0]["defyetki2"]);
                    PT_VERILEN_UCRETLERI_DEGISTIRME = Convert.ToInt32(rows[0]["defyetki3"]);
                }
                else
                {
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'PT_UCRET_GORME'");
                    PT_ALINAN_UCRETLERI_GORME = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'PT_UCRET_GORME'");
                    PT_VERILEN_UCRETLERI_GORME = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki3)", "kkod = 'PT_UCRET_GORME'");
                    PT_VERILEN_UCRETLERI_DEGISTIRME = Convert.ToInt32(maxDeger);
                }
            }


            // The code PT_SINIRLI_KULLANICI feeds the field PT_SINIRLI_KULLANICI_DIS, and only
            // yetki1 is read.
            rows = yetkiler.Select("kkod = 'PT_SINIRLI_KULLANICI'");
            if (rows.Length == 0)
            {
                PT_SINIRLI_KULLANICI_DIS = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    PT_SINIRLI_KULLANICI_DIS = Convert.ToInt32(rows[0]["defyetki1"]);
                }
                else
                {
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'PT_SINIRLI_KULLANICI'");
                    PT_SINIRLI_KULLANICI_DIS = Convert.ToInt32(maxDeger);
                }
            }
            // PT_KAYIT_YETKISI feeds PT_KILITLI_TARIHTEN_ONCESINE_KAYIT from yetki1 alone.
            rows = yetkiler.Select("kkod = 'PT_KAYIT_YETKISI'");
            if (rows.Length == 0)
            {
                PT_KILITLI_TARIHTEN_ONCESINE_KAYIT = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    PT_KILITLI_TARIHTEN_ONCESINE_KAYIT = Convert.ToInt32(rows[0]["defyetki1"]);
                }
                else
                {
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'PT_KAYIT_YETKISI'");
                    PT_KILITLI_TARIHTEN_ONCESINE_KAYIT = Convert.ToInt32(maxDeger);
                }
            }
        }
    }

    /// <summary>
    /// Loads the KONT_DEPO_ permissions. Each is the maximum yetki1 over the returned rows, with no
    /// default branch.
    /// </summary>
    public class ClsKontDepoYonetimYetkileri
    {
        public int KONT_DEPO_YETKI;
        public int KONT_DEPO_KANTAR_LIST_SIPARISNO;

        /// <summary>
        /// Uses the same connection fallback as the other loaders.
        /// </summary>
        public ClsKontDepoYonetimYetkileri(NpgsqlConnection conn)
        {
            NpgsqlConnection c = null;
            if (null != conn)
                c = conn;
            if (null == c)
                c = GenelStatic.myDBUtils.GetConn();

            // Unlike the FW_ and PT_ queries, the user-group condition is in WHERE, so rows are
            // filtered after the join rather than in it. The first column keeps its name
            // guvenozelyetkikodu because it has no kkod alias, which is why the filters below use
            // that name.
            DataTable yetkiler = MyDBUtils.GetAsTable(@"SELECT k.guvenozelyetkikodu, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                WHERE k.guvenozelyetkikodu like ('KONT_DEPO_%' ) 
                and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)", c, GenelStatic.ayarlar.kullanici);

            // No row for KONT_DEPO_YETKI gives 0. Otherwise the field takes the highest yetki1
            // among the returned rows.
            DataRow[] rows = yetkiler.Select("guvenozelyetkikodu = 'KONT_DEPO_YETKI' ");
            if (rows.Length == 0)
            {
                KONT_DEPO_YETKI = 0;
            }
            else
            {
                // For example, rows with yetki1 values 0 and 1 give KONT_DEPO_YETKI = 1.
                Object maxDeger = yetkiler.Compute("Max(yetki1)", "guvenozelyetkikodu = 'KONT_DEPO_YETKI'");
                KONT_DEPO_YETKI = Convert.ToInt32(maxDeger);
            }

            // KONT_DEPO_KANTAR_LIST_SIPARISNO is read exactly like KONT_DEPO_YETKI, from yetki1
            // only.
            rows = yetkiler.Select("guvenozelyetkikodu = 'KONT_DEPO_KANTAR_LIST_SIPARISNO' ");
            if (rows.Length == 0)
            {
                KONT_DEPO_KANTAR_LIST_SIPARISNO = 0;
            }
            else
            {
                Object maxDeger = yetkiler.Compute("Max(yetki1)", "guvenozelyetkikodu = 'KONT_DEPO_KANTAR_LIST_SIPARISNO'");
                KONT_DEPO_KANTAR_LIST_SIPARISNO = Convert.ToInt32(maxDeger);
            }

        }
    }
    /// <summary>
    /// Loads three SB_ permission fields from two codes, SB_OZEL_YETKILERI and SB_SIRKET_YETKI.
    /// </summary>
    public class ClsSureliBelgeYetkileri
    {
        public int SURELI_BELGE_DENETIM;
        public int SURELI_BELGE_SIGORTA_NET_PRIMLERI_GORME;
        public int SIRKET_SURELI_BELGE_TAM_YETKI;

        /// <summary>
        /// Uses the same connection fallback as the other loaders.
        /// </summary>
        public ClsSureliBelgeYetkileri(NpgsqlConnection conn)
        {
            NpgsqlConnection c = null;
            if (null != conn)
                c = conn;
            if (null == c)
                c = GenelStatic.myDBUtils.GetConn();

            // The group filter is in WHERE, as in the KONT_DEPO_ query, but the kkod alias is
            // kept, so the filters below use kkod.
            DataTable yetkiler = MyDBUtils.GetAsTable(@"SELECT k.guvenozelyetkikodu kkod, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
            WHERE k.guvenozelyetkikodu like ('SB_%' ) 
            and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)", c, GenelStatic.ayarlar.kullanici);

            // SB_OZEL_YETKILERI carries two values: yetki1 goes to SURELI_BELGE_DENETIM and yetki2
            // to SURELI_BELGE_SIGORTA_NET_PRIMLERI_GORME.
            DataRow[] rows = yetkiler.Select("kkod = 'SB_OZEL_YETKILERI'");
            if (rows.Length == 0)
            {
                SURELI_BELGE_DENETIM = 0;
                SURELI_BELGE_SIGORTA_NET_PRIMLERI_GORME = 0;
            }
            else
            {
                // Defaults are taken when the first row's ykod is null, as in the FW_ loader.
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    SURELI_BELGE_DENETIM = Convert.ToInt32(rows[0]["defyetki1"]);
                    SURELI_BELGE_SIGORTA_NET_PRIMLERI_GORME = Convert.ToInt32(rows[0]["defyetki2"]);
                }
                else
                {
                    // Separate maxima per column, so each of the two fields can come from a
                    // different group.
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'SB_OZEL_YETKILERI'");
                    SURELI_BELGE_DENETIM = Convert.ToInt32(maxDeger);
                    maxDeger = yetkiler.Compute("Max(yetki2)", "kkod = 'SB_OZEL_YETKILERI'");
                    SURELI_BELGE_SIGORTA_NET_PRIMLERI_GORME = Convert.ToInt32(maxDeger);
                }
            }
            // SB_SIRKET_YETKI has no default branch. No row gives 0, and otherwise the field takes
            // the highest yetki1.
            rows = yetkiler.Select("kkod = 'SB_SIRKET_YETKI' ");
            if (rows.Length == 0)
            {
                SIRKET_SURELI_BELGE_TAM_YETKI = 0;
            }
            else
            {
                Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'SB_SIRKET_YETKI'");
                SIRKET_SURELI_BELGE_TAM_YETKI = Convert.ToInt32(maxDeger);
            }
        }
    }

    /// <summary>
    /// Loads the single YAKIT_ permission field.
    /// </summary>
    public class ClsYakitYetkiler
    {
        public int YAKIT_DEPO_SIFIRLAMA_TUMU;

        public ClsYakitYetkiler(NpgsqlConnection conn)
        {
            NpgsqlConnection c = null;
            if (null != conn)
                c = conn;
            if (null == c)
                c = GenelStatic.myDBUtils.GetConn();

            // Same LEFT JOIN shape as the FW_ and PT_ queries, with the group filter in the join
            // condition, so the default branch below can be reached.
            DataTable yetkiler = MyDBUtils.GetAsTable(@"SELECT k.guvenozelyetkikodu kkod, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                and y.kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)
            WHERE k.guvenozelyetkikodu like ('YAKIT_%' )", c, GenelStatic.ayarlar.kullanici);

            // The code YAKIT_DEPO_SIFIRLAMA feeds the field YAKIT_DEPO_SIFIRLAMA_TUMU.
            DataRow[] rows = yetkiler.Select("kkod = 'YAKIT_DEPO_SIFIRLAMA'");
            if (rows.Length == 0)
            {
                YAKIT_DEPO_SIFIRLAMA_TUMU = 0;
            }
            else
            {
                if (Convert.IsDBNull(rows[0]["ykod"]))
                {
                    // No group grants the code, so its yetki1 default applies.
                    YAKIT_DEPO_SIFIRLAMA_TUMU = Convert.ToInt32(rows[0]["defyetki1"]);
                }
                else
                {
                    // The highest yetki1 among the user's granting groups.
                    Object maxDeger = yetkiler.Compute("Max(yetki1)", "kkod = 'YAKIT_DEPO_SIFIRLAMA'");
                    YAKIT_DEPO_SIFIRLAMA_TUMU = Convert.ToInt32(maxDeger);
                }
            }
        }
    }

    /// <summary>
    /// Loads TEK_SER_ATOLYE_YETKI as the highest yetki1 over the returned rows, or 0 when there are
    /// none.
    /// </summary>
    public class ClsTeknikServisYonetimYetkileri
    {
        public int TEK_SER_ATOLYE_YETKI;

        public ClsTeknikServisYonetimYetkileri(NpgsqlConnection conn)
        {
            NpgsqlConnection c = null;
            if (null != conn)
                c = conn;
            if (null == c)
                c = GenelStatic.myDBUtils.GetConn();

            // The group filter is in WHERE and there is no kkod alias, as in the KONT_DEPO_ query,
            // so filters use guvenozelyetkikodu.
            DataTable yetkiler = MyDBUtils.GetAsTable(@"SELECT k.guvenozelyetkikodu, y.guvenozelyetkikodu ykod,
                                                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                                                k.yetki5 defyetki5, 
                                                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                                                FROM guven_ozel_yetki_kodlari k
                                                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                                                WHERE k.guvenozelyetkikodu like ('TEK_SER_%' ) 
                                                and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)", c, GenelStatic.ayarlar.kullanici);

            // This checks whether the workshop code itself reached the user. The Compute below
            // filters to the same code.
            DataRow[] rows = yetkiler.Select("guvenozelyetkikodu = 'TEK_SER_ATOLYE_YETKI'");
            if (rows.Length == 0)
            {
                TEK_SER_ATOLYE_YETKI = 0;
            }
            else
            {
                // Compute takes the maximum yetki1 over the rows of this code.
                Object maxDeger = yetkiler.Compute("Max(yetki1)", "guvenozelyetkikodu = 'TEK_SER_ATOLYE_YETKI'");
                TEK_SER_ATOLYE_YETKI = Convert.ToInt32(maxDeger);
            }
        }
    }

    /// <summary>
    /// Loads two values from the single ARAC_SOK_KONTROL_ONAY code.
    /// </summary>
    public class ClsAracSokKontrolYetkileri
    {
        public int ARAC_SOK_KONTROL_ONAY_YETKI;
        public int ARAC_SOK_KONTROL_ONAY_IPTAL_YETKI;

        public ClsAracSokKontrolYetkileri(NpgsqlConnection conn)
        {
            NpgsqlConnection c = null;
            if (null != conn)
                c = conn;
            if (null == c)
                c = GenelStatic.myDBUtils.GetConn();

            // Same query shape as the TEK_SER_ loader: group filter in WHERE and no kkod alias.
            DataTable yetkiler = MyDBUtils.GetAsTable(@"SELECT k.guvenozelyetkikodu, y.guvenozelyetkikodu ykod,
                                                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                                                k.yetki5 defyetki5, 
                                                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                                                FROM guven_ozel_yetki_kodlari k
                                                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                                                WHERE k.guvenozelyetkikodu like ('ARAC_SOK_KONTROL_%' ) 
                                                and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)", c, GenelStatic.ayarlar.kullanici);

            // This checks whether the approval code itself reached the user. The same per-code
            // filter is applied in Compute.
            DataRow[] rows = yetkiler.Select("guvenozelyetkikodu = 'ARAC_SOK_KONTROL_ONAY'");
            if (rows.Length == 0)
            {
                ARAC_SOK_KONTROL_ONAY_YETKI = 0;
                ARAC_SOK_KONTROL_ONAY_IPTAL_YETKI = 0;
            }
            else
            {
                // yetki1 goes to ARAC_SOK_KONTROL_ONAY_YETKI. yetki2, maximised separately, goes
                // to ARAC_SOK_KONTROL_ONAY_IPTAL_YETKI.
                Object maxDeger = yetkiler.Compute("Max(yetki1)", "guvenozelyetkikodu = 'ARAC_SOK_KONTROL_ONAY'");
                ARAC_SOK_KONTROL_ONAY_YETKI = Convert.ToInt32(maxDeger);
                maxDeger = yetkiler.Compute("Max(yetki2)", "guvenozelyetkikodu = 'ARAC_SOK_KONTROL_ONAY'");
                ARAC_SOK_KONTROL_ONAY_IPTAL_YETKI = Convert.ToInt32(maxDeger);
            }
        }
    }
}
