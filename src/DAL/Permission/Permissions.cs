/*
 * Data access for permission definitions, keyed on ID through KeyedTable. Searches and per-user
 * listings both order by MoudleID, ClassOrder and ID. GetPermissionsByUser lists a module's
 * permissions: all of them for an administrator, and otherwise only those granted in
 * UserPermission. Two lookups use Holders to return the name or username of people in a company
 * subtree who hold a given permission.
 */
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.Permission;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 权限定义数据访问类
    /// </summary>
    public class Permissions : KeyedTable<Model.Permission.Permissions, int>, IPermissions
    {
        /// <summary>
        /// Sorts by module first, then by ClassOrder within a module, with ID as the tie-breaker.
        /// </summary>
        private const string DefaultOrder = "MoudleID, ClassOrder, ID";

        public Permissions() : base("ID")
        {
        }

        public DataTable Search(int? ID, int? MoudleID, string Class, int? ClassOrder, string Description,
            bool IsSearchGlobalFlag, int? GlobalFlag, bool IsSearchAuthorizeFlag, int? AuthorizeFlag,
            bool IsSearchAuthorizeURL, string AuthorizeURL, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("ID", ID).Eq("MoudleID", MoudleID).Eq("Class", Class).Eq("ClassOrder", ClassOrder)
                .Eq("Description", Description).Flag(IsSearchGlobalFlag, "GlobalFlag", GlobalFlag)
                .Flag(IsSearchAuthorizeFlag, "AuthorizeFlag", AuthorizeFlag).Flag(IsSearchAuthorizeURL, "AuthorizeURL", AuthorizeURL);
            return Db.Select("Permissions", filter, pageInfo, DefaultOrder);
        }

        public DataTable GetPermissionsByUser(bool isAdmin, string username, int? moudleId)
        {
            var filter = new Filter().Eq("MoudleID", moudleId);
            // Administrators skip the UserPermission subquery and see every permission of the
            // module; other users see only IDs granted to username.
            if (!isAdmin)
                filter.Raw("ID in (select PermissionID from UserPermission where Username = {0})", username);
            return Db.Select("Permissions", filter, null, DefaultOrder);
        }

        public DataTable GetNameByPermissionId(int permissionId, string company)
        {
            return Holders("Name", permissionId, company);
        }

        public DataTable GetUserNameByPermissionId(int permissionId, string company)
        {
            return Holders("Username", permissionId, company);
        }

        /// <summary>
        /// 机构（含下级）中拥有该权限的人员的一列
        /// </summary>
        private static DataTable Holders(string column, int permissionId, string company)
        {
            var filter = new Filter().Under("Company", company)
                .Raw("Username in (select Username from UserPermission where PermissionID = {0})", permissionId);
            // column is spliced into both the select list and the order. The two callers pass only
            // "Name" or "Username", and null paging returns all holders.
            return Db.Page($"select {column} from People{filter.WhereClause}", null, filter.Parameters, column);
        }
    }
}
