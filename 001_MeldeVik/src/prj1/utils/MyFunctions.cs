using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

namespace prj1.utils
{
    /// <summary>
    /// Conversions of database and form values, and the SQL literals the library pastes into its
    /// queries. A value that can't be read gives the default instead of throwing.
    /// </summary>
    public static class MyFunctions
    {
        static bool Bos(object o)
        {
            return o == null || o == DBNull.Value;
        }

        public static int TamSayiOlarak(this object o)
        {
            return TamSayiOlarak(o, 0);
        }

        public static int TamSayiOlarak(this object o, int varsayilan)
        {
            return TamSayiOlarak(o, (int?)varsayilan) ?? varsayilan;
        }

        public static int? TamSayiOlarak(this object o, int? varsayilan)
        {
            if (Bos(o)) return varsayilan;
            if (o is string s)
            {
                if (int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                decimal d = OndalikSayiOlarak(s, decimal.MinValue);
                return d == decimal.MinValue || d > int.MaxValue || d < int.MinValue ? varsayilan : (int)d;
            }
            try { return (int)Convert.ToDecimal(o); }
            catch (Exception) { return varsayilan; }
        }

        public static decimal OndalikSayiOlarak(this object o)
        {
            return OndalikSayiOlarak(o, 0m);
        }

        /// <summary>Text is read in the current culture first, then with a dot decimal.</summary>
        public static decimal OndalikSayiOlarak(this object o, decimal varsayilan)
        {
            if (Bos(o)) return varsayilan;
            if (o is string s)
            {
                if (decimal.TryParse(s.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out decimal d)) return d;
                if (decimal.TryParse(s.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out d)) return d;
                return varsayilan;
            }
            try { return Convert.ToDecimal(o); }
            catch (Exception) { return varsayilan; }
        }

        public static string MetinOlarak(this object o)
        {
            return Bos(o) ? "" : Convert.ToString(o);
        }

        public static DateTime? TarihOlarak(this object o)
        {
            if (Bos(o)) return null;
            if (o is DateTime t) return t;
            if (o is string s)
            {
                if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out t)) return t;
                if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out t)) return t;
                return null;
            }
            try { return Convert.ToDateTime(o); }
            catch (Exception) { return null; }
        }

        public static bool BoolOlarak(this object o, bool varsayilan)
        {
            if (Bos(o)) return varsayilan;
            if (o is bool b) return b;
            if (o is string s)
            {
                if (bool.TryParse(s.Trim(), out b)) return b;
                int? i = TamSayiOlarak(s, (int?)null);
                return i == null ? varsayilan : i != 0;
            }
            try { return Convert.ToDecimal(o) != 0; }
            catch (Exception) { return varsayilan; }
        }

        public static bool DegerBosmu(object o)
        {
            return Bos(o) || (o is string s && s.Trim().Length == 0);
        }

        public static bool strBosmu(string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }

        public static string Coalesce(string s, string bosIse)
        {
            return string.IsNullOrEmpty(s) ? bosIse : s;
        }

        /// <summary>
        /// A complete quoted literal; backslashes are doubled too, so it also stands inside E''
        /// (LogYazdir writes E{0}). null gives the word null.
        /// </summary>
        public static string EscapeText(this string s)
        {
            if (s == null) return "null";
            return "'" + s.Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        /// <summary>With bosIseNull = 1 an empty text gives null as well.</summary>
        public static string EscapeText(this string s, int bosIseNull)
        {
            if (bosIseNull == 1 && s == "") return "null";
            return EscapeText(s);
        }

        /// <summary>A quoted literal for a standard string; null gives the word null.</summary>
        public static string SQLEscapeText(this string s)
        {
            return SQLEscapeText(s, true);
        }

        public static string SQLEscapeText(this string s, int tirnakli)
        {
            return SQLEscapeText(s, tirnakli != 0);
        }

        /// <summary>tirnakli = false escapes the quotes only, for a caller that writes its own.</summary>
        public static string SQLEscapeText(this string s, bool tirnakli)
        {
            if (s == null) return tirnakli ? "null" : "";
            s = s.Replace("'", "''");
            return tirnakli ? "'" + s + "'" : s;
        }

        /// <summary>tirnakli = 1 gives 'yyyy-MM-dd', 0 the bare date.</summary>
        public static string SQLTarih(this DateTime t, int tirnakli)
        {
            string s = t.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            return tirnakli == 1 ? "'" + s + "'" : s;
        }

        public static string SQLTarih(DateTime t, Sabitler.SqlStringTipleri tip)
        {
            return SQLTarih(t, 1);
        }

        /// <summary>
        /// A timestamp literal, quoted when tirnakli = 1; no value gives nullIse. msDahil = 1 keeps
        /// the milliseconds.
        /// </summary>
        public static string SQLTarihSaat(DateTime? t, int tirnakli = 1, string nullIse = "null", int msDahil = 0)
        {
            if (t == null) return nullIse;
            string s = t.Value.ToString(msDahil == 1 ? "yyyy-MM-dd HH:mm:ss.fff" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return tirnakli == 1 ? "'" + s + "'" : s;
        }

        public static string SQLDecimal(decimal d)
        {
            return d.ToString(CultureInfo.InvariantCulture);
        }

        public static DateTime AyinIlkGunu(DateTime t)
        {
            return new DateTime(t.Year, t.Month, 1);
        }

        /// <summary>2 for the weekly rest day (Sunday), 1 for Saturday, 0 for a working day.</summary>
        public static int TatilGunu(DateTime t)
        {
            if (t.DayOfWeek == DayOfWeek.Sunday) return 2;
            if (t.DayOfWeek == DayOfWeek.Saturday) return 1;
            return 0;
        }

        static readonly string[] birler = { "", "Bir", "İki", "Üç", "Dört", "Beş", "Altı", "Yedi", "Sekiz", "Dokuz" };
        static readonly string[] onlar = { "", "On", "Yirmi", "Otuz", "Kırk", "Elli", "Altmış", "Yetmiş", "Seksen", "Doksan" };
        static readonly string[] binler = { "", "Bin", "Milyon", "Milyar", "Trilyon" };

        static string UcBasamak(int n)
        {
            string s = n / 100 == 0 ? "" : (n / 100 == 1 ? "" : birler[n / 100]) + "Yüz";
            return s + onlar[n / 10 % 10] + birler[n % 10];
        }

        static string TamKisimOku(long n)
        {
            if (n == 0) return "Sıfır";
            string s = "";
            for (int i = 0; n > 0; i++, n /= 1000)
            {
                int grup = (int)(n % 1000);
                if (grup == 0) continue;
                // "Bin" stands alone, not "BirBin".
                s = (i == 1 && grup == 1 ? "" : UcBasamak(grup)) + binler[i] + s;
            }
            return s;
        }

        /// <summary>
        /// The amount in Turkish words, as written on documents: the whole part with anaBirim, then
        /// the fraction rounded to kesir digits with altBirim when it isn't zero.
        /// </summary>
        public static string sayioku(double tutar, string anaBirim, string altBirim, int kesir)
        {
            decimal d = Math.Round(Math.Abs((decimal)tutar), kesir);
            long tam = (long)Math.Truncate(d);
            long alt = (long)((d - tam) * (decimal)Math.Pow(10, kesir));
            string s = (tutar < 0 ? "Eksi" : "") + TamKisimOku(tam) + anaBirim;
            if (alt > 0) s += TamKisimOku(alt) + altBirim;
            return s;
        }

        /// <summary>
        /// A value of the desktop program's config.xml: the element under /AtapConfig/settings named
        /// by the key (XML-encoded, so "ofis sürüm" is ofis_x0020_sürüm); "" when absent.
        /// </summary>
        public static string conf_deger_oku(string anahtar)
        {
            if (!File.Exists("config.xml")) return "";
            XmlDocument doc = new XmlDocument();
            doc.Load("config.xml");
            XmlNode n = doc.SelectSingleNode("/AtapConfig/settings/" + XmlConvert.EncodeName(anahtar));
            return n == null ? "" : n.InnerText;
        }

        /// <summary>Loads an image without keeping its file locked; null when there is no such file.</summary>
        public static Image DosyadanResimYukle(string dosya)
        {
            if (!File.Exists(dosya)) return null;
            using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(dosya)))
            using (Image img = Image.FromStream(ms))
                return new Bitmap(img);
        }

        /// <summary>Scales an image to fit in the size, keeping its proportions.</summary>
        public static Image resizeImage(Image img, Size boyut)
        {
            float oran = Math.Min((float)boyut.Width / img.Width, (float)boyut.Height / img.Height);
            int w = Math.Max(1, (int)(img.Width * oran)), h = Math.Max(1, (int)(img.Height * oran));
            Bitmap b = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(b))
                g.DrawImage(img, 0, 0, w, h);
            return b;
        }
    }
}
