/*
 * Links a share ID to a set of GUID member-type IDs through a data-access object created once and
 * shared by all methods. The string-list Add keeps only values that parse as non-empty GUIDs and
 * sends them to the GUID-list overload. Update and DeleteByDirectId remove the cached model before
 * writing, so the next GetModelByCache call reloads it from the database. GetDirectContent returns
 * two parallel "|"-joined strings, one of IDs and one of names, from a dedicated content query.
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
    /// <summary>
    /// 人员类型提供方
    /// </summary>
    public static class DirectShare_MSType
    {
        private static readonly IDirectShare_MSType dal = DataAccess.CreatDalInstace<IDirectShare_MSType>();


        public static bool Exists(Guid directId, Guid msId)
        {
            return dal.Exists(directId, msId);
        }


        public static bool Add(Guid directId, List<Guid> msIds)
        {
            return dal.Add(directId, msIds);
        }

        /// <summary>
        /// Unparseable strings and Guid.Empty are dropped. An empty input list returns true with no
        /// data call, but a list whose entries are all dropped still sends an empty list on.
        /// </summary>
        public static bool Add(Guid directId, List<string> msIds)
        {
            //如果是人员类型分享，插入人员类型
            bool res = true;
            if (msIds.Count > 0)
            {
                List<Guid> _msIds = new List<Guid>();
                foreach (string msId in msIds)
                {
                    Guid res_msId = Guid.Empty;
                    if (Guid.TryParse(msId, out res_msId) && res_msId != Guid.Empty)
                    {
                        _msIds.Add(res_msId);
                    }
                }
                res = DirectShare_MSType.Add(directId, _msIds);
            }
            return res;
        }


        public static bool Update(Model.DirectShare.DirectShare_MSType model)
        {
            // Uses the same key format as GetModelByCache, keyed on the share ID, so a stale model
            // can't be served after the update.
            NetTrmpEnvironment.InProcessCache.Remove("DirectShare_MSTypeModel-" + model.ID.ToString());
            return dal.Update(model);
        }

        public static int DeleteByDirectId(Guid directId)
        {
            // Returns the row count reported by the data layer.
            NetTrmpEnvironment.InProcessCache.Remove("DirectShare_MSTypeModel-" + directId.ToString());
            return dal.DeleteByDirectId(directId);
        }


        public static Model.DirectShare.DirectShare_MSType GetModel(Guid ID)
        {
            // When a share has several member types, only the first row returned is mapped.
            DataTable dt = Search(ID: ID);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }

            return null;
        }

        public static Model.DirectShare.DirectShare_MSType[] DataTableToArray(DataTable dt)
        {
            Model.DirectShare.DirectShare_MSType[] modelList = new Model.DirectShare.DirectShare_MSType[dt.Rows.Count];

            for (var i = 0; i < modelList.Length; i++)
            {
                modelList[i] = DataRowToModel(dt.Rows[i]);
            }

            return modelList;
        }

        public static Model.DirectShare.DirectShare_MSType DataRowToModel(DataRow Rows)
        {
            var obj = new Model.DirectShare.DirectShare_MSType();
            // Both columns are cast directly, so a DBNull in either one throws.
            obj.ID = (Guid)Rows["ID"];
            obj.MSId = (Guid)Rows["MSId"];
            return obj;
        }

        public static Model.DirectShare.DirectShare_MSType GetModelByCache(Guid ID)
        {

            var CacheKey = "DirectShare_MSTypeModel-" + ID.ToString();
            // Misses are not cached, so an unknown ID queries the database each time.
            var objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.DirectShare.DirectShare_MSType;
            if (objModel == null)
            {
                objModel = GetModel(ID);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return objModel;
        }


        public static DataTable Search(Guid? ID = null, Guid? MSId = null, PageInfo pageInfo = null)
        {
            return dal.Search(ID, MSId, pageInfo);
        }



        /// <summary>
        /// 获取共享明细
        /// </summary>
        /// <param name="directId"></param>
        /// <param name="directValue1"></param>
        /// <param name="directValue2"></param>
        public static void GetDirectContent(Guid directId, out string directValue1, out string directValue2)
        {
            directValue1 = string.Empty;
            directValue2 = string.Empty;

            // The content query also supplies MSName, which the plain Search mapping does not
            // read.
            var dtType = dal.GetDirectContent(directId);
            //人员类型
            if (dtType != null && dtType.Rows.Count > 0)
            {
                foreach (DataRow row in dtType.Rows)
                {

                    directValue1 += row["MSId"].ToString() + "|";
                    // The two strings line up by position: the nth ID matches the nth name.
                    directValue2 += row["MSName"].ToString() + "|";       
                }
                directValue1 = directValue1.TrimEnd('|');
                directValue2 = directValue2.TrimEnd('|');
            }
        }
    }
}
