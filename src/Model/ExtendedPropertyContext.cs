/*
 * Holds one node of a custom property's value tree; PropertyId names its property and
 * ParentContext names its parent node.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 自定义属性的取值，按树组织（表 ExtendedPropertyContext，主键 ContextId）；QueryId 为冒号分隔的层级路径
    /// </summary>
    public class ExtendedPropertyContext
    {
        public Guid ContextId { get; set; }
        public string ContextName { get; set; }
        public Guid PropertyId { get; set; }
        public Guid ParentContext { get; set; }
        public int OrderIndex { get; set; }
        /// <summary>
        /// QueryId holds the path again as text, so moving a node to a new parent means its QueryId
        /// must be rewritten as well.
        /// </summary>
        public string QueryId { get; set; }
        public Guid DirectShare { get; set; }
        public string Creator { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        public int DeleteSign { get; set; }
        public string RelatedCustomers { get; set; }
        public int CreateCustomer { get; set; }
    }
}
