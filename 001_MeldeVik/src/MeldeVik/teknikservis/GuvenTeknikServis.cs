using MeldeVik.utils;
using prj1.utils;

namespace MeldeVik.teknikservis
{
    public class GuvenTeknikServis
    {

        /// <summary>
        /// Builds a fragment that begins with " and ", for appending to an existing WHERE clause;
        /// with alias t and column atolyeid it yields " and t.atolyeid in (select
        /// persdepartmanbirimid ... where y.userkodu = &lt;escaped user&gt; and oku =1)". The alias
        /// and column are inserted as given; only userkodu passes through EscapeText.
        /// </summary>
        public static string GetTeknikServisSQLAtolyeYetkiGuvenlikKosuluOku(string userkodu, string tbAlias, string alanAdi)
        {
            string sonuc = "";
            // A value of 1 for TEK_SER_ATOLYE_YETKI returns an empty string, so no workshop
            // restriction is added.
            if (MeldeVik.utils.GuvenOzelYetkiler.TeknikServisYonetimYetkileri.TEK_SER_ATOLYE_YETKI != 1)
            {
                sonuc += string.Format(" and {0}.{2} in (select persdepartmanbirimid\r\n                                                                 from guven_teknik_servis_atolye_yetki y\r\n                                                                 where y.userkodu = {1} and oku =1)", tbAlias, MyFunctions.EscapeText(userkodu), alanAdi);
            }
            return sonuc;
        }
        /// <summary>
        /// Same fragment as the read variant, except that rows must have duzenle = 1, which limits
        /// editing to workshops the user may change.
        /// </summary>
        public static string GetTeknikServisSQLAtolyeYetkiGuvenlikKosuluDeg(string userkodu, string tbAlias, string alanAdi)
        {
            string sonuc="";
            if (MeldeVik.utils.GuvenOzelYetkiler.TeknikServisYonetimYetkileri.TEK_SER_ATOLYE_YETKI != 1)
            {
                sonuc += string.Format(" and {0}.{2} in (select persdepartmanbirimid\r\n                                                                 from guven_teknik_servis_atolye_yetki y\r\n                                                                 where y.userkodu = {1} and duzenle =1)", tbAlias, MyFunctions.EscapeText(userkodu), alanAdi);

            }
            return sonuc;

        }
    }

}
