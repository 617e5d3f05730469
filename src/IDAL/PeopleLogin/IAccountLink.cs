/*
 * Declares storage for third-party account links: add and update by model, delete by LinkId, and a
 * paged search whose T must derive from AccountLink and have a parameterless constructor.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.PeopleLogin
{
    /// <summary>
    /// 第三方账户绑定数据访问接口
    /// </summary>
    public interface IAccountLink
    {
        bool Add(Model.PeopleLogin.AccountLink model);
        bool Update(Model.PeopleLogin.AccountLink model);
        bool Delete(Guid LinkId);
        List<T> Search<T>(Guid? LinkId, string Username, string LinkType, string TypeFrom, string AccountId, string NickName,
            Guid? Photo, PageInfo pageInfo) where T : Model.PeopleLogin.AccountLink, new();
    }
}
