/*
 * Static business layer for red-packet strategy rows, whose fields include a StartNum to EndNum
 * range with a Price. It forwards to an IPocketStrategy data-access object. AddList adds a list
 * through repeated single Adds. GetModel and GetModelByCache find one row by Id through Search<T>,
 * and GetList offers the same filters as a DataTable.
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
    /// PocketStrategy
    /// </summary>
    public static class PocketStrategy
    {
        /// <summary>
        /// Created once on first use and shared by all methods.
        /// </summary>
        private static readonly IPocketStrategy dal = DALFactory.DataAccess.CreatDalInstace<IPocketStrategy>();

        public static bool Exists(Guid Id)
        {
            return dal.Exists(Id);
        }

        public static bool Add(Model.RedPocket.PocketStrategy model)
        {
            return dal.Add(model);
        }

        public static bool AddList(List<Model.RedPocket.PocketStrategy> modelList)
        {
            // Stops at the first Add that returns false and returns false. Rows already added stay
            // in place. An empty list returns true.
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

        public static bool Update(Model.RedPocket.PocketStrategy model)
        {
            return dal.Update(model);
        }

        public static bool Delete(Guid Id)
        {

            return dal.Delete(Id);
        }

        public static Model.RedPocket.PocketStrategy GetModel(Guid Id)
        {
            // Only Id is filtered. The first match is returned, or null if nothing matches.
            var ls = Search<Model.RedPocket.PocketStrategy>(Id: Id);
            if (ls.Length > 0)
                return ls[0];
            else
                return null;
        }

        public static Model.RedPocket.PocketStrategy GetModelByCache(Guid Id)
        {
            // Only strategies that were found are cached, so repeated lookups of a missing Id each
            // query the data layer.
            string CacheKey = "PocketStrategyModel-" + Id;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.RedPocket.PocketStrategy;
            if (objModel == null)
            {
                objModel = GetModel(Id);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return (Model.RedPocket.PocketStrategy)objModel;
        }

        /// <summary>
        /// T must be PocketStrategy or a subtype with a parameterless constructor. Each IsSearch
        /// flag is passed together with its value.
        /// </summary>
        public static T[] Search<T>(Guid? Id = null, Guid? AppId = null, int? StartNum = null, int? EndNum = null, decimal? Price = null, bool IsSearchPriceName = false, string PriceName = null, int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, PageInfo pageInfo = null) where T : Model.RedPocket.PocketStrategy, new()
        {
            return dal.Search<T>(Id: Id, AppId: AppId, StartNum: StartNum, EndNum: EndNum, Price: Price, IsSearchPriceName: IsSearchPriceName, PriceName: PriceName, DeleteSign: DeleteSign, IsSearchAddTime: IsSearchAddTime, AddTime: AddTime, Creator: Creator, pageInfo: pageInfo);
        }
        /// <summary>
        /// Takes the same filters as Search&lt;T&gt; but returns the DataTable from the data layer.
        /// </summary>
        public static DataTable GetList(Guid? Id = null, Guid? AppId = null, int? StartNum = null, int? EndNum = null, decimal? Price = null, bool IsSearchPriceName = false, string PriceName = null, int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, PageInfo pageInfo = null)
        {
            return dal.GetList(Id: Id, AppId: AppId, StartNum: StartNum, EndNum: EndNum, Price: Price, IsSearchPriceName: IsSearchPriceName, PriceName: PriceName, DeleteSign: DeleteSign, IsSearchAddTime: IsSearchAddTime, AddTime: AddTime, Creator: Creator, pageInfo: pageInfo);
        }
    }

}
