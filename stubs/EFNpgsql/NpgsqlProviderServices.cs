// Stand-in for an Entity Framework 6 provider for PostgreSQL, which isn't served. It covers only what
// the web app's SiparisContext, SatinAlmaContext and AracDokContext use; Npgsql does the connection,
// the commands and the readers.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using Npgsql;
using NpgsqlTypes;

namespace EFNpgsql
{
    /// <summary>The provider services registered for the invariant name "Npgsql".</summary>
    public sealed class NpgsqlProviderServices : DbProviderServices
    {
        public static readonly NpgsqlProviderServices Instance = new NpgsqlProviderServices();

        /// <summary>
        /// Reads nothing from the connection and returns the same token for every one, where a full
        /// provider takes the token from the server's version.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return NpgsqlProviderManifest.Token;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new NpgsqlProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var gen = new SqlGenerator();
            string sql = gen.Generate(commandTree);
            var parameters = new List<NpgsqlParameter>();
            foreach (KeyValuePair<string, TypeUsage> p in commandTree.Parameters)
                parameters.Add(new NpgsqlParameter(p.Key, DbTypeOf(p.Value)));
            parameters.AddRange(gen.ConstantParameters);
            return new NpgsqlCommandDefinition(sql, parameters);
        }

        /// <summary>The Npgsql type of a parameter of the given model type.</summary>
        internal static NpgsqlDbType DbTypeOf(TypeUsage type)
        {
            switch (((PrimitiveType)type.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int16: case PrimitiveTypeKind.Byte: return NpgsqlDbType.Smallint;
                case PrimitiveTypeKind.Int32: return NpgsqlDbType.Integer;
                case PrimitiveTypeKind.Int64: return NpgsqlDbType.Bigint;
                case PrimitiveTypeKind.Boolean: return NpgsqlDbType.Boolean;
                case PrimitiveTypeKind.Decimal: return NpgsqlDbType.Numeric;
                case PrimitiveTypeKind.Double: return NpgsqlDbType.Double;
                case PrimitiveTypeKind.Single: return NpgsqlDbType.Real;
                case PrimitiveTypeKind.DateTime: return NpgsqlDbType.Timestamp;
                case PrimitiveTypeKind.Binary: return NpgsqlDbType.Bytea;
                case PrimitiveTypeKind.Guid: return NpgsqlDbType.Uuid;
                default: return NpgsqlDbType.Text;
            }
        }
    }

    /// <summary>One generated statement; each execution gets a fresh Npgsql command.</summary>
    internal sealed class NpgsqlCommandDefinition : DbCommandDefinition
    {
        private readonly string _sql;
        private readonly List<NpgsqlParameter> _parameters;

        public NpgsqlCommandDefinition(string sql, List<NpgsqlParameter> parameters)
        {
            _sql = sql;
            _parameters = parameters;
        }

        public override DbCommand CreateCommand()
        {
            var cmd = new NpgsqlCommand(_sql);
            foreach (NpgsqlParameter p in _parameters)
                cmd.Parameters.Add(new NpgsqlParameter(p.ParameterName, p.NpgsqlDbType) { Value = p.Value });
            return cmd;
        }
    }
}
