/*
 * Keeps recurring business expenses in step with their payment schedule and reads expense headers
 * into IsletmeGiderBilgi objects. IsletmeOdemeListesiKontrol asks the database function
 * fn_donem_sonraki_donem_bul for each active expense detail's next period. It inserts an unpaid
 * isletme_odemeleri row for that period when none exists yet, so repeated runs do not duplicate
 * payments. IsletmeGiderBilgiAl fetches one isletme_giderleri row and passes it to
 * IsletmeGiderBilgiYukle for mapping.
 */
using System;
using System.Linq;
using prj1.utils;
using System.Data;
using Npgsql;

namespace MeldeVik.utils
{
     public class IsletmeGiderUtils
    {
         /// <summary>
         /// Implicit values run from 0 to 4 in declaration order; IsletmeGiderBilgiYukle casts
         /// isletmegidercinsid straight to this enum, so the order must match those ids.
         /// </summary>
         public enum IsletmeGiderCinsleri
         {
             tanimsiz,
             atolye,
             bina,
             arsa,
             genel
         }
         /// <summary>
         /// Processes every active detail of every active expense, whatever arguments are passed,
         /// and always returns 0. Each detail is handled on its own with its own adapter.
         /// </summary>
         public static int  IsletmeOdemeListesiKontrol(object sender, int IsletmeGiderId) 
         {
             DataTable t_giderdetaylari = Genel.GenelStatic.myDBUtils.GetAsTable("SELECT * FROM isletme_gider_detaylari d, isletme_giderleri g where d.isletmegiderid = g.isletmegiderid and g.aktif = 1 and d.aktif = 1");
             foreach (DataRow drgider in t_giderdetaylari.Rows)
             { 
                 // Nullable schedule fields are passed as SQL null literals. The first two
                 // arguments are the expense's start time and the database's now(), and the last
                 // is the detail id.
                 string zSQL = string.Format( @"
                         SELECT * from fn_donem_sonraki_donem_bul (
                          {0}::timestamp without time zone, 
                          {1}::timestamp without time zone,
                          {2}, --p_zamanbirimid integer,
                          {3}, --p_aralik integer,
                          {4}::time without time zone, --  p_islemsaati time without time zone,
                          {5}, -- p_islemhaftagunu integer,
                          {6}, --p_islemaygunu integer,
                          {7}, --p_islemhaftasi integer,
                          {8}, --p_islemayi integer,
                          {9}  --p_islistesitanimid integer,
                          )", MyFunctions.SQLTarihSaat( Convert.ToDateTime(drgider["baslzamani"]),1, "null" ,0)
                         ,"now()"
                         ,Convert.ToInt32(drgider["tekrarzamanbirimid"])
                         ,Convert.ToInt32(drgider["aralik"])
                         ,Convert.IsDBNull(drgider["islemsaati"]) ? "null" : MyFunctions.EscapeText( Convert.ToString(drgider["islemsaati"]))
                         ,Convert.IsDBNull(drgider["islemhaftagunu"]) ? "null" : Convert.ToString(drgider["islemhaftagunu"])
                         ,Convert.IsDBNull(drgider["islemaygunu"]) ? "null" : Convert.ToString(drgider["islemaygunu"])
                         , Convert.IsDBNull(drgider["islemhaftasi"]) ? "null" : Convert.ToString(drgider["islemhaftasi"])
                         , Convert.IsDBNull(drgider["islemayi"]) ? "null" : Convert.ToString(drgider["islemayi"])
                         , MyFunctions.TamSayiOlarak( drgider["isletmegiderdetayid"] )
                );

                 DataTable t_donem = Genel.GenelStatic.myDBUtils.GetAsTable(zSQL);
                 
                 if (t_donem.Rows.Count > 0)
                 {
                     DataRow dm = t_donem.Rows[0];
                     // A null first column means the function found no next period, so nothing is
                     // written for this detail.
                     if (Convert.IsDBNull(dm[0] ) == false )
                     {
                         DateTime p_tarih = Convert.ToDateTime(dm[0]);
                         string p_donemkodu = Convert.ToString(dm["p_donemkodu"]);
                         int giderodeme_IsletmeGiderId = Convert.ToInt32( drgider["isletmegiderdetayid"]);

                         // The lookup is per detail and period code, which makes the insert below
                         // happen at most once per period.
                         NpgsqlDataAdapter odeme_ad = new NpgsqlDataAdapter(("SELECT * FROM isletme_odemeleri where isletmegiderdetayid = " + giderodeme_IsletmeGiderId + " and donemkodu = " + MyFunctions.EscapeText(p_donemkodu, 1))
                               , Genel.GenelStatic.myDBUtils.GetConn());
                         DataSet odeme_ds = new DataSet();
                         odeme_ad.Fill(odeme_ds);
                         DataTable odemeleri = odeme_ds.Tables[0];
                         // Insert, update and delete commands must be generated before Update is
                         // called; without them the adapter could not write the added row.
                         NpgsqlCommandBuilder odeme_cb = NpgsqlHelper.GetBuilderWithGeneratedCommands(ref odeme_ad);
                         if (odemeleri.Rows.Count == 0)
                         {
                             // The new row copies the expense amounts and currency, with dovizkuru
                             // fixed at 1 and the TL amounts equal to the original amounts; its
                             // key comes from isletme_odemeleri_seq.
                             DataRow newOdemeRow = odemeleri.NewRow();
                             odemeleri.Rows.Add(newOdemeRow);
                             newOdemeRow["isletmegiderdetayid"] = drgider["isletmegiderdetayid"];
                             newOdemeRow["isletmeodemeid"] = Genel.GenelStatic.myDBUtils.seq_al("isletme_odemeleri_seq");
                             newOdemeRow["tarih"] = p_tarih;
                             newOdemeRow["odendi"] = 0;
                             newOdemeRow["aktif"] = 1;
                             newOdemeRow["tutar"] = drgider["tutar"];
                             newOdemeRow["ektutar"] = drgider["ektutar"];
                             newOdemeRow["parabirimi"] = drgider["parabirimi"];
                             newOdemeRow["dovizkuru"] = 1;
                             newOdemeRow["tutartl"] = drgider["tutar"];
                             newOdemeRow["ektutartl"] = drgider["ektutar"];
                             newOdemeRow["donemkodu"] = Convert.ToString(dm["p_donemkodu"]);
                             
                             newOdemeRow.EndEdit();
                         }
                         // When a row already existed nothing was changed, so Update sends no
                         // command.
                         odeme_ad.Update(odemeleri);
                     }
                 }
             }
             return 0;
         }

         /// <summary>
         /// An id of -1 means no expense and returns null, as does finding zero rows or more than
         /// one.
         /// </summary>
         public static IsletmeGiderBilgi IsletmeGiderBilgiAl(int isletmeGiderId, NpgsqlConnection conn, DateTime zaman)
         {
             if (isletmeGiderId == -1) return null;

             DataTable t = prj1.MyDBUtils.GetAsTable(" SELECT * from isletme_giderleri WHERE isletmegiderid = " + Convert.ToString(isletmeGiderId), conn);
             if (t.Rows.Count != 1) return null;
             return IsletmeGiderBilgiYukle(t.Rows[0], conn, zaman);

            
         }

         public  class IsletmeGiderBilgi
         {
             public int isletmeGiderId;
             public string isletmeGiderAdi;
             public string aciklama;
             public IsletmeGiderCinsleri giderCinsi;
             public int aktif;

             public int? masrafmid;
             public int? bolgeid;
             public int? altBolgeId;
             public int? sirket;
         }
         /// <summary>
         /// Maps one isletme_giderleri row; nullable id columns become null instead of throwing.
         /// </summary>
         public static IsletmeGiderBilgi IsletmeGiderBilgiYukle(DataRow row, NpgsqlConnection conn, DateTime? p_zaman)
         {
             IsletmeGiderBilgi bilgi = new IsletmeGiderBilgi();
             
             bilgi.isletmeGiderId = Convert.ToInt32(row["isletmegiderid"]);
             bilgi.isletmeGiderAdi = Convert.ToString(row["isletmegideradi"]);
             bilgi.aciklama = Convert.ToString(row["aciklama"]);
             bilgi.aktif = Convert.ToInt32(row["aktif"]);//1=AKTİF
             bilgi.masrafmid = Convert.IsDBNull(row["masrafmid"]) ? (int?)null : Convert.ToInt32(row["masrafmid"]);
             bilgi.bolgeid = Convert.IsDBNull(row["bolgeid"]) ? (int?)null : Convert.ToInt32(row["bolgeid"]);
             bilgi.altBolgeId = Convert.IsDBNull(row["altbolgeid"]) ? (int?)null : Convert.ToInt32(row["altbolgeid"]);
             bilgi.sirket = Convert.IsDBNull(row["sirket"]) ? (int?)null : Convert.ToInt32(row["sirket"]);

             // A null isletmegidercinsid maps to tanimsiz; an id outside 0 to 4 is cast without
             // error to an unnamed enum value.
             if (Convert.IsDBNull(row["isletmegidercinsid"]))
                 bilgi.giderCinsi = IsletmeGiderCinsleri.tanimsiz;
             else
                 bilgi.giderCinsi = (IsletmeGiderCinsleri)(Convert.ToInt32(row["isletmegidercinsid"]));

             return bilgi;
         }
    }
}
