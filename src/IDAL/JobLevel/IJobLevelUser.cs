/*
 * Declares data access for links between job levels and users: existence checks, add, update and
 * delete, a generic paged search, and DataTable queries for a level's users or for users who
 * already hold a level.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.JobLevel
{
    /// <summary>
    /// 岗位用户关系数据访问接口
    /// </summary>
    public interface IJobLevelUser
    {
        /// <summary>
        /// JobLevelId is nullable here, but both keys are required in the overload below.
        /// </summary>
        bool Exists(Guid RelationId, Guid? JobLevelId, string UserId);
        bool Exists(Guid JobLevelId, string UserId);
        bool Add(Model.JobLevel.JobLevelUser model);
        bool Update(Model.JobLevel.JobLevelUser model);
        bool Delete(Guid RelationId, Guid? JobLevelId, string UserId);
        List<T> Search<T>(Guid? RelationId, Guid? JobLevelId, string UserId, string Creator, DateTime? CreateTime,
            int? DeleteSign, PageInfo pageInfo) where T : Model.JobLevel.JobLevelUser, new();
        DataTable GetJobLevelUsers(Guid levelId, string companyId, string userText, PageInfo pageInfo);
        DataTable GetJobLevelUsers(Guid levelId, PageInfo pageInfo);
        DataTable GetHasJobLevelUsers(List<string> users);
    }
}
