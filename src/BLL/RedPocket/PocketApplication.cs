/*
 * Business-logic wrapper for red-pocket password activity applications, keyed by Guid ID. CRUD
 * calls go straight to one static data-access instance. GetModel reads the first row of a typed
 * Search on ID. GetModelByCache stores found models in the in-process cache under the ID. Search
 * and GetList take long filter lists, where IsSearch flags decide whether the paired value is
 * applied.
 */
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Data;
using PocketApplicationModel = TortaVia.NetTrmp.Common.Model.RedPocket.PocketApplication;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL.RedPocket
{
    /// <summary>
    /// 红包口令活动申请
    /// </summary>
    public static class PocketApplication
    {

        //产生数据接口类实例DAL<IPocketApplication>
        private static readonly IPocketApplication dal = DataAccess.CreatDalInstace<IPocketApplication>();

        #region  BasicMethod

        /// <summary>
        /// 判断某记录是否存在
        /// </summary>
        /// <param name="ID">红包口令ID</param>
        public static bool Exists(Guid ID)
        {
            return dal.Exists(ID);
        }

        /// <summary>
        /// 增加一条记录
        /// </summary>
        /// <param name="model">数据模型</param>
        public static bool Add(PocketApplicationModel model)
        {
            return dal.Add(model);
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="model">数据模型</param>
        public static bool Update(PocketApplicationModel model)
        {
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="ID">红包口令ID</param>
        public static bool Delete(Guid ID)
        {
            return dal.Delete(ID);
        }

        /// <summary>
        /// 得到数据模型
        /// </summary>
        /// <param name="ID">红包口令ID</param>
        public static PocketApplicationModel GetModel(Guid ID)
        {
            // Only ID is set. Every other filter keeps its default, so the first row with this ID
            // is returned, or null when there is none.
            var list = Search<PocketApplicationModel>(ID: ID);

            if (list.Length > 0) return list[0];
            else return null;
        }

        /// <summary>
        /// 得到数据模型
        /// </summary>
        /// <param name="ID">红包口令ID</param>
        public static PocketApplicationModel GetModelByCache(Guid ID)
        {
            // The key is the type prefix plus the ID's string form. Only non-null models are
            // inserted, so a missing ID hits the data layer every time.
            string CacheKey = "PocketApplicationModel-" + ID;
            PocketApplicationModel model = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as PocketApplicationModel;
            if (model == null)
            {
                model = GetModel(ID);
                if (model != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, model);
            }
            return model;
        }
        #endregion  BasicMethod
        #region 扩展方法

        /// <summary>
        /// 获得查询的数据列表
        /// </summary>
        public static T[] Search<T>(Guid? ID = null, string Name = null, string ApplyUsername = null, string ApplyName = null, string Company = null, bool IsSearchReason = false, string Reason = null, int? DeleteSign = null, string Creator = null, bool IsSearchAddTime = false, DateTime? AddTime = null, bool IsSearchEndTime = false, DateTime? EndTime = null, int? IsRelateActivity = null, DateTime? StartTime = null, bool IsSearchPeopleStartTime = false, DateTime? PeopleStartTime = null, bool IsSearchPeopleEndTime = false, DateTime? PeopleEndTime = null, bool IsSearchisPass = false, int? isPass = null, PageInfo pageInfo = null) where T : PocketApplicationModel, new()
        {
            // The arguments are forwarded in the same order as the data-layer signature. Reason,
            // AddTime, EndTime, the two People time bounds and isPass each have an IsSearch flag
            // that must be true for the value to apply. ID, Name and the other plain filters have
            // no flag.
            return dal.Search<T>(ID, Name, ApplyUsername, ApplyName, Company, IsSearchReason, Reason, DeleteSign, Creator, IsSearchAddTime, AddTime, IsSearchEndTime, EndTime, IsRelateActivity, StartTime, IsSearchPeopleStartTime, PeopleStartTime, IsSearchPeopleEndTime, PeopleEndTime, IsSearchisPass, isPass, pageInfo);
        }

        /// <summary>
        /// 获得查询的数据列表
        /// </summary>
        public static DataTable GetList(Guid? ID = null, string Name = null, string ApplyUsername = null, string ApplyName = null, string Company = null, bool IsSearchReason = false, string Reason = null, int? DeleteSign = null, string Creator = null, bool IsSearchAddTime = false, DateTime? AddTime = null, bool IsSearchEndTime = false, DateTime? EndTime = null, int? IsRelateActivity = null, DateTime? StartTime = null, PageInfo pageInfo = null)
        {
            // GetList takes a shorter filter list than Search. It has no People start or end time
            // and no isPass filters, so those cannot narrow a DataTable result.
            return dal.GetList(ID, Name, ApplyUsername, ApplyName, Company, IsSearchReason, Reason, DeleteSign, Creator, IsSearchAddTime, AddTime, IsSearchEndTime, EndTime, IsRelateActivity, StartTime, pageInfo);
        }

        #endregion 扩展方法
    }
}
