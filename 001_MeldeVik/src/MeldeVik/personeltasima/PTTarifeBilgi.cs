/*
 * Describes one personnel-transport tariff line and finds the vehicles that can serve it. Both
 * vehicle lists are matched on the same four keys: customer account card, service type, line (hat)
 * and requested vehicle type. Sozlesmeler loads active rental-contract vehicles and OzmalAracList
 * loads owned vehicles assigned to the line. Each list is queried on first access and cached. The
 * counting and plate methods read both lists, so calling them runs both queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MeldeVik.utils;
using Npgsql;
using System.Management;
using prj1;
using prj1.utils;
using static prj1.utils.Genel;
using MeldeVik;
using MeldeVik.araclar;

namespace MeldeVik.personeltasima
{
    public class PTTarifeBilgi
    {
        public int hesapKartkodu;
        public int ptTarifeMusteriId;
        public int ptTarifeMusteriHatId;
        public int ptHatId;
        public int nakHizmetTipId;
        public int talepAracTipId;
        public decimal fiyat;
        public decimal? birimFiyat;
        public decimal odenecekFiyat;
        public string paraBirimi;
        public string odenecekParaBirimi;
        public string ptHatAdi;
        public string musteriKodu;
        public string nakHizmetTipAdi;
        public string talepAracTipAdi;
        public int ptPuantajTipId;
        public decimal? minMesafe;
        public decimal? maxMesafe;
        public decimal? yas;
        public int mesafeyeBagli;
        public int yasaBagli;
        public decimal? mesafe;
        /// <summary>
        /// The constructor always overwrites this field, so the -1 default only shows before
        /// construction finishes.
        /// </summary>
        public int ptTarifeMusteriHatFiyatId = -1;

        /// <summary>
        /// If this is set before the first list access, both lazy queries use it. Otherwise each
        /// list gets a connection from GenelStatic.myDBUtils.GetConn().
        /// </summary>
        public NpgsqlConnection conn;
        private List<PTAracSozlesme> sozlesmeler;

        /// <summary>
        /// The setter replaces the cache. Setting null makes the next get query the database again.
        /// </summary>
        public List<PTAracSozlesme> Sozlesmeler {
            get
            {
                if (sozlesmeler == null)
                {
                    sozlesmeler = new List<PTAracSozlesme>();

                    // Keeps only contracts that are active, have no termination date and have an
                    // iptalkodu that is not above 0. A row with NULL iptalkodu is also dropped,
                    // because NOT of a NULL comparison is not true in SQL.
                    string sql = "SELECT k.aracid, pk.ucret, k.arackirasozlesmeid, pk.ptarackirasozlesmeid, a.plaka, hk.musterikodu, a.kiraliksirketcarikodu,\r\n" +
                                "                                spys.adi || ' ' || COALESCE(spys.soyadi,'') sofor,  k.pyssoforid, a.karmerkezid arackarmerkezid, a.bolgeid aracbolgeid\r\n" +
                                "                            FROM arac_kira_sozlesmeleri k\r\n" +
                                "                            INNER JOIN pt_arac_kira_sozlesmeleri pk ON k.arackirasozlesmeid = pk.arackirasozlesmeid\r\n" +
                                "                            INNER JOIN araclar a ON a.aracid = k.aracid\r\n" +
                                "                            left JOIN hesap_kartlari hk ON  hk.hesapkartkodu = a.kiraliksirketcarikodu\r\n" +
                                "                            left join pys_soforler spys On k.pyssoforid = spys.pyssoforid\r\n" +
                                "                            WHERE pk.musterihesapkartkodu = :p1\r\n" +
                                "                            and pk.nakhizmettipid = :p2\r\n" +
                                "                            and pk.pthatid = :p3                            \r\n" +
                                "                            and a.taleparactipid = :p4\r\n" +
                                "                            and k.aktif = 1\r\n" +
                                "                            and k.fesihtarihi is null\r\n" +
                                "                            and not (pk.iptalkodu > 0)\r\n" +
                                "                            ";
                    NpgsqlConnection c;
                    if (conn == null)
                        c = GenelStatic.myDBUtils.GetConn();
                    else
                        c = conn;

                    // The four keys are passed as strings and bind to :p1 to :p4 in this order, so
                    // the order must match the query.
                    foreach (DataRow dr in MyDBUtils.GetAsTable(sql, c,
                        hesapKartkodu.ToString(),
                        nakHizmetTipId.ToString(),
                        ptHatId.ToString(),
                        talepAracTipId.ToString()
                        ).Rows)
                    {
                        int aracid = MyFunctions.TamSayiOlarak(dr["aracid"]);
                        string plaka = MyFunctions.MetinOlarak(dr["plaka"]);
                        int arackirasozlesmeid = MyFunctions.TamSayiOlarak(dr["arackirasozlesmeid"]);
                        int ptarackirasozlesmeid = MyFunctions.TamSayiOlarak(dr["ptarackirasozlesmeid"]);
                        decimal ucret = MyFunctions.OndalikSayiOlarak(dr["ucret"]);
                        int kiraliksirketcarikodu = MyFunctions.TamSayiOlarak(dr["kiraliksirketcarikodu"]);
                        string musterikodu = MyFunctions.MetinOlarak(dr["musterikodu"]);
                        int pyssoforid = MyFunctions.TamSayiOlarak(dr["pyssoforid"]);
                        string soferadsoyad = MyFunctions.MetinOlarak(dr["sofor"]);
                        int? arackarmerkezid, aracbolgeid;

                        // These two columns can be NULL and are kept as null instead of going
                        // through the TamSayiOlarak conversion used for the other ids.
                        if (!Convert.IsDBNull(dr["arackarmerkezid"])) 
                            arackarmerkezid = Convert.ToInt32(dr["arackarmerkezid"]);
                        else
                             arackarmerkezid = null;

                        if (!Convert.IsDBNull(dr["aracbolgeid"]))
                            aracbolgeid = Convert.ToInt32(dr["aracbolgeid"]);
                        else
                            aracbolgeid = null;

                        PTAracSozlesme ptas = new PTAracSozlesme(aracid, plaka, arackirasozlesmeid, ptarackirasozlesmeid, ucret, kiraliksirketcarikodu, musterikodu, pyssoforid, soferadsoyad, arackarmerkezid, aracbolgeid);
                        sozlesmeler.Add(ptas);
                    }

                }

                return sozlesmeler;
            }
            set
            {
                sozlesmeler = value;
            }
        }

        private List<AracBilgi> ozmalAracList;

        public List<AracBilgi> OzmalAracList
        {
            get 
            {
                // The cache is checked first. Setting the property to null causes the next get to
                // query again.
                if (ozmalAracList != null)
                    return ozmalAracList;

                NpgsqlConnection c;
                if (conn == null)
                    c = GenelStatic.myDBUtils.GetConn();
                else
                    c = conn;

                // The list is created before the query runs, so if the query throws, the next get
                // returns this empty list instead of querying again.
                ozmalAracList = new List<AracBilgi>();
                foreach (DataRow dr in MyDBUtils.GetAsTable(
@"  SELECT hat.aracid
                                    FROM pt_arac_hatlari hat
                                    INNER JOIN araclar a ON hat.aracid = a.aracid
									WHERE hat.musterihesapkartkodu = :p1
                                    and hat.nakhizmettipid = :p2
									and hat.pthatid = :p3
									and a.taleparactipid = :p4
									-- and .aktif = 1
									and a.ozmaldurum = '1' 
                                ", c,
                        hesapKartkodu.ToString(),
                        nakHizmetTipId.ToString(),
                        ptHatId.ToString(),
                        talepAracTipId.ToString()
                    ).Rows)
                {
                    // Each vehicle is fetched with its own AracUtils.AracBilgiAl call on the same
                    // connection, so n matching rows cause n further lookups.
                    ozmalAracList.Add(AracUtils.AracBilgiAl(Convert.ToInt32(dr["aracid"]), c));
                }


                return ozmalAracList; 
            
            }
            set{ 
                ozmalAracList = value;
            }
        }



        public int uygunAracSayisi()
        {
            // Reading both properties runs any query not yet cached.
            return Sozlesmeler.Count + OzmalAracList.Count;
        }

        public int IlkUygunAracId()
        {
            // Contract vehicles take priority. For example, one contract and one owned vehicle
            // gives the contract's vehicle, while two contracts and one owned vehicle gives the
            // owned vehicle. If neither list has exactly one entry, the result is -1.
            if (Sozlesmeler.Count == 1)
                return Sozlesmeler[0].aracId;
            else if (OzmalAracList.Count == 1)
                return OzmalAracList[0].aracId;
            else
                return -1;
        }

        public int SozlesmeSayisi()
        {
            return Sozlesmeler.Count;
        }

        public string SozlesmeliAracPlakalari()
        {
            // Returns null rather than an empty string when neither list has a vehicle. Contract
            // plates come first, then owned plates, for example "34A,06B".
            string plakalar = null;
            foreach (PTAracSozlesme ptAracSozlesme in Sozlesmeler)
            {
                if (plakalar == null)
                    plakalar = ptAracSozlesme.plaka;
                else
                    plakalar += ","+ptAracSozlesme.plaka; 

            }

            foreach (AracBilgi ab in OzmalAracList)
            {
                if (plakalar == null)
                    plakalar = ab.plaka;
                else
                    plakalar += "," + ab.plaka;
            }
            return plakalar;
        }


        public PTTarifeBilgi(
            int hesapKartKodu,
            int ptTarifeMusteriId,
            int ptTarifeMusteriHatId,
            int ptTarifeMusteriHatFiyatId,
            int ptHatId,
            int nakHizmetTipId,
            int talepAracTipId,
            decimal? birimfiyat,
            decimal fiyat,
            string paraBirimi,
            decimal odenecekFiyat,
            string odenecekParaBirimi,
            string ptHatAdi,
            string nakHizmetTipAdi,
            string musteriKodu,
            string talepAracTipAdi,
            int ptPuantajTipId,
            decimal? minMesafe,
            decimal? maxMesafe,
            decimal? yas,
            int mesafeyeBagli,
            int yasaBagli,
            decimal? mesafe)
        
        
        {
            // Only copies values. No database access happens until one of the vehicle lists is
            // first read.
            this.hesapKartkodu = hesapKartKodu;
            this.ptTarifeMusteriId = ptTarifeMusteriId;
            this.ptTarifeMusteriHatId = ptTarifeMusteriHatId;
            this.ptTarifeMusteriHatFiyatId = ptTarifeMusteriHatFiyatId;
            this.ptHatId = ptHatId;
            this.nakHizmetTipId = nakHizmetTipId;
            this.talepAracTipId = talepAracTipId;
            this.fiyat = fiyat;
            this.birimFiyat = birimfiyat;
            this.paraBirimi = paraBirimi;
            this.odenecekFiyat = odenecekFiyat;
            this.odenecekParaBirimi = odenecekParaBirimi;
            this.ptHatId = ptHatId;
            this.nakHizmetTipAdi = nakHizmetTipAdi;
            this.musteriKodu = musteriKodu;
            this.talepAracTipAdi = talepAracTipAdi;
            this.ptHatAdi = ptHatAdi;
            this.ptPuantajTipId = ptPuantajTipId;
            this.minMesafe = minMesafe;
            this.maxMesafe = maxMesafe;
            this.yas = yas;
            this.mesafeyeBagli = mesafeyeBagli;
            this.yasaBagli = yasaBagli;
            this.mesafe = mesafe;

        }
    }
}
