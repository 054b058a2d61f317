/*
 * Loads the program's settings into one object that the rest of the application reads from. The
 * constructor picks up the PostgreSQL connection string, either from the application config (MVC
 * or Windows-service mode) or from a local config.xml, and fills a few fixed texts. A later call
 * to prmYukle reads the whole parametreler table once and spreads its values over instance fields,
 * nested structs, static fields and static fields of OperasyonUtils, falling back to coded
 * defaults for missing rows. The parametre_oku and ParametreOku helpers query a single parameter
 * on demand. Domain login values are read lazily through the static NetworkCredentials property
 * and cached.
 */
using prj1.utils;
using System;
using Npgsql;
using System.Xml;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Management;

namespace prj1
{
    public class Ayarlar
    {
        public string reg_baglanti = "HKEY_LOCAL_MACHINE";
        /// <summary>
        /// Fixed initial values; nothing in this class reassigns donemdb, donem or db.
        /// </summary>
        public string donemdb = "db12008";
        public string donem = "2008";
        public string db = "db1";
        /// <summary>
        /// Connection string filled by the constructor; stays null when config.xml has no
        /// pgconnection element.
        /// </summary>
        public string t_baglanti;
        public string kullanici;
        public static string kullanici_static;
        public int personelid;
        public int masrafMerkezId;
        public string masrafMerkezAdi;
        public string UYGULAMA_BASLIK;
        public string ATAPWEBSERVER_URL;
        /// <summary>
        /// Static, yet assigned in the instance constructor, so every new Ayarlar replaces the
        /// shared shortcut set.
        /// </summary>
        public static StdToolStripShortCuts stdToolStripShortCuts;
        public int sirket = 1;
        public string ofis_surum = "11";
        public string STOK_EK_OZELLIK_BASLIK = "Boy";
        public string SURUM = "2.0.0";
        /// <summary>
        /// Starts empty but prmYukle overwrites it with the ORTAM row, or null when that row is
        /// missing.
        /// </summary>
        public string ORTAM = "";
        public string defParaBirimi; // varsayılan para birimi
        public string paraBirimi2; // ikinci para birimi
        public string paraBirimi3; // üçüncü
        public string paraBirimi4; // dördüncü
        public int ST_GIRIS_CIKIS_ESLESTIR_GOSTER;
        public int ST_BIRIM_FIYAT_KESIR;
        public int KUR_KESIR;
        public int TUTAR_KESIR;
        /// <summary>
        /// These static group ids are written by the instance method prmYukle, so the latest call
        /// wins for every instance; a missing row becomes 0, because Convert.ToInt32 of a null
        /// string returns 0.
        /// </summary>
        public static int CARI_GRUP_SIRKETE_ARAC_KIRALAYAN;
        public static int CARI_GRUP_SIRKETTEN_ARAC_KIRALAYAN;
        public static int CARI_GRUP_SIPARIS_MUSTERILER;
        public static int CARI_GRUP_MT_SPOTLARA_TEKLIF_ACIK;
        public static int CARI_GRUP_DEMIRBAS_ZIMMET;
        public static int CARI_GRUP_SIGORTA_ACENTASI;
        public static int CARI_GRUP_SIGORTA_SIRKETI;
        public static int HAT_BOLGE_TIP_ID_KARGO;
        public static int CARI_GRUP_FORWARDER_MUSTERILERI;
        /// <summary>
        /// Fixed to de-DE in the constructor, independent of the thread culture captured in
        /// theCulture.
        /// </summary>
        public CultureInfo cultInfoDBTarih;
        /// <summary> Projeler Çerçeve için Renk Ayarları </summary>
        public Color RENK_PRJ_TUR_rnPrjZemin;
        public Color RENK_PRJ_TUR_rnSurecZemin;
        public Color RENK_PRJ_TUR_rnAltPrjZemin;
        public Color RENK_PRJ_TUR_GRID_rnPrjZemin;
        public Color RENK_PRJ_TUR_GRID_rnBilesenZemin;
        public Color RENK_PRJ_TUR_GRID_rnAltPrjZemin;
        /// <summary>
        /// Static copies of tarih_p and saat_p, set from the current thread culture when prmYukle
        /// runs.
        /// </summary>
        public static string defTarihiBicim;
        public static string defSaatBicim;
        public string tarih_p;
        public string saat_p;
        public CultureInfo theCulture;
        public string VT_SURUM;
        /// <summary>
        /// Filled by prmYukle from ROMORK_ARACTURID and MOTORLU_ARACTURID, defaulting to 2 and 1.
        /// </summary>
        public struct Araclar
        {
            public int ROMORK_ARACTURID;
            public int MOTORLU_ARACTURID;
        }
        public Araclar araclar;

        /// <summary>
        /// Filled by prmYukle, with defaults 12, 10, 8 and 6 when the rows are absent.
        /// </summary>
        public struct AracCinsleri
        {
            public int CEKICI_ARACCINSID;
            public int KAMYON_ARACCINSID;
            public int ROMORK_ARACCINSID;
            public int YARI_ROMORK_ARACCINSID;
        }
        public AracCinsleri aracCinsleri;

        public struct KasaTurleri
        {
            public int KASATURID_20LIK;
            public int KASATURID_40LIK;
        }
        public KasaTurleri kasaTurleri;


        /// <summary>
        /// The single value is parsed with en-us rules, so the stored text must use a dot as
        /// decimal separator.
        /// </summary>
        public struct Nakliye
        {
            public decimal NAK_DEFYUKBEDELISOGRTAORANI;
        }
        public Nakliye nakliye;

        /// <summary>
        /// Hard-coded in prmYukle rather than read from parametreler.
        /// </summary>
        public struct AdresKodlari
        {
            public int ADRESKODLARI_DEF_IL_ADRESID;
            public int ADRESKODLARI_LOCAL_ULKE_ADRESID;
            public string ADRESKODLARI_DEF_IL_ADI;
            public string ADRESKODLARI_LOCAL_ULKE_ADI;
        }
        public AdresKodlari adresKodlari;

        /// <summary>
        /// Set once in the constructor; prmYukle does not touch these.
        /// </summary>
        public struct Fatura
        {
            public string ANA_PB;
            public string ALT_PB;
            public int KAYITTAN_SONRA_YAZDIR_SECILI;
        }
        public Fatura fatura;

        /// <summary>
        /// Digit-count fields go through MyFunctions.TamSayiOlarak and the three ratios through
        /// OndalikSayiOlarak, whose handling of null defaults lies with those helpers.
        /// </summary>
        public struct Yakit
        {
            public int YAKIT_MIKTAR_KESIR;
            public int YAKIT_ORAN_KESIR;
            public int YAKIT_TUTAR_KESIR;
            public int YAKIT_BIRIMFIYAT_KESIR;
            public int YAKIT_ESKI_KAYIT_UYARI_GUN;
            public decimal YAKIT_ARAC_UYARI_MAX_ORAN;
            public decimal YAKIT_ARAC_UYARI_MIN_ORAN;
            public decimal YAKIT_ARAC_KM_FARK_UYARI_ORANI;

        }
        public Yakit yakit;

        /// <summary>
        /// Holds the user message text assigned in the constructor.
        /// </summary>
        public struct Iletiler
        {
            public string h_DBConcurrencyException;
        }
        public Iletiler iletiler;
        
        /// <summary>
        /// Set from ST_KAYIT_TUMUNU_YUKLE; a missing row gives 0.
        /// </summary>
        public struct FmStokKayit
        {
            public int TUMUNU_YUKLE;
        }
        public FmStokKayit fmStokKayit;


        /// <summary>
        /// Both patterns start with the same expression: a two-digit prefix from 00 to 81, then
        /// three letters and two digits, two letters and two to four digits, or K or S followed by
        /// four or five digits. prmYukle may replace either one independently.
        /// </summary>
        public static string ARAC_PLAKA_PATTERN = "^([0-7][0-9]|8[0-1])((([A-Z]{3})([0-9]{2}))|(([A-Z]{2})([0-9]{2,4}))|([KS]([0-9]{4,5})))$";
        public static string ARAC_PLAKA_PATTERN_STANDART = "^([0-7][0-9]|8[0-1])((([A-Z]{3})([0-9]{2}))|(([A-Z]{2})([0-9]{2,4}))|([KS]([0-9]{4,5})))$";



        /// <summary>
        /// Default keys for the standard toolbar actions; the instance lives in the static
        /// stdToolStripShortCuts field.
        /// </summary>
        public class StdToolStripShortCuts
        {
            public Keys KaydetKey = Keys.F10;
            public Keys YeniKey = Keys.F9;
            public Keys SilKey = Keys.F11;
            public Keys SorguKey = Keys.F3;

        }

        /// <summary>
        /// Cache behind the NetworkCredentials property; getDomainInfo fills it.
        /// </summary>
        static NetworkCredentials networkCredentials = null;

        /// <summary>
        /// Must run before prmYukle; it only resolves the connection string and a few fixed texts.
        /// </summary>
        public Ayarlar()
        {

            cultInfoDBTarih = new CultureInfo("de-DE");
            // MVC apps and the Windows service take the connection string from the standard app
            // configuration, while the desktop client reads config.xml from the working directory.
            if (Genel.MVCApp || Genel.winService)
            {
                t_baglanti = System.Configuration.ConfigurationManager.ConnectionStrings["pgconnection"].ConnectionString;
            }
            else
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("config.xml");
                XmlNode root = doc.SelectNodes("/AtapConfig/settings").Item(0);
                // Every child of the first settings node is scanned, so if pgconnection appears
                // more than once the last one wins.
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    if (root.ChildNodes[i].Name.Equals("pgconnection"))
                    {
                        t_baglanti = root.ChildNodes[i].InnerText;
                        // The stored text is passed through SifreUtils.SifreCoz before use.
                        t_baglanti = MeldeVik.utils.SifreUtils.SifreCoz(t_baglanti);
                    }
                }
            }
            this.fatura.ANA_PB = "TL";
            this.fatura.ALT_PB = "Krş";
            this.fatura.KAYITTAN_SONRA_YAZDIR_SECILI = 1;
            this.iletiler.h_DBConcurrencyException = "Değiştirilecek olan bütün kayıtlar değiştirilemedi. \nVeri tabanındaki kayıt(lar) başka bir kullanıcı tarafından değiştirilmiş olabilir.";

            stdToolStripShortCuts = new Ayarlar.StdToolStripShortCuts();
        }

        /// <summary>
        /// Desktop-only entry point: in MVC mode it throws rather than use the shared Genel
        /// connection, so MVC callers must use the NpgsqlConnection overload.
        /// </summary>
        public int prmYukle(Genel genel)
        {
            if (Genel.MVCApp)
            {
                throw new Exception("MVC projelerde Genel üzerindeki bağlantı kullanılamaz !");
            }
            return prmYukle(genel.myDBUtils.GetConn());
        }
        /// <summary>
        /// Looks a parameter up in the table prmYukle already loaded, so no extra query is made per
        /// value.
        /// </summary>
        public static string ParametreAl(DataTable tPrm, string parametre, string tip, string def_deger)
        {
            DataRow[] dr_parametre = tPrm.Select("parametre = " + MyFunctions.EscapeText(parametre, 1));
            // Zero matches and duplicate rows both fall back to def_deger; for example two
            // DEF_PARA_BIRIMI rows give "TL", not either stored value.
            if (dr_parametre.Length != 1)
            {
                return def_deger;
            }
            else
            {
                return Convert.ToString(dr_parametre[0]["deger"]);
            }
        }

        /// <summary>
        /// Reads parametreler once into memory and fills every setting from it via ParametreAl; the
        /// return value is always 0. Calling it again reloads all fields and statics.
        /// </summary>
        public int prmYukle(NpgsqlConnection conn)
        {
            DataTable tPrm = MyDBUtils.GetAsTable("SELECT * FROM Parametreler", conn);
            // Only the main currency has a default; the other three stay null when their rows are
            // absent.
            defParaBirimi = ParametreAl(tPrm, "DEF_PARA_BIRIMI", null, "TL");
            paraBirimi2 = ParametreAl(tPrm, "PARA_BIRIMI_2", null, null);
            paraBirimi3 = ParametreAl(tPrm, "PARA_BIRIMI_3", null, null);
            paraBirimi4 = ParametreAl(tPrm, "PARA_BIRIMI_4", null, null);

            this.yakit.YAKIT_MIKTAR_KESIR = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "YAKIT_MIKTAR_KESIR", "Y", "0"));
            this.yakit.YAKIT_ORAN_KESIR = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "YAKIT_ORAN_KESIR", "Y", "0"));
            this.yakit.YAKIT_TUTAR_KESIR = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "YAKIT_TUTAR_KESIR", "Y", "0"));
            this.yakit.YAKIT_BIRIMFIYAT_KESIR = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "YAKIT_BIRIMFIYAT_KESIR", "Y", "0"));
            // The default for the old-record warning is -2, unlike the 0 used for the digit counts
            // above.
            this.yakit.YAKIT_ESKI_KAYIT_UYARI_GUN = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "YAKIT_ESKI_KAYIT_UYARI_GUN", "Y", "-2"));
            this.yakit.YAKIT_ARAC_UYARI_MAX_ORAN = MyFunctions.OndalikSayiOlarak(ParametreAl(tPrm, "YAKIT_ARAC_UYARI_MAX_ORAN", "Y", null));
            this.yakit.YAKIT_ARAC_UYARI_MIN_ORAN = MyFunctions.OndalikSayiOlarak(ParametreAl(tPrm, "YAKIT_ARAC_UYARI_MIN_ORAN", "Y", null));
            this.yakit.YAKIT_ARAC_KM_FARK_UYARI_ORANI = MyFunctions.OndalikSayiOlarak(ParametreAl(tPrm, "YAKIT_ARAC_KM_FARK_UYARI_ORANI", "Y", null));

            // Convert.ToInt32 of a null default yields 0, so a missing row reads as 0.
            this.fmStokKayit.TUMUNU_YUKLE = Convert.ToInt32(ParametreAl(tPrm, "ST_KAYIT_TUMUNU_YUKLE", "0", null));
 

            // Defaults: 6 digits for exchange rates and 2 for amounts.
            KUR_KESIR = Convert.ToInt32(ParametreAl(tPrm, "KUR_KESIR", "0", "6"));
            TUTAR_KESIR = Convert.ToInt32(ParametreAl(tPrm, "TUTAR_KESIR", "0", "2"));
            ST_GIRIS_CIKIS_ESLESTIR_GOSTER = Convert.ToInt32(ParametreAl(tPrm, "STOK_GIRIS_CIKIS_ESLESTIR", "0", null));
            ST_BIRIM_FIYAT_KESIR = Convert.ToInt32(ParametreAl(tPrm, "ST_BIRIM_FIYAT_KESIR", "STOK", "4"));
            VT_SURUM = ParametreAl(tPrm, "VT_SÜRÜM", "0", null);
            ORTAM = ParametreAl(tPrm, "ORTAM", "0", null);

            CARI_GRUP_SIRKETE_ARAC_KIRALAYAN = Convert.ToInt32(ParametreAl(tPrm, "CARI_GRUP_SIRKETE_ARAC_KIRALAYAN", "CG", null));
            CARI_GRUP_SIRKETTEN_ARAC_KIRALAYAN = Convert.ToInt32(ParametreAl(tPrm, "CARI_GRUP_SIRKETTEN_ARAC_KIRALAYAN", "CG", null));
            CARI_GRUP_SIPARIS_MUSTERILER = Convert.ToInt32(ParametreAl(tPrm, "CG_SIPARIS_MUSTERILER", "CG", null));
            CARI_GRUP_MT_SPOTLARA_TEKLIF_ACIK = Convert.ToInt32(ParametreAl(tPrm, "CARI_GRUP_MT_SPOTLARA_TEKLIF_ACIK", "CG", null));
            CARI_GRUP_FORWARDER_MUSTERILERI = Convert.ToInt32(ParametreAl(tPrm, "CARI_GRUP_FORWARDER_MUSTERILERI", "CG", null));
            CARI_GRUP_DEMIRBAS_ZIMMET = Convert.ToInt32(ParametreAl(tPrm, "CARI_GRUP_DEMIRBAS_ZIMMET", "CG", null));
            CARI_GRUP_SIGORTA_ACENTASI = Convert.ToInt32(ParametreAl(tPrm, "CARI_GRUP_SIGORTA_ACENTASI", "CG", null));
            CARI_GRUP_SIGORTA_SIRKETI = Convert.ToInt32(ParametreAl(tPrm, "CARI_GRUP_SIGORTA_SIRKETI", "CG", null));


            // The current pattern is passed as the default, so a missing row keeps the value
            // already held, whether the initial one or one from an earlier call.
            ARAC_PLAKA_PATTERN = Convert.ToString(ParametreAl(tPrm, "ARAC_PLAKA_PATTERN", "0", ARAC_PLAKA_PATTERN));
            ARAC_PLAKA_PATTERN_STANDART = Convert.ToString(ParametreAl(tPrm, "ARAC_PLAKA_PATTERN_STANDART", "0", ARAC_PLAKA_PATTERN_STANDART));
            araclar.ROMORK_ARACTURID = Convert.ToInt32(ParametreAl(tPrm, "ROMORK_ARACTURID", "ARAC", "2"));
            araclar.MOTORLU_ARACTURID = Convert.ToInt32(ParametreAl(tPrm, "MOTORLU_ARACTURID", "ARAC", "1"));

            aracCinsleri.ROMORK_ARACCINSID = Convert.ToInt32(ParametreAl(tPrm, "ROMORK_ARACCINSID", "ARACCINSID", "12"));
            aracCinsleri.YARI_ROMORK_ARACCINSID = Convert.ToInt32(ParametreAl(tPrm, "YARI_ROMORK_ARACCINSID", "ARACCINSID", "10"));
            aracCinsleri.CEKICI_ARACCINSID = Convert.ToInt32(ParametreAl(tPrm, "CEKICI_ARACCINSID", "ARACCINSID", "8"));
            aracCinsleri.KAMYON_ARACCINSID = Convert.ToInt32(ParametreAl(tPrm, "KAMYON_ARACCINSID", "ARACCINSID", "6"));

            kasaTurleri.KASATURID_20LIK = Convert.ToInt32(ParametreAl(tPrm, "KASATURID_20LIK", "KASATURID", "20"));
            kasaTurleri.KASATURID_40LIK = Convert.ToInt32(ParametreAl(tPrm, "KASATURID_40LIK", "KASATURID", "40"));

            // en-us is passed to every OperasyonUtils conversion so numeric text is parsed the
            // same way whatever the thread culture is.
            CultureInfo theCulture2 = new CultureInfo("en-us");
            MeldeVik.utils.OperasyonUtils.PERSONEL_YATIS_UCRETI = Convert.ToDecimal(ParametreAl(tPrm, "OP_PERSONEL_YATIS_UCRETI", "OPERASYON","0"), theCulture2);
            MeldeVik.utils.OperasyonUtils.DEF_ISLETME_HESAP_KART_KODU = Convert.ToInt32(ParametreAl(tPrm, "OP_DEF_ISLETME_HESAP_KART_KODU", "OPERASYON","0"), theCulture2);
            MeldeVik.utils.OperasyonUtils.DEF_ISLETME_FATURA_NO = Convert.ToString(ParametreAl(tPrm, "OP_DEF_ISLETME_FATURA_NO", "OPERASYON","0"), theCulture2);
            MeldeVik.utils.OperasyonUtils.DEF_ISLETME_SIRKET = Convert.ToInt32(ParametreAl(tPrm, "OP_DEF_ISLETME_SIRKET", "OPERASYON", "0"), theCulture2);
            MeldeVik.utils.OperasyonUtils.OP_DEF_KIRALIK_ARAC_BOLGE_ID = Convert.ToInt32(ParametreAl(tPrm, "OP_DEF_KIRALIK_ARAC_BOLGE_ID", "OPERASYON", "1"), theCulture2);
            // Left null when the row is missing; no default pattern is supplied.
            MeldeVik.utils.OperasyonUtils.OP_PATTERN_KONTEYNER_NO = ParametreAl(tPrm, "OP_PATTERN_KONTEYNER_NO", "OPERASYON", null);

            // These ids and SP_KILIT_GUN go through TamSayiOlarak with null defaults.
            MeldeVik.utils.OperasyonUtils.OP_EK_HIZMET_ID_GUMRUK_KOMISYONU = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "OP_EK_HIZMET_ID_GUMRUK_KOMISYONU", "OPERASYON", null));
            MeldeVik.utils.OperasyonUtils.OP_EK_HIZMET_ID_TEMINAT_UCRETI = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "OP_EK_HIZMET_ID_TEMINAT_UCRETI", "OPERASYON", null));
            MeldeVik.utils.OperasyonUtils.OP_EK_HIZMET_ID_DAMGA_VERGISI = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "OP_EK_HIZMET_ID_DAMGA_VERGISI", "OPERASYON", null));
            MeldeVik.utils.OperasyonUtils.OP_EK_HIZMET_ID_TEMINAT2_UCRETI = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "OP_EK_HIZMET_ID_TEMINAT2_UCRETI", "OPERASYON", null));
            MeldeVik.utils.OperasyonUtils.OP_EK_HIZMET_ID_BEKLEME = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "OP_EK_HIZMET_ID_BEKLEME", "OPERASYON", null));
            MeldeVik.utils.OperasyonUtils.SP_KILIT_GUN = MyFunctions.TamSayiOlarak(ParametreAl(tPrm, "SP_KILIT_GUN", "OPERASYON", null));

            HAT_BOLGE_TIP_ID_KARGO = Convert.ToInt32(ParametreAl(tPrm, "HAT_BOLGE_TIP_ID_KARGO", "HATBOLGE", null));
            // Project colors are fixed here and not read from the table.
            RENK_PRJ_TUR_GRID_rnPrjZemin = Color.Bisque;
            RENK_PRJ_TUR_GRID_rnBilesenZemin = Color.SkyBlue;
            RENK_PRJ_TUR_GRID_rnAltPrjZemin = Color.SeaShell;
            RENK_PRJ_TUR_rnPrjZemin = Color.SkyBlue;
            RENK_PRJ_TUR_rnAltPrjZemin = Color.PaleTurquoise;
            RENK_PRJ_TUR_rnSurecZemin = Color.DarkSeaGreen;

            // Captures the culture of the thread running prmYukle; date patterns below follow it.
            theCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            DateTimeFormatInfo dateFormat = this.theCulture.DateTimeFormat;
            CultureInfo theCulture3 = new CultureInfo("en-us");
            // Default "0.0001" parsed with en-us gives 0.0001; under de-DE the dot would count as
            // a group separator and give a different number.
            string NAK_DEFYUKBEDELISOGRTAORANI = ParametreAl(tPrm, "NAK_DEFYUKBEDELISOGRTAORANI", "NAKLİYE", "0.0001");
            nakliye.NAK_DEFYUKBEDELISOGRTAORANI = Convert.ToDecimal(NAK_DEFYUKBEDELISOGRTAORANI, theCulture3);

            // Short date and time patterns, also copied to the static defTarihiBicim and
            // defSaatBicim.
            tarih_p = dateFormat.ShortDatePattern;
            saat_p = dateFormat.ShortTimePattern;
            defTarihiBicim = this.tarih_p;
            defSaatBicim = this.saat_p;
            // Replaces the initial "11" with the value MyFunctions.conf_deger_oku returns for
            // "ofis sürüm".
            this.ofis_surum = MyFunctions.conf_deger_oku("ofis sürüm");

            // Fixed address codes, overwritten on every prmYukle call.
            adresKodlari.ADRESKODLARI_DEF_IL_ADRESID = 35;
            adresKodlari.ADRESKODLARI_LOCAL_ULKE_ADRESID = 0;
            adresKodlari.ADRESKODLARI_DEF_IL_ADI = "İZMİR";
            adresKodlari.ADRESKODLARI_LOCAL_ULKE_ADI = "TÜRKİYE";

            // UYGULAMA_BASLIK and ATAPWEBSERVER_URL stay null when their rows are missing.
            UYGULAMA_BASLIK = Convert.ToString(ParametreAl(tPrm, "UYGULAMA_BASLIK", "CG", null));
            ATAPWEBSERVER_URL = Convert.ToString(ParametreAl(tPrm, "ATAPWEBSERVER_URL", null, null));


            return 0;
        }

        /// <summary>
        /// Takes the Genel held by the given MyDBUtils and goes through the Genel overload.
        /// </summary>
        public string parametre_oku(string parametre, string tip, MyDBUtils myDBUtils)
        {
            return parametre_oku(parametre, tip, myDBUtils.genel);
        }

        /// <summary>
        /// With no Genel given it falls back to Genel.GenelStatic, then queries over that Genel's
        /// connection with a null default.
        /// </summary>
        public string parametre_oku(string parametre, string tip, Genel genel = null)
        {
            genel = genel ?? Genel.GenelStatic;
            if (Genel.MVCApp)
            {
                throw new Exception("MVC projelerde Genel üzerindeki bağlantı kullanılamaz !");
            }
            return parametre_oku(parametre, tip, genel.myDBUtils.GetConn(), null);
        }
        /// <summary>
        /// Same lookup with a caller-supplied connection; returns null when the row is missing.
        /// </summary>
        public string parametre_oku(string parametre, string tip, NpgsqlConnection conn)
        {
            return parametre_oku(parametre, tip, conn,null);
        }
        /// <summary>
        /// Unlike ParametreAl, this runs a fresh query on every call, so it sees changes made after
        /// prmYukle; a missing row returns def_deger.
        /// </summary>
        public string parametre_oku(string parametre, string tip, NpgsqlConnection conn,string def_deger)
        {
            DataRow parametre_drw = MyDBUtils.SatirAl("SELECT parametre,deger,tip FROM parametreler WHERE parametre = " + MyFunctions.EscapeText(parametre), conn);
            if (parametre_drw == null)
                return def_deger;
           
            return (string)parametre_drw["deger"];
        }
 
        /// <summary>
        /// Static twin of the four-argument parametre_oku for callers with no Ayarlar instance.
        /// </summary>
        public static string ParametreOku(string parametre, string tip, NpgsqlConnection conn, string def_deger)
        {
            DataRow parametre_drw = MyDBUtils.SatirAl("SELECT parametre,deger,tip FROM parametreler WHERE parametre = " + MyFunctions.EscapeText(parametre), conn);
            if (parametre_drw == null)
                return def_deger;

            return (string)parametre_drw["deger"];
        }

        /// <summary>
        /// Reads all DOMAIN-type rows and builds a new cached NetworkCredentials from them.
        /// </summary>
        public static NetworkCredentials getDomainInfo(NpgsqlConnection conn)
        {
            DataTable dt = MyDBUtils.GetAsTable("SELECT parametre,deger,tip FROM parametreler WHERE tip = 'DOMAIN'", conn);
            // With no DOMAIN rows it returns null and leaves the cache untouched, so the property
            // below queries again on its next access.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            // A new object replaces any cached one on each call that finds rows.
            networkCredentials = new NetworkCredentials();
            // Rows with other parameter names are ignored; a missing DOMAIN_NAME, DOMAIN_USER or
            // DOMAIN_SIFRE leaves that property null. Each value passes through SifreCoz.
            foreach (DataRow dr in dt.Rows)
            {
                if (Convert.ToString(dr["parametre"]) == "DOMAIN_NAME")
                {
                    networkCredentials.Domain = MeldeVik.utils.SifreUtils.SifreCoz(Convert.ToString(dr["deger"]));
                }

                if (Convert.ToString(dr["parametre"]) == "DOMAIN_USER")
                {
                    networkCredentials.User = MeldeVik.utils.SifreUtils.SifreCoz(Convert.ToString(dr["deger"]));
                }

                if (Convert.ToString(dr["parametre"]) == "DOMAIN_SIFRE")
                {
                    networkCredentials.Password = MeldeVik.utils.SifreUtils.SifreCoz(Convert.ToString(dr["deger"]));
                }
            }
            return networkCredentials;
        }

        /// <summary>
        /// Loads lazily on first access over the GenelStatic connection and then serves the cached
        /// object.
        /// </summary>
        public static NetworkCredentials NetworkCredentials
        {
            get
            {
                if (networkCredentials == null)
                {
                    // MVC apps get null here, since the Genel connection is not used there.
                    if (Genel.MVCApp)
                        return null;
                    getDomainInfo(prj1.utils.Genel.GenelStatic.myDBUtils.GetConn());
                }
                return networkCredentials;
            }
        }

    }
}


namespace prj1
{
    /// <summary>
    /// Plain holder for domain login values, filled by Ayarlar.getDomainInfo.
    /// </summary>
    public class NetworkCredentials
    {
        public string User
        {
            get;
            set;
        }
        public string Domain
        {
            get;
            set;
        }
        public string Password
        {
            get;
            set;
        }
    }
}
