/*
 * Checks that a skill category and a management category sharing one name stay apart by their kind
 * (1 or 0). It then covers lookup, update, column-limited and top-N listing, and bulk deletion
 * against those same two rows. The name contains an apostrophe, so queries built from it must
 * handle quoting.
 */
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class PeopleManageSkillTests
    {
        [Fact]
        public void CategoriesResolveByNameAndKind()
        {
            var name = TestData.Unique("Lathe'");
            Assert.True(PeopleManageSkill.Add(new Model.PeopleManageSkill { TypeName = name, Flag = 1, ManageSkillType = 1 }));
            Assert.True(PeopleManageSkill.Add(new Model.PeopleManageSkill { TypeName = name, Flag = 1, ManageSkillType = 0 }));
            var skill = PeopleManageSkill.GetTrainManageSkillId(name, 1);
            var management = PeopleManageSkill.GetTrainManageSkillId(name, 0);
            Assert.NotEqual(0, skill);
            Assert.NotEqual(skill, management);
            // A name with no matching row yields 0, not an exception.
            Assert.Equal(0, PeopleManageSkill.GetTrainManageSkillId(name + "x", 1));
            Assert.True(PeopleManageSkill.Exists(skill));

            var model = PeopleManageSkill.GetModel(skill);
            model.TypeName = name + "2";
            Assert.True(PeopleManageSkill.Update(model));
            // The renamed row is found again by its new name and kind 1, so Update changed
            // TypeName in place and kept the ID.
            Assert.Equal(skill, PeopleManageSkill.GetModel(name + "2", 1).ID);
            var fields = PeopleManageSkill.GetList("[ID], [TypeName]", $"[ID] = {skill}");
            Assert.Equal((1, 2), (fields.Rows.Count, fields.Columns.Count));
            // The filter is raw SQL text, so the apostrophe is doubled here. A top of 1 ordered by
            // ID descending is expected to return the later-added management row.
            var top = PeopleManageSkill.GetList(1, $"[TypeName] like '{name.Replace("'", "''")}%'", "[ID] desc");
            Assert.Equal(new[] { management }, PeopleManageSkill.DataTableToList(top).Select(m => m.ID));
            Assert.Contains(PeopleManageSkill.GetModelList(""), m => m.ID == skill);
            Assert.Contains(PeopleManageSkill.GetAllList().AsEnumerable(), r => (int)r["ID"] == management);

            Assert.True(PeopleManageSkill.DeleteList($"{skill},{management}"));
            Assert.False(PeopleManageSkill.Exists(skill));
            // management was already removed by DeleteList, so a second delete reports false.
            Assert.False(PeopleManageSkill.Delete(management));
        }
    }
}
