using MeldeVik.utils;
using Npgsql;
using prj1;
using prj1.utils;
using System;
using System.Data;
using System.Data.SqlClient;
using static prj1.utils.MyFunctions;

namespace MeldeVik.dorlaria
{
    public class TelteRiaUtils
    {
        /// <summary>
        /// Copies e-document numbers from Dorlaria onto local invoices that lack one. It looks at
        /// document types with telteriatipi = 63 and invoices from the last 45 days. The method
        /// always returns 0, and results are shown only through Uyari messages.
        /// </summary>
        public static int EBelgeNoKontrol(NpgsqlConnection pgConn)
        {
            DataTable dt = MyDBUtils.GetAsTable($@"select * from st_stok_har_baslik b 
                                where b.extdurumid = {20}
                                and b.ebelgeno is null 
                                and b.belgetipid in (select belgetipid from belge_tipleri bb where bb.telteriatipi = 63)          
                                and cast(b.faturatarihi as date) >= cast(now() as date) - 45
                                and b.sirket in (1,2,28)", pgConn);
            if (dt.Rows.Count == 0)
            {
                Genel.GenelStatic.Uyari("Kontrol edilecek belge yok!", "Bilgi", "TelteRiaUtils");
                return 0;
            }

            int kayitsayisi = dt.Rows.Count;
            int defaultsayisi = 0;
            SqlConnection mikroconn = null;
            try
            {
                DorlariaUtils dorlariaUtils = new DorlariaUtils();
                mikroconn = dorlariaUtils.GetNewConnection();
                foreach (DataRow r in dt.Rows)
                {
                    StokHarUtils stokHarUtils = new StokHarUtils();
                    var stStokHarBilgi = stokHarUtils.StStokHarBilgiYukle(Convert.ToInt32(r["ststokharbaslikid"]), pgConn);
                    BelgeUtils.BelgeTipleri bt = new BelgeUtils.BelgeTipleri(Convert.ToInt32(stStokHarBilgi.Baslik.belgetipid), pgConn);

                    // Skips headers with no account, or whose document type has no Dorlaria type.
                    // Their rows still count in kayitsayisi but not in defaultsayisi.
                    if (stStokHarBilgi.Baslik.hesapid != null && stStokHarBilgi.Baslik.hesapid != 0 && bt.telteRiaTipi != -1)
                    {
                        muhasebe.Hesap cHesap = muhasebe.CariUtils.HesapBilgiAl((int)stStokHarBilgi.Baslik.hesapid,pgConn);
                        // The Dorlaria database is chosen by the account's company, and the movement
                        // is matched by invoice number, series and document type.
                        DataTable dt2 = DorlariaUtils.MsSQLGetAsTable($@"select cha_belge_no
                                   from {DorlariaUtils.HDorlariaVeriTabanlari[cHesap.sirket]}.[dbo].[CARI_HESAP_HAREKETLERI]
                                    WHERE cha_evrakno_sira = {Convert.ToString(stStokHarBilgi.Baslik.faturano)}
                                    and cha_evrakno_seri = {MyFunctions.SQLEscapeText(stStokHarBilgi.Baslik.faturaseri)} 
                                    and cha_evrak_tip = {bt.telteRiaTipi}
                                    ", mikroconn);
                        if (dt2.Rows.Count > 0)
                        {
                            DataRow r2 = dt2.Rows[0];
                            // Both null and empty document numbers are skipped, so an existing
                            // blank is never written back.
                            if (!Convert.IsDBNull(r2["cha_belge_no"]) &&  !string.IsNullOrEmpty(Convert.ToString(r2["cha_belge_no"])))
                            {
                                MyDBUtils.execSQL($"UPDATE st_stok_har_baslik SET ebelgeno = " + MyFunctions.SQLEscapeText(Convert.ToString(r2["cha_belge_no"])) + " WHERE ststokharbaslikid = " + stStokHarBilgi.Baslik.ststokharbaslikid, pgConn);
                                defaultsayisi++;
                            }
                        }
                    }


                }

                Genel.GenelStatic.Uyari("Kontrol Edilen Kayıt Sayısı : " + kayitsayisi + "\nAlınan EFatura numarası : " + defaultsayisi, "İŞLEM TAMAMLANDI.", "TelteRiaUtils.EBelgeNoKontrol");

            }
            finally
            {
                mikroconn?.Close();
                mikroconn = null;
            }
            return 0;
        }
    }
}
