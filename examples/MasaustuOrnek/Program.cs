/*
 * Runs a single console session against the ERP library and returns an exit code. The code is 2
 * for fewer than two arguments, 1 when Login does not return 1, and 0 after all output. One Genel
 * instance is the shared context: its settings, database and security helpers are attached before
 * Login, and the user name is stored before prmYukle and the rights queries run.
 */
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using prj1;
using prj1.utils;

namespace MasaustuOrnek
{
    /// <summary>
    /// A desktop caller of the ERP library: builds Genel, Ayarlar and MyDBUtils (the connection
    /// comes from config.xml in the working folder), logs in, loads the parameters and prints the
    /// user's form rights and the next number of a counter.
    /// usage: MasaustuOrnek.exe user password [counter]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("kullanım: MasaustuOrnek.exe kullanıcı parola [sayaç]");
                return 2;
            }
            // The culture is set before the library is touched, so numbers and dates formatted on
            // this thread follow Turkish rules, such as a comma decimal separator. This includes
            // the printed rate and amount fractions.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");

            Genel genel = new Genel((Form)null);
            genel.ayarlar = new Ayarlar();
            genel.myDBUtils = new MyDBUtils(genel);
            genel.guvenlikUtils = new GuvenlikUtil(genel);
            // Messages raised by the library are cast to Genel.MesajObj and printed as baslik:
            // mesaj.
            genel.evnHataMesaj += m => Console.WriteLine("{0}: {1}", ((Genel.MesajObj)m).baslik, ((Genel.MesajObj)m).mesaj);

            // Any result other than 1 is printed and ends the run with code 1.
            int sonuc = genel.guvenlikUtils.Login(args[0], args[1]);
            if (sonuc != 1)
            {
                Console.WriteLine("Giriş reddedildi ({0}).", sonuc);
                return 1;
            }
            genel.ayarlar.kullanici = args[0];
            Ayarlar.kullanici_static = args[0];
            GuvenlikUtil.LoggedUser = args[0];
            Console.WriteLine("Hoş geldiniz {0} {1} (oturum {2})", GuvenlikUtil.adi, GuvenlikUtil.soyadi, GuvenlikUtil.oturumid);

            genel.ayarlar.prmYukle(genel);
            Console.WriteLine("{0} - para birimi {1}, kur kesri {2}, tutar kesri {3}", genel.ayarlar.UYGULAMA_BASLIK,
                genel.ayarlar.defParaBirimi, genel.ayarlar.KUR_KESIR, genel.ayarlar.TUTAR_KESIR);

            Console.WriteLine("Form yetkileri (oku ekle değiştir sil):");
            // Only forms with tip = 1 are listed, ordered by name. The rights shown come from
            // formYetkiKontrol for each form, not from this query.
            foreach (DataRow r in genel.myDBUtils.GetAsTable("select formadi from guven_form where tip = 1 order by formadi").Rows)
            {
                FormYetki y = genel.guvenlikUtils.formYetkiKontrol(Convert.ToString(r["formadi"]));
                Console.WriteLine("  {0,-20} {1} {2} {3} {4}", y.formName, y.Oku, y.Ekle, y.Deg, y.Sil);
            }

            // Without a third argument the FATURA_NO counter is used. The value printed is
            // whatever sayac_al_artir returns.
            string sayac = args.Length > 2 ? args[2] : "FATURA_NO";
            Console.WriteLine("Sayaç {0}: {1}", sayac, genel.myDBUtils.sayac_al_artir(sayac));
            genel.myDBUtils.BaglantiKes();
            return 0;
        }
    }
}
