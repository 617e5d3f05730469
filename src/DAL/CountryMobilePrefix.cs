using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 国家或地区手机区号数据访问类
    /// </summary>
    public class CountryMobilePrefix : ICountryMobilePrefix
    {
        public bool Exists(int ID)
        {
            return Db.Exists("select 1 from CountryMobilePrefix where ID = @p0", ID);
        }

        public bool Add(Model.CountryMobilePrefix model)
        {
            return Db.Insert("CountryMobilePrefix", model);
        }

        public bool Update(Model.CountryMobilePrefix model)
        {
            return Db.Update("CountryMobilePrefix", model, "ID");
        }

        public bool Delete(int ID)
        {
            return Db.Execute("delete from CountryMobilePrefix where ID = @p0", ID) > 0;
        }

        /// <summary>
        /// 默认长区号在前：People.GetPhoneNumber 取第一个相符的区号
        /// </summary>
        public List<T> Search<T>(int? ID, string Country, string MobilePrefix, string Area, PageInfo pageInfo) where T : Model.CountryMobilePrefix, new()
        {
            var filter = new Filter().Eq("ID", ID).Eq("Country", Country).Eq("MobilePrefix", MobilePrefix).Eq("Area", Area);
            return Db.Search<T>("CountryMobilePrefix", filter, pageInfo, "length(MobilePrefix) desc, ID");
        }
    }
}
