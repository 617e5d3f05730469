/*
 * Links a share ID to tag GUIDs through a shared data-access object whose Search is generic and
 * returns typed lists, not DataTables. The string-list Add keeps every parsed GUID and always
 * calls the data layer. Update and Delete clear the cached model before writing. GetModelByCache
 * uses the in-process cache only when no TagId is given. The internal GetDirectContent builds
 * parallel "|"-joined tag ID and tag name strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.DirectShare;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL.DirectShare
{
    // 关于Tag 的提供方
    public static class DirectShare_Tag
    {
        private static readonly IDirectshareTag dal = DataAccess.CreatDalInstace<IDirectshareTag>();


        public static bool Add(Model.DirectShare.DirectShare_Tag model)
        {
            return dal.Add(model);
        }

        public static bool Add(Guid directShareId, List<Guid> tagIds)
        {
            return dal.Add(directShareId, tagIds);
        }

        /// <summary>
        /// Unlike the other share types, Guid.Empty is kept, and an empty or fully invalid list
        /// still calls the data layer.
        /// </summary>
        public static bool Add(Guid directShareId, List<string> tagIds)
        {
            var tagGuids = new List<Guid>();
            foreach (var item in tagIds)
            {
                if (Guid.TryParse(item, out var tagId))
                {
                    tagGuids.Add(tagId);
                }
            }

            return Add(directShareId, tagGuids);
        }

        public static bool Update(Model.DirectShare.DirectShare_Tag model)
        {
            // Clearing the cache first means the next GetModelByCache call reloads the model
            // instead of returning the old one.
            DeleteCache(model.ID);
            return dal.Update(model);
        }

        public static bool Delete(Guid ID)
        {
            DeleteCache(ID);
            return dal.Delete(ID);
        }

        public static Model.DirectShare.DirectShare_Tag GetModel(Guid ID ,Guid? TagId = null) 
        {
            var models = Search<Model.DirectShare.DirectShare_Tag>(ID, TagId);
            // Returns null when the search result is null or has no items.
            return models?.FirstOrDefault();
        }

        public static void DeleteCache(Guid ID)
        {
            var CacheKey = "DirectShare_TagModel-" + ID.ToString();
            NetTrmpEnvironment.InProcessCache.Remove(CacheKey);
        }

        public static Model.DirectShare.DirectShare_Tag GetModelByCache(Guid ID ,Guid? TagId = null)
        {
            var CacheKey = "DirectShare_TagModel-" + ID.ToString();
            // The cache key holds only ID, so a lookup narrowed by TagId bypasses the cache to
            // avoid returning a model cached for a different tag.
            if (TagId != null)
                return GetModel(ID, TagId);

            return NetTrmpEnvironment.InProcessCache.GetOrAddCache(CacheKey, key => GetModel(ID ,TagId));
        }

        /// <summary>
        /// T must be DirectShare_Tag or derive from it and have a parameterless constructor.
        /// </summary>
        public static List<T> Search<T> (Guid? ID = null,Guid? TagId = null, PageInfo pageInfo = null) where  T:Model.DirectShare.DirectShare_Tag , new()
        {
            return dal.Search<T>(ID,TagId, pageInfo);
        }

        #region 获取共享明细
        /// <summary>
        /// 获取共享明细
        /// </summary>
        /// <param name="directId"></param>
        /// <param name="directValue1"></param>
        /// <param name="directValue2"></param>
        internal static void GetDirectContent(Guid directId, out string directValue1, out string directValue2)
        {
            // Both outputs start empty, so a share with no tags yields "" for each.
            directValue1 = string.Empty;
            directValue2 = string.Empty;

            var dtTag = dal.GetDirectContent(directId);
            //标签 
            if (dtTag != null && dtTag.Rows.Count > 0)
            {
                foreach (DataRow row in dtTag.Rows)
                {
                    directValue1 += row["TagId"].ToString() + "|";
                    directValue2 += row["TagName"].ToString() + "|";
                }
                directValue1 = directValue1.TrimEnd('|');
                directValue2 = directValue2.TrimEnd('|');
            }
        }

        #endregion
    }
}
