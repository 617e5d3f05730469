/*
 * Pairs a group Guid with a string user ID in one relation row, and every field except RelationId
 * may be null.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.UserGroup
{
    /// <summary>
    /// 用户组用户关系
    /// </summary>
    public class GroupUser
    {
        public Guid RelationId { get; set; }
        public Guid? GroupId { get; set; }
        public string UserId { get; set; }
        public string Creator { get; set; }
        public DateTime? CreateTime { get; set; }
        public int? DeleteSign { get; set; }
    }
}
