/*
 * Declares storage for red packet payment records keyed by Guid and linked to an application by
 * AppId, with typed-array and DataTable searches over the same filters.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.RedPocket
{
    /// <summary>
    /// 红包发放记录数据访问
    /// </summary>
    public interface IPocketRecord
    {
        bool Exists(Guid Id);
        bool Add(Model.RedPocket.PocketRecord model);
        bool Update(Model.RedPocket.PocketRecord model);
        bool Delete(Guid Id);
        /// <summary>
        /// payFundOrderId and AddTime carry IsSearch flags; payDate and outBizNo do not.
        /// </summary>
        T[] Search<T>(Guid? Id, Guid? AppId, DateTime? payDate, string outBizNo, bool IsSearchpayFundOrderId, string payFundOrderId, string Username, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo) where T : Model.RedPocket.PocketRecord, new();
        DataTable GetList(Guid? Id, Guid? AppId, DateTime? payDate, string outBizNo, bool IsSearchpayFundOrderId, string payFundOrderId, string Username, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo);
    }
}
