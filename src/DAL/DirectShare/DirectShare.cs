/*
 * Accesses DirectShare records and builds InShare, the SQL predicate that decides whether a user,
 * company or IP falls within a given share. IsInShareExIP evaluates the predicate for values
 * passed in, while GetDirectSharePeople and GetUserCount apply it to each People row within a
 * company subtree through the SharePeople filter.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 定向共享数据访问类
    /// </summary>
    public class DirectShare : IDirectShare
    {
        public DataTable GetList(DirectionalType directType, string contentMd5Code)
        {
            // The enum is cast to its integer value to compare with the Type column.
            return Db.Query("select * from DirectShare where Type = @p0 and ContentMd5Code = @p1", (int)directType, contentMd5Code);
        }

        public bool Add(Model.DirectShare.DirectShare model)
        {
            return Db.Insert("DirectShare", model);
        }

        public bool Update(Model.DirectShare.DirectShare model)
        {
            return Db.Update("DirectShare", model, "ID");
        }

        public DataTable Search(Guid? ID, int? Type, bool IsSearchReferenceCount, int? ReferenceCount, bool IsSearchContentMd5Code, string contentMd5Code, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("ID", ID).Eq("Type", Type).Flag(IsSearchReferenceCount, "ReferenceCount", ReferenceCount)
                .Flag(IsSearchContentMd5Code, "ContentMd5Code", contentMd5Code);
            // There is no default order, so rows come unordered unless pageInfo names sort fields.
            return Db.Select("DirectShare", filter, pageInfo);
        }

        public bool IsInShareExIP(Guid ID, string Username, string CompanyID, uint ip)
        {
            // The @p placeholders are passed as SQL expressions to InShare. The uint IP is sent as
            // a long so that it compares as a bigint against IP_nStart and IP_nEnd.
            return Db.Scalar("select " + InShare("@p0", "@p1", "@p2", "@p3"), ID, Username, CompanyID, (long)ip) is true;
        }

        public DataTable GetDirectSharePeople(Guid DirectID, PageInfo pageInfo, string RootCompanyID, string PeopleName)
        {
            // A null PeopleName adds no condition; otherwise it matches a substring of the name.
            var filter = SharePeople(DirectID, RootCompanyID).Like("p.Name", PeopleName == null ? null : "%" + PeopleName + "%");
            return Db.Page("select p.Username, p.Name, p.Company from People p" + filter.WhereClause, pageInfo, filter.Parameters);
        }

        public bool UpdateMd5Code(Guid directId, string md5Code)
        {
            // Arguments bind by position: @p0 is directId and @p1 is md5Code.
            return Db.Execute("update DirectShare set ContentMd5Code = @p1 where ID = @p0", directId, md5Code) > 0;
        }

        public int GetUserCount(Guid gDirectionID)
        {
            // Counts people under root company "0" and its descendants. The IP argument is null,
            // so an IP-type share never matches here.
            var filter = SharePeople(gDirectionID, "0");
            return (int)Db.Scalar("select count(*)::int from People p" + filter.WhereClause, filter.Parameters);
        }

        private static Filter SharePeople(Guid directId, string rootCompanyId)
        {
            // InShare receives "{0}" for the share id, so Raw binds directId there; the company
            // names are column references. The second clause limits people to the root company and
            // its subtree.
            return new Filter().Raw(InShare("{0}", "p.Username", "p.Company", "null"), directId)
                .Raw("p.Company = {0} or p.Company like {0} || ':%'", rootCompanyId);
        }

        /// <summary>
        /// 条件：定向 share 包含用户 username（机构 company，含上级机构的定向）或 IP ip；参数为 SQL 表达式
        /// </summary>
        internal static string InShare(string share, string username, string company, string ip)
        {
            // Public shares match everyone. Company-type shares match the user's company or any
            // descendant of it, so a share on "0:1" covers "0:1:4". The other types match through
            // their link tables; position links with a non-zero DeleteSign are ignored.
            return $@"exists (select 1 from DirectShare d where d.ID = {share} and (d.Type = {(int)DirectionalType.publics}
                or d.Type = {(int)DirectionalType.user} and exists (select 1 from DirectShare_user x where x.ID = d.ID and x.Username = {username})
                or d.Type in ({(int)DirectionalType.company}, {(int)DirectionalType.JointImplementationGroup}) and exists (select 1 from DirectShare_com x
                    where x.ID = d.ID and ({company} = x.Company or {company} like x.Company || ':%'))
                or d.Type = {(int)DirectionalType.MSType} and exists (select 1 from DirectShare_MSType x join PeopleMSRelation r on r.MSId = x.MSId
                    where x.ID = d.ID and r.Username = {username})
                or d.Type = {(int)DirectionalType.Position} and exists (select 1 from DirectShare_Position x join JobLevelUser j on j.JobLevelId = x.PositionId
                    where x.ID = d.ID and j.UserId = {username} and coalesce(j.DeleteSign, 0) = 0)
                or d.Type = {(int)DirectionalType.role} and exists (select 1 from DirectShare_role x join RoleUser r on r.RoleID = x.RoleID
                    where x.ID = d.ID and r.Username = {username})
                or d.Type = {(int)DirectionalType.IP} and exists (select 1 from DirectShare_IP x where x.ID = d.ID and {ip} between x.IP_nStart and x.IP_nEnd)
                or d.Type = {(int)DirectionalType.Tag} and exists (select 1 from DirectShare_Tag x join PeopleTag t on t.TagId = x.TagId
                    where x.ID = d.ID and t.Username = {username})))";
        }
    }
}
