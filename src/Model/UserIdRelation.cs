/*
 * Plain settable properties pairing a string Username with an int UserId and an int DelSign.
 */
namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 帐户与数字用户ID的对应（表 UserIdRelation，主键 Username）
    /// </summary>
    public class UserIdRelation
    {
        public string Username { get; set; }
        public int UserId { get; set; }
        public int DelSign { get; set; }
    }
}
