/*
 * Manages stored documents and their types. The type table from dokuman_tipleri is cached once in
 * a Hashtable keyed by dokumanTipleri, and it decides where files are stored and whether
 * thumbnails are made. ResimSakla copies a picked or given file into the type's directory and may
 * write a 300x300 thumbnail under its thumbs subfolder; Dokuman.GetThumb later reads that
 * thumbnail back. DokumanBilgiAl and DokumanBilgiAlByName join dokuman_listesi with
 * dokuman_tipleri to build Dokuman objects, and DokumanListAl calls DokumanBilgiAl once for each
 * listed id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.IO;
using prj1.utils;
namespace MeldeVik.utils
{
    public class Dokumanlar
    {
        /// <summary>
        /// The numeric values are cast to and from dokumantipid, so each member must keep the id it
        /// has in dokuman_tipleri; ids such as 3 or 6 to 9 have no named member.
        /// </summary>
        public enum dokumanTipleri
        {
            Yok =0
            ,
            arac = 1
            ,
            aracSureliBelge = 2
            , personel = 4
            , personelsurelibelge = 5
            , piyasaArac = 10
            , piyasaSofor = 11
            , forwarder =12
            , siparis =13
            , konteynerdepo = 14
            ,stokhareket=15
            ,personelizinbelge=16
            ,aracsokkontrol=17
            ,carikart =18
            ,sirketSureliBelge = 19
            ,personelisg = 20
            , personeltmgd = 21
            ,pyssoforisg = 22
            , pyssofortmgd = 23
        }
        /// <summary>
        /// One row of dokuman_tipleri; dizin is the storage folder used by ResimSakla and GetThumb.
        /// </summary>
        public class DokumanTipItem
        {
            public int tipId;
            public string adi;
            public string aciklama;
            public string dizin;
            public int kucukResim;//1 = küçük resim oluştur, 0=normal
            public int yetkituru;
            public DokumanTipItem(int tipId)
            {
                this.tipId = tipId;
                
            }

        }

        /// <summary>
        /// Cache behind DokumanTanimlari; null means it has not been loaded yet.
        /// </summary>
        static Hashtable dokumanTanimlari;

        /// <summary>
        /// Loads the table on first read using the shared connection and keeps it for the process;
        /// assigning null through the setter makes the next read reload it. Looking up a type id
        /// that is not in the table gives null from the Hashtable indexer.
        /// </summary>
        public static Hashtable DokumanTanimlari
        {
            get
            {
                if (dokumanTanimlari != null)
                    return dokumanTanimlari;

                dokumanTanimlari = GetHashResimTanim(prj1.utils.Genel.GenelStatic.myDBUtils.GetConn());
                return dokumanTanimlari;

            }
            set { dokumanTanimlari = value; }
        }

        /// <summary>
        /// Builds a fresh map from every dokuman_tipleri row without touching the cache.
        /// Hashtable.Add throws ArgumentException if two rows share a dokumantipid, and
        /// Convert.ToInt32 throws on a null kucukresim or yetkituru.
        /// </summary>
        public static Hashtable GetHashResimTanim(NpgsqlConnection conn)
        {
            Hashtable ret = new Hashtable();
            DataTable dtTanim = prj1.MyDBUtils.GetAsTable(@"SELECT * FROM dokuman_tipleri", conn);
            foreach (DataRow r in dtTanim.Rows)
            {
                DokumanTipItem item = new DokumanTipItem(Convert.ToInt32(r["dokumantipid"]));
                item.dizin = Convert.ToString(r["dizin"]);
                item.adi = Convert.ToString(r["adi"]);
                item.aciklama = Convert.ToString(r["aciklama"]);
                item.kucukResim = Convert.ToInt32(r["kucukresim"]);
                item.yetkituru = Convert.ToInt32(r["yetkituru"]);

                ret.Add((dokumanTipleri)Convert.ToInt32(r["dokumantipid"]), item);
            }
            return ret;
            
        }

        /// <summary>
        /// Placeholder image that GetThumb returns when a thumbnail first fails to load; it stays
        /// null until a caller assigns it.
        /// </summary>
        static Image dokNullImg;
        public static Image DokNullImg
        {
            get { return dokNullImg; }
            set { dokNullImg = value; }
        }

        /// <summary>
        /// Copies a document into its type's folder and returns the full stored path, or null when
        /// the user cancels the file dialog or the copy fails; a non-zero sessiz suppresses the
        /// error box. Example: with dizin D and source C:\in\foto.JPG, hedefDosyaAdi "42" gives
        /// D\42.JPG, and a null hedefDosyaAdi keeps the source name, giving D\foto.JPG. An existing
        /// file of that name is overwritten.
        /// </summary>
        public static string ResimSakla(dokumanTipleri resTipi, string kaynakDosyaAdi, string hedefDosyaAdi, int sessiz)
        {

            // resTipi must be present in dokuman_tipleri; otherwise item is null and item.dizin
            // throws before any file work.
            DokumanTipItem item = (DokumanTipItem)DokumanTanimlari[resTipi];

            string dizin = item.dizin;
            string dosyaAdi;
            string hedefDosya;

                 

            string yedekAdi;

            // A null source means the user picks the file in a dialog.
            if (kaynakDosyaAdi == null)
            {
                OpenFileDialog odlg = new OpenFileDialog();
                if (odlg.ShowDialog() == DialogResult.OK)
                {

                    dosyaAdi = odlg.FileName;
                }
                else return null;
            }
            else
            {
                dosyaAdi = kaynakDosyaAdi;
            }
            if (hedefDosyaAdi == null)
            {

                 hedefDosya = Path.GetFileName(dosyaAdi);
            }
            else
            {
                // Only the source extension is carried over, so hedefDosyaAdi is a base name
                // without an extension.
                string ext = Path.GetExtension(dosyaAdi);
                hedefDosya = hedefDosyaAdi+ext;
            }
                
            yedekAdi = dizin + "\\" + hedefDosya;
            // The thumbnail is written by GDI+, which takes the path as it is: built with the
            // platform's separator.
            string yedekAdiThumb = Path.Combine(dizin, "thumbs", hedefDosya);


            // The same copy runs whichever way the network login turns out: the login is tried
            // first, and if it fails the copy is still attempted with the process's own access.
            using (UNCAccessWithCredentials unc = new UNCAccessWithCredentials())
            {
                if (unc.NetUseWithCredentials(dizin,
                                        prj1.Ayarlar.NetworkCredentials.User,
                                        prj1.Ayarlar.NetworkCredentials.Domain,
                                        prj1.Ayarlar.NetworkCredentials.Password))
                {
                    try
                    {
                        File.Copy(dosyaAdi, yedekAdi,true);
                        // Thumbnail errors are only written to the console, so a failed thumbnail
                        // still returns the copied path. A file with no extension makes ext empty,
                        // Substring(1) then throws, and this catch swallows the exception.
                        try
                        {
                            string ext = Path.GetExtension(dosyaAdi);
                            if (ResimMi(ext.Substring(1)) || ResimMi(ext))
                            {
                                // Only types flagged kucukresim = 1 get a thumbnail; the resized
                                // image is disposed after it is saved.
                                if (item.kucukResim == 1)
                                {
                                    Image ret = prj1.utils.MyFunctions.resizeImage(prj1.utils.MyFunctions.DosyadanResimYukle(dosyaAdi), new Size(300, 300));
                                    ret.Save(yedekAdiThumb);
                                    ret.Dispose();

                                }
                            }
                        }
                        catch (Exception e) { Console.WriteLine(e.Message); }

                        return yedekAdi;

                    }
                    catch (Exception e1)
                    {
                        if (sessiz == 0)
                        {
                            MessageBox.Show("Resim Yüklenemedi !!\n" + e1.Message, "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return null;
                    }
                }
                else
                {
                    try
                    {
                        File.Copy(dosyaAdi, yedekAdi, true);

                        try
                        {
                            string ext = Path.GetExtension(dosyaAdi);
                            if (ResimMi(ext.Substring(1)) || ResimMi(ext))
                            {
                                if (item.kucukResim == 1)
                                {
                                    Image ret = prj1.utils.MyFunctions.resizeImage(prj1.utils.MyFunctions.DosyadanResimYukle(dosyaAdi), new Size(300, 300));
                                    ret.Save(yedekAdiThumb);
                                    ret.Dispose();

                                }
                            }
                        }
                        catch (Exception e) { Console.WriteLine(e.Message); }
                        return yedekAdi;

                    }
                    catch (Exception e1)
                    {
                        if (sessiz == 0)
                        {
                            MessageBox.Show("Resim Yüklenemedi !!\n" + e1.Message, "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return null;
                    }
                }
            }
        }

        
        /// <summary>
        /// Matches an extension without its leading dot against JPG, JPEG, GIF, PNG and BMP,
        /// ignoring case and surrounding spaces. A null argument throws NullReferenceException.
        /// </summary>
        public static bool ResimMi( string uzanti)
        {
            if (uzanti.ToUpperInvariant().Trim() == "JPG" || uzanti.ToUpperInvariant().Trim() == "JPEG"
                                        || uzanti.ToUpperInvariant().Trim() == "GIF" || uzanti.ToUpperInvariant().Trim() == "PNG"
                                        || uzanti.ToUpperInvariant().Trim() == "BMP")
                return true;
            return false;
        }


        /// <summary>
        /// In-memory view of one dokuman_listesi row joined with its type, filled by DokumanBilgiAl
        /// and DokumanBilgiAlByName.
        /// </summary>
        public class Dokuman
        {
            public int dokumanListeId;
            public dokumanTipleri dokTipi;
            public int masterid;
            public string dokumanAdi;
            public string aciklama;
            public string dosyaAdi;
            public string dosyaUzantisi;
            public int onsecili;
            public string dizin;
            public int kucukResim;

            public int yetkituru;
            public int dokumantipleridetayid;
            
            public bool resimDosyasiYok = false;   //açılmak istenen resim dosyası bulunamadı.
            /// <summary>
            /// True only when dosyaUzantisi is one of the image extensions written without a dot.
            /// </summary>
            public bool ResimMi
            {
                get {

                    return ( Dokumanlar.ResimMi(dosyaUzantisi));
                }
            }

            
            /// <summary>
            /// Cached thumbnail; once it is set, GetThumb returns it without reading the file
            /// again.
            /// </summary>
            public Image res;
            /// <summary>
            /// Returns null for non-images, after an earlier failed load, and when yenile is false.
            /// Otherwise it returns the cached thumbnail or loads dizin\thumbs\dosyaAdi, using the
            /// type's folder from DokumanTanimlari. On the first failed load it sets
            /// resimDosyasiYok and returns DokNullImg, so later calls return null instead of the
            /// placeholder.
            /// </summary>
            public Image GetThumb(bool yenile)
            {
                if (ResimMi == false) return null;
                if (resimDosyasiYok == true)
                    return null;

                if (yenile == false)
                    return null;

                if (res != null)
                    return res;

                DokumanTipItem tip = (DokumanTipItem)DokumanTanimlari[dokTipi];

                res = prj1.utils.MyFunctions.DosyadanResimYukle(tip.dizin  + "\\thumbs\\" + dosyaAdi);

                if (res == null)
                {
                    resimDosyasiYok = true;
                    return DokNullImg;
                }
                else
                    return res;
            
            }
        }

        /// <summary>
        /// Parameter holder whose result code sonucKodu is reset to 0 by both constructors;
        /// masterId starts at -1.
        /// </summary>
        public class GetDokArgs
        {
            public int dokumaListeId ;
            public int masterId = -1;

            public NpgsqlConnection conn;
            
            public bool ImageOnly;
            public dokumanTipleri doTipi;
            public string Dizin;

            public bool ResimYukle;
            public int sonucKodu;
            
            /// <summary>
            /// Uses the shared connection from Genel.GenelStatic.
            /// </summary>
            public GetDokArgs(int dokumanListeId)
            {
               
                dokumaListeId = dokumanListeId;
                conn = prj1.utils.Genel.GenelStatic.myDBUtils.GetConn();
                sonucKodu = 0;
            }
            public GetDokArgs(int dokumanListeId, NpgsqlConnection conn)
            {
               
                dokumaListeId = dokumanListeId;
                this.conn = conn;
                sonucKodu = 0;
            }
        }

       
        /// <summary>
        /// DosyaAdı ile Dokuman Bilgisi Bulunur.
        /// </summary>
        /// <param name="dosyaAdi"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static Dokuman DokumanBilgiAlByName(string dosyaAdi, NpgsqlConnection conn)
        {
            // The inner join drops documents whose type is missing from dokuman_tipleri. If
            // several rows share the file name, only the first is used, and no match returns null.
            Dokuman dok = null;
            DataTable dt = prj1.MyDBUtils.GetAsTable("SELECT l.dokumanlisteid, l.dokumantipid, l.masterid, l.dokumanadi, l.aciklama, \r\n                    l.acuserkodu, l.aczaman, l.deguserkodu, l.degzaman, l.dosyaadi, l.dosyauzantisi, \r\n                    l.onsecili, t.dizin, l.dokumantipleridetayid, t.kucukresim, t.yetkituru\r\n                FROM dokuman_listesi l, dokuman_tipleri t \r\n                WHERE t.dokumantipid = l.dokumantipid and l.dosyaadi = \r\n            " + MyFunctions.SQLEscapeText(dosyaAdi.ToString(), 1), conn);
            if (dt.Rows.Count == 0)
                return null;

            DataRow r = dt.Rows[0];
            dok = new Dokuman();
            dok.dokumanListeId = Convert.ToInt32(r["dokumanlisteid"]);
            dok.dokTipi = (dokumanTipleri)Convert.ToInt32(r["dokumantipid"]);
            dok.masterid = Convert.ToInt32(r["masterid"]);
            dok.dokumanAdi = Convert.ToString(r["dokumanadi"]);
            dok.aciklama = Convert.ToString(r["aciklama"]);
            dok.dosyaAdi = Convert.ToString(r["dosyaadi"]);
            dok.dosyaUzantisi = Convert.ToString(r["dosyauzantisi"]);
            dok.onsecili = Convert.ToInt32(r["onsecili"]);
            dok.dizin = Convert.ToString(r["dizin"]);
            dok.kucukResim = Convert.ToInt32(r["kucukresim"]);
            // Only this column goes through TamSayiOlarak; the others use Convert.ToInt32, which
            // throws InvalidCastException on a database null.
            dok.dokumantipleridetayid = MyFunctions.TamSayiOlarak(r["dokumantipleridetayid"]);
            dok.yetkituru = Convert.ToInt32(r["yetkituru"]);
            return dok;
        }

        /// <summary>
        /// DokumanListesindeki DokumanListeId ile Dokuman BİLGİSİ BULUNUR
        /// </summary>
        /// <param name="dokumanListId"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static Dokuman DokumanBilgiAl(int dokumanListId, NpgsqlConnection conn)
        {
            Dokuman dok = null;
            // Same columns and mapping as DokumanBilgiAlByName, but matched on the integer id
            // instead of the file name.
            DataTable dt = prj1.MyDBUtils.GetAsTable(
@"SELECT l.dokumanlisteid, l.dokumantipid, l.masterid, l.dokumanadi, l.aciklama, 
                    l.acuserkodu, l.aczaman, l.deguserkodu, l.degzaman, l.dosyaadi, l.dosyauzantisi, 
                    l.onsecili, t.dizin, l.dokumantipleridetayid, t.kucukresim, t.yetkituru
                FROM dokuman_listesi l, dokuman_tipleri t 
                WHERE t.dokumantipid = l.dokumantipid and l.dokumanlisteid = 
            " + dokumanListId.ToString(), conn);
            if (dt.Rows.Count == 0)
                return null;

            DataRow r = dt.Rows[0];
            dok  = new Dokuman();
            dok.dokumanListeId = Convert.ToInt32(r["dokumanlisteid"]);
            dok.dokTipi = (dokumanTipleri)Convert.ToInt32(r["dokumantipid"]);
            dok.masterid = Convert.ToInt32(r["masterid"]);
            dok.dokumanAdi = Convert.ToString(r["dokumanadi"]);
            dok.aciklama = Convert.ToString(r["aciklama"]);
            dok.dosyaAdi = Convert.ToString(r["dosyaadi"]);
            dok.dosyaUzantisi = Convert.ToString(r["dosyauzantisi"]);
            dok.onsecili = Convert.ToInt32(r["onsecili"]);
            dok.dizin = Convert.ToString(r["dizin"]);
            dok.kucukResim = Convert.ToInt32(r["kucukresim"]);
            dok.dokumantipleridetayid = MyFunctions.TamSayiOlarak(r["dokumantipleridetayid"]);
            dok.yetkituru = Convert.ToInt32(r["yetkituru"]);

            return dok;
        }


        /// <summary>
        /// Returns the documents for one master record and detail type, newest id first, or an
        /// empty list.
        /// </summary>
        public static List<Dokuman> DokumanListAl(int masterId, int detayTipi, NpgsqlConnection conn)
        {
            List<Dokuman> dokumanlar = new List<Dokuman>();
            // This query only yields ids, and each id then costs one DokumanBilgiAl query. A
            // document whose type is absent from dokuman_tipleri therefore adds a null entry to
            // the list.
            DataTable dt = prj1.MyDBUtils.GetAsTable(string.Format(@"SELECT dokumanlisteid, dokumantipid, masterid, dokumanadi, aciklama, 
                        acuserkodu, aczaman, deguserkodu, degzaman, dosyaadi, dosyauzantisi, 
                        onsecili FROM dokuman_listesi 
                            WHERE masterid = {0} 
                                    and  dokumantipleridetayid = {1} 
                                order by dokumanlisteid desc",masterId.ToString(),detayTipi ), conn);

            foreach (DataRow r in dt.Rows)
            {
                dokumanlar.Add(DokumanBilgiAl( Convert.ToInt32(r["dokumanlisteid"]),conn));
            }
            return dokumanlar;
        }

        public static Dokuman GetOnseciliResim(GetDokArgs eArgs)
        {

            return null;
        }

    }
}
