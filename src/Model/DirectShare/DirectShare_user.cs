/*
 * Links a direct share, by ID, to one user by Username.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.DirectShare
{
    /// <summary>
    /// 定向共享的用户（表 DirectShare_user）
    /// </summary>
    public class DirectShare_user
    {
        public Guid ID { get; set; }
        public string Username { get; set; }
    }
}
