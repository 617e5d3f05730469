/*
 * Data access for user management ranges. Add returns the int that Db.InsertIdentity gives for the
 * ID column, and Update and Delete go by ID. GetManagerRange lists every person with their range
 * rows joined on, filtered by company subtree, range company, apply range, text and whether the
 * range is in effect. TransferRange moves all of one user's ranges to another user.
 */
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.Permission;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 用户管理范围数据访问类
    /// </summary>
    public class PeopleRange : IPeopleRange
    {
        public bool Exists(int ID)
        {
            return Db.Exists("select 1 from PeopleRange where ID = @p0", ID);
        }

        public int Add(Model.Permission.PeopleRange model)
        {
            return Db.InsertIdentity("PeopleRange", model, "ID");
        }

        public bool Update(Model.Permission.PeopleRange model)
        {
            return Db.Update("PeopleRange", model, "ID");
        }

        public bool Delete(int ID)
        {
            return Db.Execute("delete from PeopleRange where ID = @p0", ID) > 0;
        }

        public DataTable Search(int? ID, string Username, string CompanyID, string ApplyRange, bool IsSearchFlag, int? Flag, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("ID", ID).Eq("Username", Username).Eq("CompanyID", CompanyID).Eq("ApplyRange", ApplyRange)
                .Flag(IsSearchFlag, "Flag", Flag);
            return Db.Select("PeopleRange", filter, pageInfo, "ID");
        }

        /// <summary>
        /// 机构（含下级）中的人员及其管理范围；assignTag 1 只列范围生效者，0 只列未生效者，其他值不限
        /// </summary>
        public DataTable GetManagerRange(string companyId, string peopleRange, string applyRange, string userText, int assignTag, PageInfo pageInfo)
        {
            // Company, CompanyID and ApplyRange each go through Under, and the text goes through
            // Contains on Username and Name. All of these names refer to columns of the derived
            // table t below.
            var filter = new Filter().Under("Company", companyId).Under("CompanyID", peopleRange).Under("ApplyRange", applyRange)
                .Contains(userText, "Username", "Name");
            // assignTag 1 becomes (coalesce(Flag,0) = 1) = true, and 0 becomes the same test
            // against false. A person with no range row has a null Flag, which coalesce treats as
            // 0, so that person is listed under 0.
            if (assignTag == 1 || assignTag == 0)
                filter.Raw("(coalesce(Flag, 0) = 1) = {0}", assignTag == 1);
            // The left join keeps people without any PeopleRange row, with null ID, CompanyID,
            // ApplyRange and Flag. A person with several range rows appears once per row.
            const string sql = "(select p.Username, p.Name, p.Company, c.Name as CompanyName, r.ID, r.CompanyID, r.ApplyRange, r.Flag"
                + " from People p left join Company c on c.ID = p.Company left join PeopleRange r on r.Username = p.Username) t";
            return Db.Select(sql, filter, pageInfo, "Username");
        }

        public int TransferRange(string sourceUser, string targetUser)
        {
            // Every range of sourceUser is reassigned to targetUser. Ranges that targetUser
            // already had stay, so afterwards targetUser holds both sets.
            return Db.Execute("update PeopleRange set Username = @p1 where Username = @p0", sourceUser, targetUser);
        }
    }
}
