using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 机构数据访问类
    /// </summary>
    public class Company : ICompany
    {
        public bool Exists(string ID)
        {
            return Db.Exists("select 1 from Company where ID = @p0", ID);
        }

        public bool Add(Model.Company model)
        {
            return Db.Insert("Company", model);
        }

        public bool Update(Model.Company model)
        {
            return Db.Update("Company", model, "ID");
        }

        public bool Delete(string ID)
        {
            return Db.Execute("delete from Company where ID = @p0", ID) > 0;
        }

        public List<T> Search<T>(string ID, string Name, string Parent, string UserID, string LinkId, string Description, int? State, int? CompanyType, PageInfo pageInfo) where T : Model.Company, new()
        {
            var filter = new Filter().Eq("ID", ID).Like("Name", Name).Eq("Parent", Parent).Eq("UserID", UserID)
                .Eq("LinkId", LinkId).Eq("Description", Description).Eq("State", State).Eq("CompanyType", CompanyType);
            return Db.Search<T>("Company", filter, pageInfo, "ID");
        }

        public DataTable GetCompanyByLinkId(string linkId) => throw new NotImplementedException();
        public int GetCompanyNumByRange(string sCompanyID_Range) => throw new NotImplementedException();
        public Tuple<string, string, int>[] GetSubCompany(string parent) => throw new NotImplementedException();
        public DataTable GetSubCompanies(string companyId, bool isDeepSearch) => throw new NotImplementedException();
        public bool UpdateCompanyRelateData(string newCompanyId, string oldCompanyId) => throw new NotImplementedException();
    }
}
