#region Version Info
/*═════════════════════════════════════════════════════════════════════════════════
// 命名空间: TortaVia.NetTrmp.Common.BLL.Permission
// 文 件 名：RoleGroup.cs
// 描    述：  本文件 RoleGroup 是  相关操作实现类
// 
// ═════════════════════════════════════════════════════════════════════════════════*/
#endregion
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.Permission;
using TortaVia.NetTrmp.Common.IDAL.Permission;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Environment;
namespace TortaVia.NetTrmp.Common.BLL.Permission
{
    /// <summary>
    /// RoleGroup相关操作实现类 
    /// </summary>
    public static class  RoleGroup
    {
        /// <summary>
        /// Dal对象（数据访问底层实例）
        /// </summary>
        private static readonly IRoleGroup dal = DataAccess.CreatDalInstace<IRoleGroup>();
        /// <summary>
        /// 是否存在该记录 
        /// </summary>
        public static bool Exists(int RoleID ) 
        {
            return dal.Exists( RoleID);
        }
        /// <summary>
        /// 增加一条数据 
        /// </summary>
        public static int Add(TortaVia.NetTrmp.Common.Model.Permission.RoleGroup model)
        {
            return dal.Add( model);

        }

        /// <summary>
        /// 更新一条数据 
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.Permission.RoleGroup model)
        {
            // Drops the model cached by GetModelByCache before writing, so the next cached read
            // reloads the updated role.
            NetTrmpEnvironment.InProcessCache.Remove("RoleGroupModel-" + model.RoleID);
            return dal.Update( model);
        }

        /// <summary>
        /// 删除一条数据 
        /// </summary>
        public static bool Delete(int roleId)
        {
            // Usernames bound to the role are gathered first, while the bindings still exist, so
            // their permission caches can be cleared.
            var userRoles = RoleUser.GetRoleUsers(roleId, -1, out _);
            var usernames = new List<string>();
            if (userRoles != null && userRoles.Rows.Count > 0)
            {
                foreach (DataRow row in userRoles.Rows)
                {
                    // A DBNull username becomes an empty string through ToString.
                    string username = row["Username"].ToString();
                    // Duplicates are skipped, so each user's permission cache is cleared only
                    // once.
                    if (!usernames.Contains(username))
                    {
                        usernames.Add(username);
                    }
                }

            }
            // Only the DeleteCachePermission call is inside the loop. The binding clear,
            // permission clear, model cache removal and row deletion that follow each run once.
            foreach (var username in usernames)
                UserPermission.DeleteCachePermission(username);
                //清除绑定
                RoleUser.ClearRoleUser(roleId);
            //清除权限
            UserPermission.ClearPermission(roleId);
            // The model entry is removed just before the row itself is deleted.
            NetTrmpEnvironment.InProcessCache.Remove("RoleGroupModel-" + roleId);
            return dal.Delete(roleId);
        }

        /// <summary>
        /// 得到一个对象实体 
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.RoleGroup GetModel(int RoleID )
        {
             // RoleID binds to Search's first parameter; the first row is used, or null is
             // returned.
             DataTable dt = Search(RoleID);
            if (dt.Rows.Count > 0)
            {

                return DataRowToModel(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// DataTable转为Model列表
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.RoleGroup [] DataTableToArray(DataTable dt)
        {
            // The array length follows the row count, so an empty table gives an empty array.
            TortaVia.NetTrmp.Common.Model.Permission.RoleGroup[] Arr = new TortaVia.NetTrmp.Common.Model.Permission.RoleGroup[dt.Rows.Count];
            for (int i = 0; i < Arr.Length; i++)
            {
                Arr[i] = DataRowToModel(dt.Rows[i]);
            }
            return Arr;
        }
        
        /// <summary>
        /// DataRow转为Model
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.RoleGroup  DataRowToModel(DataRow Rows) 
        {
            TortaVia.NetTrmp.Common.Model.Permission.RoleGroup model = new TortaVia.NetTrmp.Common.Model.Permission.RoleGroup();
              // RoleID and AppliedRange are cast directly and must not be DBNull. The other
              // columns keep the model's defaults when DBNull.
              model.RoleID=(Int32 )Rows["RoleID"];
            if (Rows["Name"] != DBNull.Value)
                model.Name = (string)Rows["Name"];
              model.AppliedRange=(string)Rows["AppliedRange"];
            if (Rows["Permissions"] != DBNull.Value)
                model.Permissions = (string)Rows["Permissions"];
            if (Rows["Remark"] != DBNull.Value)
                model.Remark = (string)Rows["Remark"];
            if (Rows["IsActive"] != DBNull.Value)
                model.IsActive = (Int32 )Rows["IsActive"];

            return model;
        }

        public static TortaVia.NetTrmp.Common.Model.Permission.RoleGroup GetModelByCache(int RoleID)
        {            
            // Same key that Update and Delete remove. Only non-null models are stored, so an
            // unknown RoleID queries the database every call.
            string CacheKey = "RoleGroupModel-" + RoleID;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey);
            if (objModel == null)
            {
                objModel = GetModel(RoleID);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return (TortaVia.NetTrmp.Common.Model.Permission.RoleGroup)objModel;
        }

        /// <summary>
        /// 查询(分页)
        /// </summary>
        public static DataTable Search(int? RoleID=null,
                    bool  IsSearchName =false,
         string Name=null,
         string AppliedRange=null,
                    bool  IsSearchPermissions =false,
         string Permissions=null,
                    bool  IsSearchRemark =false,
         string Remark=null,
                    bool  IsSearchIsActive =false,
         int? IsActive=null,
            PageInfo pageInfo = null)
        {
            //调用dal的查询方法
            return dal.Search(RoleID,
            IsSearchName,Name,
            AppliedRange,
            IsSearchPermissions,Permissions,
            IsSearchRemark,Remark,
            IsSearchIsActive,IsActive,
            pageInfo);
        }

    }
}
