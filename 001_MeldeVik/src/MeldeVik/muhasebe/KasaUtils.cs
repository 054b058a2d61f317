/*
 * Reads cash boxes (kasalar) and their permissions from the local database. KasaBilgiAl loads a
 * cash box by id, while HesapBilgiYukle and HesapBilgiAl work with CariUtils.HesapBilgiAl, which
 * calls the former for kasa rows and whose result the latter casts to KasaHesap. GetKasaBelgeYetki
 * folds a user's permission rows for one cash box and document type into a KasaYetki, and
 * GetAktifKasaDegYetkiliSql only builds SQL text for the caller to run.
 */
using Npgsql;
using prj1;
using prj1.utils;
using System;
using System.Collections.Generic;
using System.Data;

namespace MeldeVik.muhasebe
{
    public class KasaUtils
    {
        public class Kasa
        {
            private List<KasaHesap> kasaHesaplari;
            public int? AltBolgeId { get; set; }
            public int Aktif { get; set; }
            public int KasaId { get; set; }
            public string KasaAdi { get; set; }
            public string Aciklama { get; set; }
        }

        public class KasaHesap : Hesap
        {
            private Kasa kasa;
            public Kasa Kasa { get => kasa; set => kasa = value; }

            /// <summary>
            /// Fixes HesapTipi to kasa, so LandatraHesapTipi gives 4 and KartKodu returns kasaId.
            /// </summary>
            public KasaHesap():base()
            {
                this.HesapTipi= prj1.utils.Sabitler.Muhasebe.HesapTipleri.kasa;
            }

            public override int HesapId { get => hesapId; set => hesapId = value; }
            /// <summary>
            /// Wraps the base kasaId field, which is what KartKodu reports.
            /// </summary>
            public int KasaId { get => kasaId; set => kasaId = value; }
        }

        public static Kasa KasaBilgiAl(int KasaId, NpgsqlConnection conn)
        {
            DataTable dt = MyDBUtils.GetAsTable(String.Format(@"SELECT kasaid, kasaadi, altbolgeid, kasatipi, aciklama, aktif, acuserkodu, 
                            deguserkodu, aczaman, degzaman, kasaeldenodemelimit, kasaeldenodemekatsayi
                            FROM kasalar where kasaid = {0}", Convert.ToString(KasaId)), conn);

            // An unknown id gives null rather than an empty Kasa.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow r = null;
            r = dt.Rows[0];

            // A NULL altbolgeid becomes a null AltBolgeId instead of 0.
            Kasa kasa = new Kasa()
            {
                KasaId = Convert.ToInt32(r["kasaid"]),
                KasaAdi = Convert.ToString(r["kasaadi"]),
                Aciklama= Convert.ToString(r["aciklama"]),
                AltBolgeId = (!Convert.IsDBNull(r["altbolgeid"]) ? Convert.ToInt32(r["altbolgeid"]) : (int?)null),
            };

            kasa.Aktif = MyFunctions.TamSayiOlarak(r["aktif"]);
            return kasa;
        }

        /// <summary>
        /// Reads only kasaid and kasaadi from the joined row built by CariUtils.HesapBilgiAl,
        /// storing the name in hesapKartAdi; HesapId, sirket and the other shared fields are filled
        /// by that caller afterwards.
        /// </summary>
        public static KasaHesap HesapBilgiYukle(DataRow r)
        {
            KasaHesap hesap = new KasaHesap()
            {
                KasaId = Convert.ToInt32(r["kasaid"]),
                hesapKartAdi = Convert.ToString(r["kasaadi"])
            };
            return hesap;
        }

        public static KasaHesap HesapBilgiAl(int HesapId, NpgsqlConnection conn)
        {
            // A null result passes through the cast as null, but an account of another kind makes
            // the cast throw InvalidCastException.
            return (KasaHesap)CariUtils.HesapBilgiAl(HesapId, conn);
        }

        public static KasaYetki GetKasaBelgeYetki(int kasaId, int belgeTipId, string userKodu, NpgsqlConnection conn)
        {
            // Each permission is the maximum over the user's rows for this cash box and document
            // type, so one row with duzenle 1 and another with 0 give Duzenle 1; document types
            // without kasayetkikontrol = 1 yield no row.
            DataTable dt = MyDBUtils.GetAsTable(String.Format(@"select b.belgetipid, kasayetkikontrol, y.kasaid,  
                max(y.oku) oku, max(y.duzenle) duzenle, 
                max(y.ekle) as ekle, max(y.sil) sil, 
                max(y.onay1) onay1, max(y.onay2) onay2,max(y.onay3) onay3,max(y.onay4) onay4, max(y.talepsizkayit) talepsizkayit
          from belge_tipleri b
          inner join guven_kasalar_yetki y on y.belgetipid = b.belgetipid          
           where Y.userkodu = {0}
          -- AND (ekrantipi = 1) and aktif = 1 
          -- and kaynaktipi is null 
            and b.kasayetkikontrol = 1                
            and y.kasaid = {1}
            and b.belgetipid = {2}
          GROUP BY b.belgetipid, y.kasaid, kasayetkikontrol
                        ", MyFunctions.SQLEscapeText(userKodu), kasaId, belgeTipId), conn);

            // With no row every permission stays 0: the constructor zeros four and the rest are 0
            // by default.
            KasaYetki y = new KasaYetki();
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                y.Oku = MyFunctions.TamSayiOlarak(dr["oku"]);
                y.Duzenle = MyFunctions.TamSayiOlarak(dr["duzenle"]);
                y.Ekle = MyFunctions.TamSayiOlarak(dr["ekle"]);
                y.Sil = MyFunctions.TamSayiOlarak(dr["sil"]);
                y.Onay1 = MyFunctions.TamSayiOlarak(dr["onay1"]);
                y.Onay2 = MyFunctions.TamSayiOlarak(dr["onay2"]);
                y.Onay3 = MyFunctions.TamSayiOlarak(dr["onay3"]);
                y.Onay4 = MyFunctions.TamSayiOlarak(dr["onay4"]);
                y.TalepsizKayit = MyFunctions.TamSayiOlarak(dr["talepsizkayit"]);
            }

            return y;
        }
        public class KasaYetki
        {
            public int Oku { get; set; }
            public int Ekle { get; set; }
            public int Duzenle { get; set; }
            public int Sil { get; set; }
            public int Onay1 { get; set; }
            public int Onay2 { get; set; }
            public int Onay3 { get; set; }
            public int Onay4 { get; set; }
            public int TalepsizKayit { get; set; }
            public KasaYetki()
            {
                Oku = Ekle = Duzenle = Sil = 0;
            }
        }

        public static string GetAktifKasaDegYetkiliSql(string userkodu, int belgeTipId)
        {
            string sql;
            // A belgeTipId of 0 or below drops the document-type filter, so a cash box qualifies
            // when the user may edit it for any document type.
            if (belgeTipId > 0)
            {
                sql = $@"select kasaid
                                from guven_kasalar_yetki y 
	                            where y.userkodu = {MyFunctions.SQLEscapeText(userkodu)}
                                and y.belgetipid = {belgeTipId}
                                group by kasaid
                                having max(y.duzenle) = 1";
            }
            else
            {
                sql = $@"select kasaid
                                from guven_kasalar_yetki y 
	                            where y.userkodu = {MyFunctions.SQLEscapeText(userkodu)}
                                group by kasaid
                                having max(y.duzenle) = 1";
            }

            return sql;
        }
    }

}
