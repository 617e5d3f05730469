/*
 * Declares storage for red packet amount tiers keyed by Guid and tied to an application by AppId,
 * with StartNum, EndNum and Price among the search filters.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.RedPocket
{
    /// <summary>
    /// 红包金额档位数据访问
    /// </summary>
    public interface IPocketStrategy
    {
        bool Exists(Guid Id);
        bool Add(Model.RedPocket.PocketStrategy model);
        bool Update(Model.RedPocket.PocketStrategy model);
        bool Delete(Guid Id);
        /// <summary>
        /// PriceName and AddTime are the only filters with IsSearch flags.
        /// </summary>
        T[] Search<T>(Guid? Id, Guid? AppId, int? StartNum, int? EndNum, decimal? Price, bool IsSearchPriceName, string PriceName, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo) where T : Model.RedPocket.PocketStrategy, new();
        DataTable GetList(Guid? Id, Guid? AppId, int? StartNum, int? EndNum, decimal? Price, bool IsSearchPriceName, string PriceName, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo);
    }
}
