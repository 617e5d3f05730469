using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.Enums;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class CompanyTests
    {
        private static string Add(string id, string name, int state = 1, string userId = null, string linkId = null)
        {
            Company.Add(new Model.Company { ID = id, Name = name, Parent = id.Substring(0, id.LastIndexOf(':')), State = state, UserID = userId, LinkId = linkId });
            return id;
        }

        [Fact]
        public void CompanyRecordsRoundTrip()
        {
            var root = TestData.AddRoot("Group");
            var id = TestData.AddCompany("Sales", root);
            Assert.True(Company.Exists(id));
            Assert.Same(Company.GetModelByCache(id), Company.GetModelByCache(id));
            Assert.True(Company.Update(new Model.Company { ID = id, Name = "Sales East", Parent = root, State = 1 }));
            Assert.Equal("Sales East", Company.GetModelByCache(id).Name);
            TestData.AddCompany("Audit", root);
            var page = new Model.PageInfo { IsPage = true, PageSize = 1, SortField1 = "[Name]", SortType1 = SortType.Desc };
            Assert.Equal("Sales East", Assert.Single(Company.Search<Model.Company>(Parent: root, pageInfo: page)).Name);
            Assert.Equal(2, page.RecordCount);
            Assert.True(Company.Delete(id));
            Assert.Null(Company.GetModelByCache(id));
            Assert.False(Company.Exists(id));
        }

        [Fact]
        public void CompanyLookUpsByNameLinkIdAndRange()
        {
            var root = TestData.AddRoot("Group");
            var name = TestData.Unique("Branch");
            Add(root + ":1", name, linkId: "hr|" + name + "-ERP");
            Add(root + ":2", "Area");
            Add(root + ":2:1", name, state: 0, linkId: name + "-erp-old");
            Assert.Equal(root + ":2:1", Company.GetModel(name, root + ":2").ID);
            Assert.Null(Company.GetModel(name, "not an id"));
            Assert.Equal(2, Company.GetCompanyByName(name).Count);
            Assert.Equal(root + ":1", Assert.Single(Company.GetCompanyByName(name, root, 1)).ID);
            Assert.Equal(root + ":2:1", Assert.Single(Company.GetCompanyByName(name, root, 0)).ID);
            Assert.Equal(root + ":2:1", Assert.Single(Company.GetCompanyByName(name, root + ":2", -1)).ID);
            // LinkId is a | list: a whole token matches in any case, a part of one does not
            Assert.Equal(root + ":1", Assert.Single(Company.GetCompanyByLinkId(name + "-erp")).ID);
            Assert.Equal(4, Company.GetCompanyNumByRange(root));
            Assert.Equal(2, Company.GetCompanyNumByRange(root + ":2"));
        }

        [Fact]
        public void CompanyTreeChildrenAndNewIds()
        {
            var root = TestData.AddRoot("Group");
            Assert.Equal(root + ":0", Company.GetNewId(root));
            Add(root + ":07", "Beta", userId: "u1");
            Add(root + ":08", "Alpha", state: 0, userId: "u2");
            var sub = Add(root + ":08:01", "Alpha Sub");
            Assert.Equal(root + ":09", Company.GetNewId(root));
            Assert.Equal(new[] { "Alpha", "Beta" }, Company.GetSubCompanys(root, "", "NAME", SortType.Asc).Select(c => c.Name));
            // a sort field outside the whitelist falls back to UserID
            Assert.Equal(new[] { "Beta", "Alpha" }, Company.GetSubCompanys(root, "", "Parent;", SortType.Asc).Select(c => c.Name));
            Assert.Equal("Alpha", Assert.Single(Company.GetSubCompanys(root, "lph", "id", SortType.Asc)).Name);
            Assert.Equal("Beta", Assert.Single(Company.GetActiveSubCompanys(root)).Name);
            Assert.Equal(new[] { Tuple.Create(root + ":07", "Beta", 1), Tuple.Create(root + ":08", "Alpha", 0) }, Company.GetSubCompany(root));
            Assert.Equal(2, Company.GetSubCompanies(root, false).Count);
            Assert.Equal(3, Company.GetSubCompanies(root, true).Count);
            Assert.Empty(Company.GetSubCompanies(sub, true));
            Assert.Equal(root + ":08", Company.GetParentCompanyID(sub));
            Assert.Equal("", Company.GetParentCompanyID(root));
            Assert.Equal("", Company.GetParentCompanyID("0"));
        }

        [Fact]
        public void CompanyIdRules()
        {
            Assert.True(Company.IsCompanyID("0:01:3"));
            Assert.False(Company.IsCompanyID("0:01:"));
            Assert.False(Company.IsCompanyID(" "));
            Assert.Equal("0:1:2", Company.GetValidCompanyId("0:1:2", "0:1"));
            Assert.Equal("0:1", Company.GetValidCompanyId("0:2", "0:1"));
            Assert.Equal("0:2", Company.GetValidCompanyId("0:2", "x"));
            Assert.Equal("0:1", Company.GetValidCompanyId("x", "0:1"));
            Assert.Equal("", Company.GetValidCompanyId("x", null));
            Assert.True(Company.IsParentId("0:1", "0:1:2"));
            Assert.True(Company.IsParentId("", "7"));
            Assert.False(Company.IsParentId("0:1", "0:1:2:3"));
            Assert.False(Company.IsParentId("0:1", "0:12"));
            Assert.True(Company.IsChild("0:1:2:3", "0:1"));
            Assert.False(Company.IsChild("0:12", "0:1"));
            Assert.True(Company.ManagementAuthority("0:1", "0:1:5"));
            Assert.False(Company.ManagementAuthority("0:1", "0:2:5"));
            Assert.False(Company.ManagementAuthority("0:1:5", "0:1"));
            Assert.Equal(3, Company.CompanyPre("0:12", "0:13"));
            Assert.Equal(0, Company.CompanyPre("", "0"));

            var root = TestData.AddRoot("Group");
            var id = TestData.AddCompany("Sales", root);
            Assert.Equal(id, Company.GetValidCompanyId(id, root, out var error));
            Assert.Equal("", error);
            Assert.Equal("", Company.GetValidCompanyId(root + ":x", root, out error));
            Assert.Equal("机构编码格式有误；", error);
            Assert.Equal("", Company.GetValidCompanyId(id, root + "1", out error));
            Assert.Equal("目标机构不在您管辖范围内；", error);
            Assert.Equal("", Company.GetValidCompanyId(root + ":1", root, out error));
            Assert.Equal("目标机构不存在；", error);
        }

        [Fact]
        public void CompanyDisplayNames()
        {
            var root = TestData.AddRoot("Group");
            Add(root + ":1", "East");
            var sales = Add(root + ":1:1", "Sales");
            var team = Add(sales + ":1", "Team A");
            Assert.Equal("Sales", Company.GetCompanyNameByID(sales));
            Assert.Equal("", Company.GetCompanyNameByID(root + ":9"));
            Assert.Equal("East:Sales", Company.GetCompanyNameWithParent(sales));
            Assert.Equal("Group", Company.GetCompanyNameWithParent(root));
            Assert.Equal("Group:East:Sales:Team A", Company.GetFullName(team));
            Assert.Equal("Sales", Company.GetCompanyLevelDetails(team));
            Assert.Equal("Group", Company.GetCompanyLevelDetails(team, 1));
            Assert.Null(Company.GetCompanyLevelDetails(""));
        }

        [Fact]
        public void UpdateCompanyRelateDataRewritesTheIdAndTheIdsBelowIt()
        {
            var root = TestData.AddRoot("Group");
            var old = Add(root + ":1", "East");
            Add(old + ":1", "Sales");
            Add(root + ":11", "Other");
            var person = TestData.AddPerson(old + ":1");
            CompanyAdd.Add(new Model.Company_Add { CompanyID = old, Level = 2 });
            var customer = TestData.AddCustomer(old + ":1");

            Assert.True(Company.UpdateCompanyRelateData(root + ":2", old));
            Assert.False(Company.Exists(old));
            Assert.Equal(root + ":2", Company.GetModel(root + ":2:1").Parent);
            Assert.True(Company.Exists(root + ":11"));
            Assert.Equal(root + ":2:1", People.GetModel(person.Username).Company);
            Assert.Equal(2, CompanyAdd.GetModel(root + ":2").Level);
            Assert.Equal(root + ":2:1", Customer.Search<Model.Customer>(customer.CustomerId).Single().CustomerCompanyId);

            // one transaction: a clash in a later table leaves the earlier ones as they were
            CompanyAdd.Add(new Model.Company_Add { CompanyID = root + ":3" });
            Assert.ThrowsAny<Exception>(() => Company.UpdateCompanyRelateData(root + ":3", root + ":2"));
            Assert.True(Company.Exists(root + ":2:1"));
            Assert.Equal(root + ":2:1", People.GetModel(person.Username).Company);
        }

        [Fact]
        public void CompanyImportChecksStagesAndWrites()
        {
            var root = TestData.AddRoot("Group");
            var user = TestData.Unique("importer");
            var table = new DataTable();
            foreach (var column in new[] { "ID", "Name", "Parent", "UserID" })
                table.Columns.Add(column);
            table.Rows.Add(root + ":1", "East", root, "e1");
            table.Rows.Add(root + ":1:1", "Sales", root + ":1", "");
            table.Rows.Add(root + ":1", "Copy", root, "");
            table.Rows.Add(root + ":x", "Bad", root, "");
            table.Rows.Add("8:1", "Far", "8", "");
            table.Rows.Add(root + ":9:1", "Orphan", root + ":9", "");
            var rows = CompanyImportAnalyzer.AnalysisImportCompanys(root, table);
            Assert.Equal(new[] { true, true, false, false, false, false }, rows.Select(r => r.State));
            Assert.Contains("与第1行重复", rows[2].Message);
            Assert.Contains("机构ID格式有误", rows[3].Message);
            Assert.Contains("父机构不在您的管辖范围内", rows[4].Message);
            Assert.Contains("机构父ID不存在", rows[5].Message);

            CachedImportCompanys.SetCachedCompanys(user, rows);
            var fixedRow = CachedImportCompanys.GetCachedCompany(user, 3);
            fixedRow.ID = root + ":3";
            CachedImportCompanys.UpdateCachedCompany(user, root, fixedRow);
            CachedImportCompanys.RemoveCachedCompany(user, root, 2);
            Assert.Equal(new[] { true, true, true, false, false }, CachedImportCompanys.GetCachedCompanys(user).Select(r => r.State));

            Assert.Equal(3, Company.Import(CachedImportCompanys.GetCachedCompanys(user)).Count);
            Assert.Equal("e1", Company.GetModel(root + ":1").UserID);
            Assert.Equal(root + ":1", Company.GetModel(root + ":1:1").Parent);
            Assert.True(Company.Exists(root + ":3"));
            Assert.False(Company.Exists(root + ":9:1"));
            CachedImportCompanys.ClearCache(user);
            Assert.Empty(CachedImportCompanys.GetCachedCompanys(user));
        }

        [Fact]
        public void CompanyExportWritesTheSubCompanies()
        {
            var root = TestData.AddRoot("Group");
            Add(root + ":1", "Beta", userId: "b");
            Add(root + ":2", "Alpha", state: 0, userId: "a");
            var rows = TestData.ExportRows(new CompanyExport(root, "", "name", SortType.Asc));
            Assert.Equal(new[] { "机构名称|机构编码|用户ID|状态", $"Alpha|{root}:2|a|0", $"Beta|{root}:1|b|1" }, rows.Select(r => string.Join("|", r)));
        }
    }
}
