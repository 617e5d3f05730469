/*
 * Checks the management-skill type tree built with DirectShareTests.NewType. Children get
 * OrderIndex 0, 1, 2 in the order they are added, Move shifts siblings, and Update and Delete work
 * on single types. Types can also be found by a colon-separated text path that starts at a root.
 * Each test starts from a uniquely named root, so paths cannot match rows from other runs.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class ManageSkillTypeTests
    {
        [Fact]
        public void TypeTreeKeepsSiblingOrder()
        {
            var root = DirectShareTests.NewType(TestData.Unique("Root"));
            var a = DirectShareTests.NewType("A", root);
            var b = DirectShareTests.NewType("B", root);
            var c = DirectShareTests.NewType("C", root);
            var a1 = DirectShareTests.NewType("A1", a);
            // Keeps only direct children of root, sorted by OrderIndex, so the grandchild A1 is
            // left out of the order checks.
            Guid[] Order() => ManageSkillType.DataTableToList(ManageSkillType.GetListByParentId(root)).Where(m => m.ParentMSId == root).OrderBy(m => m.OrderIndex).Select(m => m.MSId).ToArray();
            Assert.Equal(new[] { 0, 1, 2 }, new[] { a, b, c }.Select(id => ManageSkillType.GetModel(id).OrderIndex));
            // GetListByParentId returns the whole subtree below root, grandchild A1 included, in
            // no fixed order.
            Assert.Equal(new[] { a, b, c, a1 }.OrderBy(x => x), ManageSkillType.DataTableToList(ManageSkillType.GetListByParentId(root)).Select(m => m.MSId).OrderBy(x => x));

            // Move(id, from, to): moving C from index 2 to 0 pushes A and B down one, giving C, A,
            // B. Moving it back from 0 to 1 gives A, C, B.
            Assert.True(ManageSkillType.Move(c, 2, 0));
            Assert.Equal(new[] { c, a, b }, Order());
            Assert.True(ManageSkillType.Move(c, 0, 1));
            Assert.Equal(new[] { a, c, b }, Order());

            var model = ManageSkillType.GetModel(b);
            model.MSText = "B2";
            Assert.True(ManageSkillType.Update(model));
            Assert.Equal("B2", ManageSkillType.GetModel(b).MSText);
            Assert.True(ManageSkillType.Delete(b));
            Assert.False(ManageSkillType.Exists(b));
            Assert.Null(ManageSkillType.GetModel(b));
        }

        [Fact]
        public void TypesResolveByTextPath()
        {
            var rootText = TestData.Unique("Root");
            var root = DirectShareTests.NewType(rootText);
            var a = DirectShareTests.NewType("A", root);
            var a1 = DirectShareTests.NewType("A1", a);
            var b = DirectShareTests.NewType("B", root);

            // A leading space and a trailing colon are tolerated. The path must start at a root,
            // so "A:A1" without the root text finds nothing.
            Assert.Equal(a1, ManageSkillType.GetModelByText($" {rootText}:A:A1:").MSId);
            Assert.Null(ManageSkillType.GetModelByText("A:A1"));
            Assert.Equal(a1, ManageSkillType.GetCachedModelByText($"{rootText}:A:A1").MSId);
            Assert.Equal(root, ManageSkillType.GetModel(rootText, Guid.Empty).MSId);
            Assert.Equal(a, ManageSkillType.GetCachedModel(a).MSId);
            Assert.Equal($"{rootText}:A:A1", ManageSkillType.GetFullMSText(a1));
            Assert.Equal($"{rootText}:A:A1", ManageSkillType.GetCachedFullMSText(a1));
            // The paths are split on "|". The duplicate A path appears once and the unknown "None"
            // path is skipped, so the result is A then B in input order.
            Assert.Equal(new[] { a, b }, ManageSkillType.GetModelListByTexts($"{rootText}:A|{rootText}:B|{rootText}:A|{rootText}:None").Select(m => m.MSId));

            // AddNotExist returns the existing type when the path is already there. A one-segment
            // text that is not there becomes a new root, with ParentMSId left as Guid.Empty.
            Assert.Equal(a1, ManageSkillType.AddNotExist($"{rootText}:A:A1").MSId);
            var added = ManageSkillType.AddNotExist(rootText + "X");
            Assert.Equal(added.MSId, ManageSkillType.GetModelByText(rootText + "X").MSId);
            Assert.Equal(Guid.Empty, ManageSkillType.GetModel(added.MSId).ParentMSId);
        }
    }
}
