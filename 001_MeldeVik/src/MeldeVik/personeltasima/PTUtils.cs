/*
 * Personnel-transport helpers that work against PostgreSQL through MyDBUtils. GunKopyala copies
 * one day's services and their operation rows to another date inside a single transaction on the
 * caller's connection. TarifeBul picks a customer tariff price through a chain of increasingly
 * relaxed queries. ServisDurumBelirle derives a service status from its header and detail rows,
 * and reads per-service-type counts from the lazily cached TbHizmetler table. AracSozlesmeleri
 * turns matching rental contract rows into PTAracSozlesme objects, and YukleArgs carries load
 * settings whose id setters fetch display text from the database as soon as they are assigned.
 */
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Data;
using MeldeVik;
using MeldeVik.araclar;
using System.Windows.Forms;
using prj1;
using prj1.utils;
using static prj1.utils.Genel;
using static prj1.utils.Sabitler;

namespace MeldeVik.personeltasima
{
    public class PTUtils
    {
        /// <summary>
        /// Settings bag for loading a service. Most id fields start at -1, and the two id
        /// properties query the global database helper when they are given a value above zero.
        /// </summary>
        public class YukleArgs
        {
            private int seferSaatTanimId = -1;
            private int pTHatId = -1;

            public DateTime? servisZamani;
            public int cagriTipi;
            public int kayitEkle;
            public int musteriKartKodu = -1;
            public int musteriSabit = 1;
            public int talepAracTipId = -1;
            public int nakHizmetTipId = -1;
            public int yon = -1;
            public int ptServisId = -1;
            /// <summary>
            /// Keeps "08:00" unless a positive SeferSaatTanimId finds exactly one definition row.
            /// </summary>
            public string seferSaatTanimDefSaat = "08:00";
            public int SeferSaatTanimId
            {
                get => seferSaatTanimId;
                set
                {
                    seferSaatTanimId = value;
                    // A zero or negative id is stored without a lookup, so seferSaatTanimDefSaat
                    // keeps whatever text it had before.
                    if (seferSaatTanimId > 0)
                    {
                        string q =
                       "select t.defsaat from pt_sefer_saat_tanimlari t where ptsefersaattanimid = " + seferSaatTanimId.ToString();
                        DataTable tb = prj1.utils.Genel.GenelStatic.myDBUtils.GetAsTable(q);
                        // Only a single-row match updates the text. The stored value is parsed as
                        // a DateTime and rewritten as 24-hour hours and minutes, so a stored
                        // 7:30:00 becomes "07:30".
                        if (tb.Rows.Count == 1)
                            { seferSaatTanimDefSaat = Convert.ToDateTime(tb.Rows[0][0].ToString()).ToString("HH:mm"); }

                    }
                }
            }
            public AracBilgi arac;
            public int PTHatId
            {
                get => pTHatId;
                set
                {
                    pTHatId = value;
                    // Same pattern as SeferSaatTanimId: a positive id looks up the line name, and
                    // ptHatAdi is set only when exactly one row comes back.
                    if (pTHatId > 0)
                    {
                        string q =
                       "select pthatadi from pt_hatlar where pthatid  = " + pTHatId.ToString();
                        DataTable tb = prj1.utils.Genel.GenelStatic.myDBUtils.GetAsTable(q);
                        if (tb.Rows.Count == 1)
                        { ptHatAdi = tb.Rows[0][0].ToString().ToString() ; }

                    }
                }
            }
            /// <summary>
            /// Filled by the PTHatId setter. It is not cleared when a later id finds no row.
            /// </summary>
            public string ptHatAdi;
            public decimal ucret;
            public string parabirimi;
            public decimal ucrettl;
            /// <summary>
            /// Starts at 1, so an amount converted with the default rate keeps its value.
            /// </summary>
            public decimal dovizKuru = 1;
            public int karMerkezId = -1;
            public int karBolgeId =  -1;
            public string musterigrupsorumlukodu ;
            public int siparismusterigrupid = -1;
        }

        /// <summary>
        /// Copies every service of one customer and puantaj type from kaynakTarih's day to
        /// hedefTarih's day, optionally narrowed by service types and plate. Returns the number of
        /// pt_servisler rows inserted, or -1 with msj set to the exception text after a rollback.
        /// </summary>
        public static int GunKopyala(DateTime kaynakTarih, DateTime hedefTarih, int musteriKodu, string userKodu, int ptPuantajTipId, string hizmetIdList, string plaka, NpgsqlConnection conn, ref string msj)
        {
            int sonuc = 0;
            try
            {
                // Every query below runs on this one transaction, so a failure at any point also
                // discards the rows already copied for earlier services.
                MyDBUtils.start_transaction(conn);
                // The source window runs from kaynakTarih, as rendered by SQLTarih(1), up to but
                // not including the same rendering one day later.
                string kaysaQuery = string.Format(@"select ptservisid
                                        FROM pt_servisler s
                                        WHERE s.musterikartkodu = {0}
                                            and serviszamani >= {1} 
                                            and serviszamani < {2} 
                                            and ptpuantajtipid = {3}                                            
                        ", musteriKodu, kaynakTarih.SQLTarih(1), kaynakTarih.AddDays(1).SQLTarih(1), ptPuantajTipId);
                // The list is comma-separated, and each piece is kept only if it parses as an
                // integer. For example, "3,x,5" adds "and s.nakhizmettipid in (3,5)".
                if (!string.IsNullOrEmpty(hizmetIdList))
                {
                    List<string> hizmetIdler = new List<string>();
                    foreach (string parca in hizmetIdList.Split(','))
                    {
                        int hizmetId;
                        if (int.TryParse(parca, out hizmetId)) hizmetIdler.Add(hizmetId.ToString());
                    }
                    kaysaQuery += " and s.nakhizmettipid in (" + string.Join(",", hizmetIdler) + ") ";
                }
                // Keeps only services that have an operation row whose vehicle carries this plate.
                // The plate goes through SQLEscapeText before it enters the text.
                if (!string.IsNullOrEmpty(plaka))
                {
                    kaysaQuery += string.Format(@" and ptservisid = ANY(ARRAY(
                            select ptservisid from pt_servis_operasyon op, araclar a
                            where a.aracid = op.aracid
                            and a.plaka = {0})) ", plaka.SQLEscapeText(1));
                }
                var tb = MyDBUtils.GetAsTable(kaysaQuery, conn);
                foreach (DataRow kaynakRow in tb.Rows)
                {
                    int ptServisId = Convert.ToInt32(kaynakRow["ptservisid"]);
                    // The new id is taken from the sequence first so that the same value can be
                    // written into the copied service row and into its copied operation rows.
                    int yeniPTServisId = MyDBUtils.SeqAl("pt_servisler_seq", conn);

                    // Copies the source row column for column, with these exceptions: the new id;
                    // a timestamp built from hedefTarih's date text plus the source time's hour,
                    // minute and second; acuserkodu set to userKodu; aczaman set to now(); and
                    // deguserkodu and degzaman left null. A source service at 07:45:00 is written
                    // at 07:45:00 on the target day. Prices, vehicle, driver and contract ids are
                    // carried over unchanged.
                    string insertPtServislerQuery = string.Format(
                        @"INSERT INTO pt_servisler(
                                ptservisid, serviszamani, musterikartkodu, nakhizmettipid, yon, 
                                pttasimaturid, ptsefersaattanimid, pttrfmusterihatfiyatid, pthatid, 
                                taleparactipid, aracid, aracmulkiyet, karmerkezid, arackarmerkezid, 
                                aciklama, ucret, ucretgider, parabirimi, parabirimigider, dovizkuru, 
                                dovizkurugider, ucrettl, ucrettlgider, faturaid, tedarikcihesapkartkodu, 
                                tedarikcifaturaid, borcted_hesapkartkodu, borcted_ucret, borcted_parabirimi, 
                                borcted_dovizkuru, borcted_ucrettl, aktif, acuserkodu, aczaman, 
                                deguserkodu, degzaman, nhversion, karbolgeid, soforpersonelid, 
                                pyssoforid, ptarackirasozlesmeid,
                                musterigrupsorumlukodu ,
                                siparismusterigrupid ,
                                formtipi ,
                                ptpuantajtipid,   
                                hesapsekli ,                    
                                birimfiyat ,
                                sabitfiyat ,
                                hesapsekligider ,
                                birimfiyatgider ,
                                sabitfiyatgider ,
                                mesafe,
                                ptdurumkodid,
                                yon2,
                                taleparactipid2 ,
                                ptsefersaattanimid2 ,
                                talepsayi ,
                                birimfiyat2 ,
                                parabirimi2 ,
                                ucret2 ,
                                topucrettl ,
                                dovizkuru2 ,
                                ucrettl2 ,
                                hesapsekli2 ,
                                sabitfiyat2 ,
                                pttrfmusterihatfiyatid2
                            )
                        SELECT " + yeniPTServisId + @", 
   			                    cast ('{0} ' || extract(hour from s.serviszamani) || ':' || extract(minute from s.serviszamani) 
			                    || ':' || extract(second from s.serviszamani)  as timestamp)            
                                , musterikartkodu, nakhizmettipid, yon, 
                            pttasimaturid, ptsefersaattanimid, pttrfmusterihatfiyatid, pthatid, 
                            taleparactipid, aracid, aracmulkiyet, karmerkezid, arackarmerkezid, 
                            aciklama, ucret, ucretgider, parabirimi, parabirimigider, dovizkuru, 
                            dovizkurugider, ucrettl, ucrettlgider, faturaid, tedarikcihesapkartkodu, 
                            tedarikcifaturaid, borcted_hesapkartkodu, borcted_ucret, borcted_parabirimi, 
                            borcted_dovizkuru, borcted_ucrettl, aktif, {1}, now(), 
                            null, null, nhversion, karbolgeid, soforpersonelid, 
                            pyssoforid, ptarackirasozlesmeid,
                                musterigrupsorumlukodu ,
                                siparismusterigrupid ,
                                formtipi ,
                                ptpuantajtipid,
                                hesapsekli ,                    
                                birimfiyat ,
                                sabitfiyat ,
                                hesapsekligider ,
                                birimfiyatgider ,
                                sabitfiyatgider ,
                                mesafe ,
                                ptdurumkodid,
                                yon2,
                                taleparactipid2 ,
                                ptsefersaattanimid2 ,
                                talepsayi ,
                                birimfiyat2 ,
                                parabirimi2 ,
                                ucret2 ,
                                topucrettl ,
                                dovizkuru2 ,
                                ucrettl2 ,
                                hesapsekli2 ,
                                sabitfiyat2 ,
                                pttrfmusterihatfiyatid2
                        FROM pt_servisler s
                        WHERE s.ptservisid = {2}
                            ", hedefTarih.SQLTarih(0), userKodu.EscapeText(1), ptServisId)
                        ;

                    // Only the service inserts add to the return count. The operation-row inserts
                    // below are not counted.
                    sonuc += MyDBUtils.execSQL(insertPtServislerQuery, conn);

                    // Each operation row of the source service is duplicated with a fresh id from
                    // pt_servis_operasyon_seq and points to the new service. {0} is the source id
                    // used in WHERE, and {1} is the new parent id. Creation user and time are
                    // reset the same way as for the service row.
                    string insertOpsQuery = string.Format(
                            @"INSERT INTO pt_servis_operasyon(
                            ptservisoperasyonid, ptservisid, nakhizmettipid, yon, ptsefersaattanimid, 
                            aracmulkiyet, aracid, taleparactipid, arackarmerkezid, aciklama, 
                            ucretgider, parabirimigider, dovizkurugider, ucrettlgider, tedarikcihesapkartkodu, 
                            tedarikcifaturaid, borcted_hesapkartkodu, borcted_ucret, borcted_parabirimi, 
                            borcted_dovizkuru, borcted_ucrettl, acuserkodu, aczaman, deguserkodu, 
                            degzaman, nhversion, soforpersonelid, pyssoforid, ptarackirasozlesmeid, 
                            hesapsekligider, miktargider, birimfiyatgider, sabitfiyatgider, 
                            mesafe, ptdurumkodid)
                                SELECT nextval('pt_servis_operasyon_seq'), {1}, nakhizmettipid, yon, ptsefersaattanimid, 
                                       aracmulkiyet, aracid, taleparactipid, arackarmerkezid, aciklama, 
                                       ucretgider, parabirimigider, dovizkurugider, ucrettlgider, tedarikcihesapkartkodu, 
                                       tedarikcifaturaid, borcted_hesapkartkodu, borcted_ucret, borcted_parabirimi, 
                                       borcted_dovizkuru, borcted_ucrettl, {2}, now(), null, 
                                       null, nhversion, soforpersonelid, pyssoforid, ptarackirasozlesmeid, 
                                       hesapsekligider, miktargider, birimfiyatgider, sabitfiyatgider, 
                                       mesafe, ptdurumkodid
                                  FROM pt_servis_operasyon
                                  WHERE ptservisid = {0}
                                ", ptServisId, yeniPTServisId, userKodu.EscapeText(1)
                    );

                    MyDBUtils.execSQL(insertOpsQuery, conn);
                }

                // The commit happens only after every source service and its operation rows have
                // been copied. If no source service matches, an empty transaction is committed and
                // 0 is returned.
                MyDBUtils.commit(conn);

            }
            catch (Exception ex)
            {
                // Undoes every row inserted by this call. The caller receives -1 and reads the
                // reason from msj.
                MyDBUtils.rollback(conn);
                msj = ex.Message;
                return -1;

            }
            return sonuc;
        }
        /// <summary>
        /// Looks up the one active tariff price for a customer, service type, line, requested
        /// vehicle type and puantaj type, and returns it as a PTTarifeBilgi or null. An exact match
        /// without distance or age bounds is tried first; otherwise distance and then vehicle age
        /// narrow a second query.
        /// </summary>
        public static PTTarifeBilgi TarifeBul(int hesapKartKodu, int ptNakHizmetId, int ptHatId, int talepAracTipId, int puantajTipId, decimal? Mesafe, int? aracYasi, NpgsqlConnection con, int sessiz, ref string hataKodu)
        {
            // A non-positive service type, line or vehicle type returns null without any query,
            // and hataKodu is left unchanged.
            if (ptNakHizmetId <= 0 || ptHatId <= 0 || talepAracTipId <= 0)
            {
                return null;
            }

            // :p1 to :p5 are bound in argument order. All three tariff tables must have iptalkodu
            // 0. Lines are kept only when they have no distance range and no age bound, or when
            // their puantaj type is 1, in which case bounded lines are accepted as well.
            DataTable tb = MyDBUtils.GetAsTable(
                     @"  SELECT f.*, h.*, m.*, ph.pthatadi, k.musterikodu, hz.nakhizmettipadi, tap.adi taleparactipadi
                          FROM pt_trf_musteri_hat_fiyatlari f
                          INNER JOIN pt_trf_musteri_hatlari h ON F.pttrfmusterihatid = h.pttrfmusterihatid
                          INNER JOIN pt_trf_musteriler m ON h.pttrfmusteriid = m.pttrfmusteriid
                          LEFT JOIN pt_hatlar ph ON h.pthatid = ph.pthatid
                          LEFT JOIN nak_hizmet_tipleri hz ON hz.nakhizmettipid = h.nakhizmettipid
                          LEFT JOIN hesap_kartlari k ON m.musterikartkodu = k.hesapkartkodu
                          LEFT JOIN talep_arac_tipleri tap ON f.taleparactipid = tap.taleparactipid
                            where 
                            m.musterikartkodu = :p1
                            and h.nakhizmettipid = :p2                            
                            and h.pthatid = :p3
                            and f.taleparactipid = :p4    
                            and h.ptpuantajtipid = :p5                        
                                and h.iptalkodu = 0
                                and m.iptalkodu = 0
                                and f.iptalkodu = 0
                            and (
                                    (h.minmesafe is null
                                    and h.maxmesafe is null
                                    and h.yas is null)
                                 or 
                                    h.ptpuantajTipId = 1
                                )
                            
                            ", con, hesapKartKodu.ToString(), ptNakHizmetId.ToString(), ptHatId.ToString(), talepAracTipId.ToString(), puantajTipId.ToString());
            if (tb.Rows.Count > 0)
            {
                // Several matching prices are treated as ambiguous: hataKodu gets the message, a
                // message box is shown only when sessiz is 0, and null is returned instead of
                // guessing.
                if (tb.Rows.Count > 1)
                {
                    hataKodu = "Şartları sağlayan Birden fazla geçerli teklif bulundu.";
                    if (sessiz == 0) MessageBox.Show(hataKodu);
                    return null;
                }
                DataRow r = tb.Rows[0];
                int hesapkartkodu = hesapKartKodu;
                int pttrfmusteriid = r["pttrfmusteriid"].TamSayiOlarak();
                int pttrfmusterihatid = r["pttrfmusterihatid"].TamSayiOlarak();
                int pttrfmusterihatfiyatid = r["pttrfmusterihatfiyatid"].TamSayiOlarak();
                int pthatid = r["pthatid"].TamSayiOlarak();
                int nakhizmettipid = r["nakhizmettipid"].TamSayiOlarak();
                int taleparactipid = r["taleparactipid"].TamSayiOlarak();
                decimal? birimfiyat = Convert.IsDBNull(r["birimfiyat"]) ? (decimal?)null : Convert.ToDecimal(r["birimfiyat"]);
                decimal fiyat = r["fiyat"].OndalikSayiOlarak();
                string parabirimi = r["parabirimi"].MetinOlarak();
                decimal odenecekfiyat = r["odenecekfiyat"].OndalikSayiOlarak();
                string odenecekparabirimi = r["odenecekparabirimi"].MetinOlarak();
                string pthatadi = Convert.ToString(r["pthatadi"]);
                string nakHizmetTipAdi = Convert.ToString(r["nakHizmetTipAdi"]);
                string musterikodu = Convert.ToString(r["musterikodu"]);
                string taleparactipadi = Convert.ToString(r["taleparactipadi"]);
                int ptpuantajtipid = r["ptpuantajtipid"].TamSayiOlarak();
                decimal? minmesafe = Convert.IsDBNull(r["minmesafe"]) ? (decimal?)null : Convert.ToDecimal(r["minmesafe"]);
                decimal? maxmesafe = Convert.IsDBNull(r["maxmesafe"]) ? (decimal?)null : Convert.ToDecimal(r["maxmesafe"]);
                decimal? yas = Convert.IsDBNull(r["yas"]) ? (decimal?)null : Convert.ToDecimal(r["yas"]);
                // On this path both usage flags are reported as 0, even if a puantaj type 1 line
                // has bounds.
                int mesafeKullanildi = 0;
                int yasKullanildi = 0;
                decimal? mesafe = Convert.IsDBNull(r["mesafe"]) ? (decimal?)null : Convert.ToDecimal(r["mesafe"]);
                return new PTTarifeBilgi(hesapkartkodu, pttrfmusteriid, pttrfmusterihatid, pttrfmusterihatfiyatid, pthatid
                    , nakhizmettipid, taleparactipid, birimfiyat
                    , fiyat, parabirimi, odenecekfiyat, odenecekparabirimi,
                    pthatadi, nakHizmetTipAdi, musterikodu, taleparactipadi, ptpuantajtipid, minmesafe, maxmesafe,
                    yas, mesafeKullanildi, yasKullanildi, mesafe);
            }
            else
            {
                // Puantaj type 1 has no fallback, because the first query already accepted bounded
                // lines for that type.
                if (puantajTipId == 1)
                {
                    return null;
                }

                int yasKullanildi = 0;
                // Picks the line with the smallest age bound that still covers the vehicle. With
                // aracYasi 4 and lines bounded at 3, 5 and 8, only the line at 5 is returned.
                string @and = "";
                if (aracYasi != null)
                {
                    and = $@" and h.yas >= {aracYasi} order by yas limit 1 ";
                }
                bool dataBulundu = false;
                DataTable tb2 = null;

                // Same joins and filters as the first query, but without the rule that a line must
                // have no distance or age bounds.
                string query2 = @"  SELECT f.*, h.*, m.*, ph.pthatadi, k.musterikodu, hz.nakhizmettipadi, tap.adi taleparactipadi
                              FROM pt_trf_musteri_hat_fiyatlari f
                              INNER JOIN pt_trf_musteri_hatlari h ON F.pttrfmusterihatid = h.pttrfmusterihatid
                              INNER JOIN pt_trf_musteriler m ON h.pttrfmusteriid = m.pttrfmusteriid
                              LEFT JOIN pt_hatlar ph ON h.pthatid = ph.pthatid
                              LEFT JOIN nak_hizmet_tipleri hz ON hz.nakhizmettipid = h.nakhizmettipid
                              LEFT JOIN hesap_kartlari k ON m.musterikartkodu = k.hesapkartkodu
                              LEFT JOIN talep_arac_tipleri tap ON f.taleparactipid = tap.taleparactipid
                                where 
                                m.musterikartkodu = :p1
                                and h.nakhizmettipid = :p2                            
                                and h.pthatid = :p3
                                and f.taleparactipid = :p4    
                                and h.ptpuantajtipid = :p5                        
                                    and h.iptalkodu = 0
                                    and m.iptalkodu = 0
                                    and f.iptalkodu = 0
                                
                                ";
                // The trip's distance travels as :p6 and keeps the lines whose range holds it.
                string mesafeMetin = Mesafe?.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Without a distance the clause is not added, and the null :p6 value is never
                // referenced. The invariant culture writes 42.5 as "42.5" whatever the UI culture
                // is. That value matches a line bounded 40 to 50 and a line with only a minimum of
                // 40, but not a line starting at 50.
                if (Mesafe != null)
                    query2 += " and (h.minmesafe is null or h.minmesafe <= :p6) and (h.maxmesafe is null or h.maxmesafe >= :p6) ";
                // The age-bounded attempt runs only when the vehicle age is known; otherwise tb2
                // stays null and the next step runs.
                if (aracYasi != null)
                {
                    tb2 = MyDBUtils.GetAsTable(query2 +
                    and, con, hesapKartKodu.ToString(), ptNakHizmetId.ToString(), ptHatId.ToString(), talepAracTipId.ToString(), puantajTipId.ToString(), mesafeMetin);

                }
                // A hit here means an age bound was used, which is reported through yasKullanildi
                // = 1.
                if (tb2 != null && tb2.Rows.Count > 0)
                {
                    dataBulundu = true;
                    yasKullanildi = 1;
                }

                // Fallback to lines without any age bound. Unlike the first query, more than one
                // row here is not reported as ambiguous; the first returned row is used.
                if (!dataBulundu)
                {
                    tb2 = MyDBUtils.GetAsTable(query2 + " AND h.yas is null ", con, hesapKartKodu.ToString(), ptNakHizmetId.ToString(), ptHatId.ToString(), talepAracTipId.ToString(), puantajTipId.ToString(), mesafeMetin);

                    if (tb2 != null && tb2.Rows.Count > 0)
                    {
                        dataBulundu = true;
                        yasKullanildi = 0;
                    }
                }


                if (dataBulundu)
                {
                    DataRow r = tb2.Rows[0];
                    int hesapkartkodu = hesapKartKodu;
                    int pttrfmusteriid = r["pttrfmusteriid"].TamSayiOlarak();
                    int pttrfmusterihatid = r["pttrfmusterihatid"].TamSayiOlarak();
                    int pttrfmusterihatfiyatid = r["pttrfmusterihatfiyatid"].TamSayiOlarak();
                    int pthatid = r["pthatid"].TamSayiOlarak();
                    int nakhizmettipid = r["nakhizmettipid"].TamSayiOlarak();
                    int taleparactipid = r["taleparactipid"].TamSayiOlarak();
                    decimal? birimfiyat = Convert.IsDBNull(r["birimfiyat"]) ? (decimal?)null : Convert.ToDecimal(r["birimfiyat"]);
                    decimal fiyat = r["fiyat"].OndalikSayiOlarak();
                    string parabirimi = r["parabirimi"].MetinOlarak();
                    decimal odenecekfiyat = r["odenecekfiyat"].OndalikSayiOlarak();
                    string odenecekparabirimi = r["odenecekparabirimi"].MetinOlarak();
                    string pthatadi = Convert.ToString(r["pthatadi"]);
                    string nakHizmetTipAdi = Convert.ToString(r["nakHizmetTipAdi"]);
                    string musterikodu = Convert.ToString(r["musterikodu"]);
                    string taleparactipadi = Convert.ToString(r["taleparactipadi"]);
                    int ptpuantajtipid = r["ptpuantajtipid"].TamSayiOlarak();
                    decimal? minmesafe = Convert.IsDBNull(r["minmesafe"]) ? (decimal?)null : Convert.ToDecimal(r["minmesafe"]);
                    decimal? maxmesafe = Convert.IsDBNull(r["maxmesafe"]) ? (decimal?)null : Convert.ToDecimal(r["maxmesafe"]);
                    decimal? yas = Convert.IsDBNull(r["yas"]) ? (decimal?)null : Convert.ToDecimal(r["yas"]);
                    // The distance flag is 1 whenever the chosen line has a maximum distance,
                    // whether or not it also has a minimum.
                    int mesafeKullanildi = Convert.IsDBNull(r["maxmesafe"]) ? 0 : 1;
                    int yasKullanilidi = yasKullanildi;
                    decimal? mesafe = Convert.IsDBNull(r["mesafe"]) ? (decimal?)null : Convert.ToDecimal(r["mesafe"]);
                    return new PTTarifeBilgi(hesapkartkodu, pttrfmusteriid, pttrfmusterihatid, pttrfmusterihatfiyatid, pthatid, nakhizmettipid, taleparactipid, birimfiyat,
                        fiyat, parabirimi, odenecekfiyat, odenecekparabirimi,
                        pthatadi, nakHizmetTipAdi, musterikodu, taleparactipadi, ptpuantajtipid, minmesafe, maxmesafe,
                        yas, mesafeKullanildi, yasKullanilidi, mesafe);
                }



                // Nothing matched in either attempt. Null is returned and hataKodu stays
                // unchanged.
                return null;
            }

        }


        /// <summary>
        /// Static cache behind TbHizmetler, shared by every caller in the process.
        /// </summary>
        private static DataTable tbHizmetler;
        /// <summary>
        /// Loaded on first read from nak_hizmet_tipleri, for personnel-transport types only,
        /// through the global database helper. Assigning null makes the next read query the table
        /// again, and assigning a table replaces the cache without a query.
        /// </summary>
        public static DataTable TbHizmetler
        {
            get
            {
                if (tbHizmetler == null)
                {
                    tbHizmetler = GenelStatic.myDBUtils.GetAsTable("SELECT nakhizmettipid, ptsefertalepsayi FROM nak_hizmet_tipleri where personeltasima > 0");
                }
                return PTUtils.tbHizmetler;
            }
            set
            {
                PTUtils.tbHizmetler = value;
            }
        }
        /// <summary>
        /// Returns ptsefertalepsayi for the service type from the cached table. A type missing from
        /// the cache leaves Select with an empty array, and indexing [0] then throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static int GetTalepAracSayi(int nakHizmetTipId)
        {
            return Convert.ToInt32(TbHizmetler.Select("nakhizmettipid = " + nakHizmetTipId.ToString())[0]["ptsefertalepsayi"]);
        }
        /// <summary>
        /// Computes the status a service header should have from its puantaj type, form type,
        /// vehicle and detail rows. For form type 3 it also writes each related detail row's status
        /// id and name as a side effect.
        /// </summary>
        public static Sabitler.PersonelTasima.SiparisDurumKodlari ServisDurumBelirle(object senderForm, DataRow rBaslik, DataTable tbDetay)
        {
            Sabitler.PersonelTasima.SiparisDurumKodlari siparisDurumKodu;
            // siparisDurumKodu is the status as last saved. A null current value gives yok. A new
            // or detached row gives talep, because such rows have no Original version to read.
            // Otherwise the Original value is used, or yok if that value is null.
            if (Convert.IsDBNull(rBaslik["ptdurumkodid"]))
            {
                siparisDurumKodu = Sabitler.PersonelTasima.SiparisDurumKodlari.yok;
            }
            else if (rBaslik.RowState == DataRowState.Added || rBaslik.RowState == DataRowState.Detached)
            {
                siparisDurumKodu = Sabitler.PersonelTasima.SiparisDurumKodlari.talep;
            }
            else if (Convert.IsDBNull(rBaslik["ptdurumkodid", DataRowVersion.Original]))
            {
                siparisDurumKodu = Sabitler.PersonelTasima.SiparisDurumKodlari.yok;
            }
            else
            {
                siparisDurumKodu = (Sabitler.PersonelTasima.SiparisDurumKodlari)Convert.ToInt32(rBaslik["ptdurumkodid", DataRowVersion.Original]);
            }
            Sabitler.PersonelTasima.SiparisDurumKodlari kalenDurum = Sabitler.PersonelTasima.SiparisDurumKodlari.talep;
            int aracTalepSayi = 1;
            if (rBaslik["nakhizmettipid"] != Convert.DBNull)
            {
                aracTalepSayi = GetTalepAracSayi(Convert.ToInt32(rBaslik["nakhizmettipid"]));
            }
            // Puantaj type 1 always ends as kapandi. Types other than 1 and 2 fall through with
            // the initial talep.
            if (Convert.ToInt32(rBaslik["ptpuantajtipid"]) == 1)
            {
                kalenDurum = Sabitler.PersonelTasima.SiparisDurumKodlari.kapandi;
            }
            else if (Convert.ToInt32(rBaslik["ptpuantajtipid"]) == 2)
            {
                // Form type 3 derives the header status from its detail rows; other form types of
                // puantaj type 2 use the header's own vehicle.
                if (Convert.ToInt32(rBaslik["formtipi"]) == 3)
                {
                    int ptServisId = Convert.ToInt32(rBaslik["ptservisid"]);
                    // With no detail table to inspect, the saved status is kept as it is.
                    if (tbDetay == null)
                    {
                        kalenDurum = siparisDurumKodu;
                    }
                    else
                    {
                        DataRow[] detaySatirlari = tbDetay.Select("ptservisid = " + ptServisId);
                        bool talepTamamliDegil = false;
                        // The request counts as incomplete when there are no detail rows. When
                        // talepsayi is 2, it is also incomplete if there is only one detail row,
                        // if either trip-time id reads as 0, or if either id lacks a detail row.
                        // With ids 11 and 14 and detail rows only for 11, the result is talep.
                        if (detaySatirlari.Length == 0)
                        {
                            talepTamamliDegil = true;
                        }
                        else if (rBaslik["talepsayi"].TamSayiOlarak() == 2)
                        {
                            if (detaySatirlari.Length == 1)
                            {
                                talepTamamliDegil = true;
                            }
                            else
                            {
                                int tnr1SeferSaatTanimId = rBaslik["ptsefersaattanimid"].TamSayiOlarak();
                                int tnr2SeferSaatTanimId = rBaslik["ptsefersaattanimid2"].TamSayiOlarak();
                                if (tnr1SeferSaatTanimId == 0 || tnr2SeferSaatTanimId == 0)
                                {
                                    talepTamamliDegil = true;
                                }
                                else
                                {
                                    if (tbDetay.Select("ptservisid = " + ptServisId + " and ptsefersaattanimid = " + tnr1SeferSaatTanimId).Length == 0)
                                    {
                                        talepTamamliDegil = true;
                                    }
                                    if (tbDetay.Select("ptservisid = " + ptServisId + " and ptsefersaattanimid = " + tnr2SeferSaatTanimId).Length == 0)
                                    {
                                        talepTamamliDegil = true;
                                    }
                                }
                            }
                        }
                        if (talepTamamliDegil)
                        {
                            kalenDurum = Sabitler.PersonelTasima.SiparisDurumKodlari.talep;
                        }
                        else
                        {
                            // The status starts at kapiOnay and drops to the lowest-valued status
                            // among the detail rows. A row without a vehicle counts as talep, a
                            // vehicle with a door-approval user as kapiOnay, and a vehicle without
                            // one as operasyon. A single row without a vehicle therefore makes the
                            // header talep.
                            kalenDurum = Sabitler.PersonelTasima.SiparisDurumKodlari.kapiOnay;
                            foreach (DataRow dr in detaySatirlari)
                            {
                                Sabitler.PersonelTasima.SiparisDurumKodlari durum = Sabitler.PersonelTasima.SiparisDurumKodlari.kapiOnay;
                                if (Convert.IsDBNull(dr["aracid"]))
                                {
                                    durum = Sabitler.PersonelTasima.SiparisDurumKodlari.talep;
                                }
                                else if (!Convert.IsDBNull(dr["kapionayuserkodu"]))
                                {
                                    durum = Sabitler.PersonelTasima.SiparisDurumKodlari.kapiOnay;
                                }
                                else
                                {
                                    durum = Sabitler.PersonelTasima.SiparisDurumKodlari.operasyon;
                                }
                                if (kalenDurum > durum)
                                {
                                    kalenDurum = durum;
                                }
                                dr["ptdurumkodid"] = (int)durum;
                                // The display name comes from the HashOperasyonDurumKodlari lookup
                                // for the same status, so the id and name of each detail row stay
                                // in step.
                                dr["ptdurumkodadi"] = Sabitler.PersonelTasima.HashOperasyonDurumKodlari()[durum];
                            }

                            // A saved status above 30 overrides the computed one whenever the
                            // computed value is 30 or more. For example, saved 40 and computed 30
                            // gives 40, while saved 40 and computed 20 gives 20.
                            if ((int)siparisDurumKodu > 30 && (int)kalenDurum >= 30)
                            {
                                kalenDurum = siparisDurumKodu;
                            }
                        }
                    }
                }
                else
                {
                    // A header without a vehicle is talep. With a vehicle, a saved status above 20
                    // is kept, and anything else becomes operasyon.
                    if (Convert.IsDBNull(rBaslik["aracid"]))
                    {
                        kalenDurum = Sabitler.PersonelTasima.SiparisDurumKodlari.talep;
                    }
                    else if ((int)siparisDurumKodu > 20)
                    {
                        kalenDurum = siparisDurumKodu;
                    }
                    else
                    {
                        kalenDurum = Sabitler.PersonelTasima.SiparisDurumKodlari.operasyon;
                    }

                }
            }

            return kalenDurum;
        }
        /// <summary>
        /// Loads the active transport rental contracts (iptalkodu 0) for one vehicle, line, service
        /// type and customer, and wraps each row in a PTAracSozlesme. The supplier account comes
        /// from the vehicle's kiraliksirketcarikodu, and the supplier code from that account's
        /// card. The driver name is the first name and the surname joined by a space, with a
        /// missing surname read as empty.
        /// </summary>
        public static List<PTAracSozlesme> AracSozlesmeleri(int aracid, int ptHatId, int nakHizmetTipId, int musteriHesapKartKodu, NpgsqlConnection cnn)
        {

            DataTable tb2 = MyDBUtils.GetAsTable(string.Format(@"SELECT s.ucret, s.parabirimi, s.aciklama, a.plaka, 
                    s.arackirasozlesmeid, s.ptarackirasozlesmeid, h.musterikodu tedarikcimusterikodu, a.kiraliksirketcarikodu,
                    asz.pyssoforid, ps.adi || ' ' || coalesce(ps.soyadi,'') sofor, a.karmerkezid arackarmerkezid, a.bolgeid aracbolgeid
                      FROM arac_kira_sozlesmeleri asz
                      INNER JOIN pt_arac_kira_sozlesmeleri s ON asz.arackirasozlesmeid = s.arackirasozlesmeid     
                        LEFT JOIN araclar a ON asz.aracid = a.aracid   
                        LEFT JOIN hesap_kartlari h on h.hesapkartkodu = a.kiraliksirketcarikodu
                        left join pys_soforler ps on asz.pyssoforid = ps.pyssoforid
	                    where asz.aracid = {0}
                        and s.pthatid = {1}
                        and s.nakhizmettipid = {2}
						and s.musterihesapkartkodu = {3}
						and s.iptalkodu = 0
                            ", aracid, ptHatId, nakHizmetTipId, musteriHesapKartKodu), cnn);
            List<PTAracSozlesme> aracSozlesmeleri = new List<PTAracSozlesme>();
            foreach (DataRow row2 in tb2.Rows)
            {
                aracSozlesmeleri.Add(new PTAracSozlesme(
                        aracid,
                        row2["plaka"].ToString(),
                        row2["arackirasozlesmeid"].TamSayiOlarak(),
                        row2["ptarackirasozlesmeid"].TamSayiOlarak(),
                        row2["ucret"].OndalikSayiOlarak(),
                        row2["kiraliksirketcarikodu"].TamSayiOlarak(),
                        row2["tedarikcimusterikodu"].MetinOlarak(),
                        row2["pyssoforid"].TamSayiOlarak(),
                        row2["sofor"].MetinOlarak(),
                        Convert.IsDBNull(row2["arackarmerkezid"]) ? (int?)null : Convert.ToInt32(row2["arackarmerkezid"]),
                        Convert.IsDBNull(row2["aracbolgeid"]) ? (int?)null : Convert.ToInt32(row2["aracbolgeid"])
                    )
                );
            }

            // With no matching contract, an empty list is returned rather than null.
            return aracSozlesmeleri;
        }
    }
}
