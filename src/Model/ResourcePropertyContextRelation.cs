/*
 * Plain settable properties linking a resource to a property value; ResourceId, PropertyContext
 * and PropertyId are Guids, and CreateTime and UpdateTime are DateTimes, so none of them can be
 * null.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 资源与自定义属性取值的关联（表 ResourcePropertyContextRelation，主键 RelationId）
    /// </summary>
    public class ResourcePropertyContextRelation
    {
        public Guid RelationId { get; set; }
        public int ResourceCategory { get; set; }
        public Guid ResourceId { get; set; }
        public Guid PropertyContext { get; set; }
        public Guid PropertyId { get; set; }
        public string Creator { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        public int DeleteSign { get; set; }
    }
}
