/*
 * Holds one role, with Permissions kept as a single '|'-joined string, so any code that needs the
 * individual IDs has to split it.
 */
namespace TortaVia.NetTrmp.Common.Model.Permission
{
    /// <summary>
    /// 角色（Permissions 为以 | 分隔的权限ID）
    /// </summary>
    public class RoleGroup
    {
        public int RoleID { get; set; }
        public string Name { get; set; }
        public string AppliedRange { get; set; }
        public string Permissions { get; set; }
        public string Remark { get; set; }
        public int? IsActive { get; set; }
    }
}
