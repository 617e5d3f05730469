/*
 * Holds one password-change row as settable properties with no logic; RecordId, CreateTime and
 * DelSign are non-nullable.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 密码修改记录（表 PasswordModifyRecord，主键 RecordId）
    /// </summary>
    public class PasswordModifyRecord
    {
        public Guid RecordId { get; set; }
        public string UserId { get; set; }
        public string Creator { get; set; }
        public DateTime CreateTime { get; set; }
        public int DelSign { get; set; }
    }
}
