/*
 * Declares storage for user groups keyed by GroupId, with a paged search using paired IsSearch
 * flags and a lookup, filtered by name, of the groups one user may manage.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.UserGroup
{
    /// <summary>
    /// 用户组数据访问接口
    /// </summary>
    public interface IUserGroup
    {
        bool Exists(Guid GroupId);
        bool Add(Model.UserGroup.UserGroup model);
        bool Update(Model.UserGroup.UserGroup model);
        bool Delete(Guid GroupId);
        /// <summary>
        /// Unlike the search in IGroupUser, none of these parameters is optional.
        /// </summary>
        DataTable Search(Guid? GroupId, bool IsSearchGroupName, string GroupName, bool IsSearchIsActive, int? IsActive,
            bool IsSearchCompanyId, string CompanyId, bool IsSearchCreator, string Creator,
            bool IsSearchCreateTime, DateTime? CreateTime, bool IsSearchDeleteSign, int? DeleteSign, PageInfo pageInfo);
        DataTable GetManageableGroups(string userId, string groupName, PageInfo pageInfo);
    }
}
