/*
 * Contract for login tokens. A new token is stored and older ones removed in the single
 * AddAndDeleteOld call, and a token's last-use time is updated by its ID.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 登录令牌数据访问
    /// </summary>
    public interface ILoginToken
    {
        List<T> Search<T>(Guid? TokenId, string UserID, DateTime? LastTime, PageInfo pageInfo) where T : Model.LoginToken, new();
        bool AddAndDeleteOld(Model.LoginToken loginToken);
        bool Delete(Guid TokenId);
        bool UpdateLastTime(Guid TokenId, DateTime time);
    }
}
