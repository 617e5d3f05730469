/*
 * Checks that EsJTree.GetJsonTree turns the company table into a JSON array of nodes carrying
 * text, id, state and children. The test builds a root, a branch two levels deep and one extra
 * child with State 0. A local helper then reads the tree back under different start, self, state,
 * range and role settings, and the Shape helper turns each result into a compact string for
 * comparison.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class EsJTreeTests
    {
        /// <summary>Node texts with their children in brackets; * marks the selected node, + an opened one.</summary>
        private static string Shape(JToken nodes) => string.Join(",", nodes.Select(n =>
            n["text"] + (n["state"]?["selected"] != null ? "*" : n["state"]?["opened"] != null ? "+" : "") + "[" + Shape(n["children"]) + "]"));

        [Fact]
        public void JsonTreeOfTheCompanyTree()
        {
            var root = TestData.AddRoot("Group");
            var east = TestData.AddCompany("East", root);
            var sales = TestData.AddCompany("Sales", east);
            Company.Add(new Model.Company { ID = root + ":1", Name = "West", Parent = root, State = 0 });
            // Only start, self, state, range and role change between calls. The role predicate
            // accepts 3 alone, so a call with role 4 gets an empty array.
            string Tree(string start, bool self, int state, string range, int role = 3) => EsJTree.GetJsonTree(
                start, root, "Company", self, state, "admin", root, range, 0, r => r == 3, role, 0);

            // West, added with State 0, is missing here but appears in the next tree. That call
            // differs only in self and state -1, so state 1 is what leaves West out.
            var tree = JArray.Parse(Tree(null, false, 1, root));
            Assert.Equal("East[Sales[]]", Shape(tree));
            Assert.Equal(sales, (string)tree[0]["children"][0]["id"]);
            Assert.Equal("Group[West[],East[Sales[]]]", Shape(JArray.Parse(Tree(null, true, -1, ""))));
            // the range keeps the nodes inside it and the path down to it
            Assert.Equal("Group[East[Sales[]]]", Shape(JArray.Parse(Tree(null, true, -1, sales))));
            // Starting at sales opens every ancestor on its path and marks sales itself as
            // selected.
            Assert.Equal("Group+[East+[Sales*[]]]", Shape(JArray.Parse(Tree(sales, true, 1, root))));
            Assert.Equal("[]", Tree(null, false, 1, root, role: 4));
            // A table name carrying a semicolon and further text is rejected before any tree is
            // built.
            Assert.Throws<ArgumentException>(() => EsJTree.GetJsonTree(null, root, "Company;drop table People", false, 1, "admin", root, root, 0, null, 0, 0));
        }
    }
}
