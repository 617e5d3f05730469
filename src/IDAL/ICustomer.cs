/*
 * Contract for customer records keyed by int IDs. Add returns an int rather than the bool that the
 * other write methods return. GetMaxId exposes the largest stored ID. Search has IsSearch flags
 * only for the token, name, company ID and company name filters.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 客户数据访问接口
    /// </summary>
    public interface ICustomer
    {
        int GetMaxId();
        bool Exists(int CustomerId);
        int Add(Model.Customer model);
        bool Update(Model.Customer model);
        bool Delete(int CustomerId);
        List<T> Search<T>(int? CustomerId, bool IsSearchCustomerToken, string CustomerToken, bool IsSearchCustomerName, string CustomerName, Guid? CustomerAppLogo, string CustomerAppName, string CustomerCopyRight, string CustomerAppVersion, int? IsSupportGoods, int? IsSupportExposure, bool IsSearchCompanyId, string CompanyId, bool IsSearchCompanyName, string CompanyName, PageInfo pageInfo) where T : Model.Customer, new();
    }
}
