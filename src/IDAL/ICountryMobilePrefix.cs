/*
 * Contract for country or region mobile prefixes keyed by int ID, searchable by country, prefix
 * and area.
 */
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 国家或地区手机区号数据访问接口
    /// </summary>
    public interface ICountryMobilePrefix
    {
        bool Exists(int ID);
        bool Add(Model.CountryMobilePrefix model);
        bool Update(Model.CountryMobilePrefix model);
        bool Delete(int ID);
        List<T> Search<T>(int? ID, string Country, string MobilePrefix, string Area, PageInfo pageInfo) where T : Model.CountryMobilePrefix, new();
    }
}
