/*
 * Supplies an always-true SQL condition, ignoring the user code and alias.
 */
using prj1.utils;

namespace MeldeVik.personeltasima
{
    public class GuvenPT
    {
        public static string PTGuvenlikKosulSQL(string userkodu, string tbAlias)
        {
            return @" 1=1 ";
        }
    }
}
