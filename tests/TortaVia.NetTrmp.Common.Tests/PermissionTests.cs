/*
 * Integration tests for permissions. They cover definitions grouped by module, management ranges
 * and their cache, and role groups and their members. They also cover permissions granted through
 * roles or directly, checks limited by company, and clearing from the person side. Ids come from
 * TestData.UniqueNumber and companies are new per test, so no test sees another's grants. Held
 * returns a user's current permission ids sorted, so expectations are written as sorted arrays.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL.Permission;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Environment;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class PermissionTests
    {
        /// <summary>
        /// An empty enum, used only to cast raw permission ids into the enum type HavePermission
        /// and CanManager take. The cast compiles for any int.
        /// </summary>
        private enum Perm { }

        private static int[] Held(string username) => UserPermission.GetUserPermissions(username).OrderBy(p => p).ToArray();

        private static int[] Sorted(params int[] ids) => ids.OrderBy(p => p).ToArray();

        /// <summary>
        /// Creates an active role applied to company, with its permission ids stored '|'-joined
        /// (empty when none), and returns the new role id.
        /// </summary>
        private static int AddRole(string company, params int[] permissions) => RoleGroup.Add(new Model.Permission.RoleGroup
        {
            Name = TestData.Unique("role"), AppliedRange = company, Permissions = string.Join("|", permissions), IsActive = 1
        });

        /// <summary>
        /// Builds a definition in class "Exam". order sets ClassOrder and the description suffix.
        /// </summary>
        private static Model.Permission.Permissions Definition(int id, int moudle, int order) => new Model.Permission.Permissions
        {
            ID = id, MoudleID = moudle, Class = "Exam", ClassOrder = order, Description = "perm " + order
        };

        [Fact]
        public void PermissionDefinitionsAndTheirHolders()
        {
            int moudle = TestData.UniqueNumber(), p1 = TestData.UniqueNumber(), p2 = TestData.UniqueNumber();
            var company = TestData.AddCompany("Perm");
            var holder = TestData.AddPerson(company, "Holder");
            var elsewhere = TestData.AddPerson(TestData.AddCompany("Other"));
            Assert.True(Permissions.Add(Definition(p1, moudle, 1)));
            Assert.True(Permissions.Add(Definition(p2, moudle, 2)));
            Assert.True(Permissions.Exists(p1));
            var changed = Definition(p2, moudle, 2);
            changed.Description = "write";
            changed.GlobalFlag = 1;
            Assert.True(Permissions.Update(changed));
            Assert.Equal("write", Permissions.GetModelByCache(p2).Description);

            // The module's ids come back as p1, then p2.
            Assert.Equal(new[] { p1, p2 }, Permissions.GetMoudlePermissionIDs(moudle));
            // True when any listed id belongs to the module. The unrelated 5 alone gives false.
            Assert.True(Permissions.HaveMoudlePermission(moudle, new[] { 5, p2 }));
            Assert.False(Permissions.HaveMoudlePermission(moudle, new[] { 5 }));

            UserPermission.AddGeneralPermissions(holder.Username, new List<int> { p2 });
            UserPermission.AddGeneralPermissions(elsewhere.Username, new List<int> { p2 });
            // false lists only the module permissions the user holds; true lists all of the
            // module's permissions.
            Assert.Equal(new[] { p2 }, Permissions.GetPermissionsByUser(false, holder.Username, moudle).Select(p => p.ID));
            Assert.Equal(new[] { p1, p2 }, Permissions.GetPermissionsByUser(true, holder.Username, moudle).Select(p => p.ID));
            // elsewhere also holds p2 but in another company, so the lookups limited to company
            // return only the holder.
            Assert.Equal(new object[] { "Holder" }, Permissions.GetNameByPermissionId(p2, company).AsEnumerable().Select(r => r[0]));
            Assert.Equal(new object[] { holder.Username }, Permissions.GetUserNameByPermissionId(p2, company).AsEnumerable().Select(r => r[0]));

            Assert.True(Permissions.Delete(p1));
            Assert.Null(Permissions.GetModel(p1));
        }

        [Fact]
        public void ManagementRangesAreCachedUntilChanged()
        {
            var company = TestData.AddCompany("Head");
            var sub = TestData.AddCompany("Branch", company);
            var apply = TestData.AddCompany("Apply");
            var manager = TestData.AddPerson(sub, "Manager");
            var heir = TestData.AddPerson(sub, "Heir");
            var plain = TestData.AddPerson(company, "Plain");
            // With no range record, GetRange falls back to the person's own company, sub.
            Assert.Equal(sub, PeopleRange.GetRange(manager.Username));

            var range = new Model.Permission.PeopleRange { Username = manager.Username, CompanyID = company, ApplyRange = apply, Flag = 1 };
            // Add returns the new record id, which is stored back for the later lookups.
            range.ID = PeopleRange.Add(range);
            Assert.True(PeopleRange.Exists(range.ID));
            Assert.Equal(manager.Username, PeopleRange.GetModelByCache(range.ID).Username);
            // The record's CompanyID now overrides the own company, and ApplyRange is reported
            // separately.
            Assert.Equal(company, PeopleRange.GetRange(manager.Username));
            Assert.Equal(apply, PeopleRange.GetApplyRange(manager.Username));
            Assert.Equal(apply, PeopleRange.GetModel(manager.Username).ApplyRange);

            // Passing 1 lists people who have a range record, 0 those without, and -1 everyone.
            // The row carries the manager's own company name, "Branch".
            var assigned = PeopleRange.GetManagerRange(company, null, null, null, 1, "0", "name", SortType.Asc, new PageInfo { IsPage = false });
            Assert.Equal(new object[] { manager.Username }, assigned.AsEnumerable().Select(r => r["Username"]));
            Assert.Equal("Branch", assigned.Rows[0]["CompanyName"]);
            // The unknown sort key "bad" is accepted, and the test expects heir before plain.
            var unassigned = PeopleRange.GetManagerRange(company, null, null, null, 0, "0", "bad", SortType.Asc, new PageInfo { IsPage = false });
            Assert.Equal(new object[] { heir.Username, plain.Username }, unassigned.AsEnumerable().Select(r => r["Username"]));
            Assert.Single(PeopleRange.GetManagerRange(company, null, null, "Pla", -1, "0", "username", SortType.Desc, new PageInfo { IsPage = false }).Rows);

            // Moves the one record to heir. manager falls back to sub and heir gains company.
            Assert.Equal(1, PeopleRange.TransferRange(manager.Username, heir.Username));
            Assert.Equal(sub, PeopleRange.GetRange(manager.Username));
            Assert.Equal(company, PeopleRange.GetRange(heir.Username));
            range.Username = heir.Username;
            range.Flag = 0;
            Assert.True(PeopleRange.Update(range));
            // With Flag 0 the test expects heir's own company sub, not the stored apply.
            Assert.Equal(sub, PeopleRange.GetApplyRange(heir.Username));
            Assert.Equal(0, PeopleRange.GetModelByCache(range.ID).Flag);
            Assert.True(PeopleRange.Delete(range.ID));
            Assert.False(PeopleRange.Exists(range.ID));
            Assert.Null(PeopleRange.GetModelByCache(range.ID));
            // The record lifts plain from company to sub. Deleting it restores the own company.
            var plainRange = PeopleRange.Add(new Model.Permission.PeopleRange { Username = plain.Username, CompanyID = sub, Flag = 1 });
            Assert.Equal(sub, PeopleRange.GetRange(plain.Username));
            Assert.True(PeopleRange.Delete(plainRange));
            Assert.Equal(company, PeopleRange.GetRange(plain.Username));
        }

        [Fact]
        public void DeletingARoleRemovesItsMembersAndTheirRolePermissions()
        {
            int granted = TestData.UniqueNumber(), general = TestData.UniqueNumber();
            var company = TestData.AddCompany("Roles");
            var user = TestData.AddPerson(company);
            int roleId = AddRole(company, granted);
            Assert.True(RoleGroup.Exists(roleId));
            var role = RoleGroup.GetModel(roleId);
            role.Remark = "auditors";
            Assert.True(RoleGroup.Update(role));
            Assert.Equal("auditors", RoleGroup.GetModelByCache(roleId).Remark);

            // AddUser returns 1 for a new membership, which grants the role's permission.
            Assert.Equal(1, RoleUser.AddUser(roleId, user.Username));
            UserPermission.AddGeneralPermissions(user.Username, new List<int> { general });
            Assert.True(UserPermission.HavePermission(user.Username, (Perm)granted));

            // Deleting the role removes its memberships and the permissions granted through it.
            // The direct general grant stays, as Held shows.
            Assert.True(RoleGroup.Delete(roleId));
            Assert.False(RoleGroup.Exists(roleId));
            Assert.Equal(0, RoleUser.GetUserRoles(user.Username).Rows.Count);
            Assert.False(UserPermission.HavePermission(user.Username, (Perm)granted));
            Assert.Equal(new[] { general }, Held(user.Username));
        }

        [Fact]
        public void AddingRoleMembersAndListingThem()
        {
            int perm = TestData.UniqueNumber();
            var company = TestData.AddCompany("Members");
            var alice = TestData.AddPerson(company, "Alice");
            var bob = TestData.AddPerson(TestData.AddCompany("Desk", company), "Bob");
            int roleId = AddRole(company, perm);
            var ghost = TestData.Unique("ghost");
            var users = new Dictionary<string, int> { [alice.Username] = 0, [bob.Username] = 0, [ghost] = 0 };
            // Each entry gets a result code: 1 added (alice, bob), 3 for the unknown ghost. The
            // return value counts the 2 added.
            Assert.Equal(2, RoleUser.AddUsers(roleId, new List<int> { perm }, ref users));
            Assert.Equal(new[] { 1, 1, 3 }, users.Values);
            users = new Dictionary<string, int> { [alice.Username] = 0 };
            Assert.Equal(0, RoleUser.AddUsers(roleId, new List<int> { perm }, ref users));
            // Adding an existing member gets code 2, counts 0, and creates no duplicate.
            Assert.Equal(2, users[alice.Username]);
            // bob is already a member, so the return value is 2 again; his permission from the
            // first add remains.
            Assert.Equal(2, RoleUser.AddUser(roleId, new List<int>(), bob.Username));
            Assert.True(UserPermission.HavePermission(bob.Username, (Perm)perm));

            Assert.Equal(roleId, (int)RoleUser.GetUserRoles(alice.Username).Rows[0]["RoleID"]);
            // -1 returns every member, while 1 returns a single row. Both report the total of 2
            // through the out parameter.
            RoleUser.GetRoleUsers(roleId, -1, out int all);
            Assert.Single(RoleUser.GetRoleUsers(roleId, 1, out int paged).Rows);
            Assert.Equal(new[] { 2, 2 }, new[] { all, paged });
            // Filtering by "Bo" under company also reaches bob in its child company Desk.
            var found = RoleUser.GetRoleUsers(roleId, company, "Bo", "0", "companyname", SortType.Asc, new PageInfo { IsPage = false });
            Assert.Equal(new object[] { bob.Username }, found.AsEnumerable().Select(r => r["Username"]));

            // The export's first row is the header. Rows follow by name descending, with blank sex
            // and the short company name.
            var rows = TestData.ExportRows(new RoleUserExport(roleId, company, null, "name", SortType.Desc));
            Assert.Equal(new[] { "用户名", "姓名", "性别", "所属机构" }, rows[0]);
            Assert.Equal(new[] { bob.Username, "Bob", "", "Desk" }, rows[1]);
            Assert.Equal(new[] { alice.Username, "Alice", "", "Members" }, rows[2]);
        }

        [Fact]
        public void RemovingAndHandingOverRoleMembers()
        {
            int perm = TestData.UniqueNumber();
            var company = TestData.AddCompany("Handover");
            var alice = TestData.AddPerson(company);
            var bob = TestData.AddPerson(company);
            int roleId = AddRole(company, perm), otherRole = AddRole(company);
            RoleUser.AddUser(roleId, alice.Username);
            // The membership row id is read from GetUserRoles, then loaded by id.
            var relation = RoleUser.GetModelByCache((int)RoleUser.GetUserRoles(alice.Username).Rows[0]["ID"]);
            Assert.True(RoleUser.Delete(relation.ID));
            Assert.False(RoleUser.Exists(relation.ID));
            Assert.Null(RoleUser.GetModelByCache(relation.ID));
            // Deleting the membership also removes the permission the role granted.
            Assert.Empty(Held(alice.Username));

            RoleUser.AddUser(roleId, alice.Username);
            RoleUser.AddUser(otherRole, alice.Username);
            // Both of alice's memberships move to bob, returning 2.
            Assert.Equal(2, RoleUser.TransferUser(alice.Username, bob.Username));
            Assert.True(RoleUser.Exists(bob.Username, roleId));
            // The array form removes only otherRole; the bare form then removes the remaining
            // roleId.
            Assert.Equal(1, RoleUser.ClearUserRole(bob.Username, new[] { otherRole }));
            Assert.Equal(1, RoleUser.ClearUserRole(bob.Username));
            RoleUser.AddUser(roleId, alice.Username);
            RoleUser.AddUser(roleId, bob.Username);
            // Removes both members from the role, returning 2.
            Assert.Equal(2, RoleUser.ClearRoleUser(roleId));
            Assert.False(RoleUser.Exists(alice.Username, roleId));
        }

        [Fact]
        public void GrantingPermissionsThroughRolesAndDirectly()
        {
            int p1 = TestData.UniqueNumber(), p2 = TestData.UniqueNumber(), p3 = TestData.UniqueNumber();
            var company = TestData.AddCompany("Grants");
            var alice = TestData.AddPerson(company);
            var bob = TestData.AddPerson(company);
            int roleId = AddRole(company, p1);
            RoleUser.AddUser(roleId, alice.Username);
            // Replacing the role's permissions updates existing members, so alice now holds p2
            // instead of p1.
            Assert.True(UserPermission.UpdateRolePermissions(roleId, new List<int> { p2 }));
            Assert.Equal(new[] { p2 }, Held(alice.Username));
            // bob receives p2 through the role without being a member.
            Assert.True(UserPermission.AddRolePermissions(roleId, new List<string> { bob.Username }, new List<int> { p2 }));
            // Neither p1 nor p3 was held directly, so both are added.
            Assert.Equal(2, UserPermission.AddGeneralPermissions(alice.Username, new List<int> { p1, p3 }));
            Assert.Equal(Sorted(p1, p2, p3), Held(alice.Username));

            // Only p3 is a direct grant, since p2 came from the role, so 1 row is cleared.
            Assert.Equal(1, UserPermission.ClearGeneralPermission(alice.Username, new List<int> { p3, p2 }));
            // Removes alice's role-granted p2, leaving p1.
            Assert.Equal(1, UserPermission.ClearRolePermission(alice.Username, new[] { roleId }));
            Assert.Equal(new[] { p1 }, Held(alice.Username));
            Assert.Equal(1, UserPermission.ClearGeneralPermission(alice.Username));
            // The role's last grant, bob's p2, is removed.
            Assert.Equal(1, UserPermission.ClearPermission(roleId));
            Assert.Empty(Held(bob.Username));

            // A record written with a RoleID counts as a role grant.
            int id = UserPermission.Add(new Model.Permission.UserPermission { Username = alice.Username, PermissionID = p1, RoleID = roleId });
            UserPermission.AddGeneralPermissions(alice.Username, new List<int> { p3 });
            Assert.True(UserPermission.Exists(id));
            // The flag with a null RoleID keeps only the direct p3 row.
            Assert.Equal(1, UserPermission.Search(Username: alice.Username, IsSearchRoleID: true, RoleID: null).Rows.Count);
            var grant = UserPermission.GetModelByCache(id);
            grant.PermissionID = p2;
            Assert.True(UserPermission.Update(grant));
            Assert.Equal(p2, UserPermission.GetModel(id).PermissionID);
            // Without a role list, every role grant is cleared: the one row, now p2.
            Assert.Equal(1, UserPermission.ClearRolePermission(alice.Username));
            Assert.Equal(new[] { p3 }, Held(alice.Username));
            // The remaining p3 moves to bob, so alice is left empty.
            Assert.Equal(1, UserPermission.TransferPermission(alice.Username, bob.Username));
            Assert.Equal(new[] { p3 }, Held(bob.Username));
            Assert.Equal(1, UserPermission.ClearUserPermission(bob.Username));
            int left = UserPermission.Add(new Model.Permission.UserPermission { Username = bob.Username, PermissionID = p1 });
            Assert.True(UserPermission.Delete(left));
            Assert.Empty(Held(alice.Username).Concat(Held(bob.Username)));
        }

        [Fact]
        public void CheckingPermissionsAndManagedCompanies()
        {
            int perm = TestData.UniqueNumber(), later = TestData.UniqueNumber();
            var company = TestData.AddCompany("Checks");
            var sub = TestData.AddCompany("Unit", company);
            var manager = TestData.AddPerson(company, "Manager");
            var clerk = TestData.AddPerson(sub, "Clerk");
            // The system manager passes every permission check without any grant.
            Assert.True(UserPermission.HavePermission(NetTrmpConst.SystemManager, (Perm)perm));
            Assert.False(UserPermission.HavePermission(manager.Username, (Perm)perm));
            Assert.False(UserPermission.HavePermission(" ", (Perm)perm));
            UserPermission.AddGeneralPermissions(manager.Username, new List<int> { perm });
            Assert.True(UserPermission.HavePermission(manager.Username, (Perm)perm));
            // The manager's company contains sub, so managing it is allowed. An unrelated company,
            // the nonexistent id "sub" and the clerk without the permission are refused.
            Assert.True(UserPermission.CanManager(manager.Username, (Perm)perm, sub));
            Assert.False(UserPermission.CanManager(manager.Username, (Perm)perm, TestData.AddCompany("Far")));
            Assert.False(UserPermission.CanManager(manager.Username, (Perm)perm, "sub"));
            Assert.False(UserPermission.CanManager(clerk.Username, (Perm)perm, sub));

            // adding, changing and deleting a record refresh the cached permissions
            var record = new Model.Permission.UserPermission { Username = manager.Username, PermissionID = later };
            record.ID = UserPermission.Add(record);
            Assert.Contains(later, UserPermission.GetUserPermissions(manager.Username));
            record.PermissionID = later + 1;
            // After the change the old id is gone from the user's list and the new one is read by
            // id.
            Assert.True(UserPermission.Update(record));
            Assert.Equal(later + 1, UserPermission.GetModelByCache(record.ID).PermissionID);
            Assert.DoesNotContain(later, UserPermission.GetUserPermissions(manager.Username));
            Assert.True(UserPermission.Delete(record.ID));
            Assert.Null(UserPermission.GetModelByCache(record.ID));
            Assert.DoesNotContain(later + 1, UserPermission.GetUserPermissions(manager.Username));

            // Only the manager holds perm. The "without" list gives clerk with the short company
            // name; an unknown company gives nothing.
            var with = UserPermission.GetPeopleWithPermission(company, perm, new PageInfo { IsPage = false });
            Assert.Equal(new[] { (manager.Username, "Manager", "Checks") }, with.Select(p => (p.Username, p.Realname, p.CompanyName)));
            var without = UserPermission.GetPeopleWithOutPermission(company, perm, new PageInfo { IsPage = false, SortField1 = "Realname" });
            Assert.Equal(new[] { (clerk.Username, "Unit") }, without.Select(p => (p.Username, p.CompanyName)));
            Assert.Empty(UserPermission.GetPeopleWithPermission("none", perm, new PageInfo { IsPage = false }));
        }

        [Fact]
        public void ClearingAPersonsPermissionsFromThePeopleSide()
        {
            int p1 = TestData.UniqueNumber(), p2 = TestData.UniqueNumber(), g1 = TestData.UniqueNumber(), g2 = TestData.UniqueNumber();
            var company = TestData.AddCompany("Leaver");
            var user = TestData.AddPerson(company).Username;
            int r1 = AddRole(company, p1), r2 = AddRole(company, p2);
            RoleUser.AddUser(r1, user);
            RoleUser.AddUser(r2, user);
            UserPermission.AddGeneralPermissions(user, new List<int> { g1, g2 });

            // The string form splits on '|'. The test expects r1 and its p1 gone, with "x" and the
            // trailing empty piece causing no failure.
            BLL.People.ClearUserRolePermission(user, $"{r1}|x|");
            Assert.False(RoleUser.Exists(user, r1));
            Assert.Equal(Sorted(p2, g1, g2), Held(user));
            // false with g1 clears only that direct grant and keeps roles.
            BLL.People.ClearUserPermission(user, false, new List<int> { g1 });
            Assert.Equal(Sorted(p2, g2), Held(user));
            // The array form removes r2 and its p2, leaving g2.
            BLL.People.ClearUserRolePermission(user, new[] { r2 });
            Assert.Equal(new[] { g2 }, Held(user));

            RoleUser.AddUser(r1, user);
            // true with an empty list clears the role r1 but no direct grants, so g2 remains.
            BLL.People.ClearUserPermission(user, true, new List<int>());
            Assert.False(RoleUser.Exists(user, r1));
            Assert.Equal(new[] { g2 }, Held(user));
            RoleUser.AddUser(r1, user);
            // The bare overload clears every grant and membership.
            BLL.People.ClearUserPermission(user);
            Assert.Empty(Held(user));
            Assert.Equal(0, RoleUser.GetUserRoles(user).Rows.Count);
        }
    }
}
