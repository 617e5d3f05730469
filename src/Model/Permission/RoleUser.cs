/*
 * Plain settable properties linking a Username to an int RoleID, with an int ID.
 */
namespace TortaVia.NetTrmp.Common.Model.Permission
{
    /// <summary>
    /// 用户角色关系
    /// </summary>
    public class RoleUser
    {
        public int ID { get; set; }
        public int RoleID { get; set; }
        public string Username { get; set; }
    }
}
