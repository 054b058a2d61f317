/*
 * Reads document permissions from alsat_birim_belge_yetkileri for a user, who is matched either
 * directly on userkodu or through group membership in kull_grup_ind, and only from rows with aktif
 * = 1. A row with a null alsatbirimid or belgetipid acts as a wildcard: the queries pair it with
 * every unit or document type through cross-style joins on 1=1. They then group the rows and take
 * max of each flag, so the strongest grant wins. A lazily built static object caches the logged
 * user's document type ids. Two nested classes resolve flags or approval levels for one document
 * type, and two static methods turn the same expansion into lists of unit ids or document type
 * ids. Every query runs through MyDBUtils.GetAsTable on a caller-supplied or shared connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using prj1;
using prj1.utils;
using static prj1.utils.Genel;
using Npgsql;
using static prj1.utils.Sabitler;

namespace MeldeVik.utils 
{
    public class GuvenAlSatBirimYetkileri
    {
        /// <summary>
        /// Static backing field shared by the whole process; it stays null until the first read of
        /// KullaniciYetkiliBelgeler.
        /// </summary>
        static ClsKullaniciYetkiliBelgeler kullaniciYetkiliBelgeler;
        /// <summary>
        /// The getter runs the database query only when the field is null, so later reads reuse the
        /// same result even if the logged user changes. Assigning null makes the next read build a
        /// fresh instance for the current GuvenlikUtil.LoggedUser.
        /// </summary>
        public static ClsKullaniciYetkiliBelgeler KullaniciYetkiliBelgeler 
        {
            get 
            {
                if (kullaniciYetkiliBelgeler == null)
                {
                    kullaniciYetkiliBelgeler = new ClsKullaniciYetkiliBelgeler();
                }
                return kullaniciYetkiliBelgeler;
            }
            set
            {
                kullaniciYetkiliBelgeler = value;
            }
        }

        /// <summary>
        /// Collects the ids of every document type for which the logged user has at least one
        /// active permission row. The flag values are not checked, so a row with all flags at zero
        /// still counts.
        /// </summary>
        public class ClsKullaniciYetkiliBelgeler
        {
            /// <summary>
            /// Stays null when nobody is logged in. Otherwise it is a list, which is empty when the
            /// query returns no rows.
            /// </summary>
            public List<int> BelgeIdList;
            /// <summary>
            /// Comma-joined form of BelgeIdList. It keeps "-1" when there is no logged user or no
            /// matching row, so the string is never empty.
            /// </summary>
            public string idString = "-1";
            public ClsKullaniciYetkiliBelgeler()
            {
                // Without a logged user no query runs: BelgeIdList is set to null and idString
                // keeps "-1".
                if(string.IsNullOrEmpty(GuvenlikUtil.LoggedUser))
                {
                    BelgeIdList = null;
                    return;
                }

                // Appended after the query text. It stays empty here, so it adds no extra
                // condition.
                string sqlOku = "";
                // The first branch takes rows with an explicit belgetipid. The second takes rows
                // with a null belgetipid, groups them per user, and repeats them for every active
                // belge_tipleri row. UNION merges identical rows, and the outer group by userkodu,
                // belgetipid gives one row per user code and type. COALESCE returns the row's own
                // userkodu when it is set; otherwise it returns the group member's code.
                DataTable dt = MyDBUtils.GetAsTable(string.Format(@"select * from 
                        (
                        select userkodu, belgetipid, 
	                        max(onay1) onay1, max(y.onay2) onay2, max(y.onay3) onay3, max(y.onay4) onay4, max(y.onaybeklemez) onaybeklemez,
                            max(y.oku) oku, max(y.ekle) ekle, max(y.deg) deg, max(y.sil) sil
                         from 
                            (  
                                select COALESCE(y.userkodu, gind.userkodu) userkodu, y.belgetipid, 
	                                y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                                    y.oku, y.ekle, y.deg, y.sil
                                from alsat_birim_belge_yetkileri y
                                left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                                where (y.userkodu = {0} or gind.userkodu = {0})
                                and y.belgetipid is not null
                                and y.aktif = 1
                        
                                union -- bütün belgelere yetki kontrolü
                                
                                select y.userkodu, bt.belgetipid, 
	                                max(y.onay1) onay1, max(y.onay2) onay2, max(y.onay3) onay3, max(y.onay4) onay4, max(y.onaybeklemez) onaybeklemez,
                                    max(y.oku) oku, max(y.ekle) ekle, max(y.deg) deg, max(y.sil) sil
                                from (
                                    select COALESCE(y.userkodu, gind.userkodu) userkodu, y.belgetipid, 
	                                    y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                                        y.oku, y.ekle, y.deg, y.sil
                                    from alsat_birim_belge_yetkileri y
                                    left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                                    where (y.userkodu = {0} or gind.userkodu = {0} )
                                    and y.belgetipid is null
                                    and y.aktif = 1
                                ) y, belge_tipleri bt
                                where bt.aktif = 1
                                group by y.userkodu, bt.belgetipid

                            ) y                        
                        group by userkodu, belgetipid
                        ) yetki
                        
                    ", MyFunctions.SQLEscapeText(GuvenlikUtil.LoggedUser, 1))
                    + sqlOku, GenelStatic.myDBUtils.GetConn());

                // Created before the loop, so an empty result yields an empty list rather than
                // null.
                BelgeIdList = new List<int>();
                foreach (DataRow row in dt.Rows)
                {
                    // belgetipid cannot be null here: the first branch filters nulls out and the
                    // second takes its ids from belge_tipleri.
                    BelgeIdList.Add(Convert.ToInt32(row["belgetipid"]));
                    // The first id replaces the "-1" placeholder and later ids are appended after
                    // a comma. For example, rows 3 and 7 give "3" and then "3,7".
                    if(idString == "-1")
                    {
                        idString = Convert.ToString(row["belgetipid"]);
                    }
                    else
                    {
                        idString = idString + "," + Convert.ToString(row["belgetipid"]);
                    }
                }
            }
        }

        /// <summary>
        /// Holds one user's oku/ekle/deg/sil flags and four approval levels for a single document
        /// type, optionally limited to one unit.
        /// </summary>
        public class BelgeUserYetkileri
        {
            public int BelgeTipId { get; set; }
            public int Oku { get; set; }
            public int Ekle { get; set; }
            public int Deg { get; set; }
            public int Sil { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay1 { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay2 { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay3 { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay4 { get; set; }

            public AlSatBirimleri.OnayYetkiDurumlari Onay1Iptal { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay2Iptal { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay3Iptal { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay4Iptal { get; set; }
            /// <summary>
            /// Taken from the onaybeklemez column, which is the max over all matching rows.
            /// </summary>
            public int OnayBeklemes { get; set; }

            /// <summary>
            /// Runs the query at once on the given connection. When several units match, only the
            /// first returned row is read.
            /// </summary>
            public BelgeUserYetkileri(string userkodu, int alSatBirimId, int belgeTipId, NpgsqlConnection conn)
            {
                string sqlOku = "";
                // Only a positive alSatBirimId adds a unit condition. Zero or a negative value
                // leaves every unit in the result.
                if (alSatBirimId > 0)
                {
                    // Starts with " and" because it is appended after the final where clause
                    // through placeholder {2}.
                    sqlOku = " and yetki.alsatbirimid = " + Convert.ToString(alSatBirimId);
                }
                // There are four UNION branches. The first is explicit unit and type. The second
                // is a null unit repeated for every alsat_birimleri row. The third is a null type
                // repeated for every v_belge_tipleri_alsat row. The fourth is both null, repeated
                // for both. The grouped max then merges them per user, unit and type. Each
                // approval level is sign(user level) times the level configured on belge_tipleri,
                // so the user's value only decides zero or not. For example, user onay1 = 3 with
                // type onay1 = 2 gives sign(3)*2 = 2, and user onay1 = 0 gives 0.
                DataTable dt = MyDBUtils.GetAsTable(string.Format(@"select yetki.userkodu, yetki.alsatbirimid, yetki.belgetipid, 
	                        sign(yetki.onay1) * belgetip.onay1 as onay1 , 
            	            sign(yetki.onay2) * belgetip.onay2 as onay2 , 
                            sign(yetki.onay3) * belgetip.onay3 as onay3 ,
                            sign(yetki.onay4) * belgetip.onay4 as onay4 ,
                            yetki.onaybeklemez,
                            yetki.oku, yetki.ekle, yetki.deg, yetki.sil

                    FROM
                        (
                        select userkodu, alsatbirimid, belgetipid, 
	                        max(onay1) onay1, max(y.onay2) onay2, max(y.onay3) onay3, max(y.onay4) onay4, max(y.onaybeklemez) onaybeklemez,
                            max(y.oku) oku, max(y.ekle) ekle, max(y.deg) deg, max(y.sil) sil
                         from 
                        (  
                        select COALESCE(y.userkodu, gind.userkodu) userkodu, y.alsatbirimid, y.belgetipid, 
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where (y.userkodu = {0} or gind.userkodu = {0})
                        and y.aktif = 1
                        and y.alsatbirimid is not null and y.belgetipid is not NULL
                        union 
                        select COALESCE(y.userkodu, y.userkodu), ab.alsatbirimid, y.belgetipid,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                          FROM
                        (
                        select COALESCE(y.userkodu, gind.userkodu) userkodu , y.alsatbirimid, y.belgetipid ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where y.alsatbirimid is null and y.belgetipid is not NULL
                        and y.aktif = 1
                        and (y.userkodu = {0} or gind.userkodu = {0})
                        ) y
                        left join alsat_birimleri ab on 1=1
                        union 
                        select COALESCE(y.userkodu, y.userkodu), y.alsatbirimid, bt.belgetipid ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        FROM
                        (
                        select COALESCE(y.userkodu, gind.userkodu) userkodu , y.alsatbirimid, y.belgetipid,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where y.alsatbirimid is not null and y.belgetipid is NULL
                        and y.aktif = 1
                        and (y.userkodu = {0} or gind.userkodu = {0})
                        ) y
                        left join v_belge_tipleri_alsat bt on 1=1
                        union 
                        select COALESCE(y.userkodu, y.userkodu), ab.alsatbirimid, bt.belgetipid  ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        FROM
                        (
                        select COALESCE(y.userkodu, gind.userkodu) userkodu , y.alsatbirimid, y.belgetipid ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where y.alsatbirimid is null and y.belgetipid is NULL
                        and y.aktif = 1
                        and (y.userkodu = {0} or gind.userkodu = {0})
                        ) y
                        left join v_belge_tipleri_alsat bt on 1=1
                        left join alsat_birimleri ab on 1=1 

                        ) y
                        group by userkodu, alsatbirimid, belgetipid
                        ) yetki, belge_tipleri belgetip                         
                                where yetki.belgetipid = belgetip.belgetipid 
                                and yetki.belgetipid = {1} {2}
                    ", MyFunctions.SQLEscapeText(userkodu, 1), belgeTipId, sqlOku), conn);

                // When no row matches, every flag is 0 and every approval field is Yetkisiz.
                if (dt.Rows.Count == 0)
                {
                    Oku = 0;
                    Ekle = 0;
                    Deg = 0;
                    Sil = 0;
                    Onay1 = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    Onay2 = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    Onay3 = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    Onay4 = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    Onay1Iptal = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    Onay2Iptal = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    Onay3Iptal = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    Onay4Iptal = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    OnayBeklemes = 0;
                    return;
                }
                // The query has no ORDER BY, so when several rows return the first one is
                // whichever the database hands back first.
                DataRow row = dt.Rows[0];
                Oku = Convert.ToInt32(row["oku"]);
                Ekle = Convert.ToInt32(row["ekle"]);
                Deg = Convert.ToInt32(row["deg"]);
                Sil = Convert.ToInt32(row["sil"]);
                // The integer is cast straight to OnayYetkiDurumlari, so the stored levels must
                // line up with that enum's numeric values.
                int onay1 = Convert.ToInt32(row["onay1"]);
                AlSatBirimleri.OnayYetkiDurumlari onayYetkiDurumu = (AlSatBirimleri.OnayYetkiDurumlari)onay1;
                Onay1 = (AlSatBirimleri.OnayYetkiDurumlari)onay1;
                // Each Iptal property receives the same value as its matching Onay property.
                Onay1Iptal = (AlSatBirimleri.OnayYetkiDurumlari)onay1;

                int onay2 = Convert.ToInt32(row["onay2"]);
                onayYetkiDurumu = (AlSatBirimleri.OnayYetkiDurumlari)onay2;
                Onay2 = (AlSatBirimleri.OnayYetkiDurumlari)onay2;
                Onay2Iptal = (AlSatBirimleri.OnayYetkiDurumlari)onay2;

                int onay3 = Convert.ToInt32(row["onay3"]);
                onayYetkiDurumu = (AlSatBirimleri.OnayYetkiDurumlari)onay3;
                Onay3 = (AlSatBirimleri.OnayYetkiDurumlari)onay3;
                Onay3Iptal = (AlSatBirimleri.OnayYetkiDurumlari)onay3;

                int onay4 = Convert.ToInt32(row["onay4"]);
                onayYetkiDurumu = (AlSatBirimleri.OnayYetkiDurumlari)onay4;
                Onay4 = (AlSatBirimleri.OnayYetkiDurumlari)onay4;
                Onay4Iptal = (AlSatBirimleri.OnayYetkiDurumlari)onay4;

                // This column is used as stored, without the sign multiplication applied to the
                // approval levels.
                OnayBeklemes = Convert.ToInt32(row["onaybeklemez"]);
                                
            }
        }

        /// <summary>
        /// Holds the approval levels configured for one unit and one document type. The query has
        /// no user condition, so the result is the same for every user.
        /// </summary>
        public class BelgeOnayYetkileri
        {
            public int BelgeTipId { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay1 { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay2 { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay3 { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay4 { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay1Iptal { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay2Iptal { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay3Iptal { get; set; }
            public AlSatBirimleri.OnayYetkiDurumlari Onay4Iptal { get; set; }
            public int OnayBeklemes { get; set; }

            /// <summary>
            /// Takes the max of onay1 to onay4 over active rows that match one of four patterns:
            /// exact unit and type, the unit with a null type, a null unit with the type, or both
            /// null.
            /// </summary>
            public BelgeOnayYetkileri(int alSatBirimId, int belgeTipId, NpgsqlConnection conn)
            {
                DataTable dt = MyDBUtils.GetAsTable(string.Format(@"  select max(y.onay1) onay1, max(y.onay2) onay2, max(y.onay3) onay3, max(y.onay4) onay4
                        from alsat_birim_belge_yetkileri y                                    
                        where y.aktif = 1
                        and (
                         (y.alsatbirimid = {0}   and y.belgetipid = {1})
                        or (y.alsatbirimid = {0} and y.belgetipid is null)
                        or (y.alsatbirimid is null and y.belgetipid = {1})
                        or (y.alsatbirimid is null and y.belgetipid is null)                        
                        )

                    ", alSatBirimId, belgeTipId), conn);

                // An aggregate without GROUP BY always returns one row, so no matching data shows
                // up as a NULL onay1 rather than as zero rows. Both cases lead to the defaults
                // below.
                if (dt.Rows.Count == 0 || dt.Rows[0]["onay1"] == DBNull.Value)
                {
                    // Defaults: Onay1, Onay2 and their Iptal fields take the enum value 0, and
                    // Onay3 and Onay4 are set to Yetkisiz.
                    int onay1 = 0;
                    AlSatBirimleri.OnayYetkiDurumlari onayYetkiDurumu = (AlSatBirimleri.OnayYetkiDurumlari)onay1;
                    Onay1 = (AlSatBirimleri.OnayYetkiDurumlari)onay1;
                    Onay1Iptal = onayYetkiDurumu;

                    int onay2 = 0;
                    onayYetkiDurumu = (AlSatBirimleri.OnayYetkiDurumlari)onay2;
                    Onay2 = (AlSatBirimleri.OnayYetkiDurumlari)onay2;
                    Onay2Iptal = onayYetkiDurumu;

                    Onay3 = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    Onay4 = AlSatBirimleri.OnayYetkiDurumlari.Yetkisiz;
                    return;
                }
                DataRow row = dt.Rows[0];
                // These are the raw max levels from the rows, with no sign multiplication against
                // belge_tipleri.
                Onay1 = (AlSatBirimleri.OnayYetkiDurumlari)Convert.ToInt32(row["onay1"]);
                Onay2 = (AlSatBirimleri.OnayYetkiDurumlari)Convert.ToInt32(row["onay2"]);
                Onay3 = (AlSatBirimleri.OnayYetkiDurumlari)Convert.ToInt32(row["onay3"]);
                Onay4 = (AlSatBirimleri.OnayYetkiDurumlari)Convert.ToInt32(row["onay4"]);

            }
        }

        /// <summary>
        /// Returns the ids of units where the user has permission rows for belgeTipId. Each of oku,
        /// ekle, deg and sil adds a requirement only when it equals 1; any other value leaves that
        /// flag unchecked.
        /// </summary>
        public static List<int> YetkiliAlsatBirimIdList(string userkodu, int belgeTipId, int oku, int ekle, int deg, int sil, NpgsqlConnection conn)
        {
            string sqlOku = "";
            // For example, oku = 1 and sil = 1 build " and oku = 1  and sil = 1 ". This is
            // attached after "where belgetipid = {1}" and filters the grouped max values.
            if (oku == 1)
            {
                sqlOku += " and oku = 1 ";
            }
            if (ekle == 1)
            {
                sqlOku += " and ekle = 1 ";
            }
            if (deg == 1)
            {
                sqlOku += " and deg = 1 ";
            }
            if (sil == 1)
            {
                sqlOku += " and sil = 1 ";
            }


            // Uses the same four-branch wildcard expansion and grouped max as BelgeUserYetkileri.
            // Here a null type is repeated for every belge_tipleri row rather than the view. The
            // flag conditions go last because they extend the outer where clause.
            DataTable dt = MyDBUtils.GetAsTable(string.Format(@"select * from 
                        (
                        select userkodu, alsatbirimid, belgetipid,
	                        max(onay1) onay1, max(y.onay2) onay2, max(y.onay3) onay3, max(y.onay4) onay4, max(y.onaybeklemez) onaybeklemez,
                            max(y.oku) oku, max(y.ekle) ekle, max(y.deg) deg, max(y.sil) sil
                         from 
                        (  
                        select COALESCE(y.userkodu, gind.userkodu) userkodu, y.alsatbirimid, y.belgetipid, 
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where (y.userkodu = {0} or gind.userkodu = {0})
                        and y.aktif = 1
                        and y.alsatbirimid is not null and y.belgetipid is not NULL
                        union 
                        select COALESCE(y.userkodu, y.userkodu), ab.alsatbirimid, y.belgetipid,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                          FROM
                        (
                        select COALESCE(y.userkodu, gind.userkodu) userkodu , y.alsatbirimid, y.belgetipid ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where y.alsatbirimid is null and y.belgetipid is not NULL
                        and y.aktif = 1
                        and (y.userkodu = {0} or gind.userkodu = {0})
                        ) y
                        left join alsat_birimleri ab on 1=1
                        union 
                        select COALESCE(y.userkodu, y.userkodu), y.alsatbirimid, bt.belgetipid ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        FROM
                        (
                        select COALESCE(y.userkodu, gind.userkodu) userkodu , y.alsatbirimid, y.belgetipid,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where y.alsatbirimid is not null and y.belgetipid is NULL
                        and y.aktif = 1
                        and (y.userkodu = {0} or gind.userkodu = {0})
                        ) y
                        left join belge_tipleri bt on 1=1
                        union 
                        select COALESCE(y.userkodu, y.userkodu), ab.alsatbirimid, bt.belgetipid  ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        FROM
                        (
                        select COALESCE(y.userkodu, gind.userkodu) userkodu , y.alsatbirimid, y.belgetipid ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where y.alsatbirimid is null and y.belgetipid is NULL
                        and y.aktif = 1
                        and (y.userkodu = {0} or gind.userkodu = {0})
                        ) y
                        left join belge_tipleri bt on 1=1
                        left join alsat_birimleri ab on 1=1 

                        ) y
                        group by userkodu, alsatbirimid, belgetipid
                        ) yetki
                        where belgetipid = {1} 
                    ", MyFunctions.SQLEscapeText(userkodu, 1), belgeTipId) + sqlOku, conn);

            // Adds one entry per result row. No match gives an empty list, not null.
            List<int> idList = new List<int>();
            foreach (DataRow row in dt.Rows)
            {
                idList.Add(Convert.ToInt32(row["alsatbirimid"]));
            }
            return idList;
        }

        /// <summary>
        /// Mirror of YetkiliAlsatBirimIdList: it fixes the unit and returns the document type ids,
        /// with the same optional flag conditions.
        /// </summary>
        public static List<int> AlsatBirimiYetkiliBelgeIdList(string userkodu, int alSatBirimId, int oku, int ekle, int deg, int sil, NpgsqlConnection conn)
        {
            // Built the same way as in YetkiliAlsatBirimIdList. With all four arguments at 0 no
            // flag is required.
            string sqlOku = "";
            if (oku == 1)
            {
                sqlOku += " and oku = 1 ";
            }
            if (ekle == 1)
            {
                sqlOku += " and ekle = 1 ";
            }
            if (deg == 1)
            {
                sqlOku += " and deg = 1 ";
            }
            if (sil == 1)
            {
                sqlOku += " and sil = 1 ";
            }

            // The query and grouping match YetkiliAlsatBirimIdList; only the outer filter is on
            // alsatbirimid instead of belgetipid.
            DataTable dt = MyDBUtils.GetAsTable(string.Format(@"select * from 
                        (
                        select userkodu, belgetipid, alsatbirimid,
	                        max(onay1) onay1, max(y.onay2) onay2, max(y.onay3) onay3, max(y.onay4) onay4, max(y.onaybeklemez) onaybeklemez,
                            max(y.oku) oku, max(y.ekle) ekle, max(y.deg) deg, max(y.sil) sil
                         from 
                        (  
                        select COALESCE(y.userkodu, gind.userkodu) userkodu, y.alsatbirimid, y.belgetipid, 
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where (y.userkodu = {0} or gind.userkodu = {0})
                        and y.aktif = 1
                        and y.alsatbirimid is not null and y.belgetipid is not NULL
                        union 
                        select COALESCE(y.userkodu, y.userkodu), ab.alsatbirimid, y.belgetipid,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                          FROM
                        (
                        select COALESCE(y.userkodu, gind.userkodu) userkodu , y.alsatbirimid, y.belgetipid ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where y.alsatbirimid is null and y.belgetipid is not NULL
                        and y.aktif = 1
                        and (y.userkodu = {0} or gind.userkodu = {0})
                        ) y
                        left join alsat_birimleri ab on 1=1
                        union 
                        select COALESCE(y.userkodu, y.userkodu), y.alsatbirimid, bt.belgetipid ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        FROM
                        (
                        select COALESCE(y.userkodu, gind.userkodu) userkodu , y.alsatbirimid, y.belgetipid,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where y.alsatbirimid is not null and y.belgetipid is NULL
                        and y.aktif = 1
                        and (y.userkodu = {0} or gind.userkodu = {0})
                        ) y
                        left join belge_tipleri bt on 1=1
                        union 
                        select COALESCE(y.userkodu, y.userkodu), ab.alsatbirimid, bt.belgetipid  ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        FROM
                        (
                        select COALESCE(y.userkodu, gind.userkodu) userkodu , y.alsatbirimid, y.belgetipid ,
	                        y.onay1, y.onay2, y.onay3, y.onay4, y.onaybeklemez,
                            y.oku, y.ekle, y.deg, y.sil
                        from alsat_birim_belge_yetkileri y
                        left join kull_grup_ind gind on y.kullgrupid = gind.kullgrupid 
                        where y.alsatbirimid is null and y.belgetipid is NULL
                        and y.aktif = 1
                        and (y.userkodu = {0} or gind.userkodu = {0})
                        ) y
                        left join belge_tipleri bt on 1=1
                        left join alsat_birimleri ab on 1=1 

                        ) y
                        group by userkodu, alsatbirimid, belgetipid
                        ) yetki
                        where alsatbirimid = {1} 
                    ", MyFunctions.SQLEscapeText(userkodu, 1), alSatBirimId) + sqlOku, conn);

            // Collects belgetipid from each row. The order follows the database result, since the
            // query sorts nothing.
            List<int> idList = new List<int>();
            foreach (DataRow row in dt.Rows)
            {
                idList.Add(Convert.ToInt32(row["belgetipid"]));
            }
            return idList;
        }

    }
}
