/*
 * Round-trips each red pocket record type (applications, passwords, Alipay bindings, eligible
 * people, payouts, activity links and amount tiers) through Add, Update, GetModel, Delete and
 * Exists. It also checks the IsSearch flag rules of their Search and GetList queries: a set flag
 * filters on its value, and a set flag with a null value matches NULL. The last test builds a
 * workbook of people and runs the sheet import, which lists the parsed rows, skips blank ones and
 * collects errors per row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL.RedPocket;
using TortaVia.Utility.EnDeCryption;
using Xunit;
using M = TortaVia.NetTrmp.Common.Model.RedPocket;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class RedPocketTests
    {
        /// <summary>
        /// One fixed day serves as every timestamp, so filters on those times can match exactly.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2021, 6, 1);

        [Fact]
        public void ApplicationRecordsAndSearchFlags()
        {
            var name = TestData.Unique("app");
            var app = new M.PocketApplication { ID = Guid.NewGuid(), Name = name, ApplyUsername = "applicant", Company = "0", Reason = "prize", StartTime = Day, EndTime = Day.AddDays(7), PeopleStartTime = Day, IsRelateActivity = 1, AddTime = Day };
            Assert.True(PocketApplication.Add(app));
            Assert.True(PocketApplication.Exists(app.ID));
            app.isPass = 1;
            Assert.True(PocketApplication.Update(app));
            Assert.Equal(1, PocketApplication.GetModel(app.ID).isPass);

            // Every flagged value equals the stored one, so the single record comes back.
            Assert.Single(PocketApplication.Search<M.PocketApplication>(Name: name, IsSearchisPass: true, isPass: 1, IsSearchPeopleStartTime: true, PeopleStartTime: Day));
            // a flag with a null value asks for NULL; an unflagged value is not a filter
            Assert.Single(PocketApplication.Search<M.PocketApplication>(Name: name, IsSearchPeopleEndTime: true, isPass: 0, Reason: "other"));
            // The flag is set but isPass is left null, so the query asks for NULL and misses this
            // record, whose isPass is now 1.
            Assert.Empty(PocketApplication.Search<M.PocketApplication>(Name: name, IsSearchisPass: true));
            // Here the flag is set, so "other" is compared with the stored reason and nothing
            // matches.
            Assert.Empty(PocketApplication.Search<M.PocketApplication>(Name: name, IsSearchReason: true, Reason: "other"));
            Assert.Single(PocketApplication.GetList(Name: name, StartTime: Day, IsSearchEndTime: true, EndTime: Day.AddDays(7)).Rows);
            // IsRelateActivity has no IsSearch flag and filters anyway. A value of 0 excludes this
            // record, which was stored with 1.
            Assert.Empty(PocketApplication.GetList(Name: name, IsRelateActivity: 0).Rows);

            Assert.True(PocketApplication.Delete(app.ID));
            // For a deleted id, GetModel returns null rather than throwing.
            Assert.Null(PocketApplication.GetModel(app.ID));
        }

        [Fact]
        public void PasswordRecordsAndSearch()
        {
            var appId = Guid.NewGuid();
            var unused = new M.ApplyPassword { ID = Guid.NewGuid(), AppID = appId, Password = "A1", CreateTime = Day };
            var used = new M.ApplyPassword { ID = Guid.NewGuid(), AppID = appId, Password = "B2", CreateTime = Day, PassUsername = "winner" };
            Assert.True(ApplyPassword.Add(unused) && ApplyPassword.Add(used));
            // Both rows share the AppID, which is the only filter here.
            Assert.Equal(2, ApplyPassword.Search<M.ApplyPassword>(AppID: appId).Length);
            // The flag with no value matches the row whose PassUsername is NULL, which is the
            // unused password.
            Assert.Equal(unused.ID, Assert.Single(ApplyPassword.Search<M.ApplyPassword>(AppID: appId, IsSearchPassUsername: true)).ID);
            Assert.Equal("winner", ApplyPassword.GetList(AppID: appId, Password: "B2").Rows[0]["PassUsername"]);

            unused.PassUsername = "second";
            Assert.True(ApplyPassword.Update(unused));
            // Once the second password also has a user, no row has a NULL PassUsername.
            Assert.Empty(ApplyPassword.Search<M.ApplyPassword>(AppID: appId, IsSearchPassUsername: true));
            Assert.True(ApplyPassword.Delete(used.ID));
            Assert.False(ApplyPassword.Exists(used.ID));
            Assert.Equal("second", ApplyPassword.GetModel(unused.ID).PassUsername);
        }

        [Fact]
        public void AlipayAccountIsStoredEncoded()
        {
            var user = TestData.Unique("u");
            var binding = new M.PocketAplipay { Username = user, Name = "Li", AplipayAccount = "li@example.com", AddTime = Day };
            // Add leaves the object's account in plain text, while the row holds an encoded form
            // that DeEnCode.Decode turns back.
            Assert.True(PocketAplipay.Add(binding));
            Assert.Equal("li@example.com", binding.AplipayAccount);
            var stored = (string)PocketAplipay.GetList(Username: user).Rows[0]["AplipayAccount"];
            Assert.NotEqual("li@example.com", stored);
            Assert.Equal("li@example.com", DeEnCode.Decode(stored));

            binding.AplipayAccount = "13800000000";
            // Update behaves the same way: the object keeps plain text, and GetModel returns the
            // encoded column as stored.
            Assert.True(PocketAplipay.Update(binding));
            Assert.Equal("13800000000", binding.AplipayAccount);
            stored = PocketAplipay.GetModel(user).AplipayAccount;
            Assert.Equal("13800000000", DeEnCode.Decode(stored));
            // The account filter compares against the stored text, so the search passes the
            // encoded value, not the plain one.
            Assert.Single(PocketAplipay.Search<M.PocketAplipay>(Username: user, IsSearchAplipayAccount: true, AplipayAccount: stored, IsSearchName: true, Name: "Li"));

            Assert.True(PocketAplipay.Delete(user));
            Assert.False(PocketAplipay.Exists(user));
        }

        [Fact]
        public void EligiblePeopleAddListAndSearch()
        {
            var appId = Guid.NewGuid();
            var people = new List<M.PocketPeople>
            {
                new M.PocketPeople { Id = Guid.NewGuid(), AppId = appId, Username = "a", Integral = 95.5m, Price = 8.8m, OrderIndex = 2, AddTime = Day },
                new M.PocketPeople { Id = Guid.NewGuid(), AppId = appId, Username = "b", Integral = 60m, Price = 1m, OrderIndex = 1, AddTime = Day },
            };
            Assert.True(PocketPeople.AddList(people));
            // Results are ordered by OrderIndex, so b (index 1) comes before a (index 2) even
            // though a was added first.
            Assert.Equal(new[] { "b", "a" }, PocketPeople.Search<M.PocketPeople>(AppId: appId).Select(p => p.Username));
            // The lowercase integral argument filters without any flag.
            Assert.Equal(8.8m, Assert.Single(PocketPeople.Search<M.PocketPeople>(AppId: appId, integral: 95.5m)).Price);
            // Price filters here only because its flag is set.
            Assert.Single(PocketPeople.GetList(AppId: appId, IsSearchPrice: true, Price: 1m).Rows);

            people[1].State = 1;
            Assert.True(PocketPeople.Update(people[1]));
            Assert.Equal(1, PocketPeople.GetModel(people[1].Id).State);
            Assert.True(PocketPeople.Delete(people[0].Id));
            Assert.False(PocketPeople.Exists(people[0].Id));
        }

        [Fact]
        public void PayoutRecords()
        {
            var record = new M.PocketRecord { Id = Guid.NewGuid(), AppId = Guid.NewGuid(), Username = "a", PayDate = Day, OutBizNo = TestData.Unique("biz"), AddTime = Day };
            Assert.True(PocketRecord.Add(record));
            // payDate filters without a flag. The flag with no value matches the still-NULL
            // PayFundOrderId of the new record.
            Assert.Single(PocketRecord.Search<M.PocketRecord>(AppId: record.AppId, payDate: Day, IsSearchpayFundOrderId: true));
            record.PayFundOrderId = "2021060100001";
            Assert.True(PocketRecord.Update(record));
            // After Update the order id is stored, so the flagged search by that value finds the
            // record along with its OutBizNo.
            Assert.Equal(record.Id, (Guid)PocketRecord.GetList(outBizNo: record.OutBizNo, IsSearchpayFundOrderId: true, payFundOrderId: "2021060100001").Rows[0]["Id"]);
            Assert.True(PocketRecord.Delete(record.Id));
            Assert.False(PocketRecord.Exists(record.Id));
        }

        [Fact]
        public void ActivityLinksAddListAndSearch()
        {
            var appId = Guid.NewGuid();
            var links = new List<M.PocketRelateActivity>
            {
                new M.PocketRelateActivity { RelationId = Guid.NewGuid(), AppId = appId, ActivityId = Guid.NewGuid(), ActivityType = 1, AddTime = Day },
                new M.PocketRelateActivity { RelationId = Guid.NewGuid(), AppId = appId, ActivityId = Guid.NewGuid(), ActivityType = 2, PeriodId = Guid.NewGuid(), PeriodNum = 3, AddTime = Day },
            };
            Assert.True(PocketRelateActivity.AddList(links));
            // Only the first link has no PeriodId, so the flag with a null value returns that link
            // alone.
            Assert.Equal(links[0].RelationId, Assert.Single(PocketRelateActivity.Search<M.PocketRelateActivity>(AppId: appId, IsSearchPeriodId: true)).RelationId);
            Assert.Single(PocketRelateActivity.GetList(AppId: appId, IsSearchPeriodNum: true, PeriodNum: 3).Rows);

            links[0].PeriodNum = 1;
            Assert.True(PocketRelateActivity.Update(links[0]));
            Assert.Equal(1, PocketRelateActivity.GetModel(links[0].RelationId).PeriodNum);
            Assert.True(PocketRelateActivity.Delete(links[1].RelationId));
            Assert.False(PocketRelateActivity.Exists(links[1].RelationId));
        }

        [Fact]
        public void AmountTiersAddListAndSearch()
        {
            var appId = Guid.NewGuid();
            var tiers = new List<M.PocketStrategy>
            {
                new M.PocketStrategy { Id = Guid.NewGuid(), AppId = appId, StartNum = 90, EndNum = 100, Price = 10m, PriceName = "top", AddTime = Day },
                new M.PocketStrategy { Id = Guid.NewGuid(), AppId = appId, StartNum = 60, EndNum = 89, Price = 2.5m, AddTime = Day },
            };
            Assert.True(PocketStrategy.AddList(tiers));
            // Tiers come back ordered by StartNum ascending, 60 before 90, whatever the insert
            // order.
            Assert.Equal(new[] { 60, 90 }, PocketStrategy.Search<M.PocketStrategy>(AppId: appId).Select(t => t.StartNum));
            // Only the second tier has no PriceName.
            Assert.Equal(2.5m, Assert.Single(PocketStrategy.Search<M.PocketStrategy>(AppId: appId, IsSearchPriceName: true)).Price);
            // Price filters without a flag and PriceName filters through its flag. Both match the
            // first tier.
            Assert.Single(PocketStrategy.GetList(AppId: appId, Price: 10m, IsSearchPriceName: true, PriceName: "top").Rows);

            tiers[1].Price = 3m;
            Assert.True(PocketStrategy.Update(tiers[1]));
            Assert.Equal(3m, PocketStrategy.GetModel(tiers[1].Id).Price);
            Assert.True(PocketStrategy.Delete(tiers[0].Id));
            Assert.False(PocketStrategy.Exists(tiers[0].Id));
        }

        [Fact]
        public void PeopleSheetImport()
        {
            var company = TestData.AddCompany("Pocket");
            var li = TestData.AddPerson(company, "Li");
            var wang = TestData.AddPerson(company, "Wang");
            var ghost = TestData.Unique("ghost");
            // The header row is followed by five data rows: a valid one, one with a non-numeric
            // score, one with an unknown username, an empty one and a whitespace-only one.
            var path = TestData.Workbook(new[] { "用户名", "姓名", "分数", "红包金额" },
                new[] { li.Username, "Li", "95.5", "8.8" },
                new[] { wang.Username, "Wang", "abc", "5" },
                new[] { ghost, "Ghost", "60", "1" },
                new[] { "", "", "", "" },
                new[] { " ", "", "", "" });

            var import = new PocketPeopleImport { OpenFilePath = path };
            // Run returns false because errors were found, yet it still fills peopleinexcel.
            Assert.False(import.Run());
            // The two blank rows are skipped, but rows that have errors are still listed.
            Assert.Equal(new[] { li.Username, wang.Username, ghost }, import.peopleinexcel.Select(p => p.Username));
            // The score and the amount are read as doubles, here 95.5 and 8.8.
            Assert.Equal(95.5, import.peopleinexcel[0].Integral);
            Assert.Equal(8.8, import.peopleinexcel[0].Price);
            // Only the bad-score row and the unknown-username row report errors, carrying row
            // values 1 and 3.
            Assert.Equal(new[] { 1, 3 }, import.Errors.Select(e => e.IntValue));
            // The first error names the score column's header.
            Assert.Contains("分数", import.Errors[0].ShowMessage);
            // a username the system doesn't know is reported as not matching the name
            Assert.Equal("列“4”人员姓名与用户名无法对应", import.Errors[1].ShowMessage);
            // a sheet whose only fault is a name that does not match its username fails the check
            var mismatch = new PocketPeopleImport { OpenFilePath = TestData.Workbook(new[] { "用户名", "姓名", "分数", "红包金额" }, new[] { li.Username, "Wang", "90", "1" }) };
            // A single otherwise valid row still fails when its name and username disagree.
            Assert.False(mismatch.Run());
            File.Delete(path);
        }
    }
}
