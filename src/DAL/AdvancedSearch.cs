/*
 * Stores and queries saved advanced-search rows in the AdvancedSearch table through the shared Db
 * helper, deleting by setting DeleteSign to 1 instead of removing rows. Exists and Delete look
 * only at rows still marked 0. GetList turns the optional criteria into a Filter, and Search maps
 * that same table onto model objects with Db.ToList.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 高级搜索数据访问类：删除只置 DeleteSign = 1
    /// </summary>
    public class AdvancedSearch : IAdvancedSearch
    {
        public bool Exists(Guid Id)
        {
            // A soft-deleted row counts as absent here, even though Db.Insert could still hit its
            // key.
            return Db.Exists("select 1 from AdvancedSearch where Id = @p0 and DeleteSign = 0", Id);
        }

        public bool Add(Model.AdvancedSearch model)
        {
            return Db.Insert("AdvancedSearch", model);
        }

        public bool Update(Model.AdvancedSearch model)
        {
            return Db.Update("AdvancedSearch", model, "Id");
        }

        public bool Delete(Guid Id)
        {
            // The DeleteSign = 0 condition makes a second delete of the same Id affect no rows and
            // return false.
            return Db.Execute("update AdvancedSearch set DeleteSign = 1 where Id = @p0 and DeleteSign = 0", Id) > 0;
        }

        public T[] Search<T>(Guid? Id, bool IsSearchName, string Name, bool IsSearchRouteUrl, string RouteUrl, bool IsSearchRouteTitle, string RouteTitle, string FilterMode, bool IsSearchSelections, string Selections, bool IsSearchCreator, string Creator, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo) where T : Model.AdvancedSearch, new()
        {
            return Db.ToList<T>(GetList(Id, IsSearchName, Name, IsSearchRouteUrl, RouteUrl, IsSearchRouteTitle, RouteTitle, FilterMode, IsSearchSelections, Selections, IsSearchCreator, Creator, CreateTime, DeleteSign, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? Id, bool IsSearchName, string Name, bool IsSearchRouteUrl, string RouteUrl, bool IsSearchRouteTitle, string RouteTitle, string FilterMode, bool IsSearchSelections, string Selections, bool IsSearchCreator, string Creator, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo)
        {
            // Eq adds a condition only for a non-null value, while Flag tests its column whenever
            // the IsSearch flag is true and turns a null value into IS NULL.
            var filter = new Filter().Eq("Id", Id).Flag(IsSearchName, "Name", Name).Flag(IsSearchRouteUrl, "RouteUrl", RouteUrl)
                .Flag(IsSearchRouteTitle, "RouteTitle", RouteTitle).Eq("FilterMode", FilterMode).Flag(IsSearchSelections, "Selections", Selections)
                .Flag(IsSearchCreator, "Creator", Creator).Eq("CreateTime", CreateTime).Eq("DeleteSign", DeleteSign);
            // CreateTime is the order used only when pageInfo is null or names no usable sort
            // field.
            return Db.Select("AdvancedSearch", filter, pageInfo, "CreateTime");
        }
    }
}
