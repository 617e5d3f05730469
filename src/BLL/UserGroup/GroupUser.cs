/*
 * Business layer for memberships that link users to groups, which the comments call roles.
 * Membership rows come from the data layer as DataTables and become models through DataRowToModel.
 * Deletion accepts a '|'-joined id string, which is parsed and de-duplicated into a list and then
 * deleted one Id at a time. Adding goes through AddUser, which checks that the user exists, is
 * inside the creator's company range and is not already a member before inserting. AddUsers writes
 * each AddUser status code back into the caller's dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL.UserGroup
{
    /// <summary>
    /// 数据访问类:GroupUser
    /// </summary>
    public static class GroupUser
    {
        private static readonly IDAL.UserGroup.IGroupUser dal = DataAccess.CreatDalInstace<IDAL.UserGroup.IGroupUser>();


        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(Guid groupId, string userId)
        {
            return dal.Exists(groupId, userId);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser model)
        {
            return dal.Add(model);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser model)
        {
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(Guid RelationId)
        {

            return dal.Delete(RelationId);
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser GetModel(Guid RelationId)
        {
            // Searches by RelationId alone and maps the first row; an empty table gives null.
            DataTable dt = dal.Search(RelationId: RelationId);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            else
            {
                return null;
            }
        }

        public static TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser[] DataTableToArray(DataTable dt)
        {
            // Builds one model per row in the same order; an empty table gives an empty array.
            var array = new TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser[dt.Rows.Count];
            for (int i = 0; i < array.Length; i++)
                array[i] = DataRowToModel(dt.Rows[i]);

            return array;
        }
        public static TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser DataRowToModel(DataRow Rows)
        {
            TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser model = new TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser();
            // RelationId is cast without a DBNull check, so that column must be present and
            // non-null; every other column is copied only when it is not DBNull, otherwise the
            // model keeps its default.
            model.RelationId = (System.Guid)Rows["RelationId"];
            if (Rows["GroupId"] != DBNull.Value) model.GroupId = (System.Guid)Rows["GroupId"];
            if (Rows["UserId"] != DBNull.Value) model.UserId = (string)Rows["UserId"];
            if (Rows["Creator"] != DBNull.Value) model.Creator = (string)Rows["Creator"];
            if (Rows["CreateTime"] != DBNull.Value) model.CreateTime = (System.DateTime)Rows["CreateTime"];
            if (Rows["DeleteSign"] != DBNull.Value) model.DeleteSign = (int)Rows["DeleteSign"];

            return model;
        }

        #region BasicMethod

        /// <summary>
        /// 得到一个对象实体,通过缓存
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser GetModelByCache(Guid RelationId)
        {
            string CacheKey = "GroupUserModel-" + RelationId;
            var objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.UserGroup.GroupUser;
            // Null lookups are not cached, so a missing RelationId hits the store every time.
            if (objModel == null)
            {
                objModel = GetModel(RelationId);
                if (objModel != null)
                {
                    // Inserted with no expiry.
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
                }
            }
            return objModel;
        }

        #endregion  BasicMethod
        #region  ExtensionMethod

        /// <summary>
        /// Passes everything straight to the data layer; each IsSearchX flag is forwarded next to
        /// its value.
        /// </summary>
        public static DataTable Search(Guid? RelationId = null, bool IsSearchGroupId = false, Guid? GroupId = null, bool IsSearchUserId = false, string UserId = null, bool IsSearchCreator = false, string Creator = null, bool IsSearchCreateTime = false, DateTime? CreateTime = null, bool IsSearchDeleteSign = false, int? DeleteSign = null, PageInfo pageInfo = null)
        {
            return dal.Search(RelationId, IsSearchGroupId, GroupId, IsSearchUserId, UserId, IsSearchCreator, Creator, IsSearchCreateTime, CreateTime, IsSearchDeleteSign, DeleteSign, pageInfo);
        }
        /// <summary>
        /// A count of zero or less means no limit: PageSize becomes int.MaxValue, so page 0 holds
        /// every row.
        /// </summary>
        public static DataTable GetGroupUsers(Guid groupId, int count, out int totalCount)
        {
            var pageInfo = new PageInfo();
            pageInfo.CurrentPageIndex = 0;
            if (count > 0)
            {
                pageInfo.PageSize = count;
            }
            else
            {
                pageInfo.PageSize = int.MaxValue;
            }
            pageInfo.SortField1 = "UserName";
            pageInfo.SortType1 = SortType.Asc;
            // RelationId is the second sort key, so users with the same name keep a fixed order
            // between calls.
            pageInfo.SortField2 = "RelationId";
            pageInfo.SortType2 = SortType.Asc;
            var users = dal.Search(GroupId: groupId, DeleteSign: 0, IsSearchGroupId: true, IsSearchDeleteSign: true, pageInfo: pageInfo);
            // RecordCount is read from pageInfo after the search, so the data layer fills it in
            // while searching.
            totalCount = pageInfo.RecordCount;
            return users;
        }
        /// <summary>
        /// pageInfo belongs to the caller, and its sort fields are overwritten here; its paging
        /// values are left as given.
        /// </summary>
        public static DataTable GetGroupUsers(Guid groupId, string companyId, string userText, string userRange, string sortField, SortType sortType, PageInfo pageInfo)
        {
            // The company filter is first adjusted by Company.GetValidCompanyId against userRange.
            companyId = Company.GetValidCompanyId(companyId, userRange);
            #region 计算排序字段
            var fieldCanSortUser = new List<string> { "userid", "username", "sex", "companyname", "createtime" };
            // sortField must be non-null because it is lowercased before the check. Example:
            // "UserName" becomes "username" and is kept, while "email" is not in the list and
            // falls back to "username".
            sortField = sortField.ToLower();
            if (!fieldCanSortUser.Contains(sortField))
            {
                sortField = "username";
            }
            #endregion 计算排序字段
            pageInfo.SortField1 = sortField;
            pageInfo.SortType1 = sortType;
            pageInfo.SortField2 = "RelationId";
            pageInfo.SortType2 = SortType.Asc;
            return dal.GetGroupUsers(groupId, companyId, userText, pageInfo);
        }


        /// <summary>
        /// 移除角色中的用户
        /// </summary>
        /// <param name="formatedRelationIds">用户角色关系标识（|分隔）</param>
        /// <returns>成功移除数量</returns>
        public static int Delete(string formatedRelationIds)
        {
            // Empty segments are dropped, unparsable ones ignored and duplicates kept once.
            // Example: "g1|g1||x", with g1 a valid Guid, gives one id and so at most one delete.
            string[] arrRelationId = formatedRelationIds.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            var relationIds = new List<Guid>();
            foreach (var relationId in arrRelationId)
            {
                Guid relationIdGuid;
                if (Guid.TryParse(relationId, out relationIdGuid))
                {
                    if (!relationIds.Contains(relationIdGuid))
                    {
                        relationIds.Add(relationIdGuid);
                    }
                }
            }
            return Delete(relationIds);
        }
        /// <summary>
        /// 移除角色中的用户
        /// </summary>
        /// <param name="relationIds">用户角色关系标识</param>
        /// <returns>成功移除数量</returns>
        public static int Delete(List<Guid> relationIds)
        {
            var count = 0;
            if (relationIds != null && relationIds.Count > 0)
            {
                foreach (var relationId in relationIds)
                {
                    // Only deletes that report success are counted, and a failure does not stop
                    // the rest.
                    count += Delete(relationId) ? 1 : 0;
                }
            }
            return count;
        }

        /// <summary>
        /// 为角色添加用户
        /// </summary>
        /// <param name="groupId">角色标识</param>
        /// <param name="creator">创建人标识</param>
        /// <param name="creatorRange">创建人所属</param>
        /// <param name="users">用户列表</param>
        /// <returns>成功添加数量</returns>
        public static int AddUsers(Guid groupId, string creator, string creatorRange, Dictionary<string, int> users)
        {
            // Keys are user ids. On return each value holds that user's AddUser code, and the
            // returned count covers only code 1.
            var count = 0;
            if (users != null && users.Count > 0)
            {
                for (int i = 0; i < users.Count; i++)
                {
                    // Indexing with ElementAt enumerates the dictionary afresh for each i, so the
                    // value written back below is not written inside a running foreach.
                    var user = users.ElementAt(i);
                    var result = AddUser(groupId, creator, creatorRange, user.Key);
                    if (result == 1)
                    {
                        count++;
                    }
                    users[user.Key] = result;
                }
            }
            return count;
        }

        /// <summary>
        /// 为角色添加用户
        /// </summary>
        /// <param name="groupId">角色标识</param>
        /// <param name="creator">创建人标识</param>
        /// <param name="creatorRange">创建人所属范围</param>
        /// <param name="userId">用户标识</param>
        /// <returns>处理结果
        /// 处理成功 1
        /// 用户不存在 2
        /// 用户不在用户所属的角色中 3
        /// 用户已经存在 4
        /// 添加失败 5
        /// </returns>
        public static int AddUser(Guid groupId, string creator, string creatorRange, string userId)
        {
            var result = 0;//默认添加失败
            var user = People.GetModel(userId);
            if (user != null)
            {//用户存在
                // Company ids are treated as ':'-separated paths: with creatorRange "A", a user in
                // "A" or "A:B" passes, but a user in "AB" does not.
                if (user.Company == creatorRange || user.Company.StartsWith(creatorRange + ":"))
                {
                    // Exists is checked before inserting, so a repeated add returns 4 without
                    // creating a second row.
                    if (Exists(groupId, userId))
                    {
                        result = 4;//用户已经存在
                    }
                    else
                    {
                        var relation = new Model.UserGroup.GroupUser();
                        // The new relation gets a fresh Guid and DeleteSign 0.
                        relation.RelationId = Guid.NewGuid();
                        relation.GroupId = groupId;
                        relation.UserId = userId;
                        relation.Creator = creator;
                        relation.CreateTime = DateTime.Now;
                        relation.DeleteSign = 0;
                        if (Add(relation))
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 5;//添加失败
                        }
                    }
                }
                else
                {
                    result = 3;//用户不在用户所属的角色中
                }
            }
            else
            {
                result = 2;//用户不存在
            }
            return result;
        }

        #endregion  ExtensionMethod
    }
}
