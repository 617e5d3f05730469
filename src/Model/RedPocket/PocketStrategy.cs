/*
 * A plain data class for one amount level of an AppId; StartNum and EndNum are plain ints, and the
 * class sets no rule between them.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.RedPocket
{
    /// <summary>
    /// 红包金额档位（表 PocketStrategy）
    /// </summary>
    public class PocketStrategy
    {
        public Guid Id { get; set; }
        public Guid AppId { get; set; }
        public int StartNum { get; set; }
        public int EndNum { get; set; }
        public decimal Price { get; set; }
        public string PriceName { get; set; }
        public int DeleteSign { get; set; }
        public DateTime AddTime { get; set; }
        public string Creator { get; set; }
    }
}
