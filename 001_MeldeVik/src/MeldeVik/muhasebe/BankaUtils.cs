/*
 * Bank helpers for the accounting module: a bank account type built on Hesap, a plain bank branch
 * record, a query that fills a branch from the bankalar and banka_hesaplari tables, a mapper from
 * a DataRow to a BankaHesap, and an IBAN checksum test. The methods are static and keep no shared
 * state. Each one reads only its arguments or the connection it is given, so they can be called in
 * any order.
 */
using System;
using System.Linq;
using System.Text;
using Npgsql;
using MeldeVik.utils;
using System.Data;
using prj1;
using prj1.utils;
using System.Text.RegularExpressions;

namespace MeldeVik.muhasebe
{
    public class BankaUtils
    {
        /// <summary>
        /// An account whose HesapTipi the constructor fixes to the bank type. The branch and bank
        /// account ids use backing fields from Hesap. The BankaSubesi object and BankaSubeId are
        /// stored separately, and nothing here keeps them in step.
        /// </summary>
        public class BankaHesap : Hesap
        {
            private BankaSubesi bankaSubesi;

            public BankaSubesi BankaSubesi
            {
                get { return bankaSubesi; }
                set { bankaSubesi = value; }
            }

            public int BankaSubeId
            {
                get { return bankaSubeId; }
                set { bankaSubeId = value; }
            }

            public int BankaHesapId
            {
                get { return bankaHesapId; }
                set { bankaHesapId = value; }
            }


            public BankaHesap()
            {
                this.HesapTipi = Sabitler.Muhasebe.HesapTipleri.banka;
            }

            override public int HesapId
            {
                get { return hesapId; }
                set { hesapId = value; }
            }
        }

        public class BankaSubesi
        {
            private int bankaId;

            public int BankaId
            {
                get { return bankaId; }
                set { bankaId = value; }
            }

            private string bankaAdi;

            public string BankaAdi
            {
                get { return bankaAdi; }
                set { bankaAdi = value; }
            }

            private int bankaSubeId;

            public int BankaSubeId
            {
                get { return bankaSubeId; }
                set { bankaSubeId = value; }
            }
            private string bankaSubeAdi;

            public string BankaSubeAdi
            {
                get { return bankaSubeAdi; }
                set { bankaSubeAdi = value; }
            }

            private string aciklama;

            public string Aciklama
            {
                get { return aciklama; }
                set { aciklama = value; }
            }
            private int aktif;

            public int Aktif
            {
                get { return aktif; }
                set { aktif = value; }
            }

        }
        /// <summary>
        /// Looks up one branch by id, joined to its bank. It returns null when no row matches;
        /// otherwise it builds the object from the first row only. Aktif, bankasubeid and bankaid
        /// go through Convert.ToInt32, so a DBNull there throws, while DBNull in a text column
        /// becomes an empty string.
        /// </summary>
        public static BankaSubesi BankaSubesiBilgiAl(int bankaSubeId, NpgsqlConnection conn)
        {
            DataTable dt = MyDBUtils.GetAsTable(
                string.Format(
                @"Select h.aktif, b.bankaadi, b.bankaid, h.bankasubeid, h.bankasubeadi , h.aciklama
                            from bankalar b, banka_hesaplari h
                            where b.bankaid = h.bankaid
                            and h.bankasubeid = {0}",
                System.Convert.ToString(bankaSubeId)), conn);

            if (dt.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                DataRow dr = null;
                dr = dt.Rows[0];
                BankaSubesi r = new BankaSubesi();
                r.Aktif = System.Convert.ToInt32(dr["aktif"]);
                r.BankaSubeId = System.Convert.ToInt32(dr["bankasubeid"]);
                r.BankaSubeAdi = System.Convert.ToString(dr["bankasubeadi"]);
                r.Aciklama = System.Convert.ToString(dr["aciklama"]);
                r.BankaAdi = System.Convert.ToString(dr["bankaadi"]);
                r.BankaId = System.Convert.ToInt32(dr["bankaid"]);
                return r;
            }

        }

        /// <summary>
        /// Expects a row with bankahesapid, bankasubeid, bankaadi and bankasubeadi. The card name
        /// joins the bank and branch names, so bank "X" with branch "Y" gives "X - Y". HesapId and
        /// the BankaSubesi object are left unset.
        /// </summary>
        public static BankaHesap HesapBilgiYukle(DataRow r)
        {
            BankaHesap h = new BankaHesap();
            h.BankaHesapId = System.Convert.ToInt32(r["bankahesapid"]);
            h.BankaSubeId = System.Convert.ToInt32(r["bankasubeid"]);
            h.hesapKartAdi = System.Convert.ToString(r["bankaadi"]) + " - " + System.Convert.ToString(r["bankasubeadi"]);
            return h;
        }

        /// <summary>
        /// Checks an IBAN with the mod-97 rule and returns true only when the remainder is 1. Any
        /// exception gives false, including null input failing at ToUpper.
        /// </summary>
        public static bool IbanKont(string iban)
        {
            try
            {

                iban = iban.ToUpper();

                // Inputs shorter than 26 characters are rejected here, counted before spaces are
                // removed below.
                if (iban.Length < 26)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(iban))
                {
                    return false;
                }

                if (Regex.IsMatch(iban, "^[A-Z0-9]"))
                {
                    int result;
                    string ibanNumeric;
                    iban = iban.Replace(" ", string.Empty);
                    // The first four characters move to the end before conversion, as the mod-97
                    // rule requires.
                    var rearranged = iban.Substring(4, iban.Length - 4) + iban.Substring(0, 4);
                    // Letters become two-digit numbers: 'A' (65) minus 55 gives 10 and 'Z' gives
                    // 35. Digits stay single digits.
                    const int offset = 55;
                    StringBuilder sb = new StringBuilder();
                    foreach (char character in rearranged)
                    {
                        int alpha;
                        if (char.IsLetter(character))
                        {
                            alpha = character - offset;
                        }
                        else
                        {
                            alpha = int.Parse(character.ToString());
                        }
                        sb.Append(alpha);
                    }

                    ibanNumeric = sb.ToString();
                    // The remainder is folded in digit by digit so the long number never overflows
                    // an int. For the digits "1234" the steps are 1, 12, 123%97=26, then
                    // 264%97=70.
                    result = int.Parse(ibanNumeric.Substring(0, 1));
                    for (int i = 1; i < ibanNumeric.Length; i++)
                    {
                        var value = int.Parse(ibanNumeric.Substring(i, 1));
                        result *= 10;
                        result += value;
                        result %= 97;
                    }
                    return result == 1;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }


    }
}
