/*
 * Starts the web site once for a test collection and gives tests the means to seed the database
 * and to talk to the site over HTTP. The constructor walks up from the test binaries to the folder
 * holding ERP.sln, makes a private temp folder and picks a free loopback port. It then runs
 * .ci/web-up with the folder, the site port and the database port, and Dispose runs .ci/web-down
 * on the same folder before deleting it. Sql and Deger open a fresh connection on each call and
 * bind their arguments in order as @p0, @p1 and so on. Kullanici rebuilds a user and its group
 * rights, and Istemci, GirisYap and Oturum make cookie-keeping clients and sign them in.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Collections.Generic;
using Npgsql;
using Xunit;

namespace DalneVio.Tests
{
    /// <summary>
    /// The web app as it runs: .ci/web-up serves the built site with fastcgi-mono-server4 and nginx
    /// on 127.0.0.1, against the PostgreSQL that .ci/run starts at 127.0.0.1:$ERP_PG_PORT.
    /// </summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// Falls back to 55432 when ERP_PG_PORT is unset; it is static so the static Sql and Deger
        /// work without a fixture instance.
        /// </summary>
        public static readonly string PgPort = Environment.GetEnvironmentVariable("ERP_PG_PORT") ?? "55432";
        /// <summary>
        /// top is the solution root that the .ci scripts are resolved against; dir is this
        /// fixture's own temp folder, which is passed to both scripts and deleted on Dispose.
        /// </summary>
        readonly string top, dir;
        public readonly string Url;
        /// <summary>A folder of the tests' documents (dokuman_tipleri.dizin).</summary>
        public readonly string DokDizin;

        public Site()
        {
            top = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one folder at a time; TrimEnd drops a trailing slash so that
            // GetDirectoryName yields the parent and not the same folder.
            while (!File.Exists(Path.Combine(top, "ERP.sln")))
                top = Path.GetDirectoryName(top.TrimEnd('/'));
            // The GUID in the name keeps separate runs from sharing a folder.
            dir = Path.Combine(Path.GetTempPath(), "dalnevio-site-" + Guid.NewGuid().ToString("N"));
            DokDizin = Path.Combine(dir, "dok");
            Directory.CreateDirectory(DokDizin);
            // Binding port 0 lets the OS choose a free port, and the listener is stopped at once
            // so that web-up can bind the port itself.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            // Blocks until the script exits, and a non-zero exit throws from the constructor,
            // which fails every test in the collection.
            Calistir(".ci/web-up", dir + " " + port + " " + PgPort);
        }

        void Calistir(string betik, string args)
        {
            // Runs the script through bash, so the script file needn't be executable; only stderr
            // is redirected.
            using (Process p = Process.Start(new ProcessStartInfo("bash", Path.Combine(top, betik) + " " + args)
                { UseShellExecute = false, RedirectStandardError = true }))
            {
                // Reading stderr to its end before WaitForExit keeps the child from blocking on a
                // full pipe.
                string hata = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // The exception text carries the script's stderr plus, if the file exists,
                // fastcgi.log from the site folder.
                if (p.ExitCode != 0)
                    throw new Exception(betik + ": " + hata + (File.Exists(dir + "/fastcgi.log") ? File.ReadAllText(dir + "/fastcgi.log") : ""));
            }
        }

        public void Dispose()
        {
            // web-down is given the folder, so it has to run before the folder is deleted.
            Calistir(".ci/web-down", dir);
            Directory.Delete(dir, true);
        }

        public static void Sql(string sql, params object[] degerler)
        {
            // With pooling off, each call opens and closes its own server connection.
            using (NpgsqlConnection c = new NpgsqlConnection("Host=127.0.0.1;Port=" + PgPort + ";Username=postgres;Database=erp;Pooling=false;Search Path=db1,db12008"))
            {
                c.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, c))
                {
                    for (int i = 0; i < degerler.Length; i++)
                        cmd.Parameters.AddWithValue("p" + i, degerler[i]);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when no row comes back; count(*)
        /// arrives as a long, which is why callers cast to long.
        /// </summary>
        public static object Deger(string sql, params object[] degerler)
        {
            using (NpgsqlConnection c = new NpgsqlConnection("Host=127.0.0.1;Port=" + PgPort + ";Username=postgres;Database=erp;Pooling=false;Search Path=db1,db12008"))
            {
                c.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, c))
                {
                    for (int i = 0; i < degerler.Length; i++)
                        cmd.Parameters.AddWithValue("p" + i, degerler[i]);
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// A user of its own (made anew) in group grup, whose group may open the given web pages
        /// (guven_form ids) and read the given document type details.
        /// </summary>
        public static void Kullanici(string userkodu, string sifre, int grup, int[] sayfalar, int[] dokumanDetaylari)
        {
            // The deletes come first, so a rerun starts from the same state. They remove the user,
            // every link of the group (so the group ends up holding only this user) and the
            // group's form and document rights. The password is stored as md5 of the given text,
            // and unnest turns each int array into one row per id, so an empty array inserts
            // nothing.
            Sql("delete from kullanicilar where userkodu = @p0; delete from kull_grup_ind where userkodu = @p0 or kullgrupid = @p1;" +
                "delete from guven_kull_grup_form_yetki where kullgrupid = @p1; delete from guven_dokuman_yonetim_yetki where kullgrupid = @p1;" +
                "insert into kullanicilar (userkodu, sifre, adi, soyadi) values (@p0, md5(@p2), 'Test', 'Kullanıcı');" +
                "insert into kull_grup_ind (kullgrupid, userkodu) values (@p1, @p0);" +
                "insert into guven_kull_grup_form_yetki (guvenformid, kullgrupid, kendi, genel) select unnest(@p3), @p1, 1, 1;" +
                "insert into guven_dokuman_yonetim_yetki (dokumantipleridetayid, kullgrupid, oku) select unnest(@p4), @p1, 1",
                userkodu, grup, sifre, sayfalar, dokumanDetaylari);
        }

        /// <summary>A client that keeps its cookies and does not follow redirects.</summary>
        public HttpClient Istemci()
        {
            // Because redirects are not followed, tests can assert the 302 and its Location; the
            // cookie container carries the session across the requests of this client only.
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
                { BaseAddress = new Uri(Url) };
        }

        public HttpResponseMessage GirisYap(HttpClient c, string userkodu, string sifre)
        {
            // Posts the fields userkodu and sifre as a form and waits synchronously for the
            // response.
            return c.PostAsync("Account/Login", new FormUrlEncodedContent(new Dictionary<string, string>
                { { "userkodu", userkodu }, { "sifre", sifre } })).Result;
        }

        /// <summary>A signed-in client of the user.</summary>
        public HttpClient Oturum(string userkodu, string sifre)
        {
            HttpClient c = Istemci();
            // Fails the test at once if the sign-in did not redirect, so callers always get a
            // client with a session.
            Assert.Equal(HttpStatusCode.Found, GirisYap(c, userkodu, sifre).StatusCode);
            return c;
        }
    }

    /// <summary>
    /// Binds the name "site" used in [Collection] attributes to one shared Site instance for all
    /// those classes.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
