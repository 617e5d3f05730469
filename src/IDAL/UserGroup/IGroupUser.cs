/*
 * Declares storage for user group membership: existence by group and user, add, update, delete by
 * RelationId, and searches.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.UserGroup
{
    /// <summary>
    /// 用户组用户关系数据访问接口
    /// </summary>
    public interface IGroupUser
    {
        bool Exists(Guid groupId, string userId);
        bool Add(Model.UserGroup.GroupUser model);
        bool Update(Model.UserGroup.GroupUser model);
        bool Delete(Guid RelationId);
        /// <summary>
        /// Every parameter is optional, so callers can use named arguments to set only the flag and
        /// value they need; omitted ones take the defaults shown.
        /// </summary>
        DataTable Search(Guid? RelationId = null, bool IsSearchGroupId = false, Guid? GroupId = null,
            bool IsSearchUserId = false, string UserId = null, bool IsSearchCreator = false, string Creator = null,
            bool IsSearchCreateTime = false, DateTime? CreateTime = null, bool IsSearchDeleteSign = false, int? DeleteSign = null,
            PageInfo pageInfo = null);
        DataTable GetGroupUsers(Guid groupId, string companyId, string userText, PageInfo pageInfo);
    }
}
