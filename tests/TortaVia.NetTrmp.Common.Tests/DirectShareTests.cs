using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.BLL.DirectShare;
using TortaVia.NetTrmp.Common.BLL.JobLevel;
using TortaVia.NetTrmp.Common.BLL.Permission;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.Utility.StringHelper;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    /// <summary>
    /// A direct share names who may see something, by one type: user, company, type, tag, role,
    /// position, IP range, public or secrecy. Each type keeps its values in its own provider table.
    /// </summary>
    public class DirectShareTests
    {
        /// <summary>
        /// Passes null as the third argument and keeps only the share id.
        /// </summary>
        internal static Guid Share(DirectionalType type, string values) => DirectShare.AddOrUpdateDirectShare(type, values, null).ID;

        /// <summary>
        /// The default parent is Guid.Empty, so a type made without a parent is top-level.
        /// </summary>
        internal static Guid NewType(string text, Guid parent = default)
        {
            var model = new Model.ManageSkillType { MSId = Guid.NewGuid(), MSText = text, ParentMSId = parent, CreateTime = DateTime.Now, UpdateTime = DateTime.Now };
            Assert.True(ManageSkillType.Add(model, true));
            return model.MSId;
        }

        /// <summary>
        /// Writes the Tag and PeopleTag rows directly. Each username given becomes a member of the
        /// tag.
        /// </summary>
        private static Guid NewTag(string name, params string[] usernames)
        {
            var id = Guid.NewGuid();
            TestData.Sql("insert into Tag (ID, Name) values (@p0, @p1)", id, name);
            foreach (var username in usernames)
                TestData.Sql("insert into PeopleTag (TagId, Username) values (@p0, @p1)", id, username);
            return id;
        }

        private static int NewRole(string name, params string[] usernames)
        {
            var role = RoleGroup.Add(new Model.Permission.RoleGroup { Name = name, AppliedRange = "0" });
            foreach (var username in usernames)
                RoleUser.Add(new Model.Permission.RoleUser { RoleID = role, Username = username });
            return role;
        }

        /// <summary>
        /// A DeleteSign of 1 marks the person's relation as deleted. The tests expect that person
        /// to be outside the position.
        /// </summary>
        private static Guid NewLevel(string name, params (string Username, int DeleteSign)[] members)
        {
            var level = new Model.JobLevel.JobLevel { ID = Guid.NewGuid(), LevelName = name, IsActive = 1, DeleteSign = 0 };
            Assert.True(JobLevel.Add(level));
            foreach (var (username, deleteSign) in members)
                JobLevelUser.Add(new Model.JobLevel.JobLevelUser { RelationId = Guid.NewGuid(), JobLevelId = level.ID, UserId = username, DeleteSign = deleteSign });
            return level.ID;
        }

        private static string[] Usernames(DataTable dt) => dt.AsEnumerable().Select(r => r.Field<string>("Username")).ToArray();

        /// <summary>
        /// Comparing a tuple shows the type and both values together when one of them differs.
        /// </summary>
        private static void AssertInfo(Guid share, DirectionalType type, string value1, string value2)
        {
            Assert.True(DirectShare.GetDirectShareInfo(share, out var t, out var v1, out var v2));
            Assert.Equal((type, value1, value2), (t, v1, v2));
        }

        [Fact]
        public void SameTypeAndContentReuseOneShare()
        {
            var u1 = TestData.Unique("u");
            var u2 = TestData.Unique("u");
            // Order, empty entries and duplicates in the content do not matter. "u2|u1" and
            // "|u1|u2|u1" resolve to the same share.
            var first = DirectShare.AddOrUpdateDirectShare(DirectionalType.user, u2 + "|" + u1, null);
            var again = DirectShare.AddOrUpdateDirectShare(DirectionalType.user, "|" + u1 + "|" + u2 + "|" + u1, null);
            Assert.Equal(first.ID, again.ID);
            // Reusing a share raises its reference count rather than adding rows. Only the two
            // distinct users are stored.
            Assert.Equal(2, DirectShare.GetModel(first.ID).ReferenceCount);
            Assert.Equal(2, DirectShare_user.Search(first.ID).Rows.Count);
            // the type is part of the key
            Assert.NotEqual(first.ID, Share(DirectionalType.company, u1 + "|" + u2));
            // Secrecy and public each map to one share. For public, the content is ignored.
            Assert.Equal(DirectShare.AddSecrecy(), DirectShare.AddSecrecy());
            Assert.Equal(DirectShare.AddPublic(), Share(DirectionalType.publics, "ignored"));
            Assert.NotEqual(DirectShare.AddPublic(), DirectShare.AddSecrecy());

            // The code is computed over the '|'-separated values with empties and duplicates
            // dropped and the rest sorted. "b|a||b|" therefore matches "a|b", and "" matches "||".
            var code = DirectShare.GetDirectShareContentMd5Code("b|a||b|", out var values);
            Assert.Equal(new[] { "a", "b" }, values);
            Assert.Equal(code, DirectShare.GetDirectShareContentMd5Code("a|b", out _));
            Assert.Equal(DirectShare.GetDirectShareContentMd5Code("", out _), DirectShare.GetDirectShareContentMd5Code("||", out values));
            Assert.Empty(values);
        }

        [Fact]
        public void ShareInfoGivesTypeValuesAndNames()
        {
            var parent = TestData.AddCompany("North");
            var child = TestData.AddCompany("Harbin", parent);
            // A joint implementation group is stored and reported as a company share. Its ids come
            // back parent first, with the names in the same order.
            var group = Share(DirectionalType.JointImplementationGroup, child + "|" + parent);
            AssertInfo(group, DirectionalType.company, parent + "|" + child, "North|Harbin");
            var person = TestData.AddPerson(parent, "Zhang");
            AssertInfo(Share(DirectionalType.user, person.Username), DirectionalType.user, person.Username, "Zhang");
            var typeText = TestData.Unique("Type");
            var type = NewType(typeText);
            // Entries that are not valid for the type ("not-a-guid" here, "x" for a role,
            // Guid.Empty for a position) are dropped from the stored values.
            AssertInfo(Share(DirectionalType.MSType, type + "|not-a-guid"), DirectionalType.MSType, type.ToString(), typeText);
            var tag = NewTag("Mentor");
            AssertInfo(Share(DirectionalType.Tag, tag.ToString()), DirectionalType.Tag, tag.ToString(), "Mentor");
            // Two ranges are given, but the info reports only the first range, in both value
            // strings.
            AssertInfo(Share(DirectionalType.IP, "10.1.0.1-10.1.0.9|10.2.0.1"), DirectionalType.IP, "10.1.0.1-10.1.0.9", "10.1.0.1-10.1.0.9");
            var role = NewRole("Auditor");
            AssertInfo(Share(DirectionalType.role, role + "|x"), DirectionalType.role, role.ToString(), "Auditor");
            var level = NewLevel("Welder");
            AssertInfo(Share(DirectionalType.Position, level + "|" + Guid.Empty), DirectionalType.Position, level.ToString(), "Welder");
            AssertInfo(DirectShare.AddSecrecy(), DirectionalType.secrecy, "", "");
            // An unknown share returns false and reports type -1.
            Assert.False(DirectShare.GetDirectShareInfo(Guid.NewGuid(), out var missing, out _, out _));
            Assert.Equal((DirectionalType)(-1), missing);

            var model = DirectShare.GetModel(group);
            Assert.Equal((int)DirectionalType.JointImplementationGroup, model.Type);
            Assert.Equal(group, DirectShare.GetModel(DirectionalType.JointImplementationGroup, model.ContentMd5Code).ID);
            // Lookup by content code is per type, so the same code under company finds nothing.
            Assert.Null(DirectShare.GetModel(DirectionalType.company, model.ContentMd5Code));
            Assert.Equal(model.ContentMd5Code, DirectShare.GetModelByCache(group).ContentMd5Code);
            var found = DirectShare.DataTableToArray(DirectShare.Search(Type: model.Type, IsSearchContentMd5Code: true, contentMd5Code: model.ContentMd5Code));
            Assert.Equal(group, Assert.Single(found).ID);
        }

        [Fact]
        public void AccessCheckFollowsTheShareType()
        {
            var parent = TestData.AddCompany("Parent");
            var child = TestData.AddCompany("Child", parent);
            var p = TestData.AddPerson(child);
            var q = TestData.AddPerson(TestData.AddCompany("Other"));
            // The IP defaults to 0, which no IP share admits.
            bool In(Guid share, Model.People x, uint ip = 0) => DirectShare.IsInShareExIP(share, x.Username, x.Company, ip);

            Assert.True(In(DirectShare.AddPublic(), q));
            Assert.False(In(DirectShare.AddSecrecy(), p));
            var user = Share(DirectionalType.user, p.Username);
            Assert.True(In(user, p));
            Assert.False(In(user, q));
            var company = Share(DirectionalType.company, parent);
            // A company share also admits people in its sub-companies.
            Assert.True(In(company, p));
            Assert.False(In(company, q));
            // The company id must match exactly. An id with an extra digit appended is not treated
            // as the same company.
            Assert.False(DirectShare.IsInShareExIP(company, "x", parent + "9"));
            // A share on a child company does not admit someone placed in the parent.
            Assert.False(DirectShare.IsInShareExIP(Share(DirectionalType.company, child), "x", parent));
            var type = NewType(TestData.Unique("Type"));
            PeopleMSRelation.AddRelation(p.Username, type);
            var byType = Share(DirectionalType.MSType, type.ToString());
            Assert.True(In(byType, p));
            Assert.False(In(byType, q));
            var byTag = Share(DirectionalType.Tag, NewTag("Team", p.Username).ToString());
            Assert.True(In(byTag, p));
            Assert.False(In(byTag, q));
            var byRole = Share(DirectionalType.role, NewRole("Clerk", p.Username).ToString());
            Assert.True(In(byRole, p));
            Assert.False(In(byRole, q));
            // a relation marked deleted no longer holds the position
            var byPosition = Share(DirectionalType.Position, NewLevel("Fitter", (p.Username, 0), (q.Username, 1)).ToString());
            Assert.True(In(byPosition, p));
            Assert.False(In(byPosition, q));
            var byIP = Share(DirectionalType.IP, "192.168.5.10-192.168.5.20");
            Assert.True(In(byIP, q, IPChange.ToUint32("192.168.5.15")));
            Assert.False(In(byIP, q, IPChange.ToUint32("192.168.5.21")));
            Assert.False(In(byIP, q));
            Assert.False(In(Guid.NewGuid(), p));
        }

        [Fact]
        public void SharePeopleArePagedSortedAndFiltered()
        {
            var parent = TestData.AddCompany("Parent");
            var child = TestData.AddCompany("Child", parent);
            var people = new[] { TestData.AddPerson(parent, "Li A"), TestData.AddPerson(child, "Zhao B"), TestData.AddPerson(child, "Li C") };
            TestData.AddPerson(TestData.AddCompany("Other"));
            var share = Share(DirectionalType.company, parent);
            var sorted = people.Select(x => x.Username).OrderBy(x => x, StringComparer.Ordinal).ToArray();

            // CurrentPageIndex is zero-based: page 1 with size 2 holds the third person. The call
            // also fills RecordCount with the full total and sets a default sort field.
            var page = new Model.PageInfo { IsPage = true, PageSize = 2, CurrentPageIndex = 1 };
            Assert.Equal(sorted.Skip(2), Usernames(DirectShare.GetDirectSharePeople(share, page, parent)));
            Assert.Equal(3, page.RecordCount);
            Assert.Equal("[Username]", page.SortField1);
            // The third argument narrows the result to a company and the fourth filters by name
            // text, leaving only "Li C" in Child.
            Assert.Equal(new[] { people[2].Username }, Usernames(DirectShare.GetDirectSharePeople(share, null, child, "Li")));
            Assert.Equal(3, DirectShare.GetUserCount(share));
            // A company argument that is not a plain id is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => DirectShare.GetDirectSharePeople(share, null, "0 or 1=1"));

            var all = DirectShare.GetAllDirectSharePeopleList(share);
            Assert.Equal(sorted, all.Select(x => x.Username).OrderBy(x => x, StringComparer.Ordinal));
            // CompanyName is the chain of company names from the share's company down, joined by
            // ':'.
            Assert.Equal("Parent:Child", all.Single(x => x.Username == people[1].Username).CompanyName);
            // The usernames passed in are left out of the result, on top of the company scope.
            Assert.Equal(new[] { people[1].Username }, DirectShare.GetNotInPeopleList(share, child, new[] { people[2].Username }, null).Select(x => x.Username));
            // Without a company scope, the share's three people minus the one excluded leave 2.
            Assert.Equal(2, DirectShare.GetNotInPeopleList(share, new List<string> { people[0].Username }, null).Count);
        }

        [Fact]
        public void SharePeopleAndAccessCheckAgree()
        {
            var company = TestData.AddCompany("Root");
            var sub = TestData.AddCompany("Sub", company);
            var people = new[] { TestData.AddPerson(company), TestData.AddPerson(sub), TestData.AddPerson(sub) };
            var type = NewType(TestData.Unique("Type"));
            PeopleMSRelation.AddRelation(people[1].Username, type);
            // The list deliberately includes an unknown username and a position relation marked
            // deleted. Neither should appear on either side of the comparison.
            var shares = new[]
            {
                Share(DirectionalType.user, people[0].Username + "|" + TestData.Unique("nobody")),
                Share(DirectionalType.company, sub),
                Share(DirectionalType.MSType, type.ToString()),
                Share(DirectionalType.Tag, NewTag("Crew", people[2].Username).ToString()),
                Share(DirectionalType.role, NewRole("Crew", people[0].Username, people[2].Username).ToString()),
                Share(DirectionalType.Position, NewLevel("Crew", (people[1].Username, 0), (people[2].Username, 1)).ToString()),
                DirectShare.AddPublic(),
                DirectShare.AddSecrecy(),
            };
            // For every share type, the people listing and the per-person access check must give
            // the same answer.
            foreach (var share in shares)
            {
                var members = Usernames(DirectShare.GetDirectSharePeople(share, null, company));
                foreach (var p in people)
                    Assert.Equal(DirectShare.IsInShareExIP(share, p.Username, p.Company), members.Contains(p.Username));
            }
            // The counts are: user 1 (the unknown name adds none), sub company 2, type 1, tag 1,
            // role 2, position 1 (the deleted relation is excluded).
            Assert.Equal(new[] { 1, 2, 1, 1, 2, 1 }, shares.Take(6).Select(DirectShare.GetUserCount));
        }

        [Fact]
        public void ShareUpkeepRecomputesTheContentCode()
        {
            var p1 = TestData.AddPerson(TestData.AddCompany("Upkeep"));
            var p2 = TestData.AddPerson(p1.Company);
            var share = Share(DirectionalType.user, p1.Username + "|" + p2.Username);
            Assert.True(DirectShare_user.Exists(share, p1.Username));
            // Deleting a user row does not recompute the content code. The code is set to "stale"
            // explicitly so the refresh below can be seen to rebuild it from the remaining rows.
            Assert.True(DirectShare_user.DeleteUser(share, p1.Username));
            Assert.False(DirectShare_user.Exists(share, p1.Username));
            Assert.True(DirectShare.UpdateMd5Code(share, "stale"));
            Assert.Equal("stale", DirectShare.GetModel(share).ContentMd5Code);
            Assert.True(DirectShare.RefreshDirectshareMd5(share));
            Assert.Equal(DirectShare.GetDirectShareContentMd5Code(p2.Username, out _), DirectShare.GetModel(share).ContentMd5Code);
            Assert.Equal(p2.Username, DirectShare_user.GetModelByCache(share).Username);
            // DeleteByDirectId returns the number of rows removed for that share.
            Assert.Equal(1, DirectShare_user.DeleteByDirectId(share));
            Assert.Null(DirectShare_user.GetModel(share));
        }

        [Fact]
        public void ProviderRecordsRoundTrip()
        {
            var c1 = TestData.AddCompany("One");
            var c2 = TestData.AddCompany("Two");
            var byCompany = Share(DirectionalType.company, c1);
            // The company row is keyed by the share id, so Update replaces the company it points
            // at.
            Assert.True(DirectShare_com.Update(new Model.DirectShare.DirectShare_com { ID = byCompany, Company = c2 }));
            Assert.True(DirectShare_com.Exists(byCompany, c2));
            Assert.Equal(c2, DirectShare_com.GetModelByCache(byCompany).Company);
            Assert.Single(DirectShare_com.DataTableToArray(DirectShare_com.Search(Company: c2)));
            Assert.Equal(1, DirectShare_com.DeleteByDirectId(byCompany));

            // the other providers' rows read back with their own column types
            var type = NewType(TestData.Unique("Type"));
            // A second type is shared first so that the update visibly changes MSId. The role case
            // below follows the same pattern.
            var byType = Share(DirectionalType.MSType, NewType(TestData.Unique("Type")).ToString());
            Assert.NotEqual(type, DirectShare_MSType.GetModelByCache(byType).MSId);
            Assert.True(DirectShare_MSType.Update(new Model.DirectShare.DirectShare_MSType { ID = byType, MSId = type }));
            Assert.Equal(type, DirectShare_MSType.GetModelByCache(byType).MSId);
            var role = NewRole("R");
            var byRole = Share(DirectionalType.role, NewRole("R0").ToString());
            Assert.NotEqual(role, DirectShare_role.GetModelByCache(byRole).RoleID);
            Assert.True(DirectShare_role.Update(new Model.DirectShare.DirectShare_role { ID = byRole, RoleID = role }));
            Assert.Equal(role, DirectShare_role.GetModelByCache(byRole).RoleID);
            var level = NewLevel("L");
            var byPosition = Share(DirectionalType.Position, level.ToString());
            Assert.True(DirectShare_Position.Exists(byPosition, level));
            Assert.Equal(new[] { 1, 1, 1 }, new[] { DirectShare_MSType.DeleteByDirectId(byType), DirectShare_role.DeleteByDirectId(byRole), DirectShare_Position.DeleteByDirectId(byPosition) });
            Assert.False(DirectShare_Position.Exists(byPosition, level));

            // Each range becomes its own row with its own SelfID, and the rows come back in the
            // order given.
            var byIP = Share(DirectionalType.IP, "172.16.0.1-172.16.0.2|172.16.1.1-172.16.1.2");
            var ranges = DirectShare_IP.DataTableToArray(DirectShare_IP.Search(IsSearchID: true, ID: byIP));
            Assert.Equal(new[] { "172.16.0.1", "172.16.1.1" }, ranges.Select(r => r.IP_Start));
            ranges[0].IP_End = "172.16.0.3";
            // Both the text end and its numeric form are updated. The access check below then
            // admits the new end address.
            ranges[0].IP_nEnd = IPChange.ToUint32("172.16.0.3");
            Assert.True(DirectShare_IP.Update(ranges[0]));
            Assert.Equal("172.16.0.3", DirectShare_IP.GetModelByCache(ranges[0].SelfID).IP_End);
            // Only the IP is checked here; the username and company are null.
            Assert.True(DirectShare.IsInShareExIP(byIP, null, null, IPChange.ToUint32("172.16.0.3")));
            Assert.True(DirectShare_IP.Delete(ranges[0].SelfID));
            Assert.False(DirectShare_IP.Exists(ranges[0].SelfID));

            var tag1 = NewTag("A");
            var tag2 = NewTag("B");
            var byTag = Share(DirectionalType.Tag, tag1.ToString());
            Assert.Equal(tag1, DirectShare_Tag.GetModelByCache(byTag).TagId);
            Assert.True(DirectShare_Tag.Update(new Model.DirectShare.DirectShare_Tag { ID = byTag, TagId = tag2 }));
            Assert.Equal(tag2, DirectShare_Tag.GetModelByCache(byTag).TagId);
            Assert.Single(DirectShare_Tag.Search<Model.DirectShare.DirectShare_Tag>(TagId: tag2));
            Assert.True(DirectShare_Tag.Delete(byTag));
            Assert.Null(DirectShare_Tag.GetModel(byTag));
        }
    }
}
