/*
 * Declares storage for roles keyed by an int RoleID: existence, add, update, delete and a paged
 * DataTable search whose IsSearch flags are paired with values.
 */
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.Permission
{
    /// <summary>
    /// 角色数据访问接口
    /// </summary>
    public interface IRoleGroup
    {
        bool Exists(int RoleID);
        /// <summary>
        /// Add returns an int, while Update returns a bool.
        /// </summary>
        int Add(Model.Permission.RoleGroup model);
        bool Update(Model.Permission.RoleGroup model);
        bool Delete(int roleId);
        DataTable Search(int? RoleID, bool IsSearchName, string Name, string AppliedRange,
            bool IsSearchPermissions, string Permissions, bool IsSearchRemark, string Remark,
            bool IsSearchIsActive, int? IsActive, PageInfo pageInfo);
    }
}
