/*
 * Holds one red-packet activity application as settable properties. StartTime and EndTime are
 * required DateTime values, while PeopleStartTime and PeopleEndTime are nullable and may be
 * absent.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.RedPocket
{
    /// <summary>
    /// 红包活动申请（表 PocketApplication）
    /// </summary>
    public class PocketApplication
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string ApplyUsername { get; set; }
        public string ApplyName { get; set; }
        public string Company { get; set; }
        public string Reason { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public DateTime? PeopleStartTime { get; set; }
        public DateTime? PeopleEndTime { get; set; }
        public int IsRelateActivity { get; set; }
        /// <summary>
        /// isPass is nullable, unlike the other int flags here, so a missing value can be told
        /// apart from zero.
        /// </summary>
        public int? isPass { get; set; }
        public int DeleteSign { get; set; }
        public DateTime AddTime { get; set; }
        public string Creator { get; set; }
    }
}
