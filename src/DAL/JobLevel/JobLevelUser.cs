/*
 * Reads and writes the JobLevelUser table through Db and Filter: Exists, Delete and Search build
 * equality filters, Add inserts a model and Update writes it keyed by RelationId, and the
 * GetJobLevelUsers methods list members from a joined subquery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.JobLevel;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 岗位用户关系数据访问类
    /// </summary>
    public class JobLevelUser : IJobLevelUser
    {
        public bool Exists(Guid RelationId, Guid? JobLevelId, string UserId)
        {
            // Shares its filter with Delete through Key, so both match the same rows.
            return Db.Select("JobLevelUser", Key(RelationId, JobLevelId, UserId), null).Rows.Count > 0;
        }

        public bool Exists(Guid JobLevelId, string UserId)
        {
            // Raw SQL instead of Key, matching on JobLevelId and UserId only, whatever the
            // RelationId or DeleteSign.
            return Db.Exists("select 1 from JobLevelUser where JobLevelId = @p0 and UserId = @p1", JobLevelId, UserId);
        }

        public bool Add(Model.JobLevel.JobLevelUser model)
        {
            return Db.Insert("JobLevelUser", model);
        }

        public bool Update(Model.JobLevel.JobLevelUser model)
        {
            return Db.Update("JobLevelUser", model, "RelationId");
        }

        public bool Delete(Guid RelationId, Guid? JobLevelId, string UserId)
        {
            return Db.Delete("JobLevelUser", Key(RelationId, JobLevelId, UserId));
        }

        private static Filter Key(Guid relationId, Guid? jobLevelId, string userId)
        {
            return new Filter().Eq("RelationId", relationId).Eq("JobLevelId", jobLevelId).Eq("UserId", userId);
        }

        public List<T> Search<T>(Guid? RelationId, Guid? JobLevelId, string UserId, string Creator, DateTime? CreateTime,
            int? DeleteSign, PageInfo pageInfo) where T : Model.JobLevel.JobLevelUser, new()
        {
            // The last condition compares coalesce(DeleteSign, 0), so a stored null DeleteSign
            // matches a DeleteSign argument of 0.
            var filter = new Filter().Eq("RelationId", RelationId).Eq("JobLevelId", JobLevelId).Eq("UserId", UserId).Eq("Creator", Creator)
                .Eq("CreateTime", CreateTime).Eq("coalesce(DeleteSign, 0)", DeleteSign);
            return Db.Search<T>("JobLevelUser", filter, pageInfo, "CreateTime, RelationId");
        }

        public DataTable GetJobLevelUsers(Guid levelId, string companyId, string userText, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("JobLevelId", levelId).Under("CompanyId", companyId).Contains(userText, "UserId", "UserName");
            // Members is a subquery over rows whose DeleteSign is 0 or null. Its inner join on
            // People drops users with no People row, and its left join on Company keeps users with
            // no company, giving a null CompanyName.
            return Db.Select(Members, filter, pageInfo, "UserId, RelationId");
        }

        public DataTable GetJobLevelUsers(Guid levelId, PageInfo pageInfo)
        {
            return GetJobLevelUsers(levelId, null, null, pageInfo);
        }

        /// <summary>
        /// 未删除的岗位成员及其姓名（UserName）、性别、机构
        /// </summary>
        private const string Members = "(select j.RelationId, j.JobLevelId, j.UserId, p.Name as UserName, p.sex as Sex, p.Company as CompanyId,"
            + " c.Name as CompanyName, j.Creator, j.CreateTime from JobLevelUser j join People p on p.Username = j.UserId"
            + " left join Company c on c.ID = p.Company where coalesce(j.DeleteSign, 0) = 0) t";

        public DataTable GetHasJobLevelUsers(List<string> users)
        {
            // The cast sends the array as the single value of @p0 for PostgreSQL's = any, so an
            // empty list gives no rows, and a null list throws before the query runs.
            return Db.Query("select * from JobLevelUser where UserId = any(@p0) and coalesce(DeleteSign, 0) = 0 order by CreateTime", (object)users.ToArray());
        }
    }
}
