/*
 * Exercises the person-to-type relation store for one unique user. It builds a root type with a
 * child type under it, then adds and saves relations and reads them back as texts, models and
 * rows. It then updates, deletes and bulk-removes them. Each assertion reads what earlier steps
 * wrote, so the steps must keep their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class PeopleMSRelationTests
    {
        [Fact]
        public void PersonTypeRelationsAreSavedListedAndRemoved()
        {
            var rootText = TestData.Unique("Kind");
            var root = DirectShareTests.NewType(rootText);
            var driver = DirectShareTests.NewType("Driver", root);
            var user = TestData.Unique("u");

            var relation = PeopleMSRelation.AddRelation(user, driver);
            Assert.True(PeopleMSRelation.Exists(relation.RelationId));
            Assert.True(PeopleMSRelation.Exists(user, driver));
            // types the user already has are not added twice; unparsable ids are dropped
            Assert.Equal(1, PeopleMSRelation.SaveRelation(user, new[] { driver.ToString(), root.ToString(), "bad", root.ToString() }));
            // The texts come back joined by '|', with the child written as the parent text, a
            // colon and the child's name. Sorting makes the check independent of row order.
            Assert.Equal(new[] { rootText, rootText + ":Driver" }, PeopleMSRelation.GetRelatedMSTexts(user).Split('|').OrderBy(x => x));
            Assert.Equal(2, PeopleMSRelation.GetModelListByUsername(user).Count);
            Assert.Single(PeopleMSRelation.GetListByMSId(root).Rows);

            var other = TestData.Unique("u");
            relation.Username = other;
            Assert.True(PeopleMSRelation.Update(relation));
            Assert.Equal(other, PeopleMSRelation.GetModelByCache(relation.RelationId).Username);
            Assert.True(PeopleMSRelation.Delete(relation.RelationId));
            Assert.Null(PeopleMSRelation.GetModel(relation.RelationId));

            Assert.True(PeopleMSRelation.Add(new Model.PeopleMSRelation { RelationId = Guid.NewGuid(), Username = user, MSId = driver }));
            // driver is held again through the row added directly above, so saving it adds nothing
            // and returns 0.
            Assert.Equal(0, PeopleMSRelation.SaveRelation(user, new List<Guid> { driver }));
            var ids = PeopleMSRelation.GetModelListByUsername(user).Select(r => r.RelationId).ToList();
            // Keeps the first relation and deletes the rest through a comma-joined id list. That
            // leaves exactly one row for RemoveRelations to count.
            Assert.True(PeopleMSRelation.DeleteList(string.Join(",", ids.Skip(1))));
            Assert.Equal(1, PeopleMSRelation.RemoveRelations(user));
            Assert.Empty(PeopleMSRelation.GetModelListByUsername(user));
        }
    }
}
