/*
 * Declares storage for user permission rows, which can carry a RoleID, and operations that add or
 * clear them per role, per user or as general grants, move them between users, and list a
 * company's people with or without one permission.
 */
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.Permission
{
    /// <summary>
    /// 用户权限数据访问接口
    /// </summary>
    public interface IUserPermission
    {
        bool Exists(int ID);
        int Add(Model.Permission.UserPermission model);
        bool Update(Model.Permission.UserPermission model);
        bool Delete(int ID);
        DataTable Search(int? ID, string Username, int? PermissionID, bool IsSearchRoleID, int? RoleID, PageInfo pageInfo);
        /// <summary>
        /// Takes every user and every permission for one role in a single call and returns a bool.
        /// </summary>
        bool AddRolePermissions(int roleId, List<string> userIds, List<int> permissions);
        int ClearPermission(int roleId);
        int ClearUserPermission(string userId);
        int ClearRolePermission(string userId);
        int ClearRolePermission(string userId, int[] roleIds);
        int ClearGeneralPermission(string userId);
        int ClearGeneralPermission(string userId, List<int> generalPerissions);
        int AddGeneralPermissions(string userId, List<int> generalPermissions);
        int TransferPermission(string sourceUser, string targetUser);
        /// <summary>
        /// Takes the same arguments as the method below; both return PeopleSimple lists.
        /// </summary>
        List<PeopleSimple> GetPeopleWithPermission(string company, int permession, PageInfo pageinfo);
        List<PeopleSimple> GetPeopleWithOutPermission(string company, int permession, PageInfo pageinfo);
    }
}
