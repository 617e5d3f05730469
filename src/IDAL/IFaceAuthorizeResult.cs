/*
 * Contract for face-verification results, identified by ResultId, Username and an optional ProjId
 * together. Search and GetList take the same filters, including project type, project name,
 * authorize state and creation time. Search returns a typed array and GetList returns a DataTable.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 人脸验证结果数据访问接口
    /// </summary>
    public interface IFaceAuthorizeResult
    {
        bool Exists(Guid ResultId, string Username, Guid? ProjId);
        bool Add(Model.FaceAuthorizeResult model);
        bool Update(Model.FaceAuthorizeResult model);
        bool Delete(Guid ResultId, string Username, Guid? ProjId);
        T[] Search<T>(Guid? ResultId, bool IsSearchUsername, string Username, bool IsSearchProjId, Guid? ProjId, int? ProjType, bool IsSearchProjName, string ProjName, int? AuthorizeState, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo) where T : Model.FaceAuthorizeResult, new();
        DataTable GetList(Guid? ResultId, bool IsSearchUsername, string Username, bool IsSearchProjId, Guid? ProjId, int? ProjType, bool IsSearchProjName, string ProjName, int? AuthorizeState, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo);
    }
}
