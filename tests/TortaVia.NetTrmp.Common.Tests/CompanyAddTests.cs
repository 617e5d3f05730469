using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class CompanyAddTests
    {
        [Fact]
        public void CompanyTypeAndManagementLevel()
        {
            var id = TestData.AddRoot("Group");
            Assert.Null(CompanyAdd.GetLevelId(id));
            Assert.True(CompanyAdd.Add(new Model.Company_Add { CompanyID = id, Type = 2, Level = 3 }));
            Assert.True(CompanyAdd.Exists(id));
            Assert.Equal(3, CompanyAdd.GetLevelId(id));
            Assert.True(CompanyAdd.Update(new Model.Company_Add { CompanyID = id, Type = 5, Level = 4 }));
            Assert.Equal(4, CompanyAdd.GetLevelId(id));
            Assert.Contains(CompanyAdd.Search<Model.Company_Add>(Type: 5, Level: 4), m => m.CompanyID == id);
            Assert.True(CompanyAdd.Delete(id));
            Assert.False(CompanyAdd.Exists(id));
            Assert.Null(CompanyAdd.GetLevelId(id));
        }
    }
}
