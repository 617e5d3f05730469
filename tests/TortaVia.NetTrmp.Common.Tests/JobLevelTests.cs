/*
 * Exercises job levels and their user relations. The first test covers level records, the
 * name-filtered list with optional paging, and the cached model after update and delete. The
 * second adds people from the level's company, from a child company and from an unrelated company,
 * plus an unknown user. It then checks the per-user result codes, member searches, the export
 * rows, lookups by user, moving a relation to another level and bulk deletion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL.JobLevel;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class JobLevelTests
    {
        /// <summary>
        /// Adds an active level owned by company. A deleteSign of 1 creates a level the lists must
        /// skip.
        /// </summary>
        private static Model.JobLevel.JobLevel AddLevel(string name, string company, int deleteSign = 0)
        {
            var level = new Model.JobLevel.JobLevel
            {
                ID = Guid.NewGuid(), LevelName = name, IsActive = 1, CompanyId = company, Creator = "admin", CreateTime = DateTime.Now, DeleteSign = deleteSign
            };
            JobLevel.Add(level);
            return level;
        }

        [Fact]
        public void JobLevelRecordsAndList()
        {
            var company = TestData.AddCompany("Posts");
            var name = TestData.Unique("Welder");
            var level = AddLevel(name, company);
            AddLevel(name + " old", company, 1);
            var senior = AddLevel("Senior " + name, company);
            Assert.True(JobLevel.Exists(level.ID));
            Assert.Equal(level.ID, JobLevel.Search<Model.JobLevel.JobLevel>(LevelName: name, DeleteSign: 0).Single().ID);
            // Both live levels whose name contains the text are listed, senior first; the deleted
            // "old" level is skipped.
            var listed = JobLevel.GetList(name, null).AsEnumerable().Select(r => r["ID"]);
            Assert.Equal(new object[] { senior.ID, level.ID }, listed);
            // RecordCount receives the total of both live levels, 2, though the page holds one
            // row.
            var page = new PageInfo { IsPage = true, PageSize = 1, CurrentPageIndex = 1, SortField1 = "LevelName", SortType1 = SortType.Desc };
            Assert.Equal(senior.ID, JobLevel.GetList(name, page).Rows[0]["ID"]);
            Assert.Equal(2, page.RecordCount);

            Assert.Equal(1, JobLevel.GetModelByCache(level.ID).IsActive);
            level.IsActive = 0;
            Assert.True(JobLevel.Update(level));
            Assert.Equal(0, JobLevel.GetModelByCache(level.ID).IsActive);
            Assert.True(JobLevel.Delete(level.ID));
            // After Delete, the cached model is null as well.
            Assert.Null(JobLevel.GetModelByCache(level.ID));
        }

        [Fact]
        public void JobLevelMembers()
        {
            var company = TestData.AddCompany("Plant");
            var alice = TestData.AddPerson(company, "Alice").Username;
            var bob = TestData.AddPerson(TestData.AddCompany("Shift", company), "Bob").Username;
            var outsider = TestData.AddPerson(TestData.AddCompany("Away")).Username;
            var level = AddLevel(TestData.Unique("Fitter"), company).ID;
            var users = new Dictionary<string, int> { [alice] = 0, [bob] = 0, [outsider] = 0, [TestData.Unique("ghost")] = 0 };
            // AddUsers returns 2, the number added, and writes a code into each entry. The two
            // people in the company or its child get 1, the person elsewhere gets 3, and the
            // unknown user name gets 2.
            Assert.Equal(2, JobLevelUser.AddUsers(level, "admin", company, users));
            Assert.Equal(new[] { 1, 1, 3, 2 }, users.Values);
            // Adding a user who is already a member returns 4.
            Assert.Equal(4, JobLevelUser.AddUser(level, "admin", company, alice));

            // The name text narrows the members to bob, and each row carries the name of his own
            // company.
            var found = JobLevelUser.GetJobLevelUsers(level, company, "Bo", "0", new PageInfo { IsPage = false });
            Assert.Equal(new[] { (bob, "Bob", "Shift") }, found.AsEnumerable().Select(r => ((string)r["UserId"], (string)r["UserName"], (string)r["CompanyName"])));
            // One row fits the page, while total reports both members.
            Assert.Single(JobLevelUser.GetJobLevelUsers(level, 1, out int total).Rows);
            Assert.Equal(2, total);
            // The first row holds the four column headings. Data rows follow in descending
            // user-name order with an empty gender column.
            var rows = TestData.ExportRows(new JobLevelUserExport(level, company, null, "UserName", SortType.Desc));
            Assert.Equal(new[] { "用户名", "姓名", "性别", "所属机构" }, rows[0]);
            Assert.Equal(new[] { new[] { bob, "Bob", "", "Shift" }, new[] { alice, "Alice", "", "Plant" } }, rows.Skip(1));

            // Only members come back, one row each, so outsider adds nothing.
            Assert.Equal(new object[] { level, level }, JobLevelUser.GetHasJobLevelUsers(new List<string> { alice, bob, outsider }).AsEnumerable().Select(r => r["JobLevelId"]));
            Assert.Equal(level, JobLevelUser.GetRelatedJobLevelId(alice));
            // A user without a level gives Guid.Empty.
            Assert.Equal(Guid.Empty, JobLevelUser.GetRelatedJobLevelId(outsider));

            var relation = JobLevelUser.Search<Model.JobLevel.JobLevelUser>(JobLevelId: level, UserId: alice).Single();
            Assert.True(JobLevelUser.Exists(relation.RelationId, level, alice));
            Assert.False(JobLevelUser.Exists(relation.RelationId, Guid.NewGuid()));
            var other = AddLevel(TestData.Unique("Turner"), company).ID;
            relation.JobLevelId = other;
            Assert.True(JobLevelUser.Update(relation));
            Assert.Equal(other, JobLevelUser.GetModelByCache(relation.RelationId).JobLevelId);
            // Every key passed must match. After the move, the old level id no longer fits, so
            // nothing is deleted.
            Assert.False(JobLevelUser.Delete(relation.RelationId, level));
            Assert.True(JobLevelUser.Delete(relation.RelationId, other, alice));
            var bobs = JobLevelUser.Search<Model.JobLevel.JobLevelUser>(UserId: bob).Single().RelationId;
            // The bulk Delete takes ids joined by '|'. For bob's id given twice, a non-id part and
            // an unknown id, it returns 1.
            Assert.Equal(1, JobLevelUser.Delete($"{bobs}|junk|{bobs}|{Guid.NewGuid()}"));
            // With both relations gone, neither user has a level.
            Assert.Empty(JobLevelUser.GetHasJobLevelUsers(new List<string> { alice, bob }).Rows);

            // a relation whose deleted flag is null is a live one, as in the members list
            JobLevelUser.Add(new Model.JobLevel.JobLevelUser { RelationId = Guid.NewGuid(), JobLevelId = level, UserId = alice });
            Assert.Equal(new object[] { level }, JobLevelUser.GetHasJobLevelUsers(new List<string> { alice }).AsEnumerable().Select(r => r["JobLevelId"]));
            // The DeleteSign 0 filter matches the null-flag relation too, and it is the only live
            // one left for this user.
            Assert.Single(JobLevelUser.Search<Model.JobLevel.JobLevelUser>(UserId: alice, DeleteSign: 0));
        }
    }
}
