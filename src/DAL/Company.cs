/*
 * Accesses the Company table, where a company ID is a colon-separated path and a descendant's ID
 * starts with its ancestor's ID followed by ':'. Range counts and deep searches match that prefix,
 * and UpdateCompanyRelateData rewrites the prefix in every listed table column in one command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 机构数据访问类
    /// </summary>
    public class Company : KeyedTable<Model.Company, string>, ICompany
    {
        /// <summary>
        /// 保存机构 ID 的 (表, 列)；新增此类列的表在此加一项
        /// </summary>
        private static readonly (string Table, string Column)[] companyIdColumns =
        {
            ("Company", "ID"),
            ("Company", "Parent"),
            ("People", "Company"),
            ("Company_Add", "CompanyID"),
            ("Customer", "CustomerCompanyId"),
            ("PocketApplication", "Company"),
            ("PocketPeople", "Company"),
            ("PeopleRange", "CompanyID"),
            ("PeopleRange", "ApplyRange"),
            ("JobLevel", "CompanyId"),
            ("UserGroup", "CompanyId"),
            ("DirectShare_com", "Company"),
            ("KeyRecord", "CompanyID"),
            ("Record", "CompnayID"),
        };

        /// <summary>
        /// Passes ID to the base class as the key column name.
        /// </summary>
        public Company() : base("ID")
        {
        }

        public List<T> Search<T>(string ID, string Name, string Parent, string UserID, string LinkId, string Description, int? State, int? CompanyType, PageInfo pageInfo) where T : Model.Company, new()
        {
            var filter = new Filter().Eq("ID", ID).Like("Name", Name).Eq("Parent", Parent).Eq("UserID", UserID)
                .Eq("LinkId", LinkId).Eq("Description", Description).Eq("State", State).Eq("CompanyType", CompanyType);
            return Db.Search<T>("Company", filter, pageInfo, "ID");
        }

        public DataTable GetCompanyByLinkId(string linkId)
        {
            // Case-insensitive substring match, so the search value "ab" finds a LinkId of "xABy".
            return Db.Query("select * from Company where strpos(lower(LinkId), lower(@p0)) > 0 order by ID", linkId);
        }

        public int GetCompanyNumByRange(string sCompanyID_Range)
        {
            // Counts the company and all its descendants: for "0" it counts "0" and "0:3:1" but
            // not "01".
            return Convert.ToInt32(Db.Scalar("select count(*) from Company where ID = @p0 or ID like @p0 || ':%'", sCompanyID_Range));
        }

        public Tuple<string, string, int>[] GetSubCompany(string parent)
        {
            return Db.Query("select ID, Name, State from Company where Parent = @p0 order by ID", parent).Rows.Cast<DataRow>()
                .Select(r => Tuple.Create((string)r["ID"], (string)r["Name"], (int)r["State"])).ToArray();
        }

        public DataTable GetSubCompanies(string companyId, bool isDeepSearch)
        {
            // A deep search returns descendants only, without the company itself: "0:1" matches
            // "0:1:3" and "0:1:3:4". A shallow search returns direct children only.
            var filter = isDeepSearch ? new Filter().Raw("ID like {0}", companyId + ":%") : new Filter().Eq("Parent", companyId);
            return Db.Select("Company", filter, null, "ID");
        }

        public bool UpdateCompanyRelateData(string newCompanyId, string oldCompanyId)
        {
            //一条命令中的多条语句在 PostgreSQL 中同属一个隐式事务：任一失败则全部回滚
            var sql = string.Join(";\n", companyIdColumns.Select(c =>
                $"update {c.Table} set {c.Column} = @p0 || substr({c.Column}, length(@p1) + 1) where {c.Column} = @p1 or {c.Column} like @p1 || ':%'"));
            // True when the affected-row count for the whole command is above zero, even if only
            // one table changed.
            return Db.Execute(sql, newCompanyId, oldCompanyId) > 0;
        }
    }
}
