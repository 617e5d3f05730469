/*
 * Data access for links between users and roles. Rows are added, updated and deleted by ID. Search
 * and GetRoleUsers read through derived tables joined to RoleGroup for the role name, or to People
 * and Company for person details. The Clear and Transfer methods rewrite links in bulk by role, by
 * user, or by user and role set.
 */
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.Permission;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 用户角色关系数据访问类
    /// </summary>
    public class RoleUser : IRoleUser
    {
        public bool Exists(int ID)
        {
            return Db.Exists("select 1 from RoleUser where ID = @p0", ID);
        }

        public bool Exists(string userId, int roleId)
        {
            return Db.Exists("select 1 from RoleUser where Username = @p0 and RoleID = @p1", userId, roleId);
        }

        public int Add(Model.Permission.RoleUser model)
        {
            return Db.InsertIdentity("RoleUser", model, "ID");
        }

        public bool Update(Model.Permission.RoleUser model)
        {
            return Db.Update("RoleUser", model, "ID");
        }

        public bool Delete(int ID)
        {
            return Db.Execute("delete from RoleUser where ID = @p0", ID) > 0;
        }

        /// <summary>
        /// 关系行另带角色名 RoleName（BLL 按它排序）
        /// </summary>
        public DataTable Search(int? ID, int? RoleID, string Username, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("ID", ID).Eq("RoleID", RoleID).Eq("Username", Username);
            // The left join keeps a link whose role row is missing, with a null RoleName. Wrapping
            // the join as t lets the filter's plain column names apply.
            return Db.Select("(select u.*, g.Name as RoleName from RoleUser u left join RoleGroup g on g.RoleID = u.RoleID) t", filter, pageInfo, "ID");
        }

        public int ClearRoleUser(int roleId)
        {
            return Db.Execute("delete from RoleUser where RoleID = @p0", roleId);
        }

        public int ClearUserRole(string userId)
        {
            return Db.Execute("delete from RoleUser where Username = @p0", userId);
        }

        public int ClearUserRole(string userId, int[] roleIds)
        {
            // Only the listed roles are removed; an empty roleIds array matches nothing.
            return Db.Execute("delete from RoleUser where Username = @p0 and RoleID = any(@p1)", userId, roleIds);
        }

        public DataTable GetRoleUsers(int roleId, string companyId, string userText, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("RoleID", roleId).Under("Company", companyId).Contains(userText, "Username", "Name");
            // The inner join on People drops links whose username has no People row. Sex is
            // aliased from p.sex, and the company join is a left join, so CompanyName can be null.
            const string sql = "(select u.ID, u.RoleID, u.Username, p.Name, p.sex as Sex, p.Company, c.Name as CompanyName"
                + " from RoleUser u join People p on p.Username = u.Username left join Company c on c.ID = p.Company) t";
            // Ordering by Username, then ID, keeps each user's links in a fixed order across
            // pages.
            return Db.Select(sql, filter, pageInfo, "Username, ID");
        }

        public int TransferUser(string sourceUser, string targetUser)
        {
            // Every role link of sourceUser is moved to targetUser. Links that targetUser already
            // had stay alongside them.
            return Db.Execute("update RoleUser set Username = @p1 where Username = @p0", sourceUser, targetUser);
        }
    }
}
