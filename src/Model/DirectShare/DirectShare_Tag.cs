/*
 * Links a direct share, by ID, to one tag by TagId.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.DirectShare
{
    /// <summary>
    /// 定向共享的标签（表 DirectShare_Tag）
    /// </summary>
    public class DirectShare_Tag
    {
        public Guid ID { get; set; }
        public Guid TagId { get; set; }
    }
}
