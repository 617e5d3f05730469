/*
 * Plain settable properties linking a Username to an MSId, keyed by a Guid RelationId.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 人员与人员类型的关系（表 PeopleMSRelation）
    /// </summary>
    public class PeopleMSRelation
    {
        public Guid RelationId { get; set; }
        public string Username { get; set; }
        public Guid MSId { get; set; }
    }
}
