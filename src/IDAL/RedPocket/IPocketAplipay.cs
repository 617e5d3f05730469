/*
 * Declares storage for Alipay bindings keyed by Username rather than a Guid, with typed-array and
 * DataTable searches that share one filter list.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.RedPocket
{
    /// <summary>
    /// 支付宝绑定数据访问
    /// </summary>
    public interface IPocketAplipay
    {
        /// <summary>
        /// Exists and Delete both take the Username key.
        /// </summary>
        bool Exists(string Username);
        bool Add(Model.RedPocket.PocketAplipay model);
        bool Update(Model.RedPocket.PocketAplipay model);
        bool Delete(string Username);
        /// <summary>
        /// Only AddTime, Name and AplipayAccount carry IsSearch flags.
        /// </summary>
        T[] Search<T>(int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, string Username, bool IsSearchName, string Name, bool IsSearchAplipayAccount, string AplipayAccount, PageInfo pageInfo) where T : Model.RedPocket.PocketAplipay, new();
        DataTable GetList(int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, string Username, bool IsSearchName, string Name, bool IsSearchAplipayAccount, string AplipayAccount, PageInfo pageInfo);
    }
}
