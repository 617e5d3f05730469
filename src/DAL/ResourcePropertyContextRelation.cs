/*
 * Links resources to chosen values of extended properties through rows that hold a ResourceId, a
 * PropertyId and the chosen value's id in PropertyContext. Search pages the raw link rows.
 * GetRelatedContext joins to ExtendedPropertyContext and returns the value rows themselves.
 * SaveRelation rewrites all of a resource's links at once from a dictionary of properties to value
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 资源与属性取值关联数据访问类
    /// </summary>
    public class ResourcePropertyContextRelation : KeyedTable<Model.ResourcePropertyContextRelation, Guid>, IResourcePropertyContextRelation
    {
        public ResourcePropertyContextRelation() : base("RelationId")
        {
        }

        public DataTable Search(Guid? RelationId, bool IsSearchResourceCategory, int? ResourceCategory, bool IsSearchResourceId, Guid? ResourceId, bool IsSearchPropertyContext, Guid? PropertyContext, bool IsSearchPropertyId, Guid? PropertyId, bool IsSearchCreator, string Creator, bool IsSearchCreateTime, DateTime? CreateTime, bool IsSearchUpdateTime, DateTime? UpdateTime, bool IsSearchDeleteSign, int? DeleteSign, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("RelationId", RelationId).Flag(IsSearchResourceCategory, "ResourceCategory", ResourceCategory)
                .Flag(IsSearchResourceId, "ResourceId", ResourceId).Flag(IsSearchPropertyContext, "PropertyContext", PropertyContext)
                .Flag(IsSearchPropertyId, "PropertyId", PropertyId).Flag(IsSearchCreator, "Creator", Creator)
                .Flag(IsSearchCreateTime, "CreateTime", CreateTime).Flag(IsSearchUpdateTime, "UpdateTime", UpdateTime)
                .Flag(IsSearchDeleteSign, "DeleteSign", DeleteSign);
            // Oldest CreateTime first.
            return Db.Select("ResourcePropertyContextRelation", filter, pageInfo, "CreateTime");
        }

        /// <summary>
        /// 资源在该属性下关联的取值（取值表的行）
        /// </summary>
        public DataTable GetRelatedContext(Guid propertyId, Guid resourceId)
        {
            // Only links with DeleteSign exactly 0 count; a null DeleteSign also fails the = 0
            // test, so those links are skipped too. The values come back in their own OrderIndex
            // order.
            return Db.Query(@"select c.* from ExtendedPropertyContext c
                join ResourcePropertyContextRelation r on r.PropertyContext = c.ContextId
                where r.PropertyId = @p0 and r.ResourceId = @p1 and r.DeleteSign = 0 order by c.OrderIndex", propertyId, resourceId);
        }

        /// <summary>
        /// 以 属性 → 取值列表 替换资源的全部关联（一条语句内先删后插）
        /// </summary>
        public void SaveRelation(Guid resourceId, int resourceCategory, Dictionary<Guid, List<Guid>> relatedPropertyContext, string userId)
        {
            // Flattens the dictionary into (property, value) pairs: {A: [x, y], B: [z]} becomes
            // (A,x), (A,y), (B,z). A property with an empty list adds no pair.
            var pairs = relatedPropertyContext.SelectMany(p => p.Value.Select(c => (Property: p.Key, Context: c))).ToList();
            // The delete sits in a data-modifying CTE, which PostgreSQL runs even though nothing
            // reads it; the insert does not see the removed rows, and both take effect together.
            // The two arrays are unnested side by side, so element i of each forms one row; they
            // come from the same pairs list and so keep equal length and order. All links of the
            // resource go, including those of properties missing from the dictionary, and an empty
            // dictionary leaves it with none. Each new row gets a fresh UUID, DeleteSign 0 and one
            // timestamp for both CreateTime and UpdateTime.
            Db.Execute(@"with removed as (delete from ResourcePropertyContextRelation where ResourceId = @p0)
                insert into ResourcePropertyContextRelation (RelationId, ResourceCategory, ResourceId, PropertyContext, PropertyId, Creator, CreateTime, UpdateTime, DeleteSign)
                select gen_random_uuid(), @p1, @p0, t.c, t.p, @p2, @p3, @p3, 0 from unnest(@p4, @p5) as t(p, c)",
                resourceId, resourceCategory, userId, DateTime.Now,
                pairs.Select(p => p.Property).ToArray(), pairs.Select(p => p.Context).ToArray());
        }
    }
}
