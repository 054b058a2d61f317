// STAND-IN: the outside accounting package's SDK (myeDB.myeMainClass). The package is a host
// program that can't be had here, so this plain stand-in has only the members 003 calls, written
// from its callers (DorlariaServer, DorlariaKomutUtils): a session opened by LogIn, and an import
// that checks the invoice document it is given and writes the result file that
// DorlariaKomutUtils.HataIslem reads back. Nothing is posted anywhere: the package's own database
// is not here.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace myeDB
{
    public class myeMainClass
    {
        string veritabani;
        int yil;
        string kullanici;

        /// <summary>
        /// Opens a session on a company database for a year. Returns 1, or 0 when it can't: an
        /// empty database, user or password, or no year.
        /// </summary>
        public int LogIn(string database, int year, string user, string password)
        {
            veritabani = null;
            if (string.IsNullOrEmpty(database) || year <= 0 || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
                return 0;
            veritabani = database;
            yil = year;
            kullanici = user;
            return 1;
        }

        /// <summary>Closes the session: 1, or 0 when none was open.</summary>
        public int LogOff()
        {
            if (veritabani == null)
                return 0;
            veritabani = null;
            return 1;
        }

        /// <summary>
        /// Imports one document (Evrak 11, an invoice: rows of cha_* fields, a stock invoice's
        /// lines as detail elements of its row). Returns 0 when every row is accepted, otherwise
        /// the package's result codes: 1 unknown document kind, 5 unreadable XML, 13 result file
        /// can't be written, 15 no session, 16 not recorded. The result file (logFile) holds a
        /// Row per row, with UYARI elements for what a row lacks; a whole-document fault is the
        /// last element of the Dorlaria root.
        /// </summary>
        public int EvrakImportXMLStr2(string xml, string tanimDosyasi, string logFile)
        {
            var log = new XmlDocument();
            var kok = log.AppendChild(log.CreateElement("Dorlaria"));
            int sonuc = Import(xml, log, kok);
            kok.PrependChild(Eleman(log, "Sonuc", sonuc.ToString(CultureInfo.InvariantCulture)));
            try
            {
                using (var w = XmlWriter.Create(logFile, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                    log.Save(w);
            }
            catch (Exception)
            {
                return 13;
            }
            return sonuc;
        }

        int Import(string xml, XmlDocument log, XmlNode kok)
        {
            if (veritabani == null)
                return Hata(log, kok, 15, "Sisteme girilmemiş");

            var evrak = new XmlDocument();
            try
            {
                evrak.LoadXml(xml);
            }
            catch (Exception ex)
            {
                return Hata(log, kok, 5, "XML hatalı: " + ex.Message);
            }

            if (Metin(evrak.DocumentElement, "Evrak") != "11")
                return Hata(log, kok, 1, "Evrak tipi tanımlı değil: " + Metin(evrak.DocumentElement, "Evrak"));

            XmlNodeList satirlar = evrak.DocumentElement.SelectNodes("row");
            if (satirlar.Count == 0)
                return Hata(log, kok, 5, "Evrakta satır yok");

            // Every row's date must fall in the year the session was opened for.
            foreach (XmlNode satir in satirlar)
            {
                DateTime tarih;
                if (DateTime.TryParseExact(Metin(satir, "cha_tarihi"), "d.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out tarih)
                    && tarih.Year != yil)
                    return Hata(log, kok, 16, "Evrak tarihi izin verilen tarih aralığı dışındadır (" + yil + ")");
            }

            int sonuc = 0;
            int i = 0;
            foreach (XmlNode satir in satirlar)
            {
                var row = kok.AppendChild(log.CreateElement("Row"));
                row.AppendChild(Eleman(log, "SatirNo", Metin(satir, "cha_satir_no") ?? i.ToString()));
                i++;

                foreach (string alan in new[] { "cha_evrak_tip", "cha_evrakno_seri", "cha_evrakno_sira", "cha_kod", "cha_tip", "cha_meblag" })
                    if (string.IsNullOrEmpty(Metin(satir, alan)))
                        row.AppendChild(Eleman(log, "UYARI", alan + " boş"));

                DateTime t;
                if (!DateTime.TryParseExact(Metin(satir, "cha_tarihi"), "d.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
                    row.AppendChild(Eleman(log, "UYARI", "cha_tarihi geçersiz: " + Metin(satir, "cha_tarihi")));

                decimal d;
                foreach (string alan in new[] { "cha_meblag", "cha_aratoplam", "cha_d_kur" })
                    if (Metin(satir, alan) != null && !decimal.TryParse(Metin(satir, alan), NumberStyles.Number, CultureInfo.InvariantCulture, out d))
                        row.AppendChild(Eleman(log, "UYARI", alan + " sayı değil: " + Metin(satir, alan)));

                foreach (XmlNode detay in satir.SelectNodes("detail"))
                    if (string.IsNullOrEmpty(Metin(detay, "sth_stok_kod")))
                        row.AppendChild(Eleman(log, "UYARI", "sth_stok_kod boş, satır " + Metin(detay, "sth_satirno")));

                if (row.SelectSingleNode("UYARI") != null)
                    sonuc = 16;
                else
                    row.AppendChild(Eleman(log, "Durum", "Kaydedildi " + veritabani + " " + kullanici));
            }
            return sonuc;
        }

        static int Hata(XmlDocument log, XmlNode kok, int kod, string mesaj)
        {
            kok.AppendChild(Eleman(log, "Mesaj", mesaj));
            return kod;
        }

        static XmlElement Eleman(XmlDocument d, string ad, string deger)
        {
            var e = d.CreateElement(ad);
            e.InnerText = deger;
            return e;
        }

        static string Metin(XmlNode n, string ad)
        {
            XmlNode c = n.SelectSingleNode(ad);
            return c == null ? null : c.InnerText;
        }
    }
}
