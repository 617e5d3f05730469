/*
 * Holds one job level; every field except ID is nullable or a reference type, so unset values stay
 * null.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.JobLevel
{
    /// <summary>
    /// 岗位
    /// </summary>
    public class JobLevel
    {
        public Guid ID { get; set; }
        public string LevelName { get; set; }
        public int? IsActive { get; set; }
        public string CompanyId { get; set; }
        public string Creator { get; set; }
        public DateTime? CreateTime { get; set; }
        public int? DeleteSign { get; set; }
    }
}
