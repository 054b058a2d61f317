/*
 * Decides which menu entries and forms the logged-in user may use, and records the login session.
 * The login methods call database functions and copy the returned person and session fields into
 * static fields shared by every instance. MenuYetkiDuzenle first loads the user's per-form rights
 * into tbFormGrupYetki, keyed by form name, and then walks the menu tree. MenuTagYukle parses each
 * item's Tag through MenuTagItem, checks the named forms against that table and hides items
 * without rights, and MenuFazlalikTemizle then hides separators left dangling. ErisimKontrol holds
 * one set of read, add, change and delete flags and packs them into a bit mask.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography;
using Npgsql;

namespace prj1.utils
{
    public class GuvenlikUtil
    {
        private Genel genel;

        /// <summary>
        /// Parsed form of a menu item's Tag: "x" blocks the item, an empty or missing tag means no
        /// rule, and otherwise the tag lists forms separated by '|', each written as a name
        /// followed by '$'-separated rights letters.
        /// </summary>
        public class MenuTagItem
        {
            public string MenuName;
            public enum menuTagDurumlari{Bos, Engelle, Serbest, Form}
            public List<FormTag> FormList;
            public string tagStr;
            public menuTagDurumlari durum;

            public override string ToString()
            {
                return tagStr;
            }

            /// <summary>
            /// When the Tag is null the constructor returns before FormList is created, so FormList
            /// stays null; callers check that durum is Form before reading it.
            /// </summary>
            public MenuTagItem(ToolStripItem m)
            {
                if (m.Tag == null) { durum = menuTagDurumlari.Bos; return; }
                tagStr = m.Tag.ToString();
                FormList = new List<FormTag>();
                if (tagStr == null || tagStr == "")
                {
                    durum = menuTagDurumlari.Bos;
                    return;
                }
                if (tagStr == "*") durum = menuTagDurumlari.Serbest;
                if (tagStr == "x")
                {
                    durum = menuTagDurumlari.Engelle;
                    return;
                }
                durum = menuTagDurumlari.Form;

                // Example: "A$E$O|B" gives two FormTag entries, A with ekle and oku set to 1 and B
                // with every right at 0.
                string[] dizi = tagStr.Split('|');
     
                foreach (string s in dizi)
                {
                    FormTag ft = new FormTag();
                    string[] formSplit = s.Split('$');
                    bool ilkmi = true;
                    // The first '$' piece is the form name; each later piece sets one right for E,
                    // S, D or O, and any other letter is ignored.
                    foreach (string sa in formSplit)
                    {
                        if (ilkmi) ft.Adi = sa;
                        else
                        {
                            if (sa == "E") ft.erisim.ekle = 1;
                            if (sa == "S") ft.erisim.sil = 1;
                            if (sa == "D") ft.erisim.deg = 1;
                            if (sa == "O") ft.erisim.oku = 1;
                        }

                        ilkmi = false;
                    }
                    FormList.Add(ft);
                }
            }

            /// <summary>
            /// One form named in a tag, with the rights the menu item requires of it, all starting
            /// at 0.
            /// </summary>
            public class FormTag
            {
                public string Adi;
                public ErisimKontrol erisim;
                public FormTag()
                {
                    erisim = new ErisimKontrol(0);
                }
            }
        }


        /// <summary>
        /// Per-form rights of the current user, filled by MenuYetkiDuzenle with formadi as primary
        /// key so that MenuTagYukle can look rows up by name.
        /// </summary>
        public DataTable tbFormGrupYetki;

        /// <summary>
        /// Written by the login methods and shared by every instance, so each login overwrites the
        /// values of the one before.
        /// </summary>
        public static string adi, soyadi, aciklama;
        public static int oturumid, personelid;

        public GuvenlikUtil(Genel pGenel) { genel = pGenel; }


        /// <summary>
        /// Flags are meant to be 0 or 1; Tamsayi counts a right as granted only when its field is
        /// exactly 1.
        /// </summary>
        public class ErisimKontrol
        {
            public ErisimKontrol(int BaslDegeri)
            {
                oku = BaslDegeri; ekle = BaslDegeri;
                deg = BaslDegeri; sil = BaslDegeri;
                ara = BaslDegeri; sahipse_sil = BaslDegeri; sahipse_deg = BaslDegeri;
            }
            /// <summary>
            /// The Tamsayi setter runs last and rewrites every flag, so the mask decides the result
            /// and BaslDegeri is overwritten.
            /// </summary>
            public ErisimKontrol(int BaslDegeri, int tamsayi)
            {
                oku = BaslDegeri; ekle = BaslDegeri;
                deg = BaslDegeri; sil = BaslDegeri;
                ara = BaslDegeri; sahipse_sil = BaslDegeri; sahipse_deg = BaslDegeri;
                this.Tamsayi = tamsayi;
            }
            public ErisimKontrol() { }
            /// <summary>
            /// Only the four basic rights are taken; search and owner-only rights start at 0.
            /// </summary>
            public ErisimKontrol(int oku, int ekle, int deg, int sil)
            {
                this.oku = oku; this.ekle = ekle; this.deg = deg; this.sil = sil;
                this.ara = 0; this.sahipse_sil = 0; this.sahipse_deg = 0;
            }

            public int oku, ekle, deg, sil;
            public int ara, sahipse_sil, sahipse_deg;

            /// <summary>
            /// Read-only means none of add, change or delete is granted; setting false grants all
            /// three, and oku is never touched.
            /// </summary>
            public Boolean SaltOkunur
            {
                get { if (ekle == 0 && deg == 0 && sil == 0) return true; else return false; }
                set { if (value == true) { deg = 0; ekle = 0; sil = 0; } else { deg = 1; ekle = 1; sil = 1; } }
            }

            int tamsayi;
            /// <summary>
            /// Bit layout: oku 1, ekle 2, deg 4, sil 8, ara 16, sahipse_sil 32, sahipse_deg 64; for
            /// example oku and deg set gives 1 | 4 = 5.
            /// </summary>
            public int Tamsayi
            {
                get
                {
                    tamsayi = 0;
                    if (this.oku == 1) tamsayi = tamsayi | 1;
                    if (this.ekle == 1) tamsayi = tamsayi | 2;
                    if (this.deg == 1) tamsayi = tamsayi | 4;
                    if (this.sil == 1) tamsayi = tamsayi | 8;
                    if (this.ara == 1) tamsayi = tamsayi | 16;
                    if (this.sahipse_sil == 1) tamsayi = tamsayi | 32;
                    if (this.sahipse_deg == 1) tamsayi = tamsayi | 64;
                    return tamsayi;
                }

                // Any nonzero bit gives 1: value 13 (8+4+1) sets sil, deg and oku and clears the
                // other four. Bits above 64 change no flag and are lost on the next read, because
                // the getter rebuilds the value from the flags.
                set
                {
                    tamsayi = value;
                    if ((tamsayi & 1) == 0) oku = 0; else oku = 1;
                    if ((tamsayi & 2) == 0) ekle = 0; else ekle = 1;
                    if ((tamsayi & 4) == 0) deg = 0; else deg = 1;
                    if ((tamsayi & 8) == 0) sil = 0; else sil = 1;
                    if ((tamsayi & 16) == 0) ara = 0; else ara = 1;
                    if ((tamsayi & 32) == 0) sahipse_sil = 0; else sahipse_sil = 1;
                    if ((tamsayi & 64) == 0) sahipse_deg = 0; else sahipse_deg = 1;
                }
            }
        }

        public static string LoggedUser;

        /// <summary>
        /// Uses the user name held in the shared settings.
        /// </summary>
        public FormYetki formYetkiKontrol(string formName)
        {
            return formYetkiKontrol(formName, genel.ayarlar.kullanici);
        }
        
        /// <summary>
        /// Returns the MD5 digest of the UTF-8 bytes as lowercase hex, two digits per byte (byte 10
        /// becomes "0a"); 16 bytes already give 32 characters, so the final padding leaves the
        /// string unchanged.
        /// </summary>
        public static string EncPasswd(string strToEncrypt)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            byte[] data = utf8.GetBytes(strToEncrypt);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            Byte[] result = md5.ComputeHash(data);

            string ret = "";
            for (int i = 0; i < result.Length; i++)
                ret += Convert.ToString(result[i], 16).PadLeft(2, '0');

            return ret.PadLeft(32, '0');
        }

        /// <summary>
        /// Returns -1 when the login function yields no row, otherwise its p_sonuc value. On -1
        /// only the three name fields are cleared, and oturumid and personelid keep their earlier
        /// values.
        /// </summary>
        public int Login(string user, string passwd)
        {
            string clientHostName;
            // Prefers the CLIENTNAME environment variable and falls back to the machine's DNS host
            // name when that variable is empty or missing.
            clientHostName = System.Environment.GetEnvironmentVariable("CLIENTNAME");
            if (string.IsNullOrEmpty(clientHostName))
                clientHostName = System.Net.Dns.GetHostName();

            DataRow dr = genel.myDBUtils.SatirAl("select * from fn_oturum_ac(" + MyFunctions.EscapeText(user) + "," + MyFunctions.EscapeText(passwd) + "," + MyFunctions.SQLEscapeText(clientHostName, 1) + ")");
            if (dr == null)
            {
                adi = null;
                soyadi = null;
                aciklama = null;
                return -1;
            }
            adi = Convert.IsDBNull(dr["p_adi"]) ? "" : (string)dr["p_adi"];
            soyadi = Convert.IsDBNull(dr["p_soyadi"]) ? "" : (string)dr["p_soyadi"];
            aciklama = Convert.IsDBNull(dr["p_aciklama"]) ? "" : (string)dr["p_aciklama"];
            // A null person id is stored as -1, while p_oturumid and p_sonuc are read without a
            // null check, so Convert.ToInt32 throws on a database null there.
            personelid = Convert.IsDBNull(dr["p_personelid"]) ? -1 : Convert.ToInt32(dr["p_personelid"]);
            oturumid = Convert.ToInt32(dr["p_oturumid"]);
            return Convert.ToInt32(dr["p_sonuc"]);
           
        }
     
           

        /// <summary>
        /// Same flow as Login, but through fn_web_oturum_ac on a fresh connection from
        /// YeniBaglantiAl and without a client host name; the using block disposes that connection
        /// on every exit.
        /// </summary>
        public int web_Login(string user, string passwd)
        {

            using (NpgsqlConnection conn = genel.myDBUtils.YeniBaglantiAl())
            {
                DataRow dr = MyDBUtils.SatirAl("select * from fn_web_oturum_ac(" + MyFunctions.EscapeText(user) + "," + MyFunctions.EscapeText(passwd) + ")", conn);
                genel.myDBUtils.BaglantiKes();

                if (dr == null)
                {
                    adi = null;
                    soyadi = null;
                    aciklama = null;
                    return -1;
                }
                adi = Convert.IsDBNull(dr["p_adi"]) ? "" : (string)dr["p_adi"];
                soyadi = Convert.IsDBNull(dr["p_soyadi"]) ? "" : (string)dr["p_soyadi"];
                aciklama = Convert.IsDBNull(dr["p_aciklama"]) ? "" : (string)dr["p_aciklama"];
                personelid = Convert.IsDBNull(dr["p_personelid"]) ? -1 : Convert.ToInt32(dr["p_personelid"]);
                oturumid = Convert.ToInt32(dr["p_oturumid"]);
                return Convert.ToInt32(dr["p_sonuc"]);
            }
        }

        /// <summary>
        /// Runs the web login and then also requires the 'AND KONT DEPO' special right. If that
        /// right is missing, a refusal is logged and -1 is returned, even though the login function
        /// already returned a row.
        /// </summary>
        public int and_Login(string user, string passwd)
        {

            using (NpgsqlConnection conn = genel.myDBUtils.YeniBaglantiAl())
            {
                DataRow dr = MyDBUtils.SatirAl("select * from fn_web_oturum_ac(" + MyFunctions.EscapeText(user) + "," + MyFunctions.EscapeText(passwd) + ")", conn);
                genel.myDBUtils.BaglantiKes();

                if (dr == null)
                {
                    adi = null;
                    soyadi = null;
                    aciklama = null;
                    return -1;
                }

                // Kont depo girme yetkisi - yoksa hatayla don.
                DataTable dt_yetki = MyDBUtils.GetAsTable(string.Format("SELECT k.guvenozelyetkikodu, max(y.yetki1)\r\n" +
                            "                                FROM guven_ozel_yetki_kodlari k\r\n" +
                            "                                LEFT JOIN guven_kull_grup_ozel_yetki y ON k.guvenozelyetkikodu = y.guvenozelyetkikodu\r\n" +
                            "                            WHERE k.guvenozelyetkikodu like ('AND KONT DEPO' ) \r\n" +
                            "                            and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = {0} )\r\n" +
                            "                            group by k.guvenozelyetkikodu", MyFunctions.SQLEscapeText(user, 1)), conn);

                // No row, or a maximum yetki1 of 0 across the user's groups, both deny access.
                if (dt_yetki.Rows.Count == 0 || Convert.ToInt32(dt_yetki.Rows[0][1]) == 0)
                {
                    adi = null;
                    soyadi = null;
                    aciklama = null;
                    Genel.LogYazdir2("yetkisiz", "KONTDEPO", conn);
                    return -1;
                }


                adi = Convert.IsDBNull(dr["p_adi"]) ? "" : (string)dr["p_adi"];
                soyadi = Convert.IsDBNull(dr["p_soyadi"]) ? "" : (string)dr["p_soyadi"];
                aciklama = Convert.IsDBNull(dr["p_aciklama"]) ? "" : (string)dr["p_aciklama"];
                personelid = Convert.IsDBNull(dr["p_personelid"]) ? -1 : Convert.ToInt32(dr["p_personelid"]);
                oturumid = Convert.ToInt32(dr["p_oturumid"]);
                return Convert.ToInt32(dr["p_sonuc"]);
            }
        }


        /// <summary>
        /// Compares against the configured super-user code; the parameterless overload uses the
        /// static LoggedUser.
        /// </summary>
        public static bool SuperUser() { return (Sabitler.superUser == LoggedUser); }
        public static bool SuperUser(string userKodu) { return (Sabitler.superUser == userKodu); }


        /// <summary>
        /// The rights object is built from the form name alone.
        /// </summary>
        public FormYetki formYetkiKontrol(string formName, string kullanici)
        {
           FormYetki fy = new FormYetki(formName);
            return fy;
        }

        public void MenuYetkiDuzenle(MenuStrip m)//girilen menüler yetkili olup olmadığına gore görünür invisible yapılır.
        {
            // For each form of tip 1, rights from all of the user's groups are OR-combined with
            // bit_or, and a group without a row for the form falls back to the form's default.
            // sign(x & n) then splits each scope into 0/1 columns; for example kendi = 5 gives
            // kendi_oku 1, kendi_ekle 0 and kendi_deg 1.
            tbFormGrupYetki = MyDBUtils.GetAsTable(@"select guvenformid, formadi, kendi, sign(kendi&1) as kendi_oku, sign(kendi&2) kendi_ekle, sign(kendi&4) kendi_deg, sign(kendi&8) kendi_sil,
                genel, sign(genel&1) as genel_oku, sign(genel&2) genel_ekle, sign(genel&4) genel_deg, sign(genel&8) genel_sil,
                masrafmerkezi, sign(masrafmerkezi&1) as mm_oku, sign(masrafmerkezi&2) mm_ekle, sign(masrafmerkezi&4) mm_deg, sign(masrafmerkezi&8) mm_sil
                 from (
                select f.guvenformid, f.formadi, 
	                bit_or (coalesce(y.kendi, f.defkendi)) kendi,
	                bit_or (coalesce(y.masrafmerkezi, f.defmasrafmerkezi)) masrafmerkezi,
	                bit_or (coalesce(y.sirket, f.defsirket)) sirket,
	                bit_or (coalesce(y.genel, f.defgenel)) genel
	                -- bit_or (coalesce(y.aracgrup, f.defaracgrup)) aracgrup
                from guven_form f 
                left join guven_kull_grup_form_yetki y on f.guvenformid = y.guvenformid
                and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu =" + MyFunctions.EscapeText(genel.ayarlar.kullanici) + @") 
                  where f.tip = 1 and f.formadi is not null
                       group by f.guvenformid, f.formadi) y ",genel.myDBUtils.GetConn());
            // Rows.Find in MenuTagYukle needs this key; duplicate form names would make setting it
            // throw.
            tbFormGrupYetki.PrimaryKey = new DataColumn[] { tbFormGrupYetki.Columns["formadi"] };

            // The super user keeps every item visible, but the table above is still loaded.
            if (genel.ayarlar.kullanici == Sabitler.superUser) return;

            // Only top-level ToolStripMenuItems are checked; other item kinds at this level stay
            // as they are.
            foreach (ToolStripItem item in m.Items)// bütün üst menüler
            {
                if (item.GetType() == typeof(ToolStripMenuItem))//üst menüler
                {
                    ToolStripMenuItem mi = (ToolStripMenuItem)item;

                    if (mi.Tag == "x")// yetkisi yok ise ekledir
                    {
                        mi.Visible = false;
                        continue;
                    }
                    // Top-level items tagged "*" are not examined, so their submenus stay as they
                    // are.
                    if (mi.Tag == "*")
                    {
                        System.Console.WriteLine("* " + item.Text);
                        continue;
                    }

                    // A top-level menu with no surviving submenu is hidden and marked, so the
                    // separator pass skips it.
                    if(MenuTagYukle(mi) == 0)
                    {
                        mi.Visible = false;
                        mi.Tag = "x";
                    }
                }

            }
            // Runs after all hiding, so separators are judged against the final visibility.
            MenuFazlalikTemizle(m);
        }
        public int MenuFazlalikTemizle(MenuStrip m)
        {
            foreach (ToolStripItem item in m.Items)// bütün üst menüler
            {
                if(item.Tag != "x" && item is ToolStripMenuItem)
                MenuFazlalikTemizle((ToolStripMenuItem)item);
            }
            return 0;
        }

        /// <summary>
        /// sonItem tracks the last kept entry, which may be a menu item or a separator. A separator
        /// is hidden when nothing was kept before it or when the last kept entry is itself a
        /// separator, and a separator left last is hidden at the end. For example [separator,
        /// hidden A, separator, B, separator] keeps only B.
        /// </summary>
        private int MenuFazlalikTemizle(ToolStripMenuItem mItem)
        {
            object sonItem = null;
            foreach (ToolStripItem item in mItem.DropDownItems)// bütün alt menüler
            {
                if (item.GetType() == typeof(ToolStripMenuItem))
                {
                    if (item.Tag != "x")// Tag = "x" ise gizledirler gezmeye gerek yok
                    {
                        sonItem = item;
                        MenuFazlalikTemizle((ToolStripMenuItem)item);
                    }
                }
                else if (item.GetType() == typeof(ToolStripSeparator))
                {
                    if (item.Tag == "x") continue;
                    if (sonItem == null)
                    {
                        item.Visible = false;
                    }
                    else if (sonItem != null && sonItem.GetType() == typeof(ToolStripSeparator))
                    {
                        item.Visible = false;
                    }
                    else
                    {
                        sonItem = item;
                    }

                }
            }

            if (sonItem != null && sonItem.GetType() == typeof(ToolStripSeparator))
            {
                ((ToolStripSeparator)sonItem).Visible = false;
            }

            return 0;
            
            
        }

        /// <summary>
        /// Returns how many direct submenu items stay visible, and each removed item is hidden and
        /// tagged "x". An item survives when its tag does not block it, every form it names passes
        /// the rights check, and, if it has submenus, at least one of them survives.
        /// </summary>
        private int MenuTagYukle(ToolStripMenuItem mi)
        {
            int MenuCount = 0;
            bool fark = true;
            foreach (ToolStripItem item in mi.DropDownItems)// bütün alt menüler
            {
                fark = true;
                if (item.GetType() == typeof(ToolStripMenuItem))
                {
                    ToolStripMenuItem ami = (ToolStripMenuItem)item;

                    MenuTagItem mti = new MenuTagItem((ToolStripMenuItem)ami);
                    // Items with no tag (Bos) pass without any form check.
                    if (mti.durum == MenuTagItem.menuTagDurumlari.Engelle) fark = false;
                    if (mti.durum == MenuTagItem.menuTagDurumlari.Form && mti.FormList.Count > 0)
                    { foreach (MenuTagItem.FormTag fi in mti.FormList)
                    {
                        string adix = fi.Adi;
                        // A bare ">" stands for ">" plus the item's text; names starting with ">"
                        // are only written to the console and are never checked against the rights
                        // table.
                        if (adix == ">") adix = ">" + ami.Text;
                        if (adix.StartsWith(">"))
                        {
                            System.Console.WriteLine(adix);
                        }
                        
                        // A form missing from the table does not hide the item.
                        DataRow yRow = tbFormGrupYetki.Rows.Find(adix);
                        if (!fi.Adi.StartsWith(">") && yRow != null)
                        {
                            // Example: with tag "A$E", the item is rejected when none of genel,
                            // kendi or masraf merkezi grants add; with tag "A", it is rejected
                            // when none of them grants read. When add is required and granted,
                            // read is not checked.
                            if (fi.erisim.ekle == 1 && Convert.ToInt32(yRow["genel_ekle"]) == 0 && Convert.ToInt32(yRow["kendi_ekle"]) == 0 && Convert.ToInt32(yRow["mm_ekle"]) == 0) fark = false;
                            else if (Convert.ToInt32(yRow["genel_oku"]) == 0 && Convert.ToInt32(yRow["kendi_oku"]) == 0 && Convert.ToInt32(yRow["mm_oku"]) == 0) fark = false;
                        }
                    } }
                    // Submenus are processed even when this item is already rejected, so their
                    // Visible and Tag are set too; a parent whose submenus are all hidden is
                    // hidden as well.
                    if(ami.DropDownItems.Count > 0 && MenuTagYukle(ami) == 0)
                    {
                        fark = false;
                    }
                    if (fark) MenuCount ++;
                    else
                    {
                        ami.Visible = false;
                        ami.Tag = "x";
                    }
                }
            }
            return MenuCount;
        }
    }
}
