// Stand-in for an Entity Framework 6 provider for PostgreSQL, which isn't served: the store types the
// three DbContexts' columns map to (integers, numeric, float, text, timestamp) and no store functions.
using System;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Xml;

namespace EFNpgsql
{
    internal sealed class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        internal const string Token = "15";

        private const string Xml =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<ProviderManifest Namespace=""Npgsql"" xmlns=""http://schemas.microsoft.com/ado/2006/04/edm/providermanifest"">
  <Types>
    <Type Name=""int2"" PrimitiveTypeKind=""Int16"" />
    <Type Name=""int4"" PrimitiveTypeKind=""Int32"" />
    <Type Name=""int8"" PrimitiveTypeKind=""Int64"" />
    <Type Name=""bool"" PrimitiveTypeKind=""Boolean"" />
    <Type Name=""float4"" PrimitiveTypeKind=""Single"" />
    <Type Name=""float8"" PrimitiveTypeKind=""Double"" />
    <Type Name=""numeric"" PrimitiveTypeKind=""Decimal"">
      <FacetDescriptions>
        <Precision Minimum=""1"" Maximum=""1000"" DefaultValue=""28"" Constant=""false"" />
        <Scale Minimum=""0"" Maximum=""1000"" DefaultValue=""8"" Constant=""false"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""text"" PrimitiveTypeKind=""String"">
      <FacetDescriptions>
        <MaxLength DefaultValue=""1073741823"" Constant=""true"" />
        <Unicode DefaultValue=""true"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""timestamp"" PrimitiveTypeKind=""DateTime"">
      <FacetDescriptions>
        <Precision Minimum=""0"" Maximum=""6"" DefaultValue=""6"" Constant=""false"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""bytea"" PrimitiveTypeKind=""Binary"">
      <FacetDescriptions>
        <MaxLength DefaultValue=""2147483647"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""uuid"" PrimitiveTypeKind=""Guid"" />
  </Types>
  <Functions />
</ProviderManifest>";

        public NpgsqlProviderManifest() : base(XmlReader.Create(new StringReader(Xml))) { }

        public override bool SupportsInExpression()
        {
            return true;
        }

        /// <summary>The model type a store column of this type reads as.</summary>
        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            PrimitiveType edm = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            switch (edm.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String: return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case PrimitiveTypeKind.Binary: return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case PrimitiveTypeKind.Decimal: return TypeUsage.CreateDecimalTypeUsage(edm);
                case PrimitiveTypeKind.DateTime: return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                default: return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        /// <summary>The store column type a model property maps to.</summary>
        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            string name;
            switch (((PrimitiveType)edmType.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.Int16: name = "int2"; break;
                case PrimitiveTypeKind.Int32: name = "int4"; break;
                case PrimitiveTypeKind.Int64: name = "int8"; break;
                case PrimitiveTypeKind.Boolean: name = "bool"; break;
                case PrimitiveTypeKind.Single: name = "float4"; break;
                case PrimitiveTypeKind.Double: name = "float8"; break;
                case PrimitiveTypeKind.Decimal: name = "numeric"; break;
                case PrimitiveTypeKind.String: name = "text"; break;
                case PrimitiveTypeKind.DateTime: name = "timestamp"; break;
                case PrimitiveTypeKind.Binary: name = "bytea"; break;
                case PrimitiveTypeKind.Guid: name = "uuid"; break;
                default: throw new NotSupportedException("No PostgreSQL type for " + edmType.EdmType.Name);
            }
            PrimitiveType store = StoreTypeNameToStorePrimitiveType[name];
            switch (name)
            {
                // Precision 28 and scale 8 are set whatever facets the model property carries, and
                // strings always map to text. A full provider takes precision, scale and length
                // from the facets of edmType.
                case "numeric": return TypeUsage.CreateDecimalTypeUsage(store, 28, 8);
                case "timestamp": return TypeUsage.CreateDateTimeTypeUsage(store, 6);
                default: return TypeUsage.CreateDefaultTypeUsage(store);
            }
        }

        /// <summary>
        /// Gives null for every information type, where a full provider returns its store schema
        /// definition and mapping XML.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            return null;
        }
    }
}
