/*
 * Reads depo totals, unit prices and depo details from PostgreSQL through Npgsql and holds them in
 * small classes. GetYakitOzetList and DepoDolumBilgisiCls.VeriYukle both call the database
 * function fn_top_yakitmiktartutar and read the same p_* columns: quantity and amount for yakit
 * and for two katki parts. GetYakitLitreFiyati calls fn_yakit_litre_fiyati for one price. A
 * DepoDolumBilgisiCls first fixes a depo and a reference time in its constructor, and VeriYukle
 * must then be called to fill its fields. YakitDepoBilgiCls loads a depo's record and stock names
 * in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using prj1.utils;
using static prj1.utils.Genel;
using Npgsql;
using prj1;

namespace MeldeVik.utils
{
    /// <summary>
    /// Static query helpers and the holder classes they fill; every query is built as SQL text,
    /// with values passed through MyFunctions.EscapeText and MyFunctions.SQLTarihSaat.
    /// </summary>
    public class YakitUtils
    {
        // depo kodlarý ile miktar, tutar, yakitorani hesaplar
        public static List<YakitDepoOzetCls> GetYakitOzetList(string depoKodu, DateTime? bitisTarihi, int? seciliKayitId, NpgsqlConnection conn)
        {
            // Stays empty when the database function returns no rows, so callers get an empty list
            // rather than null.
            List<YakitDepoOzetCls> yakitDepoListe = new List<YakitDepoOzetCls>();

            string sql;

            // The two calls differ only in the third argument (null, or the selected record id)
            // and the last flag (1 without an id, 0 with one); the depo code and the end time are
            // passed the same way in both.
            if (!seciliKayitId.HasValue)
            {
                sql = @"select * from fn_top_yakitmiktartutar( " + MyFunctions.EscapeText(depoKodu) + @" ,"
                + MyFunctions.SQLTarihSaat(bitisTarihi, 1) + @" ,null,0,1)";
            }
            else
            {
                sql = @"select * from fn_top_yakitmiktartutar( " + MyFunctions.EscapeText(depoKodu) + @" ,"
                + MyFunctions.SQLTarihSaat(bitisTarihi, 1) + @" ," + seciliKayitId.ToString() + @",0,0)";
            }

            // These must match the output column names of fn_top_yakitmiktartutar; VeriYukle reads
            // the same names.
            string p_miktar = "p_miktar";
            string p_yakitmiktar = "p_yakitmiktar";
            string p_katkimiktar = "p_katkimiktar";
            string p_katkimiktar2 = "p_katkimiktar2";
            string p_tutar = "p_tutar";
            string p_yakittutar = "p_yakittutar";
            string p_katkitutar = "p_katkitutar";
            string p_katkitutar2 = "p_katkitutar2";

            // Runs on the connection the caller supplies, unlike the other methods here, which
            // each get their own from GenelStatic.myDBUtils.
            DataTable dtTop = MyDBUtils.GetAsTable(sql, conn);

            // One summary object per returned row, each tagged with the depo code that was passed
            // in.
            foreach (DataRow dr in dtTop.Rows)
            {
                YakitDepoOzetCls cls = new YakitDepoOzetCls(depoKodu);
                // Each database value is converted to decimal with OndalikSayiOlarak; the totals
                // (Miktar, Tutar) are stored next to their yakit and katki parts, not recomputed
                // from them.
                cls.Miktar = MyFunctions.OndalikSayiOlarak(dr[p_miktar]);
                cls.yakitMiktar = MyFunctions.OndalikSayiOlarak(dr[p_yakitmiktar]);
                cls.katkiMiktar = MyFunctions.OndalikSayiOlarak(dr[p_katkimiktar]);
                cls.katkiMiktar2 = MyFunctions.OndalikSayiOlarak(dr[p_katkimiktar2]);
                cls.Tutar = MyFunctions.OndalikSayiOlarak(dr[p_tutar]);
                cls.yakitTutar = MyFunctions.OndalikSayiOlarak(dr[p_yakittutar]);
                cls.katkiTutar = MyFunctions.OndalikSayiOlarak(dr[p_katkitutar]);
                cls.katkiTutar2 = MyFunctions.OndalikSayiOlarak(dr[p_katkitutar2]);

                yakitDepoListe.Add(cls);
            }
            
            return yakitDepoListe;
        }

        /// <summary>
        /// Asks fn_yakit_litre_fiyati for the price at the given time, always passing 0 as its
        /// third argument, on a connection taken from GenelStatic.myDBUtils.
        /// </summary>
        public static decimal GetYakitLitreFiyati(String depokodu, DateTime? zaman, int hesapla)
        {
            NpgsqlConnection conn = GenelStatic.myDBUtils.GetConn();

            // The time literal is cast to timestamp without time zone before it reaches the
            // function.
            DataTable dt = MyDBUtils.GetAsTable("select fn_yakit_litre_fiyati(" + MyFunctions.EscapeText(depokodu) + ","+MyFunctions.SQLTarihSaat(zaman,1)+ "::timestamp without time zone, 0);", conn);

            // Zero means no price row came back.
            if (dt.Rows.Count == 0)
                return 0;

            decimal birimFiyat = MyFunctions.OndalikSayiOlarak(dt.Rows[0][0]);

            return birimFiyat;


        }

        /// <summary>
        /// One set of totals for a depo; the unit price and the yakit share are derived on read
        /// from the stored fields.
        /// </summary>
        public class YakitDepoOzetCls
        {
            public string depoKodu; 
            private decimal miktar; //yakit + katki miktarý
            public decimal yakitMiktar;
            public decimal katkiMiktar;
            public decimal katkiMiktar2;
            private decimal tutar; // yakit + katki tutarý
            public decimal yakitTutar;
            public decimal katkiTutar;
            public decimal katkiTutar2;
            private decimal yakitOrani; // yakit / (yakit + katki)
            public decimal Miktar { get => miktar; set => miktar = value; }
            public decimal Tutar { get => tutar; set => tutar = value; }
            /// <summary>
            /// Tutar / Miktar rounded to YAKIT_BIRIMFIYAT_KESIR digits, e.g. Tutar 1500 and Miktar
            /// 40 give 37.5; returns 0 unless both are positive, so zero or negative stock never
            /// divides.
            /// </summary>
            public decimal BirimFiyat
            {
                get
                {
                    if (Miktar > 0 && Tutar > 0)
                        return Math.Round(MyFunctions.OndalikSayiOlarak(Tutar) / MyFunctions.OndalikSayiOlarak(Miktar), GenelStatic.ayarlar.yakit.YAKIT_BIRIMFIYAT_KESIR);
                    else
                        return 0;
                }
            }


            /// <summary>
            /// Yakit share of yakit plus both katki parts, in percent: yakit 95, katki 5, katki2 0
            /// gives 95. It returns 0 when yakit is zero and also when both katki parts sum to zero
            /// or less, so pure yakit also reads as 0.
            /// </summary>
            public decimal YakitOraniYuzde
            {
                get
                {
                    if (yakitMiktar == 0) return 0;
                    if (katkiMiktar + katkiMiktar2 > 0)
                        return yakitMiktar / (yakitMiktar + katkiMiktar + katkiMiktar2) * 100;
                    else
                        return 0;
                }
            }

            /// <summary>
            /// Same rule as YakitOraniYuzde but as a fraction: yakit 95, katki 5 gives 0.95.
            /// </summary>
            public decimal YakitOrani
            {
                get
                {
                    if (yakitMiktar == 0) return 0;
                    if (katkiMiktar + katkiMiktar2 > 0)
                        return yakitMiktar / (yakitMiktar + katkiMiktar + katkiMiktar2);
                    else
                        return 0;
                }
            }
            
            /// <summary>
            /// Only the depo code is set; every amount starts at zero until the caller assigns it.
            /// </summary>
            public YakitDepoOzetCls(string depoKodu)
            {
                this.depoKodu = depoKodu;
            }
        }

        /// <summary>
        /// State of a depo around a filling: the yeni* ratios and prices come from the latest entry
        /// movement, and the amounts and totals come from fn_top_yakitmiktartutar at the latest
        /// movement; both are filled only by VeriYukle.
        /// </summary>
        public class DepoDolumBilgisiCls
        {
            /// <summary>
            /// Set to -2 by the id constructor when no yakit_har row matches the depo and id.
            /// </summary>
            private int yakitHarId = -1;  // yakýt hareket id
            private int girisYakitHarId = -1;  // yakýt hareket id
            public string depokodu = null;
            public decimal yakitMiktar = decimal.Zero;
            public decimal katkiMiktar = decimal.Zero;
            public decimal katkiMiktar2 = decimal.Zero;
            public decimal miktar = decimal.Zero;          // yakýt + katký miktarý
            public decimal yeniMiktar = decimal.Zero;      // 6-11 (yakýt + katký)
            public decimal yakitTutar = decimal.Zero;
            public decimal katkiTutar = decimal.Zero;
            public decimal katkiTutar2 = decimal.Zero;
            public decimal tutar = decimal.Zero;           // yakýt + katký tutarý
            public decimal yeniYakitOrani = decimal.Zero;
            public decimal yeniKatkiOrani = decimal.Zero;
            public decimal yeniKatkiOrani2 = decimal.Zero;
            /// <summary>
            /// yeniMiktar times yeniBirimFiyat rounded to YAKIT_TUTAR_KESIR digits, e.g. 1000 ×
            /// 37.5 = 37500; computed on every read.
            /// </summary>
            public decimal YeniTutar { get { return Math.Round(yeniMiktar * yeniBirimFiyat, GenelStatic.ayarlar.yakit.YAKIT_TUTAR_KESIR); } }
            public decimal yeniBirimFiyat = decimal.Zero;  // yakýt + katký birim fiyat

            public decimal yeniYakitBirimFiyat = decimal.Zero;
            public decimal yeniKatkiBirimFiyat = decimal.Zero;
            public decimal yeniKatkiBirimFiyat2 = decimal.Zero;
            private DateTime? islemZamani = null;     // bulunacak dolum ile ilgili kayýt zamaný
            private DateTime? girisIslemZamani = null; // giriþ dolum zamaný
            private DateTime? sonIslemZamani = null; // toplamlarýn alnakdýðý hareket zamaný
            /// <summary>
            /// 1 when the reference time was looked up from a movement id, 2 when it was passed in.
            /// </summary>
            private int HesaplamSekli = 0;
            /// <summary>
            /// When 1, VeriYukle only looks at movements strictly before the reference time; any
            /// other value includes that moment.
            /// </summary>
            private int oncekiDolum = 0;
            /// <summary>
            /// True only after VeriYukle has loaded totals.
            /// </summary>
            public bool KayitBulundu { get => kayitBulundu; set => kayitBulundu = value; }
            private bool kayitBulundu = false;
            /// <summary>
            /// Taken from GenelStatic.myDBUtils when the object is built and used by VeriYukle.
            /// </summary>
            private NpgsqlConnection conn;

            /// <summary>
            /// Looks up the time of the given movement for this depo and uses it as the reference
            /// time.
            /// </summary>
            public DepoDolumBilgisiCls(string depokodu, int yakitHarId, int oncekiDolum)
            {
                conn = GenelStatic.myDBUtils.GetConn();
                this.depokodu = depokodu;
                this.yakitHarId = yakitHarId;
                this.oncekiDolum = oncekiDolum;

                DataTable dt = MyDBUtils.GetAsTable("SELECT islemzamani FROM yakit_har where depokodu = " + MyFunctions.EscapeText(depokodu) +" and yakitharid = " + Convert.ToString(yakitHarId), conn);
                
                // With no match islemZamani stays null, so a later VeriYukle runs its unbounded
                // branch and reads the latest data for the depo.
                if (dt.Rows.Count == 0)
                {
                    this.yakitHarId = -2;
                    kayitBulundu = false;
                    return;
                }

                this.islemZamani = Convert.ToDateTime(dt.Rows[0]["islemzamani"]);
                HesaplamSekli = 1;

            }

            /// <summary>
            /// A null time makes VeriYukle read the latest movements with no time bound.
            /// </summary>
            public DepoDolumBilgisiCls(string depokodu, DateTime? islemZamani, int oncekiDolum)
            {
                conn = GenelStatic.myDBUtils.GetConn();

                this.islemZamani = islemZamani;
                this.depokodu = depokodu;
                HesaplamSekli = 2;
                this.oncekiDolum = oncekiDolum;
            }

            /// <summary>
            /// Runs in two phases. The first takes the latest entry movement (giriscikis = 1,
            /// yakitharislemtipi 1 or 7) up to the reference time and copies its yeni* fields. The
            /// second takes the latest movement of any kind up to the same time and loads the
            /// running totals at that moment.
            /// </summary>
            public void VeriYukle()
            {
                //ilgili/istenen kayýda kadar olan yakýt-katký miktar ve tutarlarý bilgisi.

                string sqlMaxGiris = null;
                string sqlMaxCikis = null;

                // Three bounds. A null time means no bound. oncekiDolum 1 uses "<", so a filling
                // at exactly the reference time is left out. Otherwise "<=" includes it. Example:
                // with the reference time 10:00 and an entry at 10:00, oncekiDolum 1 picks the
                // earlier entry, and 0 picks the 10:00 one.
                if (!islemZamani.HasValue)
                {
                    sqlMaxGiris =
                    @"SELECT max(islemzamani) as maxislemzamani
                                from yakit_har where giriscikis = 1 and yakitharislemtipi in (1,7) and depokodu = " + MyFunctions.EscapeText(depokodu);
                    
                    sqlMaxCikis = @"SELECT max(islemzamani) as maxislemzamani
                                from yakit_har where depokodu = " + MyFunctions.EscapeText(depokodu);
                    
                }
                else if (oncekiDolum == 1) // Yeni dolum deðil.
                {
                    sqlMaxGiris =
                    @"SELECT max(islemzamani) as maxislemzamani
                                    from yakit_har where giriscikis = 1 and yakitharislemtipi in (1,7) and depokodu = " + MyFunctions.EscapeText(depokodu) + " and islemzamani <" + MyFunctions.SQLTarihSaat(islemZamani, 1);

                    sqlMaxCikis =
                    @"SELECT max(islemzamani) as maxislemzamani
                                    from yakit_har where depokodu = " + MyFunctions.EscapeText(depokodu) + " and islemzamani <" + MyFunctions.SQLTarihSaat(islemZamani, 1);                    

                }
                else // yeni
                {
                    sqlMaxGiris =
                    @"SELECT max(islemzamani) as maxislemzamani
                                    from yakit_har where giriscikis = 1 and yakitharislemtipi in (1,7) and depokodu = " + MyFunctions.EscapeText(depokodu) + " and islemzamani <=" + MyFunctions.SQLTarihSaat(islemZamani, 1);

                    sqlMaxCikis =
                    @"SELECT max(islemzamani) as maxislemzamani
                                    from yakit_har where depokodu = " + MyFunctions.EscapeText(depokodu) + " and islemzamani <=" + MyFunctions.SQLTarihSaat(islemZamani, 1);
                    
                }

                // max() without GROUP BY returns one row; when nothing matches, its value is null
                // and TarihOlarak yields null.
                DataTable dt = MyDBUtils.GetAsTable(sqlMaxGiris, conn);
                if (dt.Rows.Count == 0)
                {
                    girisIslemZamani = null;
                }

                DateTime? dMaxIslemZamaniGiris = MyFunctions.TarihOlarak(dt.Rows[0]["maxislemzamani"]);

                DataTable dtMaxGiris = null;

                if (dMaxIslemZamaniGiris != null)
                {
                    // Reads the entry row at exactly that time. This filter has giriscikis = 1 but
                    // no yakitharislemtipi condition, so any entry with the same timestamp
                    // matches, and the first row returned is used.
                    dtMaxGiris = MyDBUtils.GetAsTable(
                    
                    @"SELECT yakitharid, islemzamani, miktar, yakitbirimfiyat, 
                               tutar, donem, katkistokkodu, katkibirimfiyat, yakittutar, katkitutar, katkimiktar, yakitmiktar, 
                               giriscikis, saticihesapid, yakitorani, birimfiyat, 
                               yakitharislemtipi, eksifark, artifark, yeniyakitorani, 
                               yenibirimfiyat, katkimiktar2, katkitutar2, eksifarkyakit, eksifarkkatki, 
                               eksifarkkatki2, eksifarkyakittutar, eksifarkkatkitutar, eksifarkkatkitutar2, 
                               artifarkyakit, artifarkkatki, artifarkkatki2, artifarkyakittutar, 
                               artifarkkatkitutar, artifarkkatkitutar2, depokodu, katkibirimfiyat2, 
                               yeniyakitbirimfiyat, yenikatkibirimfiyat, yenikatkibirimfiyat2, yenimiktar,
                                yenikatkiorani, yenikatkiorani2
                          FROM db12008.yakit_har 
                          WHERE giriscikis = 1 -- and yakitharislemtipi = 1 
                                and depokodu = " + MyFunctions.EscapeText(depokodu) + " and islemzamani = " + MyFunctions.SQLTarihSaat(dMaxIslemZamaniGiris, 1), conn);
                }

                // Without an entry row the yeni* fields keep their current values, which are zero
                // on a fresh object.
                if (dMaxIslemZamaniGiris != null && dtMaxGiris.Rows.Count > 0)
                {
                    this.girisIslemZamani = dMaxIslemZamaniGiris;
                    this.girisYakitHarId = Convert.ToInt32(dtMaxGiris.Rows[0]["yakitharid"]);
                    this.yeniYakitOrani = MyFunctions.OndalikSayiOlarak(dtMaxGiris.Rows[0]["yeniyakitorani"]);
                    this.yeniKatkiOrani = MyFunctions.OndalikSayiOlarak(dtMaxGiris.Rows[0]["yenikatkiorani"]);
                    this.yeniKatkiOrani2 = MyFunctions.OndalikSayiOlarak(dtMaxGiris.Rows[0]["yenikatkiorani2"]);
                    this.yeniBirimFiyat = MyFunctions.OndalikSayiOlarak(dtMaxGiris.Rows[0]["yenibirimfiyat"]);
                    this.yeniYakitBirimFiyat = MyFunctions.OndalikSayiOlarak(dtMaxGiris.Rows[0]["yeniyakitbirimfiyat"]);
                    this.yeniKatkiBirimFiyat = MyFunctions.OndalikSayiOlarak(dtMaxGiris.Rows[0]["yenikatkibirimfiyat"]);
                    this.yeniKatkiBirimFiyat2 = MyFunctions.OndalikSayiOlarak(dtMaxGiris.Rows[0]["yenikatkibirimfiyat2"]);
                }
                else
                {
                    this.girisIslemZamani = null;
                }


                // Same single-row max() query, now over all movements of the depo.
                DataTable dtCikis = MyDBUtils.GetAsTable(sqlMaxCikis, conn);

                if (dtCikis.Rows.Count == 0)
                {
                    kayitBulundu = false;
                    return;
                }

                DateTime? dtMaxIslemZamaniCikis = MyFunctions.TarihOlarak(dtCikis.Rows[0]["maxislemzamani"]);

                DataTable dtMaxCikis = null;

                // Totals up to the latest movement, called with the same null record id and
                // trailing 0, 1 as GetYakitOzetList uses when no id is given.
                if (dtMaxIslemZamaniCikis != null)
                {
                    dtMaxCikis = MyDBUtils.GetAsTable(
                    @"    select * from   fn_top_yakitmiktartutar(" + MyFunctions.EscapeText(depokodu) + ", " + MyFunctions.SQLTarihSaat(dtMaxIslemZamaniCikis, 1) + ", null, 0, 1 )", conn);
                }


                // Copies the p_* totals and marks the record as found; sonIslemZamani records the
                // moment the totals belong to.
                if (dtMaxIslemZamaniCikis != null && dtMaxCikis.Rows.Count > 0)
                {
                    kayitBulundu = true;
                    this.sonIslemZamani = dtMaxIslemZamaniCikis;

                    this.yakitMiktar = MyFunctions.OndalikSayiOlarak(dtMaxCikis.Rows[0]["p_yakitmiktar"]);
                    this.katkiMiktar = MyFunctions.OndalikSayiOlarak(dtMaxCikis.Rows[0]["p_katkimiktar"]);
                    this.katkiMiktar2 = MyFunctions.OndalikSayiOlarak(dtMaxCikis.Rows[0]["p_katkimiktar2"]);

                    this.miktar = MyFunctions.OndalikSayiOlarak(dtMaxCikis.Rows[0]["p_miktar"]);


                    yakitTutar = MyFunctions.OndalikSayiOlarak(dtMaxCikis.Rows[0]["p_yakittutar"]);
                    katkiTutar = MyFunctions.OndalikSayiOlarak(dtMaxCikis.Rows[0]["p_katkitutar"]);
                    katkiTutar2 = MyFunctions.OndalikSayiOlarak(dtMaxCikis.Rows[0]["p_katkitutar2"]);

                    this.tutar = MyFunctions.OndalikSayiOlarak(dtMaxCikis.Rows[0]["p_tutar"]);

                    return;
                }

                this.KayitBulundu = false;
                this.sonIslemZamani = null;
            }
        }

        /// <summary>
        /// A depo's record from depolar (only tur = 2) with the names of its yakit and two katki
        /// stocks, all loaded in the constructor.
        /// </summary>
        public class YakitDepoBilgiCls
        {
            public string depoKodu;
            public string depoAdi;
            public bool bulundu = false;
            public int? yakitStokKodu = null;
            public string yakitAdi;
            public int? katkiStokKodu = null;
            public int? katkiStokKodu2 = null;
            public string katkiAdi;
            public string katkiAdi2;
            public int? sirket = null;
            public int? masrafmid = null;
            public int? sorumluPersId = null;
            public int? sorumluPersId2 = null;

            public YakitDepoBilgiCls(string depoKodu)
            {
                NpgsqlConnection conn = GenelStatic.myDBUtils.GetConn();


                this.depoKodu = depoKodu;

                // Left joins keep the depo row even when a stock code has no stoklar match; the
                // missing name then comes back as a database null.
                DataTable dt = MyDBUtils.GetAsTable(
                    @"SELECT d.depoadi, d.sirket, d.masrafmid, 
                        d.yakitstokkodu, katkistokkodu2, d.katkistokkodu, 
                        d.sorumlupersid, d.sorumlupersid2, 
                        ys.stokadi yakitstokadi, 
                        ks.stokadi katkistokkadi,
                        ks2.stokadi katkistokadi2
                        from depolar d
                        left join stoklar ys on d.yakitstokkodu = ys.stokkodu
                        left join stoklar ks on d.katkistokkodu = ks.stokkodu
                        left join stoklar ks2 on d.katkistokkodu2 = ks2.stokkodu   
                        where d.tur = 2 and d.depokodu =  " + MyFunctions.EscapeText(depoKodu), conn);

                // When the depo is not found, bulundu stays false and every other field keeps its
                // default.
                if (dt.Rows.Count == 0)
                {
                    this.bulundu = false;
                    return;
                }

                this.bulundu = true;
                DataRow dr = dt.Rows[0];

                this.depoAdi = MyFunctions.MetinOlarak(dr["depoadi"]);
                // The overloads given (int?)null return null for empty columns; masrafmid uses the
                // overload without that default.
                this.sirket = MyFunctions.TamSayiOlarak(dr["sirket"], (int?)null);
                this.masrafmid = MyFunctions.TamSayiOlarak(dr["masrafmid"]);
                this.sorumluPersId = MyFunctions.TamSayiOlarak(dr["sorumlupersid"], (int?)null);
                this.sorumluPersId2 = MyFunctions.TamSayiOlarak(dr["sorumlupersid2"], (int?)null);
                this.yakitStokKodu = MyFunctions.TamSayiOlarak(dr["yakitstokkodu"], (int?)null);
                // Convert.ToString turns a database null into an empty string, so stock names are
                // never null once a row is found.
                this.yakitAdi = Convert.ToString(dr["yakitstokadi"]);
                this.katkiStokKodu = MyFunctions.TamSayiOlarak(dr["katkistokkodu"], (int?)null);
                this.katkiAdi = Convert.ToString(dr["katkistokkadi"]);
                this.katkiStokKodu2 = MyFunctions.TamSayiOlarak(dr["katkistokkodu2"], (int?)null);
                this.katkiAdi2 = Convert.ToString(dr["katkistokadi2"]);

            }
        }
    }
}
