/*
 * Builds a snapshot of one user's order-related permission values when an instance is created. The
 * constructor runs one query that loads every code matching 'SP_%', each alongside any rows the
 * user's groups hold for it. It then walks a fixed list of codes and fills one to five int fields
 * per code. A field gets 0 when the code is absent, the code's default columns when none of the
 * user's groups defines it, and otherwise the largest value of each column across those groups.
 * Nothing in the class reloads the fields, so a new instance is needed to see database changes.
 */
using System;
using System.Linq;
using System.Data;
using Npgsql;
using prj1;
using prj1.utils;

namespace MeldeVik.utils
{
    /// <summary>
    /// Each public int holds one permission value for the user named in
    /// Genel.GenelStatic.ayarlar.kullanici. Within this class only the constructor writes the
    /// fields. Fields without an initializer start at 0, the same value the constructor stores when
    /// a code is not found.
    /// </summary>
    public class ClsSiparisYetkileri
    {
        /// <summary>
        /// These four are filled in order from columns 1 to 4 of code
        /// SP_SIPARIS_GORME_DURUM_YETKILERI: talep, operasyon, kapanan, faturalanan. The
        /// constructor's block for that code assigns all four on each of its three paths.
        /// </summary>
        public int SP_SIPARIS_GORME_DURUM_YETKI_TALEP = 1;
        public int SP_SIPARIS_GORME_DURUM_YETKI_OPERASYON = 1;
        public int SP_SIPARIS_GORME_DURUM_YETKI_KAPANAN = 1;
        public int SP_SIPARIS_GORME_DURUM_YETKI_FATURALANAN = 1;

        /// <summary>
        /// Filled from column 1 of code SP_SONRAKI_GUN_KAPANAN_KAYIT_DEGISTIRME, the only column of
        /// that code read here.
        /// </summary>
        public int SP_SONRAKI_GUN_KAPANAN_KAYIT_DEGISTIRME;
        /// <summary>
        /// Filled from column 1 of code SP_FATURALANAN_SIPARIS_DEGISTIRME.
        /// </summary>
        public int SP_FATURALANAN_SIPARIS_DEGISTIRME;
        /// <summary>
        /// Filled from column 2 of the same code, SP_FATURALANAN_SIPARIS_DEGISTIRME. The
        /// absent-code branch does not assign it, so in that case it keeps its initial 0.
        /// </summary>
        public int SP_FATURALANAN_SIPARIS_KISITLI_DEGISTIRME; //'bu daha artan bir yetki artýk olmak zorunda deðil
        /// <summary>
        /// Code SP_KIRALIK_ODEME_YETKILERI feeds five fields, and not in declaration order.
        /// DEGISTIRME reads column 2, while GORME on the next line reads column 1.
        /// </summary>
        public int SP_KIRALIK_ODEME_YETKILERI_DEGISTIRME;
        public int SP_KIRALIK_ODEME_YETKILERI_GORME;
        /// <summary>
        /// IPTAL reads column 3 and IPTAL2 reads column 4 of SP_KIRALIK_ODEME_YETKILERI.
        /// </summary>
        public int SP_KIRALIK_ODEME_YETKILERI_IPTAL;
        public int SP_KIRALIK_ODEME_YETKILERI_IPTAL2;
        /// <summary>
        /// Code SP_TAHSILAT_YAPILDI supplies ISARETLEME from column 1 and ISARET_KALDIRMA from
        /// column 2.
        /// </summary>
        public int SP_TAHSILAT_YAPILDI_ISARETLEME;
        public int SP_TAHSILAT_YAPILDI_ISARET_KALDIRMA;
        /// <summary>
        /// Columns 1 to 4 of code SP_EK_HIZMET_TEDARIKCI_ODEME fill ODEME, ODEME_IPTAL,
        /// ODEME_KONTROL and ODEME_KONTROL_IPTAL, in that order.
        /// </summary>
        public int SP_EK_HIZMET_TEDARIKCI_ODEME;
        public int SP_EK_HIZMET_TEDARIKCI_ODEME_IPTAL;
        public int SP_EK_HIZMET_TEDARIKCI_ODEME_KONTROL;
        public int SP_EK_HIZMET_TEDARIKCI_ODEME_KONTROL_IPTAL;
        /// <summary>
        /// Filled from column 1 of a separate code, SP_EK_HIZMET_TEDARIKCI_ODEME_DEGISTIRME, whose
        /// name differs from this field's.
        /// </summary>
        public int SP_EK_HIZMET_TEDARIKCI_ODEME_DEG_ODEME_ONCESI;
        /// <summary>
        /// Code SP_EK_HIZMET_MUSTERI supplies FATURALANMAZ_DEG from column 1 and DEKONT_DEG from
        /// column 2.
        /// </summary>
        public int SP_EK_HIZMET_MUSTERI_FATURALANMAZ_DEG;
        public int SP_EK_HIZMET_MUSTERI_DEKONT_DEG;
        /// <summary>
        /// Code SP_EK_HIZMET_KILIT supplies KILIT from column 1 and KILIT_IPTAL from column 2.
        /// </summary>
        public int SP_EK_HIZMET_KILIT;
        public int SP_EK_HIZMET_KILIT_IPTAL;
        public int SP_KIRALIK_ODEME_YETKILERI_ODENMIS_UCRET_DEGISTIRME;
        /// <summary>
        /// Filled from column 5 of code SP_KIRALIK_ODEME_YETKILERI, the highest column the query
        /// returns.
        /// </summary>
        public int SP_KIRALIK_ODEME_YETKILERI_LISTEDEN_SECIM;
        /// <summary>
        /// Filled from column 1 of code SP_KIRALIK_ODEME_KONTROL_YETKILERI. The code ends in
        /// YETKILERI while the field ends in YETKISI.
        /// </summary>
        public int SP_KIRALIK_ODEME_KONTROL_YETKISI;
        /// <summary>
        /// Filled from column 1 of the code with the same name, SP_KILITLI_AY_DEGISTIRME.
        /// </summary>
        public int SP_KILITLI_AY_DEGISTIRME;
        /// <summary>
        /// Filled from column 1 of the code with the same name, SP_KIRALIK_FATURA_ONAY.
        /// </summary>
        public int SP_KIRALIK_FATURA_ONAY;
        /// <summary>
        /// Filled from column 1 of code SP_TAM_YETKI. SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU, declared
        /// further down, reads column 2 of the same code.
        /// </summary>
        public int SP_TAM_YETKI_KAR_MERKEZI;
        /// <summary>
        /// Code SP_OZMAL_IRSALIYE_ONAY maps ODEME to column 1, ARSIV to column 2, ODEME_IPTAL to
        /// column 3 and ONAY_ONCESI_DEGISTIRME to column 4. The column order therefore differs from
        /// the order of these four declarations.
        /// </summary>
        public int SP_OZMAL_IRSALIYE_ONAY_ODEME;
        public int SP_OZMAL_IRSALIYE_ONAY_ODEME_IPTAL;
        public int SP_OZMAL_IRSALIYE_ONAY_ONCESI_DEGISTIRME;
        public int SP_OZMAL_IRSALIYE_ONAY_ARSIV;

        //Ucret Degistirme yetkileri
        public int SP_UCRET_DEGISTIRME_TASIMA;
        /// <summary>
        /// Code SP_UCRET_DEGISTIRME fills TASIMA, BEKLEME, BOS_TASIMA and EK_HIZMET from columns 1
        /// to 4. This field takes column 2; column 5 of that code is not read.
        /// </summary>
        public int SP_UCRET_DEGISTIRME_BEKLEME;
        public int SP_UCRET_DEGISTIRME_BOS_TASIMA;
        public int SP_UCRET_DEGISTIRME_EK_HIZMET;

        //bunlar ayrý olabilir 'Ek Hizmet ozet bilgisi', 'OPERASYON ARAÇ DURUM'
        public int SP_LISTE_EK_HIZMET_OZET_GORME;
        /// <summary>
        /// Filled from column 2 of code SP_LISTE_OZEL_BILGI_GORME_YETKILERI.
        /// SP_LISTE_EK_HIZMET_OZET_GORME above takes column 1 of the same code.
        /// </summary>
        public int SP_LISTE_OPERASYON_ARAÇ_DURUM_GORME;

        //'Özel not',
        public int SP_OZEL_NOT_GORME;
        //'kapanan is' daki kayit kopyala
        public int SP_KAPANAN_ISLERI_KOPYALA;
        //Fatura Numarasi Görme / Degistirme
        public int SP_FATURA_NUMARASI_YETKILERI_GORME;
        /// <summary>
        /// Filled from column 2 of code SP_FATURA_NUMARASI_YETKILERI. The GORME field above takes
        /// column 1.
        /// </summary>
        public int SP_FATURA_NUMARASI_YETKILERI_DEGISTIRME;
        //Verili Ücret Degistirme yetkileri
        public int SP_VERILEN_UCRET_DEGISTIRME_TASIMA;
        /// <summary>
        /// Code SP_VERILEN_UCRET_DEGISTIRME fills TASIMA, BEKLEME, BOS_TASIMA and EK_HIZMET from
        /// columns 1 to 4, with this field on column 2. Its column 5 goes to the SIGORTA_PRIMI
        /// field.
        /// </summary>
        public int SP_VERILEN_UCRET_DEGISTIRME_BEKLEME;
        public int SP_VERILEN_UCRET_DEGISTIRME_BOS_TASIMA;
        public int SP_VERILEN_UCRET_DEGISTIRME_EK_HIZMET;
        //Ucret Görme yetkileri
        public int SP_UCRET_GORME_TASIMA;
        /// <summary>
        /// Code SP_UCRET_GORME fills the four GORME fields from columns 1 to 4 in declaration
        /// order, with this field on column 2.
        /// </summary>
        public int SP_UCRET_GORME_BEKLEME;
        public int SP_UCRET_GORME_BOS_TASIMA;
        public int SP_UCRET_GORME_EK_HIZMET;
      
        //Miktar Degistirme yetkileri
        public int SP_MIKTAR_DEGISTIRME;
        /// <summary>
        /// Code SP_MIKTAR_YETKILERI supplies SP_MIKTAR_DEGISTIRME from column 1 and this field from
        /// column 2.
        /// </summary>
        public int SP_VERILEN_MIKTAR_DEGISTIRME;

        //Verilen ücret Görme / Degistirme SIGORTA_PRIMI eklendi      
        public int SP_VERILEN_UCRET_GORME_SIGORTA_PRIMI;
        /// <summary>
        /// Filled from column 5 of SP_VERILEN_UCRET_DEGISTIRME. The GORME field above it takes
        /// column 5 of SP_VERILEN_UCRET_GORME.
        /// </summary>
        public int SP_VERILEN_UCRET_DEGISTIRME_SIGORTA_PRIMI;

        //Verili Ücret Görme yetkileri
        public int SP_VERILEN_UCRET_GORME_TASIMA;
        /// <summary>
        /// Code SP_VERILEN_UCRET_GORME fills these four from columns 1 to 4, with this field on
        /// column 2.
        /// </summary>
        public int SP_VERILEN_UCRET_GORME_BEKLEME;
        public int SP_VERILEN_UCRET_GORME_BOS_TASIMA;
        public int SP_VERILEN_UCRET_GORME_EK_HIZMET;

//Ucret Ekleme yetkileri
        public int SP_UCRET_EKLEME_TASIMA;
        /// <summary>
        /// Code SP_UCRET_EKLEME fills the four EKLEME fields from columns 1 to 4, with this field
        /// on column 2.
        /// </summary>
        public int SP_UCRET_EKLEME_BEKLEME;
        public int SP_UCRET_EKLEME_BOS_TASIMA;
        public int SP_UCRET_EKLEME_EK_HIZMET;

        //Verili Ücret Ekleme yetkileri
        public int SP_VERILEN_UCRET_EKLEME_TASIMA;
        /// <summary>
        /// Code SP_VERILEN_UCRET_EKLEME fills these four from columns 1 to 4. Unlike the VERILEN
        /// DEGISTIRME and GORME codes, no fifth column is read for it.
        /// </summary>
        public int SP_VERILEN_UCRET_EKLEME_BEKLEME;
        public int SP_VERILEN_UCRET_EKLEME_BOS_TASIMA;
        public int SP_VERILEN_UCRET_EKLEME_EK_HIZMET;

        //tedarikçi Ücret Görme yetkileri
        public int SP_SPOT_UCRET_GORME_TASIMA;
        /// <summary>
        /// Code SP_SPOT_UCRET_GORME fills the four SPOT GORME fields from columns 1 to 4, with this
        /// field on column 2.
        /// </summary>
        public int SP_SPOT_UCRET_GORME_BEKLEME;
        public int SP_SPOT_UCRET_GORME_BOS_TASIMA;
        public int SP_SPOT_UCRET_GORME_EK_HIZMET;

        //tedarikçi Ücret Degistirme yetkileri
        public int SP_SPOT_UCRET_DEGISTIRME_TASIMA;
        /// <summary>
        /// Code SP_SPOT_UCRET_DEGISTIRME fills these four from columns 1 to 4, with this field on
        /// column 2.
        /// </summary>
        public int SP_SPOT_UCRET_DEGISTIRME_BEKLEME;
        public int SP_SPOT_UCRET_DEGISTIRME_BOS_TASIMA;
        public int SP_SPOT_UCRET_DEGISTIRME_EK_HIZMET;

        //Spot Verilen Ücret Görme yetkileri
        public int SP_SPOT_VERILEN_UCRET_GORME_TASIMA;
        /// <summary>
        /// Code SP_SPOT_VERILEN_UCRET_GORME fills these four from columns 1 to 4, with this field
        /// on column 2.
        /// </summary>
        public int SP_SPOT_VERILEN_UCRET_GORME_BEKLEME;
        public int SP_SPOT_VERILEN_UCRET_GORME_BOS_TASIMA;
        public int SP_SPOT_VERILEN_UCRET_GORME_EK_HIZMET;

        //Spot Verilen Ücret Degistirme yetkileri
        public int SP_SPOT_VERILEN_UCRET_DEGISTIRME_TASIMA;
        /// <summary>
        /// Code SP_SPOT_VERILEN_UCRET_DEGISTIRME fills these four from columns 1 to 4, with this
        /// field on column 2.
        /// </summary>
        public int SP_SPOT_VERILEN_UCRET_DEGISTIRME_BEKLEME;
        public int SP_SPOT_VERILEN_UCRET_DEGISTIRME_BOS_TASIMA;
        public int SP_SPOT_VERILEN_UCRET_DEGISTIRME_EK_HIZMET;

        //tam Yetki
        public int SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU;

        //Sigorta bildirim bilgileri görme
        public int SP_SIGORTA_BILDIRIM_GORME;

        //Müþteri sigorta bilgilerini görme
        public int SP_SIGORTA_MUSTERI_GORME;

        /// <summary>
        /// Filled from column 1 of code SP_KARGO_SEVK_ACIKLAMA, which lacks this field's DEGISTIRME
        /// suffix.
        /// </summary>
        public int SP_KARGO_SEVK_ACIKLAMA_DEGISTIRME;

        /// <summary>
        /// Filled from column 1 of the code with the same name, SP_KARGO_KAYIT_FORM_KISIT.
        /// </summary>
        public int SP_KARGO_KAYIT_FORM_KISIT;

        /// <summary>
        /// Filled from column 1 of the code with the same name, SP_MUSTERI_TEKLIF_ONAY_YETKISI.
        /// </summary>
        public int SP_MUSTERI_TEKLIF_ONAY_YETKISI;

        /// <summary>
        /// Filled from column 1 of code SP_GUMRUK_YETKILARI. The code string is used exactly as
        /// spelled in the constructor, so it must match the stored code.
        /// </summary>
        public int SP_GUMRUK_BEYANNAME_DUZENLEME;

        /// <summary>
        /// Filled from column 1 of code SP_KARGO_SPOT_DESTEK.
        /// </summary>
        public int SP_KARGO_SPOT_DESTEK_KAPANMIS_IS_DUZENLE;

        /// <summary>
        /// Filled from column 1 of code SP_KARGO_BELRIVAN.
        /// </summary>
        public int SP_KARGO_BELRIVAN_TESLIMAT_LISTESI_AL;

        /// <summary>
        /// Queries once, then resolves each code in a fixed sequence of independent blocks that
        /// share only dt0 and the reused array dr. There is no try/catch, so a query failure or a
        /// failed Convert.ToInt32 propagates out of the constructor and no instance is produced.
        /// </summary>
        public ClsSiparisYetkileri(NpgsqlConnection conn)
        {
            // connu is the connection the query actually uses: the caller's when given, otherwise
            // one from Genel.GenelStatic.myDBUtils.GetConn(). Nothing in this constructor closes
            // or disposes either connection.
            NpgsqlConnection connu = null;
            if (conn != null) connu = conn;
            if (connu == null)
                connu = Genel.GenelStatic.myDBUtils.GetConn();
            
            // The LEFT JOIN keeps each code beside the user's group rows for it. The kullgrupid
            // condition in the join limits those rows to groups linked to the user in kull_grup_ind.
            // A code with no row for any of the user's groups keeps one row with null ykod and
            // yetkiN, so its block below uses the defaults. Otherwise each code appears once per
            // user group that defines it, and defyetkiN repeat the code's defaults on every row.
            string sqlu = @"SELECT k.guvenozelyetkikodu kkod, y.guvenozelyetkikodu ykod,
                k.yetki1 defYetki1, k.yetki2 defyetki2, k.yetki3 defyetki3, k.yetki4 defyetki4,  
                k.yetki5 defyetki5, 
                y.yetki1, y.yetki2, y.yetki3, y.yetki4, y.yetki5
                FROM guven_ozel_yetki_kodlari k
                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu
                and y.kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = :p1)
            WHERE k.guvenozelyetkikodu like ('SP_%' )"
            ;

            // The query has one parameter, :p1, matched against userkodu, and the one value passed
            // is Genel.GenelStatic.ayarlar.kullanici. PostgreSQL folds unquoted aliases such as
            // defYetki1 to lowercase, so the blocks below read defyetki1 to defyetki5.
            DataTable dt0 = MyDBUtils.GetAsTable(sqlu, connu, new string[] { Genel.GenelStatic.ayarlar.kullanici });

            //SP_SONRAKI_GUN_KAPANAN_KAYIT_DEGISTIRME
            DataRow[] dr = dt0.Select("kkod = 'SP_SONRAKI_GUN_KAPANAN_KAYIT_DEGISTIRME'");
            // Every block below follows this pattern. An empty Select result means dt0 has no row
            // for the code, so the field becomes 0. One row with null ykod means no group of the
            // user defines the code, so its default column is used. Otherwise each column is the
            // maximum over the user's group rows.
            if (dr.Length == 0)
            {
                SP_SONRAKI_GUN_KAPANAN_KAYIT_DEGISTIRME = 0;
            }
            else
            {
                // Looking only at the first row is enough. By the join, a code has either a single
                // row with null ykod, or rows whose ykod equals the code and so is never null.
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_SONRAKI_GUN_KAPANAN_KAYIT_DEGISTIRME
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // Compute filters dt0 by the same kkod and takes the largest yetki1 over all
                    // of the user's groups that define this code. For example, three groups with
                    // yetki1 0, 0 and 2 give 2.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_SONRAKI_GUN_KAPANAN_KAYIT_DEGISTIRME'");
                    // Compute returns the maximum as an object of the column's type.
                    // Convert.ToInt32 turns it into an int and throws OverflowException for a
                    // value outside the int range.
                    SP_SONRAKI_GUN_KAPANAN_KAYIT_DEGISTIRME = Convert.ToInt32(o);
                }
            }


            /////////////DÝÐERLERÝ//////////////////////
            dr = dt0.Select("kkod = 'SP_FATURALANAN_SIPARIS_DEGISTIRME'");
            // Code SP_FATURALANAN_SIPARIS_DEGISTIRME yields two fields from columns 1 and 2. The
            // filter text must name the stored code, or Select finds nothing and this branch runs.
            if (dr.Length == 0)
            {
                SP_FATURALANAN_SIPARIS_DEGISTIRME = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_FATURALANAN_SIPARIS_DEGISTIRME
                                = Convert.ToInt32(dr0["defyetki1"]);
                    // The restricted-change field takes defyetki2 from the same first row, so both
                    // defaults come from one code row.
                    SP_FATURALANAN_SIPARIS_KISITLI_DEGISTIRME
                            = Convert.ToInt32(dr0["defyetki2"]);
                }
                else
                {
                    // Each column is maximized on its own, so the two fields can come from
                    // different groups. With group A at yetki1 1, yetki2 0 and group B at yetki1
                    // 0, yetki2 1, both fields become 1.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_FATURALANAN_SIPARIS_DEGISTIRME'");
                    SP_FATURALANAN_SIPARIS_DEGISTIRME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_FATURALANAN_SIPARIS_DEGISTIRME'");
                    SP_FATURALANAN_SIPARIS_KISITLI_DEGISTIRME = Convert.ToInt32(o);
                }
            }

            // The code here is SP_KIRALIK_ODEME_YETKILERI with no suffix, and it is the only code
            // that feeds five fields from this group of declarations.
            dr = dt0.Select("kkod = 'SP_KIRALIK_ODEME_YETKILERI'");
            if (dr.Length == 0)
            {
                // An absent code zeroes all five rental-payment fields together.
                SP_KIRALIK_ODEME_YETKILERI_DEGISTIRME = 0;
                SP_KIRALIK_ODEME_YETKILERI_GORME = 0;
                SP_KIRALIK_ODEME_YETKILERI_IPTAL = 0;
                SP_KIRALIK_ODEME_YETKILERI_IPTAL2 = 0;
                SP_KIRALIK_ODEME_YETKILERI_LISTEDEN_SECIM = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_KIRALIK_ODEME_YETKILERI_DEGISTIRME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    // GORME reads column 1 although it is assigned after DEGISTIRME, which reads
                    // column 2. The default branch and the Compute branch use the same column for
                    // each field.
                    SP_KIRALIK_ODEME_YETKILERI_GORME = Convert.ToInt32(dr0["defyetki1"]);
                    SP_KIRALIK_ODEME_YETKILERI_IPTAL = Convert.ToInt32(dr0["defyetki3"]);
                    SP_KIRALIK_ODEME_YETKILERI_IPTAL2 = Convert.ToInt32(dr0["defyetki4"]);

                    // LISTEDEN_SECIM is the one field that reads column 5 of this code.
                    SP_KIRALIK_ODEME_YETKILERI_LISTEDEN_SECIM = Convert.ToInt32(dr0["defyetki5"]);
                }
                else
                {
                    // Each of the five Compute calls scans dt0 again with the same filter. That
                    // filter text must stay identical to the Select above so both look at the same
                    // rows.
                    object o = dt0.Compute("Max(yetki2)", "kkod = 'SP_KIRALIK_ODEME_YETKILERI'");
                    SP_KIRALIK_ODEME_YETKILERI_DEGISTIRME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki1)", "kkod = 'SP_KIRALIK_ODEME_YETKILERI'");
                    SP_KIRALIK_ODEME_YETKILERI_GORME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_KIRALIK_ODEME_YETKILERI'");
                    SP_KIRALIK_ODEME_YETKILERI_IPTAL = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_KIRALIK_ODEME_YETKILERI'");
                    SP_KIRALIK_ODEME_YETKILERI_IPTAL2 = Convert.ToInt32(o);

                    // Column 5 maximum across the user's groups, matching defyetki5 in the default
                    // branch.
                    o = dt0.Compute("Max(yetki5)", "kkod = 'SP_KIRALIK_ODEME_YETKILERI'");
                    SP_KIRALIK_ODEME_YETKILERI_LISTEDEN_SECIM = Convert.ToInt32(o);
                }
            }

            // The code string is SP_KIRALIK_ODEME_KONTROL_YETKILERI while the field is
            // SP_KIRALIK_ODEME_KONTROL_YETKISI. Renaming either one must keep the string equal to
            // the stored code.
            dr = dt0.Select("kkod = 'SP_KIRALIK_ODEME_KONTROL_YETKILERI'");
            if (dr.Length == 0)
            {
                SP_KIRALIK_ODEME_KONTROL_YETKISI = 0;                
            }
            else
            {
                // As in every block, dr0 is only used to test ykod and read defaults. The group
                // values come from Compute over all matching rows, not from this single row.
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_KIRALIK_ODEME_KONTROL_YETKISI
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // A single group row with yetki1 1 gives 1. Two rows with 1 and 0 also give 1.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_KIRALIK_ODEME_KONTROL_YETKILERI'");
                    SP_KIRALIK_ODEME_KONTROL_YETKISI = Convert.ToInt32(o);
                }
            }

            // Code SP_KILITLI_AY_DEGISTIRME maps one column to the field of the same name.
            dr = dt0.Select("kkod = 'SP_KILITLI_AY_DEGISTIRME'");
            if (dr.Length == 0)
            {
                SP_KILITLI_AY_DEGISTIRME = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_KILITLI_AY_DEGISTIRME
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // Example: a user in two groups defining this code with yetki1 0 and 1 gets 1.
                    // A user whose groups do not define it takes defyetki1 from the default branch
                    // instead.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_KILITLI_AY_DEGISTIRME'");
                    SP_KILITLI_AY_DEGISTIRME = Convert.ToInt32(o);
                }
            }

            //tahsilat yapýldý iþaretleme
            dr = dt0.Select("kkod = 'SP_TAHSILAT_YAPILDI'");
            // Code SP_TAHSILAT_YAPILDI yields the marking field from column 1 and the unmarking
            // field from column 2. An absent code zeroes both.
            if (dr.Length == 0)
            {
                SP_TAHSILAT_YAPILDI_ISARETLEME = 0;
                SP_TAHSILAT_YAPILDI_ISARET_KALDIRMA = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_TAHSILAT_YAPILDI_ISARETLEME
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_TAHSILAT_YAPILDI_ISARET_KALDIRMA
                                = Convert.ToInt32(dr0["defyetki2"]);
                }
                else
                {
                    // The two columns are aggregated separately, so marking and unmarking can each
                    // come from a different group's row.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_TAHSILAT_YAPILDI'");
                    SP_TAHSILAT_YAPILDI_ISARETLEME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_TAHSILAT_YAPILDI'");
                    SP_TAHSILAT_YAPILDI_ISARET_KALDIRMA = Convert.ToInt32(o);
                }
            }

            //ücret degistirme
            dr = dt0.Select("kkod = 'SP_UCRET_DEGISTIRME'");
            // Code SP_UCRET_DEGISTIRME: four fields from columns 1 to 4 in declaration order.
            // Column 5 is not read here.
            if (dr.Length == 0)
            {
                SP_UCRET_DEGISTIRME_TASIMA = 0;
                SP_UCRET_DEGISTIRME_BEKLEME = 0;
                SP_UCRET_DEGISTIRME_BOS_TASIMA = 0;
                SP_UCRET_DEGISTIRME_EK_HIZMET = 0;
            }
            else
            {
                // With no group row for the code, dr0 is the single joined row, and its defyetki1
                // to defyetki4 become the four fields unchanged.
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_UCRET_DEGISTIRME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_UCRET_DEGISTIRME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_UCRET_DEGISTIRME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_UCRET_DEGISTIRME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // With groups A (yetki1 0, yetki3 1) and B (yetki1 1, yetki3 0), TASIMA and
                    // BOS_TASIMA both end up 1.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_UCRET_DEGISTIRME'");
                    SP_UCRET_DEGISTIRME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_UCRET_DEGISTIRME'");
                    SP_UCRET_DEGISTIRME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_UCRET_DEGISTIRME'");
                    SP_UCRET_DEGISTIRME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_UCRET_DEGISTIRME'");
                    SP_UCRET_DEGISTIRME_EK_HIZMET = Convert.ToInt32(o);
                }
            }

            //verilen ücret degistirme
            dr = dt0.Select("kkod = 'SP_VERILEN_UCRET_DEGISTIRME'");
            // Code SP_VERILEN_UCRET_DEGISTIRME uses all five columns. The fifth feeds
            // SP_VERILEN_UCRET_DEGISTIRME_SIGORTA_PRIMI.
            if (dr.Length == 0)
            {
                SP_VERILEN_UCRET_DEGISTIRME_TASIMA = 0;
                SP_VERILEN_UCRET_DEGISTIRME_BEKLEME = 0;
                SP_VERILEN_UCRET_DEGISTIRME_BOS_TASIMA = 0;
                SP_VERILEN_UCRET_DEGISTIRME_EK_HIZMET = 0;
                SP_VERILEN_UCRET_DEGISTIRME_SIGORTA_PRIMI = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_VERILEN_UCRET_DEGISTIRME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_VERILEN_UCRET_DEGISTIRME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_VERILEN_UCRET_DEGISTIRME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_VERILEN_UCRET_DEGISTIRME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                    // The SIGORTA_PRIMI default comes from defyetki5, the last default column the
                    // query returns.
                    SP_VERILEN_UCRET_DEGISTIRME_SIGORTA_PRIMI
                                = Convert.ToInt32(dr0["defyetki5"]);
                }
                else
                {
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_VERILEN_UCRET_DEGISTIRME'");
                    SP_VERILEN_UCRET_DEGISTIRME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_VERILEN_UCRET_DEGISTIRME'");
                    SP_VERILEN_UCRET_DEGISTIRME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_VERILEN_UCRET_DEGISTIRME'");
                    SP_VERILEN_UCRET_DEGISTIRME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_VERILEN_UCRET_DEGISTIRME'");
                    SP_VERILEN_UCRET_DEGISTIRME_EK_HIZMET = Convert.ToInt32(o);

                    // The fifth column is aggregated the same way as the other four: the maximum
                    // over the user's groups.
                    o = dt0.Compute("Max(yetki5)", "kkod = 'SP_VERILEN_UCRET_DEGISTIRME'");
                    SP_VERILEN_UCRET_DEGISTIRME_SIGORTA_PRIMI = Convert.ToInt32(o);
                }
            }


            //ücret görme
            dr = dt0.Select("kkod = 'SP_UCRET_GORME'");
            // Code SP_UCRET_GORME: four fields from columns 1 to 4. An absent code zeroes all
            // four.
            if (dr.Length == 0)
            {
                SP_UCRET_GORME_TASIMA = 0;
                SP_UCRET_GORME_BEKLEME = 0;
                SP_UCRET_GORME_BOS_TASIMA = 0;
                SP_UCRET_GORME_EK_HIZMET = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_UCRET_GORME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_UCRET_GORME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_UCRET_GORME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_UCRET_GORME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // Four Compute calls, one per column, each over the rows of this code only.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_UCRET_GORME'");
                    SP_UCRET_GORME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_UCRET_GORME'");
                    SP_UCRET_GORME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_UCRET_GORME'");
                    SP_UCRET_GORME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_UCRET_GORME'");
                    SP_UCRET_GORME_EK_HIZMET = Convert.ToInt32(o);
                }
            }

            //verilen ücret görme
            dr = dt0.Select("kkod = 'SP_VERILEN_UCRET_GORME'");
            // Code SP_VERILEN_UCRET_GORME uses all five columns. The fifth feeds
            // SP_VERILEN_UCRET_GORME_SIGORTA_PRIMI.
            if (dr.Length == 0)
            {
                SP_VERILEN_UCRET_GORME_TASIMA = 0;
                SP_VERILEN_UCRET_GORME_BEKLEME = 0;
                SP_VERILEN_UCRET_GORME_BOS_TASIMA = 0;
                SP_VERILEN_UCRET_GORME_EK_HIZMET = 0;
                SP_VERILEN_UCRET_GORME_SIGORTA_PRIMI = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_VERILEN_UCRET_GORME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_VERILEN_UCRET_GORME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_VERILEN_UCRET_GORME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_VERILEN_UCRET_GORME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                    // The fifth default, defyetki5, goes to the insurance-premium viewing field.
                    SP_VERILEN_UCRET_GORME_SIGORTA_PRIMI
                                = Convert.ToInt32(dr0["defyetki5"]);
                }
                else
                {
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_VERILEN_UCRET_GORME'");
                    SP_VERILEN_UCRET_GORME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_VERILEN_UCRET_GORME'");
                    SP_VERILEN_UCRET_GORME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_VERILEN_UCRET_GORME'");
                    SP_VERILEN_UCRET_GORME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_VERILEN_UCRET_GORME'");
                    SP_VERILEN_UCRET_GORME_EK_HIZMET = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki5)", "kkod = 'SP_VERILEN_UCRET_GORME'");
                    SP_VERILEN_UCRET_GORME_SIGORTA_PRIMI = Convert.ToInt32(o);
                }
            }

            //ücret ekleme
            dr = dt0.Select("kkod = 'SP_UCRET_EKLEME'");
            // Code SP_UCRET_EKLEME: four fields from columns 1 to 4 in declaration order.
            if (dr.Length == 0)
            {
                SP_UCRET_EKLEME_TASIMA = 0;
                SP_UCRET_EKLEME_BEKLEME = 0;
                SP_UCRET_EKLEME_BOS_TASIMA = 0;
                SP_UCRET_EKLEME_EK_HIZMET = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_UCRET_EKLEME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_UCRET_EKLEME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_UCRET_EKLEME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_UCRET_EKLEME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // The column maximum is taken across every group row of SP_UCRET_EKLEME that
                    // the user's groups contribute.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_UCRET_EKLEME'");
                    SP_UCRET_EKLEME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_UCRET_EKLEME'");
                    SP_UCRET_EKLEME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_UCRET_EKLEME'");
                    SP_UCRET_EKLEME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_UCRET_EKLEME'");
                    SP_UCRET_EKLEME_EK_HIZMET = Convert.ToInt32(o);
                }
            }

            //verilen ücret ekleme
            dr = dt0.Select("kkod = 'SP_VERILEN_UCRET_EKLEME'");
            // Code SP_VERILEN_UCRET_EKLEME reads only four columns. It has no SIGORTA_PRIMI
            // counterpart, unlike the DEGISTIRME and GORME variants.
            if (dr.Length == 0)
            {
                SP_VERILEN_UCRET_EKLEME_TASIMA = 0;
                SP_VERILEN_UCRET_EKLEME_BEKLEME = 0;
                SP_VERILEN_UCRET_EKLEME_BOS_TASIMA = 0;
                SP_VERILEN_UCRET_EKLEME_EK_HIZMET = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_VERILEN_UCRET_EKLEME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_VERILEN_UCRET_EKLEME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_VERILEN_UCRET_EKLEME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_VERILEN_UCRET_EKLEME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_VERILEN_UCRET_EKLEME'");
                    SP_VERILEN_UCRET_EKLEME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_VERILEN_UCRET_EKLEME'");
                    SP_VERILEN_UCRET_EKLEME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_VERILEN_UCRET_EKLEME'");
                    SP_VERILEN_UCRET_EKLEME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_VERILEN_UCRET_EKLEME'");
                    SP_VERILEN_UCRET_EKLEME_EK_HIZMET = Convert.ToInt32(o);
                }
            }

            //Taþýmacý ücret görme
            dr = dt0.Select("kkod = 'SP_SPOT_UCRET_GORME'");
            // Code SP_SPOT_UCRET_GORME: four SPOT viewing fields. The default and Compute branches
            // read columns 1 to 4 in declaration order.
            if (dr.Length == 0)
            {
                SP_SPOT_UCRET_GORME_TASIMA = 0;
                SP_SPOT_UCRET_GORME_BEKLEME = 0;
                SP_SPOT_UCRET_GORME_TASIMA = 0;
                SP_SPOT_UCRET_GORME_EK_HIZMET = 0;
            }
            else
            {
                // The same first-row test as above decides between defaults and group maxima for
                // the SPOT viewing fields.
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_SPOT_UCRET_GORME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_SPOT_UCRET_GORME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_SPOT_UCRET_GORME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_SPOT_UCRET_GORME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // Each SPOT viewing column is the largest value any of the user's groups holds
                    // for this code.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_SPOT_UCRET_GORME'");
                    SP_SPOT_UCRET_GORME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_SPOT_UCRET_GORME'");
                    SP_SPOT_UCRET_GORME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_SPOT_UCRET_GORME'");
                    SP_SPOT_UCRET_GORME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_SPOT_UCRET_GORME'");
                    SP_SPOT_UCRET_GORME_EK_HIZMET = Convert.ToInt32(o);
                }
            }

            //tedarikçi verilen Ücret görme
            dr = dt0.Select("kkod = 'SP_SPOT_VERILEN_UCRET_GORME'");
            // Code SP_SPOT_VERILEN_UCRET_GORME: four fields. The default and Compute branches read
            // columns 1 to 4.
            if (dr.Length == 0)
            {
                SP_SPOT_VERILEN_UCRET_GORME_TASIMA = 0;
                SP_SPOT_VERILEN_UCRET_GORME_BEKLEME = 0;
                SP_SPOT_VERILEN_UCRET_GORME_TASIMA = 0;
                SP_SPOT_VERILEN_UCRET_GORME_EK_HIZMET = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_SPOT_VERILEN_UCRET_GORME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_SPOT_VERILEN_UCRET_GORME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_SPOT_VERILEN_UCRET_GORME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_SPOT_VERILEN_UCRET_GORME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // Example: groups with yetki4 0 and 1 set
                    // SP_SPOT_VERILEN_UCRET_GORME_EK_HIZMET to 1. The other columns are computed
                    // independently.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_SPOT_VERILEN_UCRET_GORME'");
                    SP_SPOT_VERILEN_UCRET_GORME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_SPOT_VERILEN_UCRET_GORME'");
                    SP_SPOT_VERILEN_UCRET_GORME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_SPOT_VERILEN_UCRET_GORME'");
                    SP_SPOT_VERILEN_UCRET_GORME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_SPOT_VERILEN_UCRET_GORME'");
                    SP_SPOT_VERILEN_UCRET_GORME_EK_HIZMET = Convert.ToInt32(o);
                }
            }

            //tedarikçi ücret degistirme
            dr = dt0.Select("kkod = 'SP_SPOT_UCRET_DEGISTIRME'");
            // Code SP_SPOT_UCRET_DEGISTIRME: four fields from columns 1 to 4. An absent code
            // zeroes all four.
            if (dr.Length == 0)
            {
                SP_SPOT_UCRET_DEGISTIRME_TASIMA = 0;
                SP_SPOT_UCRET_DEGISTIRME_BEKLEME = 0;
                SP_SPOT_UCRET_DEGISTIRME_BOS_TASIMA = 0;
                SP_SPOT_UCRET_DEGISTIRME_EK_HIZMET = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_SPOT_UCRET_DEGISTIRME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_SPOT_UCRET_DEGISTIRME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_SPOT_UCRET_DEGISTIRME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_SPOT_UCRET_DEGISTIRME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // Maxima per column over this code's group rows, in the same column-to-field
                    // order as the default branch.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_SPOT_UCRET_DEGISTIRME'");
                    SP_SPOT_UCRET_DEGISTIRME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_SPOT_UCRET_DEGISTIRME'");
                    SP_SPOT_UCRET_DEGISTIRME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_SPOT_UCRET_DEGISTIRME'");
                    SP_SPOT_UCRET_DEGISTIRME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_SPOT_UCRET_DEGISTIRME'");
                    SP_SPOT_UCRET_DEGISTIRME_EK_HIZMET = Convert.ToInt32(o);
                }
            }

            //Spot verilen ücret degistirme
            dr = dt0.Select("kkod = 'SP_SPOT_VERILEN_UCRET_DEGISTIRME'");
            // Code SP_SPOT_VERILEN_UCRET_DEGISTIRME: four fields from columns 1 to 4. An absent
            // code zeroes all four.
            if (dr.Length == 0)
            {
                SP_SPOT_VERILEN_UCRET_DEGISTIRME_TASIMA = 0;
                SP_SPOT_VERILEN_UCRET_DEGISTIRME_BEKLEME = 0;
                SP_SPOT_VERILEN_UCRET_DEGISTIRME_BOS_TASIMA = 0;
                SP_SPOT_VERILEN_UCRET_DEGISTIRME_EK_HIZMET = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_SPOT_VERILEN_UCRET_DEGISTIRME_TASIMA
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_SPOT_VERILEN_UCRET_DEGISTIRME_BEKLEME
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_SPOT_VERILEN_UCRET_DEGISTIRME_BOS_TASIMA
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_SPOT_VERILEN_UCRET_DEGISTIRME_EK_HIZMET
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // As above, one Compute per column, each filtered by this exact code string.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_SPOT_VERILEN_UCRET_DEGISTIRME'");
                    SP_SPOT_VERILEN_UCRET_DEGISTIRME_TASIMA = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_SPOT_VERILEN_UCRET_DEGISTIRME'");
                    SP_SPOT_VERILEN_UCRET_DEGISTIRME_BEKLEME = Convert.ToInt32(o);

                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_SPOT_VERILEN_UCRET_DEGISTIRME'");
                    SP_SPOT_VERILEN_UCRET_DEGISTIRME_BOS_TASIMA = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_SPOT_VERILEN_UCRET_DEGISTIRME'");
                    SP_SPOT_VERILEN_UCRET_DEGISTIRME_EK_HIZMET = Convert.ToInt32(o);
                }
            }

            //fatura numarasý
            dr = dt0.Select("kkod = 'SP_FATURA_NUMARASI_YETKILERI'");
            // Code SP_FATURA_NUMARASI_YETKILERI yields viewing from column 1 and changing from
            // column 2.
            if (dr.Length == 0)
            {                
                SP_FATURA_NUMARASI_YETKILERI_GORME = 0;
                SP_FATURA_NUMARASI_YETKILERI_DEGISTIRME = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_FATURA_NUMARASI_YETKILERI_GORME
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_FATURA_NUMARASI_YETKILERI_DEGISTIRME
                        = Convert.ToInt32(dr0["defyetki2"]);
                }
                else
                {
                    // Viewing and changing are maximized separately, so a user can end up with
                    // either one without the other.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_FATURA_NUMARASI_YETKILERI'");
                    SP_FATURA_NUMARASI_YETKILERI_GORME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_FATURA_NUMARASI_YETKILERI'");
                    SP_FATURA_NUMARASI_YETKILERI_DEGISTIRME
                                = Convert.ToInt32(o);
                }
            }

            //Siparis durumu görme / Girme
            dr = dt0.Select("kkod = 'SP_SIPARIS_GORME_DURUM_YETKILERI'");
            // This branch replaces the initial value 1 of the four order-status fields with 0.
            // After construction they hold 1 only if the defaults or group rows supply it.
            if (dr.Length == 0)
            {
                SP_SIPARIS_GORME_DURUM_YETKI_TALEP = 0; 
                SP_SIPARIS_GORME_DURUM_YETKI_OPERASYON = 0;
                SP_SIPARIS_GORME_DURUM_YETKI_KAPANAN = 0;
                SP_SIPARIS_GORME_DURUM_YETKI_FATURALANAN = 0;
            }
            else
            {
                // When no group defines the code, the four status fields take defyetki1 to
                // defyetki4 of the code row.
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_SIPARIS_GORME_DURUM_YETKI_TALEP
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_SIPARIS_GORME_DURUM_YETKI_OPERASYON
                        = Convert.ToInt32(dr0["defyetki2"]);
                    SP_SIPARIS_GORME_DURUM_YETKI_KAPANAN
                        = Convert.ToInt32(dr0["defyetki3"]);
                    SP_SIPARIS_GORME_DURUM_YETKI_FATURALANAN
                        = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // Example: groups with yetki3 0 and 1 set the KAPANAN field to 1, while the
                    // other three follow their own columns.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_SIPARIS_GORME_DURUM_YETKILERI'");
                    SP_SIPARIS_GORME_DURUM_YETKI_TALEP = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_SIPARIS_GORME_DURUM_YETKILERI'");
                    SP_SIPARIS_GORME_DURUM_YETKI_OPERASYON = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_SIPARIS_GORME_DURUM_YETKILERI'");
                    SP_SIPARIS_GORME_DURUM_YETKI_KAPANAN = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_SIPARIS_GORME_DURUM_YETKILERI'");
                    SP_SIPARIS_GORME_DURUM_YETKI_FATURALANAN = Convert.ToInt32(o);
                }
            }

            //miktar degistirme
            dr = dt0.Select("kkod = 'SP_MIKTAR_YETKILERI'");
            // Code SP_MIKTAR_YETKILERI yields quantity change from column 1 and given-quantity
            // change from column 2.
            if (dr.Length == 0)
            {
                SP_MIKTAR_DEGISTIRME = 0;
                SP_VERILEN_MIKTAR_DEGISTIRME = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_MIKTAR_DEGISTIRME
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_VERILEN_MIKTAR_DEGISTIRME
                                = Convert.ToInt32(dr0["defyetki2"]);
                }
                else
                {
                    // The two quantity fields are the column 1 and column 2 maxima over the user's
                    // groups for this code.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_MIKTAR_YETKILERI'");
                    SP_MIKTAR_DEGISTIRME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_MIKTAR_YETKILERI'");
                    SP_VERILEN_MIKTAR_DEGISTIRME = Convert.ToInt32(o);
                }
            }

            // Code SP_SIGORTA_GORME_YETKILERI feeds SP_SIGORTA_BILDIRIM_GORME from column 1 and
            // SP_SIGORTA_MUSTERI_GORME from column 2.
            dr = dt0.Select("kkod = 'SP_SIGORTA_GORME_YETKILERI'");
            if (dr.Length == 0)
            {
                SP_SIGORTA_BILDIRIM_GORME = 0;
                SP_SIGORTA_MUSTERI_GORME = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_SIGORTA_BILDIRIM_GORME
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_SIGORTA_MUSTERI_GORME
                                = Convert.ToInt32(dr0["defyetki2"]);
                }
                else
                {
                    // Both insurance viewing fields are group maxima taken independently per
                    // column.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_SIGORTA_GORME_YETKILERI'");
                    SP_SIGORTA_BILDIRIM_GORME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_SIGORTA_GORME_YETKILERI'");
                    SP_SIGORTA_MUSTERI_GORME = Convert.ToInt32(o);
                }
            }

            // Code SP_TAM_YETKI yields SP_TAM_YETKI_KAR_MERKEZI from column 1 and
            // SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU from column 2.
            dr = dt0.Select("kkod = 'SP_TAM_YETKI'");
            if (dr.Length == 0)
            {
                SP_TAM_YETKI_KAR_MERKEZI = 0;
                SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_TAM_YETKI_KAR_MERKEZI
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU
                                = Convert.ToInt32(dr0["defyetki2"]);
                }
                else
                {
                    // Column maxima across the user's groups: one group with yetki1 1 is enough to
                    // make SP_TAM_YETKI_KAR_MERKEZI 1.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_TAM_YETKI'");
                    SP_TAM_YETKI_KAR_MERKEZI = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_TAM_YETKI'");
                    SP_TAM_YETKI_MUSTERI_TEMSILCI_GRUBU = Convert.ToInt32(o);
                }
            }

            // Code SP_LISTE_OZEL_BILGI_GORME_YETKILERI feeds the extra-service summary field from
            // column 1 and the vehicle-status field from column 2.
            dr = dt0.Select("kkod = 'SP_LISTE_OZEL_BILGI_GORME_YETKILERI'");
            if (dr.Length == 0)
            {
                SP_LISTE_EK_HIZMET_OZET_GORME = 0;
                SP_LISTE_OPERASYON_ARAÇ_DURUM_GORME = 0; 
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_LISTE_EK_HIZMET_OZET_GORME
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_LISTE_OPERASYON_ARAÇ_DURUM_GORME
                                = Convert.ToInt32(dr0["defyetki2"]);
                }
                else
                {
                    // Both list-viewing fields are column maxima over this code's group rows.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_LISTE_OZEL_BILGI_GORME_YETKILERI'");
                    SP_LISTE_EK_HIZMET_OZET_GORME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_LISTE_OZEL_BILGI_GORME_YETKILERI'");
                    SP_LISTE_OPERASYON_ARAÇ_DURUM_GORME = Convert.ToInt32(o);
                }
            }

            // Code SP_KOPYALAMA_YETKILERI feeds SP_KAPANAN_ISLERI_KOPYALA from column 1. The code
            // and field names differ.
            dr = dt0.Select("kkod = 'SP_KOPYALAMA_YETKILERI'");
            if (dr.Length == 0)
            {
                SP_KAPANAN_ISLERI_KOPYALA = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_KAPANAN_ISLERI_KOPYALA
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // The largest yetki1 among the user's groups for SP_KOPYALAMA_YETKILERI.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_KOPYALAMA_YETKILERI'");
                    SP_KAPANAN_ISLERI_KOPYALA = Convert.ToInt32(o);
                }
            }

            // Code SP_OZEL_NOT_GORME maps one column to the field of the same name.
            dr = dt0.Select("kkod = 'SP_OZEL_NOT_GORME'");
            if (dr.Length == 0)
            {
                SP_OZEL_NOT_GORME = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_OZEL_NOT_GORME
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // A single group row gives its own yetki1. Several rows give the largest.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_OZEL_NOT_GORME'");
                    SP_OZEL_NOT_GORME = Convert.ToInt32(o);
                }
            }

            // Code SP_KIRALIK_FATURA_ONAY maps one column to the field of the same name.
            dr = dt0.Select("kkod = 'SP_KIRALIK_FATURA_ONAY'");
            if (dr.Length == 0)
            {
                SP_KIRALIK_FATURA_ONAY = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_KIRALIK_FATURA_ONAY
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // The largest yetki1 among the user's groups for SP_KIRALIK_FATURA_ONAY.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_KIRALIK_FATURA_ONAY'");
                    SP_KIRALIK_FATURA_ONAY = Convert.ToInt32(o);
                }
            }

            // Code SP_OZMAL_IRSALIYE_ONAY feeds four fields. ARSIV is column 2 and ODEME_IPTAL is
            // column 3, so mind the order when adding columns.
            dr = dt0.Select("kkod = 'SP_OZMAL_IRSALIYE_ONAY'");
            if (dr.Length == 0)
            {
                SP_OZMAL_IRSALIYE_ONAY_ODEME = 0;
                SP_OZMAL_IRSALIYE_ONAY_ARSIV = 0;
                SP_OZMAL_IRSALIYE_ONAY_ODEME_IPTAL = 0;
                SP_OZMAL_IRSALIYE_ONAY_ONCESI_DEGISTIRME = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_OZMAL_IRSALIYE_ONAY_ODEME
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_OZMAL_IRSALIYE_ONAY_ARSIV
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_OZMAL_IRSALIYE_ONAY_ODEME_IPTAL
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_OZMAL_IRSALIYE_ONAY_ONCESI_DEGISTIRME
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // The same column-to-field mapping as the default branch: ODEME 1, ARSIV 2,
                    // ODEME_IPTAL 3, ONAY_ONCESI_DEGISTIRME 4.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_OZMAL_IRSALIYE_ONAY'");
                    SP_OZMAL_IRSALIYE_ONAY_ODEME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_OZMAL_IRSALIYE_ONAY'");
                    SP_OZMAL_IRSALIYE_ONAY_ARSIV = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_OZMAL_IRSALIYE_ONAY'");
                    SP_OZMAL_IRSALIYE_ONAY_ODEME_IPTAL = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_OZMAL_IRSALIYE_ONAY'");
                    SP_OZMAL_IRSALIYE_ONAY_ONCESI_DEGISTIRME = Convert.ToInt32(o);
                }
            }

            // Select compares kkod with '=', not as a prefix. Rows of
            // SP_EK_HIZMET_TEDARIKCI_ODEME_DEGISTIRME are therefore not mixed into this block's
            // four fields.
            dr = dt0.Select("kkod = 'SP_EK_HIZMET_TEDARIKCI_ODEME'");
            if (dr.Length == 0)
            {
                SP_EK_HIZMET_TEDARIKCI_ODEME = 0;
                SP_EK_HIZMET_TEDARIKCI_ODEME_IPTAL = 0;
                SP_EK_HIZMET_TEDARIKCI_ODEME_KONTROL = 0;
                SP_EK_HIZMET_TEDARIKCI_ODEME_KONTROL_IPTAL = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_EK_HIZMET_TEDARIKCI_ODEME
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_EK_HIZMET_TEDARIKCI_ODEME_IPTAL
                                = Convert.ToInt32(dr0["defyetki2"]);
                    SP_EK_HIZMET_TEDARIKCI_ODEME_KONTROL
                                = Convert.ToInt32(dr0["defyetki3"]);
                    SP_EK_HIZMET_TEDARIKCI_ODEME_KONTROL_IPTAL
                                = Convert.ToInt32(dr0["defyetki4"]);
                }
                else
                {
                    // Four per-column maxima for the supplier payment, cancel, check and
                    // check-cancel fields.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_EK_HIZMET_TEDARIKCI_ODEME'");
                    SP_EK_HIZMET_TEDARIKCI_ODEME = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_EK_HIZMET_TEDARIKCI_ODEME'");
                    SP_EK_HIZMET_TEDARIKCI_ODEME_IPTAL = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki3)", "kkod = 'SP_EK_HIZMET_TEDARIKCI_ODEME'");
                    SP_EK_HIZMET_TEDARIKCI_ODEME_KONTROL = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki4)", "kkod = 'SP_EK_HIZMET_TEDARIKCI_ODEME'");
                    SP_EK_HIZMET_TEDARIKCI_ODEME_KONTROL_IPTAL = Convert.ToInt32(o);
                }
            }

            // Code SP_EK_HIZMET_TEDARIKCI_ODEME_DEGISTIRME is a separate code and feeds only
            // SP_EK_HIZMET_TEDARIKCI_ODEME_DEG_ODEME_ONCESI from column 1.
            dr = dt0.Select("kkod = 'SP_EK_HIZMET_TEDARIKCI_ODEME_DEGISTIRME'");
            if (dr.Length == 0)
            {
                SP_EK_HIZMET_TEDARIKCI_ODEME_DEG_ODEME_ONCESI = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_EK_HIZMET_TEDARIKCI_ODEME_DEG_ODEME_ONCESI
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // The largest yetki1 among the user's groups for this code alone.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_EK_HIZMET_TEDARIKCI_ODEME_DEGISTIRME'");
                    SP_EK_HIZMET_TEDARIKCI_ODEME_DEG_ODEME_ONCESI = Convert.ToInt32(o);
                }
            }

            // Code SP_EK_HIZMET_MUSTERI feeds FATURALANMAZ_DEG from column 1 and DEKONT_DEG from
            // column 2.
            dr = dt0.Select("kkod = 'SP_EK_HIZMET_MUSTERI'");
            if (dr.Length == 0)
            {
                SP_EK_HIZMET_MUSTERI_FATURALANMAZ_DEG = 0;
                SP_EK_HIZMET_MUSTERI_DEKONT_DEG = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_EK_HIZMET_MUSTERI_FATURALANMAZ_DEG
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_EK_HIZMET_MUSTERI_DEKONT_DEG
                                = Convert.ToInt32(dr0["defyetki2"]);
                }
                else
                {
                    // The two customer extra-service fields are maximized independently per
                    // column.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_EK_HIZMET_MUSTERI'");
                    SP_EK_HIZMET_MUSTERI_FATURALANMAZ_DEG = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_EK_HIZMET_MUSTERI'");
                    SP_EK_HIZMET_MUSTERI_DEKONT_DEG = Convert.ToInt32(o);
                }
            }

            // Code SP_KARGO_SEVK_ACIKLAMA feeds SP_KARGO_SEVK_ACIKLAMA_DEGISTIRME from column 1.
            dr = dt0.Select("kkod = 'SP_KARGO_SEVK_ACIKLAMA'");
            if (dr.Length == 0)
            {
                SP_KARGO_SEVK_ACIKLAMA_DEGISTIRME = 0;     
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_KARGO_SEVK_ACIKLAMA_DEGISTIRME
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // The largest yetki1 among the user's groups for SP_KARGO_SEVK_ACIKLAMA.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_KARGO_SEVK_ACIKLAMA'");
                    SP_KARGO_SEVK_ACIKLAMA_DEGISTIRME = Convert.ToInt32(o);
                }
            }

            // Code SP_KARGO_KAYIT_FORM_KISIT maps one column to the field of the same name.
            dr = dt0.Select("kkod = 'SP_KARGO_KAYIT_FORM_KISIT'");
            if (dr.Length == 0)
            {
                SP_KARGO_KAYIT_FORM_KISIT = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_KARGO_KAYIT_FORM_KISIT
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // The largest yetki1 among the user's groups for SP_KARGO_KAYIT_FORM_KISIT.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_KARGO_KAYIT_FORM_KISIT'");
                    SP_KARGO_KAYIT_FORM_KISIT = Convert.ToInt32(o);
                }
            }

            // Code SP_EK_HIZMET_KILIT feeds the lock field from column 1 and the unlock field from
            // column 2. An absent code zeroes both.
            dr = dt0.Select("kkod = 'SP_EK_HIZMET_KILIT'");
            if (dr.Length == 0)
            {
                SP_EK_HIZMET_KILIT = 0; 
                SP_EK_HIZMET_KILIT_IPTAL = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_EK_HIZMET_KILIT
                                = Convert.ToInt32(dr0["defyetki1"]);
                    SP_EK_HIZMET_KILIT_IPTAL
                                = Convert.ToInt32(dr0["defyetki2"]);
                }
                else
                {
                    // Lock and unlock are maximized separately, so groups with (1, 0) and (0, 1)
                    // give 1 for both.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_EK_HIZMET_KILIT'");
                    SP_EK_HIZMET_KILIT = Convert.ToInt32(o);
                    o = dt0.Compute("Max(yetki2)", "kkod = 'SP_EK_HIZMET_KILIT'");
                    SP_EK_HIZMET_KILIT_IPTAL = Convert.ToInt32(o);
                }
            }

            // Code SP_MUSTERI_TEKLIF_ONAY_YETKISI maps one column to the field of the same name.
            dr = dt0.Select("kkod = 'SP_MUSTERI_TEKLIF_ONAY_YETKISI'");
            if (dr.Length == 0)
            {
                SP_MUSTERI_TEKLIF_ONAY_YETKISI = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_MUSTERI_TEKLIF_ONAY_YETKISI
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // The largest yetki1 among the user's groups for this code.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_MUSTERI_TEKLIF_ONAY_YETKISI'");
                    SP_MUSTERI_TEKLIF_ONAY_YETKISI = Convert.ToInt32(o);
                }
            }

            // Code string SP_GUMRUK_YETKILARI feeds SP_GUMRUK_BEYANNAME_DUZENLEME from column 1.
            // The string must match the stored code as it is spelled here.
            dr = dt0.Select("kkod = 'SP_GUMRUK_YETKILARI'");
            if (dr.Length == 0)
            {
                SP_GUMRUK_BEYANNAME_DUZENLEME = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_GUMRUK_BEYANNAME_DUZENLEME
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // The largest yetki1 among the user's groups for SP_GUMRUK_YETKILARI.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_GUMRUK_YETKILARI'");
                    SP_GUMRUK_BEYANNAME_DUZENLEME = Convert.ToInt32(o);
                }
            }

            // Code SP_KARGO_SPOT_DESTEK feeds SP_KARGO_SPOT_DESTEK_KAPANMIS_IS_DUZENLE from column
            // 1.
            dr = dt0.Select("kkod = 'SP_KARGO_SPOT_DESTEK'");
            if (dr.Length == 0)
            {
                SP_KARGO_SPOT_DESTEK_KAPANMIS_IS_DUZENLE = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_KARGO_SPOT_DESTEK_KAPANMIS_IS_DUZENLE
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // The largest yetki1 among the user's groups for SP_KARGO_SPOT_DESTEK.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_KARGO_SPOT_DESTEK'");
                    SP_KARGO_SPOT_DESTEK_KAPANMIS_IS_DUZENLE = Convert.ToInt32(o);
                }
            }

            // Code SP_KARGO_BELRIVAN feeds SP_KARGO_BELRIVAN_TESLIMAT_LISTESI_AL from column 1. It
            // is the last code resolved, after which the constructor returns.
            dr = dt0.Select("kkod = 'SP_KARGO_BELRIVAN'");
            if (dr.Length == 0)
            {
                SP_KARGO_BELRIVAN_TESLIMAT_LISTESI_AL = 0;
            }
            else
            {
                DataRow dr0 = dr[0];
                //eðer bu yetki için tanýmlý kullanýcý bulunamadý ise
                if (Convert.IsDBNull(dr0["ykod"]))
                {
                    //kullanýcýya proje tanýmlý deðil ise, ilgili projenin default deðerleri kullanýlacak
                    SP_KARGO_BELRIVAN_TESLIMAT_LISTESI_AL
                                = Convert.ToInt32(dr0["defyetki1"]);
                }
                else
                {
                    // The largest yetki1 among the user's groups for SP_KARGO_BELRIVAN. A new code
                    // needs its own field and a block like this one.
                    object o = dt0.Compute("Max(yetki1)", "kkod = 'SP_KARGO_BELRIVAN'");
                    SP_KARGO_BELRIVAN_TESLIMAT_LISTESI_AL = Convert.ToInt32(o);
                }
            }



        }
    }
}
