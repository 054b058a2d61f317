/*
 * Loads a user's permission flags for a container depot from guven_kont_depo_yetki and builds an
 * SQL fragment that limits depot lists to those the user may read. When
 * GuvenOzelYetkiler.KontDepoYonetimYetkileri.KONT_DEPO_YETKI equals 1, neither method queries
 * permissions: the loader returns null and the fragment is empty.
 */
using MeldeVik.utils;
using Npgsql;
using prj1;
using prj1.utils;
using System;
using System.Data;
using System.Linq;

namespace MeldeVik.konteyner
{
    public class GuvenKonteynerDepo
    {
        /// <summary>
        /// Every flag defaults to 0 and is filled by column position in GuvenKontYetkiYukle.
        /// </summary>
        public class GuvenKontYetki
        {
            public int oku = 0;
            public int ekle = 0;
            public int sil = 0;
            public int duzenle = 0;
            public int transfer = 0;
            public int degsure = 0;
            public int tonay = 0;
            public int treddet = 0;
            public int tgerial = 0;
            public int rkilit = 0;
            public int checkdigit = 0;
            
        }
        /// <summary>
        /// Reads by index, so the row's columns must follow the select in GuvenKontYetkiAl, with
        /// oku at index 0 and kontcheckdigit at index 10.
        /// </summary>
        public static GuvenKontYetki GuvenKontYetkiYukle(DataRow rowArac, NpgsqlConnection cnn)
        {
            GuvenKontYetki ge = new GuvenKontYetki();
            ge.oku = MyFunctions.TamSayiOlarak(rowArac[0]);
            ge.ekle = MyFunctions.TamSayiOlarak(rowArac[1]);
            ge.sil = MyFunctions.TamSayiOlarak(rowArac[2]);
            ge.duzenle = MyFunctions.TamSayiOlarak(rowArac[3]);
            ge.transfer = MyFunctions.TamSayiOlarak(rowArac[4]);
            ge.degsure = MyFunctions.TamSayiOlarak(rowArac[5]);
            ge.tonay = MyFunctions.TamSayiOlarak(rowArac[6]);
            ge.treddet = MyFunctions.TamSayiOlarak(rowArac[7]);
            ge.tgerial = MyFunctions.TamSayiOlarak(rowArac[8]);
            ge.rkilit = MyFunctions.TamSayiOlarak(rowArac[9]);
            ge.checkdigit = MyFunctions.TamSayiOlarak(rowArac[10]);
            return ge;
        }
        public static GuvenKontYetki GuvenKontYetkiAl(int kontdepoid, string userkodu, NpgsqlConnection cnn)
        {
            // Returns null both when the flag is 1 and when the query does not give exactly one
            // row.
            if (MeldeVik.utils.GuvenOzelYetkiler.KontDepoYonetimYetkileri.KONT_DEPO_YETKI != 1)
            {
                NpgsqlCommand cmd = new NpgsqlCommand(@"select oku, ekle, sil, duzenle, transfer, 
                         degsure, taleponay, talepreddet, talepgerial, raporkilit, kontcheckdigit
                         from guven_kont_depo_yetki where kontdepoid = @kontdepoid and userkodu = @userkodu", cnn);
                cmd.Parameters.AddWithValue("kontdepoid", kontdepoid);
                // A null user code is sent as an empty string.
                cmd.Parameters.AddWithValue("userkodu", userkodu ?? "");
                DataTable dtKontYetki = new DataTable();
                new NpgsqlDataAdapter(cmd).Fill(dtKontYetki);
                if (dtKontYetki.Rows.Count == 1)
                    return GuvenKontYetkiYukle(dtKontYetki.Rows[0], cnn);
                else return null;
            }
            else
                return null;
        }
        /// <summary>
        /// The fragment starts with " and" and carries its own order by, so it has to go after an
        /// existing where clause, on a query over kont_depolari with no other ordering. Readable
        /// depots come first by the user's ontanimli value, descending.
        /// </summary>
        public static String GetKonteynerDepoSQLGuvenlikDepo(String userkodu)
        {
            String kontDepolarYetkiliSQL = "";
            if (MeldeVik.utils.GuvenOzelYetkiler.KontDepoYonetimYetkileri.KONT_DEPO_YETKI != 1)
            {
                // Single quotes are doubled so the value stays inside the quoted literal; for
                // example, O'Neil becomes O''Neil.
                string guvenliUserkodu = (userkodu ?? "").Replace("'", "''");
                kontDepolarYetkiliSQL += String.Format(@" and kontdepoid in (select kontdepoid from guven_kont_depo_yetki y 
                                                    where y.userkodu='{0}' and oku=1 order by ontanimli) 
                                          order by (select y.ontanimli from guven_kont_depo_yetki y 
                                                    where y.userkodu='{0}' and oku=1 and y.kontdepoid = kont_depolari.kontdepoid) desc",guvenliUserkodu);
            }

            return kontDepolarYetkiliSQL;
        }

    }
}
