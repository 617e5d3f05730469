/*
 * Data access for face verification results. Exists and Delete share one key filter on ResultId,
 * with optional Username and ProjId; Update matches on ResultId alone. GetList builds the search
 * filter and returns a page of raw rows, newest first, and Search maps those same rows to typed
 * models.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 人脸验证结果数据访问类
    /// </summary>
    public class FaceAuthorizeResult : IFaceAuthorizeResult
    {
        public bool Exists(Guid ResultId, string Username, Guid? ProjId)
        {
            var filter = Key(ResultId, Username, ProjId);
            // The pattern match gives true only for a boolean true; any other result, null
            // included, becomes false.
            return Db.Scalar("select exists(select 1 from FaceAuthorizeResult" + filter.WhereClause + ")", filter.Parameters) is true;
        }

        public bool Add(Model.FaceAuthorizeResult model)
        {
            return Db.Insert("FaceAuthorizeResult", model);
        }

        public bool Update(Model.FaceAuthorizeResult model)
        {
            // Unlike Exists and Delete, this matches on ResultId only.
            return Db.Update("FaceAuthorizeResult", model, "ResultId");
        }

        public bool Delete(Guid ResultId, string Username, Guid? ProjId)
        {
            return Db.Delete("FaceAuthorizeResult", Key(ResultId, Username, ProjId));
        }

        public T[] Search<T>(Guid? ResultId, bool IsSearchUsername, string Username, bool IsSearchProjId, Guid? ProjId, int? ProjType, bool IsSearchProjName, string ProjName, int? AuthorizeState, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo) where T : Model.FaceAuthorizeResult, new()
        {
            // Wraps GetList, so the filters, order and paging are identical.
            return Db.ToList<T>(GetList(ResultId, IsSearchUsername, Username, IsSearchProjId, ProjId, ProjType, IsSearchProjName, ProjName, AuthorizeState, CreateTime, DeleteSign, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? ResultId, bool IsSearchUsername, string Username, bool IsSearchProjId, Guid? ProjId, int? ProjType, bool IsSearchProjName, string ProjName, int? AuthorizeState, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo)
        {
            // Only Username, ProjId and ProjName depend on their IsSearch flags; every other
            // argument goes to Eq as it is.
            var filter = new Filter().Eq("ResultId", ResultId).Flag(IsSearchUsername, "Username", Username)
                .Flag(IsSearchProjId, "ProjId", ProjId).Eq("ProjType", ProjType).Flag(IsSearchProjName, "ProjName", ProjName)
                .Eq("AuthorizeState", AuthorizeState).Eq("CreateTime", CreateTime).Eq("DeleteSign", DeleteSign);
            // CreateTime descending puts the latest results first.
            return Db.Select("FaceAuthorizeResult", filter, pageInfo, "CreateTime desc");
        }

        /// <summary>
        /// ResultId，另给出 Username、ProjId 时也须相符
        /// </summary>
        private static Filter Key(Guid ResultId, string Username, Guid? ProjId)
        {
            return new Filter().Eq("ResultId", ResultId).Eq("Username", Username).Eq("ProjId", ProjId);
        }
    }
}
