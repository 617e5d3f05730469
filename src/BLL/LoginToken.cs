/*
 * Stores login tokens that tie a user name to a token Guid through the data layer. OnUseToken is
 * an in-memory map from user id to the token last seen, and it is refreshed whenever a token is
 * added, validated or looked up by user. TokenIsValadite answers from that map when it holds the
 * user and falls back to the database otherwise. Delete removes a token from both the map and the
 * store, and a token not used for more than a month is deleted when it is presented.
 */
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Utility.HelperClass;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace TortaVia.NetTrmp.Common.BLL
{
	public static class LoginToken
	{
		static readonly IDAL.ILoginToken dal = DALFactory.DataAccess.CreatDalInstace<IDAL.ILoginToken>();

		private static Model.LoginToken GetModel(Guid TokenId)
		{
			return Search<Model.LoginToken>(TokenId).FirstOrDefault();
		}
		private static List<T> Search<T>(
			Guid? TokenId = null,
			  string UserID = null, DateTime? LastTime = null,


			  PageInfo pageInfo = null)
			 where T : Model.LoginToken, new()
		{
			return dal.Search<T>(TokenId: TokenId,
			UserID: UserID, LastTime: LastTime,


			pageInfo: pageInfo);
		}

		public static bool AddTokenId(Guid tokenId, string username)
		{
			if (tokenId == Guid.Empty) throw new ArgumentNullException(nameof(tokenId));
			if (string.IsNullOrWhiteSpace(username)) throw new ArgumentNullException(nameof(username));


			Model.LoginToken loginToken = new Model.LoginToken()
			{
				LastTime = DateTime.Now,
				TokenId = tokenId,
				UserID = username.Trim(),
			};

			// The map is updated only after the store reports success, so a failed insert leaves
			// any earlier cached token for the user in place.
			if (dal.AddAndDeleteOld(loginToken))
			{
				OnUseToken.AddOrUpdate(loginToken.UserID, a => loginToken.TokenId, (a, b) => loginToken.TokenId);
				return true;
			}
			else
			{
				return false;
			}
		}

		public static bool Delete(Guid TokenId)
		{
			// The user is found by scanning the map's values; when the token is not cached, the
			// default pair has a null key and the map is left unchanged.
			var pair = OnUseToken.FirstOrDefault(i => i.Value == TokenId);
			if (!string.IsNullOrEmpty(pair.Key))
			{
				OnUseToken.TryRemove(pair.Key, out var _);
			}
			return dal.Delete(TokenId);
		}

		/// <summary>
		/// 根据Token返回是否验证成功
		/// </summary>
		public static string GetLoginUserWithTokenId(Guid tokenId)
		{
			var loginToken = GetModel(tokenId);
			if (loginToken is null) return null;
			//登录基本上一个月就过期
			if (loginToken.LastTime < DateTime.Now.AddMonths(-1))
			{
				// An expired token is removed from both store and map, so the next call with it
				// finds nothing.
				Delete(loginToken.TokenId);
				return null;
			}
			else
			{
				// Each successful check moves LastTime to now, so the one-month window slides with
				// use; a token used every week does not expire.
				dal.UpdateLastTime(loginToken.TokenId, DateTime.Now);
				OnUseToken.AddOrUpdate(loginToken.UserID, a => loginToken.TokenId, (a, b) => loginToken.TokenId);
				return loginToken.UserID;
			}
		}

		/// <summary>
		/// 判断是否在线，是否在他处登录
		/// </summary>
		public static Guid? GetTokenIdByUsername(string username)
		{
			if (string.IsNullOrEmpty(username)) return null;

			// Only the first returned row is used; which one that is, when several exist, depends
			// on the data layer's ordering.
			var loginToken = Search<Model.LoginToken>(UserID: username).FirstOrDefault();
			if (loginToken is null) return null;

			OnUseToken.AddOrUpdate(loginToken.UserID, a => loginToken.TokenId, (a, b) => loginToken.TokenId);

			return loginToken.TokenId;
		}

		/// <summary>
		/// OrdinalIgnoreCase makes "Alice" and "alice" share one entry; the map lives only in this
		/// process.
		/// </summary>
		static readonly ConcurrentDictionary<string, Guid> OnUseToken = new ConcurrentDictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);

		public static bool TokenIsValadite(string username, Guid token)
		{
			// A user already in the map is judged only against the cached token, with no database
			// read.
			if (OnUseToken.TryGetValue(username, out var cachedToken))
			{
				return cachedToken == token;
			}
			else
			{
				var tokenid = GetTokenIdByUsername(username);
				return tokenid == token;
			}

		}
	}
}
