/*
 * Exercises ExtendedProperties on records created by TestData.AddProperty. It covers the basic
 * record calls, the search filters and the customer-scoped list queries with sorting, name and
 * creator filters and paging. Each test uses a fresh customer number so rows from other tests
 * don't match. The Ids helper narrows every returned table to the test's own records before order
 * is compared.
 */
using System;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class ExtendedPropertiesTests
    {
        /// <summary>
        /// Resource category of the records. One test adds Category + 1 to show that category
        /// filtering excludes it.
        /// </summary>
        private const int Category = 1;

        private static Guid[] Ids(System.Data.DataTable dt, params Model.ExtendedProperties[] mine)
        {
            // Keeps the table's row order and drops ids not passed in mine, so order assertions
            // see only this test's records.
            return ExtendedProperties.DataTableToArray(dt).Select(p => p.PropertyId).Where(id => mine.Any(m => m.PropertyId == id)).ToArray();
        }

        [Fact]
        public void PropertyRecordsAndSearch()
        {
            var property = TestData.AddProperty(Category, TestData.UniqueNumber(), null);
            Assert.True(ExtendedProperties.Exists(property.PropertyId));
            Assert.Equal(property.PropertyName, ExtendedProperties.GetModelByCache(property.PropertyId).PropertyName);
            property.SignificanceLevel = 5;
            Assert.True(ExtendedProperties.Update(property));
            // With the significance flag set, the level must match exactly: 5 finds the record, 4
            // finds nothing.
            Assert.Single(ExtendedProperties.Search(property.PropertyId, IsSearchSignificanceLevel: true, SignificanceLevel: 5).Rows);
            Assert.Empty(ExtendedProperties.Search(property.PropertyId, IsSearchSignificanceLevel: true, SignificanceLevel: 4).Rows);
            Assert.True(ExtendedProperties.Delete(property.PropertyId));
            Assert.False(ExtendedProperties.Exists(property.PropertyId));
        }

        [Fact]
        public void SearchMatchesRelatedCustomersAndGetModelSkipsDeleted()
        {
            var customer = TestData.UniqueNumber();
            // The customer -1 record with related text "-1" matches any customer searched for.
            // listed matches because the number sits between bars in its text; other holds only
            // the next number and is left out.
            var all = TestData.AddProperty(Category, -1, "-1");
            var listed = TestData.AddProperty(Category, -1, "|3|" + customer + "|");
            var other = TestData.AddProperty(Category, -1, "|" + (customer + 1) + "|");
            var found = Ids(ExtendedProperties.Search(IsSearchRelatedCustomer: true, RelatedCustomer: customer), all, listed, other);
            Assert.Equal(new[] { all.PropertyId, listed.PropertyId }.OrderBy(id => id), found.OrderBy(id => id));

            // A DeleteSign of 1 written through Update hides the record from GetModel.
            listed.DeleteSign = 1;
            ExtendedProperties.Update(listed);
            Assert.Null(ExtendedProperties.GetModel(listed.PropertyId));
        }

        [Fact]
        public void PropertyListsPerCustomerAndCategory()
        {
            var customer = TestData.UniqueNumber();
            var creator = TestData.AddPerson(TestData.AddCompany("Props"), "Zhang San");
            // own1 and own2 differ in the fourth argument (1 and 9). The significance-level list
            // and GetForemostProperty below both put own2 first.
            var own1 = TestData.AddProperty(Category, customer, null, 1, creator.Username);
            var own2 = TestData.AddProperty(Category, customer, null, 9);
            var shared = TestData.AddProperty(Category, -1, "|" + customer + "|");
            var foreign = TestData.AddProperty(Category, customer + 1, null);
            var otherCategory = TestData.AddProperty(Category + 1, customer, null);
            var mine = new[] { own1, own2, shared, foreign, otherCategory };

            // Own records and the shared one qualify. foreign belongs to another customer and
            // otherCategory to another category, so neither is returned.
            var byCreator = ExtendedProperties.GetAvailableProperties(customer, "", "", "", Category, "creatorname", Enums.SortType.ASC);
            Assert.Equal(new[] { own1.PropertyId, own2.PropertyId, shared.PropertyId }, Ids(byCreator, mine));
            var related = ExtendedProperties.GetRelatedProperties(customer, (Enums.ResourceCategory)Category, "significancelevel");
            Assert.Equal(new[] { own2.PropertyId, own1.PropertyId, shared.PropertyId }, Ids(related, mine));
            // The fourth text filters by creator name and a partial name keeps only own1. The
            // second text filters by property name, and the name without its first two characters
            // still matches own2 alone.
            Assert.Equal(new[] { own1.PropertyId }, Ids(ExtendedProperties.GetAvailableProperties(customer, "", "", "Zhang", Category, "x", Enums.SortType.ASC), mine));
            Assert.Equal(new[] { own2.PropertyId }, Ids(ExtendedProperties.GetAvailableProperties(customer, own2.PropertyName.Substring(2), "", "", Category, "x", Enums.SortType.ASC), mine));
            Assert.Equal(own2.PropertyId, ExtendedProperties.GetForemostProperty((Enums.ResourceCategory)Category, customer).PropertyId);

            // One row per page: the table holds at most one record, while RecordCount receives the
            // full match count.
            var page = new Model.PageInfo { IsPage = true, PageSize = 1 };
            var manageable = ExtendedProperties.GetManageableProperties(customer, "", creator.Username, "", Category, "orderindex", Enums.SortType.ASC, page);
            Assert.Equal(new[] { own1.PropertyId }, Ids(manageable, mine));
            Assert.Equal(1, page.RecordCount);
            // The same page object is reused and RecordCount is overwritten. Without the creator
            // filter it is 2 (own1 and own2), so the manageable list leaves out shared, unlike the
            // available list.
            ExtendedProperties.GetManageableProperties(customer, "", "", "", Category, "propertyname", Enums.SortType.ASC, page);
            Assert.Equal(2, page.RecordCount);
        }
    }
}
