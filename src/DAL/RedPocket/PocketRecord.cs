/*
 * Data access for the PocketRecord table, keyed by Id. GetList filters and pages the rows, and
 * Search maps the same rows to T.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 红包发放记录数据访问类
    /// </summary>
    public class PocketRecord : KeyedTable<Model.RedPocket.PocketRecord, Guid>, IPocketRecord
    {
        public PocketRecord() : base("Id")
        {
        }

        public T[] Search<T>(Guid? Id, Guid? AppId, DateTime? payDate, string outBizNo, bool IsSearchpayFundOrderId, string payFundOrderId, string Username, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo) where T : Model.RedPocket.PocketRecord, new()
        {
            // Delegates to GetList and converts its rows to T.
            return Db.ToList<T>(GetList(Id, AppId, payDate, outBizNo, IsSearchpayFundOrderId, payFundOrderId, Username, DeleteSign, IsSearchAddTime, AddTime, Creator, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? Id, Guid? AppId, DateTime? payDate, string outBizNo, bool IsSearchpayFundOrderId, string payFundOrderId, string Username, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo)
        {
            // Lowercase parameters map to capitalised columns: payDate to PayDate, outBizNo to
            // OutBizNo, payFundOrderId to PayFundOrderId. Only PayFundOrderId and AddTime need
            // their flags.
            var filter = new Filter().Eq("Id", Id).Eq("AppId", AppId).Eq("PayDate", payDate).Eq("OutBizNo", outBizNo)
                .Flag(IsSearchpayFundOrderId, "PayFundOrderId", payFundOrderId).Eq("Username", Username).Eq("DeleteSign", DeleteSign)
                .Flag(IsSearchAddTime, "AddTime", AddTime).Eq("Creator", Creator);
            // Newest AddTime first.
            return Db.Select("PocketRecord", filter, pageInfo, "AddTime desc");
        }
    }
}
