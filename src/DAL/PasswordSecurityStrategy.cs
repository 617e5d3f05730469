/*
 * Data access for password security strategies, keyed on StrategyId through the KeyedTable base.
 * Search filters on strategy fields and returns typed rows. GeAppropriateStrategies returns the
 * undeleted strategies whose DirectShare condition holds for a given user and company, ordered so
 * the first element has the lowest StrategyPriority.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 密码安全策略数据访问类
    /// </summary>
    public class PasswordSecurityStrategy : KeyedTable<Model.PasswordSecurityStrategy, Guid>, IPasswordSecurityStrategy
    {
        public PasswordSecurityStrategy() : base("StrategyId")
        {
        }

        public List<T> Search<T>(Guid? StrategyId, bool IsSearchStrategyTitle, string StrategyTitle, bool IsSearchDirectShare, Guid? DirectShare, int? PwdValidDays, bool IsSearchPwdCharCategories, int? PwdCharCategories, int? PwdCharCategoryCount, int? PwdLength, DateTime? CreateTime, bool IsSearchCreator, string Creator, int? DelSign, PageInfo pageInfo) where T : Model.PasswordSecurityStrategy, new()
        {
            // StrategyTitle reaches Like only when IsSearchStrategyTitle is set; otherwise null is
            // passed in its place.
            var filter = new Filter().Eq("StrategyId", StrategyId).Like("StrategyTitle", IsSearchStrategyTitle ? StrategyTitle : null)
                .Flag(IsSearchDirectShare, "DirectShare", DirectShare).Eq("PwdValidDays", PwdValidDays)
                .Flag(IsSearchPwdCharCategories, "PwdCharCategories", PwdCharCategories).Eq("PwdCharCategoryCount", PwdCharCategoryCount)
                .Eq("PwdLength", PwdLength).Eq("CreateTime", CreateTime).Flag(IsSearchCreator, "Creator", Creator).Eq("DelSign", DelSign);
            return Db.Search<T>("PasswordSecurityStrategy", filter, pageInfo);
        }

        /// <summary>
        /// 未删除且定向共享包含该用户的策略，StrategyPriority 小者在前
        /// </summary>
        public List<T> GeAppropriateStrategies<T>(string userId, string userCompany) where T : Model.PasswordSecurityStrategy, new()
        {
            // DirectShare.InShare builds the condition on s.DirectShare from the @p0 user and @p1
            // company, which are bound below in that order. Strategies with equal StrategyPriority
            // are ordered newest CreateTime first.
            var sql = "select * from PasswordSecurityStrategy s where DelSign = 0 and " + DAL.DirectShare.InShare("s.DirectShare", "@p0", "@p1", "null")
                + " order by StrategyPriority, CreateTime desc";
            return Db.ToList<T>(Db.Query(sql, userId, userCompany));
        }
    }
}
