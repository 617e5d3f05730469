/*
 * Business-logic class for user groups. Unlike the other wrappers, its Search returns a DataTable,
 * and GetModel maps the first row itself through DataRowToModel. It also handles sorted, paged
 * lookups of groups a user can manage. Bulk deletes start from a pipe-separated ID string, are
 * cleaned into a unique Guid list, and are deleted one group at a time.
 */
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.UserGroup;
using UserGroupModel = TortaVia.NetTrmp.Common.Model.UserGroup.UserGroup;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL.UserGroup
{
    /// <summary>
    /// 用户组业务逻辑类
    /// </summary>
    public static class UserGroup
    {

        //产生数据接口类实例DAL<IUserGroup>
        private static readonly IUserGroup dal = DataAccess.CreatDalInstace<IUserGroup>();

        #region BasicMethod

        /// <summary>
        /// 判断某记录是否存在
        /// </summary>
        /// <param name="GroupId">用户组ID（主键）</param>
        public static bool Exists(Guid GroupId)
        {
            return dal.Exists(GroupId);
        }

        /// <summary>
        /// 增加一条记录
        /// </summary>
        /// <param name="model">数据模型</param>
        public static bool Add(UserGroupModel model)
        {
            return dal.Add(model);
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="model">数据模型</param>
        public static bool Update(UserGroupModel model)
        {
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="GroupId">用户组ID（主键）</param>
        public static bool Delete(Guid GroupId)
        {
            return dal.Delete(GroupId);
        }

        /// <summary>
        /// 得到数据模型
        /// </summary>
        /// <param name="GroupId">用户组ID（主键）</param>
        public static UserGroupModel GetModel(Guid GroupId)
        {
            // GetModel runs a DataTable search on GroupId alone and converts the first row. It
            // returns null when no rows come back.
            DataTable dt = Search(GroupId);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// The array has one slot per row, and each slot is filled by DataRowToModel in row order.
        /// An empty table gives an empty array.
        /// </summary>
        public static UserGroupModel[] DataTableToArray(DataTable dt)
        {
            var arr = new UserGroupModel[dt.Rows.Count];
            for (var i = 0; i < arr.Length; i++)
            {
                arr[i] = DataRowToModel(dt.Rows[i]);
            }
            return arr;
        }

        public static UserGroupModel DataRowToModel(DataRow Rows)
        {
            var model = new UserGroupModel();
            // GroupId is cast without a DBNull check, so the row must carry a non-null Guid in
            // that column.
            model.GroupId = (Guid)Rows["GroupId"];

            // Each optional column is copied only when it is not DBNull, so null columns keep the
            // model's default values. The direct casts require the stored types to be exactly
            // string, int or DateTime.
            if (Rows["GroupName"] != System.DBNull.Value)
            {
                model.GroupName = (string)Rows["GroupName"];
            }
            if (Rows["IsActive"] != System.DBNull.Value)
            {
                model.IsActive = (int)Rows["IsActive"];
            }
            if (Rows["CompanyId"] != System.DBNull.Value)
            {
                model.CompanyId = (string)Rows["CompanyId"];
            }
            if (Rows["Creator"] != System.DBNull.Value)
            {
                model.Creator = (string)Rows["Creator"];
            }
            if (Rows["CreateTime"] != System.DBNull.Value)
            {
                model.CreateTime = (DateTime)Rows["CreateTime"];
            }
            if (Rows["DeleteSign"] != System.DBNull.Value)
            {
                model.DeleteSign = (int)Rows["DeleteSign"];
            }

            return model;
        }
        /// <summary>
        /// 得到数据模型
        /// </summary>
        /// <param name="GroupId">用户组ID（主键）</param>
        public static UserGroupModel GetModelByCache(Guid GroupId)
        {
            // The key holds only the group ID. Only a found model is cached, so unknown IDs reach
            // the database on every call.
            var cachekey = $"UserGroupModel-{GroupId}";
            var model = NetTrmpEnvironment.InProcessCache.Get(cachekey) as UserGroupModel;
            if (model == null)
            {
                model = GetModel(GroupId);
                if (model != null)
                    NetTrmpEnvironment.InProcessCache.Insert(cachekey, model);
            }
            return model;
        }

        /// <summary>
        /// 获得查询的数据列表
        /// </summary>
        public static DataTable Search(Guid? GroupId = null
            , bool IsSearchGroupName = false, string GroupName = null
            , bool IsSearchIsActive = false, int? IsActive = null
            , bool IsSearchCompanyId = false, string CompanyId = null
            , bool IsSearchCreator = false, string Creator = null
            , bool IsSearchCreateTime = false, DateTime? CreateTime = null
            , bool IsSearchDeleteSign = false, int? DeleteSign = null
            , PageInfo pageInfo = null
            )
        {
            // Each filter has an IsSearch flag that must be true for its value to apply. GroupId
            // is the only filter without a flag.
            return dal.Search(GroupId, IsSearchGroupName, GroupName, IsSearchIsActive, IsActive, IsSearchCompanyId, CompanyId, IsSearchCreator, Creator, IsSearchCreateTime, CreateTime, IsSearchDeleteSign, DeleteSign, pageInfo);
        }

        public static DataTable GetManageableGroups(string userId, string groupName, string sortField,
                SortType sortType, PageInfo pageInfo)
        {
            // Sort fields are limited to this lowercase whitelist. A null sortField throws at
            // ToLower. Unknown names fall back to "GroupName". For example, "CreateTime" becomes
            // "createtime" and is accepted, while "Name" is replaced by "GroupName".
            List<string> allowSortField = new List<string> { "groupname", "isactive", "createtime" };
            sortField = sortField.ToLower();
            if (!allowSortField.Contains(sortField))
            {
                sortField = "GroupName";
            }

            // The caller's pageInfo is changed in place, so it cannot be null. GroupId ascending
            // is the second sort key, which gives rows that tie on the first key a fixed order.
            pageInfo.SortField1 = sortField;
            pageInfo.SortType1 = sortType;
            pageInfo.SortField2 = "GroupId";
            pageInfo.SortType2 = SortType.ASC;
            return dal.GetManageableGroups(userId, groupName, pageInfo);
        }

        public static int Delete(string formatedGroupIds)
        {
            List<Guid> groupIds = new List<Guid>();
            // Entries are split on '|' and empty pieces are dropped. Pieces that do not parse as a
            // Guid are skipped, and repeated IDs are kept only once. For example, "g1|g1||bad"
            // becomes a single Guid, so at most one group is deleted.
            string[] groupIdStringArray = formatedGroupIds.Split(new char[] { '|'}, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in groupIdStringArray)
            {
                Guid tempId;
                if (Guid.TryParse(item, out tempId) && !groupIds.Contains(tempId))
                {
                    groupIds.Add(tempId);
                }
            }
            return Delete(groupIds);
        }

        public static int Delete(List<Guid> groupIds)
        {
            // Counts the groups whose single-ID Delete returned true. A null or empty list returns
            // 0 without any data call.
            int result = 0;
            if (groupIds != null && groupIds.Count > 0)
            {
                foreach (var groupId in groupIds)
                {
                    // This calls the Guid overload. A failed delete adds 0 and the loop carries
                    // on, so the result can be lower than groupIds.Count.
                    result += Delete(groupId) ? 1 : 0;
                }
            }
            return result;
        }

        #endregion  BasicMethod
    }
}
