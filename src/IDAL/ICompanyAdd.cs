/*
 * Contract for extra company details keyed by CompanyID, searchable by type and level, returning a
 * typed list.
 */
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 机构附加信息数据访问接口
    /// </summary>
    public interface ICompanyAdd
    {
        bool Exists(string CompanyID);
        bool Add(Company_Add model);
        bool Update(Company_Add model);
        bool Delete(string CompanyID);
        List<T> Search<T>(string CompanyID, int? Type, int? Level, PageInfo pageInfo) where T : Company_Add, new();
    }
}
