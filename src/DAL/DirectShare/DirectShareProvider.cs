/*
 * Base class for share tables that hold one row per (share ID, value), where each subclass
 * supplies the table, the value column and the query listing share contents. Inserts, deletes and
 * lookups build their SQL from those two names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 定向共享提供方的数据访问基类：表中每个定向值一行，ID 为定向ID
    /// </summary>
    public abstract class DirectShareProvider<TValue>
    {
        private readonly string table;
        private readonly string column;
        private readonly string contentSql;

        /// <param name="contentSql">定向值及其名称的查询，@p0 为定向ID</param>
        protected DirectShareProvider(string table, string column, string contentSql)
        {
            this.table = table;
            this.column = column;
            this.contentSql = contentSql;
        }

        public bool Exists(Guid directId, TValue value)
        {
            return Db.Exists($"select 1 from {table} where ID = @p0 and {column} = @p1", directId, value);
        }

        public bool Add(Guid directId, List<TValue> values)
        {
            // unnest turns the bound array into one row per element in a single statement. The
            // result is true only when every element was inserted; an empty list inserts nothing
            // and returns true.
            return Db.Execute($"insert into {table} (ID, {column}) select @p0, unnest(@p1)", directId, values.ToArray()) == values.Count;
        }

        public int DeleteByDirectId(Guid directId)
        {
            // Returns the number of value rows removed for that share.
            return Db.Execute($"delete from {table} where ID = @p0", directId);
        }

        public DataTable GetDirectContent(Guid directId)
        {
            return Db.Query(contentSql, directId);
        }

        protected bool UpdateByDirectId(object model)
        {
            // The where clause uses ID alone, so the update applies to every row of that share.
            return Db.Update(table, model, "ID");
        }

        protected DataTable Select(Guid? directId, object value, PageInfo pageInfo)
        {
            // Null arguments add no condition, so Select(null, null, …) returns every row.
            return Db.Select(table, new Filter().Eq("ID", directId).Eq(column, value), pageInfo);
        }
    }
}
