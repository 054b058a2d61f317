/*
 * Terminates the server processes listed in db1.v_user_term_backend whose backend started on a
 * date before the one from MyDBUtils.GetDbDateTime, then returns 1.
 */
using System.Linq;
using Npgsql;
using prj1;


namespace MeldeVik.utils
{
    public class TerminateBackend
    {
        public static int TBackend(NpgsqlConnection conn)
        {
            MyDBUtils.execSQL(string.Format(@"select pg_terminate_backend(procpid) 
                                                from db1.v_user_term_backend 
                                                where 
                                                cast(backend_start as date) < cast('{0}' as date)", MyDBUtils.GetDbDateTime())
                , conn);
            return 1;
        }
    }
}
