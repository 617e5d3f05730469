/*
 * Plain settable properties for one account row keyed by the string Username; the class does no
 * encrypting, so AplipayAccount holds whatever value it is given.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.RedPocket
{
    /// <summary>
    /// 人员绑定的支付宝帐号（表 PocketAplipay，主键 Username，帐号加密存放）
    /// </summary>
    public class PocketAplipay
    {
        public string Username { get; set; }
        public string Name { get; set; }
        public string AplipayAccount { get; set; }
        public int DeleteSign { get; set; }
        public DateTime AddTime { get; set; }
        public string Creator { get; set; }
    }
}
