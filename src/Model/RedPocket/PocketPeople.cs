/*
 * A plain data class for one PocketPeople row tied to an AppId; Integral and Price are decimals,
 * and State, OrderIndex and DeleteSign are non-nullable ints that read 0 when unset.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.RedPocket
{
    /// <summary>
    /// 红包活动指定人员（表 PocketPeople）
    /// </summary>
    public class PocketPeople
    {
        public Guid Id { get; set; }
        public Guid AppId { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public string Company { get; set; }
        public decimal Integral { get; set; }
        public decimal Price { get; set; }
        public int State { get; set; }
        public int OrderIndex { get; set; }
        public string Decription { get; set; }
        public int DeleteSign { get; set; }
        public DateTime AddTime { get; set; }
        public string Creator { get; set; }
    }
}
