/*
 * Contract for search-keyword statistics scoped by company. A record is identified by KeyID
 * together with KeyName. Search and GetList take the same filters: Search returns typed objects
 * and GetList returns a DataTable. GetListRecently takes a company ID and a top count.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.GlobalSearch
{
    /// <summary>
    /// 搜索关键字统计数据访问
    /// </summary>
    public interface IKeyRecord
    {
        bool Exists(Guid KeyID, string KeyName);
        bool Add(Model.GlobalSearch.KeyRecord model);
        bool Update(Model.GlobalSearch.KeyRecord model);
        bool Delete(Guid KeyID, string KeyName);
        T[] Search<T>(Guid? KeyID, string CompanyID, bool IsSearchKeyName, string KeyName, bool IsSearchCount, int? Count, DateTime? CreatTime, int? DelSign, PageInfo pageInfo) where T : Model.GlobalSearch.KeyRecord, new();
        DataTable GetList(Guid? KeyID, string CompanyID, bool IsSearchKeyName, string KeyName, bool IsSearchCount, int? Count, DateTime? CreatTime, int? DelSign, PageInfo pageInfo);
        DataTable GetListRecently(string companyID, int top);
    }
}
