/*
 * Deletes purchase quotes and purchase orders together with their dependent rows, children before
 * parents.
 */
using System;
using System.Linq;
using Npgsql;
using prj1.utils;
using System.Data;

namespace MeldeVik.utils
{
    public class SatinAlma
    {
        /// <summary>
        /// Deletes the quote's line features, then its lines, then the header in one SQL batch, so
        /// that no feature or line row outlives what it points to. Returns 1 whatever was deleted.
        /// </summary>
        public static int TeklifSil(int stTeklifId, NpgsqlConnection conn)
        {
            prj1.MyDBUtils.execSQL(string.Format(@"
                        delete from st_teklif_stok_ozellikleri where stteklifdetayid IN
                            (                      
                                select stteklifdetayid from st_teklif_detay d where d.stteklifid in ({0})
                            );

                        delete from st_teklif_detay d where d.stteklifid in ( {0} );
                        delete from st_teklifler d where d.stteklifid in ( {0} );
            ",stTeklifId),conn);
            return 1;
        }

        /// <summary>
        /// Returns -1 if the header does not exist and -2 if its durumid is already 30, leaving the
        /// data untouched in both cases. Otherwise it returns the execSQL result of the delete
        /// batch.
        /// </summary>
        public static int SiparisSil(int stasiparisbaslikid, Genel genel)
        {

            DataTable dt_durumid = prj1.MyDBUtils.GetAsTable("SELECT durumid from sta_siparis_baslik where stasiparisbaslikid = " + Convert.ToString(stasiparisbaslikid)
                                    ,genel.myDBUtils.GetConn());
            if (dt_durumid.Rows.Count == 0) //kayitlarida ilgili kayit yok hata verir
            {
                return -1;
            }
            if (MyFunctions.TamSayiOlarak(dt_durumid.Rows[0]["durumid"]) == 30) //iptalli olanlari iptal etmez
                return -2;

            // Linked requests are set to durumid 30 before the delete, because the subquery finds
            // them through sta_siparis rows that the next statement removes.
            prj1.MyDBUtils.execSQL(string.Format(@" UPDATE sta_talep t
                        set durumid = {0}
                        where t.statalepid 
                        in (
                        select statalepid from sta_siparis 
                        where stasiparisbaslikid = {1} )
                    ", 30, stasiparisbaslikid)
                , genel.myDBUtils.GetConn());

            return prj1.MyDBUtils.execSQL(string.Format(@"
                        delete from sta_siparis d where d.stasiparisbaslikid in ( {0} );
                        delete from sta_siparis_baslik b where b.stasiparisbaslikid in ( {0} );
                "
                ,stasiparisbaslikid) 
                ,genel.myDBUtils.GetConn());

        }

    }
}
