/*
 * Provides insert, update, delete and search on the Company_Add table, keyed by CompanyID, using
 * Db and Filter.
 */
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 机构附加信息数据访问类
    /// </summary>
    public class CompanyAdd : ICompanyAdd
    {
        public bool Exists(string CompanyID)
        {
            return Db.Exists("select 1 from Company_Add where CompanyID = @p0", CompanyID);
        }

        public bool Add(Company_Add model)
        {
            return Db.Insert("Company_Add", model);
        }

        public bool Update(Company_Add model)
        {
            return Db.Update("Company_Add", model, "CompanyID");
        }

        public bool Delete(string CompanyID)
        {
            // Returns true only if at least one row was removed.
            return Db.Delete("Company_Add", new Filter().Eq("CompanyID", CompanyID));
        }

        public List<T> Search<T>(string CompanyID, int? Type, int? Level, PageInfo pageInfo) where T : Company_Add, new()
        {
            var filter = new Filter().Eq("CompanyID", CompanyID).Eq("Type", Type).Eq("Level", Level);
            // CompanyID is the order used when pageInfo is null or has no usable sort fields.
            return Db.Search<T>("Company_Add", filter, pageInfo, "CompanyID");
        }
    }
}
