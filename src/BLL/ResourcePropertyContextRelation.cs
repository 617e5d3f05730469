/*
 * Business-layer wrapper for rows that link a resource, identified by category and id, to a
 * property and one of its contexts. Reads and writes go through the data-layer instance dal, rows
 * are mapped to models field by field, and single relations can be served from the in-process
 * cache. The lookup methods join relations to context names through ExtendedPropertyContext.
 * SaveRelation parses a pipe- and comma-separated string into a property-to-contexts map and hands
 * the whole set to the data layer in one call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;
using System.Data.Common;
using TortaVia.NetTrmp.Common.Model;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using TortaVia.Utility;
using System.Web;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL
{
    public static class ResourcePropertyContextRelation
    {
        /// <summary>
        /// Created once through the DALFactory and shared by every method of this class.
        /// </summary>
        private static readonly IResourcePropertyContextRelation dal = DataAccess.CreatDalInstace<IResourcePropertyContextRelation>();

        /// <param name="RelationId">关系编号</param>
        public static bool Exists(Guid RelationId)
        {
            return dal.Exists(RelationId);
        }
        /// <summary>
        /// The writes below go straight to the data layer and remove no cache entries.
        /// </summary>
        public static bool Add(Model.ResourcePropertyContextRelation model)
        {
            return dal.Add(model);
        }
        public static bool Update(Model.ResourcePropertyContextRelation model)
        {
            return dal.Update(model);
        }

        public static bool Delete(Guid RelationId)
        {
            return dal.Delete(RelationId);
        }
        public static Model.ResourcePropertyContextRelation GetModel(Guid RelationId)
        {
            // Only RelationId is passed. The first row is used, and null is returned when there
            // are no rows.
            DataTable dt = Search(RelationId);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            else
            {
                return null;
            }
        }

        public static Model.ResourcePropertyContextRelation[] DataTableToArray(DataTable dt)
        {
            Model.ResourcePropertyContextRelation[] models = new Model.ResourcePropertyContextRelation[dt.Rows.Count];
            for (int i = 0; i < models.Length; i++)
            {
                models[i] = DataRowToModel(dt.Rows[i]);
            }
            return models;
        }
        public static Model.ResourcePropertyContextRelation DataRowToModel(DataRow Rows)
        {
            Model.ResourcePropertyContextRelation model = new Model.ResourcePropertyContextRelation();
            // RelationId is cast without a DBNull check, so every row must carry one. Other
            // columns keep the model's default value when they are DBNull.
            model.RelationId = (Guid)Rows["RelationId"];
            if (Rows["ResourceCategory"] != DBNull.Value)
            {
                model.ResourceCategory = (int)Rows["ResourceCategory"];
            }
            if (Rows["ResourceId"] != DBNull.Value)
            {
                model.ResourceId = (Guid)Rows["ResourceId"];
            }
            if (Rows["PropertyContext"] != DBNull.Value)
            {
                model.PropertyContext = (Guid)Rows["PropertyContext"];
            }
            if (Rows["PropertyId"] != DBNull.Value)
            {
                model.PropertyId = (Guid)Rows["PropertyId"];
            }
            if (Rows["Creator"] != DBNull.Value)
            {
                model.Creator = (string)Rows["Creator"];
            }
            if (Rows["CreateTime"] != DBNull.Value)
            {
                model.CreateTime = (DateTime)Rows["CreateTime"];
            }
            if (Rows["UpdateTime"] != DBNull.Value)
            {
                model.UpdateTime = (DateTime)Rows["UpdateTime"];
            }
            if (Rows["DeleteSign"] != DBNull.Value)
            {
                model.DeleteSign = (int)Rows["DeleteSign"];
            }
            return model;
        }



        public static Model.ResourcePropertyContextRelation GetModelByCache(Guid RelationId)
        {
            string cacheKey = "ResourcePropertyContextRelationModel-" + RelationId;
            Model.ResourcePropertyContextRelation model = NetTrmpEnvironment.InProcessCache.Get(cacheKey) as Model.ResourcePropertyContextRelation;
            if (model == null)
            {
                // Missing relations are not cached, so each lookup of an unknown id queries the
                // database again.
                model = GetModel(RelationId);
                if (model != null)
                    NetTrmpEnvironment.InProcessCache.Insert(cacheKey, model);
            }
            return model;
        }


        /// <summary>
        /// Flag/value pairs as in the other BLL searches: a value is meant to apply only when its
        /// IsSearch flag is true. RelationId has no flag, and the order must match the data layer's
        /// Search.
        /// </summary>
        public static DataTable Search(Guid? RelationId = null,
                                            bool IsSearchResourceCategory = false,
                                                int? ResourceCategory = null,
                                            bool IsSearchResourceId = false,
                                                Guid? ResourceId = null,
                                            bool IsSearchPropertyContext = false,
                                                Guid? PropertyContext = null,
                                            bool IsSearchPropertyId = false,
                                                Guid? PropertyId = null,
                                            bool IsSearchCreator = false,
                                                string Creator = null,
                                            bool IsSearchCreateTime = false,
                                                DateTime? CreateTime = null,
                                            bool IsSearchUpdateTime = false,
                                                DateTime? UpdateTime = null,
                                            bool IsSearchDeleteSign = false,
                                                int? DeleteSign = null,
                                            PageInfo pageInfo = null)
        {
            return dal.Search(RelationId,
                                IsSearchResourceCategory, ResourceCategory,
                                IsSearchResourceId, ResourceId,
                                IsSearchPropertyContext, PropertyContext,
                                IsSearchPropertyId, PropertyId,
                                IsSearchCreator, Creator,
                                IsSearchCreateTime, CreateTime,
                                IsSearchUpdateTime, UpdateTime,
                                IsSearchDeleteSign, DeleteSign,
                                pageInfo);
        }


        /// <summary>
        /// 获取资源类型
        /// </summary>
        /// <param name="propertyId">属性Id</param>
        /// <param name="resourceId">资源Id</param>
        /// <returns></returns>
        public static DataTable GetRelatedContext(Guid propertyId, Guid resourceId)
        {
            return dal.GetRelatedContext(propertyId, resourceId);
        }

        /// <summary>
        /// 获取资源类型
        /// </summary>
        /// <param name="category">资源类别</param>
        /// <param name="resourceId">资源Id</param>
        /// <returns></returns>
        public static List<Tuple<Guid,string>> GetRelatedContext(Enums.ResourceCategory category, Guid resourceId)
        {
            List <Tuple<Guid,string>> contexts = new List<Tuple<Guid, string>>();
                //1:先从DB中搜索
            DataTable dtRelations = Search(null, true, (int)category, true, resourceId, false, null, false, null, false, null, false, null, false, null, true, 0);
            //2:从缓存中搜索
            foreach (DataRow dr in dtRelations.Rows)
            {
                // PropertyContext is read as a non-null Guid. Each id is resolved through the
                // context cache, and ids that GetModelByCache cannot find are skipped, so the list
                // can be shorter than the row count.
                Guid contextId = dr.Field<Guid>("PropertyContext");
                Model.ExtendedPropertyContext context = ExtendedPropertyContext.GetModelByCache(contextId);
                if (context != null)
                {
                    contexts.Add(Tuple.Create(context.ContextId, context.ContextName));
                }
            }
            return contexts;
        }

        /// <summary>
        /// 获取资源类型及其父类
        /// </summary>
        /// <param name="propertyId">属性Id</param>
        /// <param name="resourceId">资源Id</param>
        /// <returns></returns>
        public static DataTable GetRelatedContextWithParent(Guid propertyId, Guid resourceId)
        {
            DataTable dt = GetRelatedContext(propertyId, resourceId);
            if (dt != null)
            {
                // The column is added even when the table has no rows, so a non-null result always
                // has ParentContextName.
                dt.Columns.Add("ParentContextName");
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Guid parentId = Guid.Empty;
                        string parentName = string.Empty;
                        // DBNull becomes an empty string through ToString and fails TryParse.
                        // Together with the Guid.Empty check, this leaves parentName empty for
                        // rows without a parent id. The table must contain a ParentContext column.
                        if (dr["ParentContext"] != null && Guid.TryParse(dr["ParentContext"].ToString(), out parentId) && parentId != Guid.Empty)
                        {
                            // Uses GetModel rather than the cached lookup, so each row with a
                            // parent costs one database query.
                            var parentCtx = ExtendedPropertyContext.GetModel(parentId);
                            if (parentCtx != null)
                            {
                                parentName = parentCtx.ContextName;
                            }
                        }
                        dr.SetField<string>("ParentContextName", parentName);
                    }
                }
            }
            return dt;
        }


        /// <summary>
        /// 保存相关人的属性
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="resourceCategory"></param>
        /// <param name="realtedProperties"></param>
        public static void SaveRelation(Guid resourceId, Enums.ResourceCategory resourceCategory, string realtedProperties, string userId)
        {
            Dictionary<Guid, List<Guid>> relatedContextIds = new Dictionary<Guid, List<Guid>>();
            //格式如下：propertyId_contextId1,contextId2,...|propertyId_contextId...
            string[] aryProperties = realtedProperties.Trim(new char[] { '|', ' ' }).Split('|');
            foreach (string sPropertyContext in aryProperties)
            {
                string[] valuePair = sPropertyContext.Trim().Split('_');
                Guid propertyId = Guid.Empty;
                // A segment must split on '_' into exactly two parts, with a valid property id and
                // a non-empty context part. Any other segment is dropped.
                if (valuePair.Length == 2 && Guid.TryParse(valuePair[0], out propertyId) && valuePair[1].Length > 0)
                {
                    List<Guid> contextIdList = new List<Guid>();
                    string[] contextIds = valuePair[1].Trim(new char[] { ',', ' ' }).Split(',');
                    foreach (string id in contextIds)
                    {
                        Guid newid = Guid.Empty;
                        // Unparsable ids are skipped and repeated ids are kept once.
                        if (Guid.TryParse(id, out newid) && !contextIdList.Contains(newid))
                        {
                            contextIdList.Add(newid);
                        }
                    }
                    // Only the first segment for a property is kept, and a property whose ids all
                    // failed to parse is left out.
                    if (contextIdList.Count > 0 && !relatedContextIds.ContainsKey(propertyId))
                    {
                        relatedContextIds.Add(propertyId, contextIdList);
                    }
                }
            }
            // The enum is passed on as its int value.
            SaveRelation(resourceId, (int)resourceCategory, relatedContextIds, userId);
        }

        /// <summary>
        /// 保存相关人的属性
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="resourceCategory"></param>
        /// <param name="relatedPropertyContext">propertyId-属性上下文列表</param>
        public static void SaveRelation(Guid resourceId, int resourceCategory, Dictionary<Guid, List<Guid>> relatedPropertyContext, string userId)
        {
            // The whole map is handed to the data layer in one call, and the data layer decides
            // which stored relations are replaced or kept.
            dal.SaveRelation(resourceId, resourceCategory, relatedPropertyContext, userId);
        }

    }
}
