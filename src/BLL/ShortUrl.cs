/*
 * Resolves short keys to stored URLs through an in-process cache, and stores new URLs through the
 * data layer.
 */
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;
using System.Collections.Concurrent;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 短链接数据访问类:ShortUrl
    /// </summary>
    public static class ShortUrl
    {
        private static readonly IShortUrl dal = DataAccess.CreatDalInstace<IShortUrl>();

        public static string GetRealUrl(string ShortKey)
        {
            var cacheKey = "ShortUrlCache-" + ShortKey;
            var objurl = NetTrmpEnvironment.InProcessCache.Get(cacheKey) as string;
            // A cached blank counts as a miss, and blank results are never cached, so unknown keys
            // reach the data layer on every call.
            if (string.IsNullOrWhiteSpace(objurl))
            {
                objurl = dal.GetRealUrl(ShortKey);
                if (!string.IsNullOrWhiteSpace(objurl))
                    NetTrmpEnvironment.InProcessCache.Insert(cacheKey, objurl);
            }
            return objurl;
        }
        public static string AddUrl(string Real)
        {
            // Passed straight to the data layer; nothing is cached until the key is first
            // resolved.
            return dal.AddUrl(Real);
        }
    }
}
