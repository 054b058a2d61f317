// Stand-in for an Entity Framework 6 provider for PostgreSQL, which isn't served: PostgreSQL text for
// the command trees the web app's three DbContexts produce - scans, filters, IN lists, comparisons,
// joins, projections, sorts, skip/take, counts, and the UPDATE that SaveChanges issues.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;
using Npgsql;

namespace EFNpgsql
{
    internal sealed class SqlGenerator : DbExpressionVisitor<string>
    {
        /// <summary>Values of an UPDATE, sent as parameters rather than pasted in.</summary>
        internal readonly List<NpgsqlParameter> ConstantParameters = new List<NpgsqlParameter>();

        private readonly Dictionary<string, Sym> _scope = new Dictionary<string, Sym>();
        private bool _constantsAsParameters;
        private int _aliasCount;
        private int _columnCount;

        /// <summary>
        /// Only query and update trees get SQL. An insert, delete or function tree throws here,
        /// where a full provider writes INSERT, DELETE and function calls, so new rows cannot be
        /// saved through this stub.
        /// </summary>
        public string Generate(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
                return Relation(query.Query).ToSql(this);
            var update = tree as DbUpdateCommandTree;
            if (update != null)
                return Update(update);
            throw new NotSupportedException(tree.GetType().Name + " is not supported");
        }

        private string Update(DbUpdateCommandTree tree)
        {
            // An update that must read store-generated values back throws, where a full provider
            // appends a RETURNING clause for them.
            if (tree.Returning != null)
                throw new NotSupportedException("UPDATE ... RETURNING is not supported");
            _constantsAsParameters = true;
            var scan = (DbScanExpression)tree.Target.Expression;
            string alias = NewAlias();
            _scope[tree.Target.VariableName] = new TableSym(alias, null);
            var sets = tree.SetClauses.Cast<DbSetClause>()
                .Select(s => Quote(((DbPropertyExpression)s.Property).Property.Name) + " = " + s.Value.Accept(this));
            return "UPDATE " + TableName(scan.Target) + " AS " + Quote(alias) + " SET " + string.Join(", ", sets) +
                   " WHERE " + tree.Predicate.Accept(this);
        }

        // ---- names -------------------------------------------------------------------------------

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private string NewAlias()
        {
            return "t" + (++_aliasCount).ToString(CultureInfo.InvariantCulture);
        }

        private static string TableName(EntitySetBase set)
        {
            string table = set.Table ?? set.Name;
            return string.IsNullOrEmpty(set.Schema) ? Quote(table) : Quote(set.Schema) + "." + Quote(table);
        }

        internal static string StoreTypeName(TypeUsage type)
        {
            switch (((PrimitiveType)type.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int16: case PrimitiveTypeKind.Byte: return "int2";
                case PrimitiveTypeKind.Int32: return "int4";
                case PrimitiveTypeKind.Int64: return "int8";
                case PrimitiveTypeKind.Boolean: return "bool";
                case PrimitiveTypeKind.Single: return "float4";
                case PrimitiveTypeKind.Double: return "float8";
                case PrimitiveTypeKind.Decimal: return "numeric";
                case PrimitiveTypeKind.DateTime: return "timestamp";
                case PrimitiveTypeKind.Binary: return "bytea";
                case PrimitiveTypeKind.Guid: return "uuid";
                default: return "text";
            }
        }

        // ---- what a bound variable stands for ----------------------------------------------------

        /// <summary>A row source in a FROM clause: a variable or one member of a joined row.</summary>
        private abstract class Sym { }

        /// <summary>Columns of one FROM item; Columns maps a property to a renamed column.</summary>
        private sealed class TableSym : Sym
        {
            public readonly string Alias;
            public readonly Dictionary<string, string> Columns;
            public TableSym(string alias, Dictionary<string, string> columns) { Alias = alias; Columns = columns; }
            public string Column(string property)
            {
                string col;
                if (Columns == null || !Columns.TryGetValue(property, out col))
                    col = property;
                return Quote(Alias) + "." + Quote(col);
            }
        }

        /// <summary>The row of a join: one member per joined input.</summary>
        private sealed class JoinSym : Sym
        {
            public readonly Dictionary<string, Sym> Members = new Dictionary<string, Sym>();
            public readonly Dictionary<string, EdmType> Types = new Dictionary<string, EdmType>();
        }

        // ---- SELECT statements -------------------------------------------------------------------

        /// <summary>One SELECT being built up from relational nodes.</summary>
        private sealed class Select
        {
            public string From;
            public Sym Sym;
            public EdmType RowType;
            public readonly List<string> Where = new List<string>();
            public List<string> OrderBy;
            public List<string> Columns;      // "expr AS name"; null selects the input row
            public List<string> GroupBy;
            public string Offset;
            public string Limit;

            public bool IsBare
            {
                get { return Where.Count == 0 && OrderBy == null && Columns == null && GroupBy == null && Offset == null && Limit == null; }
            }

            public string ToSql(SqlGenerator gen)
            {
                var sb = new StringBuilder("SELECT ");
                sb.Append(Columns != null ? string.Join(", ", Columns) : string.Join(", ", gen.PassThrough(this, null)));
                sb.Append(" FROM ").Append(From);
                if (Where.Count > 0) sb.Append(" WHERE ").Append(string.Join(" AND ", Where));
                if (GroupBy != null && GroupBy.Count > 0) sb.Append(" GROUP BY ").Append(string.Join(", ", GroupBy));
                if (OrderBy != null && OrderBy.Count > 0) sb.Append(" ORDER BY ").Append(string.Join(", ", OrderBy));
                if (Limit != null) sb.Append(" LIMIT ").Append(Limit);
                if (Offset != null) sb.Append(" OFFSET ").Append(Offset);
                return sb.ToString();
            }
        }

        /// <summary>
        /// The select list that hands the input row on. A join's members get columns of their own
        /// (renamed when outNames is given) so that equal names from two tables stay apart.
        /// </summary>
        private List<string> PassThrough(Select s, Dictionary<Sym, Dictionary<string, string>> outNames)
        {
            var cols = new List<string>();
            var t = s.Sym as TableSym;
            if (t != null)
            {
                cols.Add(Quote(t.Alias) + ".*");
                return cols;
            }
            Flatten(s.Sym, s.RowType, cols, outNames);
            return cols;
        }

        private void Flatten(Sym sym, EdmType type, List<string> cols, Dictionary<Sym, Dictionary<string, string>> outNames)
        {
            var join = sym as JoinSym;
            if (join != null)
            {
                foreach (var m in join.Members)
                    Flatten(m.Value, join.Types[m.Key], cols, outNames);
                return;
            }
            var t = (TableSym)sym;
            var names = new Dictionary<string, string>();
            foreach (EdmMember p in Properties(type))
            {
                string name = "c" + (++_columnCount).ToString(CultureInfo.InvariantCulture);
                names[p.Name] = name;
                cols.Add(t.Column(p.Name) + " AS " + Quote(name));
            }
            if (outNames != null) outNames[sym] = names;
        }

        private static IEnumerable<EdmMember> Properties(EdmType type)
        {
            var structural = type as StructuralType;
            if (structural == null) throw new NotSupportedException("No columns for " + type.Name);
            var entity = type as EntityType;
            if (entity != null) return entity.Properties;
            var row = type as RowType;
            if (row != null) return row.Properties;
            return structural.Members;
        }

        private static EdmType ElementType(DbExpression e)
        {
            return ((CollectionType)e.ResultType.EdmType).TypeUsage.EdmType;
        }

        /// <summary>Makes the statement a subquery in the FROM clause of a new one.</summary>
        private Select Wrap(Select inner)
        {
            string alias = NewAlias();
            var outer = new Select { RowType = inner.RowType };
            if (inner.Columns != null || inner.Sym is TableSym)
            {
                Dictionary<string, string> columns = inner.Columns == null ? ((TableSym)inner.Sym).Columns : null;
                outer.Sym = new TableSym(alias, columns);
                outer.From = "(" + inner.ToSql(this) + ") AS " + Quote(alias);
                return outer;
            }
            var outNames = new Dictionary<Sym, Dictionary<string, string>>();
            var cols = PassThrough(inner, outNames);
            outer.Sym = Rebase(inner.Sym, inner.RowType, alias, outNames);
            inner.Columns = cols;
            outer.From = "(" + inner.ToSql(this) + ") AS " + Quote(alias);
            return outer;
        }

        private Sym Rebase(Sym sym, EdmType type, string alias, Dictionary<Sym, Dictionary<string, string>> outNames)
        {
            var join = sym as JoinSym;
            if (join == null)
                return new TableSym(alias, outNames[sym]);
            var copy = new JoinSym();
            foreach (var m in join.Members)
            {
                copy.Members[m.Key] = Rebase(m.Value, join.Types[m.Key], alias, outNames);
                copy.Types[m.Key] = join.Types[m.Key];
            }
            return copy;
        }

        /// <summary>A FROM item for a join input: the bare table or join, else a subquery.</summary>
        private Select FromItem(DbExpression e)
        {
            Select s = Relation(e);
            return s.IsBare ? s : Wrap(s);
        }

        /// <summary>The statement of a relational (collection-valued) expression.</summary>
        private Select Relation(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    string alias = NewAlias();
                    return new Select
                    {
                        From = TableName(((DbScanExpression)e).Target) + " AS " + Quote(alias),
                        Sym = new TableSym(alias, null),
                        RowType = ElementType(e)
                    };
                }
                case DbExpressionKind.Filter:
                {
                    var f = (DbFilterExpression)e;
                    Select s = Relation(f.Input.Expression);
                    if (s.Columns != null || s.Limit != null || s.Offset != null || s.GroupBy != null)
                        s = Wrap(s);
                    _scope[f.Input.VariableName] = s.Sym;
                    s.Where.Add(f.Predicate.Accept(this));
                    return s;
                }
                case DbExpressionKind.Project:
                {
                    var p = (DbProjectExpression)e;
                    Select s = Relation(p.Input.Expression);
                    if (s.Columns != null)
                        s = Wrap(s);
                    _scope[p.Input.VariableName] = s.Sym;
                    var row = p.Projection as DbNewInstanceExpression;
                    if (row == null || !(row.ResultType.EdmType is RowType))
                        throw new NotSupportedException("Projection of " + p.Projection.ExpressionKind + " is not supported");
                    var members = ((RowType)row.ResultType.EdmType).Properties;
                    s.Columns = new List<string>();
                    for (int i = 0; i < members.Count; i++)
                        s.Columns.Add(row.Arguments[i].Accept(this) + " AS " + Quote(members[i].Name));
                    s.RowType = row.ResultType.EdmType;
                    return s;
                }
                case DbExpressionKind.Sort:
                {
                    var o = (DbSortExpression)e;
                    Select s = Relation(o.Input.Expression);
                    if (s.Columns != null || s.Limit != null || s.Offset != null || s.GroupBy != null)
                        s = Wrap(s);
                    _scope[o.Input.VariableName] = s.Sym;
                    s.OrderBy = o.SortOrder.Select(SortKey).ToList();
                    return s;
                }
                case DbExpressionKind.Skip:
                {
                    var k = (DbSkipExpression)e;
                    Select s = Relation(k.Input.Expression);
                    if (s.Columns != null || s.Limit != null || s.Offset != null || s.GroupBy != null)
                        s = Wrap(s);
                    _scope[k.Input.VariableName] = s.Sym;
                    s.OrderBy = k.SortOrder.Select(SortKey).ToList();
                    s.Offset = k.Count.Accept(this);
                    return s;
                }
                case DbExpressionKind.Limit:
                {
                    var l = (DbLimitExpression)e;
                    if (l.WithTies) throw new NotSupportedException("LIMIT WITH TIES is not supported");
                    Select s = Relation(l.Argument);
                    if (s.Limit != null)
                        s = Wrap(s);
                    s.Limit = l.Limit.Accept(this);
                    return s;
                }
                case DbExpressionKind.GroupBy:
                {
                    var g = (DbGroupByExpression)e;
                    Select s = Relation(g.Input.Expression);
                    if (s.Columns != null || s.Limit != null || s.Offset != null || s.OrderBy != null || s.GroupBy != null)
                        s = Wrap(s);
                    _scope[g.Input.VariableName] = s.Sym;
                    _scope[g.Input.GroupVariableName] = s.Sym;
                    var members = ((RowType)ElementType(g)).Properties;
                    s.Columns = new List<string>();
                    s.GroupBy = new List<string>();
                    int i = 0;
                    foreach (DbExpression key in g.Keys)
                    {
                        string k = key.Accept(this);
                        s.GroupBy.Add(k);
                        s.Columns.Add(k + " AS " + Quote(members[i++].Name));
                    }
                    foreach (DbAggregate a in g.Aggregates)
                        s.Columns.Add(Aggregate(a) + " AS " + Quote(members[i++].Name));
                    s.RowType = ElementType(g);
                    return s;
                }
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                {
                    var j = (DbJoinExpression)e;
                    Select left = FromItem(j.Left.Expression);
                    Select right = FromItem(j.Right.Expression);
                    var sym = new JoinSym();
                    sym.Members[j.Left.VariableName] = left.Sym;
                    sym.Types[j.Left.VariableName] = left.RowType;
                    sym.Members[j.Right.VariableName] = right.Sym;
                    sym.Types[j.Right.VariableName] = right.RowType;
                    _scope[j.Left.VariableName] = left.Sym;
                    _scope[j.Right.VariableName] = right.Sym;
                    string kind = e.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ";
                    return new Select
                    {
                        From = "(" + left.From + kind + right.From + " ON " + j.JoinCondition.Accept(this) + ")",
                        Sym = sym,
                        RowType = ElementType(e)
                    };
                }
                case DbExpressionKind.NewInstance:
                {
                    // A literal collection of scalars, such as the single row of a filter that can
                    // never hold.
                    string alias = NewAlias();
                    var rows = ((DbNewInstanceExpression)e).Arguments.Select(a => "SELECT " + a.Accept(this) + " AS \"x\"");
                    return new Select
                    {
                        From = "(" + string.Join(" UNION ALL ", rows) + ") AS " + Quote(alias),
                        Sym = new TableSym(alias, null),
                        RowType = ElementType(e)
                    };
                }
                // Other row sources, such as DISTINCT, cross joins and UNION ALL, EXCEPT or
                // INTERSECT, throw here, where a full provider builds a query for each of them.
                default:
                    throw new NotSupportedException(e.ExpressionKind + " is not supported as a row source");
            }
        }

        private string SortKey(DbSortClause c)
        {
            return c.Expression.Accept(this) + (c.Ascending ? " ASC" : " DESC");
        }

        /// <summary>
        /// Only the canonical Count gets SQL. Sum, Min, Max, Avg and the other aggregates throw,
        /// where a full provider translates them.
        /// </summary>
        private string Aggregate(DbAggregate a)
        {
            var f = a as DbFunctionAggregate;
            if (f == null || f.Function.NamespaceName != "Edm")
                throw new NotSupportedException("Aggregate " + a.GetType().Name + " is not supported");
            string arg = f.Arguments[0].Accept(this);
            switch (f.Function.Name)
            {
                case "Count":
                    return "CAST(COUNT(" + arg + ") AS " + StoreTypeName(f.ResultType) + ")";
                default:
                    throw new NotSupportedException("Aggregate " + f.Function.Name + " is not supported");
            }
        }

        // ---- scalar expressions ------------------------------------------------------------------

        private Sym SymOf(DbExpression e)
        {
            var v = e as DbVariableReferenceExpression;
            if (v != null) return _scope[v.VariableName];
            var p = e as DbPropertyExpression;
            if (p != null)
            {
                var join = SymOf(p.Instance) as JoinSym;
                if (join != null) return join.Members[p.Property.Name];
            }
            throw new NotSupportedException(e.ExpressionKind + " is not supported as a row");
        }

        public override string Visit(DbPropertyExpression e)
        {
            var table = SymOf(e.Instance) as TableSym;
            if (table == null) throw new NotSupportedException("Row-valued property " + e.Property.Name + " is not supported");
            return table.Column(e.Property.Name);
        }

        /// <summary>
        /// Outside an update, a constant of a type not listed below, such as a Guid or a byte
        /// array, throws, where a full provider writes a literal for it.
        /// </summary>
        public override string Visit(DbConstantExpression e)
        {
            object v = e.Value;
            if (_constantsAsParameters)
            {
                string name = "p" + ConstantParameters.Count.ToString(CultureInfo.InvariantCulture);
                ConstantParameters.Add(new NpgsqlParameter(name, NpgsqlProviderServices.DbTypeOf(e.ResultType)) { Value = v });
                return "@" + name;
            }
            if (v is bool) return (bool)v ? "TRUE" : "FALSE";
            if (v is string) return "'" + ((string)v).Replace("'", "''") + "'";
            if (v is DateTime) return "TIMESTAMP '" + ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture) + "'";
            if (v is double) return "CAST(" + ((double)v).ToString("R", CultureInfo.InvariantCulture) + " AS float8)";
            if (v is float) return "CAST(" + ((float)v).ToString("R", CultureInfo.InvariantCulture) + " AS float4)";
            if (v is decimal) return "CAST(" + ((decimal)v).ToString(CultureInfo.InvariantCulture) + " AS numeric)";
            if (v is int || v is short || v is byte) return Convert.ToString(v, CultureInfo.InvariantCulture);
            if (v is long) return "CAST(" + Convert.ToString(v, CultureInfo.InvariantCulture) + " AS int8)";
            throw new NotSupportedException("Constant of type " + v.GetType().Name + " is not supported");
        }

        public override string Visit(DbNullExpression e)
        {
            return "CAST(NULL AS " + StoreTypeName(e.ResultType) + ")";
        }

        public override string Visit(DbParameterReferenceExpression e)
        {
            return "@" + e.ParameterName;
        }

        public override string Visit(DbComparisonExpression e)
        {
            string op;
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Equals: op = " = "; break;
                case DbExpressionKind.NotEquals: op = " <> "; break;
                case DbExpressionKind.GreaterThan: op = " > "; break;
                case DbExpressionKind.GreaterThanOrEquals: op = " >= "; break;
                case DbExpressionKind.LessThan: op = " < "; break;
                default: op = " <= "; break;
            }
            return "(" + e.Left.Accept(this) + op + e.Right.Accept(this) + ")";
        }

        public override string Visit(DbAndExpression e) { return "(" + e.Left.Accept(this) + " AND " + e.Right.Accept(this) + ")"; }
        public override string Visit(DbOrExpression e) { return "(" + e.Left.Accept(this) + " OR " + e.Right.Accept(this) + ")"; }
        public override string Visit(DbNotExpression e) { return "(NOT " + e.Argument.Accept(this) + ")"; }
        public override string Visit(DbIsNullExpression e) { return "(" + e.Argument.Accept(this) + " IS NULL)"; }

        public override string Visit(DbInExpression e)
        {
            if (e.List.Count == 0) return "FALSE";
            return "(" + e.Item.Accept(this) + " IN (" + string.Join(", ", e.List.Select(x => x.Accept(this))) + "))";
        }

        public override string Visit(DbCaseExpression e)
        {
            var sb = new StringBuilder("CASE");
            for (int i = 0; i < e.When.Count; i++)
                sb.Append(" WHEN ").Append(e.When[i].Accept(this)).Append(" THEN ").Append(e.Then[i].Accept(this));
            sb.Append(" ELSE ").Append(e.Else.Accept(this)).Append(" END");
            return sb.ToString();
        }

        // Shapes the three contexts never produce.
        public override string Visit(DbExpression e) { throw Unsupported(e); }
        public override string Visit(DbVariableReferenceExpression e) { throw Unsupported(e); }
        public override string Visit(DbNewInstanceExpression e) { throw Unsupported(e); }
        /// <summary>
        /// This and the shapes below throw, LIKE, casts, arithmetic, canonical function calls,
        /// DISTINCT, set operations and emptiness tests among them, where a full provider writes
        /// SQL for each.
        /// </summary>
        public override string Visit(DbLikeExpression e) { throw Unsupported(e); }
        public override string Visit(DbCastExpression e) { throw Unsupported(e); }
        public override string Visit(DbArithmeticExpression e) { throw Unsupported(e); }
        public override string Visit(DbFunctionExpression e) { throw Unsupported(e); }
        public override string Visit(DbLimitExpression e) { throw Unsupported(e); }
        public override string Visit(DbLambdaExpression e) { throw Unsupported(e); }
        public override string Visit(DbTreatExpression e) { throw Unsupported(e); }
        public override string Visit(DbIsOfExpression e) { throw Unsupported(e); }
        public override string Visit(DbOfTypeExpression e) { throw Unsupported(e); }
        public override string Visit(DbRefExpression e) { throw Unsupported(e); }
        public override string Visit(DbDerefExpression e) { throw Unsupported(e); }
        public override string Visit(DbRefKeyExpression e) { throw Unsupported(e); }
        public override string Visit(DbEntityRefExpression e) { throw Unsupported(e); }
        public override string Visit(DbRelationshipNavigationExpression e) { throw Unsupported(e); }
        public override string Visit(DbElementExpression e) { throw Unsupported(e); }
        public override string Visit(DbIsEmptyExpression e) { throw Unsupported(e); }
        public override string Visit(DbExceptExpression e) { throw Unsupported(e); }
        public override string Visit(DbIntersectExpression e) { throw Unsupported(e); }
        public override string Visit(DbUnionAllExpression e) { throw Unsupported(e); }
        public override string Visit(DbQuantifierExpression e) { throw Unsupported(e); }
        public override string Visit(DbScanExpression e) { throw Unsupported(e); }
        public override string Visit(DbFilterExpression e) { throw Unsupported(e); }
        public override string Visit(DbProjectExpression e) { throw Unsupported(e); }
        public override string Visit(DbCrossJoinExpression e) { throw Unsupported(e); }
        public override string Visit(DbJoinExpression e) { throw Unsupported(e); }
        public override string Visit(DbApplyExpression e) { throw Unsupported(e); }
        public override string Visit(DbGroupByExpression e) { throw Unsupported(e); }
        public override string Visit(DbSkipExpression e) { throw Unsupported(e); }
        public override string Visit(DbSortExpression e) { throw Unsupported(e); }
        public override string Visit(DbDistinctExpression e) { throw Unsupported(e); }

        private static Exception Unsupported(DbExpression e)
        {
            return new NotSupportedException(e.ExpressionKind + " is not supported in this position");
        }
    }
}
