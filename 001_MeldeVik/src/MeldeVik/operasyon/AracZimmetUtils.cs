/*
 * Reads and changes vehicle assignments in arac_zimmetleri and their history in
 * arac_zimmetleri_log. AracZimmet holds one assignment, and PersAracZimmetleri loads all of one
 * person's assignments into a permanent and a temporary list. The static lookups build one
 * AracZimmet by assignment id, by log id, from a vehicle's active assignment, or from its state at
 * a given time; the last two also attach vehicle and person details and the paired motor vehicle
 * or trailer. ZimmetIslemArgs carries input to the write methods, which call database functions or
 * an UPDATE, report failures through GenelStatic and return a result code.
 */
using System;
using System.Data;
using System.Data.OleDb;

using System.Windows;
using System.Windows.Forms;

using Npgsql;

using prj1;
using prj1.utils;
using static prj1.utils.Genel;
using MeldeVik.araclar;
using System.Collections.Generic;
using MeldeVik.personel;


namespace MeldeVik.operasyon
{
    public class AracZimmetUtils
    {
        /// <summary>
        /// Which fields are filled depends on the loader: personelZimmetYukle and both data-loading
        /// AracZimmetBilgisiAl variants fill aracBilgi, only the AracZimmetBilgisiAl variants fill
        /// personelBilgi and bagliArac, and ZimmetBilgiAl leaves all three null.
        /// </summary>
        public class AracZimmet//Bunlarý bilinçli olarak property yapmadýk ,ama belki düþünülebilir.
        {
            public int aracId;
            public int aracTurId;
            public int aracZimmetId;            
            public int personelId;
            public string zimmetTipi;
            public string aciklama;
            public int aktif; //0=hayýr
            public DateTime? zimmetzamani;
            public DateTime? teslimZamani;
            public DateTime? bitisZamani;
            /// <summary>
            /// Back-reference to the owning per-person list; set only by personelZimmetYukle and
            /// null from the static lookups.
            /// </summary>
            public PersAracZimmetleri zimmetList;

            public AracBilgi aracBilgi;
            public PersonelBilgi personelBilgi;

            /// <summary>
            /// The motor vehicle or trailer paired with this one through the same person's
            /// assignments; null when none is found or the vehicle is neither kind.
            /// </summary>
            public AracBilgi bagliArac;

            /// <summary>
            /// Both type checks compare aracTurId with type ids from the GenelStatic settings, so
            /// they only work once aracTurId has been loaded.
            /// </summary>
            public bool MotorluAracmi()
            {
                return this.aracTurId == GenelStatic.ayarlar.araclar.MOTORLU_ARACTURID ;
            }
            public bool Romorkmu()
            {
                return this.aracTurId == GenelStatic.ayarlar.araclar.ROMORK_ARACTURID;
            }

        }

        

        /// <summary>
        /// The constructor loads at once unless personelId is -1; then persBilgi and both lists
        /// stay null, so callers must check before iterating.
        /// </summary>
        public class PersAracZimmetleri //HER PERS ICIN AYRI LIST OLACAK.
        {
            public int personelId;
            /// <summary>
            /// Kept so personelZimmetYukle can run all its queries on the same connection.
            /// </summary>
            public NpgsqlConnection cnn;
            public PersonelBilgi persBilgi;

            public  List<AracZimmet> SurekliAracZimmetleri;
            public List<AracZimmet> GeciciAracZimmetleri;
            
            public PersAracZimmetleri(int personelId, NpgsqlConnection cnn)
            {
                this.personelId = personelId;
                this.cnn = cnn;

                if (personelId == -1) { return; }

                personelZimmetYukle();
            }

            /// <summary>
            /// Rebuilds both lists from new, so calling it again replaces earlier results. One
            /// query fetches vehicle details for all of the person's assigned vehicles and a second
            /// fetches the assignment rows; rows of any aktif value are included. Always returns 0.
            /// </summary>
            public int personelZimmetYukle()
            {
                
                persBilgi = personel.PersUtils.PersonelKisaBilgiAl(personelId, cnn);
                SurekliAracZimmetleri = new List<AracZimmet>();
                GeciciAracZimmetleri = new List<AracZimmet>();

                DataTable dt = MyDBUtils.GetAsTable("SELECT * FROM v_araclist WHERE aracid in "
                 + " (SELECT aracid FROM arac_zimmetleri WHERE personelid = "
                 + MyFunctions.MetinOlarak(personelId) + ")", cnn);
                // Making aracid the primary key lets Rows.Find match each assignment to its
                // vehicle row without another query.
                DataColumn[] keys = new DataColumn[1];
                keys[0] = dt.Columns["aracid"];
                dt.PrimaryKey = keys;



                foreach (DataRow row in MyDBUtils.GetAsTable("SELECT * FROM arac_zimmetleri WHERE personelid = " 
                    + MyFunctions.MetinOlarak(personelId), cnn).Rows)
                {
                    AracZimmet yenizim = new AracZimmet();
                    yenizim.zimmetList = this;
                    yenizim.aracId = MyFunctions.TamSayiOlarak(row["aracid"]);
                    yenizim.personelId = personelId;
                    yenizim.zimmetTipi = MyFunctions.MetinOlarak(row["zimmettipi"]);
                    yenizim.aktif = MyFunctions.TamSayiOlarak(row["aktif"]);
                    yenizim.aciklama = MyFunctions.MetinOlarak(row["aciklama"]);
                    // Only the start time is read here; teslimZamani and bitisZamani stay null for
                    // list items.
                    yenizim.zimmetzamani = MyFunctions.TarihOlarak(row["zimmetzamani"]);
                    yenizim.aracTurId = MyFunctions.TamSayiOlarak(row["aracturid"]);
                    yenizim.aracZimmetId = MyFunctions.TamSayiOlarak(row["araczimmetid"]);
                    
                    // If the vehicle has no row in v_araclist, aracBilgi is null but the
                    // assignment is still kept.
                    DataRow satir = dt.Rows.Find(row["aracid"]);
                    if (satir != null)
                    {
                        yenizim.aracBilgi = AracUtils.AracBilgiYukle(satir, cnn);
                    }
                    else { yenizim.aracBilgi = null; }
                    
                   

                    // Type "S" goes to the permanent list and "G" to the temporary one; a row of
                    // any other type is read but stored in neither.
                    if (yenizim.zimmetTipi == "S") { SurekliAracZimmetleri.Add(yenizim); }
                    else if (yenizim.zimmetTipi == "G") { GeciciAracZimmetleri.Add(yenizim); }

                }
                return 0;
            }
            

        }

        /// <summary>
        /// Looks up one assignment by id on the shared GenelStatic connection. Returns null for ids
        /// of 0 or less or when no row matches; if several rows came back, the last one would win.
        /// Only the row's own columns are mapped.
        /// </summary>
        public static AracZimmet ZimmetBilgiAl(int aracZimmetId)
        {
            if (aracZimmetId <= 0) { return null ; }
            AracZimmet yenizim = null;
            foreach (DataRow row in MyDBUtils.GetAsTable("SELECT * FROM arac_zimmetleri WHERE araczimmetid = "
                    + MyFunctions.MetinOlarak(aracZimmetId), GenelStatic.myDBUtils.GetConn()).Rows)
            {
                 yenizim = new AracZimmet();
                yenizim.zimmetList = null;
                yenizim.aracId = MyFunctions.TamSayiOlarak(row["aracid"]);
                yenizim.personelId = MyFunctions.TamSayiOlarak(row["personelid"]);
                yenizim.zimmetTipi = MyFunctions.MetinOlarak(row["zimmettipi"]);
                yenizim.aktif = MyFunctions.TamSayiOlarak(row["aktif"]);
                yenizim.aciklama = MyFunctions.MetinOlarak(row["aciklama"]);
                yenizim.zimmetzamani = MyFunctions.TarihOlarak(row["zimmetzamani"]);
                yenizim.aracTurId = MyFunctions.TamSayiOlarak(row["aracturid"]);
                yenizim.aracZimmetId = MyFunctions.TamSayiOlarak(row["araczimmetid"]);
                yenizim.teslimZamani = MyFunctions.TarihOlarak(row["teslimzamani"]);
                yenizim.bitisZamani = MyFunctions.TarihOlarak(row["bitiszamani"]);
                yenizim.aracBilgi = null;
                yenizim.personelBilgi = null;
                yenizim.bagliArac = null;
                }
            return yenizim;
        }
        

        /// <summary>
        /// Same mapping as ZimmetBilgiAl, but from one log row found by araczimmetlogid;
        /// aracZimmetId is the assignment that log row refers to, and the delivery and end times
        /// are not read.
        /// </summary>
        public static AracZimmet ZimmetLogBilgiAl(int aracZimmetLogId)
        {
            if (aracZimmetLogId <= 0) { return null; }
            AracZimmet yenizim = null;
            foreach (DataRow row in MyDBUtils.GetAsTable("SELECT * FROM arac_zimmetleri_log WHERE araczimmetlogid = "
                    + MyFunctions.MetinOlarak(aracZimmetLogId), GenelStatic.myDBUtils.GetConn()).Rows)
            {
                yenizim = new AracZimmet();
                yenizim.zimmetList = null;
                yenizim.aracId = MyFunctions.TamSayiOlarak(row["aracid"]);
                yenizim.personelId = MyFunctions.TamSayiOlarak(row["personelid"]);
                yenizim.zimmetTipi = MyFunctions.MetinOlarak(row["zimmettipi"]);
                yenizim.aktif = MyFunctions.TamSayiOlarak(row["aktif"]);
                yenizim.aciklama = MyFunctions.MetinOlarak(row["aciklama"]);
                yenizim.zimmetzamani = MyFunctions.TarihOlarak(row["zimmetzamani"]);
                yenizim.aracTurId = MyFunctions.TamSayiOlarak(row["aracturid"]);
                yenizim.aracZimmetId = MyFunctions.TamSayiOlarak(row["araczimmetid"]);
                                               

            }

            return yenizim;
        }

        //Dýþarýdan Konnection vermeyen versiyon.
        public static AracZimmetUtils.AracZimmet AracZimmetBilgisiAl(int aracId)
        {          
            // Every nested lookup then runs on this shared connection.
            NpgsqlConnection conn = GenelStatic.myDBUtils.GetConn();
            return AracZimmetBilgisiAl(aracId, conn);
        }

        /// <summary>
        /// Returns the vehicle's active assignment (aktif = 1) with vehicle, person and
        /// paired-vehicle details, or null for ids of 0 or less or when the vehicle has no active
        /// assignment. All nested queries use the given connection.
        /// </summary>
        public static AracZimmetUtils.AracZimmet AracZimmetBilgisiAl(int aracId, NpgsqlConnection conn)
        {
            if (aracId <= 0){ return null ; }

            AracZimmet yenizim = null;
            foreach (DataRow row in MyDBUtils.GetAsTable("SELECT * FROM arac_zimmetleri WHERE aracid = " 
                + MyFunctions.MetinOlarak(aracId) + " and aktif = 1 ", conn).Rows)
            {
                yenizim = new AracZimmet();
                yenizim.zimmetList = null;
                yenizim.aracId = MyFunctions.TamSayiOlarak(row["aracid"]);
                yenizim.personelId = MyFunctions.TamSayiOlarak(row["personelid"]);
                yenizim.zimmetTipi = MyFunctions.MetinOlarak(row["zimmettipi"]);
                yenizim.aktif = MyFunctions.TamSayiOlarak(row["aktif"]);
                yenizim.aciklama = MyFunctions.MetinOlarak(row["aciklama"]);
                yenizim.zimmetzamani = MyFunctions.TarihOlarak(row["zimmetzamani"]);
                yenizim.aracTurId = MyFunctions.TamSayiOlarak(row["aracturid"]);
                yenizim.aracZimmetId = MyFunctions.TamSayiOlarak(row["araczimmetid"]);
                yenizim.teslimZamani = MyFunctions.TarihOlarak(row["teslimzamani"]);
                yenizim.bitisZamani = MyFunctions.TarihOlarak(row["bitiszamani"]);
                // Vehicle and short person info take one lookup each, so one call runs several
                // queries.
                yenizim.aracBilgi = AracUtils.AracBilgiAl(yenizim.aracId, conn);
                yenizim.personelBilgi = PersUtils.PersonelKisaBilgiAl(yenizim.personelId, conn);
                
                
                // A motor vehicle with a romorktakar value is paired with the trailer the same
                // person actively holds whose araccinsid equals that value; the first row returned
                // is used. Example: a truck with romorktakar 5 pairs with that person's active
                // vehicle of araccinsid 5.
                if (yenizim.MotorluAracmi() && yenizim.personelBilgi != null && yenizim.aracBilgi.romorktakar != null)
                {
                    DataTable dt = MyDBUtils.GetAsTable(@"select az.aracid from arac_zimmetleri az, araclar a
                        where a.aracid  = az.aracid
                            and a.araccinsid = " + MyFunctions.EscapeText(yenizim.aracBilgi.romorktakar.ToString())
                          + @" and az.personelid = " + yenizim.personelBilgi.personelId.ToString()
                        + @" and az.aktif = 1", conn);
                    if (dt.Rows.Count == 0) { yenizim.bagliArac = null; }
                    else
                    {
                        yenizim.bagliArac = AracUtils.AracBilgiAl(Convert.ToInt32(dt.Rows[0][0]), conn);
                    }


                }
                else if (yenizim.Romorkmu())
                {
                    // For a trailer the match runs the other way, to the same person's active
                    // vehicle whose romorktakar equals this trailer's araccinsid; in the example
                    // above the araccinsid 5 trailer finds the truck again.
                    DataTable dt = MyDBUtils.GetAsTable(@"select az.aracid from arac_zimmetleri az, araclar a
                        where a.aracid  = az.aracid
                            and a.romorktakar = " + MyFunctions.EscapeText(yenizim.aracBilgi.aracCinsId.ToString())
                            + @" and az.personelid = " + yenizim.personelBilgi.personelId.ToString()
                            + @" and az.aktif = 1", conn);
                    if (dt.Rows.Count == 0) { yenizim.bagliArac = null; }
                    else {
                        yenizim.bagliArac = AracUtils.AracBilgiAl(Convert.ToInt32(dt.Rows[0][0]), conn);
                    }

                }
                else
                {
                   
                    // Reached for vehicles that are neither kind, and for a motor vehicle with no
                    // person or romorktakar info.
                    yenizim.bagliArac = null;
                }
                
            }

            return yenizim;
        }


        /// <summary>
        /// Rebuilds a vehicle's assignment as it stood at tarihsaat from the log table. With aktif
        /// 1 only an assignment whose state then was active is returned; any other aktif value also
        /// accepts inactive ones. Returns null for ids of 0 or less, when no matching log row
        /// exists up to tarihsaat, or when that state has silmezamani set.
        /// </summary>
        public static AracZimmet AracZimmetBilgisiAl(int aracId, int aktif, DateTime tarihsaat)
        {
            if (aracId <= 0) { return null; }

            AracZimmet yenizim = null;
            // The innermost query finds the latest islemzamani among this vehicle's type 10 or 30
            // log rows up to tarihsaat; the middle one takes that row's araczimmetid, breaking
            // ties on the highest log id; the outer one returns that assignment's latest log row
            // of any type up to tarihsaat. Example: a type 10 row for assignment 7 at 09:00 and an
            // edit of 7 at 11:00 give the 11:00 row for tarihsaat 12:00, but the 09:00 row for
            // 10:00.
            foreach (DataRow row in MyDBUtils.GetAsTable(string.Format(@"select * from arac_zimmetleri_log l
                        where araczimmetid =
                          (select araczimmetid from arac_zimmetleri_log l
                            where islemzamani = 
                              (select max(l.islemzamani)
                              from arac_zimmetleri_log l
                              where  islemtipid in (10,30)
                              and aracid = {0}
                              and islemzamani <= {1}
                              )
                                and islemtipid in (10,30)
                                and aracid = {0}
                                and islemzamani <= {1}
                            order by islemzamani desc, araczimmetlogid DESC 
                            limit 1) 
                        and aracid = {0}
                              and islemzamani <= {1}
                        order by islemzamani desc, l.araczimmetlogid desc 
                        limit 1", MyFunctions.MetinOlarak(aracId),
                                 MyFunctions.SQLTarihSaat(tarihsaat,1,"null",0)), GenelStatic.myDBUtils.GetConn()).Rows)
            {

                // A state that carries silmezamani counts as no assignment at that time.
                if (!Convert.IsDBNull(row["silmezamani"])) { return null; }

                if (aktif == 1 && MyFunctions.TamSayiOlarak(row["aktif"]) == 0) { return null; }
                
                yenizim = new AracZimmet();
                yenizim.zimmetList = null;
                yenizim.aracId = MyFunctions.TamSayiOlarak(row["aracid"]);
                yenizim.personelId = MyFunctions.TamSayiOlarak(row["personelid"]);
                yenizim.zimmetTipi = MyFunctions.MetinOlarak(row["zimmettipi"]);
                yenizim.aktif = MyFunctions.TamSayiOlarak(row["aktif"]);
                yenizim.aciklama = MyFunctions.MetinOlarak(row["aciklama"]);
                yenizim.zimmetzamani = MyFunctions.TarihOlarak(row["zimmetzamani"]);
                yenizim.aracZimmetId = MyFunctions.TamSayiOlarak(row["araczimmetid"]);
                yenizim.teslimZamani = MyFunctions.TarihOlarak(row["teslimzamani"]);
                yenizim.bitisZamani = MyFunctions.TarihOlarak(row["bitiszamani"]);
                yenizim.aracBilgi = AracUtils.AracBilgiAl(yenizim.aracId, GenelStatic.myDBUtils.GetConn());
                // aracTurId comes from the vehicle record rather than the log row, and it drives
                // the pairing checks below.
                yenizim.aracTurId = yenizim.aracBilgi.aracTurId;
                yenizim.personelBilgi = PersUtils.PersonelKisaBilgiAl(yenizim.personelId, GenelStatic.myDBUtils.GetConn());


                // Pairing uses the same as-of-time logic, limited to the same person and to
                // vehicles whose araccinsid equals this vehicle's romorktakar, and reads the
                // latest state of the matched assignment up to tarihsaat.
                if (yenizim.MotorluAracmi() && yenizim.personelBilgi != null && yenizim.aracBilgi.romorktakar != null)
                {
                    DataTable dt = MyDBUtils.GetAsTable(string.Format(@"select * from arac_zimmetleri_log l
                                     WHERE araczimmetid =
                                      (select araczimmetid from arac_zimmetleri_log l, araclar a
                                        where l.aracid = a.aracid
                                          and islemzamani = 
                                              (select max(l.islemzamani)
                                              from arac_zimmetleri_log l, araclar a
                                              where  l.aracid = a.aracid
                                              and l.islemtipid in (10,30)
                                              and l.islemzamani <= {0}
                                              and l.personelid = {1}
                                              and a.araccinsid = {2}
                                              )
                                          and l.islemtipid in (10,30)
                                          and l.islemzamani <= {0}
                                          and l.personelid = {1}
                                          and a.araccinsid = {2}
                                        order by l.islemzamani desc, l.araczimmetlogid DESC 
                                        limit 1) 
                                    and l.islemzamani <= {0}
                                    order by l.islemzamani desc, l.araczimmetlogid desc 
                                    limit 1
                                    ",MyFunctions.SQLTarihSaat(tarihsaat,1,"null",0),
                                    yenizim.personelBilgi.personelId.ToString(), 
                                    MyFunctions.EscapeText(yenizim.aracBilgi.romorktakar.ToString())), GenelStatic.myDBUtils.GetConn());
                    // With aktif 1 a paired assignment that was inactive at that time is dropped,
                    // the same rule as for the main assignment.
                    if (dt.Rows.Count == 0 || (aktif == 1 
                        && MyFunctions.TamSayiOlarak(dt.Rows[0]["aktif"]) == 0) ) { yenizim.bagliArac = null; }
                    else
                    {
                        yenizim.bagliArac = AracUtils.AracBilgiAl(Convert.ToInt32(dt.Rows[0]["aracid"]), GenelStatic.myDBUtils.GetConn());
                    }


                }
                else if (yenizim.Romorkmu())
                {
                    // Mirror of the motor-vehicle branch for a trailer: matches vehicles whose
                    // romorktakar equals this trailer's araccinsid.
                    DataTable dt = MyDBUtils.GetAsTable(string.Format(@"select * from arac_zimmetleri_log l
                                     WHERE araczimmetid =
                                      (select araczimmetid from arac_zimmetleri_log l, araclar a
                                        where l.aracid = a.aracid
                                          and islemzamani = 
                                              (select max(l.islemzamani)
                                              from arac_zimmetleri_log l, araclar a
                                              where  l.aracid = a.aracid
                                              and l.islemtipid in (10,30)
                                              and l.islemzamani <= {0}
                                              and l.personelid = {1}
                                              and a.romorktakar = {2}
                                              )
                                          and l.islemtipid in (10,30)
                                          and l.islemzamani <= {0}
                                          and l.personelid = {1}
                                          and a.romorktakar = {2}
                                        order by l.islemzamani desc, l.araczimmetlogid DESC 
                                        limit 1) 
                                    and l.islemzamani <= {0}
                                    order by l.islemzamani desc, l.araczimmetlogid desc 
                                    limit 1
                                    ", MyFunctions.SQLTarihSaat(tarihsaat, 1, "null", 0),
                                    yenizim.personelBilgi.personelId.ToString(),
                                    MyFunctions.EscapeText(yenizim.aracBilgi.aracCinsId.ToString())), GenelStatic.myDBUtils.GetConn());
                    if (dt.Rows.Count == 0 || (aktif == 1 
                        && MyFunctions.TamSayiOlarak(dt.Rows[0]["aktif"]) == 0)) { yenizim.bagliArac = null; }
                    else
                    {
                        yenizim.bagliArac = AracUtils.AracBilgiAl(Convert.ToInt32(dt.Rows[0]["aracid"]), GenelStatic.myDBUtils.GetConn());
                    }

                }
                else
                {

                    yenizim.bagliArac = null;
                }

            }

            return yenizim;
        }



        public class ZimmetIslemArgs //silme ,iptal,bitþ zamaný deðiþmesi güncellemesi
                    // verilen zimmet baþlangýç zamaný(tarihsaat) tarih bilgisi için zimmet logdan alýnýrken bitiþ zamanýnda kullanýlýyor.
        {
            public int aracZimmetId, aracId, personelId;
            public String zimmetTipi;
            public int zmAktif;
            public String aciklama;
            public DateTime? zimmetZamani;
            public int aracTurId;
            public DateTime? teslimZamani;
            public DateTime? bitisZamani;
            /// <summary>
            /// AracZimmetBitisZamaniDeg writes this value as the new end time.
            /// </summary>
            public DateTime? islemZamani;
            public Boolean ekIslemOnaySor;
            public String islem;
            /// <summary>
            /// Set by AracZimmetle to the database function's result row.
            /// </summary>
            public DataRow SonucSatir;
            public int iptal;
            public DateTime? iptalZamani;
            public DateTime? silmeZamani;
            public string gerekce;



            /// <summary>
            /// Used to create an assignment: carries vehicle, person, type, state and the three
            /// times, while aracZimmetId stays 0 and the reason, deletion and cancellation fields
            /// stay unset.
            /// </summary>
            public ZimmetIslemArgs(String islem, int aracId, int personelId, 
                    String zimmetTipi, int aktif, DateTime? zimmetZamani, DateTime? teslimZamani, DateTime? bitisZamani)
            {
               
                this.islem = islem;
                this.aracId = aracId;
                this.personelId = personelId;
                this.zimmetTipi = zimmetTipi;
                this.zmAktif = aktif;
                this.zimmetZamani = zimmetZamani;
                this.teslimZamani = teslimZamani;
                this.bitisZamani = bitisZamani;
                
            }

            /// <summary>
            /// Used for actions on an existing assignment found by aracZimmetId: carries the
            /// reason, state and the delivery, deletion and cancellation times, while the vehicle,
            /// person and type fields keep their defaults.
            /// </summary>
            public ZimmetIslemArgs(
                int aracZimmetId, string islem, string gerekce,
                    int aktif, DateTime? teslimZamani, DateTime? silmeZamani, DateTime? iptalZamani)
            {
                
                
                this.aracZimmetId =aracZimmetId;
                this.gerekce = gerekce;
                this.zmAktif = aktif;
                this.teslimZamani = teslimZamani;                
                this.silmeZamani = silmeZamani;
                this.iptalZamani = iptalZamani;        
                
            }
        }




       /// <summary>
       /// Deletes an assignment through the database function fn_arac_zimmet_sil on the given
       /// connection, passing the id and silmeZamani. A negative p_sonuc shows p_mesaj through
       /// HataValidate and returns -1; any other result returns 1. Sender must not be null, since
       /// its ToString() labels the error.
       /// </summary>
       public static int AracZimmetSil(object Sender, AracZimmetUtils.ZimmetIslemArgs arg, NpgsqlConnection cnn)
        {
                      

            DataTable sonuc = MyDBUtils.GetAsTable(
                    "select * from fn_arac_zimmet_sil ("
                + arg.aracZimmetId.ToString() + "," 
                + MyFunctions.SQLTarihSaat(arg.silmeZamani, 1 , "null" ,0) 
                + ",-1); ", cnn);
            if (Convert.ToInt32(sonuc.Rows[0]["p_sonuc"]) < 0)
            {
                GenelStatic.HataValidate(sonuc.Rows[0]["p_mesaj"].ToString(),"Zimmet Silinemedi",Sender.ToString());
                return -1;
            }
            return 1;
        }


        /// <summary>
        /// Creates an assignment through fn_Arac_zimmetle, passing vehicle, person, type (null is
        /// sent as empty text), the three times, aktif and the current user from the settings. The
        /// query runs on the shared GenelStatic connection.
        /// </summary>
        public static int AracZimmetle(object Sender, AracZimmetUtils.ZimmetIslemArgs arg, NpgsqlConnection cnn)
        {
            String zmZamani = MyFunctions.SQLTarihSaat(arg.zimmetZamani,1,"null",0);
            String bitZamani = MyFunctions.SQLTarihSaat(arg.bitisZamani, 1, "null", 0);
            String tesZamani = MyFunctions.SQLTarihSaat(arg.teslimZamani, 1, "null", 0);
            DataTable sonuc = MyDBUtils.GetAsTable(
                  "select * from fn_Arac_zimmetle ("
                    +arg.aracId.ToString() +",null,"
                    +arg.personelId.ToString() +", " +MyFunctions.EscapeText(arg.zimmetTipi ?? "")+"," 
                    +zmZamani +"," 
                    +bitZamani +"," 
                    +tesZamani +"," 
                    + Convert.ToString(arg.zmAktif)+"," 
                    +MyFunctions.EscapeText(GenelStatic.ayarlar.kullanici)+",null, 0); ", GenelStatic.myDBUtils.GetConn());
               
          
                // The result row is stored before the check, so the caller can read p_mesaj and
                // the other output columns even after a failure.
                arg.SonucSatir = sonuc.Rows[0];             
                if (Convert.ToInt32(sonuc.Rows[0]["p_sonuc"]) < 0)
                {
                    GenelStatic.HataValidate(sonuc.Rows[0]["p_mesaj"].ToString(),"Zimmetleme Yapılamadı",Sender.ToString());
                }
            // p_sonuc is returned unchanged: a negative value means failure and has already been
            // reported above.
            return Convert.ToInt32(sonuc.Rows[0]["p_sonuc"]);
        }


        //--DÜZENLEME
        public static int AracZimmetBitisZamaniDeg(object Sender, AracZimmetUtils.ZimmetIslemArgs arg, NpgsqlConnection cnn)
        {
            // Sets the assignment's end time to arg.islemZamani, and also records the reason, the
            // current user and the database's current time as the change stamp.
            string gerekceStr="";

            // The reason is written only when it is not empty, so an empty gerekce leaves the
            // stored one as it is.
            if (MyFunctions.strBosmu(arg.gerekce)) { gerekceStr = ""; }
            else { gerekceStr = " , gerekce = " + MyFunctions.EscapeText(arg.gerekce); }
            try
            {
                // The UPDATE runs on the shared GenelStatic connection.
                MyDBUtils.execSQL("UPDATE arac_zimmetleri set bitiszamani = "+MyFunctions.SQLTarihSaat(arg.islemZamani,1,"null",0) 
                                                + gerekceStr
                    + " , deguserkodu = " + MyFunctions.EscapeText(GenelStatic.ayarlar.kullanici) 
                    + " , degzaman = " + MyFunctions.SQLTarihSaat(MyDBUtils.GetDbDateTime(),1,"null",0)
                    + " WHERE araczimmetid = "
                    + arg.aracZimmetId, GenelStatic.myDBUtils.GetConn());
            }
            catch (Exception)
            {

                // Any exception from the UPDATE is reported through HataDBUpdate and turned into
                // -1.
                GenelStatic.HataDBUpdate("Bitiş Tarihi Değiştirilemedi ! ", "İşlem Yapılamadı",Sender.ToString());
                return -1;
            }  
            // Affected rows are not checked, so an id that matches no row also returns 1.
            return 1;
        



        }
        

    }

}
