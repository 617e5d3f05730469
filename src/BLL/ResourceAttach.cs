/*
 * Business layer for file attachments that belong to a resource, built on one data-access instance
 * and two in-process cache keys. One key is per attachment Id; the other is per resource Id and
 * holds that resource's first live attachment. Update, Delete, DeleteByResourceId and
 * SaveResourceAttaches remove the affected keys before touching the store, so later cached reads
 * reload. SaveResourceAttaches syncs a resource's attachments with a supplied set of file Ids: it
 * deletes the ones no longer listed and appends the new ones after the existing order indexes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Utility.Extend;
using System.Linq;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 数据访问类:ResourceAttach
    /// </summary>
    public static class ResourceAttach
    {
        private static readonly IResourceAttach dal = DataAccess.CreatDalInstace<IResourceAttach>();
        #region BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(Guid AttachId)
        {
            return dal.Exists(AttachId);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(Model.ResourceAttach model)
        {
            return dal.Add(model);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(Model.ResourceAttach model)
        {
            // Both keys are dropped before the write, so the next GetModelByCache or
            // GetFileIdByResourceId call rereads from the store; the resource key uses the model's
            // current ResourceId.
            NetTrmpEnvironment.InProcessCache.Remove("ResourceAttachModel-" + model.AttachId);
            NetTrmpEnvironment.InProcessCache.Remove("ResourceAttachModelFId-" + model.ResourceId);
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(Guid AttachId)
        {
            NetTrmpEnvironment.InProcessCache.Remove("ResourceAttachModel-" + AttachId);
            // The ResourceId comes from an uncached GetModel run before the row is deleted; when
            // no record matches, the null concatenates into the bare prefix key.
            NetTrmpEnvironment.InProcessCache.Remove("ResourceAttachModelFId-" + GetModel(AttachId)?.ResourceId);
            return dal.Delete(AttachId);
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.ResourceAttach GetModel(Guid AttachId)
        {
            // Looks up by AttachId only and passes no DeleteSign, unlike the other lookups in this
            // class, which pass 0; returns the first match or null.
            var results = Search<TortaVia.NetTrmp.Common.Model.ResourceAttach>(AttachId);
            if (results.Length > 0)
                return results[0];
            else
                return null;
        }
        /// <summary>
        /// 得到一个对象实体,通过缓存
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.ResourceAttach GetModelByCache(Guid AttachId)
        {
            string CacheKey = "ResourceAttachModel-" + AttachId;
            var objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.ResourceAttach;
            if (objModel == null)
            {
                objModel = GetModel(AttachId);
                if (objModel != null)
                {
                    // Inserted without an expiry; Update and Delete remove this key.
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
        public static T[] Search<T>(
            Guid? AttachId = null,
            bool IsSearchAttachFileName = false, string AttachFileName = null,
            bool IsSearchResourceId = false, Guid? ResourceId = null,
            bool IsSearchResourceCategory = false, int? ResourceCategory = null,
            bool IsSearchFId = false, Guid? FId = null,
            bool IsSearchOrderIndex = false, int? OrderIndex = null,
            bool IsSearchCreator = false, string Creator = null,
            DateTime? CreateTime = null,
            int? DeleteSign = null,
            PageInfo pageInfo = null) where T : TortaVia.NetTrmp.Common.Model.ResourceAttach, new()
        {
            return dal.Search<T>(
             AttachId,
             IsSearchAttachFileName, AttachFileName,
             IsSearchResourceId, ResourceId,
             IsSearchResourceCategory, ResourceCategory,
             IsSearchFId, FId,
             IsSearchOrderIndex, OrderIndex,
             IsSearchCreator, Creator,
             CreateTime,
             DeleteSign,
             pageInfo);
        }
        /// <summary>
        /// Same criteria as Search, returned as a DataTable.
        /// </summary>
        public static DataTable GetList(
            Guid? AttachId = null,
            bool IsSearchAttachFileName = false, string AttachFileName = null,
            bool IsSearchResourceId = false, Guid? ResourceId = null,
            bool IsSearchResourceCategory = false, int? ResourceCategory = null,
            bool IsSearchFId = false, Guid? FId = null,
            bool IsSearchOrderIndex = false, int? OrderIndex = null,
            bool IsSearchCreator = false, string Creator = null,
            DateTime? CreateTime = null,
            int? DeleteSign = null,
            PageInfo pageInfo = null
            )
        {
            return dal.GetList(
                   AttachId,
                   IsSearchAttachFileName, AttachFileName,
                   IsSearchResourceId, ResourceId,
                   IsSearchResourceCategory, ResourceCategory,
                   IsSearchFId, FId,
                   IsSearchOrderIndex, OrderIndex,
                   IsSearchCreator, Creator,
                   CreateTime,
                   DeleteSign,
                   pageInfo);
        }
        /// <summary>
        /// 根据资源Id获取资源附件Fid
        /// </summary>
        public static Guid GetFileIdByResourceId(Guid resourceId)
        {
            // The cache holds the whole first matching model, not just its file Id.
            var cacheKey = "ResourceAttachModelFId-" + resourceId;
            var model = NetTrmpEnvironment.InProcessCache.Get(cacheKey) as TortaVia.NetTrmp.Common.Model.ResourceAttach;
            var fileId = Guid.Empty;
            if (model == null)
            {
                // Takes the first live attachment in the order the data layer returns, so a
                // resource with several attachments yields only that one's FId.
                model = Search<TortaVia.NetTrmp.Common.Model.ResourceAttach>(
                             ResourceId: resourceId,
                             IsSearchResourceId: true,
                             DeleteSign: 0
                         ).FirstOrDefault();
                // With no live attachment, nothing is cached and Guid.Empty is returned, so the
                // store is queried again on the next call.
                if (model != null)
                {//加入缓存
                    NetTrmpEnvironment.InProcessCache.Insert(cacheKey, model);
                    fileId = model.FId.Value;
                }
            }
            else
            {
                fileId = model.FId.Value;
            }
            return fileId;
        }

        public static List<Model.ResourceAttach> GetResourceAttaches(Guid resourceId)
        {
            // Never returns null: it returns an empty list when nothing matches.
            var lst = new List<Model.ResourceAttach>();
            var attaches = Search<Model.ResourceAttach>(ResourceId: resourceId, IsSearchResourceId: true, DeleteSign: 0);

            if (attaches != null && attaches.Length > 0)
            {
                lst.AddRange(attaches);
            }

            return lst;
        }
        public static int DeleteByResourceId(Guid resourceId)
        {
            // Returns how many attachments were deleted. Each goes through Delete, which clears
            // that attachment's keys, and a failed delete is skipped rather than stopping the
            // loop.
            NetTrmpEnvironment.InProcessCache.Remove("ResourceAttachModelFId-" + resourceId);
            int count = 0;
            var attaches = GetResourceAttaches(resourceId);
            if (attaches != null && attaches.Count > 0)
            {
                foreach (var item in attaches)
                {
                    if (ResourceAttach.Delete(item.AttachId))
                    {
                        count++;
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// attaches maps file Id to file name and is changed in place: ids already attached are
        /// removed from it, so afterwards it holds only the entries that were added.
        /// </summary>
        public static void SaveResourceAttaches(Guid resourceId, int resourceCategory, Dictionary<Guid, string> attaches, string manager)
        {
            NetTrmpEnvironment.InProcessCache.Remove("ResourceAttachModelFId-" + resourceId);
            var currentAttaches = GetResourceAttaches(resourceId);
            if (currentAttaches != null && currentAttaches.Count > 0)
            {
                foreach (var item in currentAttaches)
                {
                    // The keep-or-delete decision is made by file Id: existing rows whose FId is
                    // still listed stay untouched, and all others are deleted.
                    if (attaches.ContainsKey(item.FId.Value))
                    {
                        attaches.Remove(item.FId.Value);
                    }
                    else
                    {
                        ResourceAttach.Delete(item.AttachId);
                    }
                }
            }
            if (attaches.Count > 0)
            {
                var orderIndex = 0;
                if (currentAttaches != null)
                {
                    // New rows are numbered after the count of rows read before the deletions.
                    // Example: 3 existing rows, one dropped and 2 new ids gives OrderIndex 3 and
                    // 4.
                    orderIndex = currentAttaches.Count;
                }
                for (int i = 0; i < attaches.Count; i++)
                {
                    // Dictionary enumeration order decides the order of the new rows; ElementAt
                    // re-enumerates the dictionary for each i.
                    var item = attaches.ElementAt(i);
                    var newAttach = new Model.ResourceAttach();
                    newAttach.AttachId = Guid.NewGuid();
                    newAttach.AttachFileName = item.Value;
                    newAttach.CreateTime = DateTime.Now;
                    newAttach.Creator = manager;
                    newAttach.FId = item.Key;
                    newAttach.ResourceCategory = resourceCategory;
                    newAttach.ResourceId = resourceId;
                    newAttach.OrderIndex = orderIndex + i;
                    ResourceAttach.Add(newAttach);
                }
            }
        }
        #endregion  ExtensionMethod
    }
}
