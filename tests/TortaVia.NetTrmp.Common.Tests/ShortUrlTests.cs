/*
 * Stores a URL under a short key and checks that the key resolves back to it, including through
 * the in-process cache.
 */
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Environment;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class ShortUrlTests
    {
        [Fact]
        public void ShortUrlStoresAndResolvesThroughTheCache()
        {
            var real = "https://training.example/course?id=" + TestData.Unique("c") + "&tab=2";
            var key = ShortUrl.AddUrl(real);
            // Adding the same URL twice gives a new key each time.
            Assert.NotEqual(key, ShortUrl.AddUrl(real));
            Assert.Equal(real, ShortUrl.GetRealUrl(key));
            Assert.Equal(real, NetTrmpEnvironment.InProcessCache.Get("ShortUrlCache-" + key));
            Assert.Null(ShortUrl.GetRealUrl(TestData.Unique("k")));
        }
    }
}
