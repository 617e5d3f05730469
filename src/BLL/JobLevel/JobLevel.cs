/*
 * Wraps the job-level data-access object with insert, update, delete, lookup and search calls, and
 * keeps single job-level models in the in-process cache by ID. GetModel and GetModelByCache both
 * go through Search with only the ID set and take the first row. The cache key is "JobLevelModel-"
 * plus the ID; Update and Delete remove that key before writing, so the next cached read reloads
 * from the store.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.BLL.UserLog;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.IDAL.JobLevel;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.JobLevel;
using TortaVia.NetTrmp.Common.Model.UserLog;
using TortaVia.NetTrmp.Environment;
using TortaVia.Office.Excel;
using Newtonsoft.Json;

namespace TortaVia.NetTrmp.Common.BLL.JobLevel
{
    public static class JobLevel
    {
        #region INSERT
        public static bool Exists(Guid ID)
        {
            return dal.Exists(ID);
        }

        public static bool Add(Model.JobLevel.JobLevel model)
        {
            return dal.Add(model);
        }
        #endregion

        #region UPDATE
        public static bool Update(Model.JobLevel.JobLevel model)
        {
            // The key removed here must match the one built in GetModelByCache, or a stale model
            // would keep being served after the update.
            NetTrmpEnvironment.InProcessCache.Remove("JobLevelModel-" + model.ID);
            return dal.Update(model);
        }
        #endregion

        #region DELETE
        public static bool Delete(Guid ID)
        {
            NetTrmpEnvironment.InProcessCache.Remove("JobLevelModel-" + ID);
            return dal.Delete(ID);
        }

        public static Model.JobLevel.JobLevel GetModel(Guid ID)
        {
            // An empty result gives null rather than throwing, so callers must check for null.
            var res = Search<Model.JobLevel.JobLevel>(ID);
            if (res.Count > 0)
                return res[0];
            else
                return null;
        }

        #endregion

        /// <summary>
        /// Created once through the factory for the IJobLevel interface and shared by every method
        /// in this class.
        /// </summary>
        private static readonly IJobLevel dal = DataAccess.CreatDalInstace<IJobLevel>();

        #region CACHE

        public static Model.JobLevel.JobLevel GetModelByCache(Guid ID)
        {
            //获取缓存值
            String Key = "JobLevelModel-" + ID;
            // The as-cast turns a missing entry, or an entry of another type under this key, into
            // null, which is then handled as a miss.
            Object objModel = NetTrmpEnvironment.InProcessCache.Get(Key) as Model.JobLevel.JobLevel;
            if (objModel == null)
            {
                objModel = GetModel(ID);
                // A null result is not cached, so an ID with no row goes to the store on every
                // call.
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(Key, objModel);
            }
            return (Model.JobLevel.JobLevel)objModel;
            
        }
        #endregion

        #region QUERY
        public static List<T> Search<T>(Guid? ID = null, string LevelName = null, int? IsActive = null, string CompanyId = null, string Creator = null, DateTime? CreateTime = null, int? DeleteSign = null, PageInfo pageInfo = null) where T : Model.JobLevel.JobLevel, new()
        {
            return dal.Search<T>(ID,LevelName, IsActive, CompanyId, Creator, CreateTime, DeleteSign, pageInfo);
        }

        public static DataTable GetList(string name, PageInfo pageInfo)
        {
            return dal.GetList(name,pageInfo);
        }
        #endregion
    }
}
