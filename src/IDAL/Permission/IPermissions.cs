/*
 * Declares storage for permission definitions keyed by an int ID, plus lookups of one user's
 * permissions and of the names or usernames tied to one permission within a company.
 */
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.Permission
{
    /// <summary>
    /// 权限定义数据访问接口
    /// </summary>
    public interface IPermissions
    {
        bool Exists(int ID);
        bool Add(Model.Permission.Permissions model);
        bool Update(Model.Permission.Permissions model);
        bool Delete(int ID);
        /// <summary>
        /// Each IsSearch flag comes just before its value, so arguments must follow this positional
        /// order exactly.
        /// </summary>
        DataTable Search(int? ID, int? MoudleID, string Class, int? ClassOrder, string Description,
            bool IsSearchGlobalFlag, int? GlobalFlag, bool IsSearchAuthorizeFlag, int? AuthorizeFlag,
            bool IsSearchAuthorizeURL, string AuthorizeURL, PageInfo pageInfo);
        DataTable GetPermissionsByUser(bool isAdmin, string username, int? moudleId);
        DataTable GetNameByPermissionId(int permissionId, string company);
        DataTable GetUserNameByPermissionId(int permissionId, string company);
    }
}
