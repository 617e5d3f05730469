namespace TortaVia.NetTrmp.Common.Model.PeopleLogin
{
    /// <summary>
    /// 账户绑定结果（0 成功，1-4 失败原因）
    /// </summary>
    public class AccountLinkBindingResult
    {
        /// <summary>
        /// An unset Result reads 0, which the summary calls success.
        /// </summary>
        public int Result { get; set; }
        public string Describe { get; set; }
    }
}
