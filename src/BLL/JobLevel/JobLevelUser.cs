/*
 * Business layer for the links between users and job levels (user groups), backed by an
 * IJobLevelUser data layer. Most methods pass straight through to that layer. The rest build on
 * it: GetModel and GetModelByCache take the first row that Search returns, and
 * GetRelatedJobLevelId checks a user's first live link against the cached job level. AddUser
 * checks the person's company against the creator's range and calls Exists before Add. AddUsers
 * and the string form of Delete loop over these single-item calls and count the successes.
 */
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.IDAL.JobLevel;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.JobLevel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TortaVia.NetTrmp.Common.BLL.JobLevel
{
    #region 用户分组

    /// <summary>
    /// 用户分组
    /// </summary>
    public static class JobLevelUser
    {
        #region 属性
        /// <summary>
        /// Created once when the class is first used, and shared by every method.
        /// </summary>
        private static readonly IJobLevelUser dal = DALFactory.DataAccess.CreatDalInstace<IJobLevelUser>();
        #endregion

        #region 方法


        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(Guid RelationId, Guid? JobLevelId = null, string UserId = null)
        {
            return dal.Exists(RelationId, JobLevelId, UserId);
        }

        public static bool Exists(Guid JobLevelId, string UserId)
        {
            return dal.Exists(JobLevelId, UserId);
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(Model.JobLevel.JobLevelUser model)
        {
            return dal.Add(model);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(Model.JobLevel.JobLevelUser model)
        {
            return dal.Update(model);
        }
        /// <summary>
        /// 删除一条账户关系数据
        /// </summary>
        public static bool Delete(Guid RelationId, Guid? JobLevelId = null, string UserId = null)
        {
            return dal.Delete(RelationId, JobLevelId, UserId);
        }

        /// <summary>
        /// 获取单条数据
        /// </summary>
        public static Model.JobLevel.JobLevelUser GetModel(Guid RelationId, Guid? JobLevelId = null, string UserId = null)
        {
            List<Model.JobLevel.JobLevelUser> searchResult = Search<Model.JobLevel.JobLevelUser>(RelationId, JobLevelId, UserId);
            // Returns the first row that Search finds, or null when it finds none.
            if (searchResult.Count > 0) return searchResult[0];
            return null;
        }

        /// <summary>
        /// 删除多条账户关系数据
        /// </summary>
        /// <param name="formatedRelationIds">格式如：aaa|bbb|ccc</param>
        /// <returns></returns>
        public static int Delete(string formatedRelationIds)
        {
            // Example: "g1|g2||g1|x" splits into g1, g2, g1 and x, because the empty piece is
            // dropped. x fails to parse and the second g1 is a duplicate, so only g1 and g2 are
            // passed on.
            string[] relationIds = formatedRelationIds.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            List<Guid> arrRelationId = new List<Guid>();
            foreach (string relationId in relationIds)
            {
                Guid tempRelationId;
                if (Guid.TryParse(relationId, out tempRelationId) && !arrRelationId.Contains(tempRelationId))
                {
                    arrRelationId.Add(tempRelationId);
                }
            }

            // The result counts only deletes that reported success, so it can be smaller than the
            // number of ids given.
            return Delete(arrRelationId);
        }

        /// <summary>
        /// 删除多条账户关系数据
        /// </summary>
        /// <param name="relationIds"></param>
        /// <returns>真正删除的条数</returns>
        private static int Delete(List<Guid> relationIds)
        {
            int delCount = 0;
            // A null or empty list returns 0 without calling the data layer.
            if (relationIds != null && relationIds.Count > 0)
            {
                foreach (var relationId in relationIds)
                {
                    // Calls the Guid overload with JobLevelId and UserId left null, and adds 1 for
                    // each true result.
                    delCount = delCount + (Delete(relationId) ? 1 : 0);
                }
            }
            return delCount;
        }

        /// <summary>
        /// 获取单条数据（从缓存）
        /// </summary>
        public static Model.JobLevel.JobLevelUser GetModelByCache(Guid RelationId, Guid? JobLevelId = null, string UserId = null)
        {
            // A null JobLevelId or UserId adds nothing to the key, so when both are null the key
            // is the prefix plus the RelationId text alone.
            string cacheKey = "JobLevelUserModel-" + RelationId + JobLevelId + UserId;
            Model.JobLevel.JobLevelUser model = NetTrmpEnvironment.InProcessCache.Get(cacheKey) as Model.JobLevel.JobLevelUser;
            if (model == null)
            {
                model = GetModel(RelationId, JobLevelId, UserId);
                // Only found models are stored, so a lookup that finds nothing goes back to the
                // data layer on every call.
                if (model != null) NetTrmpEnvironment.InProcessCache.Insert(cacheKey, model);
            }
            return model;
        }

        /// <summary>
        /// 获取符合条件数据的实体列表
        /// </summary>
        public static List<T> Search<T>(Guid? RelationId = null, Guid? JobLevelId = null,
             string UserId = null, string Creator = null, DateTime? CreateTime = null, int? DeleteSign = null, PageInfo pageInfo = null)
            where T : Model.JobLevel.JobLevelUser, new()
        {
            return dal.Search<T>(RelationId, JobLevelId, UserId, Creator, CreateTime, DeleteSign, pageInfo);
        }
        public static DataTable GetJobLevelUsers(Guid levelId, string companyId, string userText, string userRange, PageInfo pageInfo)
        {

            // companyId is replaced by what Company.GetValidCompanyId returns for it and userRange
            // before it reaches the query.
            companyId = Company.GetValidCompanyId(companyId, userRange);

            return dal.GetJobLevelUsers(levelId, companyId, userText, pageInfo);
        }

        public static DataTable GetJobLevelUsers(Guid levelId, int count, out int totalCount)
        {
            PageInfo pageInfo = new PageInfo();
            pageInfo.CurrentPageIndex = 0;
            // A count of 0 or less asks for every row, by using int.MaxValue as the page size on
            // page 0.
            if (count > 0)
            {
                pageInfo.PageSize = count;
            }
            else
            {
                pageInfo.PageSize = int.MaxValue;
            }
            // Sorting by UserId and then RelationId gives a fixed order, so the first count rows
            // stay the same between calls while the data is unchanged.
            pageInfo.SortField1 = "UserId";
            pageInfo.SortType1 = Enums.SortType.ASC;
            pageInfo.SortField2 = "RelationId";
            pageInfo.SortType2 = Enums.SortType.ASC;

            DataTable dt = dal.GetJobLevelUsers(levelId, pageInfo);
            // totalCount is read from pageInfo.RecordCount after the query, so it is whatever the
            // data layer left there, not the number of rows in dt.
            totalCount = pageInfo.RecordCount;
            return dt;
        }

        /// <summary>
        /// 针对导入人员，批量加入用户分组
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="creator"></param>
        /// <param name="creatorRange"></param>
        /// <param name="users"></param>
        /// <returns>返回新增成功的人数</returns>
        public static int AddUsers(Guid groupId, string creator, string creatorRange, Dictionary<string, int> users)
        {
            int successCount = 0;
            if (users != null && users.Count > 0)
            {
                // Each user's value in the dictionary is overwritten with its AddUser result code,
                // so on return the caller can see per user why an add failed. Only code 1 is
                // counted.
                for (int i = 0; i < users.Count; i++)
                {
                    var user = users.ElementAt(i);
                    int result = AddUser(groupId, creator, creatorRange, user.Key);
                    if (result == 1)
                    {
                        successCount++;
                    }
                    users[user.Key] = result;
                }
            }
            return successCount;
        }

        /// <summary>
        /// 添加一个用户分组
        /// </summary>
        /// <param name="jobLevelId"></param>
        /// <param name="creator"></param>
        /// <param name="creatorRange"></param>
        /// <param name="userId"></param>
        /// <returns>1 成功，2 该用户不存在，3 无权添加该用户，4 该用户已在分组，5 出错</returns>
        public static int AddUser(Guid jobLevelId, string creator, string creatorRange, string userId)
        {
            // 0 is only the starting value; every path below sets one of the codes 1 to 5.
            int result = 0;
            Model.People user = People.GetModel(userId);
            if (user != null)
            {
                // The creator range admits the company itself and its ':'-separated descendants.
                // With creatorRange "A:B", "A:B" and "A:B:C" pass, while "A:BC" fails and gives
                // code 3.
                if (user.Company == creatorRange || user.Company.StartsWith(creatorRange + ":"))
                {
                    // An existing link for this job level and user gives code 4, and no second
                    // link is added.
                    if (Exists(jobLevelId, userId))
                    {
                        result = 4;
                    }
                    else
                    {
                        Model.JobLevel.JobLevelUser jobLevelUser = new Model.JobLevel.JobLevelUser();
                        // A new link gets a fresh RelationId, the local time and DeleteSign 0.
                        jobLevelUser.RelationId = Guid.NewGuid();
                        jobLevelUser.JobLevelId = jobLevelId;
                        jobLevelUser.UserId = userId;
                        jobLevelUser.Creator = creator;
                        jobLevelUser.CreateTime = DateTime.Now;
                        jobLevelUser.DeleteSign = 0;

                        if (JobLevelUser.Add(jobLevelUser))
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 5;
                        }
                    }
                }
                else
                {
                    result = 3;
                }
            }
            else
            {
                result = 2;
            }
            return result;
        }

        public static DataTable GetHasJobLevelUsers(List<string> users)
        {
            return dal.GetHasJobLevelUsers(users);
        }

        #endregion


        #region 自定义方法和属性


        /// <summary>
        /// 得到用户的岗位(虚拟一级权限)
        /// </summary>
        /// <returns>岗位Id</returns>
        public static Guid GetRelatedJobLevelId(string userId)
        {
            Guid jobLevelId = Guid.Empty;
            // The positional arguments filter on UserId and DeleteSign 0 only; RelationId,
            // JobLevelId, Creator and CreateTime stay null.
            List<Model.JobLevel.JobLevelUser> joblevelUsers = JobLevelUser.Search<Model.JobLevel.JobLevelUser>(null, null, userId, null,
                null, 0);
            if (joblevelUsers != null && joblevelUsers.Count() > 0)
            {
                // Only the first link is examined, so if its job level fails the checks below, the
                // result is Guid.Empty even when the user has other links.
                Guid firstJobLevelId = joblevelUsers.First().JobLevelId;
                Model.JobLevel.JobLevel jobLevel = TortaVia.NetTrmp.Common.BLL.JobLevel.JobLevel.GetModelByCache(firstJobLevelId);
                // Guid.Empty is also returned when the user has no link, when the level is not
                // found, or when IsActive is not 1 or DeleteSign is not 0.
                if (jobLevel != null && jobLevel.IsActive == 1 && jobLevel.DeleteSign == 0)
                {
                    jobLevelId = jobLevel.ID;
                }
            }
            return jobLevelId;
        }

        #endregion

    }
    #endregion
}
