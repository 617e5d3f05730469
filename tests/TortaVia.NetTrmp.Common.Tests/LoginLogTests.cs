/*
 * Tests the login-log business layer against the database. The Log helper stores a row with a
 * fresh id, and each test reads rows back through counts, last-login look-ups and yearly or
 * date-range statistics. The first test covers one record's life cycle. The second builds a
 * company with a child company and an unrelated company through TestData. It expects statistics
 * for a company to include people in its child company but not people elsewhere.
 */
using System;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class LoginLogTests
    {
        /// <summary>
        /// Inserts at once through LoginLog.Add, so the returned model is already stored.
        /// SystemCode is fixed at 1 and the IP never changes, so only user and time vary between
        /// rows.
        /// </summary>
        private static Model.LoginLog Log(string username, string loginTime)
        {
            var log = new Model.LoginLog { Auto_ID = Guid.NewGuid(), Username = username, SystemCode = 1, LoginTime = loginTime, User_IP = "10.0.0.1" };
            LoginLog.Add(log);
            return log;
        }

        [Fact]
        public void LogRecordsAndLastLogin()
        {
            var user = TestData.Unique("u");
            var log = Log(user, "2021-03-05 08:00:00");
            Log(user, "2021-04-01 10:00:00");
            Log(user, "2022-01-01 09:30:00");
            Assert.True(LoginLog.Exists(log.Auto_ID));
            log.LogoutTime = "2021-03-05 09:00:00";
            Assert.True(LoginLog.Update(log));
            Assert.Equal("2021-03-05 09:00:00", LoginLog.GetModel(log.Auto_ID).LogoutTime);

            // GetLoginTime counts the user's rows: three here. GetLastLoginTime with its default
            // returns 2021-04-01, the login before the newest. Passing false returns the newest
            // row, from 2022. A user with no rows gives null.
            Assert.Equal(3, LoginLog.GetLoginTime(user));
            Assert.Equal(new DateTime(2021, 4, 1, 10, 0, 0), LoginLog.GetLastLoginTime(user));
            Assert.Equal(new DateTime(2022, 1, 1, 9, 30, 0), LoginLog.GetLastLoginTime(user, false));
            Assert.Null(LoginLog.GetLastLoginTime(TestData.Unique("u")));

            Assert.True(LoginLog.Delete(log.Auto_ID));
            Assert.False(LoginLog.Exists(log.Auto_ID));
            // Deleting one of the three rows leaves a count of 2.
            Assert.Equal(2, LoginLog.GetLoginTime(user));
        }

        [Fact]
        public void LoginStatisticsCoverTheCompanySubtree()
        {
            var company = TestData.AddCompany("Stats");
            var child = TestData.AddCompany("Stats child", company);
            var boss = TestData.AddPerson(company).Username;
            var clerk = TestData.AddPerson(child).Username;
            var outsider = TestData.AddPerson(TestData.AddCompany("Other")).Username;
            Log(boss, "2021-03-05 08:00:00");
            Log(boss, "2021-03-20 09:00:00");
            // This time uses slashes and no zero padding, yet the test expects it to count for
            // April 2021, so login times are read as dates and not compared as text.
            Log(boss, "2021/4/1 10:00:00");
            Log(boss, "2022-01-01 09:30:00");
            Log(clerk, "2021-04-02 08:00:00");
            Log(outsider, "2021-04-02 08:00:00");

            // For 2021, GetLoginInfo gives one tuple per user and month: (username, year, month,
            // count). Boss has 2 in March and 1 in April, and his 2022 row is left out. The clerk
            // in the child company has 1 in April, and the outsider has none. The result order is
            // not fixed, so both sides are sorted before comparing.
            Assert.Equal(new[] { Tuple.Create(boss, "2021", 3, 2), Tuple.Create(boss, "2021", 4, 1), Tuple.Create(clerk, "2021", 4, 1) }.OrderBy(t => t.Item1).ThenBy(t => t.Item3),
                LoginLog.GetLoginInfo(2021, company).OrderBy(t => t.Item1).ThenBy(t => t.Item3));
            Assert.Equal(new[] { Tuple.Create(clerk, "2021", 4, 1) }, LoginLog.GetLoginInfo(2021, child));
            Assert.Empty(LoginLog.GetLoginInfo(2021, "no company"));

            // The range 1 to 31 March holds only boss's two March logins, so one tuple comes back:
            // (username, company, count).
            Assert.Equal(new[] { Tuple.Create(boss, company, 2) }, LoginLog.GetPeopleLoginInfo(new DateTime(2021, 3, 1), new DateTime(2021, 3, 31), company));
            Assert.Equal(new[] { Tuple.Create(clerk, child, 1) }, LoginLog.GetPeopleLoginInfo(new DateTime(2021, 4, 2), new DateTime(2021, 4, 3), child));
            // An empty company id is refused with ArgumentException, even with the widest date
            // range.
            Assert.Throws<ArgumentException>(() => LoginLog.GetPeopleLoginInfo(DateTime.MinValue, DateTime.MaxValue, ""));
        }
    }
}
