/*
 * Data access for custom property definitions. Single-row operations come from the base keyed on
 * PropertyId. Each search builds a Filter and passes it, with paging and OrderIndex ordering, to a
 * select over either the table or a subquery that adds the creator's name. Two static helpers
 * express which customers a property is related to or usable by, and ExtendedPropertyContext
 * reuses them for its own rows.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 自定义属性数据访问类
    /// </summary>
    public class ExtendedProperties : KeyedTable<Model.ExtendedProperties, Guid>, IExtendedProperties
    {
        /// <summary>
        /// The aliased subquery lets CreatorName be filtered like a column; the left join keeps
        /// properties whose creator has no People row.
        /// </summary>
        private const string WithCreatorName = "(select e.*, p.Name as CreatorName from ExtendedProperties e left join People p on p.Username = e.Creator) e";

        public ExtendedProperties() : base("PropertyId")
        {
        }

        /// <summary>
        /// RelatedCustomer is not nullable, and unlike the other pairs it goes through RelatedTo
        /// instead of a plain column match.
        /// </summary>
        public DataTable Search(Guid? PropertyId, bool IsSearchPropertyName, string PropertyName, bool IsSearchRelatedResource, string RelatedResource, bool IsSearchDeleteSign, int? DeleteSign, bool IsSearchCreator, string Creator, bool IsSearchCreateTime, DateTime? CreateTime, bool IsSearchUpdateTime, DateTime? UpdateTime, bool IsSearchSignificanceLevel, int? SignificanceLevel, bool IsSearchOrderIndex, int? OrderIndex, bool IsSearchAllowMulti, int? AllowMulti, bool IsSearchIsMandatory, int? IsMandatory, bool IsSearchRelatedCustomer, int RelatedCustomer, bool IsSearchCreateCustomer, int? CreateCustomer, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("PropertyId", PropertyId).Flag(IsSearchPropertyName, "PropertyName", PropertyName)
                .Flag(IsSearchRelatedResource, "RelatedResource", RelatedResource).Flag(IsSearchDeleteSign, "DeleteSign", DeleteSign)
                .Flag(IsSearchCreator, "Creator", Creator).Flag(IsSearchCreateTime, "CreateTime", CreateTime)
                .Flag(IsSearchUpdateTime, "UpdateTime", UpdateTime).Flag(IsSearchSignificanceLevel, "SignificanceLevel", SignificanceLevel)
                .Flag(IsSearchOrderIndex, "OrderIndex", OrderIndex).Flag(IsSearchAllowMulti, "AllowMulti", AllowMulti)
                .Flag(IsSearchIsMandatory, "IsMandatory", IsMandatory).Flag(IsSearchCreateCustomer, "CreateCustomer", CreateCustomer);
            if (IsSearchRelatedCustomer)
                RelatedTo(filter, RelatedCustomer);
            return Db.Select("ExtendedProperties", filter, pageInfo, "OrderIndex");
        }

        /// <summary>
        /// Lists the undeleted properties of the category that this customer may use; customerId -1
        /// lists them without any customer condition.
        /// </summary>
        public DataTable GetAvailableProperties(int customerId, string propertyName, string creatorId, string creatorName, int category, PageInfo pageInfo)
        {
            var filter = Listed(propertyName, creatorId, creatorName, category);
            return Db.Select(WithCreatorName, UsableBy(filter, customerId), pageInfo, "OrderIndex");
        }

        /// <summary>
        /// Limits the list to properties this customer created; -1 drops that condition, leaving
        /// every undeleted property of the category.
        /// </summary>
        public DataTable GetManageableProperties(int customerId, string propertyName, string creatorId, string creatorName, int category, PageInfo pageInfo)
        {
            var filter = Listed(propertyName, creatorId, creatorName, category);
            if (customerId != -1)
                filter.Eq("CreateCustomer", customerId);
            return Db.Select(WithCreatorName, filter, pageInfo, "OrderIndex");
        }

        /// <summary>
        /// 未删除、属于该资源类别（RelatedResource 为 | 分隔的类别列表），名称与创建人姓名模糊匹配（空串不过滤）
        /// </summary>
        private static Filter Listed(string propertyName, string creatorId, string creatorName, int category)
        {
            // Padding both sides with '|' lets the first and last entries match: for category 3,
            // '2|3' becomes '|2|3|' and matches '%|3|%', while '13' becomes '|13|' and does not.
            var filter = new Filter().Eq("DeleteSign", 0).Raw("'|' || RelatedResource || '|' like {0}", "%|" + category + "|%");
            if (!string.IsNullOrEmpty(propertyName))
                filter.Like("PropertyName", "%" + propertyName + "%");
            if (!string.IsNullOrEmpty(creatorId))
                filter.Eq("Creator", creatorId);
            if (!string.IsNullOrEmpty(creatorName))
                filter.Like("CreatorName", "%" + creatorName + "%");
            return filter;
        }

        /// <summary>
        /// RelatedCustomers 为 "-1"（全部客户）或含 |customerId|
        /// </summary>
        internal static Filter RelatedTo(Filter filter, int customerId)
        {
            // Unlike Listed, this condition leaves the column unpadded, so the ID must sit between
            // '|' characters inside the stored text: customer 5 matches '|5|7|'.
            return filter.Raw("RelatedCustomers = '-1' or RelatedCustomers like {0}", "%|" + customerId + "|%");
        }

        /// <summary>
        /// 客户可用：自己创建的，或平台创建（CreateCustomer &lt; 0）且关联到该客户的；customerId 为 -1 时不过滤
        /// </summary>
        internal static Filter UsableBy(Filter filter, int customerId)
        {
            if (customerId == -1)
                return filter;
            // For customer 5, this keeps rows with CreateCustomer 5, plus rows with a negative
            // CreateCustomer whose RelatedCustomers is '-1' or contains '|5|'.
            return filter.Raw("CreateCustomer = {0} or (CreateCustomer < 0 and (RelatedCustomers = '-1' or RelatedCustomers like {1}))", customerId, "%|" + customerId + "|%");
        }
    }
}
