/*
 * Models a stock movement document as a header plus a list of lines, wrapped in an StStokHarBilgi
 * that also carries the operation code, data source and user code. Validate on the wrapper calls
 * Hesapla on the header, which runs SatirHesapla on every line and then sums the lines' amounts
 * into the header totals. The header and each line hold a back-reference to the wrapper.
 * SatirHesapla reads the header's document type, currency, exchange rate and withholding
 * definition through that reference, so the links and those header fields must be set before
 * calculating. A line can also look up its accounting code in PostgreSQL through Npgsql.
 */
using MeldeVik.utils;
using prj1;
using static prj1.utils.Sabitler;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MeldeVik.stok
{
    /// <summary>
    /// Container class whose nested enums and classes form the stock movement model; it holds no
    /// state of its own.
    /// </summary>
    public class StokHarModels
    {
        public enum StStokHarBilgiKaynakTipleri
        {
            Tanimsiz = 0,
            VeriTabani = 1,
            Dorlaria = 2
        }

        /// <summary>
        /// Operation requested for the whole document; the dbIslem property of StStokHarBilgi turns
        /// it into a DBIslemKodu.
        /// </summary>
        public enum StStokHarIslemKodlari
        {
            Tanimsiz = 0,
            YeniKayit = 1,
            Guncelle = 2,
            Sil = 4,
            DorlariaImport = 5
        }

        /// <summary>
        /// The numeric values 1, 2, 4, 8 and 16 are the same as those of System.Data.DataRowState
        /// for the same names.
        /// </summary>
        public enum DBIslemKodu
        {
            Detached = 1,
            Unchanged = 2,
            Added = 4,
            Deleted = 8,
            Modified = 16
        }

        /// <summary>
        /// Wrapper that ties one header to its lines and records the requested operation, the
        /// source and the acting user.
        /// </summary>
        [Serializable]
        public class StStokHarBilgi
        {

            #region Properties
            private StStokHarBaslik baslik;
            public StStokHarBaslik Baslik
            {
                get { return (baslik); }
                set { baslik = value; }
            }

            /// <summary>
            /// Returns true only when every line has satirtipi 2 and false at the first line that
            /// doesn't. An empty list gives true, and a null Hareketler makes the foreach throw
            /// NullReferenceException.
            /// </summary>
            public bool HizmetFaturasimi()
            {
                foreach (var item in hareketler)
                {
                    if (item.satirtipi != 2)
                        return false;
                }

                return true;
            }

            private List<StStokHar> hareketler;
            public List<StStokHar> Hareketler
            {
                get { return (hareketler); }
                set { hareketler = value; }
            }

            private StStokHarIslemKodlari islemKodu;
            public StStokHarIslemKodlari IslemKodu
            {
                get { return (islemKodu); }
                set { islemKodu = value; }
            }

            /// <summary>
            /// Derived on each read from IslemKodu: YeniKayit and DorlariaImport give Added,
            /// Guncelle gives Modified, and every other code, Sil and Tanimsiz included, gives
            /// Unchanged.
            /// </summary>
            public DBIslemKodu dbIslem
            {
                get
                {
                    if(islemKodu == StStokHarIslemKodlari.YeniKayit || islemKodu == StStokHarIslemKodlari.DorlariaImport)
                    {
                        return DBIslemKodu.Added;
                    }else if(islemKodu == StStokHarIslemKodlari.Guncelle)
                    {
                        return DBIslemKodu.Modified;
                    }
                    return DBIslemKodu.Unchanged;
                }
            }

            private StStokHarBilgiKaynakTipleri kaynak;
            public StStokHarBilgiKaynakTipleri Kaynak
            {
                get { return (kaynak); }
                set { kaynak = value; }
            }

            private string islemUserKodu;
            public string IslemUserKodu
            {
                get { return islemUserKodu; }
                set { islemUserKodu = value; }
            }
            #endregion

            public StokHarModels.StStokHarBilgi Orjinal;

            public StStokHarBilgi()
            {
            }

            /// <summary>
            /// Recalculates every line and the header totals through Baslik.Hesapla and returns 0
            /// in every case. Baslik must not be null, and Baslik.stStokHarBilgi must point back to
            /// this object, because Hesapla reaches the lines through it.
            /// </summary>
            public int Validate()
            {
                Baslik.Hesapla();
                return 0;
            }
        }

        /// <summary>
        /// Document header: it identifies the document and holds the totals that Hesapla writes
        /// from the lines.
        /// </summary>
        [Serializable]
        public class StStokHarBaslik : ICloneable
        {
            #region Properties
            /// <summary>
            /// SatirHesapla reads BelgeTipi.girisCikis from this value to choose between each
            /// line's incoming and outgoing quantity.
            /// </summary>
            public MeldeVik.utils.BelgeUtils.BelgeTipleri BelgeTipi { get; set; }

            /// <summary>
            /// Back-reference that Hesapla uses to reach the lines; the parameterless constructor
            /// leaves it null.
            /// </summary>
            public StStokHarBilgi stStokHarBilgi { get; set; }
            
            public int ststokharbaslikid { get; set; }
            public string aciklama { get; set; }
            public string acuserkodu { get; set; }
            public DateTime? aczaman { get; set; }
            public string adres { get; set; }
            public int? adresid { get; set; }
            public long? belgeno { get; set; }
            public string belgeseri { get; set; }
            public DateTime? belgetarihi { get; set; }
            public int belgetipid { get; set; }
            public int? carigrupindid { get; set; }
            public int? cikisstdepoid { get; set; }
            public string deguserkodu { get; set; }
            public DateTime? degzaman { get; set; }
            public string donem { get; set; }
            public decimal? dovizkuru { get; set; }
            public int? ekrantipi { get; set; }
            public int? evrakno { get; set; }
            public int? faturagirisno { get; set; }
            public string faturagirisseri { get; set; }
            public long? faturano { get; set; }
            public string faturaseri { get; set; }
            public DateTime? faturatarihi { get; set; }
            public int? hesapid { get; set; }
            public int? hesapkartkodu { get; set; }
            public int? kasaid { get; set; }
            public int? iptalststokharbaslikid { get; set; }
            public DateTime islemzamani { get; set; }
            public int? modulid { get; set; }
            public string parabirimi { get; set; }
            public int? sirket { get; set; }
            public int? teslimalanpersid { get; set; }
            public int? teslimedenpersid { get; set; }
            public decimal? toparatoplam { get; set; }
            public decimal? toparatoplamtl { get; set; }
            public decimal? topkdv { get; set; }
            public decimal? topkdvtl { get; set; }
            public decimal? topotv { get; set; }
            public decimal? topotvtl { get; set; }
            public decimal? toptutar { get; set; }
            public decimal? toptutartl { get; set; }
            public DateTime? vadetarihi { get; set; }
            public decimal? toptevkifat { get; set; }
            public decimal? toptevkifattl { get; set; }
            public int? sttevkifattanimid { get; set; }
            public int? vadegun { get; set; }
            public string muhasebekodu { get; set; }
            public int? extid { get; set; }
            public int? extdurumid { get; set; }
            public int? kaynaktipid { get; set; }
            public string ebelgeno { get; set; }
            public int? alsatbirimid { get; set; }
            public string onay1userkodu { get; set; }
            public DateTime? onay1zaman { get; set; }
            public string onay2userkodu { get; set; }
            public DateTime? onay2zaman { get; set; }
            public string onay3userkodu { get; set; }
            public DateTime? onay3zaman { get; set; }
            public string onay4userkodu { get; set; }
            public DateTime? onay4zaman { get; set; }
            public int? ebelgecinsi { get; set; }
            public prj1.utils.Sabitler.Muhasebe.HesapTipleri muhHesapTipi { get; set; }
            #endregion
            public StStokHarBaslik() { }

            public StStokHarBaslik(StStokHarBilgi stokHarBilgi)
            {
                stStokHarBilgi = stokHarBilgi;
            }

            /// <summary>
            /// Runs SatirHesapla on each line first, so every line's derived amounts are fresh, and
            /// then writes each header total as the sum of one line field. For example, lines with
            /// aratoplambaslik 100 and 50 give toparatoplam 150. Each compare-then-assign step ends
            /// with the total equal to the sum, null totals included. Every Sum calls .Value, so
            /// one line with a null in a summed field throws InvalidOperationException. An empty
            /// list sets every total to 0. The method returns 0 in every case.
            /// </summary>
            public int Hesapla()
            {
                decimal toplam;
                toparatoplam = 0;
                // Must come before the sums below, which read the fields this call writes on each
                // line.
                stStokHarBilgi.Hareketler.ForEach(h => h.SatirHesapla());

                toplam = stStokHarBilgi.Hareketler.Sum(h => h.aratoplambaslik.Value);
                if (toparatoplam != toplam)
                    toparatoplam = toplam;
                toplam = stStokHarBilgi.Hareketler.Sum(h => h.aratoplamtl.Value);
                if (toparatoplamtl != toplam)
                    toparatoplamtl = toplam;

                toplam = stStokHarBilgi.Hareketler.Sum(h => h.kdvbaslik.Value);
                if (topkdv != toplam)
                    topkdv = toplam;
                toplam = stStokHarBilgi.Hareketler.Sum(h => h.otvbaslik.Value);
                if (topotv != toplam)
                    topotv = toplam;

                toplam = stStokHarBilgi.Hareketler.Sum(h => h.kdvtl.Value);
                if (topkdvtl != toplam)
                    topkdvtl = toplam;
                toplam = stStokHarBilgi.Hareketler.Sum(h => h.otvtl.Value);
                if (topotvtl != toplam)
                    topotvtl = toplam;

                toplam = stStokHarBilgi.Hareketler.Sum(h => h.tevkifatbaslik.Value);
                if (toptevkifat != toplam)
                    toptevkifat = toplam;
                toplam = stStokHarBilgi.Hareketler.Sum(h => h.tevkifattl.Value);
                if (toptevkifattl != toplam)
                    toptevkifattl = toplam;

                toplam = stStokHarBilgi.Hareketler.Sum(h => h.tutarbaslik.Value);
                if (toptutar != toplam)
                    toptutar = toplam;
                toplam = stStokHarBilgi.Hareketler.Sum(h => h.tutartl.Value);
                if (toptutartl != toplam)
                    toptutartl = toplam;

                return 0;
            }

            /// <summary>
            /// MemberwiseClone makes a shallow copy, so the copy shares the same stStokHarBilgi
            /// wrapper and, through it, the same lines.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        /// <summary>
        /// One line of the document: quantities, price, tax and withholding amounts in the line
        /// currency, in TL and in header currency, plus links to stock, service, depot and cost
        /// centres.
        /// </summary>
        [Serializable]
        public class StStokHar : ICloneable
        {
            #region Properties
            public StStokHarBilgi stStokHarBilgi { get; set; }
            public int ststokharid { get; set; }
            public string aciklama { get; set; }
            public string acuserkodu { get; set; }
            public DateTime? aczaman { get; set; }
            public int? aracid { get; set; }
            public int? aracmasrafmid { get; set; }
            public decimal? aratoplam { get; set; }
            public decimal? aratoplambaslik { get; set; }
            public decimal? aratoplambasliktl { get; set; }
            public decimal? aratoplamtl { get; set; }
            public int? bagliaracid { get; set; }
            public decimal? birimfiyat { get; set; }
            public int? birimid { get; set; }
            public decimal? cikismiktar { get; set; }
            public int? cikisstdepoadresid { get; set; }
            public int? cikisstdepoid { get; set; }
            public string deguserkodu { get; set; }
            public DateTime? degzaman { get; set; }
            public string demirbasno { get; set; }
            public string donem { get; set; }
            public decimal? dovizkuru { get; set; }
            public int? gidertipi { get; set; }
            public decimal? girismiktar { get; set; }
            public int? girisstdepoadresid { get; set; }
            public int? girisstdepoid { get; set; }
            public int? girisststokharid { get; set; }
            public int? hesapkartkodugider { get; set; }
            public int? hizmetid { get; set; }
            public int? iptalststokharid { get; set; }
            public decimal? isk_orani { get; set; }
            public decimal? isk_suzbirimfiyat { get; set; }
            public decimal? isk_tutari { get; set; }
            public int? isletmegiderid { get; set; }
            public decimal? kalan { get; set; }
            public int? karmerkezid { get; set; }
            public decimal? kdv { get; set; }
            public decimal? kdvbaslik { get; set; }
            public decimal? kdvorani { get; set; }
            public decimal? kdvtl { get; set; }
            public int? masrafbolgeid { get; set; }
            public int? masrafmid { get; set; }
            public decimal? otv { get; set; }
            public decimal? otvbaslik { get; set; }
            public decimal? otvorani { get; set; }
            public decimal? otvtl { get; set; }
            public string parabirimi { get; set; }
            public int? personelid { get; set; }
            public int satirno { get; set; }
            /// <summary>
            /// HizmetFaturasimi checks this value against 2.
            /// </summary>
            public int satirtipi { get; set; }
            public string serino { get; set; }
            public int? sirket { get; set; }
            public int? stdepoadresid { get; set; }
            public int ststokharbaslikid { get; set; }
            public int? ststokid { get; set; }
            public int? tsservisid { get; set; }
            public decimal? tutar { get; set; }
            public decimal? tutarbaslik { get; set; }
            public decimal? tutarpb2 { get; set; }
            public decimal? tutartl { get; set; }
            public string urunserino { get; set; }
            public int? urunststokid { get; set; }
            public int yatirim { get; set; }
            public int zimmet { get; set; }
            public string hizmetKodu { get; set; }
            public string stokkodu { get; set; }
            public string stokmuhasebekodu { get; set; }
            public decimal? tevkifat { get; set; }
            public decimal? tevkifattl { get; set; }
            public decimal? tevkifatbaslik { get; set; }
            public int? tevkifatmhhesaptanimid { get; set; }
            /// <summary>
            /// Unlike the wrapper's computed dbIslem, this is a plain settable value on each line.
            /// </summary>
            public DBIslemKodu dbIslem { get; set; }
            #endregion

            public StStokHar() { }

            public StStokHar(StStokHarBilgi stokHarBilgi)
            {
                stStokHarBilgi = stokHarBilgi;
            }

            /// <summary>
            /// Runs a parameterised query on the given connection and returns every row in a new
            /// DataTable. The command and the adapter are disposed here, and the connection is left
            /// to the caller.
            /// </summary>
            private static DataTable SorguSonucu(string sql, Npgsql.NpgsqlConnection conn, params Npgsql.NpgsqlParameter[] parametreler)
            {
                DataTable dt = new DataTable();
                using (var cmd = new Npgsql.NpgsqlCommand(sql, conn))
                {
                    cmd.Parameters.AddRange(parametreler);
                    using (var da = new Npgsql.NpgsqlDataAdapter(cmd))
                    {
                        da.Fill(dt);
                    }
                }
                return dt;
            }

            /// <summary>
            /// Returns the accounting code for this line's hizmetid, taken from the first row
            /// found. It first looks for hiz_kod in dorlaria.dorlaria_hizmet_hesaplari for the
            /// given sirket. If that finds no row, it falls back to hizmetkodu in hizmetler, and if
            /// both are empty it returns null. A null conn is replaced by one from
            /// GenelStatic.myDBUtils.GetConn().
            /// </summary>
            public string DorlariaMuhasebeKodu(int sirket, Npgsql.NpgsqlConnection conn)
            {
                if (conn == null)
                    conn = prj1.utils.Genel.GenelStatic.myDBUtils.GetConn();

                DataTable dt = SorguSonucu(@"select hiz_kod from                                 
                    dorlaria.dorlaria_hizmet_hesaplari  h
                    where h.sirket = @sirket
                    and hizmetid = @hizmetid", conn,
                    new Npgsql.NpgsqlParameter("sirket", sirket),
                    new Npgsql.NpgsqlParameter("hizmetid", (object)hizmetid ?? DBNull.Value));

                if (dt.Rows.Count == 0)
                {
                    DataTable adt = SorguSonucu(@"SELECT hizmetkodu from hizmetler 
                        where hizmetid = @hizmetid", conn,
                        new Npgsql.NpgsqlParameter("hizmetid", (object)hizmetid ?? DBNull.Value));

                    if(adt.Rows.Count > 0)
                    {
                        return Convert.ToString(adt.Rows[0][0]);
                    }
                    return null;
                }

                return Convert.ToString(dt.Rows[0][0]);
            }

            /// <summary>
            /// Recomputes every derived amount of this line in line currency, in TL and in header
            /// currency, and copies the header's currency, rate and withholding definition onto the
            /// line. kdv and otv are not computed from their rates here; their current values are
            /// only rounded, so they must already be set. ST_TUTAR_KESIR gives the number of
            /// decimal places for every rounding.
            /// </summary>
            public void SatirHesapla()
            {
                int dk = 1;
                decimal miktar;
                // A girisCikis of 1 selects girismiktar, and any other value selects cikismiktar.
                // The chosen quantity must not be null, since .Value throws on null.
                if (stStokHarBilgi.Baslik.BelgeTipi.girisCikis == 1)
                    miktar = girismiktar.Value;
                else
                    miktar = cikismiktar.Value;

                // A zero unit price or a zero quantity zeroes every amount in all three currencies
                // and skips the tax and withholding steps.
                if ((birimfiyat == 0) ||
                 (miktar == 0))
                {
                    aratoplam = 0;
                    aratoplamtl = 0;
                    aratoplambaslik = 0;
                    tutar = 0;
                    tutartl = 0;
                    tutarbaslik = 0;
                    kdv = 0;
                    kdvtl = 0;
                    kdvbaslik = 0;
                    otv = 0;
                    otvtl = 0;
                    otvbaslik = 0;
                    tevkifat = 0;
                    tevkifattl = 0;
                    tevkifatbaslik = 0;
                }
                else
                {
                    // The line always takes the header's withholding definition, so a per-line
                    // value is overwritten before the calculation.
                    if (tevkifatmhhesaptanimid != stStokHarBilgi.Baslik.sttevkifattanimid)
                        tevkifatmhhesaptanimid =  stStokHarBilgi.Baslik.sttevkifattanimid;

                    // Worked example: birimfiyat 12.5 and miktar 4 give aratoplam 50.
                    aratoplam = Math.Round(birimfiyat.Value * miktar, StokHarUtils.ST_TUTAR_KESIR);

                    kdv = Math.Round(kdv.Value, StokHarUtils.ST_TUTAR_KESIR);
                    otv = Math.Round(otv.Value, StokHarUtils.ST_TUTAR_KESIR);

                    // A null or 0 definition means no withholding. Otherwise the rate is read from
                    // the table returned by StokHarUtils.getTevkifatHash, keyed by the definition
                    // id, and applied to kdv. For example, kdv 10 at a rate of 0.5 gives tevkifat
                    // 5.
                    if ((tevkifatmhhesaptanimid ?? 0) == 0)
                    {
                        tevkifat = 0;
                    }
                    else
                    {
                        decimal teorani = (decimal)StokHarUtils.getTevkifatHash(null)[tevkifatmhhesaptanimid];
                        tevkifat = Math.Round(kdv.Value * teorani, StokHarUtils.ST_TUTAR_KESIR);
                    }

                    // Line total is net plus taxes minus withholding. Continuing the example with
                    // otv 0: 50 + 10 + 0 - 5 = 55.
                    tutar = aratoplam + kdv + otv - tevkifat;
                }
                // This rounding runs on both branches, so the amounts have the same number of
                // decimals whichever branch was taken.
                aratoplam = Math.Round(aratoplam.Value, StokHarUtils.ST_TUTAR_KESIR);
                kdv = Math.Round(kdv.Value, StokHarUtils.ST_TUTAR_KESIR);
                otv = Math.Round(otv.Value, StokHarUtils.ST_TUTAR_KESIR);
                tutar = Math.Round(tutar.Value, StokHarUtils.ST_TUTAR_KESIR);

                // The line's currency and exchange rate are overwritten from the header, so every
                // line ends up in the header's currency.
                if(parabirimi != stStokHarBilgi.Baslik.parabirimi)
                {
                    parabirimi = stStokHarBilgi.Baslik.parabirimi;
                }
                if (stStokHarBilgi.Baslik.dovizkuru != dovizkuru)
                {
                    dovizkuru = stStokHarBilgi.Baslik.dovizkuru;
                }

                // For TL lines the TL amounts are the line amounts unchanged.
                if (parabirimi == "TL")
                {
                    aratoplamtl = aratoplam;
                    kdvtl = kdv;
                    otvtl = otv;
                    tutartl = tutar;
                }
                else
                {
                    dovizkuru = stStokHarBilgi.Baslik.dovizkuru;
                    // A rate of 0 is replaced by dk, which is 1, so the TL amounts equal the line
                    // amounts instead of becoming 0. For example, with rate 30, aratoplam 50 gives
                    // aratoplamtl 1500.
                    if (dovizkuru == 0)
                    {
                        dovizkuru = dk;
                    }

                    aratoplamtl = Math.Round(aratoplam.Value * dovizkuru.Value, StokHarUtils.ST_TUTAR_KESIR);
                    kdvtl = Math.Round(kdv.Value * dovizkuru.Value, StokHarUtils.ST_TUTAR_KESIR);
                    otvtl = Math.Round(otv.Value * dovizkuru.Value, StokHarUtils.ST_TUTAR_KESIR);
                    tutartl = Math.Round(tutar.Value * dovizkuru.Value, StokHarUtils.ST_TUTAR_KESIR);
                }

                // TL withholding is computed again from kdvtl with the same table lookup instead
                // of converting tevkifat, so it is rounded on its own.
                if ((tevkifatmhhesaptanimid ?? 0) == 0)
                {
                    tevkifattl = 0;
                }
                else
                {
                    decimal teorani = (decimal)StokHarUtils.getTevkifatHash(null)[tevkifatmhhesaptanimid];
                    tevkifattl = Math.Round(kdvtl.Value * teorani, StokHarUtils.ST_TUTAR_KESIR);
                }

                // With the line and header in the same currency, the header-currency fields are
                // the rounded line amounts; Hesapla sums these fields into the header totals.
                if (parabirimi == stStokHarBilgi.Baslik.parabirimi)
                {
                    aratoplambaslik = Math.Round(aratoplam.Value, StokHarUtils.ST_TUTAR_KESIR);
                    kdvbaslik = Math.Round(kdv.Value , StokHarUtils.ST_TUTAR_KESIR);
                    otvbaslik = Math.Round(otv.Value, StokHarUtils.ST_TUTAR_KESIR);
                    tutarbaslik = Math.Round(tutar.Value, StokHarUtils.ST_TUTAR_KESIR);
                    tevkifatbaslik = Math.Round(tevkifat.Value, StokHarUtils.ST_TUTAR_KESIR);
                }
                else
                {
                    if(stStokHarBilgi.Baslik.parabirimi == "TL")
                    {
                        aratoplambaslik = aratoplambasliktl;
                        kdvbaslik = kdvtl;
                        otvbaslik = kdvtl;
                        tutarbaslik = kdvtl;
                        tevkifatbaslik = tevkifattl;
                    }
                    else
                    {
                        var bk = dovizkuru.Value / stStokHarBilgi.Baslik.dovizkuru.Value;
                        aratoplambaslik = Math.Round(aratoplam.Value * bk, StokHarUtils.ST_TUTAR_KESIR);
                        kdvbaslik = Math.Round(kdv.Value * bk, StokHarUtils.ST_TUTAR_KESIR);
                        otvbaslik = Math.Round(otv.Value * bk, StokHarUtils.ST_TUTAR_KESIR);
                        tutarbaslik = Math.Round(tutar.Value * bk, StokHarUtils.ST_TUTAR_KESIR);
                        tevkifatbaslik = Math.Round(tevkifat.Value * bk, StokHarUtils.ST_TUTAR_KESIR);
                    }
                }
            }

            /// <summary>
            /// Shallow copy: the clone keeps the same stStokHarBilgi reference as the original.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }
        }
    }
}
