using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class CompanyTests
    {
        [Fact]
        public void CompanyRecordsRoundTrip()
        {
            var id = TestData.AddCompany("Sales");
            Assert.True(Company.Exists(id));
            Assert.Equal("Sales", Company.GetModelByCache(id).Name);
            Assert.True(Company.Update(new Model.Company { ID = id, Name = "Sales East", Parent = "0", State = 1 }));
            Assert.Equal("Sales East", Company.GetModelByCache(id).Name);
            Assert.True(Company.Delete(id));
            Assert.Null(Company.GetModelByCache(id));
        }
    }
}
