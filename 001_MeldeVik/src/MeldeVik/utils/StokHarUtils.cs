/*
 * Loads and saves stock movement documents, which are a header row in st_stok_har_baslik with its
 * lines in st_stok_har, and looks up last purchase prices and withholding rates.
 * StStokHarBilgiYukle fills the header and line models from two queries, marks every loaded line
 * Unchanged and keeps cloned copies in Orjinal. StstokHarBilgiSakla compares the document against
 * that copy when it saves. Saving first runs the model's own Hesapla and Validate, then
 * stokHarBilgiValidate, which checks the document and gives a new document its header id. It then
 * copies the models into adapter rows through SatirDoldur and writes the header and then the lines
 * in one transaction. The static pgConn set during a save is the fallback connection for the
 * cached withholding table.
 */
using System;
using System.Data;

using prj1;
using prj1.utils;
using System.Collections.Generic;
using System.Collections;
using static MeldeVik.stok.StokHarModels;
using HesapTipleri = prj1.utils.Sabitler.Muhasebe.HesapTipleri;
using Npgsql;
using static MeldeVik.utils.BelgeUtils;
using MeldeVik.muhasebe;

namespace MeldeVik.utils
{
    public class StokHarUtils
    {
        /// <summary>
        /// Public static setting with the value 2; nothing in this class reads it.
        /// </summary>
        public static int ST_TUTAR_KESIR = 2;
        /// <summary>
        /// Set by StstokHarBilgiSakla to the connection of the last save. getTevkifatHash uses it
        /// when it is called without a connection.
        /// </summary>
        public static NpgsqlConnection pgConn = null;
        /// <summary>
        /// Cache of withholding definitions, keyed by the boxed int mhhesaptanimid with the decimal
        /// oran as value. It stays null until the first getTevkifatHash call and is not reloaded
        /// after that.
        /// </summary>
        public static Hashtable tevkifatlar = null;

        /// <summary>
        /// Returns the cached withholding table and loads it on the first call only, so connection
        /// arguments on later calls are ignored. The connection is chosen in order: the one passed
        /// in, then the static pgConn, then the connection from Genel.GenelStatic.myDBUtils. Keys
        /// are boxed Int32, so a lookup must also use an int, because a long key of the same number
        /// does not match in a Hashtable.
        /// </summary>
        public static Hashtable getTevkifatHash(NpgsqlConnection pConn)
        {
            if (tevkifatlar == null)
            {
                if (pConn == null && pgConn != null)
                {
                    pConn = pgConn;
                }
                else if (pConn == null)
                {
                    pConn = Genel.GenelStatic.myDBUtils.GetConn();
                }
                tevkifatlar = new Hashtable();
                // Reads the rows with tip = 3 in ascending oran order. If an id appeared twice,
                // the later row would overwrite the earlier one, so the higher rate would stay.
                foreach (DataRow row in MyDBUtils.GetAsTable("select mhhesaptanimid, kisaadi, oran from mh_hesap_tanimlari t where t.tip = 3 order by oran", pConn).Rows)
                {
                    // Only the id and the rate are kept. The key is converted to Int32 and the
                    // rate to decimal.
                    tevkifatlar[Convert.ToInt32(row["mhhesaptanimid"])] = Convert.ToDecimal(row["oran"]);
                }
            }
            return tevkifatlar;
        }



        /// <summary>
        /// Convenience overload that opens or reuses a connection from genel.myDBUtils.GetConn()
        /// and delegates to the connection-based loader below.
        /// </summary>
        public StStokHarBilgi StStokHarBilgiYukle(int stStokHarBaslikId, Genel genel)
        {
            return StStokHarBilgiYukle(stStokHarBaslikId, genel.myDBUtils.GetConn());
        }

        /// <summary>
        /// Returns the most recent positive unit price paid for one stock item on documents for one
        /// account. It returns -1 when either id is zero or negative, or when no matching row
        /// exists, so callers must treat -1 as "no price".
        /// </summary>
        public static decimal SonAlimUcreti(int hesapId, int ststokid, NpgsqlConnection conn)
        {
            // Guard clause: it avoids a query that could not match, so -1 is the answer for an id
            // of 0 or less.
            if (hesapId <= 0 || ststokid <= 0) return -1;
            // A qualifying row belongs to a document type with ekrantipi 2 and cariborcalacak 2
            // and has birimfiyat above zero. Rows are ordered by faturatarihi, or by islemzamani
            // when the invoice date is null, newest first. LIMIT 1 keeps the newest row. The ids
            // are formatted straight into the SQL text.
            DataTable tb = MyDBUtils.GetAsTable(string.Format(@" select h.birimfiyat from        
                st_stok_har h, st_stok_har_baslik b, belge_tipleri t
                where 
                h.ststokharbaslikid = b.ststokharbaslikid
                and t.belgetipid = b.belgetipid                
                and b.hesapid = {0}
                and h.ststokid = {1}
                and t.ekrantipi = 2
                and t.cariborcalacak = 2 
                and h.birimfiyat > 0
                order by coalesce(b.faturatarihi, b.islemzamani) desc
                limit 1  ", hesapId, ststokid), conn);
            if (tb.Rows.Count == 0)
            {
                return -1;
            }
            else
            {
                // The single row's birimfiyat is converted with MyFunctions.OndalikSayiOlarak.
                return MyFunctions.OndalikSayiOlarak(tb.Rows[0]["birimfiyat"]);
            }
        }

        /// <summary>
        /// Like SonAlimUcreti, but for any account and for either a stock item or a service.
        /// satirtipi 1 filters on ststokid, and any other value filters on hizmetid. There is no
        /// guard on kalemId. When nothing matches, the result is -1.
        /// </summary>
        public static decimal SonAlimUcretiBul(int satirtipi, int kalemId, NpgsqlConnection conn)
        {
            string sql = @" select h.birimfiyat from        
                st_stok_har h, st_stok_har_baslik b, belge_tipleri t
                where 
                h.ststokharbaslikid = b.ststokharbaslikid
                and t.belgetipid = b.belgetipid 
                and t.ekrantipi = 2
                and t.cariborcalacak = 2 
                and h.birimfiyat > 0 ";

            // The choice follows the line types used in stokHarBilgiValidate, where 1 needs a
            // stock id and 2 needs a service id. For example, satirtipi 2 with kalemId 7 adds "AND
            // h.hizmetid = 7".
            if (satirtipi == 1)
                sql += " AND h.ststokid = " + kalemId;
            else
                sql += " AND h.hizmetid = " + kalemId;

            // The ORDER BY and LIMIT are added after the item filter so that the WHERE clause
            // stays complete before ordering.
            sql += @"
                order by coalesce(b.faturatarihi, b.islemzamani) desc
                limit 1  ";
            DataTable tb = MyDBUtils.GetAsTable(sql, conn);
            if (tb.Rows.Count == 0)
            {
                return -1;
            }
            else
            {
                return MyFunctions.OndalikSayiOlarak(tb.Rows[0]["birimfiyat"]);
            }
        }

        /// <summary>
        /// Builds an StStokHarBilgi from the database for one header id. It returns null when the
        /// header does not exist. Every line is marked Unchanged, and an Orjinal snapshot is
        /// attached so a later save can detect changes such as a new company.
        /// </summary>
        public StStokHarBilgi StStokHarBilgiYukle(int stStokHarBaslikId, NpgsqlConnection conn)
        {

            // The header query also computes vadegun as a day count. For example, an invoice date
            // of day 1 and a due date of day 31 of the same month gives 30, and either date being
            // null gives null. It joins the account, for muhasebekodu, hesaptipid and hes.extid as
            // hesextid, and the account's cash box, for kasaid. Because of the alias, "extid"
            // below is the header's own column.
            DataTable tb = MyDBUtils.GetAsTable(string.Format(@"select b.*,  (vadetarihi::date - faturatarihi::date)  vadegun 
                                ,hes.muhasebekodu, hes.extid hesextid, hes.hesaptipid,
                                ks.kasaid
                        from st_stok_har_baslik b                        
                        left join hesaplar hes on b.hesapid = hes.hesapid
                        left join kasalar ks on ks.kasaid = hes.kasaid
                        where b.ststokharbaslikid = {0}                        
                        ", stStokHarBaslikId), conn);

            // Loads all lines of the header together with service code and name and stock code and
            // name. Here muhasebekodu is the stock's accounting code, not the account's.
            DataTable tb2 = MyDBUtils.GetAsTable(string.Format(@"select h.*, hz.hizmetkodu, hz.hizmetadi, s.stokkodu, s.stokadi, s.muhasebekodu from st_stok_har h
                left join hizmetler hz on h.hizmetid = hz.hizmetid
                left join st_stoklar s on h.ststokid = s.ststokid 
                
                where h.ststokharbaslikid =  {0}", stStokHarBaslikId), conn);


            // The lines query has already run at this point, but an unknown header id still
            // returns null and builds no lines.
            if (tb.Rows.Count == 0) return null;

            StStokHarBilgi stBelgeHar = new StStokHarBilgi();
            stBelgeHar.Kaynak = StStokHarBilgiKaynakTipleri.VeriTabani;
            stBelgeHar.Baslik = new StStokHarBaslik();
            StStokHarBaslik baslik = stBelgeHar.Baslik;
            // The back reference lets the header reach its containing document.
            baslik.stStokHarBilgi = stBelgeHar;

            DataRow row = tb.Rows[0];

            baslik.ststokharbaslikid = stStokHarBaslikId;
            string cname = "islemzamani";
            // Convert.ToString turns DBNull into an empty string, so aciklama, acuserkodu, adres,
            // belgeseri, donem and faturagirisseri load as "" rather than null when the column is
            // empty.
            baslik.aciklama = Convert.ToString(row["aciklama"]);
            baslik.acuserkodu = Convert.ToString(row["acuserkodu"]);

            cname = "aczaman";
            baslik.aczaman = Convert.IsDBNull(row[cname]) ? null : new DateTime?(Convert.ToDateTime(row[cname]));

            baslik.adres = Convert.ToString(row["adres"]);
            cname = "adresid";
            baslik.adresid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "belgeno";
            baslik.belgeno = Convert.IsDBNull(row[cname]) ? null : new long?(Convert.ToInt64(row[cname]));
            baslik.belgeseri = Convert.ToString(row["belgeseri"]);
            cname = "belgetarihi";
            baslik.belgetarihi = Convert.IsDBNull(row[cname]) ? null : new DateTime?(Convert.ToDateTime(row[cname]));
            // belgetipid and islemzamani below are converted without a DBNull check. A header with
            // either column null makes the load throw InvalidCastException.
            baslik.belgetipid = Convert.ToInt32(row["belgetipid"]);
            cname = "carigrupindid";
            baslik.carigrupindid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "cikisstdepoid";
            baslik.cikisstdepoid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "deguserkodu";
            baslik.deguserkodu = Convert.IsDBNull(row[cname]) ? null : Convert.ToString(row[cname]);
            cname = "degzaman";
            baslik.degzaman = Convert.IsDBNull(row[cname]) ? null : new DateTime?(Convert.ToDateTime(row[cname]));
            baslik.donem = Convert.ToString(row["donem"]);
            cname = "dovizkuru";
            baslik.dovizkuru = Convert.IsDBNull(row[cname]) ? null : new decimal?(Convert.ToDecimal(row[cname]));
            cname = "ekrantipi";
            baslik.ekrantipi = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "evrakno";
            baslik.evrakno = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "faturagirisno";
            baslik.faturagirisno = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            baslik.faturagirisseri = Convert.ToString(row["faturagirisseri"]);
            cname = "faturano";
            baslik.faturano = Convert.IsDBNull(row[cname]) ? null : new long?(Convert.ToInt64(row[cname]));
            cname = "faturaseri";
            baslik.faturaseri = Convert.IsDBNull(row[cname]) ? null : Convert.ToString(row[cname]);

            cname = "faturatarihi";
            baslik.faturatarihi = Convert.IsDBNull(row[cname]) ? null : new DateTime?(Convert.ToDateTime(row[cname]));

            cname = "hesapid";
            baslik.hesapid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "hesapkartkodu";
            baslik.hesapkartkodu = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "iptalststokharbaslikid";
            baslik.iptalststokharbaslikid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "islemzamani";
            baslik.islemzamani = Convert.ToDateTime(row[cname]);
            cname = "modulid";
            baslik.modulid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "parabirimi";
            baslik.parabirimi = Convert.IsDBNull(row[cname]) ? null : Convert.ToString(row[cname]);
            cname = "sirket";
            baslik.sirket = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "teslimalanpersid";
            baslik.teslimalanpersid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "teslimedenpersid";
            baslik.teslimedenpersid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));


            cname = "toparatoplam";
            baslik.toparatoplam = Convert.IsDBNull(row[cname]) ? null : new decimal?(Convert.ToDecimal(row[cname]));
            cname = "toparatoplamtl";
            baslik.toparatoplamtl = Convert.IsDBNull(row[cname]) ? null : new decimal?(Convert.ToDecimal(row[cname]));
            cname = "topkdv";
            baslik.topkdv = Convert.IsDBNull(row[cname]) ? null : new decimal?(Convert.ToDecimal(row[cname]));
            cname = "topkdvtl";
            baslik.topkdvtl = Convert.IsDBNull(row[cname]) ? null : new decimal?(Convert.ToDecimal(row[cname]));
            cname = "topotv";
            baslik.topotv = Convert.IsDBNull(row[cname]) ? null : new decimal?(Convert.ToDecimal(row[cname]));
            cname = "topotvtl";
            baslik.topotvtl = Convert.IsDBNull(row[cname]) ? null : new decimal?(Convert.ToDecimal(row[cname]));
            cname = "toptutar";
            baslik.toptutar = Convert.IsDBNull(row[cname]) ? null : new decimal?(Convert.ToDecimal(row[cname]));
            cname = "toptutartl";
            baslik.toptutartl = Convert.IsDBNull(row[cname]) ? null : new decimal?(Convert.ToDecimal(row[cname]));
            cname = "vadetarihi";
            baslik.vadetarihi = Convert.IsDBNull(row[cname]) ? null : new DateTime?(Convert.ToDateTime(row[cname]));
            cname = "vadegun";
            baslik.vadegun = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "muhasebekodu";
            baslik.muhasebekodu = Convert.IsDBNull(row[cname]) ? null : Convert.ToString(row[cname]);
            cname = "hesaptipid";
            // hesaptipid comes from the left-joined hesaplar row and is cast to the HesapTipleri
            // enum. stokHarBilgiValidate later accepts only cari or kasa when the document type
            // affects the current account.
            baslik.muhHesapTipi = (HesapTipleri)MyFunctions.TamSayiOlarak(row[cname]);
            cname = "extid";
            baslik.extid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "extdurumid";
            baslik.extdurumid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));
            cname = "ebelgeno";
            baslik.ebelgeno = Convert.IsDBNull(row[cname]) ? null : Convert.ToString(row[cname]);
            cname = "toptevkifat";
            // Withholding totals default to 0 instead of null, so calculations can use them
            // without null checks.
            baslik.toptevkifat = (Convert.IsDBNull(row[cname]) ? new decimal?(0M) : new decimal?(Convert.ToDecimal(row[cname])));
            cname = "toptevkifattl";
            baslik.toptevkifattl = (Convert.IsDBNull(row[cname]) ? new decimal?(0M) : new decimal?(Convert.ToDecimal(row[cname])));
            cname = "tevkifatmhhesaptanimid";
            // The database column tevkifatmhhesaptanimid is loaded into the model property
            // sttevkifattanimid. The save writes it back under the same column name.
            baslik.sttevkifattanimid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));


            cname = "alsatbirimid";
            // A missing alsatbirimid becomes 0, not null. stokHarBilgiValidate rejects 0, so such
            // a document cannot be saved until a purchase/sales unit is set.
            baslik.alsatbirimid = Convert.IsDBNull(row[cname]) ? new int?(0) : Convert.ToInt32(row[cname]);
            cname = "onay1userkodu";
            baslik.onay1userkodu = Convert.IsDBNull(row[cname]) ? null : Convert.ToString(row[cname]);
            cname = "onay1zaman";
            baslik.onay1zaman = Convert.IsDBNull(row[cname]) ? null : new DateTime?(Convert.ToDateTime(row[cname]));
            cname = "onay2userkodu";
            baslik.onay2userkodu = Convert.IsDBNull(row[cname]) ? null : Convert.ToString(row[cname]);
            cname = "onay2zaman";
            baslik.onay2zaman = Convert.IsDBNull(row[cname]) ? null : new DateTime?(Convert.ToDateTime(row[cname]));
            cname = "onay3userkodu";
            baslik.onay3userkodu = Convert.IsDBNull(row[cname]) ? null : Convert.ToString(row[cname]);
            cname = "onay3zaman";
            baslik.onay3zaman = Convert.IsDBNull(row[cname]) ? null : new DateTime?(Convert.ToDateTime(row[cname]));
            cname = "onay4userkodu";
            baslik.onay4userkodu = Convert.IsDBNull(row[cname]) ? null : Convert.ToString(row[cname]);
            cname = "onay4zaman";
            baslik.onay4zaman = Convert.IsDBNull(row[cname]) ? null : new DateTime?(Convert.ToDateTime(row[cname]));
            cname = "kaynaktipid";
            baslik.kaynaktipid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));

            cname = "kasaid";
            baslik.kasaid = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));

            cname = "ebelgecinsi";
            baslik.ebelgecinsi = Convert.IsDBNull(row[cname]) ? null : new int?(Convert.ToInt32(row[cname]));

            // The document type is loaded with the same connection. Its settings, such as
            // faturaGoster, girisCikis and entegrasyon, drive the validation rules.
            stBelgeHar.Baslik.BelgeTipi = new BelgeTipleri(Convert.ToInt32(baslik.belgetipid), conn);
            stBelgeHar.Hareketler = new List<StStokHar>();
            foreach (DataRow item in tb2.Rows)
            {
                StStokHar har = new StStokHar();
                har.stStokHarBilgi = stBelgeHar;
                // Unchanged lines are skipped by the save loop. stokHarBilgiValidate turns them
                // into Modified when the header's company changes.
                har.dbIslem = DBIslemKodu.Unchanged;
                har.ststokharbaslikid = Convert.ToInt32(item["ststokharbaslikid"]);
                har.ststokharid = Convert.ToInt32(item["ststokharid"]);

                cname = "aciklama";
                har.aciklama = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);
                cname = "acuserkodu";
                har.acuserkodu = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);
                cname = "aczaman";
                har.aczaman = Convert.IsDBNull(item[cname]) ? null : new DateTime?(Convert.ToDateTime(item[cname]));
                cname = "aracid";
                har.aracid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "aracmasrafmid";
                har.aracmasrafmid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "aratoplam";
                har.aratoplam = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "aratoplambaslik";
                har.aratoplambaslik = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "aratoplambasliktl";
                har.aratoplambasliktl = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "aratoplamtl";
                har.aratoplamtl = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "bagliaracid";
                har.bagliaracid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "birimfiyat";
                har.birimfiyat = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "birimid";
                har.birimid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "cikismiktar";
                har.cikismiktar = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "cikisstdepoadresid";
                har.cikisstdepoadresid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "cikisstdepoid";
                har.cikisstdepoid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "deguserkodu";
                har.deguserkodu = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);
                cname = "degzaman";
                har.degzaman = Convert.IsDBNull(item[cname]) ? null : new DateTime?(Convert.ToDateTime(item[cname]));
                cname = "demirbasno";
                har.demirbasno = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);
                cname = "donem";
                har.donem = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);
                cname = "dovizkuru";
                har.dovizkuru = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "gidertipi";
                har.gidertipi = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "girismiktar";
                har.girismiktar = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "girisstdepoadresid";
                har.girisstdepoadresid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "girisstdepoid";
                har.girisstdepoid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "girisststokharid";
                har.girisststokharid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "hesapkartkodugider";
                har.hesapkartkodugider = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "hizmetid";
                har.hizmetid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "iptalststokharid";
                har.iptalststokharid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "isk_orani";
                har.isk_orani = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "isk_suzbirimfiyat";
                har.isk_suzbirimfiyat = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "isk_tutari";
                har.isk_tutari = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "isletmegiderid";
                har.isletmegiderid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "kalan";
                har.kalan = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "karmerkezid";
                har.karmerkezid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "kdv";
                har.kdv = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "kdvbaslik";
                har.kdvbaslik = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "kdvorani";
                har.kdvorani = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "kdvtl";
                har.kdvtl = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "masrafbolgeid";
                har.masrafbolgeid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "masrafmid";
                har.masrafmid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "otv";
                har.otv = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "otvtl";
                har.otvtl = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "parabirimi";
                har.parabirimi = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);
                cname = "personelid";
                har.personelid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "satirno";
                // satirno, satirtipi, yatirim and zimmet are converted without a DBNull check, so
                // a line with any of them null throws InvalidCastException during the load.
                har.satirno = Convert.ToInt32(item[cname]);
                cname = "satirtipi";
                har.satirtipi = Convert.ToInt32(item[cname]);
                cname = "serino";
                har.serino = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);
                cname = "sirket";
                har.sirket = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "stdepoadresid";
                har.stdepoadresid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "ststokid";
                har.ststokid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "tsservisid";
                har.tsservisid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "tutar";
                har.tutar = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "tutarbaslik";
                har.tutarbaslik = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "tutar";
                har.tutar = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "tutarpb2";
                har.tutarpb2 = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "tutartl";
                har.tutartl = Convert.IsDBNull(item[cname]) ? null : new decimal?(Convert.ToDecimal(item[cname]));
                cname = "urunserino";
                har.urunserino = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);
                cname = "urunststokid";
                har.urunststokid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));
                cname = "yatirim";
                har.yatirim = Convert.ToInt32(item[cname]);
                cname = "zimmet";
                har.zimmet = Convert.ToInt32(item[cname]);

                // DataRow lookup by name falls back to a case-insensitive match, so "hizmetKodu"
                // finds the query's hizmetkodu column.
                cname = "hizmetKodu";
                har.hizmetKodu = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);

                cname = "stokkodu";
                har.stokkodu = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);

                cname = "muhasebekodu";
                // This muhasebekodu is the one joined from st_stoklar, so it is stored as the
                // line's stock accounting code.
                har.stokmuhasebekodu = Convert.IsDBNull(item[cname]) ? null : Convert.ToString(item[cname]);

                cname = "tevkifat";
                // As on the header, the line's withholding amounts default to 0 when the column is
                // null.
                har.tevkifat = Convert.IsDBNull(item[cname]) ? new decimal?(0M) : new decimal?(Convert.ToDecimal(item[cname]));

                cname = "tevkifattl";
                har.tevkifattl = Convert.IsDBNull(item[cname]) ? new decimal?(0M) : new decimal?(Convert.ToDecimal(item[cname]));

                cname = "tevkifatbaslik";
                har.tevkifatbaslik = Convert.IsDBNull(item[cname]) ? new decimal?(0M) : new decimal?(Convert.ToDecimal(item[cname]));

                cname = "tevkifatmhhesaptanimid";
                har.tevkifatmhhesaptanimid = Convert.IsDBNull(item[cname]) ? null : new int?(Convert.ToInt32(item[cname]));

                stBelgeHar.Hareketler.Add(har);
            }
            // The snapshot uses Clone on the header and on every line, so later edits to the live
            // models do not change Orjinal. stokHarBilgiValidate compares the header's sirket with
            // Orjinal.Baslik.sirket. This is why any document passed to the save needs
            // Orjinal.Baslik set.
            stBelgeHar.Orjinal = new StStokHarBilgi();
            stBelgeHar.Orjinal.Baslik = (StStokHarBaslik)stBelgeHar.Baslik.Clone();
            stBelgeHar.Orjinal.Hareketler = new List<StStokHar>();
            foreach (StStokHar har in stBelgeHar.Hareketler)
            {
                stBelgeHar.Orjinal.Hareketler.Add((StStokHar)har.Clone());
            }
            return stBelgeHar;
        }

        /// <summary>
        /// Saves one document and returns 0 on success, or the negative code from the model's
        /// Validate. Other failures come out as exceptions from stokHarBilgiValidate or from the
        /// database, and a database failure rolls the transaction back. The order matters: totals,
        /// model validation, this class's validation (which assigns a new header id), building the
        /// rows, then the transactional write.
        /// </summary>
        public static int StstokHarBilgiSakla(StStokHarBilgi stHarBilgi, NpgsqlConnection pgConn)
        {
            // Stores the connection statically, so getTevkifatHash called without a connection,
            // for example during the calculations below, reads from the same database.
            StokHarUtils.pgConn = pgConn;
            // Totals are computed before validation, so Validate and the line checks see current
            // amounts.
            stHarBilgi.Baslik.Hesapla();
            int RetInt = stHarBilgi.Validate();
            if (RetInt < 0) return RetInt;
            // The return value is not used, because this method reports problems by throwing. It
            // also fills in audit fields, account fields and the company, and for an Added
            // document the new header id.
            stokHarBilgiValidate(stHarBilgi, pgConn);

            string mainTable = "st_stok_har_baslik";
            string detailTable = "st_stok_har";

            DataSet ds = new DataSet();
            // WHERE 1=2 returns no rows. Filling with it only gives the DataTable its schema, so
            // SatirDoldur knows which columns to fill.
            NpgsqlDataAdapter s1da = new NpgsqlDataAdapter("SELECT ststokharbaslikid, islemzamani, belgetipid, faturatarihi, faturaseri, \r\n                   faturano, faturagirisseri, faturagirisno, belgetarihi, belgeseri, \r\n                   belgeno, hesapkartkodu, hesapid, parabirimi, dovizkuru, adresid, \r\n                   adres, giris, cikis, aciklama, donem, vadetarihi, masrafmid, \r\n                   sirket, karmerkezid, toparatoplam, topkdv, topotv, toptutar, \r\n                   toparatoplamtl, topkdvtl, topotvtl, toptutartl, acuserkodu, aczaman, \r\n                   deguserkodu, degzaman, carigrupindid, teslimedenpersid, teslimalanpersid, iptalststokharbaslikid, evrakno, ekrantipi, \r\n                   kaynaktipid, modulid, extdurumid, extid, sttevkifattanimid, toptevkifat, toptevkifattl, stasiparisbaslikid, \r\n                   tevkifatmhhesaptanimid, ebelgeno,\r\n                    onay1userkodu, onay2userkodu, onay3userkodu, onay4userkodu,\r\n                    onay1zaman, onay2zaman, onay3zaman, onay4zaman, alsatbirimid, odemedurumid\r\n                        FROM st_stok_har_baslik "
+
" WHERE 1=2 ", pgConn);
            // The mapping stores the default result set "Table" under the name st_stok_har_baslik
            // in the DataSet.
            s1da.TableMappings.Add("Table", mainTable);
            s1da.Fill(ds);
            // The command helper is applied to the header adapter after its schema is loaded and
            // before Update uses it at the end.
            NpgsqlHelper.GetBuilderWithGeneratedCommands(ref s1da);



            // Same schema-only load for the line table. Its column list also sets which line
            // properties SatirDoldur can copy.
            NpgsqlDataAdapter s2da = new NpgsqlDataAdapter(@"SELECT ststokharid, ststokharbaslikid, satirtipi, ststokid, hizmetid, 
               girismiktar, cikismiktar, birimid, birimfiyat, aratoplam, kdvorani, 
               otvorani, kdv, otv, tutar, tutartl, tutarpb2, satirno, donem, 
               stdepoadresid, gidertipi, aracid, acuserkodu, 
               aczaman, deguserkodu, degzaman, dovizkuru, 
               aratoplamtl, aratoplambaslik, tutarbaslik, kdvtl, kdvbaslik, otvtl, otvbaslik, parabirimi, aratoplambasliktl, 
                masrafmid, masrafbolgeid, sirket, girisstdepoid, cikisstdepoid, girisststokharid, kalan, iptalststokharid, isletmegiderid, aciklama, bagliaracid,
                isk_suzbirimfiyat, isk_orani, isk_tutari, yatirim, serino, zimmet, demirbasno, personelid, hesapkartkodugider, urunststokid, urunserino, karmerkezid,
                tsservisid, tevkifat, tevkifattl, tevkifatbaslik, stasiparisid, extid,
                girisstdepoadresid, cikisstdepoadresid, 
                kdvmhhesaptanimid, otvmhhesaptanimid, tevkifatmhhesaptanimid, h.kontstokhartamirbakimid,
                h.parcalikullanim                
                -- , h.yansitma, h.yansitmasiparisid                
            FROM st_stok_har h WHERE 1=2", pgConn);
            s2da.TableMappings.Add("Table", detailTable);
            s2da.Fill(ds, detailTable);

            DataTable s1dt = ds.Tables[mainTable];
            DataTable s2dt = ds.Tables[detailTable];

            StStokHarBaslik baslik = stHarBilgi.Baslik;

            DataRow s1Row;
            if (stHarBilgi.dbIslem == DBIslemKodu.Added)
            {
                // For a new document the header row starts empty. Only the id is set here, and
                // SatirDoldur fills the rest.
                s1Row = s1dt.NewRow();
                // The id was taken from the header sequence by stokHarBilgiValidate.
                s1Row["ststokharbaslikid"] = baslik.ststokharbaslikid;
                s1dt.Rows.Add(s1Row);
            }
            else
            {
                // An existing document is changed in place: its header and lines are loaded first.
                string[] prm = { baslik.ststokharbaslikid.ToString() };
                // Both queries use the header id as parameter :p1. Loading the existing lines is
                // what allows changed or deleted lines to be found by id in the loop below.
                MyDBUtils.AddToTable(s1dt, "SELECT * FROM st_stok_har_baslik WHERE ststokharbaslikid = :p1", pgConn, prm);
                MyDBUtils.AddToTable(s2dt, "SELECT * FROM st_stok_har WHERE ststokharbaslikid = :p1", pgConn, prm);
                // If no header row with this id exists, Rows[0] throws IndexOutOfRangeException.
                s1Row = s1dt.Rows[0];
            }
            // Copies every header property whose name exactly matches a column. Columns with no
            // matching property keep the values loaded from the database.
            SatirDoldur(s1Row, baslik);
            // StStokHarBilgiYukle reads the withholding definition from this column.
            s1Row["tevkifatmhhesaptanimid"] = (object)baslik.sttevkifattanimid ?? DBNull.Value;

            // When an account card code is present, hesapkartkodu and hesapid are written
            // explicitly from the header, including a null hesapid.
            if (baslik.hesapkartkodu != null)
            {
                s1Row["hesapkartkodu"] = baslik.hesapkartkodu;
                s1Row["hesapid"] = baslik.hesapid;
            }

            // Applied to the line adapter after the header row is built and before its Update
            // below.
            NpgsqlHelper.GetBuilderWithGeneratedCommands(ref s2da);
            foreach (StStokHar har in stHarBilgi.Hareketler)
            {
                // Unchanged lines need no row, so they are not written.
                if (har.dbIslem == DBIslemKodu.Unchanged) continue;
                DataRow s2Row;
                if (har.dbIslem == DBIslemKodu.Added)
                {
                    // A new line gets its id from st_stok_har_seq before its row is added, so the
                    // id is known in the model before the write.
                    har.ststokharid = MyDBUtils.SeqAl("st_stok_har_seq", pgConn);
                    s2Row = s2dt.NewRow();
                    s2dt.Rows.Add(s2Row);
                }
                else
                {
                    // Modified and Deleted lines must exist among the lines loaded above. For a
                    // new document the table is empty, so such a line makes [0] throw
                    // IndexOutOfRangeException.
                    s2Row = s2dt.Select("ststokharid = " + har.ststokharid)[0];
                    if (har.dbIslem == DBIslemKodu.Deleted)
                    {
                        // Delete marks the row, so the adapter's Update issues the delete.
                        // continue skips copying values into a deleted row.
                        s2Row.Delete();
                        continue;
                    }
                }
                // Setting the header id on every written line links new lines to a header that was
                // just created.
                har.ststokharbaslikid = baslik.ststokharbaslikid;
                SatirDoldur(s2Row, har);
            }

            // The header and its lines are written together or not at all.
            MyDBUtils.start_transaction(pgConn);
            try
            {
                // The header is written before the lines, so their ststokharbaslikid refers to a
                // header row that is already stored. Any exception rolls back both and is rethrown
                // unchanged.
                s1da.Update(ds, mainTable);
                s2da.Update(ds, detailTable);
                MyDBUtils.commit(pgConn);
            }
            catch (Exception)
            {
                MyDBUtils.rollback(pgConn);
                throw;
            }
            // Success is reported as 0.
            return 0;
        }

        /// <summary>
        /// Copies the model's properties into the row's columns of the same name; null becomes DBNull.
        /// </summary>
        static void SatirDoldur(DataRow row, object model)
        {
            foreach (DataColumn c in row.Table.Columns)
            {
                // GetProperty matches public properties by exact, case-sensitive name. Fields and
                // differently cased members are not copied, and columns without a match keep their
                // current values.
                var p = model.GetType().GetProperty(c.ColumnName);
                if (p != null) row[c] = p.GetValue(model) ?? DBNull.Value;
            }
        }


        /// <summary>
        /// Checks the document and prepares it for saving. It throws MyException or
        /// MyValidationException with a message and code instead of returning an error, so its only
        /// return value is 0. It also changes the model: header id, audit user and time, account
        /// fields, company, due date, and for each line the company, quantities and change state.
        /// </summary>
        public static int stokHarBilgiValidate(StStokHarBilgi stHar, NpgsqlConnection pgConn)
        {

            // The user code is needed for the permission lookup and for the acuserkodu or
            // deguserkodu audit fields set below.
            if (stHar.IslemUserKodu == null) throw new MyException("İşlem Kullanıcı Kodu Eksik!", -53);

            BelgeTipleri s1Er = stHar.Baslik.BelgeTipi;
            // When the static stock permission flag STOK_HAR_CARI_YETKI is 0, document types with
            // cariBorcAlacak above 0 are refused.
            if (GuvenOzelYetkiler.StokOzelYetkileri.STOK_HAR_CARI_YETKI == 0 && stHar.Baslik.BelgeTipi.cariBorcAlacak > 0)
                throw new MyException("Cari Hareketleri etkileyen işlemlere yetkiniz yok !", -42);


            // A unit of 0 or less is refused. Documents loaded with a null unit hold 0 and are
            // stopped here.
            if (stHar.Baslik.alsatbirimid <= 0) throw new MyException("İlgili Alım Satım Merkezi Girilmemiş.", -43);
            // Permissions are looked up for the combination of user, purchase/sales unit and
            // document type.
            GuvenAlSatBirimYetkileri.BelgeUserYetkileri yetkilibelgetipAlSatMerkezi = new GuvenAlSatBirimYetkileri.BelgeUserYetkileri(stHar.IslemUserKodu, stHar.Baslik.alsatbirimid.Value, stHar.Baslik.BelgeTipi.belgeTipId, pgConn);


            // New entries and Dorlaria imports both need the Ekle permission for this unit and
            // document type.
            if (stHar.IslemKodu == StStokHarIslemKodlari.DorlariaImport || stHar.IslemKodu == StStokHarIslemKodlari.YeniKayit)
            {
                if (yetkilibelgetipAlSatMerkezi.Ekle == 0)
                    throw new MyValidationException("İlgili Alım Satım Merkezi ve Belge Tipi için yeni belge ekleme yetkiniz yok.");
            }
            else if (stHar.IslemKodu == StStokHarIslemKodlari.Guncelle)
            {
                if (yetkilibelgetipAlSatMerkezi.Ekle == 0)
                    throw new MyValidationException("İlgili Alım Satım Merkezi ve Belge Tipi için kayıt değiştirme yetkiniz yok.");
            }


            // Dorlaria imports skip the field checks in this block. Only updates and new entries
            // are checked here.
            if (stHar.IslemKodu == StStokHarIslemKodlari.Guncelle || stHar.IslemKodu == StStokHarIslemKodlari.YeniKayit)
            {
                // A series longer than 6 characters is refused. For example, 6 characters pass and
                // 7 fail.
                if (stHar.Baslik.faturaseri != null && stHar.Baslik.faturaseri.Length > 6) throw new MyException("Fatura Seri No 6 handen büyük olamaz.", -46);

                // A value of 2 for teslimAlan or teslimEden makes the matching personnel id
                // mandatory.
                if (stHar.Baslik.BelgeTipi.teslimAlan == 2)
                    if (stHar.Baslik.teslimalanpersid == null) throw new MyException("Teslim alan personel girilmemiş.", -47);
                if (stHar.Baslik.BelgeTipi.teslimEden == 2)
                    if (stHar.Baslik.teslimedenpersid == null) throw new MyException("Teslim eden personel girilmemiş.", -48);

                // Document types that show invoice fields (faturaGoster 2) need an invoice series,
                // number and date.
                if (s1Er.faturaGoster == 2)
                {
                    if (stHar.Baslik.faturaseri == null) throw new MyException("Fatura Seri girilmemiş.", -49);
                    // A missing invoice number is allowed only when kaynaktipid is set and
                    // non-zero, or when the type is integrated, the header's extdurumid is 10 and
                    // the type is a company document. Example: entegrasyon 1, extdurumid 10 and
                    // sirketBelgesi 1 allow a missing number. The same case with extdurumid 5 is
                    // refused.
                    if ((stHar.Baslik.faturano == null) && (s1Er.entegrasyon == 0 || stHar.Baslik.extdurumid != 10 || s1Er.sirketBelgesi == 0) && (stHar.Baslik.kaynaktipid == null || stHar.Baslik.kaynaktipid == 0))
                        throw new MyException("Fatura No Girilmemiş.", -50);
                    if (stHar.Baslik.faturatarihi == null) throw new MyException("Fatura Tarihi Girilmemiş.", -51);

                }
            }


            if (stHar.dbIslem == DBIslemKodu.Added)
            {
                // The new header id is taken here, before the duplicate check below, which
                // excludes the document's own id. StstokHarBilgiSakla then uses this id for the
                // new header row.
                stHar.Baslik.ststokharbaslikid = MyDBUtils.SeqAl("st_stok_har_baslik_seq", pgConn);
            }

            if ((stHar.IslemKodu == StStokHarIslemKodlari.Guncelle || stHar.IslemKodu == StStokHarIslemKodlari.YeniKayit || stHar.IslemKodu == StStokHarIslemKodlari.DorlariaImport)
                && stHar.Baslik.faturano != null && stHar.Baslik.faturatarihi != null && stHar.Baslik.hesapid != null
                )
            {
                //Aynı yılda aynı belgetipi ile faturano, hesapid ile girilmis stok fisi olmamasi
                int faturaYil = ((DateTime)stHar.Baslik.faturatarihi).Year;
                // For invoice year N the range is from N-01-01 up to but not including
                // (N+1)-01-01. The year is read in the C# program, and the bounds are written as
                // text into the SQL.
                string yearClause = string.Format(" faturatarihi >= '{0}-01-01' and faturatarihi < '{1}-01-01'", faturaYil, faturaYil + 1);

                // A match is another header of the same document type with the same invoice number
                // and account in the same year. Any such row rejects the save.
                if (MyDBUtils.GetAsTable(string.Format(@"SELECT 1 FROM st_stok_har_baslik 
                                                        where faturano = {0} 
                                                        and hesapid = {1} 
                                                        and ststokharbaslikid <> {2} 
                                                        AND belgetipid = {3} 
                                                        and {4}",
                                stHar.Baslik.faturano, stHar.Baslik.hesapid, stHar.Baslik.ststokharbaslikid, s1Er.belgeTipId, yearClause), pgConn).Rows.Count > 0)
                {
                    throw new MyException("İlgili cari için bu fatura daha önce kesilmiş! Lütfen kontrol ediniz", -51);
                }
            }
            if (stHar.dbIslem == DBIslemKodu.Added)
            {
                // Audit time comes from the database clock. New documents get the creation fields
                // and modified ones the change fields. Other states, such as Unchanged, set
                // neither.
                stHar.Baslik.aczaman = MyDBUtils.GetDbDateTime(pgConn);
                stHar.Baslik.acuserkodu = stHar.IslemUserKodu;
            }
            else if (stHar.dbIslem == DBIslemKodu.Modified)
            {
                stHar.Baslik.degzaman = MyDBUtils.GetDbDateTime(pgConn);
                stHar.Baslik.deguserkodu = stHar.IslemUserKodu;
            }

            MeldeVik.muhasebe.Hesap hesap = null;
            // When the type affects the current account, the header must point either to a current
            // account, which clears kasaid, or to a cash box, which clears hesapkartkodu. Any
            // other account type is refused.
            if (s1Er.cariBorcAlacak != 0)
            {
                if (stHar.Baslik.muhHesapTipi == HesapTipleri.cari)
                {
                    if (stHar.Baslik.hesapkartkodu == null || stHar.Baslik.hesapid == null)
                        throw new MyException("Alıcı/Satıcı Hesabını Giriniz.", -54);
                    stHar.Baslik.kasaid = null;
                }
                else if (stHar.Baslik.muhHesapTipi == HesapTipleri.kasa)
                {
                    if (stHar.Baslik.kasaid == null || stHar.Baslik.kasaid == null)
                        throw new MyException("Kasa Hesabını Giriniz.", -55);
                    stHar.Baslik.hesapkartkodu = null;
                }
                else throw new MyException("Hesap doğrulanamadı.", -56);
            }
            else
            {
                // Document types that do not affect the current account drop every account link.
                stHar.Baslik.hesapid = null;
                stHar.Baslik.hesapkartkodu = null;
                stHar.Baslik.kasaid = null;
            }

            if (stHar.Baslik.hesapid != null)
            {
                // The header's company is taken from the account. Outside the MVC application it
                // must also equal the invoice company selected in the application.
                hesap = CariUtils.HesapBilgiAl(stHar.Baslik.hesapid.Value, pgConn);
                if (hesap.sirket <= 0)
                    throw new prj1.utils.MyException("Cari Hesap için şirket Tanımlanmamış.", -56);
                if (!Genel.MVCApp && Genel.GenelStatic.SeciliFaturaSirket != hesap.sirket)
                    throw new prj1.utils.MyException("Cari Hesap için şirket Tanımlanmamış.", -57);

                stHar.Baslik.sirket = hesap.sirket;
            }
            else
            {
                // Without an account the header has no company. Integrated document types then
                // fail the check below.
                stHar.Baslik.sirket = null;
            }


            //sirket degistimi
            bool sirketDegistimi = false;
            // A company that differs from the Orjinal snapshot means every line must be rewritten
            // with the new company. For this reason stHar.Orjinal.Baslik must not be null here.
            if (!sirketDegistimi) sirketDegistimi = stHar.Baslik.sirket != stHar.Orjinal.Baslik.sirket;

            if (stHar.Baslik.BelgeTipi.entegrasyon != 0)
            {
                if (stHar.Baslik.sirket == null)
                {
                    throw new prj1.utils.MyException("Hesabın bağlı olduğu şirket tesbit edilemedi.", -57);
                }
            }

            if (s1Er.entegrasyon == 1)
            {
                // A due date is filled in only when it is missing on an integrated invoice type
                // that shows invoice fields and is not a Dorlaria import. Customer accounts take the
                // payment-plan days, for example 30 days after 10 March gives 9 April. Other
                // accounts get a zero-day term that falls on the invoice date.
                if (stHar.Baslik.vadetarihi == null && s1Er.faturaGoster == 2 && stHar.IslemKodu != StStokHarIslemKodlari.DorlariaImport)
                {
                    if (stHar.Baslik.muhHesapTipi == HesapTipleri.cari && hesap != null)
                    {
                        DateTime fatTar = Convert.ToDateTime(stHar.Baslik.faturatarihi);
                        int? vadgun = MeldeVik.dorlaria.DorlariaUtils.GetDorlariaOdemePlaniGun(stHar.Baslik.sirket.Value, hesap.muhaebeKodu, pgConn);

                        if (vadgun != null)
                        {
                            stHar.Baslik.vadegun = vadgun;
                            // If GetDorlariaOdemePlaniGun returns null, both the due days and the due
                            // date stay null.
                            stHar.Baslik.vadetarihi = fatTar.AddDays(vadgun.Value);
                        }

                    }
                    else
                    {
                        stHar.Baslik.vadegun = 0;
                        stHar.Baslik.vadetarihi = stHar.Baslik.faturatarihi;
                    }
                }
            }


            // The count includes lines marked Deleted. A document whose lines are all being
            // deleted still passes this check.
            if (stHar.Hareketler == null || stHar.Hareketler.Count == 0)
            {
                throw new prj1.utils.MyException("Detay Bilgileri Bulunamadı.", -59);
            }
            foreach (StStokHar s2Row in stHar.Hareketler)
            {
                if (s2Row.dbIslem != DBIslemKodu.Deleted)
                {

                    // A company change forces unchanged lines to Modified, so the save loop writes
                    // their new sirket value.
                    if (s2Row.dbIslem == DBIslemKodu.Unchanged && sirketDegistimi) s2Row.dbIslem = DBIslemKodu.Modified;


                    // Each line's amounts are recalculated before the checks below read them.
                    s2Row.SatirHesapla();

                    // Line type 1 is a stock line and needs ststokid. Type 2 is a service line and
                    // needs hizmetid.
                    if (s2Row.satirtipi == 1)
                    {
                        if (s2Row.ststokid == null) throw new prj1.utils.MyException("Stok Kodu girilmemiş.", -60);
                    }
                    if (s2Row.satirtipi == 2)
                    {
                        if (s2Row.hizmetid == null) throw new prj1.utils.MyException("Hizmet Kodu girilmemiş.", -61);
                    }


                    // The line's company is made to follow the header's: set to the header value
                    // when that is not null, and cleared when the header has none.
                    if (stHar.Baslik.sirket != null && (s2Row.sirket == null || s2Row.sirket != stHar.Baslik.sirket))
                    {
                        s2Row.sirket = stHar.Baslik.sirket;
                    }
                    else if (stHar.Baslik.sirket == null && s2Row.sirket != null)
                    {
                        s2Row.sirket = null;
                    }


                    // girisCikis 1 is an incoming movement: it needs a non-zero incoming quantity,
                    // and a positive outgoing quantity is reset to 0. Type 2 needs an outgoing
                    // quantity. Type 3 needs an outgoing quantity and copies it into the incoming
                    // one. For example, out 5 and in 3 become in 5.
                    if (s1Er.girisCikis == 1)
                    {
                        if (s2Row.girismiktar == 0) throw new prj1.utils.MyException("Giriş miktarı beliirtilmemiş.", -62);
                        if (s2Row.cikismiktar > 0) s2Row.cikismiktar = 0;
                    }
                    else if (s1Er.girisCikis == 2)
                    {
                        if (s2Row.cikismiktar == 0) throw new prj1.utils.MyException("Çıkış miktarı beliirtilmemiş.", -63);
                    }
                    else if (s1Er.girisCikis == 3)
                    {
                        if (s2Row.cikismiktar == 0) throw new prj1.utils.MyException("Miktar belirtilemmiş.", -64);
                        if (s2Row.girismiktar != s2Row.cikismiktar) s2Row.girismiktar = s2Row.cikismiktar;
                    }

                    // Only the rates 0, 0.01, 0.08 and 0.18 pass. A null rate also fails, because
                    // each lifted != comparison with null is true. For example, 0.20 is refused.
                    if (s2Row.kdvorani != 0 && s2Row.kdvorani != 0.01M && s2Row.kdvorani != 0.08M && s2Row.kdvorani != 0.18M)
                    {
                        throw new prj1.utils.MyException("KDV oranını girilmemiş.", -65);
                    }



                }
            }

            // Reaching this line means every check passed and the model is ready to save.
            return 0;
        }
    }
}
