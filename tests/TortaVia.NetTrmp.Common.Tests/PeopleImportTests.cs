/*
 * Drives PeopleImport over workbooks built by TestData.Workbook from a header row and string rows.
 * Run checks every row first. Only when all rows pass does it add new people, update listed fields
 * of existing people, write their job level, skill and type links, and raise PeopleSaved with the
 * manager id and the saved list. Failures are reported through Errors and AnalysisResults. The
 * third test sets the option that marks people in range who are missing from the sheet as not
 * audited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.BLL.JobLevel;
using TortaVia.Utility.EnDeCryption;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class PeopleImportTests
    {
        /// <summary>
        /// The base columns every workbook here starts with. The missing-column case drops one of
        /// them.
        /// </summary>
        private static readonly string[] Headers = { "用户名", "密码", "姓名", "是否审核", "机构编码" };

        [Fact]
        public void ImportAddsNewPeopleAndOverridesOnlyListedProperties()
        {
            var range = TestData.AddCompany("Plant");
            var shop = TestData.AddCompany("Shop", range);
            var existing = TestData.AddPerson(shop, "Old name");
            existing.Job = "Old job";
            People.Update(existing);
            var level = new Model.JobLevel.JobLevel { ID = Guid.NewGuid(), LevelName = TestData.Unique("rank"), CompanyId = range, IsActive = 1, DeleteSign = 0 };
            JobLevel.Add(level);
            var type = ManageSkillType.AddNotExist(TestData.Unique("type"));
            var skill = TestData.Unique("skill");
            PeopleManageSkill.Add(new Model.PeopleManageSkill { TypeName = skill, ManageSkillType = 1 });
            var username = TestData.Unique("n");
            var excel = TestData.Workbook(Headers.Concat(new[] { "职务", "职务级别", "人员类型", "技能" }).ToArray(),
                new[] { username, "secret1", "New", "是", "", "Welder", level.LevelName, type.MSText, skill },
                new[] { existing.Username, "x", "New name", "0", "", "New job", "", "", "" });

            // The last argument lists the columns allowed to overwrite an existing person. Only
            // the name column is listed, so the existing person gets the new name but keeps job,
            // audit flag and password.
            var import = new PeopleImport(excel, "admin", range, shop, true, false, new List<string> { "姓名" });
            List<Model.People> saved = null;
            import.PeopleSaved += (managerId, people) => saved = managerId == "admin" ? people : null;
            Assert.True(import.Run());

            Assert.Equal(new[] { username, existing.Username }, saved.Select(p => p.Username));
            var added = People.GetModel(username);
            // The password is stored as DeEnCode.Encode of the sheet value. An empty company cell
            // falls back to shop, and the audit text becomes "1".
            Assert.Equal((DeEnCode.Encode("secret1"), "New", "1", shop, "Welder"), (added.Password, added.Name, added.Audited, added.Company, added.Job));
            // The skill name maps to the id from GetTrainManageSkillId. The job-level name gives a
            // JobLevelUser row, and the person-type text links the type through PeopleMSRelation.
            Assert.Equal(PeopleManageSkill.GetTrainManageSkillId(skill, 1), added.TrainSkillType);
            Assert.Equal(level.ID, JobLevelUser.Search<Model.JobLevel.JobLevelUser>(UserId: username).Single().JobLevelId);
            Assert.Equal(new[] { type.MSId }, PeopleMSRelation.GetModelListByUsername(username).Select(r => r.MSId));
            var updated = People.GetModel(existing.Username);
            Assert.Equal(("New name", "Old job", "1", existing.Password), (updated.Name, updated.Job, updated.Audited, updated.Password));
        }

        [Fact]
        public void RowsWithErrorsAreReportedBySheetRowAndNothingIsSaved()
        {
            var range = TestData.AddCompany("Plant");
            var stranger = TestData.AddPerson(TestData.AddCompany("Other"));
            var level = new Model.JobLevel.JobLevel { ID = Guid.NewGuid(), LevelName = TestData.Unique("rank"), CompanyId = range, IsActive = 1, DeleteSign = 0 };
            JobLevel.Add(level);
            // The id-card number is "110" plus a 15-digit number, 18 characters in all.
            string username = TestData.Unique("n"), workNo = TestData.Unique("w"), idCard = "110" + TestData.UniqueNumber().ToString("D15");
            var excel = TestData.Workbook(Headers.Concat(new[] { "工位号", "身份证号", "职务级别" }).ToArray(),
                new[] { username, "secret1", "A", "1", range, workNo, idCard, level.LevelName },
                new[] { username, "secret1", "B", "1", range, workNo, idCard, "" },
                new[] { "", "", "", "", "", "", "", "" },
                new[] { "x", "123", "C", "maybe", "0:1", "", "", TestData.Unique("rank") },
                new[] { stranger.Username, "secret1", "D", "1", "", "", "", "" });

            var import = new PeopleImport(excel, "admin", range, range, true, false, new List<string>());
            var raised = false;
            import.PeopleSaved += (managerId, people) => raised = true;
            // The first row is valid, but the errors in the other rows fail the whole import.
            // Nobody is saved, the event is not raised, and the first row's job level is not
            // written.
            Assert.False(import.Run());

            Assert.False(raised || People.Exists(username));
            // the job rank of a row is not written when the import fails
            Assert.Empty(JobLevelUser.Search<Model.JobLevel.JobLevelUser>(UserId: username));
            // IntValue counts data rows from 0, so the four bad rows are 1 to 4 and Errors[1] is
            // the blank row. The messages number sheet rows with the header as row 1, so the
            // duplicate is row 3 against row 2.
            Assert.Equal(new[] { 1, 2, 3, 4 }, import.Errors.Select(e => e.IntValue));
            Assert.Equal("该行为空行", import.Errors[1].ShowMessage);
            // AnalysisResults holds three entries, one per non-blank bad row, and the blank row
            // appears only in Errors. Row 4's entry lists each failing check in turn, joined by
            // semicolons.
            Assert.Equal(new[] { "", "此行[3]用户名与第2行重复；此行用户工位号与第2行重复；此行用户身份证号与第2行重复；",
                "用户名格式有误；目标机构不在您管辖范围内；密码应当为6到20位的字符串；是否审核列的值应当为“是/否”或“1/0”；库中未找到该职务级别",
                "用户不在您管辖范围内；" }, import.AnalysisResults.Select(a => a.ErrorMessage));

            // Without the audit column, Run fails with a single missing-column error and no row
            // errors.
            var noAudit = new PeopleImport(TestData.Workbook(Headers.Where(h => h != "是否审核").ToArray(), new[] { username, "secret1", "A", range }),
                "admin", range, range, true, false, new List<string>());
            Assert.False(noAudit.Run());
            Assert.Equal(new[] { "缺少列 [是否审核]" }, noAudit.Errors.Select(e => e.ShowMessage));
        }

        [Fact]
        public void PeopleMissingFromTheSheetAreSetNotAudited()
        {
            var range = TestData.AddCompany("Plant");
            var listed = TestData.AddPerson(range);
            var missing = TestData.AddPerson(range);
            var outside = TestData.AddPerson(TestData.AddCompany("Other"));
            var excel = TestData.Workbook(Headers, new[] { listed.Username, "", "", "", "" });

            // With the last flag set, a person in range who is absent from the sheet gets Audited
            // "0". The listed person's blank cells leave that person's audited "1" as it was.
            Assert.True(new PeopleImport(excel, "admin", range, range, false, true, new List<string>()).Run());
            Assert.Equal(("1", "0"), (People.GetModel(listed.Username).Audited, People.GetModel(missing.Username).Audited));
            // people outside the manager's range are left as they are
            Assert.Equal("1", People.GetModel(outside.Username).Audited);
        }
    }
}
