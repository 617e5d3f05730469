/*
 * Plain settable properties for one user-permission row; RoleID is nullable, and the other fields
 * are not.
 */
namespace TortaVia.NetTrmp.Common.Model.Permission
{
    /// <summary>
    /// 用户权限（RoleID 为空即普通权限，否则经角色授予）
    /// </summary>
    public class UserPermission
    {
        public int ID { get; set; }
        public string Username { get; set; }
        public int PermissionID { get; set; }
        public int? RoleID { get; set; }
    }
}
