using Npgsql;
using prj1.utils;
using System;
using System.Web;

namespace DalneVio.Code.Security
{
    /// <summary>
    /// Guven_Sat_Al tablosunda WHERE clause'a guvenlik giriş bilgisi sunar.
    /// </summary>
    public class GuvenSatinAlma
    {
        /// <summary>
        /// The fragment starts with "and", so it is appended after an existing WHERE condition. It
        /// never narrows the rows.
        /// </summary>
        public string GuvenlikKosul(String alia, Genel genel)
        {
            return " and 1=1 ";
        }

    }
}
