/*
 * Holds one custom property definition row; the delimited RelatedResource and RelatedCustomers
 * strings are stored raw, and nothing here splits or matches them.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 自定义属性定义（表 ExtendedProperties，主键 PropertyId）；RelatedResource 为 |类别|类别| 形式的资源类别列表，RelatedCustomers 为 "-1"（全部客户）或 |客户Id| 列表
    /// </summary>
    public class ExtendedProperties
    {
        public Guid PropertyId { get; set; }
        public string PropertyName { get; set; }
        public string RelatedResource { get; set; }
        public int DeleteSign { get; set; }
        public string Creator { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        public int SignificanceLevel { get; set; }
        public int OrderIndex { get; set; }
        /// <summary>
        /// AllowMulti and IsMandatory are ints rather than bools, so callers compare them against
        /// integer values.
        /// </summary>
        public int AllowMulti { get; set; }
        public int IsMandatory { get; set; }
        public string RelatedCustomers { get; set; }
        public int CreateCustomer { get; set; }
    }
}
