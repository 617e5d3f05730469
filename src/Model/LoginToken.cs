/*
 * Holds a user's token id and the last time that was recorded for it.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 登录令牌（表 LoginToken，每个用户一个）
    /// </summary>
    public class LoginToken
    {
        public Guid TokenId { get; set; }
        public string UserID { get; set; }
        public DateTime LastTime { get; set; }
    }
}
