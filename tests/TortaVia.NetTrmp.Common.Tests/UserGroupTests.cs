/*
 * Tests user groups and their members against a shared database, using companies and people made
 * by TestData. The first test checks which groups a person may manage: by company subtree, by
 * creator and by a people-range entry. It then updates groups and deletes them by id, by
 * pipe-separated string and by list. The second test adds members with a result code for each
 * user, then reads, pages, filters and exports them before soft- and hard-deleting the relations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL.UserGroup;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class UserGroupTests
    {
        /// <summary>
        /// Creates an active group in company and returns its id; deleteSign 1 makes the group
        /// start out flagged deleted.
        /// </summary>
        private static Guid AddGroup(string name, string company, string creator = "admin", int deleteSign = 0)
        {
            var group = new Model.UserGroup.UserGroup
            {
                GroupId = Guid.NewGuid(), GroupName = name, IsActive = 1, CompanyId = company, Creator = creator, CreateTime = DateTime.Now, DeleteSign = deleteSign
            };
            UserGroup.Add(group);
            return group.GroupId;
        }

        [Fact]
        public void GroupsAManagerMayManage()
        {
            var company = TestData.AddCompany("Groups");
            var far = TestData.AddCompany("Far");
            var manager = TestData.AddPerson(company).Username;
            var tag = TestData.Unique("g");
            // The shared tag in every name lets the name filter pick out just these four groups;
            // inSub lives in a child of company, and ownFar lives in an unrelated company but is
            // created by manager.
            Guid inSub = AddGroup(tag + " a", TestData.AddCompany("Sub", company)), ownFar = AddGroup(tag + " b", far, manager);
            // otherFar is neither under company nor made by manager, and deleted is manager's own
            // group but already flagged deleted.
            Guid otherFar = AddGroup(tag + " c", far), deleted = AddGroup(tag + " d", company, manager, 1);
            // The manager is expected to see the subtree group and their own group, not otherFar
            // or the deleted one; the unknown sort column bad still yields results.
            var manageable = UserGroup.GetManageableGroups(manager, tag, "bad", SortType.Desc, new PageInfo { IsPage = false });
            Assert.Equal(new object[] { ownFar, inSub }, manageable.AsEnumerable().Select(r => r["GroupId"]));
            var ranged = TestData.AddPerson(company).Username;
            // ranged is in the same company as manager, yet once a range on far exists, only far's
            // groups are expected, including otherFar but not inSub.
            BLL.Permission.PeopleRange.Add(new Model.Permission.PeopleRange { Username = ranged, CompanyID = far, Flag = 1 });
            manageable = UserGroup.GetManageableGroups(ranged, tag, "groupname", SortType.Asc, new PageInfo { IsPage = false });
            Assert.Equal(new object[] { ownFar, otherFar }, manageable.AsEnumerable().Select(r => r["GroupId"]));

            Assert.True(UserGroup.Exists(otherFar));
            var group = UserGroup.GetModel(otherFar);
            group.IsActive = 0;
            Assert.True(UserGroup.Update(group));
            Assert.Equal(0, UserGroup.GetModelByCache(otherFar).IsActive);
            Assert.True(UserGroup.Delete(inSub));
            // The string form skips the junk piece and counts the repeated id once, so two groups
            // are deleted.
            Assert.Equal(2, UserGroup.Delete($"{ownFar}|junk|{otherFar}|{ownFar}"));
            // The already-flagged group still counts as deleted, while the random id counts
            // nothing.
            Assert.Equal(1, UserGroup.Delete(new List<Guid> { deleted, Guid.NewGuid() }));
            Assert.Equal(0, UserGroup.Search(IsSearchGroupName: true, GroupName: tag + " d").Rows.Count);
        }

        [Fact]
        public void GroupMembers()
        {
            var company = TestData.AddCompany("Club");
            var alice = TestData.AddPerson(company, "Alice").Username;
            var bob = TestData.AddPerson(TestData.AddCompany("Team", company), "Bob").Username;
            var outsider = TestData.AddPerson(TestData.AddCompany("Away")).Username;
            Guid group = AddGroup(TestData.Unique("club"), company);
            // Each user's value is overwritten with a result code, and the dictionary keeps
            // insertion order, so the codes below read bob, alice, outsider, ghost.
            var users = new Dictionary<string, int> { [bob] = 0, [alice] = 0, [outsider] = 0, [TestData.Unique("ghost")] = 0 };
            Assert.Equal(2, GroupUser.AddUsers(group, "admin", company, users));
            // The two added users get 1, the person outside the company tree gets 3, and the
            // unknown username gets 2.
            Assert.Equal(new[] { 1, 1, 3, 2 }, users.Values);
            // Adding an existing member returns 4 and adds no second row, as the total of 2 below
            // shows.
            Assert.Equal(4, GroupUser.AddUser(group, "admin", company, alice));

            var found = GroupUser.GetGroupUsers(group, company, "Ali", "0", "sex", SortType.Asc, new PageInfo { IsPage = false });
            Assert.Equal(new[] { (alice, "Alice", "Club") }, found.AsEnumerable().Select(r => ((string)r["UserId"], (string)r["UserName"], (string)r["CompanyName"])));
            var all = GroupUser.GetGroupUsers(group, 0, out int total);
            // Page 0 returns both members with a total of 2, while page 1 returns a single row.
            Assert.Equal(new object[] { alice, bob }, all.AsEnumerable().Select(r => r["UserId"]));
            Assert.Equal(2, total);
            Assert.Single(GroupUser.GetGroupUsers(group, 1, out total).Rows);
            // Sorting by companyname descending puts Team before Club, and gender is empty because
            // AddPerson sets none.
            var rows = TestData.ExportRows(new GroupUserExport(group, company, null, "companyname", SortType.Desc));
            Assert.Equal(new[] { "用户名", "姓名", "性别", "所属机构" }, rows[0]);
            Assert.Equal(new[] { new[] { bob, "Bob", "", "Team" }, new[] { alice, "Alice", "", "Club" } }, rows.Skip(1));

            var relation = GroupUser.DataTableToArray(GroupUser.Search(null, true, group, true, alice)).Single();
            Assert.True(GroupUser.Exists(group, alice));
            // Flagging the relation deleted keeps it readable through the cache but drops it from
            // the member total.
            relation.DeleteSign = 1;
            Assert.True(GroupUser.Update(relation));
            Assert.Equal(1, GroupUser.GetModelByCache(relation.RelationId).DeleteSign);
            GroupUser.GetGroupUsers(group, 0, out total);
            Assert.Equal(1, total);
            // Delete removes the row itself, so GetModel returns null.
            Assert.True(GroupUser.Delete(relation.RelationId));
            Assert.Null(GroupUser.GetModel(relation.RelationId));
            // Row 1 of the earlier list is bob's relation, because that list ran alice then bob.
            var bobs = (Guid)all.Rows[1]["RelationId"];
            Assert.Equal(1, GroupUser.Delete($"{bobs}|junk|{bobs}"));
            // After Bob is added again, his new relation is the only row left, which the list
            // overload below deletes.
            GroupUser.AddUser(group, "admin", company, bob);
            var again = (Guid)GroupUser.GetGroupUsers(group, 0, out total).Rows[0]["RelationId"];
            Assert.Equal(1, GroupUser.Delete(new List<Guid> { again, Guid.NewGuid() }));
            Assert.False(GroupUser.Exists(group, bob));
        }
    }
}
