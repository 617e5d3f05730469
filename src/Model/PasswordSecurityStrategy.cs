/*
 * Holds one password policy row; DirectShare is nullable, so a policy does not have to link to a
 * share.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 密码安全策略（表 PasswordSecurityStrategy，主键 StrategyId）
    /// </summary>
    public class PasswordSecurityStrategy
    {
        public Guid StrategyId { get; set; }
        public string StrategyTitle { get; set; }
        public int StrategyPriority { get; set; }
        public Guid? DirectShare { get; set; }
        public int? PwdValidDays { get; set; }
        /// <summary>
        /// PwdValidDays and PwdCharCategories are nullable, while PwdCharCategoryCount and
        /// PwdLength always hold a number.
        /// </summary>
        public int? PwdCharCategories { get; set; }
        public int PwdCharCategoryCount { get; set; }
        public int PwdLength { get; set; }
        public DateTime CreateTime { get; set; }
        public string Creator { get; set; }
        public int DelSign { get; set; }
    }
}
