/*
 * Plain settable properties for one account link row; LinkId is a non-nullable Guid, and Photo is
 * the only value-type field that may be null.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.PeopleLogin
{
    /// <summary>
    /// 第三方账户与用户的绑定
    /// </summary>
    public class AccountLink
    {
        public Guid LinkId { get; set; }
        public string Username { get; set; }
        public string LinkType { get; set; }
        public string TypeFrom { get; set; }
        public string AccountId { get; set; }
        public string NickName { get; set; }
        public Guid? Photo { get; set; }
    }
}
