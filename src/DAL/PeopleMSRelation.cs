/*
 * Stores links between users and personnel types (MSId), one row per RelationId. Single rows are
 * added, updated and deleted by RelationId. AddRelation creates a row with a fresh Guid,
 * SaveRelation adds many at once while skipping pairs that already exist, and DeleteList and
 * RemoveRelation remove rows by id list or by user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 人员与人员类型关系数据访问类
    /// </summary>
    public class PeopleMSRelation : IPeopleMSRelation
    {
        public bool Exists(Guid relationId)
        {
            return Db.Exists("select 1 from PeopleMSRelation where RelationId = @p0", relationId);
        }

        public bool Exists(string userId, Guid msId)
        {
            return Db.Exists("select 1 from PeopleMSRelation where Username = @p0 and MSId = @p1", userId, msId);
        }

        public bool Add(Model.PeopleMSRelation model)
        {
            return Db.Insert("PeopleMSRelation", model);
        }

        public Model.PeopleMSRelation AddRelation(string userId, Guid msId)
        {
            var model = new Model.PeopleMSRelation { RelationId = Guid.NewGuid(), Username = userId, MSId = msId };
            // Returns the model it built, including its new RelationId, when Add succeeds, and
            // null otherwise. It does not look for an existing link between the same user and
            // type.
            return Add(model) ? model : null;
        }

        public bool Update(Model.PeopleMSRelation model)
        {
            return Db.Update("PeopleMSRelation", model, "RelationId");
        }

        public bool Delete(Guid RelationId)
        {
            return Db.Execute("delete from PeopleMSRelation where RelationId = @p0", RelationId) > 0;
        }

        /// <summary>
        /// relationIds：以逗号或竖线分隔的关系ID（可带单引号）
        /// </summary>
        public bool DeleteList(string relationIds)
        {
            // "'a…','b…'" or "a…|b…" is split on commas and bars, and spaces and single quotes are
            // trimmed before Guid.Parse. Any piece that is not a Guid, including the empty piece
            // left by a trailing comma, makes Guid.Parse throw before anything is deleted.
            var ids = relationIds.Split(',', '|').Select(s => Guid.Parse(s.Trim(' ', '\''))).ToArray();
            return Db.Execute("delete from PeopleMSRelation where RelationId = any(@p0)", ids) > 0;
        }

        public Model.PeopleMSRelation GetModel(Guid relationId)
        {
            return Db.ToList<Model.PeopleMSRelation>(Db.Query("select * from PeopleMSRelation where RelationId = @p0", relationId)).FirstOrDefault();
        }

        public DataTable GetListByUsername(string userId)
        {
            return Db.Query("select * from PeopleMSRelation where Username = @p0", userId);
        }

        public DataTable GetListByMSId(Guid msId)
        {
            return Db.Query("select * from PeopleMSRelation where MSId = @p0", msId);
        }

        /// <summary>
        /// 为用户加上尚未关联的人员类型，返回新增的关系数
        /// </summary>
        public int SaveRelation(string userId, List<Guid> mstypeIds)
        {
            // unnest expands the Guid array and distinct collapses repeats. not exists skips types
            // the user already has, and gen_random_uuid supplies each new RelationId. If the user
            // has {A} and the input is [A, B, B], only one row for B is inserted.
            return Db.Execute(@"insert into PeopleMSRelation (RelationId, Username, MSId) select gen_random_uuid(), @p0, m from (select distinct unnest(@p1) m) t
                where not exists (select 1 from PeopleMSRelation r where r.Username = @p0 and r.MSId = t.m)", userId, mstypeIds.ToArray());
        }

        public int RemoveRelation(string userId)
        {
            // Removes every relation of the user, whatever the type.
            return Db.Execute("delete from PeopleMSRelation where Username = @p0", userId);
        }
    }
}
