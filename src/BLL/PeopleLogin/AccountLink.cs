/*
 * Links external accounts, identified by a link type plus an account ID, to local usernames on top
 * of the IAccountLink data-access object. Binding checks its input, confirms the user exists
 * through People.GetModelByCache and looks for an existing link with the same type and account
 * before it inserts a new one; GetUsername maps the same pair back to a username. Single links are
 * cached in-process under the model type's full name plus the link ID, and Update and Delete drop
 * that entry through DeleteCache before writing.
 */
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.BLL.UserLog;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.IDAL.PeopleLogin;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.PeopleLogin;
using TortaVia.NetTrmp.Common.Model.UserLog;
using TortaVia.NetTrmp.Environment;
using TortaVia.Office.Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web;

namespace TortaVia.NetTrmp.Common.BLL.PeopleLogin
{
    public static class AccountLink
    {
        #region INSERT
        public static bool Add(Model.PeopleLogin.AccountLink model)
        {
            return dal.Add(model);
        }
        #endregion

        #region UPDATE
        public static bool Update(Model.PeopleLogin.AccountLink model)
        {
            DeleteCache(model.LinkId);
            return dal.Update(model);
        }
        #endregion

        #region DELETE
        public static bool Delete(Guid LinkId)
        {
            DeleteCache(LinkId);
            return dal.Delete(LinkId);
        }

        public static Model.PeopleLogin.AccountLink GetModel(Guid LinkId)
        {
            var res = AccountLink.Search<Model.PeopleLogin.AccountLink>(LinkId: LinkId);
            // The null-conditional covers a null list from the data layer; no match returns null.
            return res?.FirstOrDefault();
        }

        #endregion

        private static readonly IAccountLink dal = DataAccess.CreatDalInstace<IAccountLink>();

        #region CACHE
        public static void DeleteCache(Guid LinkId)
        {
            // This key format must stay identical to the one in GetModelByCache: the model type's
            // full name, a hyphen, then the GUID.
            string cacheKey = string.Format("{0}-{1}", typeof(Model.PeopleLogin.AccountLink).FullName, LinkId);
            NetTrmpEnvironment.InProcessCache.Remove(cacheKey);
        }

        public static Model.PeopleLogin.AccountLink GetModelByCache(Guid LinkId)
        {
            //获取缓存值
            string cacheKey = string.Format("{0}-{1}", typeof(Model.PeopleLogin.AccountLink).FullName, LinkId);
            // GetOrAddCache runs the factory only on a miss; the lambda ignores its key argument
            // and reloads by LinkId.
            return NetTrmpEnvironment.InProcessCache.GetOrAddCache(cacheKey, (key) => GetModel(LinkId));
        }


        #endregion

        #region QUERY
        public static List<T> Search<T>(Guid? LinkId = null,
                                        string Username = null,
                                        string LinkType = null,
                                        string TypeFrom = null,
                                        string AccountId = null,
                                        string NickName = null,
                                        Guid? Photo = null,
                                        PageInfo pageInfo = null) where T : Model.PeopleLogin.AccountLink, new()
        {
            return dal.Search<T>(LinkId,Username, LinkType, TypeFrom, AccountId, NickName, Photo, pageInfo);
        }
        #endregion

        #region MethodForBll

        public static string GetUsername(AccountLinkBindingInfo model)
        {
            // Both lookup fields are required; a blank value in either one returns null before any
            // query runs.
            if (string.IsNullOrWhiteSpace(model.LinkType)) return null;
            if (string.IsNullOrWhiteSpace(model.AccountId)) return null;

            var list = Search<Model.PeopleLogin.AccountLink>(LinkType: model.LinkType, AccountId: model.AccountId);
            // When several links match, the username of the first returned row is used.
            if (list.Count < 1)
                return null;
            else
                return list[0].Username;
        }

            /// <summary>
            /// 账户绑定用户
            /// </summary>
            /// <param name="model">账户绑定信息</param>
            /// <returns></returns>
        public static AccountLinkBindingResult Binding(AccountLinkBindingInfo model)
        {

            //验证参数
            if (string.IsNullOrWhiteSpace(model.LinkType)) return new AccountLinkBindingResult { Result = 1, Describe = "未指定账户类型" };
            // Result codes used by Binding: 0 success, 1 missing link type, 2 missing account ID,
            // 3 missing or unknown username, 4 account already linked to another user.
            if (string.IsNullOrWhiteSpace(model.AccountId)) return new AccountLinkBindingResult { Result = 2, Describe = "未指定账户ID" };
            if (string.IsNullOrWhiteSpace(model.Username)) return new AccountLinkBindingResult { Result = 3, Describe = "未指定要关联的用户" };

            //检查要关联的用户是否有效
            var user = People.GetModelByCache(model.Username);
            // Code 3 covers both a blank and an unknown username; only Describe tells them apart.
            if (user == null) return new AccountLinkBindingResult { Result = 3, Describe = "指定要关联的用户不存在" };

            //检查该账户是否已绑定过用户
            var accounts = AccountLink.Search<Model.PeopleLogin.AccountLink>(LinkType: model.LinkType, AccountId: model.AccountId);
            // An existing link for the same type and account ends the call here, so repeating a
            // bind for the same user returns 0 without inserting a second row.
            if (accounts.Count > 0)
            {
                var bindingAcount = accounts[0];
                if (bindingAcount.Username.Equals(user.Username, StringComparison.OrdinalIgnoreCase)) //Fix Issues:32077 此账户已向当前账户申请的绑定则返回提示成功
                    return new AccountLinkBindingResult { Result = 0, Describe = "绑定成功" };
                else
                    return new AccountLinkBindingResult { Result = 4, Describe = "该账号已经绑定其他用户！" };
            }

            //绑定用户
            var account = new Model.PeopleLogin.AccountLink
            {
                LinkId = Guid.NewGuid(),
                AccountId = model.AccountId.Trim(),
                LinkType = model.LinkType.Trim(),
                NickName = model.NickName?.Trim() ?? string.Empty,
                Username = user.Username,
                TypeFrom = model.TypeFrom
            };
            // The stored username comes from the People record rather than the caller's text, so
            // its casing follows that record; the new link gets a fresh GUID as LinkId.
            Add(account);

            return new AccountLinkBindingResult { Result = 0, Describe = "绑定成功" };
        }

        /// <summary>
        /// 移除账户绑定
        /// </summary>
        /// <param name="linkType">账户类型:qq,weixin,dd,sina</param>
        /// <param name="username">用户名</param>
        public static bool Remove(string linkType, string username)
        {
            //参数验证
            if (string.IsNullOrWhiteSpace(linkType)) return true;
            // Blank arguments are treated as nothing to remove and still report true.
            if (string.IsNullOrWhiteSpace(username)) return true;

            // Every matching link is removed one at a time through Delete, which also clears the
            // cache entry for each link.
            var accounts = AccountLink.Search<Model.PeopleLogin.AccountLink>(Username: username,LinkType: linkType);
            foreach (var item in accounts)
            {
                AccountLink.Delete(item.LinkId);
            }

            // Returns true on every path, including when nothing matched.
            return true;
        }
        #endregion


    }
}
