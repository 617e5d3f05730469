/*
 * Links a direct share, by ID, to one role by its int RoleID.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.DirectShare
{
    /// <summary>
    /// 定向共享的角色（表 DirectShare_role）
    /// </summary>
    public class DirectShare_role
    {
        public Guid ID { get; set; }
        public int RoleID { get; set; }
    }
}
