/*
 * Works out what the current user may do on one form. The constructor grants everything to the
 * super user without a query. For anyone else it loads the form's masks for four scopes, OR-ing
 * each group's mask with a fallback to the form's defaults, and wraps each mask in an
 * ErisimKontrol. Oku, Ekle, Deg and Sil then OR the matching flag across the four scopes. A
 * FORM_SALT_OKUMA value of 1 forces Ekle, Deg and Sil to 0 and SaltOkunur to true.
 * FormUtils.FormGuvenlikKriter reads the same tables to filter rows.
 */
using MeldeVik.utils;
using static prj1.utils.GuvenlikUtil;
using System;
using System.Data;
using System.Linq;

namespace prj1.utils
{
    public class FormYetki
    {
        public int Oku
        {
            // A right granted in any one of the four scopes is enough, because the flags are
            // OR-ed.
            get
            { return genelErisim.oku | masrafMErisim.oku | kendiErisim.oku | aracGrupErisim.oku; }
            set { oku = value; }
        }
        private int oku;
        public int Ekle
        {
            get
            {
                // FORM_SALT_OKUMA is read through type names rather than from this instance, so
                // its value applies to every FormYetki alike.
                if(MeldeVik.utils.GuvenOzelYetkiler.FormOzelYetkileri.FORM_SALT_OKUMA == 1)
                {
                    return 0;
                }
                return genelErisim.ekle | masrafMErisim.ekle | kendiErisim.ekle | aracGrupErisim.ekle; }
        }
        public int Deg
        {
            get
            {
                if (MeldeVik.utils.GuvenOzelYetkiler.FormOzelYetkileri.FORM_SALT_OKUMA == 1)
                {
                    return 0;
                }
                return genelErisim.deg | masrafMErisim.deg | kendiErisim.deg | aracGrupErisim.deg; }
        }
        public int Sil{
            get
            {
                if (MeldeVik.utils.GuvenOzelYetkiler.FormOzelYetkileri.FORM_SALT_OKUMA == 1)
                {
                    return 0;
                }
                return genelErisim.sil | masrafMErisim.sil | kendiErisim.sil | aracGrupErisim.sil; }}
        private int ekle;
        private int deg;
        private int sil;
        private int ara;
        /// <summary>
        /// Unlike Oku, Ekle, Deg and Sil, Ara is just the stored value and is not derived from the
        /// scopes.
        /// </summary>
        public int Ara {
            get { return ara; }
            set { ara = value; }
        }
        private bool saltOkunur;
        public bool SaltOkunur
        {
            get {
                if (MeldeVik.utils.GuvenOzelYetkiler.FormOzelYetkileri.FORM_SALT_OKUMA == 1)
                {
                    return true;
                }
                return saltOkunur; }
            set { saltOkunur = value; }
        }
        public int genel;
        public ErisimKontrol genelErisim;
        public ErisimKontrol masrafMErisim;
        public ErisimKontrol kendiErisim;
        public ErisimKontrol aracGrupErisim;
        public string formName;

        public FormYetki(string formName)
        {
            this.formName = formName;

            // The super user skips the database entirely and gets ErisimKontrol(1) in all four
            // scopes.
            if (Genel.GenelStatic.ayarlar.kullanici == Sabitler.superUser)
            {
                genelErisim = new ErisimKontrol(1);
                masrafMErisim = new ErisimKontrol(1);
                aracGrupErisim = new ErisimKontrol(1);
                kendiErisim = new ErisimKontrol(1);
                return;
            }

            // The left join keeps the guven_form row even when none of the user's groups has an
            // entry, and coalesce then takes the form's default mask. bit_or merges several
            // groups, so masks 1 and 6 give 7. As the aliases show, bit 1 is read, 2 add, 4 change
            // and 8 delete. Only the raw mask columns are read below.
            string query = @"select guvenformid, formadi, kendi, sign(kendi&1) as kendi_oku, sign(kendi&2) kendi_ekle, sign(kendi&4) kendi_deg, sign(kendi&8) kendi_sil,
                genel, sign(genel&1) as genel_oku, sign(genel&2) genel_ekle, sign(genel&4) genel_deg, sign(genel&8) genel_sil,
                masrafmerkezi, sign(masrafmerkezi&1) as mm_oku, sign(masrafmerkezi&2) mm_ekle, sign(masrafmerkezi&4) mm_deg, sign(masrafmerkezi&8) mm_sil,
                aracgrup, sign(aracgrup&1) as aracgrup_oku, sign(aracgrup&2) aracgrup_ekle, sign(aracgrup&4) aracgrup_deg, sign(aracgrup&8) aracgrup_sil
                 from (
                select f.guvenformid, f.formadi, 
	                bit_or (coalesce(y.kendi, f.defkendi)) kendi,
	                bit_or (coalesce(y.masrafmerkezi, f.defmasrafmerkezi)) masrafmerkezi,
	                bit_or (coalesce(y.sirket, f.defsirket)) sirket,
	                bit_or (coalesce(y.genel, f.defgenel)) genel,	
	                bit_or (coalesce(y.aracgrup, f.defaracgrup)) aracgrup
                from guven_form f 
                left join guven_kull_grup_form_yetki y on f.guvenformid = y.guvenformid 
                and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = " + MyFunctions.EscapeText(Genel.GenelStatic.ayarlar.kullanici) + ") where formadi = " + MyFunctions.EscapeText(formName) + 
                @"  group by f.guvenformid, f.formadi
                ) y ";

                DataTable dt = Genel.GenelStatic.myDBUtils.GetAsTable(query);
                // When the query returns no row, every scope gets ErisimKontrol(0).
                if(dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    genelErisim = new ErisimKontrol(0, Convert.ToInt32(dr["genel"]));
                    masrafMErisim = new ErisimKontrol(0, Convert.ToInt32(dr["masrafmerkezi"]));
                    aracGrupErisim = new ErisimKontrol(0, Convert.ToInt32(dr["aracgrup"]));
                    kendiErisim = new ErisimKontrol(0, Convert.ToInt32(dr["kendi"]));
                }
                else
                {
                    genelErisim = new ErisimKontrol(0);
                    masrafMErisim = new ErisimKontrol(0);
                    aracGrupErisim = new ErisimKontrol(0);
                    kendiErisim = new ErisimKontrol(0);
                }
        }
    }
}
