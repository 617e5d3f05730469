/*
 * Contract for custom property definitions keyed by PropertyId. Search pairs nearly every filter
 * with an IsSearch flag. GetAvailableProperties and GetManageableProperties share one parameter
 * list, filtering by customer, property name, creator and an int category, the form in which
 * ResourceCategory values are stored.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 自定义属性数据访问接口
    /// </summary>
    public interface IExtendedProperties
    {
        bool Exists(Guid PropertyId);
        bool Add(Model.ExtendedProperties model);
        bool Update(Model.ExtendedProperties model);
        bool Delete(Guid PropertyId);
        /// <summary>
        /// RelatedCustomer is a plain int, unlike the nullable filters around it, so a value must
        /// be passed even when IsSearchRelatedCustomer is false.
        /// </summary>
        DataTable Search(Guid? PropertyId, bool IsSearchPropertyName, string PropertyName, bool IsSearchRelatedResource, string RelatedResource, bool IsSearchDeleteSign, int? DeleteSign, bool IsSearchCreator, string Creator, bool IsSearchCreateTime, DateTime? CreateTime, bool IsSearchUpdateTime, DateTime? UpdateTime, bool IsSearchSignificanceLevel, int? SignificanceLevel, bool IsSearchOrderIndex, int? OrderIndex, bool IsSearchAllowMulti, int? AllowMulti, bool IsSearchIsMandatory, int? IsMandatory, bool IsSearchRelatedCustomer, int RelatedCustomer, bool IsSearchCreateCustomer, int? CreateCustomer, PageInfo pageInfo);
        DataTable GetAvailableProperties(int customerId, string propertyName, string creatorId, string creatorName, int category, PageInfo pageInfo);
        DataTable GetManageableProperties(int customerId, string propertyName, string creatorId, string creatorName, int category, PageInfo pageInfo);
    }
}
