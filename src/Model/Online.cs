/*
 * Holds one online user row; LoginTime is a string while LastTime is a DateTime, so the two are
 * handled differently.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 在线人员（表 Online）
    /// </summary>
    public class Online
    {
        public string ID { get; set; }
        public string Username { get; set; }
        public int SystemCode { get; set; }
        public string LoginTime { get; set; }
        public string User_IP { get; set; }
        public string Actions { get; set; }
        public int ActionCategory { get; set; }
        public DateTime LastTime { get; set; }
    }
}
