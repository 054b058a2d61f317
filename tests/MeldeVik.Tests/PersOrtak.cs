/*
 * Gives the tests one way to reset their rows and to read query results back over Db.Genel's
 * connection.
 */
using System.Data;
using prj1;

namespace MeldeVik.Tests
{
    /// <summary>
    /// Rows of the personnel tests: keys 90100-90199 (employees, groups, cash boxes, companies);
    /// each test clears its own range first, so a rerun starts clean.
    /// </summary>
    static class PersOrtak
    {
        public static void Hazirla(int ilk, int son)
        {
            // Only a null user gets a fallback. Tests insert this name into
            // guven_pers_puantaj_yetki and compare it with sonaktarmauserkodu.
            if (Db.Genel.ayarlar.kullanici == null) Db.Genel.ayarlar.kullanici = "perstest";
            // The same inclusive range is applied to every key column below. One call therefore
            // clears employees, groups, cash boxes, companies and the lookup rows that share those
            // numbers.
            string a = " between " + ilk + " and " + son;
            // Rows keyed by personelid are deleted before the personel rows themselves, and the
            // whole batch runs as one Calistir call.
            Db.Calistir("delete from pers_cari_har where personelid" + a + "; delete from pers_hakedis where personelid" + a
                + "; delete from pers_puantaj where personelid" + a + "; delete from pers_puantaj_detay where personelid" + a
                + "; delete from pers_puantaj_izin_talep_list where personelid" + a + "; delete from pers_cari_har_odeme_talep where personelid" + a
                + "; delete from arac_zimmetleri where personelid" + a + "; delete from pers_demirbaslari where personelid" + a
                + "; delete from personel where personelid" + a + "; delete from pers_puantaj_gruplari where perspuantajgrupid" + a
                + "; delete from kasalar where kasaid" + a + "; delete from pers_puantaj_onay where perspuantajgrupid" + a
                + "; delete from guven_pers_puantaj_yetki where perspuantajgrupid" + a + "; delete from dorlaria.dorlaria_pers_aktarim where sirket" + a
                + "; delete from belge_tipleri where belgetipid" + a + "; delete from sirketler where sirket" + a
                + "; delete from pers_gorevleri where persgorevid" + a + "; delete from pers_meslek_tanimlari where persmeslektanimid" + a
                + "; delete from departmanlar where departmanid" + a + "; delete from pys_soforler where pyssoforid" + a);
        }

        public static DataTable Oku(string sql)
        {
            return MyDBUtils.GetAsTable(sql, Db.Genel.myDBUtils.GetConn());
        }

        public static object Deger(string sql)
        {
            // Returns the first column of the first row, or DBNull for a SQL null. A query with no
            // rows throws IndexOutOfRangeException.
            return Oku(sql).Rows[0][0];
        }
    }
}
