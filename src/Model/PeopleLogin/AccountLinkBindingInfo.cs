/*
 * Carries binding details as five string properties with no logic, and without the LinkId and
 * Photo that AccountLink has.
 */
namespace TortaVia.NetTrmp.Common.Model.PeopleLogin
{
    /// <summary>
    /// 账户绑定信息
    /// </summary>
    public class AccountLinkBindingInfo
    {
        public string LinkType { get; set; }
        public string AccountId { get; set; }
        public string Username { get; set; }
        public string NickName { get; set; }
        public string TypeFrom { get; set; }
    }
}
