/*
 * MVC controller whose static helpers resolve an oturumid to a userkodu through the oturum_log
 * table. OturumBilgisiKontrol also sets GuvenlikUtil.LoggedUser and oturumid when no user is set
 * yet; UserkoduAl only returns the code.
 */
using Npgsql;
using prj1;
using prj1.utils;
using System;
using System.Data;
using System.Web;
using System.Web.Mvc;

namespace DalneVio.Code.Security
{
    public class DummyAcc : Controller
    {
        // GET: /DummyAcc/
        public ActionResult Index()
        {
            return View();
        }

        public static int OturumBilgisiKontrol(int oturumId, NpgsqlConnection conn)
        {
            try
            {
                // When LoggedUser is already set, no lookup is done and 0 is returned, even for a
                // different oturumId.
                if (string.IsNullOrEmpty(GuvenlikUtil.LoggedUser))
                {
                    DataTable l_dt = MyDBUtils.GetAsTable("Select userkodu from oturum_log where oturumid = " + oturumId.ToString(), conn);

                    if (l_dt.Rows.Count == 0)
                    {
                        return -1; //Oturum bilgisi alınamadı
                    }


                    GuvenlikUtil.LoggedUser = Convert.ToString(l_dt.Rows[0]["userkodu"]);
                    GuvenlikUtil.oturumid = oturumId;

                }

            }
            catch (Exception)
            {

                // Any query or conversion error is folded into the same -1 as a missing row.
                return -1;
            }

            return 0;
        }


        public static string UserkoduAl(int oturumId, NpgsqlConnection conn)
        {
            try
            {
                DataTable l_dt = MyDBUtils.GetAsTable("Select userkodu from oturum_log where oturumid = " + oturumId.ToString(), conn);

                if (l_dt.Rows.Count == 0)
                {
                    return null; //Oturum bilgisi alınamadı
                }

                return Convert.ToString(l_dt.Rows[0]["userkodu"]);


            }
            catch (Exception)
            {

                // Errors and missing rows both come back as null, which the API controller treats
                // as a missing session.
                return null;
            }

        }

    }
}
