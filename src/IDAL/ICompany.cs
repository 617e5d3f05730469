/*
 * Contract for organisations keyed by string IDs. Beyond basic CRUD and a typed search, it finds
 * companies by link ID and counts companies for a range string. It lists sub-companies either as
 * tuples or as a DataTable, with an optional deep search. UpdateCompanyRelateData takes a new ID
 * and an old ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 机构数据访问接口
    /// </summary>
    public interface ICompany
    {
        bool Exists(string ID);
        bool Add(Model.Company model);
        bool Update(Model.Company model);
        bool Delete(string ID);
        List<T> Search<T>(string ID, string Name, string Parent, string UserID, string LinkId, string Description, int? State, int? CompanyType, PageInfo pageInfo) where T : Model.Company, new();
        DataTable GetCompanyByLinkId(string linkId);
        int GetCompanyNumByRange(string sCompanyID_Range);
        Tuple<string, string, int>[] GetSubCompany(string parent);
        DataTable GetSubCompanies(string companyId, bool isDeepSearch);
        bool UpdateCompanyRelateData(string newCompanyId, string oldCompanyId);
    }
}
