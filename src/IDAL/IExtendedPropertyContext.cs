/*
 * Contract for the values a custom property can take. Values form a tree through ParentContext and
 * keep an order index within their parent. Add can assign that index automatically, Move shifts a
 * value from one index to another, and GetSubContext reads the children of a parent for one
 * customer and property.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 自定义属性取值数据访问接口
    /// </summary>
    public interface IExtendedPropertyContext
    {
        bool Exists(Guid ContextId);
        bool Add(Model.ExtendedPropertyContext model);
        bool Add(Model.ExtendedPropertyContext model, bool bAutoSetOrderIndex);
        bool Update(Model.ExtendedPropertyContext model);
        bool Delete(Guid ContextId);
        /// <summary>
        /// As in the property search, RelatedCustomer is a non-nullable int. The current user and
        /// company IDs come last, after pageInfo.
        /// </summary>
        DataTable Search(Guid? ContextId, bool IsSearchContextName, string ContextName, bool IsSearchPropertyId, Guid? PropertyId, bool IsSearchParentContext, Guid? ParentContext, bool IsSearchOrderIndex, int? OrderIndex, bool IsSearchQueryId, string QueryId, bool IsSearchDirectShare, Guid? DirectShare, bool IsSearchCreator, string Creator, bool IsSearchCreateTime, DateTime? CreateTime, bool IsSearchUpdateTime, DateTime? UpdateTime, bool IsSearchDeleteSign, int? DeleteSign, bool IsSearchRelatedCustomer, int RelatedCustomer, bool IsSearchCreateCustomer, int? CreateCustomer, PageInfo pageInfo, string sCurUserID, string sCurCompanyID);
        DataTable GetSubContext(int customerId, Guid propertyId, Guid parentId);
        bool Move(Guid propertyId, Guid contextId, int idxSource, int idxTarget);
    }
}
