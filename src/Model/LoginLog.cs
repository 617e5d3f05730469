/*
 * Holds one login record; LoginTime and LogoutTime are strings, so any parsing or formatting of
 * the dates is left to callers.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 登录日志（表 LoginLog）
    /// </summary>
    public class LoginLog
    {
        public Guid Auto_ID { get; set; }
        public string Username { get; set; }
        public int SystemCode { get; set; }
        public string LoginTime { get; set; }
        public string User_IP { get; set; }
        public string LogoutTime { get; set; }
    }
}
