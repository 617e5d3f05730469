/*
 * Data access for third-party account bindings. Rows are inserted whole, and updated or deleted by
 * LinkId. Search matches any combination of the model's columns and returns rows of T ordered by
 * LinkId.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL.PeopleLogin;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 第三方账户绑定数据访问类
    /// </summary>
    public class AccountLink : IAccountLink
    {
        public bool Add(Model.PeopleLogin.AccountLink model)
        {
            return Db.Insert("AccountLink", model);
        }

        public bool Update(Model.PeopleLogin.AccountLink model)
        {
            // The update matches on LinkId, so the model must carry the LinkId of an existing row.
            return Db.Update("AccountLink", model, "LinkId");
        }

        public bool Delete(Guid LinkId)
        {
            return Db.Execute("delete from AccountLink where LinkId = @p0", LinkId) > 0;
        }

        public List<T> Search<T>(Guid? LinkId, string Username, string LinkType, string TypeFrom, string AccountId, string NickName,
            Guid? Photo, PageInfo pageInfo) where T : Model.PeopleLogin.AccountLink, new()
        {
            var filter = new Filter().Eq("LinkId", LinkId).Eq("Username", Username).Eq("LinkType", LinkType).Eq("TypeFrom", TypeFrom)
                .Eq("AccountId", AccountId).Eq("NickName", NickName).Eq("Photo", Photo);
            // Ordering by LinkId keeps page boundaries stable between calls.
            return Db.Search<T>("AccountLink", filter, pageInfo, "LinkId");
        }
    }
}
