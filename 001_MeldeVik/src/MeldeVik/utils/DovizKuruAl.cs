using System;
using Npgsql;

namespace MeldeVik.utils
{
    /// <summary>Exchange rates from the database.</summary>
    public class DovizKuruAl
    {
        /// <summary>The rate of the currency on the date (fn_kur_al); 0 when none is recorded.</summary>
        public static decimal KurAl(DateTime tarih, string parabirimi, NpgsqlConnection conn)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand("select fn_kur_al(@tarih::date, @parabirimi, '')", conn))
            {
                cmd.Parameters.AddWithValue("tarih", tarih.Date);
                cmd.Parameters.AddWithValue("parabirimi", parabirimi);
                object kur = cmd.ExecuteScalar();
                return kur == null || kur == DBNull.Value ? 0m : Convert.ToDecimal(kur);
            }
        }
    }
}
