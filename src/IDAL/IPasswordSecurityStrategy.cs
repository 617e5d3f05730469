/*
 * Contract for password security strategies keyed by StrategyId. Each strategy carries a title, a
 * linked directed share, password validity days, character categories with a required category
 * count, and a length.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 密码安全策略数据访问接口
    /// </summary>
    public interface IPasswordSecurityStrategy
    {
        bool Exists(Guid StrategyId);
        bool Add(Model.PasswordSecurityStrategy model);
        bool Update(Model.PasswordSecurityStrategy model);
        bool Delete(Guid StrategyId);
        List<T> Search<T>(Guid? StrategyId, bool IsSearchStrategyTitle, string StrategyTitle, bool IsSearchDirectShare, Guid? DirectShare, int? PwdValidDays, bool IsSearchPwdCharCategories, int? PwdCharCategories, int? PwdCharCategoryCount, int? PwdLength, DateTime? CreateTime, bool IsSearchCreator, string Creator, int? DelSign, PageInfo pageInfo) where T : Model.PasswordSecurityStrategy, new();
        /// <summary>
        /// Takes a user ID and that user's company and returns the matching strategies as a typed
        /// list.
        /// </summary>
        List<T> GeAppropriateStrategies<T>(string userId, string userCompany) where T : Model.PasswordSecurityStrategy, new();
    }
}
