/*
 * Maps short keys to real URLs in the ShortUrl table. AddUrl creates a random key and stores the
 * pair, and GetRealUrl looks the URL back up by its key.
 */
using System;
using System.Security.Cryptography;
using TortaVia.NetTrmp.Common.IDAL;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 短链接数据访问类
    /// </summary>
    public class ShortUrl : IShortUrl
    {
        public string GetRealUrl(string ShortKey)
        {
            // The result is cast directly, so the RealUrl column must hold text.
            return (string)Db.Scalar("select RealUrl from ShortUrl where ShortKey = @p0", ShortKey);
        }

        /// <summary>
        /// 保存真实地址，返回新的 8 位随机短键（URL 安全的 Base64）
        /// </summary>
        public string AddUrl(string Real)
        {
            // Six random bytes encode to exactly 8 Base64 characters with no '=' padding; swapping
            // '+' and '/' for '-' and '_' keeps the key usable in a URL.
            var shortKey = Convert.ToBase64String(RandomNumberGenerator.GetBytes(6)).Replace('+', '-').Replace('/', '_');
            Db.Execute("insert into ShortUrl (ShortKey, RealUrl) values (@p0, @p1)", shortKey, Real);
            return shortKey;
        }
    }
}
