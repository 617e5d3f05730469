/*
 * Business-layer wrapper around the extended-property-context data access object that adds
 * row-to-model mapping and two in-process cache layers. Single contexts are cached under
 * "ExtendedPropertyContextModel-" plus the context id. Each property's list of live contexts is
 * cached per customer under a key that combines the property id and the customer id, where -1
 * stands for all customers. Add, Update and Delete clear the affected property lists, and the
 * single-model entry where one can exist, before passing the write to the data layer. Contexts
 * form a tree through QueryId: a descendant's QueryId starts with its ancestor's QueryId followed
 * by a colon, and the child and related-id lookups rely on that prefix.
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
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// Static facade. Every database call goes through the single dal instance below, and cache
    /// reads and removals go through NetTrmpEnvironment.InProcessCache.
    /// </summary>
    public static class ExtendedPropertyContext
    {
        /// <summary>
        /// Created once, when the type is first used, through the DALFactory, and shared by all
        /// methods.
        /// </summary>
        private static readonly IExtendedPropertyContext dal = DataAccess.CreatDalInstace<IExtendedPropertyContext>();

        /// <param name="ContextId">上下文编号</param>
        public static bool Exists(Guid ContextId)
        {
            return dal.Exists(ContextId);
        }
        public static bool Add(Model.ExtendedPropertyContext model)
        {
            // A new context changes its property's list, so the cached per-customer lists for that
            // property are dropped. No single-model entry is removed because GetModelByCache never
            // stores a failed lookup, so an id that is not yet in the database has no entry.
            if (model != null)
            {
                ClearCachedPropertyContexts(model.PropertyId);
            }
            return dal.Add(model);
        }
        /// <summary>
        /// Same cache handling as Add. bAutoSetOrderIndex is passed to the data layer unchanged,
        /// and the data layer decides what it does.
        /// </summary>
        public static bool Add(Model.ExtendedPropertyContext model, bool bAutoSetOrderIndex)
        {
            if (model != null)
            {
                ClearCachedPropertyContexts(model.PropertyId);
            }
            return dal.Add(model, bAutoSetOrderIndex);
        }
        public static bool Update(Model.ExtendedPropertyContext model)
        {
            if (model != null)
            {
                ClearCachedPropertyContexts(model.PropertyId);
                // Read before dal.Update so it still holds the stored PropertyId. If the context
                // moves from property P1 to P2, the lists of both P1 (here) and P2 (above) are
                // cleared.
                Guid? oldPropertyId = GetModel(model.ContextId)?.PropertyId;
                if (oldPropertyId.HasValue && oldPropertyId.Value != model.PropertyId)
                {
                    ClearCachedPropertyContexts(oldPropertyId.Value);
                }
                // Dropped so that the next GetModelByCache reloads the updated row instead of
                // returning the old model.
                NetTrmpEnvironment.InProcessCache.Remove("ExtendedPropertyContextModel-" + model.ContextId);
            }
            return dal.Update(model);
        }

        public static bool Delete(Guid ContextId)
        {
            // Loads the stored row first so the cache entries keyed by its PropertyId can be
            // cleared. An unknown id gives null, so the call returns false without reaching
            // dal.Delete.
            return Delete(GetModel(ContextId));
        }

        public static bool Delete(Model.ExtendedPropertyContext context)
        {
            if (context != null)
            {
                ClearCachedPropertyContexts(context.PropertyId);
                NetTrmpEnvironment.InProcessCache.Remove("ExtendedPropertyContextModel-" + context.ContextId);
                // Caches are cleared before the delete runs, and the data layer's result is
                // returned as it is.
                return dal.Delete(context.ContextId);
            }
            return false;
        }
        public static Model.ExtendedPropertyContext GetModel(Guid ContextId)
        {
            // Only ContextId is passed, so this is a lookup by id. The first row is used, and null
            // is returned when there are no rows.
            DataTable dt = Search(ContextId);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            else
            {
                return null;
            }
        }

        public static Model.ExtendedPropertyContext GetModel(Guid propertyId, int orderIndex)
        {
            // The positional arguments turn on only the PropertyId and OrderIndex filters, so this
            // finds the context at one position within one property. The DeleteSign flag is left
            // off.
            DataTable dt = Search(null, false, null, true, propertyId, false, null, true, orderIndex);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            else
            {
                return null;
            }
        }

        public static Model.ExtendedPropertyContext[] DataTableToArray(DataTable dt)
        {
            // One model per row, in table order. An empty table gives an empty array.
            Model.ExtendedPropertyContext[] models = new Model.ExtendedPropertyContext[dt.Rows.Count];
            for (int i = 0; i < models.Length; i++)
            {
                models[i] = DataRowToModel(dt.Rows[i]);
            }
            return models;
        }
        public static Model.ExtendedPropertyContext DataRowToModel(DataRow Rows)
        {
            Model.ExtendedPropertyContext model = new Model.ExtendedPropertyContext();
            // ContextId is cast without a DBNull check, so every row must carry one. Every other
            // column is copied only when it is not DBNull, and otherwise the model keeps its
            // default value.
            model.ContextId = (Guid)Rows["ContextId"];
            if (Rows["ContextName"] != DBNull.Value)
            {
                model.ContextName = (string)Rows["ContextName"];
            }
            if (Rows["PropertyId"] != DBNull.Value)
            {
                model.PropertyId = (Guid)Rows["PropertyId"];
            }
            if (Rows["ParentContext"] != DBNull.Value)
            {
                model.ParentContext = (Guid)Rows["ParentContext"];
            }
            if (Rows["OrderIndex"] != DBNull.Value)
            {
                model.OrderIndex = (int)Rows["OrderIndex"];
            }
            if (Rows["QueryId"] != DBNull.Value)
            {
                model.QueryId = (string)Rows["QueryId"];
            }
            if (Rows["DirectShare"] != DBNull.Value)
            {
                model.DirectShare = (Guid)Rows["DirectShare"];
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
            if (Rows["RelatedCustomers"] != DBNull.Value)
            {
                model.RelatedCustomers = (string)Rows["RelatedCustomers"];
            }
            if (Rows["CreateCustomer"] != DBNull.Value)
            {
                model.CreateCustomer = (int)Rows["CreateCustomer"];
            }
            return model;
        }



        public static Model.ExtendedPropertyContext GetModelByCache(Guid ContextId)
        {
            // This is the same key format that Update and Delete remove.
            string cacheKey = "ExtendedPropertyContextModel-" + ContextId;
            Model.ExtendedPropertyContext model = NetTrmpEnvironment.InProcessCache.Get(cacheKey) as Model.ExtendedPropertyContext;
            if (model == null)
            {
                model = GetModel(ContextId);
                // Missing contexts are not cached, so later lookups of the same unknown id go to
                // the database again.
                if (model != null)
                    NetTrmpEnvironment.InProcessCache.Insert(cacheKey, model);
            }
            return model;
        }


        /// <summary>
        /// Each filter is a flag/value pair, and the value is meant to apply only when its IsSearch
        /// flag is true. ContextId has no flag. All arguments, including paging and the current
        /// user and company ids, are forwarded unchanged, so positional callers must keep this
        /// exact order.
        /// </summary>
        public static DataTable Search(Guid? ContextId = null,
                                        bool IsSearchContextName = false,
                                            string ContextName = null,
                                        bool IsSearchPropertyId = false,
                                            Guid? PropertyId = null,
                                        bool IsSearchParentContext = false,
                                            Guid? ParentContext = null,
                                        bool IsSearchOrderIndex = false,
                                            int? OrderIndex = null,
                                        bool IsSearchQueryId = false,
                                            string QueryId = null,
                                        bool IsSearchDirectShare = false,
                                            Guid? DirectShare = null,
                                        bool IsSearchCreator = false,
                                            string Creator = null,
                                        bool IsSearchCreateTime = false,
                                            DateTime? CreateTime = null,
                                        bool IsSearchUpdateTime = false,
                                            DateTime? UpdateTime = null,
                                        bool IsSearchDeleteSign = false,
                                            int? DeleteSign = null,
                                        bool IsSearchRelatedCustomer=false,
                                            int RelatedCustomer=-1,
                                        bool IsSearchCreateCustomer = false,
                                            int? CreateCustomer = null,
                                        PageInfo pageInfo = null,
                                        string sCurUserID = null,
                                        string sCurCompanyID = null)
        {
            return dal.Search(ContextId,
                                IsSearchContextName, ContextName,
                                IsSearchPropertyId, PropertyId,
                                IsSearchParentContext, ParentContext,
                                IsSearchOrderIndex, OrderIndex,
                                IsSearchQueryId, QueryId,
                                IsSearchDirectShare, DirectShare,
                                IsSearchCreator, Creator,
                                IsSearchCreateTime, CreateTime,
                                IsSearchUpdateTime, UpdateTime,
                                IsSearchDeleteSign, DeleteSign,
                                IsSearchRelatedCustomer, RelatedCustomer,
                                IsSearchCreateCustomer, CreateCustomer,
                                pageInfo, sCurUserID, sCurCompanyID);
        }

        public static DataTable GetSubContext(int customerId, Guid propertyId, Guid parentId)
        {
            return dal.GetSubContext(customerId, propertyId, parentId);
        }

        public static bool Move(Guid propertyId, Guid contextId, int idxSource, int idxTarget)
        {
            // Reordering is left entirely to the data layer. This method removes no cache entries
            // itself.
            return dal.Move(propertyId, contextId, idxSource, idxTarget);
        }


        public static Model.ExtendedPropertyContext[] GetALLChildContext(Guid ContextID)
        {
            Model.ExtendedPropertyContext model = GetModelByCache(ContextID);
            if (model == null)
                return new Model.ExtendedPropertyContext[0];
            // Descendants have the parent's QueryId, a colon, then more text. The QueryId filter
            // passed on is that prefix followed by "%", so a parent with QueryId "4" gives "4:%".
            string queryID = model.QueryId + ":%";
            // Only the QueryId flag is on, so DeleteSign is not filtered here. An unknown
            // ContextId returns an empty array above rather than null.
            DataTable dtContext = Search(null, false, null, false, null, false, null, false, null, true, queryID);
            return DataTableToArray(dtContext);
        }

        public static Model.ExtendedPropertyContext[] GetCachedPropertyContexts(int customerId, Guid propertyId)
        {
            // For property P and customer 7 the key is "cached-extended-property-contexts-P-7".
            // Customer -1 has its own key, which holds the unfiltered list.
            string cacheKey = string.Format("cached-extended-property-contexts-{0}-{1}", propertyId, customerId);
            Model.ExtendedPropertyContext[] contexts = NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Get(cacheKey) as Model.ExtendedPropertyContext[];
            if (contexts == null)
            {
                contexts = GetExtendedPropertyContexts(customerId, propertyId);
                // A null result, which occurs only when Search returns no table, is not cached.
                if (contexts != null)
                {
                    NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Insert(cacheKey, contexts);
                }
            }
            return contexts;
        }



        public static Model.ExtendedPropertyContext[] GetExtendedPropertyContexts(int customerId, Guid propertyId)
        {
            // The positional arguments enable only the PropertyId filter and DeleteSign = 0.
            DataTable dtContext = Search(null, false, null, true, propertyId, false, null, false, null, false, null, false, null, false, null, false, null, false, null, true, 0);
            if (dtContext != null)
            {
                Model.ExtendedPropertyContext[] allContexts = DataTableToArray(dtContext);
                if (allContexts != null)
                {
                    // -1 bypasses the customer filter and returns every live context of the
                    // property.
                    if (customerId == -1)
                    {
                        return allContexts;
                    }

                    // A context is visible when the customer created it, or when CreateCustomer is
                    // negative and RelatedCustomers is either "-1" (shared with everyone) or lists
                    // the customer between pipes. For customer 7, "|3|7|" matches while "|17|"
                    // does not, because the surrounding pipes prevent partial number matches.
                    return allContexts.Where(item => item.CreateCustomer == customerId
                                                    || (item.CreateCustomer < 0
                                                        && (item.RelatedCustomers == "-1" || item.RelatedCustomers.IndexOf("|" + customerId + "|") >= 0))).ToArray();
                }
            }
            // Null only when Search returns no table. A table with no rows gives an empty array
            // instead.
            return null;

        }

        public static void ClearCachedPropertyContexts(Guid propertyId)
        {
            // Removes the list key for every customer returned by Customer.GetCachedCustomers,
            // plus the -1 key that holds the all-customers list.
            foreach (int customerId in Customer.GetCachedCustomers().Select(item => item.CustomerId).Append(-1))
            {
                string cacheKey = string.Format("cached-extended-property-contexts-{0}-{1}", propertyId, customerId);
                NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Remove(cacheKey);
            }
        }

        public static List<Guid> GetRelatedContextIds(int customerId, Enums.ResourceCategory resourceCategory, List<Guid> contextIds)
        {
            List<Guid> relatedContextIds = new List<Guid>();
            // Walks the customer's properties for the category, ordered by OrderIndex descending.
            // A row with a null PropertyId is looked up as Guid.Empty.
            var allProperties = ExtendedProperties.GetRelatedProperties(customerId, resourceCategory, "OrderIndex", SortType.DescSort);
            if (allProperties != null && allProperties.Rows.Count > 0)
            {
                foreach (DataRow dr in allProperties.Rows)
                {
                    Guid propertyId = Guid.Empty;
                    if (dr["PropertyId"] != DBNull.Value)
                    {
                        propertyId = (Guid)dr["PropertyId"];
                    }
                    // Reads the per-customer cached list, so only contexts visible to this
                    // customer can match.
                    var allcontexts = GetCachedPropertyContexts(customerId, propertyId);
                    if (allcontexts != null)
                    {
                        // Each property contributes only the requested ids that belong to it.
                        List<Model.ExtendedPropertyContext> matchedContexts = allcontexts.Where(item => contextIds.Contains(item.ContextId)).ToList();
                        if (matchedContexts.Count > 0)
                        {
                            foreach (var matchedContext in matchedContexts)
                            {
                                //加入所有子节点
                                var subNodes = allcontexts.Where(item => item.QueryId.StartsWith(matchedContext.QueryId + ":"));
                                // Descendants are added before the matched node itself, and the
                                // Contains checks keep each id once, even when two matched
                                // ancestors share a descendant. Example: request [A] with
                                // A.QueryId "1", B "1:2", C "1:2:3" and D "10" gives B and C, then
                                // A. D is excluded because "10" does not start with "1:".
                                foreach (var subNode in subNodes)
                                {
                                    if (!relatedContextIds.Contains(subNode.ContextId))
                                    {
                                        relatedContextIds.Add(subNode.ContextId);
                                    }
                                }
                                //将匹配的节点加入
                                if (!relatedContextIds.Contains(matchedContext.ContextId))
                                {
                                    relatedContextIds.Add(matchedContext.ContextId);
                                }
                            }

                        }
                    }

                }
            }
            return relatedContextIds;
        }

        /// <summary>
        /// 根据customerId及精确到属性的contextId列表查出相关的所有contextids（包括下级contexts）
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="contextIds"></param>
        /// <returns></returns>
        public static List<Guid> GetRelatedContextIds(int customerId, Guid propertyId, List<Guid> contextIds)
        {
            List<Guid> relatedContextIds = new List<Guid>();
            // Same expansion as the category overload, but for one given property, so no property
            // list is fetched.
            var allcontexts = GetCachedPropertyContexts(customerId, propertyId);
            if (allcontexts != null)
            {
                List<Model.ExtendedPropertyContext> matchedContexts = allcontexts.Where(item => contextIds.Contains(item.ContextId)).ToList();
                if (matchedContexts.Count > 0)
                {
                    foreach (var matchedContext in matchedContexts)
                    {
                        //加入所有子节点
                        var subNodes = allcontexts.Where(item => item.QueryId.StartsWith(matchedContext.QueryId + ":"));
                        foreach (var subNode in subNodes)
                        {
                            if (!relatedContextIds.Contains(subNode.ContextId))
                            {
                                relatedContextIds.Add(subNode.ContextId);
                            }
                        }
                        //将匹配的节点加入
                        if (!relatedContextIds.Contains(matchedContext.ContextId))
                        {
                            relatedContextIds.Add(matchedContext.ContextId);
                        }
                    }

                }
            }
            return relatedContextIds;
        }


        #region 客观范畴专用

        public static string GetNameById(Guid professional)
        {
            var contextInfo = GetModelByCache(professional);
            // Uses the cached model. An unknown id or a null name gives an empty string; otherwise
            // the name is returned with surrounding whitespace removed.
            return contextInfo?.ContextName?.Trim() ?? string.Empty;
        }

        #endregion




    }
}
