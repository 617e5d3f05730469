/*
 * Contract for the tree of personnel types keyed by MSId. A type can be fetched by its ID or by
 * its text under a parent, children are listed by parent ID, Add can set the order index
 * automatically and Move reorders by index.
 */
using System;
using System.Data;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 人员类型树数据访问
    /// </summary>
    public interface IManageSkillType
    {
        bool Exists(Guid MSId);
        Model.ManageSkillType GetModel(Guid MSId);
        Model.ManageSkillType GetModel(string mstext, Guid parentMSId);
        DataTable GetListByParentId(Guid gParentId);
        bool Add(Model.ManageSkillType model);
        bool Add(Model.ManageSkillType model, bool bAutoSetOrderIndex);
        bool Update(Model.ManageSkillType model);
        bool Delete(Guid MSId);
        bool Move(Guid gMSId, int nIdxSrc, int nIdxTarget);
    }
}
