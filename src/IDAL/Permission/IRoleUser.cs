/*
 * Declares storage for user-role links: single-row operations by int ID, bulk clears by role or by
 * user, a company-filtered list of a role's members and a transfer of links between users.
 */
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.Permission
{
    /// <summary>
    /// 用户角色关系数据访问接口
    /// </summary>
    public interface IRoleUser
    {
        bool Exists(int ID);
        bool Exists(string userId, int roleId);
        int Add(Model.Permission.RoleUser model);
        bool Update(Model.Permission.RoleUser model);
        bool Delete(int ID);
        DataTable Search(int? ID, int? RoleID, string Username, PageInfo pageInfo);
        int ClearRoleUser(int roleId);
        int ClearUserRole(string userId);
        /// <summary>
        /// Limits the clear to the given role ids.
        /// </summary>
        int ClearUserRole(string userId, int[] roleIds);
        DataTable GetRoleUsers(int roleId, string companyId, string userText, PageInfo pageInfo);
        int TransferUser(string sourceUser, string targetUser);
    }
}
