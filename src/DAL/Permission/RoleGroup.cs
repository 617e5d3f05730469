/*
 * Data access for roles. Add returns the int that Db.InsertIdentity gives for RoleID, Update and
 * Delete go by RoleID, and Search filters on role fields and orders by RoleID.
 */
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.Permission;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 角色数据访问类
    /// </summary>
    public class RoleGroup : IRoleGroup
    {
        public bool Exists(int RoleID)
        {
            return Db.Exists("select 1 from RoleGroup where RoleID = @p0", RoleID);
        }

        public int Add(Model.Permission.RoleGroup model)
        {
            return Db.InsertIdentity("RoleGroup", model, "RoleID");
        }

        public bool Update(Model.Permission.RoleGroup model)
        {
            return Db.Update("RoleGroup", model, "RoleID");
        }

        public bool Delete(int roleId)
        {
            // Only the RoleGroup row is deleted here; RoleUser.ClearRoleUser is the method that
            // deletes a role's user links.
            return Db.Execute("delete from RoleGroup where RoleID = @p0", roleId) > 0;
        }

        public DataTable Search(int? RoleID, bool IsSearchName, string Name, string AppliedRange,
            bool IsSearchPermissions, string Permissions, bool IsSearchRemark, string Remark,
            bool IsSearchIsActive, int? IsActive, PageInfo pageInfo)
        {
            // Name, Permissions, Remark and IsActive are passed with their IsSearch switches;
            // RoleID and AppliedRange go through Eq.
            var filter = new Filter().Eq("RoleID", RoleID).Flag(IsSearchName, "Name", Name).Eq("AppliedRange", AppliedRange)
                .Flag(IsSearchPermissions, "Permissions", Permissions).Flag(IsSearchRemark, "Remark", Remark)
                .Flag(IsSearchIsActive, "IsActive", IsActive);
            return Db.Select("RoleGroup", filter, pageInfo, "RoleID");
        }
    }
}
