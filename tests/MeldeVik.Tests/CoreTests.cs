/*
 * Checks the shared infrastructure reached through Db.Genel: settings and encrypted parameters,
 * connections, transactions, counters and sequences, small lookups, log writing, message events
 * and the closing of old database sessions. Oturum gathers helpers the tests use. They switch the
 * current user while clearing cached rights tables, read a table on a short-lived connection,
 * restore replaced parameter rows, and run a filter over inline rows. Tests that change static
 * state, such as Genel.MVCApp, t_baglanti or event handlers, put it back in finally blocks so
 * later tests see the usual setup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using MeldeVik.utils;
using Npgsql;
using prj1;
using prj1.utils;
using Xunit;

namespace MeldeVik.Tests
{
    /// <summary>The current user as a desktop caller sets it after login, with fresh rights caches.</summary>
    static class Oturum
    {
        /// <summary>
        /// The user name is set on the settings object, on its static copy and on GuvenlikUtil.
        /// Every cached rights table listed here is also reset, so no rights cached for the
        /// previous user remain.
        /// </summary>
        public static void Kullanici(string userkodu)
        {
            Db.Genel.ayarlar.kullanici = userkodu;
            Ayarlar.kullanici_static = userkodu;
            GuvenlikUtil.LoggedUser = userkodu;
            GuvenOzelYetkiler.YetkiSifirla();
            GuvenOzelYetkiler.FormOzelYetkileri = null;
            GuvenOzelYetkiler.CariHareket = null;
            GuvenOzelYetkiler.StokOzelYetkileri = null;
            GuvenOzelYetkiler.SatinAlmaOzelYetkileri = null;
            GuvenOzelYetkiler.TeknikServisYonetimYetkileri = null;
            GuvenOzelYetkiler.AracSokKontrolYetkileri = null;
            GuvenAlSatBirimYetkileri.KullaniciYetkiliBelgeler = null;
        }

        /// <summary>
        /// Opens and disposes a connection for each call; the returned DataTable is disconnected
        /// and stays usable after the connection closes.
        /// </summary>
        public static DataTable Tablo(string sql)
        {
            using (NpgsqlConnection c = Db.Baglan())
                return MyDBUtils.GetAsTable(sql, c);
        }

        /// <summary>Puts back the parameter rows a test read before changing them.</summary>
        public static void ParametreGeriYukle(DataTable onceki, string kosul)
        {
            // Deletes by the same condition the caller read with, then inserts each saved row back
            // with escaped text, so those keys end as they were before the test.
            Db.Calistir("delete from parametreler where " + kosul);
            foreach (DataRow r in onceki.Rows)
                Db.Calistir(string.Format("insert into parametreler (parametre, deger, tip) values ({0}, {1}, {2})",
                    MyFunctions.SQLEscapeText(r["parametre"] as string), MyFunctions.SQLEscapeText(r["deger"] as string), MyFunctions.SQLEscapeText(r["tip"] as string)));
        }

        /// <summary>The ids a built filter lets through, over rows given as a VALUES list.</summary>
        public static List<int> Suz(string values, string kosul)
        {
            List<int> l = new List<int>();
            // values goes inside the parentheses and kosul must supply an alias with an id column.
            // For example, values "(1),(2)" with kosul "v(id) where id > 1" runs select id from
            // (values (1),(2)) v(id) where id > 1 order by id and returns [2].
            foreach (DataRow r in Tablo("select id from (values " + values + ") " + kosul + " order by id").Rows)
                l.Add(Convert.ToInt32(r[0]));
            return l;
        }
    }

    /// <summary>Settings, connections and SQL helpers, counters, logging and the message events.</summary>
    public class CoreTests
    {
        public CoreTests()
        {
            // xUnit creates a new instance for each test, so every test in this class runs with
            // its thread set to the Turkish culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
        }

        [Fact]
        public void Parametreler_yuklenir_eksik_olan_varsayilani_alir()
        {
            Genel g = Db.Genel;
            // The five keys are saved, replaced and restored in finally. TUTAR_KESIR is deleted
            // and not inserted again, so prmYukle must fall back to 2. YT_BASLIK is stored with a
            // null value.
            const string anahtarlar = "parametre in ('KUR_KESIR','TUTAR_KESIR','NAK_DEFYUKBEDELISOGRTAORANI','YT_BASLIK','UYGULAMA_BASLIK')";
            DataTable onceki = Oturum.Tablo("select * from parametreler where " + anahtarlar);
            Db.Calistir(@"delete from parametreler where " + anahtarlar + @";
                insert into parametreler (parametre, deger, tip) values ('KUR_KESIR','4','0'), ('NAK_DEFYUKBEDELISOGRTAORANI','0.0005','NAKLİYE'),
                    ('UYGULAMA_BASLIK','Deneme A.Ş.','CG'), ('YT_BASLIK', null, '0')");
            try
            {
                Assert.Equal(0, g.ayarlar.prmYukle(g));
                Assert.Equal(4, g.ayarlar.KUR_KESIR);
                Assert.Equal(2, g.ayarlar.TUTAR_KESIR);
                Assert.Equal(0.0005m, g.ayarlar.nakliye.NAK_DEFYUKBEDELISOGRTAORANI);
                Assert.Equal("Deneme A.Ş.", g.ayarlar.UYGULAMA_BASLIK);
                // prmYukle takes the short date pattern from the current culture, here the Turkish
                // one set by the constructor.
                Assert.Equal(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, Ayarlar.defTarihiBicim);

                Assert.Equal("4", g.ayarlar.parametre_oku("KUR_KESIR", "0"));
                // parametre_oku returns null for a missing key, while ParametreOku returns its
                // last argument. A row whose deger is null makes parametre_oku throw
                // InvalidCastException.
                Assert.Null(g.ayarlar.parametre_oku("YT_YOK", "0", g.myDBUtils));
                Assert.Equal("9", Ayarlar.ParametreOku("YT_YOK", "0", g.myDBUtils.GetConn(), "9"));
                Assert.Throws<InvalidCastException>(() => g.ayarlar.parametre_oku("YT_BASLIK", "0"));

                // MVCApp is static, so finally resets it; while it is true, prmYukle refuses to
                // use the connection held on Genel.
                Genel.MVCApp = true;
                Exception e = Assert.Throws<Exception>(() => g.ayarlar.prmYukle(g));
                Assert.Equal("MVC projelerde Genel üzerindeki bağlantı kullanılamaz !", e.Message);
            }
            finally
            {
                Genel.MVCApp = false;
                Oturum.ParametreGeriYukle(onceki, anahtarlar);
            }
        }

        [Fact]
        public void Alan_bilgileri_sifreli_parametrelerden_cozulur()
        {
            DataTable onceki = Oturum.Tablo("select * from parametreler where tip = 'DOMAIN'");
            Db.Calistir("delete from parametreler where tip = 'DOMAIN'");
            NpgsqlConnection c = Db.Baglan();
            try
            {
                // With no DOMAIN rows the result is null.
                Assert.Null(Ayarlar.getDomainInfo(c));
                // All three values are stored encrypted with SifreUtils and escaped for SQL.
                // getDomainInfo decrypts them into a NetworkCredentials and keeps that object in
                // the static Ayarlar.NetworkCredentials, as the Same check shows.
                MyDBUtils.execSQL(string.Format(@"insert into parametreler (parametre, deger, tip) values
                    ('DOMAIN_NAME', {0}, 'DOMAIN'), ('DOMAIN_USER', {1}, 'DOMAIN'), ('DOMAIN_SIFRE', {2}, 'DOMAIN')",
                    SifreUtils.sifrele("FIRMA").EscapeText(), SifreUtils.sifrele("belge").EscapeText(), SifreUtils.sifrele("s3cr3t").EscapeText()), c);
                NetworkCredentials n = Ayarlar.getDomainInfo(c);
                Assert.Equal("FIRMA", n.Domain);
                Assert.Equal("belge", n.User);
                Assert.Equal("s3cr3t", n.Password);
                Assert.Same(n, Ayarlar.NetworkCredentials);
            }
            finally
            {
                c.Close();
                // The restore also covers DOMAIN_ names stored under another tip; the backslash
                // makes the underscore literal in LIKE.
                Oturum.ParametreGeriYukle(onceki, "tip = 'DOMAIN' or parametre like 'DOMAIN\\_%'");
            }
        }

        [Fact]
        public void Baglantilar_arama_yolunu_ve_uygulama_adini_kurar()
        {
            MyDBUtils db = Db.Genel.myDBUtils;
            // Connections from MyDBUtils use schema db1 and an application_name beginning
            // "Atap2-", and SatirAl gives null when the query returns no row.
            DataRow r = db.SatirAl("select current_schema() sema, current_setting('application_name') uyg");
            Assert.Equal("db1", r["sema"]);
            Assert.StartsWith("Atap2-.-", (string)r["uyg"]);
            Assert.Null(db.SatirAl("select 1 where false"));

            using (NpgsqlConnection c = db.YeniBaglantiAl())
            {
                Assert.Equal("db1", MyDBUtils.SatirAl("select current_schema()", c)[0]);
                // The trailing arguments bind in order to :p1, :p2 and :p3, and the empty string
                // arrives as NULL. AddToTable then appends the second query's rows to the same
                // table.
                DataTable t = MyDBUtils.GetAsTable("select :p1::text a, :p2::text b, :p3::int c", c, "x", "", "3");
                Assert.Equal("x", t.Rows[0]["a"]);
                Assert.Equal(DBNull.Value, t.Rows[0]["b"]);
                MyDBUtils.AddToTable(t, "select 'y'::text a, null::text b, 4 c", c);
                Assert.Equal(2, t.Rows.Count);
                Assert.Equal(4, t.Rows[1]["c"]);
            }
            using (NpgsqlConnection c = db.YeniBaglanti())
                Assert.StartsWith("Atap2-", (string)MyDBUtils.SatirAl("select current_setting('application_name')", c)[0]);
            DataSet ds = new DataSet();
            Assert.Equal(1, db.GetAsDS(ds, "select 5 x", "tb"));
            Assert.Equal(5, ds.Tables["tb"].Rows[0]["x"]);
            Assert.Equal(7, db.ExecScaler("select 7"));
            // The server clock and the local clock must agree within five minutes.
            Assert.True(Math.Abs((MyDBUtils.GetDbDateTime() - DateTime.Now).TotalMinutes) < 5);

            // An unreachable server: YeniBaglanti reports it through HataDB, YeniBaglantiAl throws.
            string dogru = Db.Genel.ayarlar.t_baglanti;
            List<Genel.MesajObj> mesajlar = new List<Genel.MesajObj>();
            Genel.delgHata h = o => mesajlar.Add((Genel.MesajObj)o);
            Db.Genel.evnHataMesaj += h;
            try
            {
                // Nothing answers on port 1, and the two-second timeout keeps the wait short. The
                // bad string goes on the shared settings and is put back in finally, together with
                // removing the handler.
                Db.Genel.ayarlar.t_baglanti = "Host=127.0.0.1;Port=1;Username=postgres;Database=erp;Timeout=2";
                // YeniBaglanti returns a connection that is not open and raises evnHataMesaj with
                // type DB and caption "Bağlantı Hatası !".
                Assert.NotEqual(ConnectionState.Open, db.YeniBaglanti().State);
                Assert.Equal("DB", mesajlar[0].mesajTipi);
                Assert.Equal("Bağlantı Hatası !", mesajlar[0].baslik);
                Assert.ThrowsAny<Exception>(() => db.YeniBaglantiAl());
            }
            finally
            {
                Db.Genel.ayarlar.t_baglanti = dogru;
                Db.Genel.evnHataMesaj -= h;
            }
        }

        [Fact]
        public void Islem_bloklari_ikinci_baslangici_reddeder()
        {
            MyDBUtils db = Db.Genel.myDBUtils;
            db.execSQL("delete from sayaclar where anahtar like 'YT_TR%'");
            // A second start_transaction on the same MyDBUtils throws and writes a TRANSACTION log
            // row; the rollback in finally undoes the YT_TR1 insert.
            db.start_transaction();
            try
            {
                db.execSQL("insert into sayaclar values ('YT_TR1', 1)");
                Exception e = Assert.Throws<Exception>(() => db.start_transaction());
                Assert.Equal("Lütfen devam Etmekte olan işlemi bekleyiniz !", e.Message);
            }
            finally { db.rollback(); }
            Assert.Null(db.SatirAl("select * from sayaclar where anahtar = 'YT_TR1'"));
            Assert.Equal("TRANSACTION", Oturum.Tablo("select kod from log where mesaj = 'Zaten çalışmakta olan bir transaction mevcut' order by id desc limit 1").Rows[0][0]);

            db.start_transaction();
            db.execSQL("insert into sayaclar values ('YT_TR2', 1)");
            db.commit();
            Assert.NotNull(db.SatirAl("select * from sayaclar where anahtar = 'YT_TR2'"));

            using (NpgsqlConnection c = Db.Baglan())
            {
                // The static forms work on the connection given. YT_TR3 is rolled back and YT_TR4
                // committed, so only YT_TR2 and YT_TR4 remain.
                MyDBUtils.start_transaction(c);
                MyDBUtils.execSQL("insert into sayaclar values ('YT_TR3', 1)", c);
                MyDBUtils.rollback(c);
                MyDBUtils.start_transaction(c);
                MyDBUtils.execSQL("insert into sayaclar values ('YT_TR4', 1)", c);
                MyDBUtils.commit(c);
            }
            Assert.Equal(2, db.GetAsTable("select * from sayaclar where anahtar in ('YT_TR2', 'YT_TR4')").Rows.Count);
            Assert.Null(db.SatirAl("select * from sayaclar where anahtar = 'YT_TR3'"));
        }

        [Fact]
        public void Sayaclar_ve_siralar_artar()
        {
            MyDBUtils db = Db.Genel.myDBUtils;
            db.execSQL("delete from sayaclar where anahtar = 'YT_FATURA_NO'; insert into sayaclar values ('YT_FATURA_NO', 100)");
            // sayac_al only reads. sayac_al_artir adds one and returns the new value, 100 becoming
            // 101, and after setSayac to 7 it returns 8.
            Assert.Equal(100, db.sayac_al("YT_FATURA_NO"));
            Assert.Equal(101, db.sayac_al_artir("YT_FATURA_NO"));
            Assert.Equal(101, db.sayac_al("YT_FATURA_NO"));
            db.setSayac("YT_FATURA_NO", "7");
            Assert.Equal(8, db.sayac_al_artir("YT_FATURA_NO"));

            // The three forms draw from log_seq one after another as s, s + 1 and s + 2, which
            // holds only if nothing else takes from log_seq in between.
            int s = db.seq_al("log_seq");
            Assert.Equal(s + 1, MyDBUtils.SeqAl("log_seq", db.GetConn()));
            Assert.Equal(s + 2, MyDBUtils.SeqAlSt("log_seq"));

            // Each call gives a different name beginning ekalan8_.
            string a1 = db.YeniEkAlan(8), a2 = db.YeniEkAlan(8);
            Assert.StartsWith("ekalan8_", a1);
            Assert.NotEqual(a1, a2);
        }

        [Fact]
        public void Stok_adi_ve_para_birimleri_okunur()
        {
            MyDBUtils db = Db.Genel.myDBUtils;
            db.execSQL(@"delete from stoklar where stokkodu = 'YT-STK'; insert into stoklar (stokkodu, stokadi) values ('YT-STK', 'Lastik');
                delete from para_birimleri where birimkodu = 'YTX'; insert into para_birimleri values ('Deneme Lirası', 'YTX')");
            // The code is trimmed before the lookup, and an unknown code gives an empty string.
            Assert.Equal("Lastik", db.stokAdiBul(" YT-STK "));
            Assert.Equal("", db.stokAdiBul("YT-YOK"));
            // stokBilgiAl returns an open reader that the caller must close, or null when the code
            // is unknown.
            NpgsqlDataReader dr = db.stokBilgiAl("YT-STK");
            Assert.Equal("Lastik", dr["stokadi"]);
            dr.Close();
            Assert.Null(db.stokBilgiAl("YT-YOK"));

            System.Windows.Forms.ComboBox cb = new System.Windows.Forms.ComboBox();
            // CBParaBirimiYukle returns 0 and fills the combo box with currency codes, the new YTX
            // among them.
            Assert.Equal(0, db.CBParaBirimiYukle(cb));
            Assert.Contains(cb.Items.Cast<object>(), i => i.ToString() == "YTX");
        }

        [Fact]
        public void Gunluk_yazilir()
        {
            GuvenlikUtil.oturumid = 8123;
            Oturum.Kullanici("yt_gunluk");
            // The message carries a backslash and quotes that must survive escaping. It ends in a
            // Guid whose 36 characters let the query find only this run's rows.
            string mesaj = @"YT C:\belge 'özel' " + Guid.NewGuid();
            Db.Genel.LogYazdir(mesaj, "YTKOD");
            Genel.LogYazdir2(mesaj + " 2");
            Genel.LogAppInfo();
            // The pattern matches both rows, the second one through the trailing % after " 2".
            // LogYazdir2 stores no kod, and LogAppInfo writes a "Kullanıcı" row with the user set
            // by Oturum.
            DataTable t = Oturum.Tablo("select mesaj, kod, oturumid from log where mesaj like " + ("YT C:%" + mesaj.Substring(mesaj.Length - 36) + "%").SQLEscapeText() + " order by id");
            Assert.Equal(2, t.Rows.Count);
            Assert.Equal(mesaj, t.Rows[0]["mesaj"]);
            Assert.Equal("YTKOD", t.Rows[0]["kod"]);
            Assert.Equal(8123, t.Rows[0]["oturumid"]);
            Assert.Equal(DBNull.Value, t.Rows[1]["kod"]);
            Assert.Equal("Kullanıcı yt_gunluk", Oturum.Tablo("select mesaj from log where mesaj like 'Kullanıcı %' order by id desc limit 1").Rows[0][0]);
        }

        [Fact]
        public void Mesaj_olaylari_tipleriyle_iletilir()
        {
            Genel g = Db.Genel;
            List<Genel.MesajObj> m = new List<Genel.MesajObj>();
            List<string> basliklar = new List<string>();
            Genel.delgHata h = o => m.Add((Genel.MesajObj)o);
            Genel.delgSetProgramBaslik b = (tip, mesaj, fm) => basliklar.Add(mesaj);
            Genel.delgSecimFormuGoster s = (tablo, tip, alan, a) => tablo + "/" + a.prm3;
            g.evnHataMesaj += h;
            g.evnSetProgramBaslik += b;
            try
            {
                g.HataYetki("yetkiniz yok", "Yetki", "FmYt");
                g.Kaydedildi("tamam", null);
                g.Uyari("dikkat", "Uyarı", "FmYt");
                g.HataDB("db", "Veri", "FmYt");
                g.HataDBUpdate("upd", "Kayıt", "FmYt");
                g.HataValidate("eksik", "Doğrulama", "FmYt");
                // Kaydedildi and Uyari both arrive as KAYDEDİLDİ. Kaydedildi's caption is "İşlem
                // Başarılı", and senderName is the form name that was passed.
                Assert.Equal(new[] { "YETKİ", "KAYDEDİLDİ", "KAYDEDİLDİ", "DB", "DBUPDATE", "VALIDATE" }, m.Select(x => x.mesajTipi).ToArray());
                Assert.Equal("İşlem Başarılı", m[1].baslik);
                Assert.Equal("FmYt", m[0].senderName);

                Genel.SecimFormuEvnArgs e = new Genel.SecimFormuEvnArgs(FormUtils.FormKayitModu.Sorgu);
                // With no handler, SecimFormuGoster returns null but still splits "araclar.K_.2"
                // into prm3 "K_" and prm2 "2". Once the handler is added, it receives "araclar"
                // and prm3 "Ö_".
                Assert.Null(g.SecimFormuGoster("araclar.K_.2", null, null, e));
                Assert.Equal("2", e.prm2);
                Assert.Equal("K_", e.prm3);
                g.evnSecimFormuGoster += s;
                Assert.Equal("araclar/Ö_", g.SecimFormuGoster("araclar.Ö_.1", null, null, e));

                g.myDBUtils.execSQL("delete from sirketler where sirket = 8001; insert into sirketler (sirket, sirketadi) values (8001, 'Deneme Lojistik')");
                // Setting SeciliFaturaSirket raises evnSetProgramBaslik with "Şirket Değiştirildi:
                // " and the company name; -1 gives a null name and an empty suffix.
                g.SeciliFaturaSirket = 8001;
                Assert.Equal("Deneme Lojistik", g.SeciliFaturaSirketAdi);
                g.SeciliFaturaSirket = -1;
                Assert.Null(g.SeciliFaturaSirketAdi);
                Assert.Equal(new[] { "Şirket Değiştirildi: Deneme Lojistik", "Şirket Değiştirildi: " }, basliklar.ToArray());
            }
            finally
            {
                g.evnHataMesaj -= h;
                g.evnSetProgramBaslik -= b;
                g.evnSecimFormuGoster -= s;
            }
        }
        [Fact]
        public void Eski_oturumlar_kapatilir_bugunkuler_kalir()
        {
            using (NpgsqlConnection baska = Db.Baglan())
            using (NpgsqlConnection c = Db.Baglan())
            {
                // The backend of the second connection appears in v_user_term_backend, while the
                // querying connection's own pid does not.
                int pid = Convert.ToInt32(MyDBUtils.SatirAl("select pg_backend_pid()", baska)[0]);
                Assert.Equal(1, Convert.ToInt32(MyDBUtils.SatirAl("select count(*) from db1.v_user_term_backend where procpid = " + pid, c)[0]));
                Assert.Equal(0, Convert.ToInt32(MyDBUtils.SatirAl("select count(*) from db1.v_user_term_backend where procpid = pg_backend_pid()", c)[0]));
                // TBackend returns 1, and the other connection, opened today, still answers a
                // query afterwards.
                Assert.Equal(1, TerminateBackend.TBackend(c));
                Assert.Equal(1, MyDBUtils.SatirAl("select 1", baska)[0]);
            }
        }
    }
}
