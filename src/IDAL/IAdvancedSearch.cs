/*
 * Contract for saved advanced searches, each holding a name, route URL, route title, filter mode,
 * selections and creator, keyed by a GUID Id. Search and GetList share one parameter list, typed
 * array versus DataTable.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 高级搜索数据访问接口
    /// </summary>
    public interface IAdvancedSearch
    {
        bool Exists(Guid Id);
        bool Add(Model.AdvancedSearch model);
        bool Update(Model.AdvancedSearch model);
        bool Delete(Guid Id);
        /// <summary>
        /// Name, RouteUrl, RouteTitle, Selections and Creator each come with an IsSearch flag, but
        /// FilterMode does not.
        /// </summary>
        T[] Search<T>(Guid? Id, bool IsSearchName, string Name, bool IsSearchRouteUrl, string RouteUrl, bool IsSearchRouteTitle, string RouteTitle, string FilterMode, bool IsSearchSelections, string Selections, bool IsSearchCreator, string Creator, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo) where T : Model.AdvancedSearch, new();
        DataTable GetList(Guid? Id, bool IsSearchName, string Name, bool IsSearchRouteUrl, string RouteUrl, bool IsSearchRouteTitle, string RouteTitle, string FilterMode, bool IsSearchSelections, string Selections, bool IsSearchCreator, string Creator, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo);
    }
}
