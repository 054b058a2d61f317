/*
 * Attaches a command builder to an adapter and copies its generated insert, update and delete
 * commands onto it, with SetAllValues set so that updates write every column.
 */
using Npgsql;

namespace MeldeVik.utils
{
    public class NpgsqlHelper
    {

        public static NpgsqlCommandBuilder GetBuilderWithGeneratedCommands(ref NpgsqlDataAdapter adp )
        {
            NpgsqlCommandBuilder cb = new NpgsqlCommandBuilder(adp);
            cb.SetAllValues = true;
            adp.UpdateCommand = cb.GetUpdateCommand();
            adp.InsertCommand = cb.GetInsertCommand();
            adp.DeleteCommand = cb.GetDeleteCommand();
            return cb;
        }
    }
}
