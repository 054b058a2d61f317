/*
 * Decides whether the signed-in user may run a given area, controller and action. It builds a
 * filter from the stored names, queries guven_form joined to the permissions of the user's groups,
 * and grants access when any row comes back. Unauthenticated requests are refused without a query.
 * SecurityExtentions supplies the cast from the current principal to CustomPrincipal that this
 * check and MenuHelper both use.
 */
using Npgsql;
using prj1;
using prj1.utils;
using System;
using System.Data;
using System.Linq;
using System.Web;

namespace DalneVio.Code.Security
{
    public class GuvenlikUtilsUtils
    {

        public string AreaName { get; set; }
        public string ControllerName { get; set; }
        public string ActionName { get; set; }

        /// <summary>
        /// A null AreaName later drops the area condition, so forms are then matched on controller
        /// and action alone.
        /// </summary>
        public GuvenlikUtilsUtils(string pArea, string pController, string pAction)
        {
            AreaName = pArea;
            ControllerName = pController;
            ActionName = pAction;
        }

        public Boolean MethodYetki()
        {
            Genel genel = WebUtils.GenBase;

            if (HttpContext.Current.User.Identity.IsAuthenticated)
            {
                // The cast throws if the principal is not a CustomPrincipal, and that exception is
                // not caught here.
                CustomIdentity i = HttpContext.Current.User.ToCustomPrincipal().CustomIdentity;

                string condition = null;
                if (AreaName == null)
                {
                    // A form row with a null action covers every action of the controller.
                    condition = String.Format( " f.controller = {0} and (f.action = {1} or f.action is null)", 
                                MyFunctions.SQLEscapeText(ControllerName), 
                                MyFunctions.SQLEscapeText(ActionName));
                }
                else
                {
                    // With an area given, the form's area must match as well.
                    condition = String.Format(" f.controller = {0} and (f.action = {1} or f.action is null) \r\n                                                and f.area = {2} ",
                               MyFunctions.SQLEscapeText(ControllerName, 1),
                               MyFunctions.SQLEscapeText(ActionName, 1),
                               MyFunctions.SQLEscapeText(AreaName, 1) );

                }


                // Only tip = 2 forms count. bit_or merges each group's flags, with form defaults
                // standing in where a group value is null. MethodYetki reads only the row count,
                // so the flag values do not change the result.
                String cmdtext = String.Format(
                                               "select f.guvenformid, f.formadi, y.kullgrupid,\r\n\t                                            bit_or (coalesce(y.kendi, f.defkendi)) kendi,\r\n\t                                            bit_or (coalesce(y.masrafmerkezi, f.defmasrafmerkezi)) masrafmerkezi,\r\n\t                                            bit_or (coalesce(y.sirket, f.defsirket)) sirket,\r\n\t                                            bit_or (coalesce(y.genel, f.defgenel)) genel\r\n                                                ,f.area, f.controller, f.action\r\n                                            from guven_form f \r\n                                            INNER join guven_kull_grup_form_yetki y on f.guvenformid = y.guvenformid\r\n                                            and kullgrupid in (select kullgrupid from kull_grup_ind where userkodu = {0}) \r\n                                              where f.tip = 2\r\n                                              and {1}\r\n\t\t\t\t\t\t\t\t\t\t    group by f.guvenformid,  y.kullgrupid, f.formadi, f.area, f.controller, f.action ", 
                                               MyFunctions.SQLEscapeText(i.UserKodu, 1), condition );


                // A fresh connection is opened for each check and disposed when the block ends.
                using (NpgsqlConnection conn = genel.myDBUtils.YeniBaglantiAl())
                {
                    DataTable l_dt = MyDBUtils.GetAsTable(cmdtext, conn);


                    // True when at least one of the user's groups has a permission row for a
                    // matching form, whatever its flags.
                    return l_dt.Rows.Count > 0; 

                }

            }
            else
            {
                return false;
            }
        }

    }

    public static class SecurityExtentions
    {
         
        public static CustomPrincipal ToCustomPrincipal(this System.Security.Principal.IPrincipal principal)
        {
            // A direct cast, so a principal of another type throws InvalidCastException instead of
            // yielding null.
            return (CustomPrincipal)principal;
        }
    }
}
