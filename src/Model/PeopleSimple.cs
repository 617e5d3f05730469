/*
 * Four string properties with no logic: a user's account and name, with the company id and its
 * name.
 */
namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 用户简要信息（帐户、姓名、机构）
    /// </summary>
    public class PeopleSimple
    {
        public string Username { get; set; }
        public string Realname { get; set; }
        public string CompanyId { get; set; }
        public string CompanyName { get; set; }
    }
}
