/*
 * Stores per-user permission IDs through the IUserPermission data-access object; rows may carry a
 * RoleID when they come from a role. Most write methods clear the affected users' cached
 * permission lists, keyed by this type plus "-permission-" plus the username, so
 * GetUserPermissions rebuilds the distinct IDs from the store on its next call; single rows are
 * cached separately under "UserPermissionModel-" plus the ID. HavePermission reads that list,
 * letting the system manager account through every check, and CanManager adds a check of the
 * target company against the user's range from PeopleRange.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.Model.Permission;
using TortaVia.NetTrmp.Common.Model.UserLog;
using TortaVia.NetTrmp.Common.BLL.UserLog;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Cache;
using TortaVia.NetTrmp.Environment;
namespace TortaVia.NetTrmp.Common.BLL.Permission
{
    /// <summary>
    /// 权限组用户
    /// </summary>
    public static class UserPermission
    {
        /// <summary>
        /// Created once through the factory and shared by every static method here.
        /// </summary>
        private static readonly Common.IDAL.Permission.IUserPermission dal = Common.DALFactory.DataAccess.CreatDalInstace<Common.IDAL.Permission.IUserPermission>();

        #region  BasicMethod
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(int ID)
        {
            return dal.Exists(ID);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static int Add(TortaVia.NetTrmp.Common.Model.Permission.UserPermission model)
        {
            // The user's list is cleared after the insert, so the next GetUserPermissions includes
            // the new ID.
            int id = dal.Add(model);
            DeleteCachePermission(model.Username);
            return id;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.Permission.UserPermission model)
        {
            // The old username is read before the update because the row may be moved to another
            // user; the cached lists of both the old and the new user are then cleared.
            string oldUsername = GetModel(model.ID)?.Username;
            bool updated = dal.Update(model);
            DeleteCachePermission(oldUsername);
            DeleteCachePermission(model.Username);
            // The single-row cache entry is removed as well, so GetModelByCache does not return
            // the earlier row.
            NetTrmpEnvironment.InProcessCache.Remove("UserPermissionModel-" + model.ID);
            return updated;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(int ID)
        {
            // The username is read first because the row no longer exists once the delete has run.
            string username = GetModel(ID)?.Username;
            bool deleted = dal.Delete(ID);
            DeleteCachePermission(username);
            NetTrmpEnvironment.InProcessCache.Remove("UserPermissionModel-" + ID);
            return deleted;
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.UserPermission GetModel(int ID)
        {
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
        public static TortaVia.NetTrmp.Common.Model.Permission.UserPermission[] DataTableToArray(DataTable dt)
        {
            // The array is sized to the row count, so an empty table gives an empty array.
            TortaVia.NetTrmp.Common.Model.Permission.UserPermission[] arr = new TortaVia.NetTrmp.Common.Model.Permission.UserPermission[dt.Rows.Count];
            for (int n = 0; n < arr.Length; n++)
                arr[n] = DataRowToModel(dt.Rows[n]);
            return arr;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.UserPermission DataRowToModel(DataRow Rows)
        {
            TortaVia.NetTrmp.Common.Model.Permission.UserPermission model = new TortaVia.NetTrmp.Common.Model.Permission.UserPermission();
            model.ID = (int)Rows["ID"];
            model.Username = (string)Rows["Username"];
            model.PermissionID = (int)Rows["PermissionID"];
            // RoleID is the only column checked for DBNull; a null value leaves the model's
            // default RoleID.
            if (Rows["RoleID"] != DBNull.Value)
                model.RoleID = (int)Rows["RoleID"];
            return model;
        }

        /// <summary>
        /// 从缓存获取一个对象实体，无缓存则重新获取，并保存到缓存
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.UserPermission GetModelByCache(int ID)
        {
            String Key = "UserPermissionModel-" + ID;
            // The as-cast turns a missing entry, or an entry of another type under this key, into
            // null, which is then handled as a miss; null results are not cached.
            object objModel = NetTrmpEnvironment.InProcessCache.Get(Key) as TortaVia.NetTrmp.Common.Model.Permission.UserPermission;
            if (objModel == null)
            {
                objModel = GetModel(ID);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(Key, objModel);
            }
            return (TortaVia.NetTrmp.Common.Model.Permission.UserPermission)objModel;
        }

        /// <summary>
        /// 获得符合条件的记录
        /// </summary>
        public static DataTable Search(int? ID = null, string Username = null, int? PermissionID = null, bool IsSearchRoleID = false, int? RoleID = null, PageInfo pageInfo = null)
        {
            return dal.Search(ID, Username, PermissionID, IsSearchRoleID, RoleID, pageInfo);
        }

        /// <summary>
        /// 更新角色权限(先更新角色关联组用户权限，再更新角色关联组权限)
        /// </summary>
        /// <param name="roleId">角色Id</param>
        /// <param name="permissions">角色权限值集合</param>
        public static bool UpdateRolePermissions(int roleId, List<int> permissions)
        {
            List<string> userIds = new List<string>();
            // A count of -1 makes GetRoleUsers run unpaged, so every member of the role is
            // returned; totalCount is not used here.
            DataTable dtUsers = RoleUser.GetRoleUsers(roleId, -1, out int totalCount);

            if (dtUsers != null && dtUsers.Rows.Count > 0)
            {
                foreach (DataRow dr in dtUsers.Rows)
                {
                    string userId = dr["Username"].ToString();
                    // Usernames are deduplicated, so each member is granted the permissions and
                    // cleared from the cache once.
                    if (!userIds.Contains(userId))
                    {
                        userIds.Add(userId);
                    }
                }
            }

            //删除角色授权权限
            ClearPermission(roleId);

            // The order matters: the role's old permission rows are cleared first, then the new
            // set is granted to every current member, and the caches are cleared last so any list
            // cached during the two writes is discarded.
            bool result = dal.AddRolePermissions(roleId, userIds, permissions);

            //清除用户权限角色的权限缓存
            foreach (var userId in userIds)
                DeleteCachePermission(userId);
            return result;
        }
        /// <summary>
        /// RoleUser calls this when adding users to a role; only the caches of the given users are
        /// cleared.
        /// </summary>
        public static bool AddRolePermissions(int roleId, List<string> userIds, List<int> permissions)
        {
            //清除用户权限角色的权限缓存
            foreach (var userId in userIds)
                DeleteCachePermission(userId);

            return dal.AddRolePermissions(roleId, userIds, permissions);
        }

        /// <summary>
        /// 按角色清除权限
        /// </summary>
        public static int ClearPermission(int roleId)
        {
            // Clears no cache itself; UpdateRolePermissions, its caller in this class, clears the
            // members' caches after the later grant.
            return dal.ClearPermission(roleId);
        }
        /// <summary>
        /// 按用户清除普通权限
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public static int ClearUserPermission(string userId)
        {
            //清除用户权限缓存
            DeleteCachePermission(userId);
            // Each Clear method below drops the user's cached list first, so the next permission
            // check reloads from the store.
            return dal.ClearUserPermission(userId);
        }

        /// <summary>
        /// 按用户清除角色权限
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public static int ClearRolePermission(string userId)
        {
            //清除用户权限缓存
            DeleteCachePermission(userId);
            return dal.ClearRolePermission(userId);
        }
        /// <summary>
        /// 按用户清除角色权限
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="roleIds">角色Id</param>
        /// <returns></returns>
        public static int ClearRolePermission(string userId, int[] roleIds)
        {
            //清除用户权限缓存
            DeleteCachePermission(userId);
            // Narrows the clear to the given roles; RoleUser.Delete uses it with the role of the
            // removed assignment.
            return dal.ClearRolePermission(userId,roleIds);
        }
        /// <summary>
        /// 清除用户的普通权限
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public static int ClearGeneralPermission(string userId)
        {
            //清除用户权限缓存
            DeleteCachePermission(userId);
            return dal.ClearGeneralPermission(userId);
        }
        /// <summary>
        /// 清除用户特定的普通权限
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="generalPerissions">普通角色Id</param>
        /// <returns></returns>
        public static int ClearGeneralPermission(string userId, List<int> generalPerissions)
        {
            //清除用户权限缓存
            DeleteCachePermission(userId);
            // Narrows the clear to the listed permission IDs for this user.
            return dal.ClearGeneralPermission(userId, generalPerissions);
        }

        /// <summary>
        /// 给单个用户绑定权限
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="generalPermissions"></param>
        /// <returns></returns>
        public static int AddGeneralPermissions(string userId,List<int> generalPermissions)
        {
            //清除用户权限缓存
            DeleteCachePermission(userId);
            // The grants are written for this one user; the user's cache is dropped so the new IDs
            // show up on the next read.
            return dal.AddGeneralPermissions(userId, generalPermissions);
        }

        /// <summary>
        /// 转让角色用户
        /// </summary>
        public static int TransferPermission(string sourceUser, string targetUser)
        {
            // Both users' lists are cleared, because the permission rows move from one user to the
            // other.
            DeleteCachePermission(sourceUser);
            DeleteCachePermission(targetUser);
            return dal.TransferPermission(sourceUser, targetUser);
        }

        /// <summary>
        /// 删除用户权限缓存
        /// </summary>
        /// <param name="username"></param>
        public static void DeleteCachePermission(string username)
        {
            // typeof(UserPermission) formats as the full type name, giving keys such as
            // "<namespace>.UserPermission-permission-user1"; GetUserPermissions must build exactly
            // the same string.
            string cacheKey = string.Format("{0}-permission-{1}", typeof(UserPermission), username);
            NetTrmpEnvironment.InProcessCache.Remove(cacheKey);
        }

        /// <summary>
        /// 查询用户是否拥有机构管理权限，并管理指定的机构
        /// </summary>
        /// <param name="username">用户Id</param>
        /// <param name="permission">指定权限</param>
        /// <param name="company">机构Id</param>
        /// <returns>true:可以管理指定机构，false:不可以管理指定机构</returns>
        public static bool CanManager(string username, System.Enum permission, string company)
        {
            //过滤非法参数
            if (string.IsNullOrWhiteSpace(company) || !Company.IsCompanyID(company))
                return false;

            //判断用户有无权限
            if (!HavePermission(username, permission))
                return false;

            //判断管理机构是否是用户机构
            var peopleRange = PeopleRange.GetRange(username);
            // The company must equal the user's range or lie below it in the colon-separated ID
            // path; for example, range "A:B" allows "A:B" and "A:B:C" but not "A:BC".
            return company.Equals(peopleRange) || company.StartsWith(peopleRange + ":");
        }

        /// <summary>
        /// 查询用户有无某项权限
        /// </summary>
        /// <param name="username">人员账号</param>
        /// <param name="permission">指定权限</param>
        public static bool HavePermission(string username, System.Enum permission)
        {
            // A blank username never has permissions and is not looked up.
            if (String.IsNullOrWhiteSpace(username)) return false;

            // The system manager account, compared ignoring case, passes every check; any other
            // user needs the enum's integer value in the cached list.
            if (NetTrmpConst.SystemManager.Equals(username, StringComparison.OrdinalIgnoreCase))
                return true;
            else
                return GetUserPermissions(username).Contains(Convert.ToInt32(permission));
        }
        /// <summary>
        /// 获取用户的权限值（从缓存中获取）
        /// </summary>
        /// <param name="username">用户Id</param>
        public static List<int> GetUserPermissions(string username)
        {
            // Blank usernames get a fresh empty list and nothing is cached for them.
            if (String.IsNullOrWhiteSpace(username))
                return new List<int>();

            string cacheKey = string.Format("{0}-permission-{1}", typeof(UserPermission), username);
            // The factory runs only on a cache miss and loads the user's rows through Search with
            // only the username set.
            return NetTrmpEnvironment.InProcessCache.GetOrAddCache(cacheKey, (key) =>
            {
                var dt = Search(null, username);
                var models = DataTableToArray(dt);
                // Each permission ID is kept once even when it comes from several roles or from a
                // direct grant.
                return models.Select((a) => a.PermissionID).Distinct().ToList();
            });
        }

        /// <summary>
        /// 获取机构中具有某权限的用户
        /// </summary>
        /// <param name="company">机构Id</param>
        /// <param name="permession">权限值</param>
        public static List<Model.PeopleSimple> GetPeopleWithPermission(string company, int permession, PageInfo pageinfo)
        {
            //过滤无效值
            if (!Company.IsCompanyID(company))
                return new List<Model.PeopleSimple>();

            //检查排序字段
            if (String.IsNullOrWhiteSpace(pageinfo.SortField1))
                pageinfo.SortField1 = "Username";
            else if (!"Username".Equals(pageinfo.SortField1, StringComparison.OrdinalIgnoreCase))
                pageinfo.SortField2 = "Username";

            // The sort has been normalised above: a blank first field becomes Username, and any
            // other first field gets Username as a second key, so SortField1 "Name" sorts by Name
            // and then Username.
            var res = dal.GetPeopleWithPermission(company, permession, pageinfo);
            // Company names are filled in item by item, with one Company.GetCompanyNameByID lookup
            // each.
            foreach (var item in res)
                item.CompanyName = Company.GetCompanyNameByID(item.CompanyId);
            return res;
        }
        /// <summary>
        /// 获取机构中未具有某权限的用户
        /// </summary>
        /// <param name="company">机构Id</param>
        /// <param name="permession">权限值</param>
        public static List<Model.PeopleSimple> GetPeopleWithOutPermission(string company, int permession, PageInfo pageinfo)
        {
            //过滤无效值
            if (!Company.IsCompanyID(company))
                return new List<Model.PeopleSimple>();

            //检查排序字段
            if (String.IsNullOrWhiteSpace(pageinfo.SortField1))
                pageinfo.SortField1 = "Username";
            else if (!"Username".Equals(pageinfo.SortField1, StringComparison.OrdinalIgnoreCase))
                pageinfo.SortField2 = "Username";

            // Same validation and sort normalisation as GetPeopleWithPermission, but the query
            // returns users in the company who lack the permission; an invalid company ID returns
            // an empty list without querying.
            var res = dal.GetPeopleWithOutPermission(company, permession, pageinfo);
            foreach (var item in res)
                item.CompanyName = Company.GetCompanyNameByID(item.CompanyId);
            return res;
        }
        #endregion  ExtensionMethod
    }
}
