/*
 * Data access for the values of custom properties. Values form a tree through ParentContext and
 * are ordered per property by OrderIndex. Besides insert, update and delete, the class can append
 * a value after the existing ones. It also lists one level of children visible to a customer,
 * using the filter helpers of ExtendedProperties. A value is reordered with a single set-based
 * update.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 自定义属性取值（树）数据访问类
    /// </summary>
    public class ExtendedPropertyContext : IExtendedPropertyContext
    {
        public bool Exists(Guid ContextId)
        {
            return Db.Exists("select 1 from ExtendedPropertyContext where ContextId = @p0", ContextId);
        }

        public bool Add(Model.ExtendedPropertyContext model)
        {
            return Db.Insert("ExtendedPropertyContext", model);
        }

        /// <summary>
        /// bAutoSetOrderIndex 为 true 时排在该属性已有取值之后
        /// </summary>
        public bool Add(Model.ExtendedPropertyContext model, bool bAutoSetOrderIndex)
        {
            // The sequence runs per property, not per parent: with indexes 0, 1 and 4 the new
            // value gets 5, and a property with no values starts at 0.
            if (bAutoSetOrderIndex)
                model.OrderIndex = (int)Db.Scalar("select coalesce(max(OrderIndex) + 1, 0) from ExtendedPropertyContext where PropertyId = @p0", model.PropertyId);
            return Add(model);
        }

        public bool Update(Model.ExtendedPropertyContext model)
        {
            return Db.Update("ExtendedPropertyContext", model, "ContextId");
        }

        public bool Delete(Guid ContextId)
        {
            return Db.Execute("delete from ExtendedPropertyContext where ContextId = @p0", ContextId) > 0;
        }

        public DataTable Search(Guid? ContextId, bool IsSearchContextName, string ContextName, bool IsSearchPropertyId, Guid? PropertyId, bool IsSearchParentContext, Guid? ParentContext, bool IsSearchOrderIndex, int? OrderIndex, bool IsSearchQueryId, string QueryId, bool IsSearchDirectShare, Guid? DirectShare, bool IsSearchCreator, string Creator, bool IsSearchCreateTime, DateTime? CreateTime, bool IsSearchUpdateTime, DateTime? UpdateTime, bool IsSearchDeleteSign, int? DeleteSign, bool IsSearchRelatedCustomer, int RelatedCustomer, bool IsSearchCreateCustomer, int? CreateCustomer, PageInfo pageInfo, string sCurUserID, string sCurCompanyID)
        {
            var filter = new Filter().Eq("ContextId", ContextId).Flag(IsSearchContextName, "ContextName", ContextName)
                .Flag(IsSearchPropertyId, "PropertyId", PropertyId).Flag(IsSearchParentContext, "ParentContext", ParentContext)
                .Flag(IsSearchOrderIndex, "OrderIndex", OrderIndex).Flag(IsSearchDirectShare, "DirectShare", DirectShare)
                .Flag(IsSearchCreator, "Creator", Creator).Flag(IsSearchCreateTime, "CreateTime", CreateTime)
                .Flag(IsSearchUpdateTime, "UpdateTime", UpdateTime).Flag(IsSearchDeleteSign, "DeleteSign", DeleteSign)
                .Flag(IsSearchCreateCustomer, "CreateCustomer", CreateCustomer);
            // QueryId is used as the pattern exactly as given, so the caller supplies any
            // wildcards.
            if (IsSearchQueryId)
                filter.Like("QueryId", QueryId);
            // Applies the same customer-list condition that property definitions use.
            if (IsSearchRelatedCustomer)
                ExtendedProperties.RelatedTo(filter, RelatedCustomer);
            return Db.Select("ExtendedPropertyContext", filter, pageInfo, "OrderIndex");
        }

        public DataTable GetSubContext(int customerId, Guid propertyId, Guid parentId)
        {
            // One level only: the direct, undeleted children of parentId within the property,
            // returned unpaged.
            var filter = new Filter().Eq("PropertyId", propertyId).Eq("ParentContext", parentId).Eq("DeleteSign", 0);
            return Db.Select("ExtendedPropertyContext", ExtendedProperties.UsableBy(filter, customerId), null, "OrderIndex");
        }

        /// <summary>
        /// 把取值从 idxSource 移到 idxTarget，其间的取值依次让位
        /// </summary>
        public bool Move(Guid propertyId, Guid contextId, int idxSource, int idxTarget)
        {
            // Moving from 1 to 4 gives the value index 4 and turns indexes 2..4 into 1..3; moving
            // from 4 to 1 turns 1..3 into 2..4. The range covers every value of the property,
            // whatever its parent, and idxSource must be the value's current index.
            return Db.Execute(@"update ExtendedPropertyContext
                set OrderIndex = case when ContextId = @p1 then @p3 when @p2 < @p3 then OrderIndex - 1 else OrderIndex + 1 end
                where PropertyId = @p0 and (ContextId = @p1 or OrderIndex between least(@p2, @p3) and greatest(@p2, @p3))",
                propertyId, contextId, idxSource, idxTarget) > 0;
        }
    }
}
