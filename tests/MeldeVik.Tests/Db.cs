using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MeldeVik.utils;
using Npgsql;
using prj1;
using prj1.utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeldeVik.Tests
{
    /// <summary>
    /// The library as a desktop caller joins it, against the PostgreSQL that .ci/run starts at
    /// 127.0.0.1:$ERP_PG_PORT: a config.xml with the encrypted connection in the working folder,
    /// Genel, Ayarlar and MyDBUtils, the tr-TR culture the code assumes.
    /// </summary>
    public static class Db
    {
        public static string Baglanti = "Host=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("ERP_PG_PORT") ?? "55432")
            + ";Username=postgres;Database=erp;Pooling=false";

        static Genel genel;

        /// <summary>The shared Genel (Genel.GenelStatic), built once.</summary>
        public static Genel Genel
        {
            get
            {
                if (genel != null) return genel;
                CultureInfo tr = new CultureInfo("tr-TR");
                CultureInfo.DefaultThreadCurrentCulture = tr;
                Thread.CurrentThread.CurrentCulture = tr;
                File.WriteAllText("config.xml", "<AtapConfig><settings><pgconnection>" + SifreUtils.sifrele(Baglanti)
                    + "</pgconnection></settings></AtapConfig>");
                Genel.winService = false;
                Genel g = new Genel((Form)null);
                g.ayarlar = new Ayarlar();
                g.myDBUtils = new MyDBUtils(g);
                genel = g;
                return g;
            }
        }

        /// <summary>A new open connection with the program's search path.</summary>
        public static NpgsqlConnection Baglan()
        {
            return Genel.myDBUtils.YeniBaglantiAl();
        }

        /// <summary>Runs SQL of the test's own (its rows), on a connection of its own.</summary>
        public static void Calistir(string sql)
        {
            using (NpgsqlConnection c = Baglan())
                MyDBUtils.execSQL(sql, c);
        }
    }
}
