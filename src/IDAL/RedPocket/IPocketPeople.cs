/*
 * Declares storage for people named in a red packet application, keyed by a Guid Id, with AppId
 * tying each row to an application; two searches share one filter list.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.RedPocket
{
    /// <summary>
    /// 红包活动指定人员数据访问
    /// </summary>
    public interface IPocketPeople
    {
        bool Exists(Guid Id);
        bool Add(Model.RedPocket.PocketPeople model);
        bool Update(Model.RedPocket.PocketPeople model);
        bool Delete(Guid Id);
        /// <summary>
        /// Only Company, AddTime, Price and Decription have IsSearch flags; the other filters are
        /// plain nullable or string values.
        /// </summary>
        T[] Search<T>(Guid? Id, Guid? AppId, string Username, string Name, bool IsSearchCompany, string Company, decimal? integral, int? State, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, int? OrderIndex, bool IsSearchPrice, decimal? Price, bool IsSearchDecription, string Decription, PageInfo pageInfo) where T : Model.RedPocket.PocketPeople, new();
        /// <summary>
        /// Takes the same filters as Search, but returns rows as a DataTable.
        /// </summary>
        DataTable GetList(Guid? Id, Guid? AppId, string Username, string Name, bool IsSearchCompany, string Company, decimal? integral, int? State, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, int? OrderIndex, bool IsSearchPrice, decimal? Price, bool IsSearchDecription, string Decription, PageInfo pageInfo);
    }
}
