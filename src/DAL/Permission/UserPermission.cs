/*
 * Reads and writes UserPermission rows, each linking a Username to a PermissionID and optionally
 * to a RoleID. Every method is a thin call into the static Db helper, whose positional parameters
 * @p0, @p1… bind in argument order. Role-derived rows and general rows are told apart only by
 * whether RoleID is null, so the Clear*Permission overloads choose which kind to remove by testing
 * it. The private People method serves both GetPeopleWith* methods, switching between in and not
 * in.
 */
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.Permission;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 用户权限数据访问类（RoleID 为空即普通权限）
    /// </summary>
    public class UserPermission : IUserPermission
    {
        public bool Exists(int ID)
        {
            // The query only has to yield a row for the ID bound to @p0, so a constant is selected
            // instead of any column.
            return Db.Exists("select 1 from UserPermission where ID = @p0", ID);
        }

        public int Add(Model.Permission.UserPermission model)
        {
            // ID is named as the identity column, and the int that InsertIdentity returns is
            // passed straight back to the caller.
            return Db.InsertIdentity("UserPermission", model, "ID");
        }

        public bool Update(Model.Permission.UserPermission model)
        {
            return Db.Update("UserPermission", model, "ID");
        }

        public bool Delete(int ID)
        {
            // Success means at least one row was removed, so an unknown ID gives false rather than
            // an error.
            return Db.Execute("delete from UserPermission where ID = @p0", ID) > 0;
        }

        public DataTable Search(int? ID, string Username, int? PermissionID, bool IsSearchRoleID, int? RoleID, PageInfo pageInfo)
        {
            // RoleID is switched on by IsSearchRoleID through Flag, while ID, Username and
            // PermissionID go through Eq; rows page in ID order.
            var filter = new Filter().Eq("ID", ID).Eq("Username", Username).Eq("PermissionID", PermissionID).Flag(IsSearchRoleID, "RoleID", RoleID);
            return Db.Select("UserPermission", filter, pageInfo, "ID");
        }

        /// <summary>
        /// 为每个用户授予角色的每项权限（只写用户权限，角色自身的权限列表由 RoleGroup.Update 写）
        /// </summary>
        public bool AddRolePermissions(int roleId, List<string> userIds, List<int> permissions)
        {
            // The cross join of the two unnested arrays makes one row per user and permission
            // pair, all tagged with roleId: 3 users and 4 permissions insert 12 rows. An empty
            // list on either side inserts nothing. The method returns true whenever Execute
            // returns, whatever the row count.
            Db.Execute("insert into UserPermission (Username, PermissionID, RoleID) select u, p, @p0 from unnest(@p1) u cross join unnest(@p2) p",
                roleId, userIds.ToArray(), permissions.ToArray());
            return true;
        }

        public int ClearPermission(int roleId)
        {
            // Removes every user's rows that came from this role; general rows (RoleID null) stay.
            // Returns the number of rows deleted.
            return Db.Execute("delete from UserPermission where RoleID = @p0", roleId);
        }

        /// <summary>
        /// 清除用户的全部权限（People.ClearUserPermission 先解除其全部角色再调用此方法）
        /// </summary>
        public int ClearUserPermission(string userId)
        {
            // Both role-derived and general rows of the user go.
            return Db.Execute("delete from UserPermission where Username = @p0", userId);
        }

        public int ClearRolePermission(string userId)
        {
            // Only role-derived rows are removed; the user's general rows, with RoleID null,
            // remain.
            return Db.Execute("delete from UserPermission where Username = @p0 and RoleID is not null", userId);
        }

        public int ClearRolePermission(string userId, int[] roleIds)
        {
            // RoleID = any(@p1) matches against each element of the array, so an empty array
            // deletes nothing.
            return Db.Execute("delete from UserPermission where Username = @p0 and RoleID = any(@p1)", userId, roleIds);
        }

        public int ClearGeneralPermission(string userId)
        {
            // The opposite of ClearRolePermission: only rows without a RoleID are removed.
            return Db.Execute("delete from UserPermission where Username = @p0 and RoleID is null", userId);
        }

        public int ClearGeneralPermission(string userId, List<int> generalPerissions)
        {
            // Narrows the general rows to the listed PermissionIDs; role-derived rows with the
            // same PermissionID are kept.
            return Db.Execute("delete from UserPermission where Username = @p0 and RoleID is null and PermissionID = any(@p1)",
                userId, generalPerissions.ToArray());
        }

        public int AddGeneralPermissions(string userId, List<int> generalPermissions)
        {
            // RoleID is left out of the column list, so every new row is a general grant; one row
            // per list element. The statement itself does not skip IDs the user already holds or
            // that repeat in the list.
            return Db.Execute("insert into UserPermission (Username, PermissionID) select @p0, p from unnest(@p1) p", userId, generalPermissions.ToArray());
        }

        public int TransferPermission(string sourceUser, string targetUser)
        {
            // Moves all rows, role-derived and general, from sourceUser to targetUser; @p1 is the
            // target even though it is bound second. Rows already held by targetUser are kept, so
            // the two sets end up merged.
            return Db.Execute("update UserPermission set Username = @p1 where Username = @p0", sourceUser, targetUser);
        }

        public List<PeopleSimple> GetPeopleWithPermission(string company, int permession, PageInfo pageinfo)
        {
            // Passes "in" so only people with a row for this permission are returned.
            return People(company, "in", permession, pageinfo);
        }

        public List<PeopleSimple> GetPeopleWithOutPermission(string company, int permession, PageInfo pageinfo)
        {
            // Passes "not in" so only people without any row for this permission are returned.
            return People(company, "not in", permession, pageinfo);
        }

        /// <summary>
        /// 机构（含下级）中拥有（in）或未拥有（not in）该权限的人员
        /// </summary>
        private static List<PeopleSimple> People(string company, string membership, int permission, PageInfo pageInfo)
        {
            // membership is spliced into the SQL text, and only the literals "in" and "not in"
            // from the two callers above reach it; permission goes in as the {0} value. A row of
            // either kind, role-derived or general, counts as holding the permission.
            var filter = new Filter().Under("CompanyId", company)
                .Raw("Username " + membership + " (select Username from UserPermission where PermissionID = {0})", permission);
            // The derived table renames People columns to Username, Realname and CompanyId so the
            // filter's column names and the PeopleSimple mapping line up; pages are ordered by
            // Username.
            return Db.ToList<PeopleSimple>(Db.Select("(select Username, Name as Realname, Company as CompanyId from People) t", filter, pageInfo, "Username"));
        }
    }
}
