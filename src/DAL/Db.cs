/*
 * Runs all the DAL's PostgreSQL work: each call opens a connection from one lazily built
 * NpgsqlDataSource, runs a single command and disposes it, so no transaction spans calls.
 * Positional arguments bind as @p0, @p1, …, and Filter clauses bind @f0, @f1, …. Select and Page
 * wrap a base query to count it, order it and apply limit and offset. Insert and Update map public
 * model properties onto the table's columns read from information_schema, and ToList maps result
 * rows back onto model properties or fields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Npgsql;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 数据访问帮助类（PostgreSQL）：连接串取自环境变量 NETTRMP_DB
    /// </summary>
    internal static class Db
    {
        /// <summary>
        /// AddOrder keeps only sort fields that match this single plain identifier, so "Name desc"
        /// or "p.Name" are dropped.
        /// </summary>
        private static readonly Regex regIdentifier = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$", RegexOptions.Compiled);
        /// <summary>
        /// Captures the word inside square brackets so that "[Name]" becomes "Name".
        /// </summary>
        private static readonly Regex regBracket = new Regex(@"\[(\w+)\]", RegexOptions.Compiled);
        /// <summary>
        /// Columns are cached per table name, case-insensitively, the first time a table is used
        /// and are never refreshed, so a column added later stays unseen until the process
        /// restarts.
        /// </summary>
        private static readonly ConcurrentDictionary<string, HashSet<string>> tableColumns = new ConcurrentDictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The connection string is read on first database use, so a missing NETTRMP_DB throws
        /// InvalidOperationException at the first query rather than at startup.
        /// </summary>
        private static readonly Lazy<NpgsqlDataSource> dataSource = new Lazy<NpgsqlDataSource>(() =>
            NpgsqlDataSource.Create(System.Environment.GetEnvironmentVariable("NETTRMP_DB")
                ?? throw new InvalidOperationException("NETTRMP_DB is not set")));

        /// <summary>
        /// The static constructor runs before any static member, including dataSource, is touched,
        /// so the switch is set before Npgsql opens a connection.
        /// </summary>
        static Db()
        {
            //本地时间按 timestamp（无时区）存取
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        private static NpgsqlCommand Command(NpgsqlConnection conn, string sql, IEnumerable<NpgsqlParameter> parameters)
        {
            var cmd = new NpgsqlCommand(sql, conn);
            if (parameters != null)
                foreach (var p in parameters)
                    cmd.Parameters.Add(p);
            return cmd;
        }

        /// <summary>
        /// 位置参数 @p0, @p1 … 对应 args
        /// </summary>
        private static IEnumerable<NpgsqlParameter> Args(object[] args)
        {
            // The i-th argument binds to @p{i}, and a null argument becomes DBNull.Value so that
            // it is sent as SQL NULL.
            return args.Select((a, i) => new NpgsqlParameter("p" + i, a ?? DBNull.Value));
        }

        public static DataTable Query(string sql, params object[] args)
        {
            return Query(sql, Args(args));
        }

        public static DataTable Query(string sql, IEnumerable<NpgsqlParameter> parameters)
        {
            // Each query opens and disposes its own pooled connection.
            using var conn = dataSource.Value.OpenConnection();
            using var cmd = Command(conn, sql, parameters);
            using var adapter = new NpgsqlDataAdapter(cmd);
            var dt = new DataTable();
            adapter.Fill(dt);
            return dt;
        }

        public static int Execute(string sql, params object[] args)
        {
            return Execute(sql, Args(args));
        }

        public static int Execute(string sql, IEnumerable<NpgsqlParameter> parameters)
        {
            using var conn = dataSource.Value.OpenConnection();
            using var cmd = Command(conn, sql, parameters);
            return cmd.ExecuteNonQuery();
        }

        public static object Scalar(string sql, params object[] args)
        {
            return Scalar(sql, Args(args));
        }

        public static object Scalar(string sql, IEnumerable<NpgsqlParameter> parameters)
        {
            using var conn = dataSource.Value.OpenConnection();
            using var cmd = Command(conn, sql, parameters);
            var value = cmd.ExecuteScalar();
            // Returns null for SQL NULL, so callers using Convert.ToInt32 on the result get 0.
            return value == DBNull.Value ? null : value;
        }

        public static bool Exists(string sql, params object[] args)
        {
            // Wrapping the query in exists() always yields a boolean; "is true" turns anything
            // else into false.
            return Scalar("select exists(" + sql + ")", args) is true;
        }

        /// <summary>
        /// 把 SQL Server 写法 [name] 转为 name
        /// </summary>
        public static string Unbracket(string sql)
        {
            return sql == null ? null : regBracket.Replace(sql, "$1");
        }

        /// <summary>
        /// 查询并按 pageInfo 排序分页（null 表示全部），pageInfo.RecordCount 记录总数
        /// </summary>
        public static DataTable Page(string sql, PageInfo pageInfo, IEnumerable<NpgsqlParameter> parameters, string defaultOrder = null)
        {
            // The list is read once and cloned for each command, because one NpgsqlParameter
            // object cannot belong to two commands' parameter collections.
            var parameterList = parameters?.ToList() ?? new List<NpgsqlParameter>();
            if (pageInfo == null)
                return Query(defaultOrder == null ? sql : $"select * from ({sql}) t order by {defaultOrder}", parameterList.Select(p => p.Clone()));

            // RecordCount is the full match count before limit and offset are applied.
            pageInfo.RecordCount = Convert.ToInt32(Scalar($"select count(*) from ({sql}) t", parameterList.Select(p => p.Clone())));
            var orders = new List<string>();
            AddOrder(orders, pageInfo.SortField1, pageInfo.SortType1);
            AddOrder(orders, pageInfo.SortField2, pageInfo.SortType2);
            AddOrder(orders, pageInfo.SortField3, pageInfo.SortType3);
            // defaultOrder is used only when none of the three sort fields survives AddOrder.
            if (orders.Count == 0 && defaultOrder != null)
                orders.Add(defaultOrder);
            var paged = $"select * from ({sql}) t";
            if (orders.Count > 0)
                paged += " order by " + string.Join(", ", orders);
            if (pageInfo.IsPage)
                paged += $" limit {Math.Max(pageInfo.PageSize, 0)} offset {(long)Math.Max(pageInfo.CurrentPageIndex, 0) * Math.Max(pageInfo.PageSize, 0)}";
            else if (pageInfo.IsSelectTop)
                paged += $" limit {Math.Max(pageInfo.PageSize, 0)}";
            return Query(paged, parameterList.Select(p => p.Clone()));
        }

        private static void AddOrder(List<string> orders, string field, SortType sortType)
        {
            // Unbrackets and trims first, so " [Name] " is accepted as Name.
            field = Unbracket(field)?.Trim();
            if (string.IsNullOrEmpty(field) || !regIdentifier.IsMatch(field))
                return;
            orders.Add(field + (sortType == SortType.Desc ? " desc" : " asc"));
        }

        /// <summary>
        /// 表名 + 过滤条件 + 分页
        /// </summary>
        public static DataTable Select(string table, Filter filter, PageInfo pageInfo, string defaultOrder = null)
        {
            // An empty Filter has an empty WhereClause, so the query covers the whole table.
            return Page($"select * from {table}{filter.WhereClause}", pageInfo, filter.Parameters, defaultOrder);
        }

        public static List<T> Search<T>(string table, Filter filter, PageInfo pageInfo, string defaultOrder = null) where T : new()
        {
            return ToList<T>(Select(table, filter, pageInfo, defaultOrder));
        }

        public static bool Delete(string table, Filter filter)
        {
            // An empty Filter produces no where clause, so every row of the table is deleted.
            return Execute($"delete from {table}{filter.WhereClause}", filter.Parameters) > 0;
        }

        private static HashSet<string> Columns(string table)
        {
            // PostgreSQL stores unquoted names in lower case, hence lower(@p0). The lookup is not
            // limited to one schema, so same-named tables in other schemas add to the set.
            return tableColumns.GetOrAdd(table, t => new HashSet<string>(
                Query("select column_name from information_schema.columns where table_name = lower(@p0)", t)
                    .Rows.Cast<DataRow>().Select(r => (string)r[0]), StringComparer.OrdinalIgnoreCase));
        }

        private static IEnumerable<(string Name, object Value)> ModelValues(string table, object model)
        {
            var columns = Columns(table);
            // Only readable, non-indexer public instance properties whose names match a column
            // take part; properties with no matching column are ignored.
            return model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && columns.Contains(p.Name))
                .Select(p => (p.Name, p.GetValue(model)));
        }

        /// <summary>
        /// 以模型中与表列同名的属性插入一行
        /// </summary>
        public static bool Insert(string table, object model)
        {
            var values = ModelValues(table, model).ToList();
            // Properties ID and Name on Company give "insert into Company (ID, Name) values (@p0,
            // @p1)"; null values bind as NULL through Args.
            var sql = $"insert into {table} ({string.Join(", ", values.Select(v => v.Name))}) values ({string.Join(", ", values.Select((v, i) => "@p" + i))})";
            return Execute(sql, values.Select(v => v.Value).ToArray()) > 0;
        }

        /// <summary>
        /// 以模型中与表列同名的属性更新 keys 所指的行
        /// </summary>
        public static bool Update(string table, object model, params string[] keys)
        {
            var values = ModelValues(table, model).ToList();
            // Key names are compared case-insensitively, and key columns appear only in the where
            // clause.
            var sets = values.Where(v => !keys.Contains(v.Name, StringComparer.OrdinalIgnoreCase)).ToList();
            var wheres = values.Where(v => keys.Contains(v.Name, StringComparer.OrdinalIgnoreCase)).ToList();
            // Argument order must match numbering: set columns take @p0…, and keys continue after
            // them. Name, State and key ID give "set Name = @p0, State = @p1 where ID = @p2".
            var ordered = sets.Concat(wheres).ToList();
            var sql = $"update {table} set {string.Join(", ", sets.Select((v, i) => $"{v.Name} = @p{i}"))}"
                + $" where {string.Join(" and ", wheres.Select((v, i) => $"{v.Name} = @p{sets.Count + i}"))}";
            return Execute(sql, ordered.Select(v => v.Value).ToArray()) > 0;
        }

        /// <summary>
        /// DataTable 转为模型列表：列名与公有属性或字段按名称（不区分大小写）对应
        /// </summary>
        public static List<T> ToList<T>(DataTable dt) where T : new()
        {
            var result = new List<T>();
            if (dt == null)
                return result;
            var type = typeof(T);
            var setters = new List<(DataColumn Column, Type Type, Action<object, object> Set)>();
            foreach (DataColumn column in dt.Columns)
            {
                // A writable property takes precedence; a read-only property falls through to a
                // same-named public field, if any.
                var property = type.GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                {
                    setters.Add((column, property.PropertyType, property.SetValue));
                    continue;
                }
                var field = type.GetField(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (field != null)
                    setters.Add((column, field.FieldType, field.SetValue));
            }
            foreach (DataRow row in dt.Rows)
            {
                object item = new T();
                foreach (var (column, memberType, set) in setters)
                {
                    var value = row[column];
                    // A NULL cell leaves the member at the value that new T() gave it.
                    if (value != DBNull.Value)
                        set(item, ChangeType(value, memberType));
                }
                result.Add((T)item);
            }
            return result;
        }

        private static object ChangeType(object value, Type type)
        {
            // Unwraps Nullable<T> so that an int? member receives an int conversion.
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
                return value;
            // Guid values come from text, enums from their integer value, and strings from
            // ToString. Anything else goes through Convert.ChangeType, which throws when the value
            // cannot be converted.
            if (target == typeof(Guid))
                return Guid.Parse(value.ToString());
            if (target.IsEnum)
                return Enum.ToObject(target, Convert.ToInt32(value));
            if (target == typeof(string))
                return value.ToString();
            return Convert.ChangeType(value, target);
        }

        /// <summary>
        /// 以模型中与表列同名的属性（自增列除外）插入一行，返回新的自增值
        /// </summary>
        public static int InsertIdentity(string table, object model, string identity)
        {
            // The identity column is left out so the database generates it, and "returning" brings
            // the new value back through Scalar.
            var values = ModelValues(table, model).Where(v => !v.Name.Equals(identity, StringComparison.OrdinalIgnoreCase)).ToList();
            var sql = $"insert into {table} ({string.Join(", ", values.Select(v => v.Name))}) values ({string.Join(", ", values.Select((v, i) => "@p" + i))}) returning {identity}";
            return Convert.ToInt32(Scalar(sql, values.Select(v => v.Value).ToArray()));
        }
    }

    /// <summary>
    /// 可选过滤条件的拼接
    /// </summary>
    internal sealed class Filter
    {
        /// <summary>
        /// Raw wraps each clause in parentheses, so an "or" inside one clause stays grouped when
        /// the clauses are joined with "and".
        /// </summary>
        private readonly List<string> clauses = new List<string>();
        private readonly List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();

        public string WhereClause => clauses.Count == 0 ? string.Empty : " where " + string.Join(" and ", clauses);

        /// <summary>
        /// Clones on every read so one Filter can feed both the count and the page query in
        /// Db.Page.
        /// </summary>
        public IEnumerable<NpgsqlParameter> Parameters => parameters.Select(p => p.Clone());

        /// <summary>
        /// 原样加入条件，{0}、{1} … 为参数占位
        /// </summary>
        public Filter Raw(string clause, params object[] values)
        {
            // Names come from the running parameter count (f0, f1, …), so they stay unique across
            // Raw calls. string.Format swaps {0} for @f0, and a placeholder used twice binds one
            // parameter; literal braces in a clause must be doubled.
            var names = values.Select(v =>
            {
                var name = "f" + parameters.Count;
                parameters.Add(new NpgsqlParameter(name, v ?? DBNull.Value));
                return (object)("@" + name);
            }).ToArray();
            clauses.Add("(" + string.Format(clause, names) + ")");
            return this;
        }

        /// <summary>
        /// 值非 null 时按相等过滤
        /// </summary>
        public Filter Eq(string column, object value)
        {
            // A null value means "no condition", unlike Flag, where null means IS NULL.
            return value == null ? this : Raw(column + " = {0}", value);
        }

        /// <summary>
        /// IsSearchX 为 true 时按 X 过滤（null 即 IS NULL）
        /// </summary>
        public Filter Flag(bool isSearch, string column, object value)
        {
            if (!isSearch)
                return this;
            // Raw with no values adds the clause as is, with no parameter.
            return value == null ? Raw(column + " is null") : Raw(column + " = {0}", value);
        }

        /// <summary>
        /// 值非 null 时按 LIKE 过滤（值中已含 %）
        /// </summary>
        public Filter Like(string column, string value)
        {
            // The value is used as the full pattern: no wildcards are added, so "abc" matches only
            // "abc".
            return value == null ? this : Raw(column + " like {0}", value);
        }

        /// <summary>
        /// 机构ID非空时按该机构及其下级机构过滤
        /// </summary>
        public Filter Under(string column, string companyId)
        {
            // "0:1" gives "(col = @fN or col like @fN || ':%')", which matches 0:1 and its
            // descendants.
            return string.IsNullOrEmpty(companyId) ? this : Raw(column + " = {0} or " + column + " like {0} || ':%'", companyId);
        }

        /// <summary>
        /// 文本非空时按任一列包含该文本过滤
        /// </summary>
        public Filter Contains(string text, params string[] columns)
        {
            // The text is wrapped in % on both sides; any % or _ in the text itself still acts as
            // a wildcard.
            return string.IsNullOrEmpty(text) ? this : Raw(string.Join(" or ", columns.Select(c => c + " like {0}")), "%" + text + "%");
        }
    }
}
