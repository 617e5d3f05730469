/*
 * Plain settable properties linking an AppId to an ActivityId with an int ActivityType; PeriodId
 * and PeriodNum are the only nullable fields, so a link may carry no period.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.RedPocket
{
    /// <summary>
    /// 红包活动关联的活动（表 PocketRelateActivity）
    /// </summary>
    public class PocketRelateActivity
    {
        public Guid RelationId { get; set; }
        public Guid AppId { get; set; }
        public Guid ActivityId { get; set; }
        public int ActivityType { get; set; }
        public Guid? PeriodId { get; set; }
        public int? PeriodNum { get; set; }
        public int DeleteSign { get; set; }
        public DateTime AddTime { get; set; }
        public string Creator { get; set; }
    }
}
