/*
 * Base for tables with one key column: the subclass names the key, and the table name is taken
 * from the runtime class name, so a derived class must be named like its table.
 */
namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 按主键存取单行的数据访问基类（表名即类名）
    /// </summary>
    public abstract class KeyedTable<TModel, TKey>
    {
        private readonly string table;
        private readonly string key;

        protected KeyedTable(string key)
        {
            // GetType returns the concrete subclass, so JobLevel reads and writes the table
            // JobLevel; the name goes into the SQL unquoted.
            table = GetType().Name;
            this.key = key;
        }

        public bool Exists(TKey id)
        {
            return Db.Exists($"select 1 from {table} where {key} = @p0", id);
        }

        public bool Add(TModel model)
        {
            return Db.Insert(table, model);
        }

        public bool Update(TModel model)
        {
            return Db.Update(table, model, key);
        }

        public bool Delete(TKey id)
        {
            // True only when at least one row was removed.
            return Db.Execute($"delete from {table} where {key} = @p0", id) > 0;
        }
    }
}
