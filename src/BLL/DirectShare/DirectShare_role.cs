/*
 * Links a share ID to integer role IDs through a shared data-access object. The string-list Add
 * parses integers and hands them to the int-list overload. Update and DeleteByDirectId remove the
 * model cached under the share ID before writing. GetModel reads the first Search row, and
 * GetModelByCache keeps found models in the in-process cache. GetDirectContent returns parallel
 * "|"-joined role IDs and role names.
 */
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.DirectShare;
using System;
using System.Collections.Generic;
using System.Data;

namespace TortaVia.NetTrmp.Common.BLL.DirectShare
{
    //角色提供方
    public static class DirectShare_role
    {
        private static readonly IDirectShare_role dal = DataAccess.CreatDalInstace<IDirectShare_role>();


        public static bool Exists(Guid directId, int roleId)
        {
            return dal.Exists(directId, roleId);
        }



        public static bool Add(Guid directId, List<int> roleIds)
        {
            return dal.Add(directId, roleIds);
        }

        /// <summary>
        /// Any string that int.TryParse accepts is kept, including "0" and negative values. Text
        /// such as "admin" or "3.5" is dropped. An empty input list returns true without a data
        /// call.
        /// </summary>
        public static bool Add(Guid directId, List<string> roleIds)
        {
            //如果是角色分享，插入角色
            bool res = true;
            if (roleIds.Count > 0)
            {
                List<int> _roleIds = new List<int>();
                foreach (string roleId in roleIds)
                {
                    int res_roleId = 0;
                    if (int.TryParse(roleId, out res_roleId))
                    {
                        _roleIds.Add(res_roleId);
                    }
                }
                res = DirectShare_role.Add(directId, _roleIds);
            }
            return res;
        }

        public static bool Update(Model.DirectShare.DirectShare_role model)
        {
            NetTrmpEnvironment.InProcessCache.Remove("DirectShare_roleModel-" + model.ID.ToString());
            return dal.Update(model);
        }

        public static int DeleteByDirectId(Guid directId)
        {
            // Removes only the cache entry for this share ID before the rows are deleted, and
            // returns the deleted count from the data layer.
            NetTrmpEnvironment.InProcessCache.Remove("DirectShare_roleModel-" + directId.ToString());
            return dal.DeleteByDirectId(directId);
        }


        public static Model.DirectShare.DirectShare_role GetModel(Guid ID)
        {
            DataTable dt = Search(ID: ID);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }

            return null;
        }

        public static Model.DirectShare.DirectShare_role[] DataTableToArray(DataTable dt)
        {
            Model.DirectShare.DirectShare_role[] modelList = new Model.DirectShare.DirectShare_role[dt.Rows.Count];

            for (var i = 0; i < modelList.Length; i++)
            {
                modelList[i] = DataRowToModel(dt.Rows[i]);
            }

            return modelList;
        }

        public static Model.DirectShare.DirectShare_role DataRowToModel(DataRow Rows)
        {
            var obj = new Model.DirectShare.DirectShare_role();
            obj.ID = (Guid)Rows["ID"];
            // RoleID is unboxed directly as int, so a DBNull or a column of another numeric type
            // throws InvalidCastException.
            obj.RoleID = (int)Rows["RoleID"];
            return obj;
        }

        public static Model.DirectShare.DirectShare_role GetModelByCache(Guid ID)
        {

            var CacheKey = "DirectShare_roleModel-" + ID.ToString();
            var objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.DirectShare.DirectShare_role;
            // Only non-null results are cached, so an ID with no roles queries the database each
            // time.
            if (objModel == null)
            {
                objModel = GetModel(ID);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return objModel;
        }


        public static DataTable Search(Guid? ID = null, int? RoleID = null, PageInfo pageInfo = null)
        {
            return dal.Search(ID, RoleID, pageInfo);
        }

        public static void GetDirectContent(Guid directId, out string directValue1, out string directValue2)
        {
            directValue1 = string.Empty;
            directValue2 = string.Empty;

            // The content query supplies RoleID and RoleName for every role on the share.
            var dtType = dal.GetDirectContent(directId);
            //角色
            if (dtType != null && dtType.Rows.Count > 0)
            {
                foreach (DataRow row in dtType.Rows)
                {
                    directValue1 += row["RoleID"].ToString() + "|";
                    // For roles 1 and 2, the ID string becomes "1|2" and the names follow in the
                    // same order.
                    directValue2 += row["RoleName"].ToString() + "|";
                }
                directValue1 = directValue1.TrimEnd('|');
                directValue2 = directValue2.TrimEnd('|');
            }
        }
    }
}
