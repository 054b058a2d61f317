/*
 * Reads a user's code, first name and last name from the kullanicilar table into a small holder
 * object.
 */
using System;
using System.Data;

namespace prj1.utils
{
    public class KullaniciUtils
    {
        public KullaniciUtils() {}

        /// <summary>
        /// Kullanici kodu ile Kullanici bilgilerini getirir.
        /// </summary>
        public static KullaniciBilgi KullaniciBilgiAl(String p_userkodu, MyDBUtils p_myDBUtils)
        {
            // Returns null when the query gives no table or no row. Only the first row is used,
            // and Convert.ToString turns a database null into an empty string.
            KullaniciBilgi returnval = null;
            DataTable dt = MyDBUtils.GetAsTable("SELECT userkodu, adi, soyadi FROM kullanicilar WHERE userkodu = " + MyFunctions.EscapeText(p_userkodu), p_myDBUtils.GetConn());
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow satir = dt.Rows[0];
                returnval = new KullaniciBilgi();
                returnval.UserKodu = Convert.ToString(satir["userkodu"]);
                returnval.Adi = Convert.ToString(satir["adi"]);
                returnval.Soyadi = Convert.ToString(satir["soyadi"]);
                return returnval;
            }
            return returnval;
        }

        /// <summary>
        /// Plain data holder filled by KullaniciBilgiAl.
        /// </summary>
        public class KullaniciBilgi
        {
            public String UserKodu;
            public String Adi;
            public String Soyadi;
        }
    }
}
