using System;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    /// <summary>
    /// The two added prefixes share their start, so this test can check that a number is split on
    /// the longest stored prefix.
    /// </summary>
    public class CountryMobilePrefixTests
    {
        [Fact]
        public void PrefixRecordsAndSplittingAPhoneNumber()
        {
            // The upper bound is kept below int.MaxValue so that id + 1 cannot overflow.
            var id = new Random().Next(1000000, int.MaxValue - 10);
            var shortPrefix = "+9" + new Random().Next(10, 99);
            var country = TestData.Unique("c");
            Assert.True(CountryMobilePrefix.Add(new Model.CountryMobilePrefix { ID = id, Country = country, MobilePrefix = shortPrefix + "7" }));
            Assert.True(CountryMobilePrefix.Add(new Model.CountryMobilePrefix { ID = id + 1, Country = country, MobilePrefix = shortPrefix }));
            Assert.True(CountryMobilePrefix.Exists(id));
            Assert.True(CountryMobilePrefix.Update(new Model.CountryMobilePrefix { ID = id, Country = country, MobilePrefix = shortPrefix + "77", Area = "Asia" }));
            Assert.Equal("Asia", CountryMobilePrefix.GetModelByCache(id).Area);
            Assert.Equal(new[] { id, id + 1 }, CountryMobilePrefix.Search<Model.CountryMobilePrefix>(Country: country).Select(m => m.ID));

            // the longer prefix is tried first
            Assert.Equal("123", People.GetPhoneNumber(shortPrefix + "77123", out var prefix));
            Assert.Equal(shortPrefix + "77", prefix);
            Assert.Equal("7123", People.GetPhoneNumber(shortPrefix + "7123", out prefix));
            Assert.Equal(shortPrefix, prefix);
            // When no stored prefix matches, both the number and the prefix come back empty.
            Assert.Equal("", People.GetPhoneNumber("-000", out prefix));
            Assert.Equal("", prefix);
            Assert.Equal("", People.GetPhoneNumber(" ", out prefix));

            Assert.True(CountryMobilePrefix.Delete(id));
            Assert.False(CountryMobilePrefix.Exists(id));
            Assert.Null(CountryMobilePrefix.GetModel(id));
        }
    }
}
