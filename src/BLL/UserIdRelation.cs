/*
 * Static business layer that forwards reads and writes of username-to-user-id records to one
 * shared data access object. It adds single-record lookup by username, backed by a process cache.
 */
using System.Data;

using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
	/// 业务逻辑类UserIdRelation 的摘要说明。
	/// </summary>
    public static class UserIdRelation
    {
        /// <summary>
        /// Created once by the factory on first use and shared by all methods.
        /// </summary>
        private static readonly IUserIdRelation dal = DataAccess.CreatDalInstace<IUserIdRelation>();
        #region  基本方法

        #region  Exists

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(string Username)
        {
            return dal.Exists(Username);
        }
        #endregion

        #region  Add
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(Model.UserIdRelation model)
        {
            return dal.Add(model);
        }
        #endregion

        #region  Update
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(Model.UserIdRelation model)
        {
            return dal.Update(model);
        }
        #endregion

        #region  Delete
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(string Username)
        {

            return dal.Delete(Username);
        }
        #endregion  基本方法
        #endregion
        #region  扩展方法
        /// <summary>
        /// 获取单条数据
        /// </summary>
        public static Model.UserIdRelation GetModel(string Username)
        {
            // Only Username is passed as a filter; the first match is returned, or null when
            // nothing matches.
            var relations = Search<Model.UserIdRelation>(Username);
            if (relations.Length > 0)
            {
                return relations[0];
            }
            return null;
        }

        /// <summary>
        /// 从进程缓存中获取单条数据
        /// </summary>
        public static Model.UserIdRelation GetModelByCache(string Username)
        {
            string CacheKey = "UserIdRelationModel-" + Username;
            // A missing entry, or one of another type, leads to a database read; only found models
            // are cached.
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.UserIdRelation;
            if (objModel == null)
            {
                objModel = GetModel(Username);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return objModel as Model.UserIdRelation;
        }

        public static T[] Search<T>(string Username = null, int? UserId = null, int? DelSign = null, Model.PageInfo pageInfo = null) where T : Model.UserIdRelation, new()
        {
            // T lets callers get a derived model type, which must have a parameterless constructor
            // as the constraint requires.
            return dal.Search<T>(Username, UserId, DelSign, pageInfo);
        }

        public static DataTable GetList(string Username = null, int? UserId = null, int? DelSign = null, Model.PageInfo pageInfo = null)
        {
            return dal.GetList(Username, UserId, DelSign, pageInfo);
        }
        #endregion  扩展方法
    }
}
