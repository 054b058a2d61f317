/*
 * Holds one lazily built, process-wide instance of each permission class and hands it out through
 * static properties. The first read of a property constructs the class with a null argument. For
 * the two classes shown, that means the shared database connection and the user named in
 * GenelStatic.ayarlar. Later reads return the same object until YetkiSifirla clears it or a setter
 * replaces it. Because values are read once and cached, a change of user or of stored grants is
 * seen only after clearing. GuvenHesapKarti reads its flags through KartHesapYetkileri here.
 */
using Npgsql;
using static prj1.utils.Genel;
using prj1.utils;


using System.Windows.Forms;


using System.Data.SqlClient;

namespace MeldeVik.utils
{
    /// <summary>
    /// All state is static: creating an instance adds no separate cache.
    /// </summary>
    public class GuvenOzelYetkiler
    {
        /// <summary>
        /// Null means not loaded. A getter that finds null constructs a new object, which queries
        /// the database, and stores it here.
        /// </summary>
        private static ClsKartHesapYetkileri kartHesapYetkileri = null;
        private static ClsAracYonetimYetkileri aracYonetimYetkileri = null;
        private static ClsFormOzelYetkileri formOzelYetkileri = null;
        private static ClsCariHareket cariHareket = null;
        private static ClsStokOzelYetkileri stokOzelYetkileri = null;
        private static ClsSatinAlmaOzelYetkileri satinAlmaOzelYetkileri = null;
        private static ClsSiparisYetkileri siparisYetkileri = null;
        private static ClsPersYonetimYetkileri persYonetimYetkileri = null;
        private static ClsForrwarderYetkileri forrwarderYetkileri = null;
        private static ClsPTYetkileri pTYetkileri = null;
        private static ClsKontDepoYonetimYetkileri kontDepoYonetimYetkileri = null;
        private static ClsTopluIslemYetkileri topIslemYetkileri = null;
        private static ClsSureliBelgeYetkileri sureliBelgeYetkileri = null;
        private static ClsYakitYetkiler yakitYetkileri = null;
        private static ClsTeknikServisYonetimYetkileri teknikServisYonetimYetkileri = null;        

        /// <summary>
        /// This field has no initializer, but as a static reference it still starts as null, so its
        /// first read builds it like the others.
        /// </summary>
        private static ClsAracSokKontrolYetkileri aracSokKontrolYetkileri;
        /// <summary>
        /// Constructing any instance discards the cached ClsForrwarderYetkileri, so the next
        /// ForrwarderYetkileri read rebuilds it. The other caches are left untouched.
        /// </summary>
        public GuvenOzelYetkiler()
        {
            forrwarderYetkileri = null;
        }

        public static ClsKartHesapYetkileri KartHesapYetkileri
        {
            get
            {
                // Both branches end by returning the cached field. Only the null branch constructs
                // a new object.
                if (kartHesapYetkileri == null)
                {
                    kartHesapYetkileri = new ClsKartHesapYetkileri(null);
                }
                else
                {

                    return kartHesapYetkileri;
                }
                return kartHesapYetkileri;
            }
            // Assigning null forces the next read to reload. Assigning a prebuilt instance, such
            // as one created with a specific connection, replaces the cached values without a
            // query.
            set
            {
                kartHesapYetkileri = value;
            }
        }

        public static ClsAracYonetimYetkileri AracYonetimYetkileri
        {
            get
            {
                if (aracYonetimYetkileri == null)
                {
                    aracYonetimYetkileri = new ClsAracYonetimYetkileri(null);
                }
                else
                {
                    return aracYonetimYetkileri;
                }
                return aracYonetimYetkileri;
            }
            set
            {
                aracYonetimYetkileri = value;
            }
        }

        public static ClsFormOzelYetkileri FormOzelYetkileri
        {
            get
            {
                if (formOzelYetkileri == null)
                {
                    formOzelYetkileri = new ClsFormOzelYetkileri(null);
                }
                else
                {
                    return formOzelYetkileri;
                }
                return formOzelYetkileri;
            }
            set
            {
                formOzelYetkileri = value;
            }
        }

        public static ClsCariHareket CariHareket
        {
            get
            {
                if (cariHareket == null)
                {
                    cariHareket = new ClsCariHareket(null);
                }
                else
                {
                    return cariHareket;
                }
                return cariHareket;
            }
            set
            {
                cariHareket = value;
            }
        }

        public static ClsStokOzelYetkileri StokOzelYetkileri
        {
            get
            {
                if (stokOzelYetkileri == null)
                {
                    stokOzelYetkileri = new ClsStokOzelYetkileri(null);
                }
                else
                {
                    return stokOzelYetkileri;
                }
                return stokOzelYetkileri;
            }
            set
            {
                stokOzelYetkileri = value;
            }
        }

        public static ClsSatinAlmaOzelYetkileri SatinAlmaOzelYetkileri
        {
            get
            {
                if (satinAlmaOzelYetkileri == null)
                {
                    satinAlmaOzelYetkileri = new ClsSatinAlmaOzelYetkileri(null);
                }
                else
                {
                    return satinAlmaOzelYetkileri;
                }
                return satinAlmaOzelYetkileri;
            }
            set
            {
                satinAlmaOzelYetkileri = value;
            }
        }

        /// <summary>
        /// This getter uses the shorter form of the pattern, without the else branch, and behaves
        /// the same as the longer getters.
        /// </summary>
        public static ClsSiparisYetkileri SiparisYetkileri
        {
            get
            {
                if (siparisYetkileri == null)
                {
                    siparisYetkileri = new ClsSiparisYetkileri(null);
                }
                return siparisYetkileri;
            }
            set
            {
                siparisYetkileri = value;
            }
        }

        public static ClsPersYonetimYetkileri PersYonetimYetkileri
        {
            get
            {
                if (persYonetimYetkileri == null)
                {
                    persYonetimYetkileri = new ClsPersYonetimYetkileri(null);
                }
                else
                {
                    return persYonetimYetkileri;
                }
                return persYonetimYetkileri;
            }
            set
            {
                persYonetimYetkileri = value;
            }
        }

        /// <summary>
        /// This cache is also cleared whenever a GuvenOzelYetkiler instance is constructed, as well
        /// as by YetkiSifirla.
        /// </summary>
        public static ClsForrwarderYetkileri ForrwarderYetkileri
        {
            get
            {
                if (forrwarderYetkileri == null)
                {
                    forrwarderYetkileri = new ClsForrwarderYetkileri(null);
                }
                return forrwarderYetkileri;
            }
            set
            {
                forrwarderYetkileri = value;
            }
        }

        public static ClsPTYetkileri PTYetkileri
        {
            get
            {
                if (pTYetkileri == null)
                {
                    pTYetkileri = new ClsPTYetkileri(null);
                }
                return pTYetkileri;
            }
            set
            {
                pTYetkileri = value;
            }
        }

        public static ClsKontDepoYonetimYetkileri KontDepoYonetimYetkileri
        {
            get
            {
                if (kontDepoYonetimYetkileri == null)
                {
                    kontDepoYonetimYetkileri = new ClsKontDepoYonetimYetkileri(null);
                }
                else
                {
                    return kontDepoYonetimYetkileri;
                }
                return kontDepoYonetimYetkileri;
            }
            set
            {
                kontDepoYonetimYetkileri = value;
            }
        }

        public static ClsTopluIslemYetkileri TopIslemYetkileri
        {
            get
            {
                if (topIslemYetkileri == null)
                {
                    topIslemYetkileri = new ClsTopluIslemYetkileri(null);
                }
                return topIslemYetkileri;
            }
            set
            {
                topIslemYetkileri = value;
            }
        }

        public static ClsSureliBelgeYetkileri SureliBelgeYetkileri
        {
            get
            {
                if (sureliBelgeYetkileri == null)
                {
                    sureliBelgeYetkileri = new ClsSureliBelgeYetkileri(null);
                }
                return sureliBelgeYetkileri;
            }
            set
            {
                sureliBelgeYetkileri = value;
            }
        }

        /// <summary>
        /// Same lazy pattern: the first read constructs ClsYakitYetkiler with a null argument, and
        /// later reads return the stored object.
        /// </summary>
        public static ClsYakitYetkiler YakitYetkileri
        {
            get
            {
                if (yakitYetkileri == null)
                {
                    yakitYetkileri = new ClsYakitYetkiler(null);
                }

                return yakitYetkileri;
            }

            set
            {
                yakitYetkileri = value;
            }
        }
        

        /// <summary>
        /// Clears every cache declared above, so the next read of each property constructs a fresh
        /// object and queries again. Objects that callers already hold are not affected and keep
        /// their old values.
        /// </summary>
        public static void YetkiSifirla()
        {
            aracYonetimYetkileri = null;
            persYonetimYetkileri = null;
            kartHesapYetkileri = null;
            siparisYetkileri = null;
            kontDepoYonetimYetkileri = null;
            pTYetkileri = null;
            forrwarderYetkileri = null;
            topIslemYetkileri = null;
            sureliBelgeYetkileri = null;
            yakitYetkileri = null;
            formOzelYetkileri = null;
            stokOzelYetkileri = null;
            satinAlmaOzelYetkileri = null;
            cariHareket = null;
            teknikServisYonetimYetkileri = null;
            aracSokKontrolYetkileri = null;
        }

        public static ClsTeknikServisYonetimYetkileri TeknikServisYonetimYetkileri
        {
            get
            {
                // Built on first read and then reused until cleared, like the other properties.
                if (teknikServisYonetimYetkileri == null)
                {
                    teknikServisYonetimYetkileri = new ClsTeknikServisYonetimYetkileri(null);
                }
                else
                {
                    return teknikServisYonetimYetkileri;
                }
                return teknikServisYonetimYetkileri;
            }
            set
            {
                teknikServisYonetimYetkileri = value;
            }
        }

        /// <summary>
        /// Lazily loaded like the others. YetkiSifirla also clears this field.
        /// </summary>
        public static ClsAracSokKontrolYetkileri AracSokKontrolYetkileri
        {
            get
            {
                if (aracSokKontrolYetkileri == null)
                {
                    aracSokKontrolYetkileri = new ClsAracSokKontrolYetkileri(null);
                }
                else
                {
                    return aracSokKontrolYetkileri;
                }
                return aracSokKontrolYetkileri;
            }
            set
            {
                aracSokKontrolYetkileri = value;
            }
        }        
    }

   
}
