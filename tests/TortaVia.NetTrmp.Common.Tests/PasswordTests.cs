/*
 * Checks password security strategies. Each has a priority and an optional directional share.
 * Look-ups for a user return the live strategies whose share covers the user or the user's
 * company, lowest priority number first. Other tests cover listing, search and batch delete, the
 * checks made by IsPasswordValid, the People password-change calls that apply a strategy, and
 * password change records, where the newest live record wins.
 */
using System;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.Enums;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class PasswordTests
    {
        /// <summary>
        /// Adds a strategy with a fixed character-category mask. The default length is 6 and
        /// delSign 0 keeps it live. Pass delSign 1 to make it deleted.
        /// </summary>
        private static Guid Strategy(string title, int priority, Guid? share, int length = 6, int delSign = 0)
        {
            var model = new Model.PasswordSecurityStrategy
            {
                StrategyId = Guid.NewGuid(), StrategyTitle = title, StrategyPriority = priority, DirectShare = share,
                PwdLength = length, PwdCharCategories = 0x02 | 0x04, CreateTime = DateTime.Now, DelSign = delSign
            };
            Assert.True(PasswordSecurityStrategy.Add(model));
            return model.StrategyId;
        }

        [Fact]
        public void StrategiesCoveringAUserComeInPriorityOrder()
        {
            var company = TestData.AddCompany("Policy");
            var user = TestData.AddPerson(company);
            var share = DirectShareTests.Share(DirectionalType.user, user.Username);
            var byCompany = Strategy("ByCompany", 2, DirectShareTests.Share(DirectionalType.company, company));
            var byUser = Strategy("ByUser", 1, share);
            Strategy("Deleted", 0, share, delSign: 1);
            Strategy("Elsewhere", 0, DirectShareTests.Share(DirectionalType.company, TestData.AddCompany("Other")));
            Strategy("NoShare", 0, null);

            // Only byUser (priority 1) and byCompany (priority 2) apply. The deleted strategy, the
            // one for another company and the one with no share are all left out.
            var found = PasswordSecurityStrategy.GeAppropriateStrategies<Model.PasswordSecurityStrategy>(user.Username, user.Company);
            Assert.Equal(new[] { byUser, byCompany }, found.Select(s => s.StrategyId));
            // GetAppropriateStrategy returns the first of that list, the user-level one with
            // priority 1.
            Assert.Equal(byUser, PasswordSecurityStrategy.GetAppropriateStrategy(user.Username, user.Company).StrategyId);
            Assert.Equal(2, PasswordSecurityStrategy.GeAppropriateStrategiesByCache<Model.PasswordSecurityStrategy>(user.Username, user.Company).Count);
            // A user no strategy covers gives null.
            Assert.Null(PasswordSecurityStrategy.GetAppropriateStrategy(TestData.Unique("u"), TestData.AddCompany("None")));
        }

        [Fact]
        public void StrategyRecordsAreListedAndDeleted()
        {
            var title = TestData.Unique("Rule");
            var a = Strategy(title + "A", 5, null);
            var b = Strategy(title + "B", 3, null);
            Strategy(title + "C", 1, null, delSign: 1);
            // The title acts as the search text, and the deleted C is left out. Ascending by
            // priority gives b (3) before a (5).
            Assert.Equal(new[] { b, a }, PasswordSecurityStrategy.GetStrategies<Model.PasswordSecurityStrategy>(title, "StrategyPriority", "ASC").Select(s => s.StrategyId));
            // The column "Name;" is passed with "desc", and the expected order a, b matches
            // descending priority.
            Assert.Equal(new[] { a, b }, PasswordSecurityStrategy.GetStrategies<Model.PasswordSecurityStrategy>(title, "Name;", "desc").Select(s => s.StrategyId));

            var model = PasswordSecurityStrategy.GetModelByCache(a);
            model.PwdLength = 9;
            Assert.True(PasswordSecurityStrategy.Update(model));
            Assert.Equal(9, PasswordSecurityStrategy.GetModel(a).PwdLength);
            // The title filter here takes a "%" wildcard. Combined with PwdLength 9 it finds only
            // the updated strategy a.
            Assert.Single(PasswordSecurityStrategy.Search<Model.PasswordSecurityStrategy>(IsSearchStrategyTitle: true, StrategyTitle: title + "%", PwdLength: 9));
            // Ids may be split by "|" or ",". Guid.Empty, "junk" and an unknown Guid add nothing,
            // so two deletions are counted.
            Assert.Equal(2, PasswordSecurityStrategy.DeleteStrategies($"{a}|{Guid.Empty}|junk,{b},{Guid.NewGuid()}"));
            Assert.False(PasswordSecurityStrategy.Exists(a));
            Assert.Equal(new[] { 1, 2, 4, 8 }, PasswordSecurityStrategy.GetCharCategories().Keys);
        }

        [Fact]
        public void PasswordRulesCheckLengthAndCharacterClasses()
        {
            // Length 8, all four category bits (0x0F is 1|2|4|8, the keys GetCharCategories
            // returns), and at least 3 categories needed.
            var rule = new Model.PasswordSecurityStrategy { PwdLength = 8, PwdCharCategories = 0x0F, PwdCharCategoryCount = 3 };
            // Four characters are too short, and the message names the required 8.
            Assert.False(PasswordSecurityStrategy.IsPasswordValid(rule, "Ab1!", out var message));
            Assert.Equal("密码长度不足8位", message);
            // A 17-character password is refused even though it mixes all categories, so there is
            // an upper bound on length as well.
            Assert.False(PasswordSecurityStrategy.IsPasswordValid(rule, "Abcdefgh1!abcdefg", out _));
            // A space makes the password invalid.
            Assert.False(PasswordSecurityStrategy.IsPasswordValid(rule, "Abcdefg 1", out _));
            // Only lowercase letters and digits give two categories, below the three needed, and
            // the message names that count.
            Assert.False(PasswordSecurityStrategy.IsPasswordValid(rule, "abcdefgh1", out message));
            Assert.Equal("密码必须包含大写字母、小写字母、数字、特殊字符中的3种", message);
            Assert.True(PasswordSecurityStrategy.IsPasswordValid(rule, "abcdefg1!", out _));
            // With PwdCharCategoryCount 0, every category in the mask is needed: the password
            // without an uppercase letter fails, and the one with all four passes.
            rule.PwdCharCategoryCount = 0;
            Assert.False(PasswordSecurityStrategy.IsPasswordValid(rule, "abcdefg1!", out _));
            Assert.True(PasswordSecurityStrategy.IsPasswordValid(rule, "Abcdefg1!", out _));
            // With no strategy, a blank password is refused and any other passes.
            Assert.False(PasswordSecurityStrategy.IsPasswordValid((Model.PasswordSecurityStrategy)null, " ", out _));
            Assert.True(PasswordSecurityStrategy.IsPasswordValid((Model.PasswordSecurityStrategy)null, "x", out _));

            var user = TestData.AddPerson(TestData.AddCompany("Rules"));
            Strategy("Long", 0, DirectShareTests.Share(DirectionalType.user, user.Username), length: 10);
            // The overload taking a person applies the strategy that covers that user: length 10,
            // so nine characters fail.
            Assert.False(PasswordSecurityStrategy.IsPasswordValid(user, "abcdefg12", out _));
            Assert.True(PasswordSecurityStrategy.IsPasswordValid(user, "abcdefg123", out _));
        }

        [Fact]
        public void PasswordChangeChecksPolicyAndOldPasswordThenRecordsIt()
        {
            var user = TestData.AddPerson(TestData.AddCompany("Change"));
            // UpdateSelfPassword returns 2 for an unknown user, 3 for a wrong old password and 1
            // on success. "secret" is the password TestData.AddPerson gives, as the calls below
            // show.
            Assert.Equal(2, People.UpdateSelfPassword(TestData.Unique("nobody"), "secret", "x"));
            Assert.Equal(3, People.UpdateSelfPassword(user.Username, "wrong", "x"));
            Strategy("Len8", 0, DirectShareTests.Share(DirectionalType.user, user.Username), length: 8);
            // ModifyPass returns the strategy message for a short new password, a
            // wrong-old-password message, or "ok". Only the successful call writes a change
            // record, with the user as Creator.
            Assert.Equal("密码长度不足8位", People.ModifyPass(user.Username, "secret", "abc1"));
            Assert.Equal("原密码不正确！", People.ModifyPass(user.Username, "wrong", "abcdefg1"));
            Assert.Null(PasswordModifyRecord.GetLatestRecord(user.Username));
            Assert.Equal("ok", People.ModifyPass(user.Username, "secret", "abcdefg1"));
            Assert.Equal(user.Username, PasswordModifyRecord.GetLatestRecord(user.Username).Creator);
            // After the change the old password is refused and the new one is accepted.
            Assert.Equal(3, People.UpdateSelfPassword(user.Username, "secret", "x"));
            Assert.Equal(1, People.UpdateSelfPassword(user.Username, "abcdefg1", "next"));
        }

        [Fact]
        public void LatestRecordIsTheNewestLiveOne()
        {
            var user = TestData.Unique("u");
            var old = PasswordModifyRecord.Add(user, "admin");
            var newer = new Model.PasswordModifyRecord { RecordId = Guid.NewGuid(), UserId = user, Creator = "self", CreateTime = DateTime.Now.AddMinutes(1) };
            Assert.True(PasswordModifyRecord.Add(newer));
            // This record is newer but marked deleted, so GetLatestRecord passes over it.
            Assert.True(PasswordModifyRecord.Add(new Model.PasswordModifyRecord { RecordId = Guid.NewGuid(), UserId = user, CreateTime = DateTime.Now.AddMinutes(2), DelSign = 1 }));
            Assert.Equal(newer.RecordId, PasswordModifyRecord.GetLatestRecord(user).RecordId);
            newer.DelSign = 1;
            Assert.True(PasswordModifyRecord.Update(newer));
            // Once newer is marked deleted too, the oldest live record is the latest.
            Assert.Equal(old.RecordId, PasswordModifyRecord.GetLatestRecord(user).RecordId);

            Assert.Equal("admin", PasswordModifyRecord.GetModelByCache(old.RecordId).Creator);
            Assert.Single(PasswordModifyRecord.Search<Model.PasswordModifyRecord>(IsSearchUserId: true, UserId: user, IsSearchCreator: true, Creator: "self"));
            Assert.True(PasswordModifyRecord.Delete(old.RecordId));
            Assert.False(PasswordModifyRecord.Exists(old.RecordId));
        }
    }
}
