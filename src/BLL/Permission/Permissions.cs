/*
 * Business-layer access to permission records (module ID, class, order, description, global and
 * authorize flags, authorize URL) through an IPermissions data object. Single-record reads go
 * through Search and DataRowToModel, and GetModelByCache keeps models in the in-process cache by
 * ID. GetMoudlePermissionIDs caches each module's permission IDs, and HaveMoudlePermission checks
 * a user's permission IDs against that list. Add, Update and Delete call the data layer directly
 * and remove no cache entries.
 */
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.IDAL.Permission;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.Permission;
using TortaVia.NetTrmp.Environment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TortaVia.NetTrmp.Common.BLL.Permission
{
    public static class Permissions
    {
        /// <summary>
        /// Dal对象（数据访问底层实例）
        /// </summary>
        private static readonly IPermissions dal = DataAccess.CreatDalInstace<IPermissions>();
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
        public static bool Add(TortaVia.NetTrmp.Common.Model.Permission.Permissions model)
        {
            return dal.Add(model);
        }

        /// <summary>
        /// 更新一条数据 
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.Permission.Permissions model)
        {
            // Unlike the other classes here, the "PermissionsModel-" and "MoudlePermissionIDs-"
            // cache entries are not removed on write.
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条数据 
        /// </summary>
        public static bool Delete(int ID)
        {
            return dal.Delete(ID);
        }

        /// <summary>
        /// 得到一个对象实体 
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.Permissions GetModel(int ID)
        {
            // ID binds to Search's first parameter; the first row is returned, or null when there
            // are none.
            DataTable dt = Search(ID);
            if (dt.Rows.Count > 0)
            {

                return DataRowToModel(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// DataTable转为Model列表
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.Permissions[] DataTableToArray(DataTable dt)
        {
            // The array length follows the row count, so an empty table gives an empty array.
            TortaVia.NetTrmp.Common.Model.Permission.Permissions[] Arr = new TortaVia.NetTrmp.Common.Model.Permission.Permissions[dt.Rows.Count];
            for (int i = 0; i < Arr.Length; i++)
            {
                Arr[i] = DataRowToModel(dt.Rows[i]);
            }
            return Arr;
        }

        /// <summary>
        /// DataRow转为Model
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.Permissions DataRowToModel(DataRow Rows)
        {
            TortaVia.NetTrmp.Common.Model.Permission.Permissions model = new TortaVia.NetTrmp.Common.Model.Permission.Permissions();
            // ID, MoudleID, Class, ClassOrder and Description are cast directly, so a DBNull in
            // any of them throws InvalidCastException. The three checked columns below keep the
            // model's defaults when they are DBNull.
            model.ID = (Int32)Rows["ID"];
            model.MoudleID = (Int32)Rows["MoudleID"];
            model.Class = (string)Rows["Class"];
            model.ClassOrder = (Int32)Rows["ClassOrder"];
            model.Description = (string)Rows["Description"];
            if (Rows["GlobalFlag"] != DBNull.Value)
                model.GlobalFlag = (Int32)Rows["GlobalFlag"];
            if (Rows["AuthorizeFlag"] != DBNull.Value)
                model.AuthorizeFlag = (Int32)Rows["AuthorizeFlag"];
            if (Rows["AuthorizeURL"] != DBNull.Value)
                model.AuthorizeURL = (string)Rows["AuthorizeURL"];

            return model;
        }

        public static TortaVia.NetTrmp.Common.Model.Permission.Permissions GetModelByCache(int ID)
        {
            // Only non-null models are stored, so a missing ID queries the database each time.
            string CacheKey = "PermissionsModel-" + ID;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey);
            if (objModel == null)
            {
                objModel = GetModel(ID);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return (TortaVia.NetTrmp.Common.Model.Permission.Permissions)objModel;
        }

        /// <summary>
        /// 查询(分页)
        /// </summary>
        public static DataTable Search(int? ID = null,
                    int? MoudleID = null,
                    string Class = null,
                    int? ClassOrder = null,
                    string Description = null,
                    bool IsSearchGlobalFlag = false,
         int? GlobalFlag = null,
                    bool IsSearchAuthorizeFlag = false,
         int? AuthorizeFlag = null,
                    bool IsSearchAuthorizeURL = false,
         string AuthorizeURL = null,
            PageInfo pageInfo = null)
        {
            //调用dal的查询方法
            return dal.Search(ID,
            MoudleID,
            Class,
            ClassOrder,
            Description,
            IsSearchGlobalFlag, GlobalFlag,
            IsSearchAuthorizeFlag, AuthorizeFlag,
            IsSearchAuthorizeURL, AuthorizeURL,
            pageInfo);
        }

        public static IEnumerable<int> GetMoudlePermissionIDs(int MoudleID)
        {
            string CacheKey = "MoudlePermissionIDs-" + MoudleID;
            // The stored value is the List<int> built below, so the cast to IList<int> succeeds
            // for entries written here.
            IEnumerable<int> permissionids = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as IList<int>;
            if (permissionids == null)
            {
                var dt = Search(MoudleID: MoudleID);
                // ToList never returns null, so only the Any check decides whether to cache. A
                // module with no permissions is not cached and is queried on every call.
                permissionids = dt.AsEnumerable().Select(row => row.Field<int>("ID")).ToList();
                if (permissionids != null && permissionids.Any())
                    NetTrmpEnvironment.InProcessCache.InsertAbsolute(CacheKey, permissionids, 60);
            }

            return permissionids;
        }

        public static bool HaveMoudlePermission(int moudleid, IEnumerable<int> userpermission)
        {
            // True when any of the module's permission IDs appears in userpermission. Example:
            // module IDs {3, 7} and user IDs {7, 9} gives true. A module with no permissions
            // always gives false.
            return GetMoudlePermissionIDs(moudleid).Any(id => userpermission.Contains(id));
        }
        public static TortaVia.NetTrmp.Common.Model.Permission.Permissions[] GetPermissionsByUser(bool isAdmin, string username, int? moudleId = null)
        {

            // The data-layer table is mapped through DataRowToModel, so it must carry every column
            // that method casts directly.
            return DataTableToArray(dal.GetPermissionsByUser(isAdmin, username, moudleId));
        }

        public static DataTable GetNameByPermissionId(int permissionId,string company)
        {
            // Plain pass-through to the data layer with no caching.
            return dal.GetNameByPermissionId(permissionId, company);
        }

        public static DataTable GetUserNameByPermissionId(int permissionId,string company)
        {
            return dal.GetUserNameByPermissionId(permissionId, company);
        }

    }

}
