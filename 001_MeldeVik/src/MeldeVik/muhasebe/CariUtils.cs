/*
 * Builds an account object for a local hesapid, choosing the Hesap subclass by which linked-record
 * column of the joined row is filled, then copying the shared account fields onto it.
 */
using MeldeVik.utils;
using Npgsql;
using prj1;
using prj1.utils;
using System;
using System.Data;

namespace MeldeVik.muhasebe
{
    public class CariUtils
    {
        public static Hesap HesapBilgiAl(int HesapId, NpgsqlConnection conn)
        {
            Hesap gHesap = null;

            // One row per hesapid is expected; the left joins keep the account even when it has no
            // card, kasa, bank or accounting definition.
            DataTable dt = MyDBUtils.GetAsTable($@"SELECT h.hesapid, h.parabirimi, h.hesapkodu, h.acuserkodu, h.deguserkodu, h.aczaman, 
                        h.degzaman, h.hesapkartkodu, h.defhesap, h.personelid, h.masrafmid, h.sirket,
                        h.aktif, h.extid, h.muhasebekodu, h.carikodu, h.extsira, h.kasaid, h.bankahesapid, 
                        h.hesaptipid, bh.bankasubeid, k.hesapkartadi, k.musterikodu, kasa.kasaadi, 
                        ban.bankaadi, ban.bankaadi, bs.bankasubeadi, h.mhhesaptanimid, mht.mhhesaptanimadi
                    FROM hesaplar h
                    LEFT JOIN hesap_kartlari k on h.hesapkartkodu = k.hesapkartkodu
                    LEFT JOIN kasalar kasa on kasa.kasaid = h.kasaid
                    LEFT JOIN banka_hesaplari bh on bh.bankahesapid = h.bankahesapid
                    LEFT JOIN banka_subeleri bs on bh.bankasubeid = bs.bankasubeid
                    LEFT JOIN bankalar ban on ban.bankaid = bs.bankaid
                    LEFT JOIN mh_hesap_tanimlari mht on h.mhhesaptanimid = mht.mhhesaptanimid

                    WHERE hesapid = {Convert.ToString(HesapId)}", conn);

            if (dt.Rows.Count == 0)
                return null;

            DataRow r = dt.Rows[0];

            // The checks run in a fixed order, so a row with both hesapkartkodu and kasaid set
            // becomes a cari account; each loader reads only its own columns.
            if (!Convert.IsDBNull(r["hesapkartkodu"]))
            {
                gHesap = CariKartUtils.HesapBilgiYukle(r);
            }
            else if (!Convert.IsDBNull(r["kasaid"]))
            {
                gHesap = KasaUtils.HesapBilgiYukle(r);
            }
            else if (!Convert.IsDBNull(r["bankahesapid"]))
            {
                gHesap = BankaUtils.HesapBilgiYukle(r);
            }
            else if (!Convert.IsDBNull(r["mhhesaptanimid"]))
            {
                gHesap = MuhasebeUtils.HesapBilgiYukle(r);
            }

            // If none of the four id columns is filled, gHesap is still null here and null is
            // returned.
            if (gHesap == null)
                return null;
            // Shared fields are set after the subclass loader so every kind gets them; sirket
            // falls back to -1 and defhesap to 0 through TamSayiOlarak.
            gHesap.HesapId = Convert.ToInt32(r["hesapid"]);
            gHesap.hesapKodu = Convert.ToString(r["hesapkodu"]);
            gHesap.paraBirimi = Convert.ToString(r["parabirimi"]);
            gHesap.sirket = MyFunctions.TamSayiOlarak(r["sirket"], -1);
            gHesap.muhaebeKodu = Convert.ToString(r["muhasebekodu"]);
            gHesap.defHesap = MyFunctions.TamSayiOlarak(r["defhesap"], 0);

            return gHesap;
        }
    }
}
