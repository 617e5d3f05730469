/*
 * Exercises ExtendedPropertyContext, the tree of values under one property. It covers adding
 * nested values, reading them by id or by order index, child and subtree queries, moving within
 * the order, and the per-customer value lists with their cache. Values added in turn through
 * TestData.AddContext get OrderIndex 0, 1, 2. The Order helper returns the property's ids sorted
 * by OrderIndex, so each move is checked as a whole sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class ExtendedPropertyContextTests
    {
        private const int Category = 1;

        private static Guid[] Order(Guid propertyId)
        {
            return ExtendedPropertyContext.GetExtendedPropertyContexts(-1, propertyId).OrderBy(c => c.OrderIndex).Select(c => c.ContextId).ToArray();
        }

        [Fact]
        public void ContextTreeRecordsOrderAndSubtree()
        {
            var propertyId = TestData.AddProperty(Category, -1, "-1").PropertyId;
            var root = TestData.AddContext(propertyId, "A");
            var child = TestData.AddContext(propertyId, "A1", root);
            var grandChild = TestData.AddContext(propertyId, "A1a", child);
            var root2 = new Model.ExtendedPropertyContext { ContextId = Guid.NewGuid(), ContextName = "B", PropertyId = propertyId, OrderIndex = 3, QueryId = TestData.Unique("q") };
            Assert.True(ExtendedPropertyContext.Add(root2));
            Assert.Equal(new[] { 0, 1, 2 }, new[] { root, child, grandChild }.Select(c => c.OrderIndex));

            Assert.Equal("A1", ExtendedPropertyContext.GetModel(child.ContextId).ContextName);
            // This overload finds the value by its order index within the property.
            Assert.Equal(root2.ContextId, ExtendedPropertyContext.GetModel(propertyId, 3).ContextId);
            // GetSubContext returns direct children only, so grandChild is absent.
            // GetALLChildContext returns the whole subtree below root, without root itself.
            Assert.Equal(new[] { child.ContextId }, ExtendedPropertyContext.GetSubContext(-1, propertyId, root.ContextId).Rows.Cast<System.Data.DataRow>().Select(r => (Guid)r["ContextId"]));
            Assert.Equal(new[] { child.ContextId, grandChild.ContextId }.OrderBy(id => id), ExtendedPropertyContext.GetALLChildContext(root.ContextId).Select(c => c.ContextId).OrderBy(id => id));
            Assert.Equal("A1a", ExtendedPropertyContext.GetNameById(grandChild.ContextId));
            // An unknown id yields an empty string, not null.
            Assert.Equal("", ExtendedPropertyContext.GetNameById(Guid.NewGuid()));

            // Moving root2 from index 3 to 0 shifts the other three down by one, giving B, A, A1,
            // A1a.
            Assert.True(ExtendedPropertyContext.Move(propertyId, root2.ContextId, 3, 0));
            Assert.Equal(new[] { root2.ContextId, root.ContextId, child.ContextId, grandChild.ContextId }, Order(propertyId));
            // Moving root from index 1 to 3 pulls A1 and A1a up one place, giving B, A1, A1a, A.
            Assert.True(ExtendedPropertyContext.Move(propertyId, root.ContextId, 1, 3));
            Assert.Equal(new[] { root2.ContextId, child.ContextId, grandChild.ContextId, root.ContextId }, Order(propertyId));

            Assert.Equal("B", ExtendedPropertyContext.GetNameById(root2.ContextId));
            root2.ContextName = "B2";
            Assert.True(ExtendedPropertyContext.Update(root2));
            Assert.Equal("B2", ExtendedPropertyContext.GetNameById(root2.ContextId));
            Assert.True(ExtendedPropertyContext.Delete(root2.ContextId));
            Assert.False(ExtendedPropertyContext.Exists(root2.ContextId));
            // Once deleted, the name lookup falls back to the empty string.
            Assert.Equal("", ExtendedPropertyContext.GetNameById(root2.ContextId));
        }

        [Fact]
        public void ValueListsPerCustomerExpandToDescendants()
        {
            var customer = TestData.UniqueNumber();
            var propertyId = TestData.AddProperty(Category, -1, "-1").PropertyId;
            var shared = TestData.AddContext(propertyId, "S");
            var sharedChild = TestData.AddContext(propertyId, "S1", shared);
            // The fourth and fifth arguments set the owning customer and the related-customer
            // text.
            var own = TestData.AddContext(propertyId, "O", null, customer, null);
            var foreign = TestData.AddContext(propertyId, "F", null, customer + 1, null);
            // Shared by customer -1, but its related text lists only the next customer number.
            var listedElsewhere = TestData.AddContext(propertyId, "L", null, -1, "|" + (customer + 1) + "|");
            var deleted = TestData.AddContext(propertyId, "D");
            deleted.DeleteSign = 1;
            ExtendedPropertyContext.Update(deleted);

            // This customer sees the values added without a customer, including the child, plus
            // its own value in creation order. foreign, listedElsewhere and the deleted value are
            // left out.
            var visible = ExtendedPropertyContext.GetExtendedPropertyContexts(customer, propertyId).Select(c => c.ContextId);
            Assert.Equal(new[] { shared.ContextId, sharedChild.ContextId, own.ContextId }, visible);
            // Customer -1 returns all five live values out of six added; the deleted one is
            // excluded.
            Assert.Equal(5, ExtendedPropertyContext.GetCachedPropertyContexts(-1, propertyId).Length);
            Assert.Equal(visible, ExtendedPropertyContext.GetCachedPropertyContexts(customer, propertyId).Select(c => c.ContextId));

            // Only shared is visible to this customer. The result keeps it and adds its
            // descendant, child first, and both overloads agree.
            var chosen = new List<Guid> { shared.ContextId, foreign.ContextId, listedElsewhere.ContextId };
            var expected = new[] { sharedChild.ContextId, shared.ContextId };
            Assert.Equal(expected, ExtendedPropertyContext.GetRelatedContextIds(customer, propertyId, chosen));
            Assert.Equal(expected, ExtendedPropertyContext.GetRelatedContextIds(customer, (Enums.ResourceCategory)Category, chosen));
            // adding a value refreshes the cached list
            TestData.AddContext(propertyId, "N");
            Assert.Equal(6, ExtendedPropertyContext.GetCachedPropertyContexts(-1, propertyId).Length);
        }
    }
}
