/*
 * Exercises the global search stores: KeyRecord holds keyword counts per company, and Record holds
 * each user's search texts. Two helpers add an entry dated a given number of days back, with an
 * optional deleted flag. Each test checks the recent list, which skips deleted rows and other
 * owners and puts the newest first. It then checks lookups, updates and deletes, which accept
 * optional extra key fields.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL.GlobalSearch;
using Xunit;
using Record = TortaVia.NetTrmp.Common.BLL.GlobalSearch.Record;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class GlobalSearchTests
    {
        private static Model.GlobalSearch.KeyRecord Key(string company, string name, int count, int daysAgo, int delSign = 0)
        {
            var model = new Model.GlobalSearch.KeyRecord { KeyID = Guid.NewGuid(), CompanyID = company, KeyName = name, Count = count, CreatTime = DateTime.Now.AddDays(-daysAgo), DelSign = delSign };
            Assert.True(KeyRecord.Add(model));
            return model;
        }

        private static Model.GlobalSearch.Record Search(string user, string text, int daysAgo, int delSign = 0)
        {
            var model = new Model.GlobalSearch.Record { RecordID = Guid.NewGuid(), UserName = user, RelaName = "Li", CompnayID = "0:1", SearchText = text, CreatTime = DateTime.Now.AddDays(-daysAgo), DelSign = delSign };
            Assert.True(Record.Add(model));
            return model;
        }

        [Fact]
        public void KeywordStatisticsPerCompany()
        {
            var company = TestData.AddCompany("Keys");
            var excel = Key(company, "excel", 3, 2);
            Key(company, "word", 1, 0);
            Key(company, "gone", 9, 0, delSign: 1);
            Key(TestData.AddCompany("Other"), "pdf", 1, 0);
            // word, added today, comes before excel from two days ago. gone is deleted and pdf
            // belongs to another company, so neither is listed. With a limit of 1, a single row
            // returns.
            Assert.Equal(new[] { "word", "excel" }, KeyRecord.GetListRecently(company, 5).AsEnumerable().Select(r => r.Field<string>("KeyName")));
            Assert.Single(KeyRecord.GetListRecently(company, 1).Rows);

            // Exists, GetModel and Delete also match the keyword name when one is given, so a
            // wrong name gives false or null.
            Assert.True(KeyRecord.Exists(excel.KeyID, "excel"));
            Assert.False(KeyRecord.Exists(excel.KeyID, "word"));
            excel.Count = 4;
            Assert.True(KeyRecord.Update(excel));
            Assert.Equal(4, KeyRecord.GetModelByCache(excel.KeyID).Count);
            Assert.Null(KeyRecord.GetModel(excel.KeyID, "word"));
            // The count filter applies only with IsSearchCount set, and the updated count of 4
            // finds excel alone.
            Assert.Equal(excel.KeyID, Assert.Single(KeyRecord.Search<Model.GlobalSearch.KeyRecord>(CompanyID: company, IsSearchCount: true, Count: 4)).KeyID);
            // DelSign 0 leaves the two live keywords of this company.
            Assert.Equal(2, KeyRecord.GetList(CompanyID: company, DelSign: 0).Rows.Count);
            Assert.False(KeyRecord.Delete(excel.KeyID, "word"));
            Assert.True(KeyRecord.Delete(excel.KeyID));
        }

        [Fact]
        public void SearchHistoryPerUser()
        {
            var user = TestData.Unique("u");
            var first = Search(user, "safety", 3);
            Search(user, "fire", 1);
            Search(user, "hidden", 0, delSign: 1);
            Search(TestData.Unique("u"), "other", 0);
            // fire, from one day ago, precedes safety from three days ago. The deleted entry and
            // the other user's entry are skipped.
            Assert.Equal(new[] { "fire", "safety" }, Record.GetListRecently(user, 10).AsEnumerable().Select(r => r.Field<string>("SearchText")));

            Assert.True(Record.Exists(first.RecordID, user, "safety"));
            Assert.False(Record.Exists(first.RecordID, SearchText: "fire"));
            first.SearchText = "safety rules";
            Assert.True(Record.Update(first));
            Assert.Equal("safety rules", Record.GetModelByCache(first.RecordID, user).SearchText);
            // After the update, the old text no longer matches.
            Assert.Null(Record.GetModel(first.RecordID, SearchText: "safety"));
            Assert.Single(Record.Search<Model.GlobalSearch.Record>(UserName: user, IsSearchSearchText: true, SearchText: "fire"));
            // Without a deleted filter, GetList returns all three of the user's rows, the deleted
            // one included.
            Assert.Equal(3, Record.GetList(UserName: user, RelaName: "Li").Rows.Count);
            // A wrong user name makes Delete return false and leaves the row in place.
            Assert.False(Record.Delete(first.RecordID, "someone else"));
            Assert.True(Record.Delete(first.RecordID, user));
            Assert.False(Record.Exists(first.RecordID));
        }
    }
}
