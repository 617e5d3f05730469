/*
 * Data access for the UserGroup table, keyed by GroupId. Search pages groups using flagged column
 * filters. GetManageableGroups limits the list to undeleted groups that the given user created or
 * whose CompanyId falls within that user's company scope.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.UserGroup;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 用户组数据访问类
    /// </summary>
    public class UserGroup : KeyedTable<Model.UserGroup.UserGroup, Guid>, IUserGroup
    {
        /// <summary>
        /// GroupId is the key column handed to the base class.
        /// </summary>
        public UserGroup() : base("GroupId")
        {
        }

        public DataTable Search(Guid? GroupId, bool IsSearchGroupName, string GroupName, bool IsSearchIsActive, int? IsActive,
            bool IsSearchCompanyId, string CompanyId, bool IsSearchCreator, string Creator,
            bool IsSearchCreateTime, DateTime? CreateTime, bool IsSearchDeleteSign, int? DeleteSign, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("GroupId", GroupId).Flag(IsSearchGroupName, "GroupName", GroupName)
                .Flag(IsSearchIsActive, "IsActive", IsActive).Flag(IsSearchCompanyId, "CompanyId", CompanyId)
                .Flag(IsSearchCreator, "Creator", Creator).Flag(IsSearchCreateTime, "CreateTime", CreateTime)
                .Flag(IsSearchDeleteSign, "DeleteSign", DeleteSign);
            // Ordered by GroupName, with GroupId breaking ties.
            return Db.Select("UserGroup", filter, pageInfo, "GroupName, GroupId");
        }

        /// <summary>
        /// 未删除的、用户创建的或属于其管理范围（生效的 PeopleRange，否则其所属机构，含下级）的用户组
        /// </summary>
        public DataTable GetManageableGroups(string userId, string groupName, PageInfo pageInfo)
        {
            // The scope comes from the user's PeopleRange row with Flag = 1, or, when the left
            // join finds none, from People.Company. A group matches when its CompanyId equals that
            // id or starts with it plus ':'; for scope A:B, groups at A:B and A:B:C match but A:BX
            // does not. With several active PeopleRange rows, matching any one is enough. Both {0}
            // placeholders bind userId.
            var filter = new Filter().Raw("coalesce(DeleteSign, 0) = 0").Contains(groupName, "GroupName")
                .Raw("Creator = {0} or exists(select 1 from People p left join PeopleRange r on r.Username = p.Username and r.Flag = 1"
                    + " where p.Username = {0} and (UserGroup.CompanyId = coalesce(r.CompanyID, p.Company) or UserGroup.CompanyId like coalesce(r.CompanyID, p.Company) || ':%'))", userId);
            return Db.Select("UserGroup", filter, pageInfo, "GroupName, GroupId");
        }
    }
}
