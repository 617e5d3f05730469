/*
 * Holds one saved advanced search row as plain properties, with no behavior.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 用户在某页面保存的高级搜索（表 AdvancedSearch，主键 Id）；Selections 为搜索规则的 JSON
    /// </summary>
    public class AdvancedSearch
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string RouteUrl { get; set; }
        public string RouteTitle { get; set; }
        public string FilterMode { get; set; }
        /// <summary>
        /// Stored as a raw string; nothing here parses or checks the JSON.
        /// </summary>
        public string Selections { get; set; }
        public string Creator { get; set; }
        public DateTime CreateTime { get; set; }
        public int DeleteSign { get; set; }
    }
}
