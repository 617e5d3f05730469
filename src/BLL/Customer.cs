/*
 * Manages customer records around one list of all customers, kept in the process-wide cache under
 * a single key. Lookups by ID or token search that in-memory list. Lookups by company climb the
 * company hierarchy through Company.GetParentCompanyID until a match is found, and lookups by
 * username first resolve the user's company through People. Add, Update and Delete write through
 * the data-access object and then remove the cached list, so the next read reloads it from Search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 公用业务逻辑类Customer 的摘要说明。
    /// </summary>
    public static class Customer
    {
        private static readonly ICustomer dal = DataAccess.CreatDalInstace<ICustomer>();
        /// <summary>
        /// Key for the cached list of all customers. Each write method below removes this entry
        /// after calling the data layer.
        /// </summary>
        private static readonly string cacheKey = "Cached-Tortavia-Customers";
        /// <summary>
        /// 获取customer表的最大ID.
        /// </summary>
        /// <returns></returns>
        public static int GetMaxId()
        {
            return dal.GetMaxId();
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(int CustomerId)
        {
            return dal.Exists(CustomerId);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static int Add(TortaVia.NetTrmp.Common.Model.Customer model)
        {
            int result = dal.Add(model);
            // The entry is removed whatever the result, so even an insert that returns a failure
            // value forces the next read to reload the whole list.
            NetTrmpEnvironment.InProcessCache.Remove(cacheKey);
            return result;
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.Customer model)
        {
            bool result = dal.Update(model);
            NetTrmpEnvironment.InProcessCache.Remove(cacheKey);
            return result;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(int CustomerId)
        {
            bool result = dal.Delete(CustomerId);
            NetTrmpEnvironment.InProcessCache.Remove(cacheKey);
            return result;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Customer GetModel(int CustomerId)
        {
            TortaVia.NetTrmp.Common.Model.Customer result = null;
            // Reads the cached list, not the table. A row written by another process shows up here
            // only after this process reloads the list.
            List<TortaVia.NetTrmp.Common.Model.Customer> customerList = GetCachedCustomers();
            if (customerList != null && customerList.Count > 0)
            {
                result = customerList.FirstOrDefault(item => item.CustomerId == CustomerId);
            }

            return result;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static List<T> Search<T>(int? CustomerId = null, bool IsSearchCustomerToken = false, string CustomerToken = null, bool IsSearchCustomerName = false, string CustomerName = null, Guid? CustomerAppLogo = null, string CustomerAppName = null, string CustomerCopyRight = null, string CustomerAppVersion = null, int? IsSupportGoods = null, int? IsSupportExposure = null, bool IsSearchCompanyId = false, string CompanyId = null, bool IsSearchCompanyName = false, string CompanyName = null, TortaVia.NetTrmp.Common.Model.PageInfo pageInfo = null)
            where T : TortaVia.NetTrmp.Common.Model.Customer, new()
        {
            return dal.Search<T>(CustomerId, IsSearchCustomerToken, CustomerToken, IsSearchCustomerName, CustomerName, CustomerAppLogo, CustomerAppName, CustomerCopyRight, CustomerAppVersion, IsSupportGoods, IsSupportExposure, IsSearchCompanyId, CompanyId, IsSearchCompanyName, CompanyName, pageInfo);
        }

        public static T GetSettingForUserAndType<T>(Model.PeopleSimple user, TortaVia.NetTrmp.Common.Model.Customer.SettingType type) 
            where T : class, ICloneable
        {
            // Passes the user's CompanyId to the string overload, so user must not be null.
            return GetSettingForUserAndType<T>(user.CompanyId, type);
        }

        public static T GetSettingForUserAndType<T>(string userCompany, TortaVia.NetTrmp.Common.Model.Customer.SettingType type)
            where T : class, ICloneable
        {
            var setting = default(T);

            // The loop body always runs at least once, even for a blank company. Each pass looks
            // for the customer bound to the current company and asks its Extensions for the
            // setting. The null-conditional operators turn a missing customer or missing
            // Extensions into null, which moves the search to the parent. Example: company C has
            // no customer and its parent P has a customer with the setting; the C pass gives null
            // and the P pass returns the setting.
            do
            {
                setting = GetCachedCustomers().Find(c => c.CustomerCompanyId == userCompany)?.Extensions?.TryGetSetting<T>(type);
                userCompany = Company.GetParentCompanyID(userCompany);
            } while (setting == null && !string.IsNullOrWhiteSpace(userCompany));

            return setting;
        }

        /// <summary>
        /// 获取缓存中所有的Customer
        /// </summary>
        /// <returns></returns>
        public static List<TortaVia.NetTrmp.Common.Model.Customer> GetCachedCustomers()
        {
            List<TortaVia.NetTrmp.Common.Model.Customer> customers = NetTrmpEnvironment.InProcessCache.Get(cacheKey) as List<TortaVia.NetTrmp.Common.Model.Customer>;
            if (customers == null)
            {
                // Every filter is switched off and no page info is given, so all customer rows are
                // loaded.
                customers = Search<TortaVia.NetTrmp.Common.Model.Customer>(null, false, null, false, null, null, null, null, null, null, null, false, null, false, null, null);
                // A null result is not cached, so the next call queries again.
                if (customers != null)
                {
                    NetTrmpEnvironment.InProcessCache.Insert(cacheKey, customers);
                }
            }
            return customers;
        }
        /// <summary>
        /// 获取相关的Customer,一个公司可能对应一个或多个Customer,暂时仅返回找到的第一个结果
        /// </summary>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public static TortaVia.NetTrmp.Common.Model.Customer GetRelatedCustomer(string companyId)
        {
            List<TortaVia.NetTrmp.Common.Model.Customer> customers = GetCachedCustomers();
            TortaVia.NetTrmp.Common.Model.Customer customer = null;
            //通过查找父级公司查找
            do
            {
                customer = customers.Find(c => c.CustomerCompanyId == companyId);
                companyId = Company.GetParentCompanyID(companyId);
            } while (customer == null && !string.IsNullOrWhiteSpace(companyId));

            return customer;

        }

        /// <summary>
        /// 获取相关的Customer,一个公司可能对应一个或多个Customer,暂时仅返回找到的第一个结果
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static TortaVia.NetTrmp.Common.Model.Customer GetUserCustomer( string username)
        {
            TortaVia.NetTrmp.Common.Model.Customer result = null;
            // The user comes from People's cache by username. An unknown username gives null
            // instead of a customer.
            TortaVia.NetTrmp.Common.Model.People user = TortaVia.NetTrmp.Common.BLL.People.GetModelByCache(username);
            if (user != null)
            { 
                result = GetRelatedCustomer(user.Company);
            }

            return result;
        }

        /// <summary>
        /// 获取Customer列表
        /// </summary>
        /// <param name="customerName"></param>
        /// <param name="sortField"></param>
        /// <param name="sortType"></param>
        /// <returns></returns>
        public static List<T> GetCustomers<T>(string customerName, string sortField, string sortType)
            where T : TortaVia.NetTrmp.Common.Model.Customer, new()
        {
            // Only these three columns are accepted for sorting, compared after lower-casing. Any
            // other value becomes CustomerToken. Both sortField and sortType must be non-null
            // because ToLower is called on each.
            List<string> orderby = new List<string>() { "customertoken", "customername", "customerappname" };
            if (!orderby.Contains(sortField.ToLower()))
            {
                sortField = "CustomerToken";
            }

            TortaVia.NetTrmp.Common.Model.PageInfo pageInfo = new TortaVia.NetTrmp.Common.Model.PageInfo()
            {
                IsPage = false,
                SortField1 = sortField,
                SortType1 = sortType.ToLower() == "asc" ? TortaVia.NetTrmp.Common.Enums.SortType.ASC : TortaVia.NetTrmp.Common.Enums.SortType.DESC
            };

            // Wraps the name in %, e.g. "abc" becomes "%abc%". A null or empty name becomes "%%".
            customerName = "%" + customerName + "%";

            // Only the customer-name filter is switched on. Paging is off, so every match comes
            // back in the chosen order.
            return Search<T>(null, false, null, true, customerName, null, null, null, null, null, null, false, null, false, null, pageInfo);
        }

        /// <summary>
        /// 批量数据删除
        /// </summary>
        public static int DeleteCustomers(string formatedCustomerIds)
        {
            int Count = 0;
            // IDs may be separated by | or , and empty pieces are dropped. For "3|,5,x,-2", only 3
            // and 5 are tried; x fails to parse and -2 is negative.
            foreach (string strId in formatedCustomerIds.Split(new char[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int id = -1;
                if (int.TryParse(strId, out id) && id >= 0)
                {
                    // Checks existence against the cached list. Each successful Delete clears that
                    // cache, so the next id's GetModel reloads the full list.
                    TortaVia.NetTrmp.Common.Model.Customer model = GetModel(id);
                    if (model != null)
                        if (Delete(id))
                            Count++;
                }
            }
            return Count;
        }
        public static string GetCustomerDbName(string customerToken)
        {
            // A blank token, or one not found in the cached list, keeps the main database name.
            // Otherwise the customer's ID is appended, e.g. ID 12 gives "TortaViaCustomerDb12".
            string dbName = "TortaViaMainDb";
            if (!string.IsNullOrWhiteSpace(customerToken))
            {
                TortaVia.NetTrmp.Common.Model.Customer customer = GetCachedCustomer(customerToken);
                if (customer != null)
                {
                    dbName = string.Format("TortaViaCustomerDb{0}", customer.CustomerId);
                }
            }
            return dbName;
        }


        /// <summary>
        /// 获取缓存中指定客户对象
        /// </summary>
        /// <param name="customerToken"></param>
        /// <returns></returns>
        public static TortaVia.NetTrmp.Common.Model.Customer GetCachedCustomer(string customerToken)
        {
            TortaVia.NetTrmp.Common.Model.Customer customer = null;
            List<TortaVia.NetTrmp.Common.Model.Customer> customers = GetCachedCustomers();
            if (customers != null && customers.Count > 0)
            {
                // Exact, case-sensitive match on the token; the first matching entry wins.
                customer = customers.FirstOrDefault(item => item.CustomerToken == customerToken);
            }
            return customer;
        }


        /// <summary>
        /// 获取指定用户所属的客户的标识，如果找不到将返回string.Empty
        /// </summary>
        public static string GetUserCustomerTokenByUsername(string username)
        {
            // Resolves the user's company first, then applies the company-based lookup, including
            // its walk up parent companies.
            string companyId = People.GetCompanyIDByUsername(username);
            return GetUserCustomerTokenByCompany(companyId);
        }

        /// <summary>
        /// 根据公司标识获取指定用户所属的客户的标识，如果找不到将返回string.Empty
        /// </summary>
        public static string GetUserCustomerTokenByCompany(string companyId)
        {
            TortaVia.NetTrmp.Common.Model.Customer customer = GetCustomerInfoByCompany(companyId);
            // A missing customer, or a customer whose token is null, gives string.Empty.
            return customer?.CustomerToken ?? string.Empty;
        }

        /// <summary>
        /// 根据公司标识获取指定用户所属的客户的标识，如果找不到将返回-1
        /// </summary>
        public static int GetUserCustomerIdByCompany(string companyId)
        {
            TortaVia.NetTrmp.Common.Model.Customer customer = GetCustomerInfoByCompany(companyId);
            // -1 stands for "no customer found" here.
            return customer?.CustomerId ?? -1;
        }

        public static TortaVia.NetTrmp.Common.Model.Customer GetCustomerInfoByCompany(string companyId)
        {
            // Same result as GetRelatedCustomer, including the walk up the parent companies.
            return Customer.GetRelatedCustomer(companyId);
        }
    }
}
