/*
 * Checks the online-session layer. Session stores a row for a user under a system code. The tests
 * look sessions up, update activity, search by company, name, login date, last time and IP range,
 * and count sessions per code. A random large system code keeps each test's counts apart from
 * other sessions. The second test covers erasing sessions whose last activity is old.
 */
using System;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.Enums;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class OnlineTests
    {
        /// <summary>
        /// Draws a code from 100000 up to int.MaxValue, so GetOnlineNumber for it counts only the
        /// sessions this test adds.
        /// </summary>
        private static SystemCode NewCode() => (SystemCode)new Random().Next(100000, int.MaxValue);

        private static Model.Online Session(string username, SystemCode code, DateTime lastTime)
        {
            var online = new Model.Online { ID = TestData.Unique("s"), Username = username, SystemCode = (int)code, LoginTime = "2021-05-01 08:00:00", User_IP = "10.1.2.3", LastTime = lastTime };
            Online.Add(online);
            return online;
        }

        [Fact]
        public void SessionRecordsAndAdminSearch()
        {
            var company = TestData.AddCompany("Online");
            var person = TestData.AddPerson(company, TestData.Unique("Zhang"));
            var code = NewCode();
            var session = Session(person.Username, code, DateTime.Now);
            Assert.True(Online.Exists(session.ID, person.Username, (int)code, session.LoginTime));
            Assert.Equal(session.ID, Online.GetModel(person.Username, (int)code).ID);
            session.Actions = "exam";
            Assert.True(Online.Update(session));
            Assert.Equal("exam", Online.GetModel(session.ID).Actions);
            // Cuts the current time to whole seconds, so the value read back can compare equal
            // even if the store keeps no sub-second ticks.
            var time = new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond);
            Assert.True(Online.UpdateLastTime(person.Username, (int)code, time));
            Assert.Equal(time, Online.GetModel(session.ID).LastTime);

            var min = DateTime.MinValue;
            // Name.Substring(2) drops the first two characters and still matches, so the name
            // filter matches a fragment. The login range 1 to 2 May covers the session's login
            // time. The last-time range is exactly the stored second, and the IP filter takes a
            // "from-to" range.
            var found = Assert.Single(Online.Search(company, person.Name.Substring(2), new DateTime(2021, 5, 1), new DateTime(2021, 5, 2), time, time, "10.1.2.0-10.1.2.255", null, code));
            Assert.Equal(person.Name, found.Realname);
            Assert.Equal("Online", found.CompanyName);
            // Only the first colon segment of the company id is passed and the session is still
            // found, so a company prefix matches. A single IP matches exactly.
            Assert.Single(Online.Search(company.Split(':')[0], person.Username, min, min, min, min, "10.1.2.3", null, code));
            // Each of the next three searches changes one filter so the session falls outside: an
            // IP range that excludes it, a login start after its login day, and a last-time start
            // one second after its last time.
            Assert.Empty(Online.Search(company, null, min, min, min, min, "10.1.3.0-10.1.3.255", null, code));
            Assert.Empty(Online.Search(company, null, new DateTime(2021, 5, 2), min, min, min, null, null, code));
            Assert.Empty(Online.Search(company, null, min, min, time.AddSeconds(1), min, null, null, code));
            // A new company with nobody in it gives no sessions.
            Assert.Empty(Online.Search(TestData.AddCompany("Empty"), null, min, min, min, min, null, null));
            Assert.Equal(1, Online.GetOnlineNumber(code));

            Assert.True(Online.Delete(session.ID));
            Assert.Equal(0, Online.GetOnlineNumber(code));

            // the cached look-up finds only the session asked for, not the user's newer one
            var next = Session(person.Username, code, DateTime.Now);
            Assert.Null(Online.GetModelByCache(session.ID, person.Username, (int)code, session.LoginTime));
            Assert.Equal(next.ID, Online.GetModelByCache(next.ID, person.Username, (int)code, next.LoginTime).ID);
        }

        [Fact]
        public void TimedOutSessionsAreErased()
        {
            var code = NewCode();
            Session(TestData.Unique("u"), code, DateTime.Now.AddHours(-1));
            var fresh = Session(TestData.Unique("u"), code, DateTime.Now);
            // At least the hour-old session is erased. The count may be higher when other old rows
            // exist, so the test only checks that one fresh session is left for this code.
            Assert.True(Online.DoEraseOnline() >= 1);
            Assert.Equal(fresh.ID, Assert.Single(Online.Search(null, null, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, null, null, code)).ID);

            // the cleanup that the constructor schedules
            Session(TestData.Unique("u"), code, DateTime.Now.AddMinutes(-30));
            // Calling Timer directly runs the scheduled cleanup. A session idle for 30 minutes is
            // removed too, leaving only the fresh one.
            new Online().Timer();
            Assert.Equal(1, Online.GetOnlineNumber(code));
        }
    }
}
