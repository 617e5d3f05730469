/*
 * Contract for links between resources and the values of their custom properties, keyed by
 * RelationId. GetRelatedContext reads the values linked for one property on one resource.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 资源与属性取值关联数据访问接口
    /// </summary>
    public interface IResourcePropertyContextRelation
    {
        bool Exists(Guid RelationId);
        bool Add(Model.ResourcePropertyContextRelation model);
        bool Update(Model.ResourcePropertyContextRelation model);
        bool Delete(Guid RelationId);
        DataTable Search(Guid? RelationId, bool IsSearchResourceCategory, int? ResourceCategory, bool IsSearchResourceId, Guid? ResourceId, bool IsSearchPropertyContext, Guid? PropertyContext, bool IsSearchPropertyId, Guid? PropertyId, bool IsSearchCreator, string Creator, bool IsSearchCreateTime, DateTime? CreateTime, bool IsSearchUpdateTime, DateTime? UpdateTime, bool IsSearchDeleteSign, int? DeleteSign, PageInfo pageInfo);
        DataTable GetRelatedContext(Guid propertyId, Guid resourceId);
        /// <summary>
        /// Takes a map from property ID to the list of chosen value IDs, plus the resource, its int
        /// category and the acting user. It returns nothing.
        /// </summary>
        void SaveRelation(Guid resourceId, int resourceCategory, Dictionary<Guid, List<Guid>> relatedPropertyContext, string userId);
    }
}
