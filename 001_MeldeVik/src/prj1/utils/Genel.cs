/*
 * Genel acts as a shared hub for the application. Each constructor registers the new instance in
 * GenelStatic, and the static logging methods and the company setter reach the database through
 * that reference. Requests to show a selection form, run a form command, show a message, update
 * status text or change the title are raised as events for a host to handle. They go nowhere when
 * no handler is attached, and SecimFormuGoster then returns null. The nested argument classes
 * carry parameters in and results out of those handlers. Log rows go to the log table either on
 * the shared connection, with errors swallowed, or on a fresh connection that is closed
 * afterwards; myDBUtils is not set by the constructors, so it must be assigned before the company
 * setter or any logging is used.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MeldeVik.utils;
using Npgsql;



namespace prj1.utils
{
    public class Genel
    {
        /// <summary>
        /// Holds the most recently constructed instance, because init overwrites it each time. The
        /// static log methods and the SeciliFaturaSirket setter use it instead of this, so when two
        /// instances exist they act on the latest one.
        /// </summary>
        public static Genel GenelStatic;
        public static object FmAracSecStatic;
        public static object FmPersSecStatic;


        /// <summary>
        /// Static, so one value is shared by every instance. The parameterless constructor and
        /// SetWebService set it to true; SetMVCApp sets it to false.
        /// </summary>
        public static bool winService = false;
        public static bool MVCApp = false;

        /// <summary>
        /// Detects Mono by looking up the Mono.Runtime type, which only exists under the Mono
        /// runtime; on other runtimes the lookup returns null and the method returns false.
        /// </summary>
        public static bool IsRunningOnMono()
        {
            return Type.GetType("Mono.Runtime") != null;
        }


        /// <summary>
        /// The host form passed to the constructor; it is null when the parameterless constructor
        /// was used.
        /// </summary>
        public Form fmMDI;


        /// <summary>
        /// Argument bag passed through SecimFormuGoster to evnSecimFormuGoster. Only cagriTipi
        /// comes from the constructor. listeTipi starts as "B" and ciftKlikleSec starts as true;
        /// the remaining fields start at their type defaults until a caller or handler sets them.
        /// </summary>
        public class SecimFormuEvnArgs
        {
            public FormUtils.FormKayitModu cagriTipi;
            public string listeTipi = "B";
            public DialogResult formSonuc;
            public string sonuc;
            public string sonucAdi;
            public DataRow sonucRow;
            public string yukleKayitId;
            public String yetkiFormTanimAdi;
            public string masterTabloAdi;
            public string detailTabloAdi;
            public string indTabloAdi;
            public bool cokluSecim;
            public String[] sonucList;
            public string sonucDetay;
            public bool ListeyiYenile;
            public bool KayitDegisti;
            public bool publicFormKullan;

            public string mevcutDeger;
            public bool mevcutDegeriAra;
            public string strGupKodlari;
            public string tipId;
            public string defMasterDeger;
            public string defDeger2;
            public string prm1;
            public string prm2;
            public string prm3;
            public string prm4;
            public bool ciftKlikleSec = true;

            Hashtable hParams;

            /// <summary>
            /// Creates the table on first read, so callers can add entries without a null check.
            /// Assigning null through the setter makes the next read create a fresh empty table.
            /// </summary>
            public Hashtable HParams
            {
                get
                {
                    if (hParams == null)
                        hParams = new Hashtable();
                    return hParams;
                }
                set { hParams = value; }
            }
            
            public SecimFormuEvnArgs(FormUtils.FormKayitModu pCagriTipi)
            {
                this.cagriTipi = pCagriTipi;
                ListeyiYenile = false;
                KayitDegisti = false;

            }

        }


        /// <summary>
        /// Argument bag raised through FormKomut. Because the event returns void, any result
        /// reaches the caller only through fields such as sonuc, sonucList or DlgSonuc on this
        /// object. Defaults are CagriTipi "N", formMod SaltOkunur and kayitId "-1", held as a
        /// string.
        /// </summary>
        public class FormKomutEvnArgs
        {
            public String komut;
            public String fmAdi;
            public String sonuc;
            public string sonucMesaj;
            public string[] sonucList;
            public DialogResult DlgSonuc;
            
            
            public FormYetki fmYetki;
            public string yukleKayitId;
            public string prm1;
            public string prm2;
            public string[] prmArray;
            public string CagriTipi = "N";
            public FormUtils.FormKayitModu formMod = FormUtils.FormKayitModu.SaltOkunur;
            public string kayitId = "-1";
            public object nesne;

            Hashtable hParams;
            /// <summary>
            /// Same lazy creation as in SecimFormuEvnArgs: the first read builds an empty
            /// Hashtable, and setting it to null resets it.
            /// </summary>
            public Hashtable HParams
            {
                get
                {
                    if (hParams == null)
                        hParams = new Hashtable();
                    return hParams;
                }
                set { hParams = value; }
            }
            
    
            
            public FormKomutEvnArgs(string komut, string fmAdi)
            {
                this.komut = komut;
                this.fmAdi = fmAdi;
            }

        }

        /// <summary>
        /// The object the message methods pass as the sender of evnHataMesaj. mesajTipi carries the
        /// category string chosen by each method, for example "DB" or "VALIDATE".
        /// </summary>
        public class MesajObj
        {
            public string mesaj;
            public string baslik;
            public string senderName;
            public string mesajTipi;

            public MesajObj(string pMesajTipi, string pMesaj, string pBaslik, string pSenderName)
            {
                this.mesajTipi = pMesajTipi;
                this.mesaj = pMesaj;
                this.baslik = pBaslik;
                this.senderName = pSenderName;
            }
        }


        /// <summary>
        /// The constructor sets komut, adi and kayitModu. Unlike the other argument classes,
        /// prmList is a plain field with no lazy getter, so it stays null until assigned.
        /// </summary>
        public class DevxGridEvnArgs
        {
            public string komut;
            public String adi;
            public FormUtils.FormKayitModu kayitModu;
            public DialogResult formSonuc;
            public int sonucTipi = -1;
            public bool ListeyiYenile;
            public bool KayitDegisti;
            public bool publicFormKullan;
            public object sonucObj;
            public string sonucStr;
            public int ozelRaporId = -1;
            public string connProvider;
            public bool SaltOkunur = true;
            public object conn;
            public string connString;
            public string strSQL;
            public string strWhere;
            public string strOrderBy;
            public bool Kaydeder;

            public Hashtable prmList;

            public DevxGridEvnArgs(string komut, string adi, FormUtils.FormKayitModu kayitModu)
            {
                this.kayitModu = kayitModu;
                this.adi = adi;
                this.komut = komut;
                this.ListeyiYenile = false;
                this.KayitDegisti = false;
            }

        }


        /// <summary>
        /// Report settings carried inside RpEvnArgs.MSRpArgs; prmList is a plain field and stays
        /// null until assigned.
        /// </summary>
        public class MyMSReportArgs
        {
            public string LocalReport_ReportEmbeddedResource;
            public string tabloAdi;
            public string tabloAdi2;
            public string tabloAdi3;
            public Hashtable prmList;
            
        }

        /// <summary>
        /// Both constructors set kayitModu and clear the two change flags; the parameterless one
        /// uses SaltOkunur. Field defaults include SaltOkunur true, sorguFormuGoster true,
        /// directPrint 0, RaporBasligi "Rapor", and -1 for sonucTipi and ozelRaporId.
        /// </summary>
        public class RpEvnArgs
        {
            public string komut;
            public String adi;
            public bool returnUserControl;
            public UserControl ucRapor;


            public FormUtils.FormKayitModu kayitModu;
            public DialogResult formSonuc;
            public int sonucTipi = -1;
            public bool ListeyiYenile;
            public bool KayitDegisti;
            public bool publicFormKullan;
            public object sonucObj;
            public string sonucStr;
            public int ozelRaporId = -1;
            public string connProvider;
            public bool SaltOkunur = true;
            public object conn;
            public string connString;
            public string strSQL;
            public string strSQL2;
            public string strSQL3;
            public object dataSource1;
            public string dataSourceName1;
            public string deviceInfo; // msreport Landscape vs.
            public string strWhere;
            public string strOrderBy;
            public bool Kaydeder;
            public string DepoKodu;
            public string RaporBasligi = "Rapor";

            private Hashtable prmList;

            /// <summary>
            /// Creates the backing Hashtable on first read, so report code can add parameters
            /// directly.
            /// </summary>
            public Hashtable PrmList
            {
                get
                {
                    if (prmList == null)
                        prmList = new Hashtable();
                    return prmList;
                }
                set { prmList = value; }
            }

          
            public DataTable dtMaster;

            public string[] argList;

            public MyMSReportArgs MSRpArgs;

            public bool sorguFormuGoster = true;
            public Form FmFiltre;

            public int directPrint = 0;
            public bool landscape = false;
            public string exportFileName;

            public RpEvnArgs()
            {
                kayitModu = FormUtils.FormKayitModu.SaltOkunur;
                ListeyiYenile = false;
                KayitDegisti = false;
            }       
            public RpEvnArgs(string komut, string adi, FormUtils.FormKayitModu kayitModu)
            {
                this.kayitModu = kayitModu;
                this.adi = adi;
                this.komut = komut;
                ListeyiYenile = false;
                KayitDegisti = false;
            }
        }

        /// <summary>
        /// The delegate returns a string. When several handlers are attached, a C# multicast call
        /// returns only the last handler's result, and that is what SecimFormuGoster passes back.
        /// </summary>
        public delegate string delgSecimFormuGoster(string tabloAdi, string tipId, string tipAlanAdi, SecimFormuEvnArgs e);
        public event delgSecimFormuGoster evnSecimFormuGoster;

        public delegate void delgFormKomut(FormKomutEvnArgs e);
        public event delgFormKomut evnFormKomut;
        



      

        /// <summary>
        /// The sender is typed as object. The message methods pass a MesajObj, while NullForm
        /// passes the form name string through its own delegate.
        /// </summary>
        public delegate void delgHata(object sender);
        public event delgHata evnHataMesaj;
        public delegate void delgNullForm(object sender);
        public event delgNullForm evnNullForm;

        public delegate void delgsetDurumBilgi(string mesaj, string logTipi, int p_logLevel, string log, string formName);
        public event delgsetDurumBilgi evnsetDurumBilgi;
        
        public delegate void delgSetProgramBaslik(int tip, string logMesaj, string formName);

        public event delgSetProgramBaslik evnSetProgramBaslik;
        
        public MeldeVik.utils.DovizKuruAl dovizKuruAl;
        public static GetOsInfo.OsInfo osInfo;
        public string SeciliFaturaSirketAdi;

        /// <summary>
        /// -1 means no company is selected; the setter treats any value of 0 or below the same way.
        /// </summary>
        int seciliFaturaSirket = -1;

        public int SeciliFaturaSirket
        {
            get 
            {
                return seciliFaturaSirket;
            }
            // Stores the value, then resolves the company name. For 0 or below the name is
            // cleared. Otherwise it queries sirketler with the integer written as digits: 3 gives
            // "where sirket = 3", and no matching row leaves the name null. In both branches the
            // title event is then raised with tip 1, and a null name is concatenated as empty
            // text.
            set 
            {
                seciliFaturaSirket = value;
                
                if (value <= 0)
                    SeciliFaturaSirketAdi = null;
                else
                { 
                    // Runs through GenelStatic's myDBUtils rather than this instance's, and throws
                    // if that field is still null.
                    DataTable tb = GenelStatic.myDBUtils.GetAsTable("SELECT sirket, sirketadi from sirketler where sirket = " + value.ToString());
                    if (tb.Rows.Count > 0)
                        SeciliFaturaSirketAdi = Convert.ToString(tb.Rows[0]["sirketadi"]);
                    else
                        SeciliFaturaSirketAdi = null;
                }
                GenelStatic.SetProgramBaslik(1, "Şirket Değiştirildi: " + SeciliFaturaSirketAdi, null);
            }
        }

        public MyDBUtils myDBUtils;
        public Ayarlar ayarlar;
        public GuvenlikUtil guvenlikUtils;
        public FormUtils formUtils = new FormUtils();
        

        

        /// <summary>
        /// The host for this constructor is a service, so there is no form. init(null) runs first
        /// and then winService is set; the 0 that init returns is ignored.
        /// </summary>
        public Genel()
        {
            int ret = init(null);
            winService = true;
            
        }

        public Genel(Form fmMDI)
        {
            int ret = init(fmMDI);
        }

        /// <summary>
        /// Registering this object in GenelStatic comes first, so anything after it that uses the
        /// static reference sees the new instance. An FmUtil instance is constructed here just to
        /// read its dokNullImg image into Dokumanlar.DokNullImg, and the static osInfo is replaced
        /// on every construction.
        /// </summary>
        private int init(Form fmMDI)
        {
            GenelStatic = this;
            Dokumanlar.DokNullImg = new FmUtil().dokNullImg.Image;

           
            osInfo = new GetOsInfo.OsInfo();


            this.fmMDI = fmMDI;

            return 0;
        }


    
        /// <summary>
        /// Sets only winService and leaves MVCApp as it was.
        /// </summary>
        public int SetWebService()
        {   winService = true;
            return 0;
        }


        
        /// <summary>
        /// Switches the mode flags: service off, MVC on.
        /// </summary>
        public int SetMVCApp()
        {
            winService = false;
            MVCApp = true;
            return 0;
        }
               
        /// <summary>
        /// Forwards the arguments unchanged. With no subscriber the call does nothing, and eArgs
        /// keeps its defaults.
        /// </summary>
        public void FormKomut(FormKomutEvnArgs eArgs)
        {
            if (evnFormKomut != null)
                this.evnFormKomut(eArgs);
        }

         
        /// <summary>
        /// Four compound names are split into the table "araclar" plus two parameters:
        /// "araclar.K_.2" becomes tabloAdi "araclar" with e.prm2 "2" and e.prm3 "K_". Any other
        /// name passes through unchanged and e is left untouched. For the four compound names, e
        /// must not be null.
        /// </summary>
        public string SecimFormuGoster(string tabloAdi, string tipId, string tipAlanAdi, SecimFormuEvnArgs e)
        {
            if (tabloAdi == "araclar.Ö_.1")
            {
                tabloAdi = "araclar";
                e.prm2 = "1";
                e.prm3 = "Ö_";
            }
            else if (tabloAdi == "araclar.Ö_.2")
            {
                tabloAdi = "araclar";
                e.prm2 = "2";
                e.prm3 = "Ö_";
            }
            else if (tabloAdi == "araclar.K_.1")
            {
                tabloAdi = "araclar";
                e.prm2 = "1";
                e.prm3 = "K_";
            }
            else if (tabloAdi == "araclar.K_.2")
            {
                tabloAdi = "araclar";
                e.prm2 = "2";
                e.prm3 = "K_";
            }
          
            if (evnSecimFormuGoster != null)
                return evnSecimFormuGoster(tabloAdi, tipId, tipAlanAdi, e);
            
            return null;
        }



        public void HataYetki(String mesaj, String baslik, String formName)
        {
            // The category "YETKİ" marks a permission message.
            MesajObj newMesajObj = new MesajObj("YETKİ", mesaj, baslik, formName);
            // Like the other message methods, this raises the event only when a subscriber is
            // attached.
            if (this.evnHataMesaj != null)
                this.evnHataMesaj(newMesajObj);
        }

        /// <summary>
        /// A null baslik is replaced with "İşlem Başarılı", and no form name is attached.
        /// </summary>
        public void Kaydedildi(String mesaj, String baslik)
        {
            MesajObj newMesajObj = new MesajObj("KAYDEDİLDİ", mesaj, baslik ?? "İşlem Başarılı" , null);
            if (evnHataMesaj != null)
            this.evnHataMesaj(newMesajObj);
        }

        public void HataDBUpdate(String mesaj, String baslik, String formName)
        {
            MesajObj newMesajObj = new MesajObj("DBUPDATE", mesaj, baslik, formName);
            if (this.evnHataMesaj != null)
                this.evnHataMesaj(newMesajObj);
        }
        public void HataDB(String mesaj, String baslik, String formName)
        {
            MesajObj newMesajObj = new MesajObj("DB", mesaj, baslik, formName);
            if (this.evnHataMesaj != null)
                this.evnHataMesaj(newMesajObj);
        }
        /// <summary>
        /// Builds its message with type "KAYDEDİLDİ", the same type Kaydedildi uses, and keeps the
        /// caller's baslik as given.
        /// </summary>
        public void Uyari(String mesaj, String baslik, String formName)
        {
            MesajObj newMesajObj = new MesajObj("KAYDEDİLDİ", mesaj, baslik, formName);
            if (this.evnHataMesaj != null)
                this.evnHataMesaj(newMesajObj);
        }
        public void LogYazdir(string mesaj)
        {
            LogYazdir(mesaj, null);
        }
        
        /// <summary>
        /// Writes only while the shared connection pb_cnn exists. The id comes from log_seq and the
        /// time from now(). An empty or null kod becomes SQL null; otherwise it is escaped with
        /// SQLEscapeText(kod, 1). The message text is placed directly after E, so PostgreSQL reads
        /// it as an escape string literal. Any exception, including a null myDBUtils, is caught and
        /// dropped, so a failed log write never reaches the caller.
        /// </summary>
        public void LogYazdir(string mesaj, string kod)
        {
            try
            {
                if (GenelStatic.myDBUtils.pb_cnn != null)
                {
                    String strsql = String.Format(@"INSERT INTO log(
                                        id, mesaj, zaman, kod, oturumid)
                                VALUES (nextval('log_seq'), E{0}, now(), {1}, {2} )"
                                , MyFunctions.EscapeText(mesaj), string.IsNullOrEmpty(kod) ? "null" : MyFunctions.SQLEscapeText(kod, 1)
                                , GuvenlikUtil.oturumid);
                

                GenelStatic.myDBUtils.execSQL(strsql);
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Logs with no code through the GenelStatic instance.
        /// </summary>
        public static void LogYazdir2(string mesaj)
        {
            LogYazdir2(mesaj, null);
        }

        public static void LogYazdir2(string mesaj, string kod)
        {
            LogYazdir2(mesaj, kod, GenelStatic);
        }

        /// <summary>
        /// Uses a separate connection from YeniBaglanti and closes it in finally, even when the
        /// insert throws. Unlike LogYazdir, exceptions still reach the caller. If opening the
        /// connection fails, cnn stays null and nothing is closed.
        /// </summary>
        public static void LogYazdir2(string mesaj, string kod, Genel gen)
        {
            NpgsqlConnection cnn = null;
            try
            {
                cnn = gen.myDBUtils.YeniBaglanti();   //yeni connection açıyoz simdi o kona
                LogYazdir2(mesaj, kod, cnn);
            }
            finally
            {
                if (cnn != null)
                    cnn.Close();
            }
        }

        /// <summary>
        /// Builds the same INSERT as LogYazdir and runs it on the given connection. It neither
        /// opens nor closes c, so the caller owns that connection.
        /// </summary>
        public static void LogYazdir2(string mesaj, string kod, NpgsqlConnection c)
        {
            String strsql = String.Format(@"INSERT INTO log(
                                id, mesaj, zaman, kod, oturumid)
                        VALUES (nextval('log_seq'), E{0}, now(), {1}, {2} )"
                    , MyFunctions.EscapeText(mesaj), string.IsNullOrEmpty(kod) ? "null" : MyFunctions.SQLEscapeText(kod, 1)
                    , GuvenlikUtil.oturumid);
            

            MyDBUtils.execSQL(strsql, c);   //o kona gidecek
        }
        /// <summary>
        /// Writes two rows on a fresh connection, the current user from Ayarlar.kullanici_static
        /// and the operating system text. These rows leave kod and oturumid unset. The connection
        /// is closed in finally, and exceptions are not caught.
        /// </summary>
        public static void LogAppInfo()
        {

            NpgsqlConnection cnn = null;
            try
            {
                cnn = GenelStatic.myDBUtils.YeniBaglanti();   //yeni connection açıyoz simdi o kona

                string strsql;

                strsql = "Kullanıcı " + Ayarlar.kullanici_static;
                // These rows use a standard string (not E''), which SQLEscapeText quotes.
                MyDBUtils.execSQL(String.Format(@"INSERT INTO log(
                                    id, mesaj, zaman)
                            VALUES (nextval('log_seq'), {0}, now())", MyFunctions.SQLEscapeText(strsql)), cnn);
                
                strsql = GetOsInfo.GetOSInfo();
                MyDBUtils.execSQL(String.Format(@"INSERT INTO log(
                                    id, mesaj, zaman)
                            VALUES (nextval('log_seq'), {0}, now())", MyFunctions.SQLEscapeText(strsql)), cnn);
            }
            finally
            {
                if (cnn != null)
                    cnn.Close();
            }

        }


        /// <summary>
        /// The category "VALIDATE" marks a validation failure.
        /// </summary>
        public void HataValidate(string mesaj, string baslik, string formName)
        {
            MesajObj newMesajObj = new MesajObj("VALIDATE", mesaj, baslik, formName);
            if (this.evnHataMesaj != null)
                this.evnHataMesaj(newMesajObj);
        }


        /// <summary>
        /// Passes all five values unchanged to the status handler, or does nothing when there is
        /// none.
        /// </summary>
        public void setDurumBilgi(string mesaj, string logTipi, int p_logLevel, string log, string formName)
        {
            if (evnsetDurumBilgi != null)
                evnsetDurumBilgi(mesaj, logTipi, p_logLevel, log, formName);
        }

        
        


        /// <summary>
        /// Also raised by the SeciliFaturaSirket setter, with tip 1, after a company change.
        /// </summary>
        public void SetProgramBaslik(int tip, string logMesaj, string formName)
        {

            if (evnSetProgramBaslik != null)
                evnSetProgramBaslik(tip, logMesaj, formName);

        }

        /// <summary>
        /// The form name string itself is passed as the event's sender object.
        /// </summary>
        public void NullForm(string formName)
        {
            // With no subscriber, nothing is raised.
            if (this.evnNullForm != null)
                this.evnNullForm(formName);
        }
    }
}
