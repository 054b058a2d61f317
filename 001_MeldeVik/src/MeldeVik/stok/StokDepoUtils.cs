/*
 * Caches warehouse records read from st_depolar in one static list shared by all callers, and
 * loads each warehouse's address list from st_depo_adresleri the first time it is asked for.
 * DepoBilgiAl first scans the cache by id. On a miss it calls DepoBilgiYukle, which maps a single
 * row to a DepoBilgi, and appends the result only when the load succeeded. The address list is
 * fetched through the warehouse's own Conn when one is set, otherwise through the shared
 * connection from Genel.GenelStatic. DepoListReset empties the cache but keeps the list, so later
 * lookups reload warehouses one id at a time.
 */
using MeldeVik.utils;
using prj1;
using prj1.utils;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;


namespace MeldeVik.stok
{
    public class StokDepoUtils
    {
        /// <summary>
        /// Stays null until the first DepoBilgiAl call creates it; after that it is only emptied,
        /// never set back to null, unless the Depolar setter replaces it.
        /// </summary>
        static List<DepoBilgi> depolar = null;
        public class DepoBilgi
        {
            public int stDepoId;
            public string stDepoAdi;
            public bool eksiCalisir;
            public bool girisCikisEslestir;
            DepoAdresleri depoAdresleriObj = null;
            public DepoAdresleri DepoAdresleriObj
            {
                get
                {
                    // The addresses are queried once per DepoBilgi and then reused, so setting
                    // Conn after the first read has no effect; assigning null through the setter
                    // makes the next read query again.
                    if (depoAdresleriObj == null)
                    {
                        NpgsqlConnection cnn = (conn == null ? prj1.utils.Genel.GenelStatic.myDBUtils.GetConn() : conn);
                        depoAdresleriObj = new DepoAdresleri(stDepoId, cnn);
                    }
                    return depoAdresleriObj;
                }
                set
                {
                    depoAdresleriObj = value;
                }
            }

            NpgsqlConnection conn = null;
            public NpgsqlConnection Conn { get { return conn; } set { conn = value; } }

            List<DepoAdresBilgi> depoAdresleri;
            /// <summary>
            /// Every read goes through DepoAdresleriObj, so the first read of this property runs
            /// the address query.
            /// </summary>
            public List<DepoAdresBilgi> DepoAdresleri { get { return DepoAdresleriObj.Adresler; } }

            /// <summary>
            /// Returns the position of the first address with the given id in the id-ordered list,
            /// or -1 when none matches; for example, with ids 3, 7, 9 loaded, id 7 gives 1.
            /// </summary>
            public int GetDepoAdresIndex(int stDepoAdresId)
            {
                foreach (DepoAdresBilgi item in DepoAdresleri)
                {
                    if (item.StDepoAdresId == stDepoAdresId)
                    {
                        return DepoAdresleri.IndexOf(item);
                    }
                }
                return -1;
            }
            public DepoAdresBilgi GetDepoAdres(int stDepoAdresId)
            {
                foreach (DepoAdresBilgi item in DepoAdresleri)
                {
                    if (item.StDepoAdresId == stDepoAdresId)
                    {
                        return item;
                    }
                }
                return null;
            }
        }
        public class DepoAdresleri
        {
            List<DepoAdresBilgi> adresler;

            public List<DepoAdresBilgi> Adresler
            {
                get { return adresler; }
                set { adresler = value; }
            }
            int depoId = -1;
            /// <summary>
            /// Rows come sorted by stdepoadresid ascending, so list positions follow id order; a
            /// warehouse with no addresses gets an empty list, not null.
            /// </summary>
            public DepoAdresleri(int stDepoId, NpgsqlConnection conn)
            {
                DataTable dt = MyDBUtils.GetAsTable(string.Format(
                            @"select a.stdepoadresid, a.stdepoadresadi 
                            from st_depo_adresleri a
                            where stdepoid = {0}
                            order by a.stdepoadresid
                            ", stDepoId), conn);


                adresler = new List<DepoAdresBilgi>();
                foreach (DataRow dr in dt.Rows)
                {
                    DepoAdresBilgi adr = new DepoAdresBilgi(Convert.ToInt32(dr["stdepoadresid"]), Convert.ToString(dr["stdepoadresadi"]));
                    Adresler.Add(adr);


                }


            }

        }
        public class DepoAdresBilgi
        {
            int stDepoAdresId;
            string stDepoAdresAdi;
            public int StDepoAdresId { get { return stDepoAdresId; } set { stDepoAdresId = value; } }
            public string StDepoAdresAdi { get { return stDepoAdresAdi; } set { stDepoAdresAdi = value; } }
            public DepoAdresBilgi(int stDepoAdresId, string stDepoAdresAdi)
            {
                this.stDepoAdresId = stDepoAdresId;
                this.stDepoAdresAdi = stDepoAdresAdi;
            }
        }
        /// <summary>
        /// The list object is kept, so DepoBilgiAl takes its scan-then-load path afterwards instead
        /// of recreating the list.
        /// </summary>
        public static void DepoListReset()
        {

            if (depolar != null)
                depolar.Clear();

        }
        public static List<DepoBilgi> Depolar { get { return depolar; } set { depolar = value; } }
        /// <summary>
        /// Returns a cached warehouse or loads and caches it. A failed load returns null and is not
        /// cached.
        /// </summary>
        public static DepoBilgi DepoBilgiAl(int p_stDepoId, NpgsqlConnection p_cnn)
        {
            DepoBilgi d = null;
            // On the very first call the list is created even when the load fails; for example, a
            // first call with id 0 returns null and leaves an empty cache, so the next call
            // reaches the scan branch.
            if (depolar == null)
            {
                d = DepoBilgiYukle(p_stDepoId, p_cnn);
                depolar = new List<DepoBilgi>();
                if (d != null) depolar.Add(d);
            }
            else
            {
                foreach (DepoBilgi item in depolar)
                {
                    if (item.stDepoId == p_stDepoId)
                    {
                        return item;
                    }
                }
                if (d == null)
                {
                    d = DepoBilgiYukle(p_stDepoId, p_cnn);
                    if (d != null) depolar.Add(d);
                }
            }
            return d;
        }
        public static DepoBilgi DepoBilgiYukle(int p_stDepoId, NpgsqlConnection p_cnn)
        {
            // An id of zero or below returns null without querying the database.
            if (p_stDepoId <= 0)
            {
                return null;
            }
            DataTable dt = MyDBUtils.GetAsTable("SELECT * FROM st_depolar WHERE stdepoid = " + MyFunctions.MetinOlarak(p_stDepoId), p_cnn);
            if (dt == null)
            {
                return null;
            }
            try
            {
                // Exactly one matching row is required; zero rows, or more than one, yields null,
                // and the caller does not cache that result.
                if (dt.Rows.Count == 1)
                {
                    DataRow dr = dt.Rows[0];
                    DepoBilgi d = new DepoBilgi();
                    d.stDepoId = MyFunctions.TamSayiOlarak(dr["stdepoid"]);
                    d.stDepoAdi = MyFunctions.MetinOlarak(dr["stdepoadi"]);
                    d.eksiCalisir = MyFunctions.BoolOlarak(dr["eksicalisir"], true);
                    d.girisCikisEslestir = MyFunctions.BoolOlarak(dr["giriscikiseslestir"], false);
                    return d;
                }
                return null;
            }
            finally
            {

            }
        }



    }
}
