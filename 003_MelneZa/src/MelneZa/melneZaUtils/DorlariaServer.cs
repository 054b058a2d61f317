/*
 * Holds one shared DorlariaServer that owns a lazily built myeMainClass session and caches a user
 * code and password between calls. LogIn reads a database name for the company from
 * dorlaria.dorlaria_params and, when no year is passed, takes one from company 0. If either
 * credential is not cached, it loads them from kullanicilar, decrypts the password and logs in.
 * Otherwise it logs in again with the cached values. LogIn returns 1 on success and -1 on any
 * failure, and LogOff returns -1 when no session object exists yet.
 */
using myeDB;
using prj1.utils;
using System;
using System.Data;
using System.Linq;

namespace MelneZa.melneZaUtils
{
    public class DorlariaServer
    {
        /// <summary>
        /// Created on the first read of Server. The setter can replace it, including with null,
        /// which makes the next read build a new instance.
        /// </summary>
        private static DorlariaServer server = null;

        /// <summary>
        /// A null value here makes LogIn reload both credentials from the database. The failure
        /// paths clear it for that reason.
        /// </summary>
        private string dorlariaUserkodu = null;

        public static DorlariaServer Server
        {
            get
            {
                if (server == null)
                {
                    server = new DorlariaServer();
                    
                }
                return server;
            }
            set
            {
                DorlariaServer.server = value;
            }
        }

        private myeDB.myeMainClass _myeMain;

        public myeDB.myeMainClass MyeMain
        {
            get
            {
                // Built on first access. LogOff reads the field directly, so it never creates a
                // session just to close it.
                if (_myeMain == null) { _myeMain = new myeMainClass(); }                
                return _myeMain; }
            set { _myeMain = value; }
        }

        public int LogOff()
        {
            if (_myeMain != null)
                return _myeMain.LogOff();
            return -1;
        }

        public string DorlariaUserkodu
        {
            get { return dorlariaUserkodu; }
            set { dorlariaUserkodu = value; }
        }

        private string dorlariaSifre=null;

        public string DorlariaSifre
        {
            get { return dorlariaSifre; }
            set { dorlariaSifre = value; }
        }

        public int LogIn(string userkodu,int sirket,int yil,Npgsql.NpgsqlConnection conn)
        {
            System.Data.DataTable dt = prj1.MyDBUtils.GetAsTable(string.Format(@"select deger from dorlaria.dorlaria_params mp
                                where sirket = {0}
                                and mp.parametre = 'DORLARIA_VERITABANI'", sirket), conn);
            // Exactly one row is required. Zero rows or several rows for the company both fail.
            if (dt.Rows.Count != 1)
            {
                prj1.utils.Genel.LogYazdir2("Dorlaria için şirket bilgilerine ulaşılaadı");
                return -1;
            }
            string veritabani = Convert.ToString(dt.Rows[0][0]);
            // Keeps only the text after the last underscore, e.g. "A_B_C" becomes "C". With no
            // underscore, LastIndexOf gives -1 and Substring(0) keeps the whole value.
            int index= veritabani.LastIndexOf("_");
            veritabani = veritabani.Substring(index + 1);

            // This query runs on every call but is used only when yil <= 0, and then only its
            // first row.
            DataTable dt2 = prj1.MyDBUtils.GetAsTable(string.Format(@"select deger from dorlaria.dorlaria_params mp
                                    where sirket = 0
                                    and mp.parametre = 'DORLARIA_YIL'"), conn);
            if (yil <= 0)
            {
                if (dt2.Rows.Count == 0)
                {
                    prj1.utils.Genel.LogYazdir2("Dorlaria yıl bilgisi bulunamadı !");
                    return -1;
                }
                yil = Convert.ToInt32(dt2.Rows[0][0]);
            }
            // If either value is missing, both are reloaded. If both are cached, the lookup and
            // decryption are skipped.
            if(DorlariaSifre == null || DorlariaUserkodu == null)
            {
                FrmLoginInfo f = new FrmLoginInfo(Server.MyeMain);
                f.txtKullanicAdi.Text = dorlariaUserkodu;
                f.txtPassword.Text = dorlariaSifre;
                f.txtYil.Text = prj1.utils.MyFunctions.MetinOlarak(yil);
                f.txtVeriTabani.Text = veritabani;

                // The user code is passed through SQLEscapeText because it is inserted into the
                // SQL text with string.Format.
                DataTable dt3 = prj1.MyDBUtils.GetAsTable(
                    string.Format(@"SELECT mikrouserkodu, mikrosifre FROM
                            kullanicilar where userkodu = {0}
                        ",prj1.utils.MyFunctions.SQLEscapeText(userkodu, 1)),conn);
                if (dt3.Rows.Count == 0)
                {
                    prj1.utils.Genel.LogYazdir2("Dorlaria kullanıcı ve userkodu bulunamadı !");
                    // Going through the property sets the same field as the direct assignments
                    // below. Clearing it forces a reload on the next call.
                    DorlariaUserkodu = null;
                    return -1;
                }
                dorlariaUserkodu = Convert.ToString(dt3.Rows[0]["mikrouserkodu"]);
                dorlariaSifre = Convert.ToString(dt3.Rows[0]["mikrosifre"]);
                if(string.IsNullOrEmpty(dorlariaUserkodu) || string.IsNullOrEmpty(dorlariaSifre))
                {
                    prj1.utils.Genel.LogYazdir2("Dorlaria kullanıcı ve userkodu bulunamadı !");
                    DorlariaUserkodu = null;
                    return -1;
                }
                
                // The cache holds the decrypted password, so the cached branch passes it to
                // MyeMain.LogIn unchanged.
                dorlariaSifre = MeldeVik.utils.SifreUtils.SifreCoz(dorlariaSifre);
                prj1.utils.Genel.LogYazdir2("MyeMain.LogIn Call : " + veritabani + " - " + yil + " - " + dorlariaUserkodu);
                // Only 0 from MyeMain.LogIn counts as failure. Any other value is reported as 1.
                if (MyeMain.LogIn(veritabani, yil, dorlariaUserkodu, dorlariaSifre)==0)
                {
                    prj1.utils.Genel.LogYazdir2("Login işlemi başarısız.");
                    dorlariaUserkodu = null;
                    return -1;
                }

                prj1.utils.Genel.LogYazdir2("MyeMain.LogIn OK ? ", "DEBUG-DORLARIA");

                return 1;

            }else
            {
                // On this path a failed login keeps the cached credentials, so later calls retry
                // with the same values.
                if (MyeMain.LogIn(veritabani, yil, dorlariaUserkodu, dorlariaSifre)==0)
                {
                    prj1.utils.Genel.LogYazdir2("Login işlemi başarısız.");
                    return -1;
                }
                return 1;
            }

        }

    }
}
