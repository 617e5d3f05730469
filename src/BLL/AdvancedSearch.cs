/*
 * Business layer for saved advanced searches, built on one data-access instance and an in-process
 * cache. GetModel and GetSearches both go through Search with DeleteSign 0, so they only ask for
 * records that are not soft-deleted. GetModelByCache adds a keyed cache on top of GetModel.
 * SaveSearch checks ownership through GetModel, normalises the Selections JSON with
 * GetValidSelections, and then picks Update or Add depending on whether an Id is still set on the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Utility.Extend;
using TortaVia.NetTrmp.Environment;
using Newtonsoft.Json;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 数据访问类:AdvancedSearch
    /// </summary>
    public static class AdvancedSearch
    {
        /// <summary>
        /// Created once when the class is first used and shared by every method here; all reads and
        /// writes go through it.
        /// </summary>
        private static readonly IAdvancedSearch dal = DataAccess.CreatDalInstace<IAdvancedSearch>();
        #region BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(Guid Id)
        {
            return dal.Exists(Id);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(TortaVia.NetTrmp.Common.Model.AdvancedSearch model)
        {
            return dal.Add(model);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.AdvancedSearch model)
        {
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(Guid Id)
        {

            return dal.Delete(Id);
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.AdvancedSearch GetModel(Guid Id)
        {

            // Filters by Id and DeleteSign 0 and returns only the first result; an empty array
            // gives null, so a soft-deleted record reads as missing.
            var lst = Search<TortaVia.NetTrmp.Common.Model.AdvancedSearch>(Id: Id, DeleteSign: 0);
            if (lst.Length > 0)
                return lst[0];
            else
                return null;
        }
        /// <summary>
        /// 得到一个对象实体,通过缓存
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.AdvancedSearch GetModelByCache(Guid Id, string Creator = null, int? DeleteSign = null)
        {
            string CacheKey = "AdvancedSearchModel-" + Id;
            var objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.AdvancedSearch;
            if (objModel == null)
            {
                objModel = GetModel(Id);
                // A null from GetModel is not inserted, so each call for an unknown Id reaches the
                // data layer again.
                if (objModel != null)
                {
                    // Inserted with an expiry twenty minutes after the time of the read.
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel, DateTime.Now.AddMinutes(20));
                }
            }
            return objModel;
        }

        #endregion  BasicMethod
        #region  ExtensionMethod
        /// <summary>
        /// Passes everything straight to the data layer; each IsSearchX flag travels next to its
        /// value, and T lets callers receive a derived model type.
        /// </summary>
        public static T[] Search<T>(
            Guid? Id = null,
            bool IsSearchName = false, string Name = null,
            bool IsSearchRouteUrl = false, string RouteUrl = null,
            bool IsSearchRouteTitle = false, string RouteTitle = null,
            string FilterMode = null,
            bool IsSearchSelections = false, string Selections = null,
            bool IsSearchCreator = false, string Creator = null,
            DateTime? CreateTime = null,
            int? DeleteSign = null,
            PageInfo pageInfo = null) where T : TortaVia.NetTrmp.Common.Model.AdvancedSearch, new()
        {
            return dal.Search<T>(Id,
             IsSearchName, Name,
             IsSearchRouteUrl, RouteUrl,
             IsSearchRouteTitle, RouteTitle,
             FilterMode,
             IsSearchSelections, Selections,
             IsSearchCreator, Creator,
             CreateTime,
             DeleteSign,
             pageInfo);
        }
        /// <summary>
        /// Same criteria as Search, but the rows come back as a DataTable from the data layer.
        /// </summary>
        public static DataTable GetList(
          Guid? Id = null,
            bool IsSearchName = false, string Name = null,
            bool IsSearchRouteUrl = false, string RouteUrl = null,
            bool IsSearchRouteTitle = false, string RouteTitle = null,
            string FilterMode = null,
            bool IsSearchSelections = false, string Selections = null,
            bool IsSearchCreator = false, string Creator = null,
            DateTime? CreateTime = null,
            int? DeleteSign = null,
            PageInfo pageInfo = null
            )
        {
            return dal.GetList(
                   Id,
                 IsSearchName, Name,
                 IsSearchRouteUrl, RouteUrl,
                 IsSearchRouteTitle, RouteTitle,
                 FilterMode,
                 IsSearchSelections, Selections,
                 IsSearchCreator, Creator,
                 CreateTime,
                 DeleteSign,
                 pageInfo);
        }
        /// <summary>
        /// One creator on one route, limited to DeleteSign 0.
        /// </summary>
        public static T[] GetSearches<T>(string creatorId, string routeUrl) where T : TortaVia.NetTrmp.Common.Model.AdvancedSearch, new()
        {
            return Search<T>(
                       IsSearchRouteUrl: true,
                       RouteUrl: routeUrl,
                       IsSearchCreator: true,
                       Creator: creatorId,
                       DeleteSign: 0
                   );
        }
        /// <summary>
        /// Returns the saved object, or null when search is null, when a live record with the same
        /// Id has another Creator, or when the store write fails.
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.AdvancedSearch SaveSearch(TortaVia.NetTrmp.Common.Model.AdvancedSearch search)
        {
            if (search == null)
            {
                return null;
            }
            else
            {
                // Only a live record (DeleteSign 0) counts for the ownership check, so an Id that
                // matches a soft-deleted or missing record falls through to the insert branch.
                TortaVia.NetTrmp.Common.Model.AdvancedSearch dbSearch = GetModel(search.Id);
                if (dbSearch != null && dbSearch.Creator != search.Creator)
                {//当前用户无法保存该高级搜索结果
                    return null;
                }
                else
                {
                    if (dbSearch == null)
                    {
                        // The caller's own object is modified and returned. Its Id is cleared so
                        // the branch below assigns a new Guid; for example, a client-sent Id that
                        // matches no live row becomes a new record with a new Id.
                        dbSearch = search;
                        dbSearch.Id = Guid.Empty;
                        dbSearch.CreateTime = DateTime.Now;
                    }
                    else
                    {
                        // The record exists and is owned by the caller, so the incoming object
                        // replaces it wholesale, keeping its Id, and the Update branch runs.
                        dbSearch = search;
                    }
                    // Saving always revives the record as not deleted.
                    dbSearch.DeleteSign = 0;
                    // Selections are re-serialised before either write, so stored Selections never
                    // carry client-supplied ids or unknown properties.
                    dbSearch.Selections = GetValidSelections(dbSearch.Selections);
                    if (dbSearch.Id != Guid.Empty)
                    {
                        // A failed write returns null instead of the unsaved object.
                        dbSearch = Update(dbSearch) ? dbSearch : null;
                    }
                    else
                    {
                        dbSearch.Id = Guid.NewGuid();
                        dbSearch = Add(dbSearch) ? dbSearch : null;
                    }
                    return dbSearch;
                }
            }
        }

        /// <summary>
        /// 高级搜索规则（Selections）实体类
        /// </summary>
        [Serializable]
        public class SelectionField
        {
            /// <summary>
            /// Overwritten with a new Guid string by GetValidSelections on every save.
            /// </summary>
            public string id { get; set; }
            public string code { get; set; }
            public string method { get; set; }
            public List<FieldValue> values { get; set; }
            [Serializable]
            public class FieldValue
            {
                public string text { get; set; }
                /// <summary>
                /// Typed as object, so Json.NET keeps whatever JSON shape each value had, such as a
                /// number, a string or a nested token.
                /// </summary>
                public object value { get; set; }
            }
        }
        /// <summary>
        /// Turns a JSON array of selection rules into canonical JSON that holds only the
        /// SelectionField members.
        /// </summary>
        private static string GetValidSelections(string formatedSelections)
        {
            var selections = new List<SelectionField>();
            // Null or whitespace input yields an empty list, which serialises as "[]".
            if (!string.IsNullOrWhiteSpace(formatedSelections))
            {
                // Unknown properties are dropped and nulls skipped on read, so only SelectionField
                // members survive the round trip; malformed JSON still makes DeserializeObject
                // throw out of SaveSearch.
                var setting = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore, NullValueHandling = NullValueHandling.Ignore };
                selections = JsonConvert.DeserializeObject<List<SelectionField>>(formatedSelections, setting);
                // A literal JSON null deserialises to null and is also replaced by an empty list.
                if (selections == null)
                {
                    selections = new List<SelectionField>();
                }
                else
                {
                    foreach (var sel in selections)
                    {
                        // Each rule gets a fresh id on every save, so rule ids are not stable
                        // across saves.
                        sel.id = Guid.NewGuid().ToString();
                    }
                }
            }
            return JsonConvert.SerializeObject(selections);
        }
        #endregion  ExtensionMethod
    }
}
