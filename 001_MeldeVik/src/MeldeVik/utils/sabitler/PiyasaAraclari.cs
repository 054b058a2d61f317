/*
 * Fixed status lists for piyasa arac and sofor records: two enums with the same six codes, each
 * exposed as a lazily built Hashtable from the int code to a display object with a Turkish label.
 * The getters build a table on first read and cache it in a static field. Each setter can replace
 * the table, and setting null makes the next read rebuild it. Every entry is built with
 * tercihSirasi equal to its code, so sorting by tercihSirasi follows the enum order.
 */
using System;
using System.Collections;
using prj1.utils;
using DocumentFormat.OpenXml.Wordprocessing;

namespace MeldeVik.utils.sabitler
{
    public class PiyasaAraclari
    {
        /// <summary>
        /// Codes are spaced 10 to 100; they are the Hashtable keys, converted to int.
        /// </summary>
        public enum AracDurumKodlari
        {
            Saglam = 10,
            ReferansiVar = 20,
            Bilinmiyor = 50,
            TercihEdilmez = 70,
            OnayGerekli = 90,
            Bloke = 100
        }

        public enum SoforDurumKodlari
        {
            Saglam = 10,
            ReferansiVar = 20,
            Bilinmiyor = 50,
            TercihEdilmez = 70,
            OnayGerekli = 90,
            Bloke = 100
        }

        
        /// <summary>
        /// Null until the first read or an explicit set.
        /// </summary>
        private static Hashtable piyasaAracDurumlari = null;
        private static Hashtable piyasaSoforDurumlari = null;

        /// <summary>
        /// Builds once on first read; later reads return the same instance until the setter
        /// replaces it.
        /// </summary>
        public static Hashtable PiyasaAracDurumlari { 
            get
            {
                if (piyasaAracDurumlari == null)
                {
                    piyasaAracDurumlari = GetPysAracDurumlari();
                }

                return piyasaAracDurumlari;
            }
            set => piyasaAracDurumlari = value; }

        /// <summary>
        /// Returns a new table on each call. Keys are boxed ints, so lookups must use the int code:
        /// a boxed enum value never equals an int key. Hashtable.Add throws on a repeated key, so
        /// each code may be added only once.
        /// </summary>
        public static Hashtable GetPysAracDurumlari()
        {
            Hashtable pysAracDurumlari = new Hashtable();

            int id = Convert.ToInt32(AracDurumKodlari.Saglam);
            pysAracDurumlari.Add(id, new ClsAracDurum(id, id, "Sağlam"));

            id = Convert.ToInt32(AracDurumKodlari.ReferansiVar);
            pysAracDurumlari.Add(id, new ClsAracDurum(id, id, "Referansı Var"));

            id = Convert.ToInt32(AracDurumKodlari.Bilinmiyor);
            pysAracDurumlari.Add(id, new ClsAracDurum(id, id, "Bilinmiyor"));

            id = Convert.ToInt32(AracDurumKodlari.TercihEdilmez);
            pysAracDurumlari.Add(id, new ClsAracDurum(id, id, "Tercih Edilmez"));

            id = Convert.ToInt32(AracDurumKodlari.OnayGerekli);
            pysAracDurumlari.Add(id, new ClsAracDurum(id, id, "Onay Gerekli"));

            id = Convert.ToInt32(AracDurumKodlari.Bloke);
            pysAracDurumlari.Add(id, new ClsAracDurum(id, id, "Bloke"));

            return pysAracDurumlari;
        }


        /// <summary>
        /// Same lazy caching as PiyasaAracDurumlari, over the sofor codes.
        /// </summary>
        public static Hashtable PiyasaSoforDurumlari
        {
            get
            {
                if (piyasaSoforDurumlari == null)
                {
                    piyasaSoforDurumlari = GetPysSoforDurumlari();
                }

                return piyasaSoforDurumlari;
            }
            set => piyasaSoforDurumlari = value;
        }
        /// <summary>
        /// Same build as GetPysAracDurumlari, with ClsSoforDurum entries and the SoforDurumKodlari
        /// codes.
        /// </summary>
        public static Hashtable GetPysSoforDurumlari()
        {
            Hashtable pysSoforDurumlari = new Hashtable();

            int id = Convert.ToInt32(SoforDurumKodlari.Saglam);
            pysSoforDurumlari.Add(id, new ClsSoforDurum(id, id, "Sağlam"));

            id = Convert.ToInt32(SoforDurumKodlari.ReferansiVar);
            pysSoforDurumlari.Add(id, new ClsSoforDurum(id, id, "Referansı Var"));

            id = Convert.ToInt32(SoforDurumKodlari.Bilinmiyor);
            pysSoforDurumlari.Add(id, new ClsSoforDurum(id, id, "Bilinmiyor"));

            id = Convert.ToInt32(SoforDurumKodlari.TercihEdilmez);
            pysSoforDurumlari.Add(id, new ClsSoforDurum(id, id, "Tercih Edilmez"));

            id = Convert.ToInt32(SoforDurumKodlari.OnayGerekli);
            pysSoforDurumlari.Add(id, new ClsSoforDurum(id, id, "Onay Gerekli"));

            id = Convert.ToInt32(SoforDurumKodlari.Bloke);
            pysSoforDurumlari.Add(id, new ClsSoforDurum(id, id, "Bloke"));

            return pysSoforDurumlari;
        }

        /// <summary>
        /// Display entry: the code, its sort order (built equal to the code) and the label text.
        /// </summary>
        public class ClsAracDurum
        {
            public int id;
            public int tercihSirasi;
            public string metin;

            public ClsAracDurum(int id, int tercihSirasi, string metin)
            {
                this.id = id;
                this.tercihSirasi = tercihSirasi;
                this.metin = metin;
            }
        }

        /// <summary>
        /// Same shape as ClsAracDurum, kept as a separate type for sofor statuses.
        /// </summary>
        public class ClsSoforDurum
        {
            public int id;
            public int tercihSirasi;
            public string metin;

            public ClsSoforDurum(int id, int tercihSirasi, string metin)
            {
                this.id = id;
                this.tercihSirasi = tercihSirasi;
                this.metin = metin;
            }
        }
    }
}
