/*
 * Links a direct share, by ID, to one person type by MSId.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.DirectShare
{
    /// <summary>
    /// 定向共享的人员类型（表 DirectShare_MSType）
    /// </summary>
    public class DirectShare_MSType
    {
        public Guid ID { get; set; }
        public Guid MSId { get; set; }
    }
}
