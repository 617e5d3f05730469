/*
 * Stores and looks up records that pair a country with a mobile prefix and an area. Existence
 * checks and writes go straight to a data-access object that a factory builds once. Reads go
 * through Search. They can be kept in the process-wide cache, either one record per ID or the
 * whole list under a single key.
 */
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;


namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 公用业务逻辑类CountryMobilePrefix 的摘要说明。
    /// </summary>
    public static class CountryMobilePrefix
    {
        /// <summary>
        /// Built once, when the class is first used, and shared by every call. Each method here
        /// ends up in this object.
        /// </summary>
        private static readonly ICountryMobilePrefix dal = DataAccess.CreatDalInstace<ICountryMobilePrefix>();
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
        public static bool Add(TortaVia.NetTrmp.Common.Model.CountryMobilePrefix model)
        {
            return dal.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.CountryMobilePrefix model)
        {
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
        public static TortaVia.NetTrmp.Common.Model.CountryMobilePrefix GetModel(int ID)
        {
            // Filters by ID alone. When one or more rows match, the first is returned; when none
            // match, the result is null.
            var modellist = Search<TortaVia.NetTrmp.Common.Model.CountryMobilePrefix>(ID);
            if (modellist.Count > 0) return modellist[0]; else return null;
        }

        /// <summary>
        /// 得到一个对象实体，从缓存中。
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.CountryMobilePrefix GetModelByCache(int ID)
        {
            // Each ID gets its own cache key, e.g. ID 7 gives "CountryMobilePrefixModel-7".
            string CacheKey = "CountryMobilePrefixModel-" + ID.ToString();
            TortaVia.NetTrmp.Common.Model.CountryMobilePrefix model = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.CountryMobilePrefix;
            if (model == null)
            {
                model = GetModel(ID);
                // Only a found record is stored, so an ID with no record is queried again on every
                // call.
                if (model != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, model);
            }
            return model;
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static List<T> Search<T>(int? ID = null, string Country = null, string MobilePrefix = null, string Area = null, TortaVia.NetTrmp.Common.Model.PageInfo pageInfo = null)
            where T : TortaVia.NetTrmp.Common.Model.CountryMobilePrefix, new()
        {
            return dal.Search<T>(ID, Country, MobilePrefix, Area, pageInfo);
        }

        /// <summary>
        /// 获得所有的国家区域对应的手机区号缓存列表
        /// </summary>
        /// <returns></returns>
        public static List<TortaVia.NetTrmp.Common.Model.CountryMobilePrefix> GetCountryMobilePrefixesByCache()
        {
            string CacheKey = "CountryMobilePrefix";

            List<TortaVia.NetTrmp.Common.Model.CountryMobilePrefix> models = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as List<TortaVia.NetTrmp.Common.Model.CountryMobilePrefix>;
            if (models == null)
            {
                // Every filter and the paging argument are left at null, so the full list of
                // records is requested.
                models = Search<TortaVia.NetTrmp.Common.Model.CountryMobilePrefix>();
                // The list is inserted without a null or empty check, so an empty result is cached
                // as well and served to later calls.
                NetTrmpEnvironment.InProcessCache.Insert(CacheKey, models);

            }
            return models;
        }
    }
}
