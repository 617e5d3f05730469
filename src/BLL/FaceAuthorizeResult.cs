/*
 * Static business layer over the face authorization result store. Every data call is forwarded to
 * one shared data access object. The class adds lookup by id, a process cache for single records,
 * and a convenience Add that builds a new result from request values. That Add converts a base64
 * photo string, with or without a data URL prefix, to bytes before saving, and returns the saved
 * model or null.
 */
using System;
using System.Data;

using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
	/// 业务逻辑类FaceAuthorizeResult 的摘要说明。
	/// </summary>
    public static class FaceAuthorizeResult
    {
        /// <summary>
        /// Resolved once by the factory when the class is first used and shared by all methods, so
        /// every call below reaches the same implementation.
        /// </summary>
        private static readonly IFaceAuthorizeResult dal = DataAccess.CreatDalInstace<IFaceAuthorizeResult>();

        #region  基本方法

        #region  Exists

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(Guid ResultId, string Username = null, Guid? ProjId = null)
        {
            return dal.Exists(ResultId, Username, ProjId);
        }

        #endregion

        #region  Add
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(Model.FaceAuthorizeResult model)
        {
            return dal.Add(model);
        }
        #endregion

        #region  Update
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(Model.FaceAuthorizeResult model)
        {
            return dal.Update(model);
        }
        #endregion

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(Guid ResultId, string Username = null, Guid? ProjId = null)
        {

            return dal.Delete(ResultId, Username, ProjId);
        }

        #endregion  基本方法

        #region  扩展方法

        public static Model.FaceAuthorizeResult GetModel(Guid ResultId)
        {
            // Only ResultId is passed and every other filter keeps its default; the first match is
            // returned, or null when there is none.
            var results = Search<Model.FaceAuthorizeResult>(ResultId);
            if (results.Length > 0)
            {
                return results[0];
            }
            return null;
        }

        public static Model.FaceAuthorizeResult GetModelByCache(Guid ResultId)
        {
            // The key is the prefix plus the Guid text, so each result id has its own entry.
            string CacheKey = "FaceAuthorizeResultModel-" + ResultId;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.FaceAuthorizeResult;
            if (objModel == null)
            {
                // A miss, or a cached object of another type, falls through to a database read.
                // Null results are not cached, so an unknown id reaches the database on every
                // call.
                objModel = GetModel(ResultId);
                if (objModel != null)
                {
                    // ModelCache is the minutes part of the TimeSpan passed to the cache: 20 gives
                    // 00:20:00.
                    int ModelCache = 20;
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel, new TimeSpan(0, ModelCache, 0));
                }
            }
            return objModel as Model.FaceAuthorizeResult;
        }

        public static T[] Search<T>(Guid? ResultId = null, bool IsSearchUsername = false, string Username = null, bool IsSearchProjId = false, Guid? ProjId = null, int? ProjType = null, bool IsSearchProjName = false, string ProjName = null, int? AuthorizeState = null, DateTime? CreateTime = null, int? DeleteSign = null, PageInfo pageInfo = null) where T : Model.FaceAuthorizeResult, new()
        {
            return dal.Search<T>(ResultId, IsSearchUsername, Username, IsSearchProjId, ProjId, ProjType, IsSearchProjName, ProjName, AuthorizeState, CreateTime, DeleteSign, pageInfo);
        }

        public static DataTable GetList(Guid? ResultId = null, bool IsSearchUsername = false, string Username = null, bool IsSearchProjId = false, Guid? ProjId = null, int? ProjType = null, bool IsSearchProjName = false, string ProjName = null, int? AuthorizeState = null, DateTime? CreateTime = null, int? DeleteSign = null, PageInfo pageInfo = null)
        {
            return dal.GetList(ResultId, IsSearchUsername, Username, IsSearchProjId, ProjId, ProjType, IsSearchProjName, ProjName, AuthorizeState, CreateTime, DeleteSign, pageInfo);
        }

        /// <summary>
        /// 添加验证结果
        /// </summary>
        /// <param name="username"></param>
        /// <param name="projId"></param>
        /// <param name="projType"></param>
        /// <param name="projName"></param>
        /// <param name="base64Photo"></param>
        /// <param name="authorizeState"></param>
        /// <returns></returns>
        public static Model.FaceAuthorizeResult Add(string username, Guid projId, int projType, string projName, string base64Photo, int authorizeState)
        {
            // New rows always get a fresh Guid, the local current time and DeleteSign 0. A bad
            // base64 photo throws from GetPhotoBytes before anything is saved.
            var result = new Model.FaceAuthorizeResult
            {
                ResultId = Guid.NewGuid(),
                Username = username,
                ProjId = projId,
                ProjType = projType,
                ProjName = projName,
                Photo = GetPhotoBytes(base64Photo),
                AuthorizeState = authorizeState,
                CreateTime = DateTime.Now,
                DeleteSign = 0
            };

            // A false result from the data layer becomes a null return, so callers test for null
            // rather than a flag.
            if (!Add(result))
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// 转换base64格式的图片字符串为字节格式
        /// </summary>
        /// <param name="base64Photo"></param>
        /// <returns></returns>
        private static byte[] GetPhotoBytes(string base64Photo)
        {
            byte[] bytearrayphoto = null;
            if (!string.IsNullOrWhiteSpace(base64Photo))
            {
                // For "data:image/png;base64,AAAA" the split yields two parts and the second,
                // "AAAA", is decoded; a string without a comma is decoded whole.
                var strArr = base64Photo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                var image = strArr.Length > 1 ? strArr[1] : strArr[0];
                // Turns spaces back into '+', the base64 character that form or URL decoding
                // changes into a space.
                image = image.Replace(" ", "+");
                // Convert.FromBase64String throws FormatException on text that is not valid
                // base64; null or whitespace input skips this and returns null.
                bytearrayphoto = Convert.FromBase64String(image);
            }
            return bytearrayphoto;
        }

        #endregion
    }
}
