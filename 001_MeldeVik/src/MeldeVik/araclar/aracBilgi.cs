/*
 * Holds a vehicle's record and its contracts as public fields, along with small checks on the
 * ownership code and the vehicle type. The only database access is the TasitKartiSirket getter,
 * which queries through GenelStatic.myDBUtils and caches the result in a private field. The type
 * checks read their ids from GenelStatic.ayarlar, so those settings must be loaded before the
 * checks are called.
 */
using System;
using System.Linq;
using static prj1.utils.Genel;
using static prj1.utils.Sabitler;
using System.Data;


namespace MeldeVik.araclar
{
    /// <summary>
    /// Describes one contract on a vehicle; the dates and fees are nullable so that missing values
    /// can stay empty.
    /// </summary>
    public class AracSozlesme
    {
        public int aracId;
        public int kirsaSozlesmeId;
        public int sozlesmetipi;
        public DateTime? kiraBaslamaTarihi;
        public DateTime? kiraBitisTarihi;
        public DateTime? fesihTarihi;
        public string calismaSekli;
        public decimal kiraBedeli;
        public decimal yakitOrani;
        public int? pyssoforid;
        public decimal? seferUcreti;
        public decimal? soforseferucreti;
        public decimal? muavinseferucreti;
    }


    public class AracBilgi
    {
        public int aracId;
        public string plaka;
        public decimal istiap;
        public int yas;
        public string mulkiyet;
        public string mulkiyetAdi;
        public int ozmaldurum;
        public string ozmaldurumAdi;
        public int aracCinsId;
        public int? romorktakar;
        public string aracCinsAdi;
        public string aracMarkaAdi;
        public string aracAltMarkaAdi;
        public string ruhsatSeriNo;
        public string motorNo;
        public string sasiNo;
        public int kantaragirligi;
        public int yolcuSayisi;
        public int? aracOgsSinifId;
        public string aracSirketAdi;
        public string aracMasrafMAdi;
        public int aracTurId;
        public string gps_cihazid;
        public string gps_hatno;
        public int? kiraliksirketcarikodu;
        public int? kirasozlesmeid;
        public int? disariyakiralamasozlesmeid;
        /// <summary>
        /// This class never assigns these two contract objects, so they stay null unless code sets
        /// them.
        /// </summary>
        public AracSozlesme kiraSozlesmesi;
        public AracSozlesme DisariyaKiralamaSozlesmesi;
        public int? masrafmid;
        public int? sirket;
        public decimal? kmSapmasi;
        public int? bolgeid;
        public int? talepAracTipId;
        public string talepAracTipAdi;
        public int? karmerkezid;
        public string karMerkezAdi;
        public string ruhsattckimlikno;
        public string ruhsatvergikimlikno;
        public DateTime? zaman;
        public int? arackullsekilid;

        /// <summary>
        /// A value of -1 means the company has not been loaded yet, while null means the query ran
        /// and found no row. Both outcomes are cached, so the query runs again only if the setter
        /// writes -1 back.
        /// </summary>
        private int? tasitKartiSirket = -1;
        public int? TasitKartiSirket
        {
            get
            {
                if (tasitKartiSirket == -1)
                {
                    // Takes the company of the newest document for this aracId that was issued
                    // before today, is still valid today and has no termination date. When two
                    // documents qualify, the one with the later belgetarihi wins.
                    DataTable dt = GenelStatic.myDBUtils.GetAsTable(
                        String.Format(@"        	
        	                select y.sirket            
                            from sureli_belgeler b, sirket_yetki_belgeleri y
                            where b.sirketbelgeid = y.sirketbelgeid
                            and b.sirketbelgeid is not null
                            and b.belgetarihi < CURRENT_DATE
                            and b.songecerliliktarihi >= CURRENT_DATE
                            and b.fesihtarihi is NULL
                            and aracid = {0}
                            order by b.belgetarihi desc
                            limit 1", aracId)
                        );

                    if (dt.Rows.Count == 0)
                        tasitKartiSirket = null;            
                    else
                        tasitKartiSirket = Convert.ToInt32(dt.Rows[0][0]);
                }
                return tasitKartiSirket;
            }
            set
            {
                tasitKartiSirket = value;
            }
        }

        public int aracGorevTipId = -1;



        public bool KiralikMi()
        {
            // Ownership codes are compared as exact strings, so a lowercase or padded value
            // matches none of these checks.
            return (mulkiyet == "K");
        }


        public bool OzmalVeyaOzelMi()
        {
            return (mulkiyet == "Ö" || mulkiyet == "Z");
        }



        public bool MotorluAracmi()
        {
            // Both type checks compare aracTurId with ids taken from the shared settings, not with
            // fixed numbers.
            return (aracTurId == GenelStatic.ayarlar.araclar.MOTORLU_ARACTURID);
        }



        public bool Romorkmu()
        {
            return (aracTurId == GenelStatic.ayarlar.araclar.ROMORK_ARACTURID);
        }

        public AracKiralikDurmlari KiralikDurum;
    }
}
