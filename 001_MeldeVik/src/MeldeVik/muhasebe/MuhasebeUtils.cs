/*
 * Handles accounts tied to accounting definitions (mh_hesap_tanimlari): finds the account of a
 * definition in a company and builds MuhasebeHesap objects for CariUtils.HesapBilgiAl.
 */
using System;
using System.Data;
using Npgsql;
using prj1;

namespace MeldeVik.muhasebe
{
    public class MuhasebeUtils
    {
        public class MuhasebeHesapTanim
        {
            public int MuhasebeHesapTanimId { get; set; }
            public string MuhasebeHesapTanimAdi { get; set; }
        }
        public class MuhasebeHesap : Hesap
        {
            public MuhasebeHesap():base()
            {
                this.HesapTipi = prj1.utils.Sabitler.Muhasebe.HesapTipleri.mhhesaplari;
            }
            public override int HesapId { get => hesapId; set => hesapId = value; }
        }

        /// <summary>
        /// Returns the first hesapid found for the definition and company, or null when there is
        /// none; with several matches the row order is left to the database, as no ORDER BY is
        /// given.
        /// </summary>
        public static Nullable<int> MuhasebeHesapBul(int muhasebeTanimId, int sirket, NpgsqlConnection conn)
        {
            DataTable dt = MyDBUtils.GetAsTable($@" select hesapid from hesaplar h, mh_hesap_tanimlari mht
                    where h.mhhesaptanimid = mht.mhhesaptanimid 
                            and mht.mhhesaptanimid = {muhasebeTanimId}
                            and h.sirket = {sirket}  ", conn);
            if (dt.Rows.Count==0)
            {
                return null;
            }

            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Fills only the definition id and its name, the name going into hesapKartAdi; shared
        /// fields are set afterwards by CariUtils.HesapBilgiAl.
        /// </summary>
        public static MuhasebeHesap HesapBilgiYukle(DataRow r)
        {
            MuhasebeHesap hesap = new MuhasebeHesap()
            {
                MuhasebeHesapTanimId = Convert.ToInt32(r["mhhesaptanimid"]),
                hesapKartAdi = Convert.ToString(r["mhhesaptanimadi"])
            };
            return hesap;
        }

        public static MuhasebeHesap HesapBilgiAl(int HesapId, NpgsqlConnection conn)
        {
            return (MuhasebeHesap)CariUtils.HesapBilgiAl(HesapId, conn);
        }
    }
}
