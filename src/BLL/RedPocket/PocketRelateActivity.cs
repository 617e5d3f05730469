/*
 * Static business layer for links between red-packet settings and activities, backed by an
 * IPocketRelateActivity data-access object. Single-row create, update, delete and exists calls
 * pass straight through. AddList loops over Add, and lookups by RelationId go through Search<T>
 * and an in-process cache. Search<T> and GetList share one set of filters, differing only in
 * whether typed models or a DataTable come back.
 */
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.RedPocket;
using System;
using System.Collections.Generic;
using System.Data;

namespace TortaVia.NetTrmp.Common.BLL.RedPocket
{
    /// <summary>
    /// PocketRelateActivity
    /// </summary>
    public static class PocketRelateActivity
    {
        /// <summary>
        /// Created once on first use and shared by all methods.
        /// </summary>
        private static readonly IPocketRelateActivity dal = DALFactory.DataAccess.CreatDalInstace<IPocketRelateActivity>();

        public static bool Exists(Guid RelationId)
        {
            return dal.Exists(RelationId);
        }

        public static bool Add(Model.RedPocket.PocketRelateActivity model)
        {
            return dal.Add(model);
        }

        public static bool AddList(List<Model.RedPocket.PocketRelateActivity> modelList)
        {
            // Adds rows one at a time and returns false at the first failed Add. Rows added before
            // it are not removed here. An empty list returns true. For three models where the
            // second fails, the first stays added, the third is never tried, and the result is
            // false.
            var added = true;
            foreach (var model in modelList)
            {
                added = dal.Add(model);
                if (!added)
                {
                    return added;
                }
            }
            return added;
        }

        public static bool Update(Model.RedPocket.PocketRelateActivity model)
        {
            return dal.Update(model);
        }

        public static bool Delete(Guid RelationId)
        {

            return dal.Delete(RelationId);
        }

        public static Model.RedPocket.PocketRelateActivity GetModel(Guid RelationId)
        {
            // Filters on RelationId alone and returns the first match, or null.
            var ls = Search<Model.RedPocket.PocketRelateActivity>(RelationId: RelationId);
            if (ls.Length > 0)
                return ls[0];
            else
                return null;
        }

        public static Model.RedPocket.PocketRelateActivity GetModelByCache(Guid RelationId)
        {
            // Nothing is stored for a missing RelationId, so such lookups always reach the
            // database.
            string CacheKey = "PocketRelateActivityModel-" + RelationId;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.RedPocket.PocketRelateActivity;
            if (objModel == null)
            {
                objModel = GetModel(RelationId);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return (Model.RedPocket.PocketRelateActivity)objModel;
        }

        /// <summary>
        /// Each IsSearch flag accompanies the value it governs. T must be PocketRelateActivity or a
        /// subtype with a parameterless constructor.
        /// </summary>
        public static T[] Search<T>(Guid? RelationId = null, Guid? AppId = null, Guid? ActivityId = null, int? ActivityType = null, bool IsSearchPeriodId = false, Guid? PeriodId = null, bool IsSearchPeriodNum = false, int? PeriodNum = null, int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, PageInfo pageInfo = null) where T : Model.RedPocket.PocketRelateActivity, new()
        {
            return dal.Search<T>(RelationId: RelationId, AppId: AppId, ActivityId: ActivityId, ActivityType: ActivityType, IsSearchPeriodId: IsSearchPeriodId, PeriodId: PeriodId, IsSearchPeriodNum: IsSearchPeriodNum, PeriodNum: PeriodNum, DeleteSign: DeleteSign, IsSearchAddTime: IsSearchAddTime, AddTime: AddTime, Creator: Creator, pageInfo: pageInfo);
        }
        /// <summary>
        /// Same filters as Search&lt;T&gt;, returned as a DataTable.
        /// </summary>
        public static DataTable GetList(Guid? RelationId = null, Guid? AppId = null, Guid? ActivityId = null, int? ActivityType = null, bool IsSearchPeriodId = false, Guid? PeriodId = null, bool IsSearchPeriodNum = false, int? PeriodNum = null, int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, PageInfo pageInfo = null)
        {
            return dal.GetList(RelationId: RelationId, AppId: AppId, ActivityId: ActivityId, ActivityType: ActivityType, IsSearchPeriodId: IsSearchPeriodId, PeriodId: PeriodId, IsSearchPeriodNum: IsSearchPeriodNum, PeriodNum: PeriodNum, DeleteSign: DeleteSign, IsSearchAddTime: IsSearchAddTime, AddTime: AddTime, Creator: Creator, pageInfo: pageInfo);
        }
    }

}
