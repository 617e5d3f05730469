/*
 * Reads the CountryMobilePrefix table, with ID passed as the key column name to the base class and
 * a search that sorts longer prefixes first.
 */
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 国家或地区手机区号数据访问类
    /// </summary>
    public class CountryMobilePrefix : KeyedTable<Model.CountryMobilePrefix, int>, ICountryMobilePrefix
    {
        public CountryMobilePrefix() : base("ID")
        {
        }

        /// <summary>
        /// 默认长区号在前：People.GetPhoneNumber 取第一个相符的区号
        /// </summary>
        public List<T> Search<T>(int? ID, string Country, string MobilePrefix, string Area, PageInfo pageInfo) where T : Model.CountryMobilePrefix, new()
        {
            var filter = new Filter().Eq("ID", ID).Eq("Country", Country).Eq("MobilePrefix", MobilePrefix).Eq("Area", Area);
            // This order is a raw expression that Db.Page uses only when pageInfo is null or its
            // three sort fields are empty or invalid. A caller's own sort replaces it, so "44"
            // might then not come before "4".
            return Db.Search<T>("CountryMobilePrefix", filter, pageInfo, "length(MobilePrefix) desc, ID");
        }
    }
}
