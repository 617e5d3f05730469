/*
 * Plain properties for the rows the JobLevelUser data class writes; DeleteSign is nullable, and
 * that class's queries count a null as 0.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.JobLevel
{
    /// <summary>
    /// 岗位用户关系
    /// </summary>
    public class JobLevelUser
    {
        public Guid RelationId { get; set; }
        public Guid JobLevelId { get; set; }
        public string UserId { get; set; }
        public string Creator { get; set; }
        public DateTime? CreateTime { get; set; }
        public int? DeleteSign { get; set; }
    }
}
