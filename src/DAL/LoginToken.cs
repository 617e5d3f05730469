/*
 * Keeps one login token per user: AddAndDeleteOld replaces a user's token in one statement batch,
 * and the other methods find, delete or refresh a token by its ID.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 登录令牌数据访问类（每个用户一个令牌）
    /// </summary>
    public class LoginToken : ILoginToken
    {
        public List<T> Search<T>(Guid? TokenId, string UserID, DateTime? LastTime, PageInfo pageInfo) where T : Model.LoginToken, new()
        {
            var filter = new Filter().Eq("TokenId", TokenId).Eq("UserID", UserID).Eq("LastTime", LastTime);
            return Db.Search<T>("LoginToken", filter, pageInfo);
        }

        public bool AddAndDeleteOld(Model.LoginToken loginToken)
        {
            // The delete runs before the insert, so at most one token per user remains; @p1 serves
            // both statements.
            return Db.Execute("delete from LoginToken where UserID = @p1; insert into LoginToken (TokenId, UserID, LastTime) values (@p0, @p1, @p2)",
                loginToken.TokenId, loginToken.UserID, loginToken.LastTime) > 0;
        }

        public bool Delete(Guid TokenId)
        {
            return Db.Execute("delete from LoginToken where TokenId = @p0", TokenId) > 0;
        }

        public bool UpdateLastTime(Guid TokenId, DateTime time)
        {
            // False when no token has that ID, for example after AddAndDeleteOld has replaced it.
            return Db.Execute("update LoginToken set LastTime = @p1 where TokenId = @p0", TokenId, time) > 0;
        }
    }
}
