/*
 * Links a direct share, by ID, to one company by its code string.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.DirectShare
{
    /// <summary>
    /// 定向共享的单位（表 DirectShare_com）
    /// </summary>
    public class DirectShare_com
    {
        public Guid ID { get; set; }
        public string Company { get; set; }
    }
}
