/*
 * Base type for the local account kinds: each subclass sets HesapTipi in its constructor and backs
 * HesapId with the protected hesapId field, and the helpers map that type to Dorlaria codes and to
 * the id of the record behind the account.
 */
using static prj1.utils.Sabitler.Muhasebe;

namespace MeldeVik.muhasebe
{
    public abstract class Hesap
    {
        /// <summary>
        /// Reached through HesapTipi; subclasses set it in their constructors.
        /// </summary>
        private HesapTipleri hesapTipi;
        protected int hesapId;
        public string paraBirimi;
        public string hesapKodu;
        public int sirket;
        public int defHesap;
        public string muhaebeKodu;
        public int aktif;
        public int masrafMId;
        public int extid;
        public int extSira;

        //cari kart
        public int hesapKartKodu;
        public abstract int HesapId { get; set; }

        //kasa
        public int kasaId;
        //muhasebe hesap tanimlari
        public int MuhasebeHesapTanimId;
        //banka
        public int bankaHesapId;
        public int bankaSubeId;
        public string hesapKartAdi;
        public string musteriKodu;
        

        public HesapTipleri HesapTipi { get => hesapTipi; set => hesapTipi = value; }

        /// <summary>
        /// Returns the account-type code used on the Dorlaria side: cari 0, banka 2, kasa 4. Any other
        /// kind, including mhhesaplari, gives -1.
        /// </summary>
        public int LandatraHesapTipi()
        {
            if (HesapTipi == HesapTipleri.cari)
            {
                return 0;
            }
            else if (HesapTipi == HesapTipleri.kasa)
            {
                return 4;
            }
            else if (HesapTipi == HesapTipleri.banka)
            {
                return 2;
            }
            return -1;
        }

        /// <summary>
        /// Returns the id field that matches the type: hesapKartKodu for cari, bankaSubeId (not
        /// bankaHesapId) for banka, kasaId for kasa and MuhasebeHesapTanimId for mhhesaplari; any
        /// other type gives null.
        /// </summary>
        public int? KartKodu()
        {
            switch (hesapTipi)
            {
                case HesapTipleri.cari:
                    return hesapKartKodu;
                case HesapTipleri.banka:
                    return bankaSubeId;
                case HesapTipleri.kasa:
                    return kasaId;
                case HesapTipleri.mhhesaplari:
                    return MuhasebeHesapTanimId;
                default:
                    break;
            }
            return null;
        }
    }
}
