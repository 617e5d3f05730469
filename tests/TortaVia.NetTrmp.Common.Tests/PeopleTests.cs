/*
 * Integration tests for the person business layer. They cover encoded storage of ID card and
 * phone, and lookups by username, work number, email and phone. They also cover searches bounded
 * by company range and flags, manager lists derived from permissions, display lookups, counts with
 * a cache, audit reset and login checks. Every test builds its own companies and people through
 * TestData with unique names, so results are limited to those rows. Person sets extra fields after
 * creation and saves them with Update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.BLL.Permission;
using TortaVia.NetTrmp.Common.Enums;
using PageInfo = TortaVia.NetTrmp.Common.Model.PageInfo;
using TortaVia.Utility.EnDeCryption;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class PeopleTests
    {
        /// <summary>
        /// Adds a person, lets set change the model, then saves it. The same instance is returned,
        /// so callers see the changed fields.
        /// </summary>
        private static Model.People Person(string company, string name, Action<Model.People> set)
        {
            var p = TestData.AddPerson(company, name);
            set(p);
            People.Update(p);
            return p;
        }

        /// <summary>
        /// Returns the Username column in row order, so assertions on it also check the query's
        /// sort.
        /// </summary>
        private static string[] Users(DataTable dt) => dt.AsEnumerable().Select(r => r.Field<string>("Username")).ToArray();

        /// <summary>
        /// Returns a new paged PageInfo of ten on every call, because searches write back into it
        /// (RecordCount, SortField1).
        /// </summary>
        private static PageInfo Page() => new PageInfo { IsPage = true, PageSize = 10 };

        [Fact]
        public void PeopleRecordsKeepIdCardAndPhoneEncoded()
        {
            var company = TestData.AddCompany("Plant");
            string idCard = TestData.Unique("id"), tel = TestData.Unique("13"), workNo = TestData.Unique("w"), email = TestData.Unique("m") + "@x.cn";
            var p = new Model.People
            {
                Username = TestData.Unique("u"), Name = "Li", Password = DeEnCode.Encode("pw"), Audited = "1", Company = company,
                RegTime = DateTime.Now, IDCard = idCard, Telephone = tel, WorkNo = workNo, Email = email, TrainManageType = 2, JoinTime = new DateTime(2020, 1, 2)
            };
            Assert.True(People.Add(p));
            // Add leaves the caller's model holding the plain ID card, while the stored row holds
            // DeEnCode.Encode of it.
            Assert.Equal(idCard, p.IDCard);
            Assert.True(People.Exists(p.Username));
            var row = People.Search(Username: p.Username).Rows[0];
            // Search returns raw column values, so ID card and phone appear encoded. GetModel,
            // below, gives them back decoded.
            Assert.Equal(DeEnCode.Encode(idCard), row["IDCard"]);
            Assert.Equal(DeEnCode.Encode(tel), row["Telephone"]);

            var model = People.GetModel(p.Username);
            Assert.Equal((idCard, tel, 2, new DateTime(2020, 1, 2)), (model.IDCard, model.Telephone, model.TrainManageType.Value, model.JoinTime.Value));
            // The first argument is the user to exclude. Another user finds the card already
            // taken, while its owner does not.
            Assert.True(People.ExistsIDCard("someone", idCard));
            Assert.False(People.ExistsIDCard(p.Username, idCard));
            Assert.True(People.ExistsWorkNo("someone", workNo));
            Assert.False(People.ExistsWorkNo(p.Username, workNo));
            Assert.Equal(p.Username, People.GetModelFromUsernameOrWorkNo(workNo).Username);
            Assert.Equal(p.Username, People.GetPeopleByEmail(email).Username);
            Assert.Equal(tel, People.GetPeopleByPhone(tel).Telephone);
            Assert.Equal(new[] { p.Username }, People.GetPeoplesByCompany(company).Select(x => x.Username));

            // The cache is read once before the update. Afterwards it shows the new name and
            // photo, so Update refreshes the cached entry.
            Assert.Equal("Li", People.GetModelByCache(p.Username).Name);
            model.Name = "Li Ming";
            model.Photo = Guid.NewGuid();
            Assert.True(People.Update(model));
            var cached = People.GetModelByCache(p.Username);
            Assert.Equal(("Li Ming", idCard, model.Photo), (cached.Name, cached.IDCard, cached.Photo));
            Assert.Equal("Li Ming", People.GetModelFromUsernameOrWorkNo(workNo).Name);
            // After Delete every lookup, the cached one included, returns null or empty.
            Assert.True(People.Delete(p.Username));
            Assert.False(People.Exists(p.Username));
            Assert.Null(People.GetModelByCache(p.Username));
            Assert.Null(People.GetModelFromUsernameOrWorkNo(workNo));
            Assert.Null(People.GetPeopleByEmail(email));
            Assert.Empty(People.GetPeoplesByCompany(company));
        }

        [Fact]
        public void UsernameOrWorkNoPrefersTheUsername()
        {
            var company = TestData.AddCompany("Plant");
            var a = TestData.AddPerson(company, "A");
            // B's work number equals A's username. The lookup below resolves to A, so a username
            // match wins over a work-number match.
            Person(company, "B", p => p.WorkNo = a.Username);
            Assert.Equal("A", People.GetModelFromUsernameOrWorkNo(a.Username).Name);
            Assert.Null(People.GetModelFromUsernameOrWorkNo(TestData.Unique("none")));
        }

        [Fact]
        public void SearchFiltersByFlagsTextAndPages()
        {
            var company = TestData.AddCompany("Plant");
            var a = Person(company, "Zhang San", p => { p.WorkType = "fitter"; p.Department = "D1"; });
            var b = TestData.AddPerson(company, "Li Si");
            var c = TestData.AddPerson(company, "Wang Wu");
            // Only a has a work type set, so IsWorkTypeNotNull keeps only a.
            Assert.Equal(new[] { a.Username }, Users(People.Search(Company: company, IsWorkTypeNotNull: true)));
            Assert.Equal(new[] { a.Username }, Users(People.Search(Company: company, IsSearchDepartment: true, Department: "D1")));
            // With the department flag on, a null department matches the people without one, b and
            // c. With the flag off, the department value is ignored and all 3 match.
            Assert.Equal(new[] { b.Username, c.Username }.OrderBy(x => x), Users(People.Search(Company: company, IsSearchDepartment: true, Department: null)));
            Assert.Equal(3, People.Search(Company: company, IsSearchDepartment: false, Department: "D1").Rows.Count);
            // "ng W" occurs only inside "Wang Wu", so the free text matches part of a name.
            Assert.Equal(new[] { c.Username }, Users(People.Search(Company: company, searchText: "ng W")));

            // Names descending are Zhang San, Wang Wu, Li Si. Page index 1 of size 2 holds only Li
            // Si (b), and RecordCount becomes 3.
            var page = new PageInfo { IsPage = true, PageSize = 2, CurrentPageIndex = 1, SortField1 = "[Name]", SortType1 = SortType.Desc };
            Assert.Equal(new[] { b.Username }, Users(People.Search(Company: company, pageInfo: page)));
            Assert.Equal(3, page.RecordCount);
        }

        [Fact]
        public void CombinedSearchAndPickersStayInTheCompanyRange()
        {
            var parent = TestData.AddCompany("Works");
            var child = TestData.AddCompany("Shop", parent);
            var other = TestData.AddCompany("Other");
            var a = Person(parent, "Wang", p => p.Job = "welder");
            var b = Person(child, "Zhao", p => p.Audited = "0");
            TestData.AddPerson(other, "Wang");

            // Searching parent also covers its child company, so Zhao (b) and Wang (a) come back
            // by name descending. The Wang in other is left out.
            Assert.Equal(new[] { b.Username, a.Username }, Users(People.Search("", parent, "0", null, -1, -1, "name", SortType.Desc, Page())));
            // Appending "." to the company id limits the search to that company alone, leaving
            // only a.
            Assert.Equal(new[] { a.Username }, Users(People.Search("", parent + ".", "0", null, -1, -1, "name", SortType.Asc, Page())));
            // Passing 0 in the fifth position keeps only the unaudited b.
            Assert.Equal(new[] { b.Username }, Users(People.Search("", parent, "0", null, 0, -1, "audited", SortType.Asc, Page())));
            // The fourth argument filters by job, matching only the welder a.
            Assert.Equal(new[] { a.Username }, Users(People.Search("", parent, "0", "welder", -1, -1, "name", SortType.Asc, Page())));
            // With other second and parent third, the test expects only the Wang in parent, so the
            // third argument bounds the range.
            Assert.Equal(new[] { a.Username }, Users(People.Search("Wan", other, parent, null, -1, -1, "companyname", SortType.Asc, Page())));
            var unlisted = Page();
            // "password" is not an accepted sort key. The search falls back to Username and writes
            // it into SortField1.
            People.Search("", parent, "0", null, -1, -1, "password", SortType.Asc, unlisted);
            Assert.Equal("Username", unlisted.SortField1);

            var picked = People.DirectShareSelectionSearch(child, "Zha", parent, "companyname", SortType.Asc, Page());
            // The picker returns simple records whose CompanyName is the full path, parent then
            // child, joined by a colon.
            Assert.Equal((b.Username, "Zhao", child, "Works:Shop"), (picked.Single().Username, picked[0].Realname, picked[0].CompanyId, picked[0].CompanyName));
            // parent plus "." with empty text again limits to parent alone, so only a is found.
            Assert.Single(People.DirectShareSelectionSearch(parent + ".", "", "0", "sex", SortType.Asc, Page()));

            var msg = People.GetUserNameAndCompanyMsg("Zha", parent).Rows[0];
            // This lookup gives the short company name "Shop", not the full path.
            Assert.Equal((b.Username, "Shop"), (msg["Username"], msg["CompanyName"]));
            Assert.Equal(new[] { a.Username }, Users(People.GetPeopleListByUsernameAndCompanyID(a.Username, parent)));
            var list = People.GetPeopleList(null, parent);
            // A null filter returns everyone in the range, each with the full company path.
            Assert.Equal(new[] { "Works", "Works:Shop" }, list.Select(s => s.CompanyName).OrderBy(s => s));
            // Everyone in range except the listed a, which leaves b.
            Assert.Equal(new[] { b.Username }, People.GetNotInPeople(parent, new List<string> { a.Username }, null).Select(s => s.Username));

            // b is unaudited ("0"), so only a appears among audited names.
            var audited = People.GetAuditedPeopleNames();
            Assert.Contains(a.Username, audited);
            Assert.DoesNotContain(b.Username, audited);
        }

        [Fact]
        public void ManagersAreThePeopleHoldingPermissions()
        {
            var company = TestData.AddCompany("Works");
            var manager = TestData.AddPerson(company, "Boss");
            TestData.AddPerson(company, "Worker");
            // Holding any permission, here id 1, is what puts the manager in the list below;
            // Worker holds none.
            UserPermission.AddGeneralPermissions(manager.Username, new List<int> { 1 });
            var page = Page();
            // Only the manager is listed, and RecordCount is set to 1.
            Assert.Equal(new[] { manager.Username }, Users(People.GetManagerList(company, null, "0", "sex", SortType.Asc, page)));
            Assert.Equal(1, page.RecordCount);
            // The text "Worker" matches only the person without permissions, so the list is empty.
            Assert.Empty(Users(People.GetManagerList(company, "Worker", "0", "name", SortType.Asc, Page())));
        }

        [Fact]
        public void DisplayLookUpsGiveNamesCompaniesAndPhoto()
        {
            var parent = TestData.AddCompany("Works");
            var child = TestData.AddCompany("Shop", parent);
            var a = TestData.AddPerson(child, "Zhao");
            var photo = Guid.NewGuid();
            var b = Person(parent, "Qian", p => p.Photo = photo);
            var nobody = TestData.Unique("none");

            // An unknown username gives an empty name instead of null.
            Assert.Equal(("Zhao", ""), (People.GetPeopleNameByUsername(a.Username), People.GetPeopleNameByUsername(nobody)));
            // The array form keeps one slot per input, and a blank entry yields "".
            Assert.Equal(new[] { "Zhao", "", "Qian" }, People.GetPeopleNames(new[] { a.Username, " ", b.Username }));
            // The string form splits on '|'. The empty piece between the doubled pipes adds
            // nothing, so two names are joined back.
            Assert.Equal("Zhao|Qian", People.GetPeopleNames(a.Username + "||" + b.Username));
            // Passing true gives the full company path; an unknown user gives "".
            Assert.Equal(("Shop", "Works:Shop", ""), (People.GetCompanyNameByUsername(a.Username), People.GetCompanyNameByUsername(a.Username, true), People.GetCompanyNameByUsername(nobody)));
            Assert.Equal((child, ""), (People.GetCompanyIDByUsername(a.Username), People.GetCompanyIDByUsername(nobody)));
            // The unknown username is skipped and input order is kept: a (Shop), then b (Works).
            var simple = People.GetPeopleSimpleList(new[] { a.Username, nobody, b.Username }, false);
            Assert.Equal(new[] { "Shop", "Works" }, simple.Select(s => s.CompanyName));

            var infos = People.GetPeopleInfos(new List<string> { a.Username, b.Username, nobody });
            // The unknown username adds no row. Ordered by name, Qian (Works) comes before Zhao
            // (Shop).
            Assert.Equal(new[] { "Works", "Shop" }, infos.AsEnumerable().OrderBy(r => r["Name"]).Select(r => r["CompanyName"]));

            var dt = new DataTable();
            dt.Columns.Add("User", typeof(string));
            dt.Rows.Add(a.Username);
            dt.Rows.Add(nobody);
            // Adds PeopleName, CompanyID and CompanyName columns keyed on the "User" column. An
            // unmatched row is left as DBNull.
            People.AddPeopleNameAndCompanyName(dt, "User");
            Assert.Equal(("Zhao", child, "Works:Shop"), (dt.Rows[0]["PeopleName"], dt.Rows[0]["CompanyID"], dt.Rows[0]["CompanyName"]));
            Assert.Equal(DBNull.Value, dt.Rows[1]["PeopleName"]);

            // A person with no photo and an unknown user both give Guid.Empty.
            Assert.Equal((photo, Guid.Empty, Guid.Empty), (People.GetUserPhoto(b.Username), People.GetUserPhoto(a.Username), People.GetUserPhoto(nobody)));
        }

        [Fact]
        public void CountsAndAuditResetFollowCompanyAndState()
        {
            var parent = TestData.AddCompany("Works");
            var child = TestData.AddCompany("Shop", parent);
            TestData.AddPerson(parent);
            Person(child, "B", p => p.Audited = "0");
            var c = TestData.AddPerson(child);

            // parent has one person and child has two (B unaudited, c). Counting parent with its
            // children gives 3, audited only (1) gives 2, and parent alone (-1, false) gives 1.
            Assert.Equal(3, People.GetCountByCompanyId(parent));
            Assert.Equal(2, People.GetCountByCompanyId(parent, 1));
            Assert.Equal(1, People.GetCountByCompanyId(parent, -1, false));
            // The test expects company "-1" with state 0 to count the same as an unfiltered search
            // for Audited "0".
            Assert.Equal(People.Search(Audited: "0").Rows.Count, People.GetCountByCompanyId("-1", 0));
            Assert.Equal(2, People.GetPeopleNumByRange(parent));

            // The first cached read is 3. After a fourth person is added, the cache still says 3
            // while the direct count sees 4.
            Assert.Equal(3, People.GetCachedCountByCompanyId(parent));
            TestData.AddPerson(parent);
            Assert.Equal(3, People.GetCachedCountByCompanyId(parent));
            Assert.Equal(4, People.GetCountByCompanyId(parent));

            // In child only c is audited. Resetting state 1 there sets c to "0" and returns 1, so
            // parent's unaudited count rises from 1 to 2.
            Assert.Equal(1, People.ResetAuditState(child, 1));
            Assert.Equal("0", People.GetModel(c.Username).Audited);
            Assert.Equal(2, People.GetCountByCompanyId(parent, 0));
            Person(child, "D", p => p.Audited = "7");
            // Company "-1" with state 7 resets D, the only person in that state, to unaudited,
            // bringing the count to 3.
            Assert.Equal(1, People.ResetAuditState("-1", 7));
            Assert.Equal(3, People.GetCountByCompanyId(parent, 0));
        }

        [Fact]
        public void UserCheckRefusesEachBadLogin()
        {
            var company = TestData.AddCompany("Works");
            string idCard = TestData.Unique("id"), tel = TestData.Unique("13"), email = TestData.Unique("m") + "@x.cn";
            var ok = Person(company, "Ok", p => { p.IDCard = idCard; p.Telephone = tel; p.Email = email; });
            var waiting = Person(company, "Waiting", p => { p.Audited = "0"; p.Telephone = tel + "9"; p.Email = "w" + email; });
            // Company "-1" creates a person with no assigned company.
            var homeless = Person("-1", "Homeless", p => { });

            // Each refusal is returned as its own message text, and "ok" marks success. The tests
            // log in with "secret", the password TestData gives each person.
            Assert.Equal("用户名不能为空", People.UserCheck(" ", "secret", out _));
            Assert.Equal("密码不能为空", People.UserCheck(ok.Username, "", out _));
            // An unknown user and a wrong password share one message, and the out model is null.
            Assert.Equal("没有此用户或密码不正确！", People.UserCheck(TestData.Unique("none"), "secret", out var none));
            Assert.Null(none);
            Assert.Equal("没有此用户或密码不正确！", People.UserCheck(ok.Username, "wrong", out _));
            Assert.Equal("此用户未分配所属机构，不能登录！", People.UserCheck(homeless.Username, "secret", out _));
            Assert.Equal("此用户没有通过审核，不能登录！", People.UserCheck(waiting.Username, "secret", out _));
            // An ID card number works in place of the username, and the out model is its owner.
            Assert.Equal("ok", People.UserCheck(idCard, "secret", out var user));
            Assert.Equal(ok.Username, user.Username);
            // With the last argument false, a null password still passes.
            Assert.Equal("ok", People.UserCheck(ok.Username, null, out _, false));

            // Only an audited person's email or phone counts. The waiting person's values and
            // unknown values both give false.
            Assert.True(People.CheckUserEmail(email));
            Assert.False(People.CheckUserEmail("w" + email));
            Assert.False(People.CheckUserEmail("x" + email));
            Assert.True(People.CheckUserPhone(tel));
            Assert.False(People.CheckUserPhone(tel + "9"));
            Assert.False(People.CheckUserPhone(tel + "8"));
        }
    }
}
