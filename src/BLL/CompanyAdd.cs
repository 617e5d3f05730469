/*
 * Service layer for the Company_Add records that sit beside each company, keyed by CompanyID,
 * which include a management Level. Single records are cached under
 * "Company_AddModel-{CompanyID}". Update and Delete clear that entry before writing, so the next
 * GetModelByCache reads from the data layer again.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Office;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 机构附加服务层
    /// </summary>
    public static class CompanyAdd
    {
        private static readonly ICompanyAdd dal = DALFactory.DataAccess.CreatDalInstace<ICompanyAdd>();

        #region BLL
        public static bool Exists(string CompanyID)
        {
            return dal.Exists(CompanyID);
        }

        public static bool Add(Company_Add model)
        {
            return dal.Add(model);
        }

        public static bool Update(Company_Add model)
        {
            NetTrmpEnvironment.InProcessCache.Remove($"Company_AddModel-{model.CompanyID}");
            return dal.Update(model);
        }

        public static bool Delete(string CompanyID)
        {
            NetTrmpEnvironment.InProcessCache.Remove($"Company_AddModel-{CompanyID}");
            return dal.Delete(CompanyID);
        }

        /// <summary>
        /// Takes the first Search result for an exact CompanyID, or null when nothing matches.
        /// </summary>
        public static Company_Add GetModel(string CompanyID)
        {
            var companyAdds = Search<Company_Add>(CompanyID);
            if (companyAdds.Count > 0)
                return companyAdds[0];
            else
                return null;
        }

        /// <summary>
        /// Only records that are found are cached. A CompanyID with no record reaches the data
        /// layer on every call.
        /// </summary>
        public static Company_Add GetModelByCache(string CompanyID)
        {
            var cachedCompanyKey = $"Company_AddModel-{CompanyID}";
            var result = NetTrmpEnvironment.InProcessCache.Get(cachedCompanyKey) as Company_Add;
            //如果result为null，将从数据库中读取，并存入缓存中
            if (result == null)
            {
                result = GetModel(CompanyID);
                if (result != null)
                    NetTrmpEnvironment.InProcessCache.Insert(cachedCompanyKey, result);
            }
            return result;
        }

        /// <summary>
        /// 翻页查询Company_Add表列表
        /// </summary>
        /// <typeparam name="T">自定义数据类</typeparam>
        /// <returns>自定义数据类列表</returns>
        public static List<T> Search<T>(string CompanyID = null, int? Type = null, int? Level = null, PageInfo pageInfo = null) where T : Company_Add, new()
        {
            return dal.Search<T>(CompanyID, Type, Level, pageInfo);
        }

        /// <summary>
        /// 根据机构获取机构管理级别
        /// </summary>
        /// <param name="company">机构id</param>
        /// <returns>管理级别</returns>
        public static int? GetLevelId(string company)
        {
            var model = CompanyAdd.GetModelByCache(company);
            return model?.Level;
        }
        #endregion

    }
}
