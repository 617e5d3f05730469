/*
 * Accesses the Customer table keyed by CustomerId, where the caller chooses new ids from GetMaxId.
 * The search combines optional equality filters with flag-controlled ones and an optional match on
 * the owning company's name.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 客户数据访问类
    /// </summary>
    public class Customer : ICustomer
    {
        public int GetMaxId()
        {
            // coalesce gives 0 on an empty table, so GetMaxId() + 1 yields 1 for the first
            // customer.
            return Convert.ToInt32(Db.Scalar("select coalesce(max(CustomerId), 0) from Customer"));
        }

        public bool Exists(int CustomerId)
        {
            return Db.Exists("select 1 from Customer where CustomerId = @p0", CustomerId);
        }

        /// <summary>
        /// 插入一行（CustomerId 由调用方给出，如 GetMaxId() + 1），返回插入的行数
        /// </summary>
        public int Add(Model.Customer model)
        {
            // Converts Db.Insert's bool into a row count of 1 or 0.
            return Db.Insert("Customer", model) ? 1 : 0;
        }

        public bool Update(Model.Customer model)
        {
            return Db.Update("Customer", model, "CustomerId");
        }

        public bool Delete(int CustomerId)
        {
            return Db.Delete("Customer", new Filter().Eq("CustomerId", CustomerId));
        }

        public List<T> Search<T>(int? CustomerId, bool IsSearchCustomerToken, string CustomerToken, bool IsSearchCustomerName, string CustomerName, Guid? CustomerAppLogo, string CustomerAppName, string CustomerCopyRight, string CustomerAppVersion, int? IsSupportGoods, int? IsSupportExposure, bool IsSearchCompanyId, string CompanyId, bool IsSearchCompanyName, string CompanyName, PageInfo pageInfo) where T : Model.Customer, new()
        {
            // The customer name goes through Like only when its flag is set, so the caller
            // supplies any % wildcards, and a null name adds no condition. The company-id flag
            // tests the CustomerCompanyId column.
            var filter = new Filter().Eq("CustomerId", CustomerId).Flag(IsSearchCustomerToken, "CustomerToken", CustomerToken)
                .Like("CustomerName", IsSearchCustomerName ? CustomerName : null).Eq("CustomerAppLogo", CustomerAppLogo)
                .Eq("CustomerAppName", CustomerAppName).Eq("CustomerCopyRight", CustomerCopyRight).Eq("CustomerAppVersion", CustomerAppVersion)
                .Eq("IsSupportGoods", IsSupportGoods).Eq("IsSupportExposure", IsSupportExposure)
                .Flag(IsSearchCompanyId, "CustomerCompanyId", CompanyId);
            // An exact match on Company.Name through a subquery; a null CompanyName binds NULL,
            // and "Name = NULL" matches no company, so no customers are returned.
            if (IsSearchCompanyName)
                filter.Raw("CustomerCompanyId in (select ID from Company where Name = {0})", CompanyName);
            return Db.Search<T>("Customer", filter, pageInfo, "CustomerId");
        }
    }
}
