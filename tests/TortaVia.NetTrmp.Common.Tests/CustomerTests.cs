using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;
using SettingType = TortaVia.NetTrmp.Common.Model.Customer.SettingType;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class CustomerTests
    {
        [Fact]
        public void CustomerRecordsAndCachedList()
        {
            var name = TestData.Unique("Acme");
            var companyName = TestData.Unique("Group");
            var a = TestData.AddCustomer(TestData.AddRoot(companyName), name + "-b");
            var b = TestData.AddCustomer(TestData.AddRoot("Other"), name + "-a");
            // b is added after a, so this expects the highest id to belong to the newest customer.
            Assert.Equal(b.CustomerId, Customer.GetMaxId());
            Assert.True(Customer.Exists(a.CustomerId));
            Assert.Equal(a.CustomerToken, Customer.GetModel(a.CustomerId).CustomerToken);
            a.CustomerAppName = "App";
            Assert.True(Customer.Update(a));
            Assert.Equal("App", Customer.GetCachedCustomer(a.CustomerToken).CustomerAppName);
            // The names end in "-b" and "-a", so ascending CustomerName puts b first even though
            // it was added later.
            Assert.Equal(new[] { b.CustomerId, a.CustomerId }, Customer.GetCustomers<Model.Customer>(name, "CustomerName", "ASC").Select(c => c.CustomerId));
            // a sort field outside the whitelist falls back to CustomerToken
            var byToken = new[] { a, b }.OrderByDescending(c => c.CustomerToken, System.StringComparer.Ordinal).Select(c => c.CustomerId);
            // The expected order is built with ordinal comparison, descending by token, to match
            // the fallback sort.
            Assert.Equal(byToken, Customer.GetCustomers<Model.Customer>(name, "Name;", "desc").Select(c => c.CustomerId));
            Assert.Equal(a.CustomerId, Assert.Single(Customer.Search<Model.Customer>(IsSearchCompanyName: true, CompanyName: companyName)).CustomerId);
            Assert.Equal(b.CustomerId, Assert.Single(Customer.Search<Model.Customer>(IsSearchCompanyId: true, CompanyId: b.CustomerCompanyId)).CustomerId);

            // The list mixes "|" and "," separators and includes "x" and "-1". Only the two real
            // ids count as deleted, giving 2.
            Assert.Equal(2, Customer.DeleteCustomers($"{a.CustomerId}|{b.CustomerId},x,-1"));
            Assert.False(Customer.Exists(a.CustomerId));
            Assert.Null(Customer.GetModel(b.CustomerId));
        }

        [Fact]
        public void CustomerFoundUpTheCompanyTree()
        {
            var root = TestData.AddRoot("Group");
            var east = TestData.AddCompany("East", root);
            var sales = TestData.AddCompany("Sales", east);
            var top = TestData.AddCustomer(root, extendedSettings: "{\"7\":\"blue\",\"8\":null}");
            var near = TestData.AddCustomer(east, extendedSettings: "{\"9\":\"green\"}");
            var user = TestData.AddPerson(sales);
            // sales has no customer of its own. The lookup stops at east, the nearest ancestor
            // with a customer, not at root.
            Assert.Equal(near.CustomerId, Customer.GetRelatedCustomer(sales).CustomerId);
            Assert.Equal(near.CustomerId, Customer.GetCustomerInfoByCompany(sales).CustomerId);
            Assert.Equal(near.CustomerId, Customer.GetUserCustomer(user.Username).CustomerId);
            Assert.Equal(near.CustomerToken, Customer.GetUserCustomerTokenByUsername(user.Username));
            // root has its own customer, so the lookup never climbs past it.
            Assert.Equal(top.CustomerToken, Customer.GetUserCustomerTokenByCompany(root));
            Assert.Equal(near.CustomerId, Customer.GetUserCustomerIdByCompany(east));
            // The database name is the prefix followed by the customer id. A token with no
            // customer falls back to the main database name.
            Assert.Equal("TortaViaCustomerDb" + top.CustomerId, Customer.GetCustomerDbName(top.CustomerToken));
            Assert.Equal("TortaViaMainDb", Customer.GetCustomerDbName(TestData.Unique("t")));

            // a setting the nearer customer lacks is taken from the parent company's customer
            var simple = new Model.PeopleSimple { Username = user.Username, CompanyId = sales };
            Assert.Equal("blue", Customer.GetSettingForUserAndType<string>(simple, (SettingType)7));
            Assert.Equal("green", Customer.GetSettingForUserAndType<string>(sales, (SettingType)9));
            // Setting 8 is stored as JSON null on the parent's customer, and that null is what
            // comes back.
            Assert.Null(Customer.GetSettingForUserAndType<string>(sales, (SettingType)8));

            var lone = TestData.AddRoot("Lone");
            // A company tree with no customer at all yields -1 for the id and an empty token.
            Assert.Equal(-1, Customer.GetUserCustomerIdByCompany(lone));
            Assert.Equal("", Customer.GetUserCustomerTokenByCompany(lone));
            Assert.Null(Customer.GetUserCustomer(TestData.Unique("nobody")));
        }
    }
}
