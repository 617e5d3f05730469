/*
 * Maps a username to a numeric id and checks each lookup, the DelSign flag and the final delete,
 * in sequence.
 */
using System;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class UserIdRelationTests
    {
        [Fact]
        public void UserIdRelationRecordsRoundTrip()
        {
            var username = TestData.Unique("u");
            // A random id keeps the UserId search down to this one row.
            var userId = new Random().Next(1000000, int.MaxValue);
            Assert.True(UserIdRelation.Add(new Model.UserIdRelation { Username = username, UserId = userId }));
            Assert.True(UserIdRelation.Exists(username));
            Assert.Equal(userId, UserIdRelation.GetModelByCache(username).UserId);
            Assert.Equal(new[] { username }, UserIdRelation.Search<Model.UserIdRelation>(UserId: userId).Select(r => r.Username));

            // Update sets DelSign to 1; the row stays, and only GetList's DelSign argument filters
            // it.
            Assert.True(UserIdRelation.Update(new Model.UserIdRelation { Username = username, UserId = userId, DelSign = 1 }));
            Assert.Equal(1, UserIdRelation.GetModel(username).DelSign);
            Assert.Equal(1, UserIdRelation.GetList(username, DelSign: 1).Rows.Count);
            Assert.Equal(0, UserIdRelation.GetList(username, DelSign: 0).Rows.Count);

            // Delete removes the row outright, whatever its DelSign, so both Exists and GetModel
            // then find nothing.
            Assert.True(UserIdRelation.Delete(username));
            Assert.False(UserIdRelation.Exists(username));
            Assert.Null(UserIdRelation.GetModel(username));
        }
    }
}
