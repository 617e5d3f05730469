/*
 * Manages GroupUser rows, each linking a GroupId to a UserId under its own RelationId. Besides the
 * basic operations, Search returns raw rows with the member's name joined from People.
 * GetGroupUsers lists undeleted members with their person and company details, filtered by company
 * and free text.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.UserGroup;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 用户组用户关系数据访问类
    /// </summary>
    public class GroupUser : IGroupUser
    {
        public bool Exists(Guid groupId, string userId)
        {
            // Membership is tested by the group and user pair, not by RelationId.
            return Db.Exists("select 1 from GroupUser where GroupId = @p0 and UserId = @p1", groupId, userId);
        }

        public bool Add(Model.UserGroup.GroupUser model)
        {
            // Returns Insert's bool; unlike UserPermission.Add, no identity column is named and no
            // generated key comes back.
            return Db.Insert("GroupUser", model);
        }

        public bool Update(Model.UserGroup.GroupUser model)
        {
            // RelationId identifies the row to update.
            return Db.Update("GroupUser", model, "RelationId");
        }

        public bool Delete(Guid RelationId)
        {
            // Gives false when no row had this RelationId.
            return Db.Execute("delete from GroupUser where RelationId = @p0", RelationId) > 0;
        }

        /// <summary>
        /// 关系行另带用户姓名 UserName（BLL 按它排序）
        /// </summary>
        public DataTable Search(Guid? RelationId = null, bool IsSearchGroupId = false, Guid? GroupId = null,
            bool IsSearchUserId = false, string UserId = null, bool IsSearchCreator = false, string Creator = null,
            bool IsSearchCreateTime = false, DateTime? CreateTime = null, bool IsSearchDeleteSign = false, int? DeleteSign = null,
            PageInfo pageInfo = null)
        {
            // Every column except RelationId needs its IsSearch flag, and every parameter is
            // optional.
            var filter = new Filter().Eq("RelationId", RelationId).Flag(IsSearchGroupId, "GroupId", GroupId).Flag(IsSearchUserId, "UserId", UserId)
                .Flag(IsSearchCreator, "Creator", Creator).Flag(IsSearchCreateTime, "CreateTime", CreateTime)
                .Flag(IsSearchDeleteSign, "DeleteSign", DeleteSign);
            // The left join keeps relations whose UserId has no People row, giving them a null
            // UserName. Filter columns refer to the derived table t.
            return Db.Select("(select g.*, p.Name as UserName from GroupUser g left join People p on p.Username = g.UserId) t", filter, pageInfo, "RelationId");
        }

        /// <summary>
        /// 未删除的组成员及其姓名（UserName）、性别、机构
        /// </summary>
        public DataTable GetGroupUsers(Guid groupId, string companyId, string userText, PageInfo pageInfo)
        {
            // userText is passed to Contains with both UserId and UserName as columns, and
            // CompanyId is limited through Under.
            var filter = new Filter().Eq("GroupId", groupId).Under("CompanyId", companyId).Contains(userText, "UserId", "UserName");
            // The inner join drops members with no People row, unlike Search. The company join is
            // a left join, so a missing Company row gives a null CompanyName, and coalesce treats
            // a null DeleteSign as not deleted.
            const string sql = "(select g.RelationId, g.GroupId, g.UserId, p.Name as UserName, p.sex as Sex, p.Company as CompanyId,"
                + " c.Name as CompanyName, g.Creator, g.CreateTime from GroupUser g join People p on p.Username = g.UserId"
                + " left join Company c on c.ID = p.Company where coalesce(g.DeleteSign, 0) = 0) t";
            // Ordered by member name, with RelationId breaking ties between equal names.
            return Db.Select(sql, filter, pageInfo, "UserName, RelationId");
        }
    }
}
