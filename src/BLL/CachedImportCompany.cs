/*
 * Holds each user's pending company-import rows in the in-process cache under the key
 * "ImportCompanys-{userId}". The list is read, edited by position and written back under the same
 * key. After a row is removed or replaced, CompanyImportAnalyzer.CheckHandling runs on the whole
 * list again. This renumbers Idx and recomputes State and Message, so each row's validation always
 * matches the current contents of the list.
 */
using System.Collections.Generic;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// One candidate row of an import batch. Idx, State and Message are overwritten by
    /// CompanyImportAnalyzer.CheckHandling, and only rows with State true are written by
    /// Company.Import.
    /// </summary>
    public class CachedImportCompany
    {
        /// <summary>
        /// 在临时数据列表中的位置
        /// </summary>
        public int Idx { get; set; }
        /// <summary>
        /// 机构代码
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 父级机构代码
        /// </summary>
        public string Parent { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 处理状态
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 是否可被导入
        /// </summary>
        public bool State { get; set; }
    }

    public class CachedImportCompanys
    {
        /// <summary>
        /// Never returns null. If the key is missing, or holds something that is not a
        /// List&lt;CachedImportCompany&gt;, a new empty list is inserted under the key and that
        /// list is returned.
        /// </summary>
        public static List<CachedImportCompany> GetCachedCompanys(string userId)
        {
            List<CachedImportCompany> companys = null;
            var cachedCompanyKey = $"ImportCompanys-{userId}";
            var result = NetTrmpEnvironment.InProcessCache.Get(cachedCompanyKey);
            if (result != null)
            {
                companys = result as List<CachedImportCompany>;
                if (companys == null)
                {
                    companys = new List<CachedImportCompany>();
                    NetTrmpEnvironment.InProcessCache.Insert(cachedCompanyKey, companys);
                }
            }
            else
            {
                companys = new List<CachedImportCompany>();
                NetTrmpEnvironment.InProcessCache.Insert(cachedCompanyKey, companys);
            }
            return companys;
        }

        /// <summary>
        /// Returns null when idx is negative or past the end. For example, with three cached rows,
        /// idx 3 gives null.
        /// </summary>
        public static CachedImportCompany GetCachedCompany(string userId, int idx)
        {
            CachedImportCompany company = null;
            List<CachedImportCompany> companys = GetCachedCompanys(userId);
            if (idx>=0 && companys.Count > idx)
            {
                company = companys[idx];
            }
            return company;
        }

        /// <summary>
        /// Drops the whole batch for this user. The next GetCachedCompanys call then starts again
        /// from a new empty list.
        /// </summary>
        public static void ClearCache(string userId)
        {
                var cachedCompanyKey = $"ImportCompanys-{userId}";
                NetTrmpEnvironment.InProcessCache.Remove(cachedCompanyKey);
        }

        /// <summary>
        /// Replaces whatever is stored under the user's key. No validation is done here.
        /// </summary>
        public static void SetCachedCompanys(string userId, List<CachedImportCompany> companys)
        {
            var cachedCompanyKey = $"ImportCompanys-{userId}";
            NetTrmpEnvironment.InProcessCache.Insert(cachedCompanyKey, companys);
        }

        /// <summary>
        /// An out-of-range idx removes nothing, but the list is still checked again and stored.
        /// After a removal, the rows that follow move down and receive new Idx values. For example,
        /// removing idx 1 from four rows renumbers the old row 2 as 1.
        /// </summary>
        public static void RemoveCachedCompany(string userId, string userRange, int idx)
        {
            List<CachedImportCompany> companys = GetCachedCompanys(userId);
            if (idx >= 0 && companys.Count > idx)
                companys.RemoveAt(idx);
            CompanyImportAnalyzer.CheckHandling(userRange, companys);
            SetCachedCompanys(userId, companys);
        }

        /// <summary>
        /// The replacement slot is picked by company.Idx, so the caller must keep the Idx that was
        /// handed out earlier. An Idx out of range leaves the list unchanged, but the list is still
        /// checked again.
        /// </summary>
        public static void UpdateCachedCompany(string userId, string userRange, CachedImportCompany company)
        {
            List<CachedImportCompany> companys = GetCachedCompanys(userId);
            if (company.Idx >= 0 && companys.Count > company.Idx)
            {
                companys[company.Idx] = company;
            }
            CompanyImportAnalyzer.CheckHandling(userRange, companys);
            SetCachedCompanys(userId, companys);
        }
    }
}
