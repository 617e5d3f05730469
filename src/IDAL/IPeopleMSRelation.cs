/*
 * Contract linking users to personnel types. A link has its own GUID but can also be checked by
 * user and type. AddRelation returns the created model, SaveRelation takes a user's list of type
 * IDs and returns an int, and DeleteList takes relation IDs packed into one string.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 人员与人员类型关系数据访问
    /// </summary>
    public interface IPeopleMSRelation
    {
        bool Exists(Guid relationId);
        bool Exists(string userId, Guid msId);
        bool Add(Model.PeopleMSRelation model);
        Model.PeopleMSRelation AddRelation(string userId, Guid msId);
        bool Update(Model.PeopleMSRelation model);
        bool Delete(Guid RelationId);
        bool DeleteList(string relationIds);
        Model.PeopleMSRelation GetModel(Guid relationId);
        DataTable GetListByUsername(string userId);
        DataTable GetListByMSId(Guid msId);
        int SaveRelation(string userId, List<Guid> mstypeIds);
        int RemoveRelation(string userId);
    }
}
