using System.Linq;
using TortaVia.NetTrmp.Common.BLL.PeopleLogin;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class AccountLinkTests
    {
        [Fact]
        public void BindingAnExternalAccountToOneUser()
        {
            var company = TestData.AddCompany("Links");
            var owner = TestData.AddPerson(company).Username;
            var other = TestData.AddPerson(company).Username;
            Model.PeopleLogin.AccountLinkBindingInfo Info(string username, string accountId = "acc") =>
                new Model.PeopleLogin.AccountLinkBindingInfo { LinkType = "weixin", AccountId = accountId, Username = username, NickName = " Nick " };
            var account = TestData.Unique("wx");
            Assert.Null(AccountLink.GetUsername(Info(owner, account)));

            Assert.Equal(0, AccountLink.Binding(Info(owner, account)).Result);
            Assert.Equal(owner, AccountLink.GetUsername(Info(null, account)));
            Assert.Equal(0, AccountLink.Binding(Info(owner, account)).Result);
            Assert.Equal(4, AccountLink.Binding(Info(other, account)).Result);
            Assert.Equal(1, AccountLink.Binding(new Model.PeopleLogin.AccountLinkBindingInfo { AccountId = account, Username = owner }).Result);
            Assert.Equal(2, AccountLink.Binding(Info(owner, " ")).Result);
            Assert.Equal(3, AccountLink.Binding(Info(null)).Result);
            Assert.Equal(3, AccountLink.Binding(Info(TestData.Unique("ghost"))).Result);

            var link = AccountLink.Search<Model.PeopleLogin.AccountLink>(Username: owner, LinkType: "weixin").Single();
            Assert.Equal("Nick", link.NickName);
            link.NickName = "Renamed";
            Assert.True(AccountLink.Update(link));
            Assert.Equal("Renamed", AccountLink.GetModelByCache(link.LinkId).NickName);
            Assert.True(AccountLink.Remove("weixin", owner));
            Assert.Null(AccountLink.GetUsername(Info(owner, account)));
            Assert.Null(AccountLink.GetModel(link.LinkId));
        }
    }
}
