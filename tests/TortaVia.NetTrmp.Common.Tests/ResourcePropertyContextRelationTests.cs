/*
 * Tags a new resource with values of one shared property, then checks how those tags are saved,
 * read back, replaced and removed. The steps run in order: the string overload sets the tags, and
 * the dictionary overload replaces them. The one remaining relation row is then flagged deleted
 * through Update and finally removed with Delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class ResourcePropertyContextRelationTests
    {
        private const int Category = 1;

        [Fact]
        public void SaveRelationReplacesTheResourceTags()
        {
            var propertyId = TestData.AddProperty(Category, -1, "-1").PropertyId;
            var parent = TestData.AddContext(propertyId, "Parent");
            var a = TestData.AddContext(propertyId, "A", parent);
            var b = TestData.AddContext(propertyId, "B");
            var resource = Guid.NewGuid();

            // Only well-formed property_context pieces count here: the junk piece, the bare
            // propertyId_ and the bad entry are skipped, leaving a and b.
            ResourcePropertyContextRelation.SaveRelation(resource, (Enums.ResourceCategory)Category, $"|junk|{propertyId}_|{propertyId}_{a.ContextId},bad,{b.ContextId}|", "admin");
            var tagged = ResourcePropertyContextRelation.GetRelatedContextWithParent(propertyId, resource).Rows.Cast<System.Data.DataRow>()
                .Select(r => ((Guid)r["ContextId"], (string)r["ParentContextName"]));
            // a sits under Parent, so its parent's name comes back; b is a root value and gets an
            // empty string.
            Assert.Equal(new[] { (a.ContextId, "Parent"), (b.ContextId, "") }, tagged);

            // Saving again with only b replaces the earlier tags, so a is gone afterwards.
            ResourcePropertyContextRelation.SaveRelation(resource, Category, new Dictionary<Guid, List<Guid>> { { propertyId, new List<Guid> { b.ContextId } } }, "admin");
            Assert.Equal(new[] { Tuple.Create(b.ContextId, "B") }, ResourcePropertyContextRelation.GetRelatedContext((Enums.ResourceCategory)Category, resource));

            // Single holds only because the second save left one relation for this resource.
            var relation = ResourcePropertyContextRelation.DataTableToArray(ResourcePropertyContextRelation.Search(IsSearchResourceId: true, ResourceId: resource)).Single();
            Assert.Equal("admin", ResourcePropertyContextRelation.GetModelByCache(relation.RelationId).Creator);
            // Flagging the relation deleted hides it from GetRelatedContext while the row stays
            // for Delete below.
            relation.DeleteSign = 1;
            Assert.True(ResourcePropertyContextRelation.Update(relation));
            Assert.Empty(ResourcePropertyContextRelation.GetRelatedContext(propertyId, resource).Rows);
            Assert.True(ResourcePropertyContextRelation.Delete(relation.RelationId));
            Assert.False(ResourcePropertyContextRelation.Exists(relation.RelationId));
        }
    }
}
