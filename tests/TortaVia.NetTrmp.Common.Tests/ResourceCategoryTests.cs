/*
 * Checks that resource category names follow the Enums.ResourceCategory values. Every lookup form
 * (by enum, by int key, by number text or by a list of keys) must give the same names, and
 * anything unknown gives an empty string.
 */
using System;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class ResourceCategoryTests
    {
        [Fact]
        public void CategoryNamesFollowTheEnum()
        {
            var categories = ResourceCategory.GetResourceCategories();
            Assert.Equal(Enum.GetValues<Enums.ResourceCategory>().Length, categories.Count);
            foreach (var (category, name) in ResourceCategory.GetOriginalResourceCategories())
            {
                Assert.False(string.IsNullOrEmpty(name));
                Assert.Equal(name, ResourceCategory.GetResourceCategoryName(category));
                Assert.Equal(name, categories[(int)category]);
                Assert.Equal(name, ResourceCategory.GetResourceCategoryName(((int)category).ToString()));
            }
            var first = categories.Keys.First();
            var last = categories.Keys.Last();
            var joined = categories[first] + "|" + categories[last];
            // Keys given in pipe-delimited text, with leading and trailing bars, return their
            // names joined by "|". The array form skips its empty item.
            Assert.Equal(joined, ResourceCategory.GetResourceCategoryNames($"|{first}|{last}|"));
            Assert.Equal(joined, ResourceCategory.GetResourceCategoryNames(new[] { first.ToString(), "", last.ToString() }));
            // Non-numeric text and a key one past the largest both give an empty string.
            Assert.Equal("", ResourceCategory.GetResourceCategoryName("none"));
            Assert.Equal("", ResourceCategory.GetResourceCategoryName(categories.Keys.Max() + 1));
        }
    }
}
