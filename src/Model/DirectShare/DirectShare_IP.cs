/*
 * Holds one IP range of a direct share; ID links it to its DirectShare row.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.DirectShare
{
    /// <summary>
    /// 定向共享的IP段（表 DirectShare_IP，主键 SelfID）
    /// </summary>
    public class DirectShare_IP
    {
        public Guid SelfID { get; set; }
        public Guid ID { get; set; }
        public string IP_Start { get; set; }
        public string IP_End { get; set; }
        /// <summary>
        /// The text and long forms sit side by side; nothing here keeps them in step.
        /// </summary>
        public long IP_nStart { get; set; }
        public long IP_nEnd { get; set; }
    }
}
