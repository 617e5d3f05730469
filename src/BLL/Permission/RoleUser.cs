/*
 * Keeps user-to-role assignments through the IRoleUser data-access object and keeps users'
 * role-derived permissions in step through UserPermission. Rows come back as DataTables and are
 * mapped by DataRowToModel; single assignments are cached in-process under "RoleUserModel-" plus
 * the ID. Adding users to a role inserts the RoleUser rows first and then grants the role's
 * permission IDs only to the users added in that call, while Delete removes the row and then
 * clears that user's permissions for that role. RoleUserExport fetches a role's users as one
 * unbounded page and copies four columns into a table for spreadsheet export.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.Cache;
using TortaVia.NetTrmp.Environment;
using TortaVia.NetTrmp.Common.Model;
using Newtonsoft.Json.Linq;
using TortaVia.NetTrmp.Common.BLL.UserLog;

namespace TortaVia.NetTrmp.Common.BLL.Permission
{
    /// <summary>
    /// 用户角色业务逻辑类
    /// </summary>
    public static class RoleUser
    {
        /// <summary>
        /// Created once through the factory and shared by every static method here.
        /// </summary>
        private static readonly Common.IDAL.Permission.IRoleUser dal = Common.DALFactory.DataAccess.CreatDalInstace<Common.IDAL.Permission.IRoleUser>();

        #region  BasicMethod
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(int ID)
        {
            return dal.Exists(ID);
        }
        /// <summary>
        /// Checks for an existing assignment of this user to this role; AddUsers and AddUser use it
        /// to report code 2 instead of inserting a duplicate.
        /// </summary>
        public static bool Exists(string userId, int roleId)
        {
            return dal.Exists(userId, roleId);
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static int Add(TortaVia.NetTrmp.Common.Model.Permission.RoleUser model)
        {
            return dal.Add(model);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.Permission.RoleUser model)
        {
            // Drops the cached model before writing so GetModelByCache reloads the changed row.
            NetTrmpEnvironment.InProcessCache.Remove("RoleUserModel-" + model.ID);
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(int ID)
        {
            var result = false;
            // The model is loaded first because its username and role ID are still needed after
            // the row is gone; an unknown ID returns false without touching the store.
            var model = GetModel(ID);
            if (model != null)
            {
                //删除角色用户关系后,清除缓存中的角色权限数据
                if (dal.Delete(ID))
                {
                    result = true;
                    // Cache and permission cleanup run only when the store reports that the delete
                    // succeeded.
                    NetTrmpEnvironment.InProcessCache.Remove("RoleUserModel-" + ID);
                    Common.BLL.Permission.UserPermission.ClearRolePermission(model.Username, new int[] { model.RoleID });
                }
            }
            return result;
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.RoleUser GetModel(int ID)
        {
            // Search with only the ID set; the first row is mapped, or null is returned when there
            // are no rows.
            DataTable dt = Search(ID);
            if (dt.Rows.Count > 0)
                return DataRowToModel(dt.Rows[0]);
            else
                return null;
        }

        #endregion  BasicMethod
        #region  ExtensionMethod

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.RoleUser[] DataTableToArray(DataTable dt)
        {
            // The array is sized to the row count, so an empty table gives an empty array.
            TortaVia.NetTrmp.Common.Model.Permission.RoleUser[] arr = new TortaVia.NetTrmp.Common.Model.Permission.RoleUser[dt.Rows.Count];
            for (int n = 0; n < arr.Length; n++)
                arr[n] = DataRowToModel(dt.Rows[n]);
            return arr;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.RoleUser DataRowToModel(DataRow Rows)
        {
            TortaVia.NetTrmp.Common.Model.Permission.RoleUser model = new TortaVia.NetTrmp.Common.Model.Permission.RoleUser();
            // The direct casts throw if a column is DBNull or holds another type, so all three
            // columns must be present and non-null.
            model.ID = (int)Rows["ID"];
            model.RoleID = (int)Rows["RoleID"];
            model.Username = (string)Rows["Username"];

            return model;
        }

        /// <summary>
        /// 从缓存获取一个对象实体，无缓存则重新获取，并保存到缓存
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.RoleUser GetModelByCache(int ID)
        {
            String Key = "RoleUserModel-" + ID;
            // The as-cast turns a missing entry, or an entry of another type under this key, into
            // null, which is then handled as a miss.
            object objModel = NetTrmpEnvironment.InProcessCache.Get(Key) as TortaVia.NetTrmp.Common.Model.Permission.RoleUser;
            if (objModel == null)
            {
                objModel = GetModel(ID);
                // Null results are not cached, so an unknown ID reaches the store on every call.
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(Key, objModel);
            }
            return (TortaVia.NetTrmp.Common.Model.Permission.RoleUser)objModel;
        }

        /// <summary>
        /// 获得符合条件的记录
        /// </summary>
        public static DataTable Search(int? ID = null, int? RoleID = null, string Username = null, PageInfo pageInfo = null)
        {
            return dal.Search(ID, RoleID, Username, pageInfo);
        }

        /// <summary>
        /// 清除角色关联用户
        /// </summary>
        public static int ClearRoleUser(int roleId)
        {
            return dal.ClearRoleUser(roleId);
        }
        /// <summary>
        /// 清除用户关联角色
        /// </summary>
        public static int ClearUserRole(string userId)
        {
            return dal.ClearUserRole(userId);
        }
        /// <summary>
        /// 清除用户关联角色
        /// </summary>
        public static int ClearUserRole(string userId, int[] roleIds)
        {
            return dal.ClearUserRole(userId, roleIds);
        }
        /// <summary>
        /// 获取用户关联的角色
        /// </summary>
        public static DataTable GetUserRoles(string userId)
        {
            // The positional nulls leave ID and RoleID unset, so only the username filters the
            // result.
            return Search(null, null, userId);
        }

        /// <summary>
        /// 获取角色关联的用户
        /// </summary>
        public static DataTable GetRoleUsers(int roleId, int count, out int totalCount)
        {
            PageInfo pageInfo = null;
            totalCount = 0;
            // A count of zero or less leaves pageInfo null and runs an unpaged search; a positive
            // count asks for page 0 of that size, sorted by Id and then RoleName.
            if (count > 0)
            {
                pageInfo = new PageInfo();
                pageInfo.CurrentPageIndex = 0;
                pageInfo.PageSize = count;
                pageInfo.SortField1 = "Id";
                pageInfo.SortType1 = SortType.ASC;
                pageInfo.SortField2 = "RoleName";
                pageInfo.SortType2 = SortType.ASC;
            }

            DataTable dt = Search(RoleID: roleId, pageInfo: pageInfo);
            // For example, count 10 returns at most the first 10 rows and reads totalCount from
            // pageInfo.RecordCount after the search, while count -1 returns every row and
            // totalCount is the number of rows returned.
            if (pageInfo != null)
            {
                totalCount = pageInfo.RecordCount;
            }
            else
            {
                totalCount = dt.Rows.Count;
            }
            return dt;
        }

        public static DataTable GetRoleUsers(int roleId, string companyId, string userText, string userRanage, string sortField, SortType sortType, PageInfo pageInfo)
        {
            //判断用户管理范围
            companyId = Company.GetValidCompanyId(companyId, userRanage);

            //判断排序字段
            sortField = sortField.ToLower();
            // Only these four lowercase names are accepted; anything else, such as "createtime",
            // falls back to Username. sortField must not be null, because ToLower is called on it
            // above.
            List<String> sortFields = new List<string>
            {
                "username",
                "name",
                "sex",
                "companyname"
            };
            if (!sortFields.Contains(sortField))
            {
                sortField = "Username";
            }

            // Overwrites any sort settings already on the caller's pageInfo, with ID as the
            // tiebreaker; pageInfo must not be null.
            pageInfo.SortField1 = sortField;
            pageInfo.SortType1 = sortType;
            pageInfo.SortField2 = "ID";
            pageInfo.SortType2 = SortType.ASC;

            // companyId here is the value already narrowed by Company.GetValidCompanyId using the
            // caller's user range.
            return dal.GetRoleUsers(roleId, companyId, userText, pageInfo);
        }

        /// <summary>
        /// 角色分配用户
        /// </summary>
        /// <param name="roleId">角色Id</param>
        /// <param name="users">用户集合，key:用户Id,value:添加用户结果（1:成功;2.已存在;3:用户不存在;4.添加用户失败）</param>
        /// <returns>成功条数</returns>
        public static int AddUsers(int roleId, List<int> rolePermissions, ref Dictionary<string, int> users)
        {
            int result = 0;
            if (users.Count > 0)
            {
                List<string> userIds = new List<string>();
                // Indexing with ElementAt rather than enumerating with foreach lets the loop write
                // each user's status back into the dictionary it is walking.
                for (int i = 0; i < users.Count; i++)
                {
                    string userId = users.ElementAt(i).Key;
                    if (People.Exists(userId))
                    {
                        if (Exists(userId, roleId))
                        {
                            // Status 2 is written when the user already holds the role; nothing is
                            // inserted and the count is not increased.
                            users[userId] = 2;
                        }
                        else
                        {
                            TortaVia.NetTrmp.Common.Model.Permission.RoleUser model = new TortaVia.NetTrmp.Common.Model.Permission.RoleUser();
                            model.RoleID = roleId;
                            model.Username = userId;
                            if (Add(model) > 0)
                            {
                                users[userId] = 1;
                                result += 1;
                                // Only users inserted in this call are collected, so existing
                                // members are not granted the permissions again.
                                userIds.Add(userId);
                            }
                            else
                            {
                                // Status 4 means the insert returned an ID of zero or less.
                                users[userId] = 4;
                            }
                        }
                    }
                    else
                    {
                        // Status 3 is written for a username that People.Exists does not find.
                        users[userId] = 3;
                    }
                }

                // rolePermissions must not be null; when it is empty, no grant call is made even
                // if users were added.
                if (rolePermissions.Count > 0)
                {
                    //给用户分配角色关联的权限
                    UserPermission.AddRolePermissions(roleId, userIds, rolePermissions);
                }
            }

            return result;
        }
        public static int AddUser(int roleId, List<int> rolePermissions, string userId)
        {
            int result = 0;
            // Returns 2 if the user already holds the role, 1 after the insert and permission
            // grant, and 0 if the insert failed; unlike AddUsers, it does not check People.Exists
            // first.
            if (Exists(userId, roleId))
            {
                result = 2;
            }
            else
            {
                TortaVia.NetTrmp.Common.Model.Permission.RoleUser model = new TortaVia.NetTrmp.Common.Model.Permission.RoleUser();
                model.RoleID = roleId;
                model.Username = userId;
                if (Add(model) > 0)
                {
                    //给用户分配角色关联的权限
                    UserPermission.AddRolePermissions(roleId, new List<String>() { userId }, rolePermissions);

                    result = 1;
                }
            }
            return result;
        }
        public static int AddUser(int roleId, string userId)
        {
            int result = 0;
            List<int> rolePermissions = new List<int>();
            TortaVia.NetTrmp.Common.Model.Permission.RoleGroup roleGroup = RoleGroup.GetModel(roleId);
            // An unknown role ID returns 0 without adding anything.
            if (roleGroup != null)
            {
                // The role group's Permissions string is pipe-separated; for example,
                // "3|7||3|x|-1" gives [3, 7], because empty entries are dropped, non-numbers and
                // values not above zero are skipped, and duplicates are kept once.
                string[] items = roleGroup.Permissions.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in items)
                {
                    int p = 0;
                    if (int.TryParse(item, out p))
                    {
                        if (p > 0 && !rolePermissions.Contains(p))
                        {
                            rolePermissions.Add(p);
                        }
                    }
                }
                result = AddUser(roleId, rolePermissions, userId);
            }
            return result;
        }

        /// <summary>
        /// 转让角色用户
        /// </summary>
        public static int TransferUser(string sourceUser, string targetUser)
        {
            return dal.TransferUser(sourceUser, targetUser);
        }
        #endregion  ExtensionMethod
    }

    /// <summary>
    /// Export subclass whose PrepareData fills the inherited TableValue with a role's users, using
    /// the filter and sort settings captured by the constructor.
    /// </summary>
    public class RoleUserExport : TortaVia.Office.Excel.Export
    {
        int _roleId = 0;
        string _companyId;
        string _userText;
        string _sortField;
        SortType _sortType;

        public RoleUserExport(int roleId, string companyId, string userText, string sortField, SortType sortType)
        {
            _roleId = roleId;
            _companyId = companyId;
            _userText = userText;
            _sortField = sortField;
            _sortType = sortType;
        }

        protected override bool PrepareData()
        {
            PageInfo pageInfo = new PageInfo();
            pageInfo.CurrentPageIndex = 0;
            // Page 0 with a page size of int.MaxValue fetches every matching user in a single
            // page.
            pageInfo.PageSize = int.MaxValue;

            TableValue = new DataTable();
            // These captions become the export's column headers; each row is filled from the
            // query's Username, Name, Sex and CompanyName columns.
            TableValue.Columns.Add("用户名");
            TableValue.Columns.Add("姓名");
            TableValue.Columns.Add("性别");
            TableValue.Columns.Add("所属机构");

            // The company ID is passed both as the company filter and as the user range that
            // GetRoleUsers hands to Company.GetValidCompanyId.
            DataTable dtRoleUsers = RoleUser.GetRoleUsers(_roleId, _companyId, _userText, _companyId, _sortField, _sortType, pageInfo);

            if (dtRoleUsers != null && dtRoleUsers.Rows.Count > 0)
            {
                foreach (DataRow dr in dtRoleUsers.Rows)
                {
                    DataRow newRow = TableValue.NewRow();
                    newRow.SetField("用户名", dr["Username"]);
                    newRow.SetField("姓名", dr["Name"]);
                    newRow.SetField("性别", dr["Sex"]);
                    newRow.SetField("所属机构", dr["CompanyName"]);

                    TableValue.Rows.Add(newRow);
                }
            }

            // Returns true even when no users match, which leaves a table with headers only.
            return true;
        }
    }
}
