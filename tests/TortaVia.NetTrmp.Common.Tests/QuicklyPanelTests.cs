/*
 * Exercises the quick-panel tile list and each user's saved tile selection against a shared test
 * database. The helpers insert modules and tiles with unique ids. Restart drops both cached lists
 * so that reads made after new inserts go back to storage. Other tests write to the same tables,
 * so every check first filters results down to the ids made in its own test and only then compares
 * their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.BLL.QuicklyPanel;
using TortaVia.NetTrmp.Environment;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class QuicklyPanelTests
    {
        /// <summary>
        /// In these tests Flag is the module's enabled state, 1 on and 0 off. The name and code are
        /// built from the unique id, so id 42 gives "m42" for both.
        /// </summary>
        private static int AddMoudle(int flag)
        {
            int id = TestData.UniqueNumber();
            Moudle.Add(new Model.Moudle { ID = id, MoudleName = "m" + id, Code = "m" + id, Flag = flag });
            return id;
        }

        /// <summary>
        /// The order value sets both OrderNum and the tile name. A delSign of 1 marks the tile
        /// deleted while leaving its row in the table.
        /// </summary>
        private static Guid AddTile(int? moudle, int defaultShow, int order, int delSign = 0)
        {
            var tile = new Model.QuicklyPanel.QuicklyPanel
            {
                PanelID = Guid.NewGuid(), PanelName = "tile " + order, HyperLink = "/go", DefaultShow = defaultShow, OrderNum = order,
                ModuleType = moudle, DelSign = delSign, AddTime = DateTime.Now
            };
            QuicklyPanel.Add(tile);
            return tile.PanelID;
        }

        /// <summary>Both lists are cached without expiry, as in a process that has just started.</summary>
        private static void Restart()
        {
            // Both keys have to be removed, because the tile queries below read the module list
            // and the tile list from cache.
            NetTrmpEnvironment.InProcessCache.Remove("CachedMoudleList");
            NetTrmpEnvironment.InProcessCache.Remove("nettrmp-all-quicklypanel");
        }

        [Fact]
        public void TilesOfEnabledModules()
        {
            int on = AddMoudle(1), off = AddMoudle(0);
            Guid shown = AddTile(on, 1, 2), hidden = AddTile(on, 0, 1), disabled = AddTile(off, 1, 0), deleted = AddTile(on, 1, 0, 1), free = AddTile(null, 1, 3);
            Assert.True(QuicklyPanel.Exists(disabled));
            var tile = QuicklyPanel.GetModel(hidden);
            tile.PanelName = "renamed";
            Assert.True(QuicklyPanel.Update(tile));
            // The cached read already shows the new name straight after Update.
            Assert.Equal("renamed", QuicklyPanel.GetModelByCache(hidden).PanelName);
            // This runs after all the inserts. Without it, a cache filled earlier could be missing
            // these tiles.
            Restart();

            // a tile of no module is offered with every module
            var mine = new[] { shown, hidden, disabled, deleted, free };
            // Tiles come back in OrderNum order (1, 2, 3). The tile of the disabled module and the
            // one with DelSign 1 are both left out.
            Assert.Equal(new[] { hidden, shown, free }, QuicklyPanel.GetALLQuicklyPanel().Select(p => p.PanelID).Where(mine.Contains));
            // Once modules are given, only DefaultShow 1 tiles are returned by default. Passing
            // false in the next call brings the hidden tile back.
            Assert.Equal(new[] { shown, free }, QuicklyPanel.GetALLQuicklyPanel(new[] { on }).Select(p => p.PanelID).Where(mine.Contains));
            Assert.Equal(new[] { hidden, shown, free }, QuicklyPanel.GetALLQuicklyPanel(new[] { on }, false).Select(p => p.PanelID).Where(mine.Contains));
            Assert.True(QuicklyPanel.Delete(deleted));
            Assert.False(QuicklyPanel.Exists(deleted));
        }

        [Fact]
        public void SavingOwnTilesReplacesTheSelection()
        {
            int on = AddMoudle(1);
            Guid t1 = AddTile(on, 1, 1), t2 = AddTile(on, 0, 2), t3 = AddTile(on, 1, 3), free = AddTile(null, 0, 4);
            var user = TestData.Unique("u");
            Restart();
            // The unknown random id is dropped, and the kept ids stay in the order given, t2
            // before t1.
            Assert.True(PersonalPanel.InsertBathInfo(new List<Guid> { t2, Guid.NewGuid(), t1 }, new[] { on }, user));
            Assert.Equal(new[] { t2, t1 }, PersonalPanel.GetMyselfPanelInfo(user, new[] { on }).Select(p => p.PanelID));
            // saving again replaces the chosen tiles of no module too
            Assert.True(PersonalPanel.InsertBathInfo(new List<Guid> { t3, free }, new[] { on }, user));
            // Saving the same list a second time still leaves two rows, not four.
            Assert.True(PersonalPanel.InsertBathInfo(new List<Guid> { t3, free }, new[] { on }, user));
            Assert.Equal(new[] { t3, free }, PersonalPanel.GetMyselfPanelInfo(user, new[] { on }).Select(p => p.PanelID));

            var own = PersonalPanel.DataTableToArray(PersonalPanel.Search(IsSearchUsername: true, Username: user)).First();
            Assert.True(PersonalPanel.Exists(own.ID));
            own.PanelID = t1;
            Assert.True(PersonalPanel.Update(own));
            Assert.Equal(t1, PersonalPanel.GetModelByCache(own.ID).PanelID);
            Assert.True(PersonalPanel.Delete(own.ID));
            // This holds only when the first row Search returned was the one saved for t3.
            // Repointing and then deleting that row leaves just the free tile's row.
            Assert.Equal(new[] { free }, PersonalPanel.GetMyselfPanelInfo(user, new[] { on }).Select(p => p.PanelID));
        }
    }
}
