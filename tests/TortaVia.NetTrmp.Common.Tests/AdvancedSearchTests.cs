using System;
using Newtonsoft.Json.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class AdvancedSearchTests
    {
        [Fact]
        public void SavedSearchesPerUserAndPage()
        {
            var user = TestData.Unique("u");
            var route = "/people/" + TestData.Unique("r");
            var givenId = Guid.NewGuid();
            var selections = "[{\"id\":\"old\",\"code\":\"Company\",\"method\":\"eq\",\"values\":[{\"text\":\"East\",\"value\":\"0:1\"}]}]";
            var saved = AdvancedSearch.SaveSearch(new Model.AdvancedSearch { Id = givenId, Name = "Mine", RouteUrl = route, Creator = user, Selections = selections });
            Assert.NotEqual(givenId, saved.Id);
            var found = Assert.Single(AdvancedSearch.GetSearches<Model.AdvancedSearch>(user, route));
            Assert.Equal(saved.Id, found.Id);
            var selection = JArray.Parse(found.Selections)[0];
            Assert.Equal("eq", (string)selection["method"]);
            Assert.NotEqual("old", (string)selection["id"]);

            // only its creator may overwrite a saved search
            Assert.Null(AdvancedSearch.SaveSearch(new Model.AdvancedSearch { Id = saved.Id, Name = "Theirs", Creator = TestData.Unique("u") }));
            saved.Name = "Renamed";
            Assert.Equal(saved.Id, AdvancedSearch.SaveSearch(saved).Id);
            Assert.True(AdvancedSearch.Exists(saved.Id));
            Assert.Equal("Renamed", AdvancedSearch.GetModelByCache(saved.Id).Name);
            Assert.Single(AdvancedSearch.Search<Model.AdvancedSearch>(IsSearchName: true, Name: "Renamed", IsSearchCreator: true, Creator: user));
            Assert.Equal(1, AdvancedSearch.GetList(IsSearchCreator: true, Creator: user, DeleteSign: 0).Rows.Count);

            Assert.True(AdvancedSearch.Delete(saved.Id));
            Assert.False(AdvancedSearch.Exists(saved.Id));
            Assert.Null(AdvancedSearch.GetModel(saved.Id));
            Assert.Empty(AdvancedSearch.GetSearches<Model.AdvancedSearch>(user, route));
        }
    }
}
