/*
 * Checks that the login-token layer keeps at most one token per user. Adding a token for a user
 * retires that user's earlier token, and a token unused for over a month is refused and removed.
 */
using System;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.IDAL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class LoginTokenTests
    {
        [Fact]
        public void OneTokenPerUser()
        {
            var user = TestData.Unique("u");
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            // The username is padded with spaces, and the look-up returns it trimmed.
            Assert.True(LoginToken.AddTokenId(first, " " + user + " "));
            Assert.Equal(user, LoginToken.GetLoginUserWithTokenId(first));
            Assert.True(LoginToken.AddTokenId(second, user));
            // The second AddTokenId for the same user replaced the first token, so the first no
            // longer resolves.
            Assert.Null(LoginToken.GetLoginUserWithTokenId(first));
            Assert.Equal(second, LoginToken.GetTokenIdByUsername(user));
            Assert.True(LoginToken.TokenIsValadite(user, second));
            Assert.False(LoginToken.TokenIsValadite(user, first));

            Assert.True(LoginToken.Delete(second));
            Assert.Null(LoginToken.GetTokenIdByUsername(user));
            Assert.False(LoginToken.TokenIsValadite(user, second));
            // An empty Guid or a blank username throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => LoginToken.AddTokenId(Guid.Empty, user));
            Assert.Throws<ArgumentNullException>(() => LoginToken.AddTokenId(Guid.NewGuid(), " "));
        }

        [Fact]
        public void TokenOlderThanAMonthIsRefusedAndDeleted()
        {
            var user = TestData.Unique("u");
            var token = Guid.NewGuid();
            LoginToken.AddTokenId(token, user);
            // Sets the token's last-use time one minute past a month ago, straight through the
            // data layer. The user look-up then returns null, and GetTokenIdByUsername also
            // finding nothing shows the stale token was deleted and not only refused.
            DataAccess.CreatDalInstace<ILoginToken>().UpdateLastTime(token, DateTime.Now.AddMonths(-1).AddMinutes(-1));
            Assert.Null(LoginToken.GetLoginUserWithTokenId(token));
            Assert.Null(LoginToken.GetTokenIdByUsername(user));
        }
    }
}
