/*
 * Builds SQL condition fragments that limit personnel-document, payment-order, cash-box,
 * timesheet-group and bank-company queries to what a user is granted in the guven_* permission
 * tables. Each fragment method checks one flag in PersYonetimYetkileri. When that flag is 1 it
 * returns an empty string; otherwise it returns an " and ..." condition for the caller to append
 * to a query that already has a WHERE clause. The timesheet-group methods instead query
 * guven_pers_puantaj_yetki on the given connection and return the user's add right or an
 * onay/degsure pair.
 */
using System;
using System.Data;
using System.Linq;
using prj1;
using prj1.utils;
using static prj1.utils.Genel;
using System.Windows.Forms;
using Npgsql;
using MeldeVik.utils.sabitler;
using static MeldeVik.utils.GuvenOzelYetkiler;

namespace MeldeVik.personel {
    public class GuvenPersonel {
        // bir pers belgesi kaydı açtığında  kendine ait bilgileri gösterecek
        public static string GetPersonelSQLGuvenlikKosulu (string userkodu, string tbAlias) {

            // An empty result lets callers append the return value unconditionally; it only gains
            // text when the flag is not 1.
            string res = "";
            // tbAlias must be the alias of the caller's table that has belgetipid; the user code
            // goes through EscapeText before being inlined.
            if (PersYonetimYetkileri.PERS_CARI_BELGE_OKU != 1)
                res += String.Format(" and {0}.belgetipid in (select belgetipid from guven_pers_belge_yetki where userkodu= {1} and oku=1)",
                                         tbAlias, MyFunctions.EscapeText(userkodu));

            return res;
        }
        // finans - pers.yönetim içindeki listelerde her şeyi gösterip
        // ilgili listede sadece onayladığı belgeleri gösterecek
        // bir pers belgesi kaydı açtığında  kendine ait bilgileri gösterecek
        public static string GetPersonelSQLYetkiGuvenlikKosulu (string userkodu, string tbAlias) {

            string res = "";
            // Same filter as GetPersonelSQLGuvenlikKosulu, but gated by
            // PERS_CARI_YETKILI_BELGE_OKU instead of PERS_CARI_BELGE_OKU.
            if (PersYonetimYetkileri.PERS_CARI_YETKILI_BELGE_OKU != 1)
                res += String.Format(" and {0}.belgetipid in (select belgetipid from guven_pers_belge_yetki where userkodu= {1} and oku=1)",
                                       tbAlias, MyFunctions.EscapeText(userkodu));

            return res;
        }
        // uygun ödeme emirlerinde kullanıcı sadece kendine ait belge yetkisi olan
        // ve tanımlı olan tarih aralığındaki kayıtlarını görebilsin
        public static string GetPersonelSQLGuvenlikOdemeEmri (string userkodu, string tbAlias) {

            string res = "";
            // Adds a date window on top of the document-type filter: islemtarihi must be at least
            // today + 1 - degsure days, where degsure is read per row for that row's belgetipid.
            // For example, with degsure 3 and today the 10th, the bound is 11 - 3 = the 8th, so
            // rows from the 8th onward remain.
            if (PersYonetimYetkileri.PERS_KASA_YETKI != 1)
                res += String.Format(@" and {1}.belgetipid in (select belgetipid
                                                      from guven_pers_belge_yetki y
                                                      where y.userkodu = {0} and oku =1) 
                                  and {1}.islemtarihi >= cast (now() as date)+1 
		                            - (select degsure from guven_pers_belge_yetki y
			                            where y.userkodu = {0} and
			                            oku = 1 and y.belgetipid = {1}.belgetipid)", MyFunctions.EscapeText(userkodu), tbAlias);
            return res;
        }
        // ödemeye gönderirken kontrol edilecek. oku+- kontrol edecek
        // tarih referans almıyo,  sadece belge yetkisini kontrol ediyo
        public static string GetPersonelSQLGuvenlikOdemeKontrol (string userkodu, string tbAlias, string islem) {

            string res = "";
            // islem is inlined as given as the condition on the permission row y (for example
            // "oku=1"), so the caller chooses which right is checked; no date window is applied.
            if (PersYonetimYetkileri.PERS_CARI_BELGE_OKU != 1)
                res += String.Format(@" and {1}.belgetipid in (select belgetipid
                                                      from guven_pers_belge_yetki y
                                                      where y.userkodu = {0} and {2}) ",
                                                     MyFunctions.EscapeText(userkodu),
                                                     tbAlias,
                                                     islem);

            return res;
        }
        // el ile ödeme açarken kullanıcının yetkisi olan kasaları listeler
        public static string GetPersonelSQLGuvenlikKasalar (string userkodu, string tbAlias) {
            string res = "";
            // Filters on eldenodemekasaid against guven_kasalar_yetki, gated by the same
            // PERS_KASA_YETKI flag as the payment-order filter.
            if (PersYonetimYetkileri.PERS_KASA_YETKI != 1)
                res += String.Format(@" and {1}.eldenodemekasaid in (select kasaid
                                                      from guven_kasalar_yetki y
                                                      where y.userkodu = {0} and oku =1)", MyFunctions.EscapeText(userkodu), tbAlias);
            return res;
        }
        // puantaj gruplarına gerekli kısıtlamayı yapıyor
        public static string GetPersonelSQLGuvenlikPuantajGruplari (string userkodu) {
            string res = "";
            // No alias is taken, so perspuantajgrupid must be unambiguous in the caller's query.
            if (PersYonetimYetkileri.PERS_PUANTAJ_YETKI != 1)
                res += String.Format(" and perspuantajgrupid in (select perspuantajgrupid from guven_pers_puantaj_yetki y " +
                                                    "where y.userkodu={0} and oku=1)", MyFunctions.EscapeText(userkodu));
            return res;
        }
        // banka ödemelerinde gösterilecek sirketlere gerekli kısıtlamayı yapıyor
        public static string GetPersonelSQLGuvenlikBankaOdemeleriSirketYetkileri (string userkodu) {
            string res = "";
            // Compares the caller's sirket column with sirketid and is gated by
            // PERS_PUANTAJ_YETKI.
            if (PersYonetimYetkileri.PERS_PUANTAJ_YETKI != 1)
                res += String.Format(" and sirket in (select sirketid from guven_pers_banka_sirket_yetki y " +
                                                    "where y.userkodu={0} and oku=1)", MyFunctions.EscapeText(userkodu));
            return res;
        }
        /// <summary>
        /// Returns the ekle value of the user's readable permission row for the group. It returns 1
        /// when the flag is 1 or when DegerBosmu treats pgrupid as empty, and 0 when anything in
        /// the lookup throws.
        /// </summary>
        public static int GetPersonelSQLGuvenlikPuantajYetki (string userkodu, int pgrupid, NpgsqlConnection cnn) {
            int res = 1;
            if (PersYonetimYetkileri.PERS_PUANTAJ_YETKI != 1) {
                try {
                    if (!MyFunctions.DegerBosmu(pgrupid)) {
                        // If no row matches, Rows[0] throws, so a missing permission row ends in
                        // the catch branch and yields 0.
                        res = Convert.ToInt32(MyDBUtils.GetAsTable("select ekle from guven_pers_puantaj_yetki y " +
                                                                    "where y.userkodu=" + MyFunctions.EscapeText(userkodu) + " and perspuantajgrupid=" + pgrupid + " and oku=1",
                                                                    cnn).Rows[0]["ekle"]);
                        return res;
                    }
                } catch (Exception e) {
                    // Rolls back through the shared GenelStatic.myDBUtils and logs the message
                    // before returning 0.
                    GenelStatic.myDBUtils.rollback();
                    GenelStatic.HataDBUpdate("Veri tabanına yazarken hata oluştu: " + e.Message, "Kayıt Hatası", "Personel Puantaj Yetki");
                    return 0;
                }
            }
            return res;
        }
        /// <summary>
        /// Default olarak yetkiler yüklenip ihtiyaç anında da database gidilmek istenmiyor.
        /// </summary>
        /// <param name="rowPuantaj"></param>
        /// <param name="cnn"></param>
        /// <returns></returns>
        public static GuvenPersPuantajYetki GuvenPersPuantajYetkiYukle (DataRow rowPuantaj, NpgsqlConnection cnn) {
            // Reads by column position, so the row must list onay first and degsure second, as the
            // select in GuvenPersPuantajYetkiAl does.
            GuvenPersPuantajYetki res = new GuvenPersPuantajYetki();
            res.onay = (MyFunctions.TamSayiOlarak(rowPuantaj[0]));
            res.degsure = (MyFunctions.TamSayiOlarak(rowPuantaj[1]));
            return res;
        }

        /// <summary>
        ///     onay : Ödeme emrinin/Ücretlerin ödemeye gönderilmesi için gerekli izni tutuyor. 
        ///                1=Uygun Ödeme Emri, 2=Ücretlerden Seçili Çalışanları Gönder'i kullanabilir
        ///     degsure : Bu grupta yapılan yanlış işlemleri kaydedebilmesi için toleransı ifade ediyor.
        /// </summary>

        public static GuvenPersPuantajYetki GuvenPersPuantajYetkiAl (int pgrupid, string userkodu, NpgsqlConnection cnn) {
            GuvenPersPuantajYetki res;
            // Null is returned both when the flag is 1 and when zero or several rows match, so a
            // null result alone does not show which case applied.
            if (PersYonetimYetkileri.PERS_PUANTAJ_YETKI != 1) {
                DataTable _yetki = MyDBUtils.GetAsTable("select onay, degsure from guven_pers_puantaj_yetki y " +
                                                                  "where y.userkodu=" + MyFunctions.EscapeText(userkodu) + " and perspuantajgrupid=" + pgrupid + " and oku=1",
                                                                  cnn);
                if (_yetki.Rows.Count != 1) return null;
                return GuvenPersPuantajYetkiYukle(_yetki.Rows[0], cnn);
            }
            return null;
        }
        /// <summary>
        /// Plain holder filled by GuvenPersPuantajYetkiYukle; the meaning of its fields is given in
        /// the summary above.
        /// </summary>
        public class GuvenPersPuantajYetki {
            public int onay;
            public int degsure;
        }


    }
}
