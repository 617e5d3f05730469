/*
 * Data access for the person-type tree, where each node points to its parent through ParentMSId
 * and siblings are ordered by OrderIndex. It looks nodes up by ID or by name under a parent, and
 * lists all descendants recursively. A new node can be appended after its siblings, and a node can
 * be reordered among them.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 人员类型树数据访问类（根节点的 ParentMSId 为 Guid.Empty）
    /// </summary>
    public class ManageSkillType : IManageSkillType
    {
        public bool Exists(Guid MSId)
        {
            return Db.Exists("select 1 from ManageSkillType where MSId = @p0", MSId);
        }

        public Model.ManageSkillType GetModel(Guid MSId)
        {
            return Db.ToList<Model.ManageSkillType>(Db.Query("select * from ManageSkillType where MSId = @p0", MSId)).FirstOrDefault();
        }

        public Model.ManageSkillType GetModel(string mstext, Guid parentMSId)
        {
            // When a name repeats under one parent, the lowest OrderIndex wins; no match gives
            // null.
            return Db.ToList<Model.ManageSkillType>(Db.Query("select * from ManageSkillType where MSText = @p0 and ParentMSId = @p1 order by OrderIndex", mstext, parentMSId)).FirstOrDefault();
        }

        public DataTable GetListByParentId(Guid gParentId)
        {
            // Returns every descendant but not the parent itself, in one list ordered only by
            // OrderIndex, so the levels are interleaved.
            return Db.Query(@"with recursive t as (select * from ManageSkillType where ParentMSId = @p0
                union select m.* from ManageSkillType m join t on m.ParentMSId = t.MSId) select * from t order by OrderIndex", gParentId);
        }

        public bool Add(Model.ManageSkillType model)
        {
            return Db.Insert("ManageSkillType", model);
        }

        public bool Add(Model.ManageSkillType model, bool bAutoSetOrderIndex)
        {
            if (bAutoSetOrderIndex)
                model.OrderIndex = (int)Db.Scalar("select coalesce(max(OrderIndex) + 1, 0) from ManageSkillType where ParentMSId = @p0", model.ParentMSId);
            return Add(model);
        }

        public bool Update(Model.ManageSkillType model)
        {
            return Db.Update("ManageSkillType", model, "MSId");
        }

        public bool Delete(Guid MSId)
        {
            return Db.Execute("delete from ManageSkillType where MSId = @p0", MSId) > 0;
        }

        public bool Move(Guid gMSId, int nIdxSrc, int nIdxTarget)
        {
            // The subquery limits the shift to the node's siblings. Moving from 0 to 2 gives the
            // node 2 and turns siblings 1 and 2 into 0 and 1. nIdxSrc must be the node's current
            // index.
            return Db.Execute(@"update ManageSkillType set OrderIndex = case when MSId = @p0 then @p2 when @p1 < @p2 then OrderIndex - 1 else OrderIndex + 1 end
                where ParentMSId = (select ParentMSId from ManageSkillType where MSId = @p0)
                and (MSId = @p0 or OrderIndex between least(@p1, @p2) and greatest(@p1, @p2))", gMSId, nIdxSrc, nIdxTarget) > 0;
        }
    }
}
