/*
 * Data access for the PocketStrategy table, keyed by Id, where each row carries a StartNum, an
 * EndNum and a Price. GetList filters and pages the rows, and Search maps them to T.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 红包金额档位数据访问类
    /// </summary>
    public class PocketStrategy : KeyedTable<Model.RedPocket.PocketStrategy, Guid>, IPocketStrategy
    {
        public PocketStrategy() : base("Id")
        {
        }

        public T[] Search<T>(Guid? Id, Guid? AppId, int? StartNum, int? EndNum, decimal? Price, bool IsSearchPriceName, string PriceName, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo) where T : Model.RedPocket.PocketStrategy, new()
        {
            // Delegates to GetList and converts its rows to T.
            return Db.ToList<T>(GetList(Id, AppId, StartNum, EndNum, Price, IsSearchPriceName, PriceName, DeleteSign, IsSearchAddTime, AddTime, Creator, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? Id, Guid? AppId, int? StartNum, int? EndNum, decimal? Price, bool IsSearchPriceName, string PriceName, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo)
        {
            // StartNum, EndNum and Price use Eq; PriceName and AddTime are applied only through
            // their flags.
            var filter = new Filter().Eq("Id", Id).Eq("AppId", AppId).Eq("StartNum", StartNum).Eq("EndNum", EndNum).Eq("Price", Price)
                .Flag(IsSearchPriceName, "PriceName", PriceName).Eq("DeleteSign", DeleteSign)
                .Flag(IsSearchAddTime, "AddTime", AddTime).Eq("Creator", Creator);
            // Ordered by StartNum ascending, so rows come back from the lowest start value.
            return Db.Select("PocketStrategy", filter, pageInfo, "StartNum");
        }
    }
}
