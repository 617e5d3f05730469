/*
 * Plain settable properties for one payout record per AppId and Username; PayDate and AddTime are
 * non-nullable DateTimes that read DateTime.MinValue when unset.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.RedPocket
{
    /// <summary>
    /// 红包发放记录（表 PocketRecord）
    /// </summary>
    public class PocketRecord
    {
        public Guid Id { get; set; }
        public Guid AppId { get; set; }
        public string Username { get; set; }
        public DateTime PayDate { get; set; }
        public string OutBizNo { get; set; }
        public string PayFundOrderId { get; set; }
        public int DeleteSign { get; set; }
        public DateTime AddTime { get; set; }
        public string Creator { get; set; }
    }
}
