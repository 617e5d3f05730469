/*
 * Data access for the Moudle table. The KeyedTable base is given ID as its key column, and Search
 * adds a filtered, paged query ordered by ID.
 */
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 功能模块数据访问类
    /// </summary>
    public class Moudle : KeyedTable<Model.Moudle, int>, IMoudle
    {
        public Moudle() : base("ID")
        {
        }

        public DataTable Search(int? ID, string MoudleName, string Code, int? Flag, bool IsSearchDefaultPage, string DefaultPage, PageInfo pageInfo)
        {
            // DefaultPage is the only criterion passed through Flag with its IsSearchDefaultPage
            // switch; ID, MoudleName, Code and Flag go through Eq.
            var filter = new Filter().Eq("ID", ID).Eq("MoudleName", MoudleName).Eq("Code", Code).Eq("Flag", Flag)
                .Flag(IsSearchDefaultPage, "DefaultPage", DefaultPage);
            return Db.Select("Moudle", filter, pageInfo, "ID");
        }
    }
}
