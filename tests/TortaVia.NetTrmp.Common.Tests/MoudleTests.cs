/*
 * Checks the module table. The cached module list holds only modules with Flag 1, and IsHaveMoudle
 * is true when any of the given modules is enabled.
 */
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Environment;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class MoudleTests
    {
        [Fact]
        public void OnlyEnabledModulesCount()
        {
            int on = TestData.UniqueNumber(), off = TestData.UniqueNumber();
            Assert.True(Moudle.Add(new Model.Moudle { ID = on, MoudleName = "Exam", Code = "exam", Flag = 1 }));
            Assert.True(Moudle.Add(new Model.Moudle { ID = off, MoudleName = "Shop", Code = "shop", Flag = 0 }));
            Assert.True(Moudle.Exists(on));
            // Drops the cached list so that GetCachedModelList reads again and sees the two
            // modules just added.
            NetTrmpEnvironment.InProcessCache.Remove("CachedMoudleList");
            var enabled = Moudle.GetCachedModelList().Select(m => m.ID).ToList();
            Assert.Contains(on, enabled);
            Assert.DoesNotContain(off, enabled);
            // The test ids are cast straight to the enum. The call is true because one of the two
            // modules is enabled, and false when only the disabled one is given.
            Assert.True(Moudle.IsHaveMoudle((Enums.Moudle)off, (Enums.Moudle)on));
            Assert.False(Moudle.IsHaveMoudle((Enums.Moudle)off));

            var shop = Moudle.GetModel(off);
            shop.DefaultPage = "/shop";
            Assert.True(Moudle.Update(shop));
            // The cached read shows the new DefaultPage right after Update.
            Assert.Equal("/shop", Moudle.GetModelByCache(off).DefaultPage);
            Assert.True(Moudle.Delete(off));
            Assert.False(Moudle.Exists(off));
        }
    }
}
