/*
 * Holds one user group keyed by a Guid. IsActive, CreateTime and DeleteSign are nullable, so each
 * may be absent from a loaded row.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.UserGroup
{
    /// <summary>
    /// 用户组
    /// </summary>
    public class UserGroup
    {
        public Guid GroupId { get; set; }
        public string GroupName { get; set; }
        public int? IsActive { get; set; }
        public string CompanyId { get; set; }
        public string Creator { get; set; }
        public DateTime? CreateTime { get; set; }
        public int? DeleteSign { get; set; }
    }
}
