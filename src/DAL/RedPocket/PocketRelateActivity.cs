/*
 * Data access for the PocketRelateActivity table, keyed by RelationId. Each row ties an AppId to
 * an ActivityId with its type and optional period. GetList builds the filter and pages the rows,
 * and Search maps them to T.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 红包活动关联活动数据访问类
    /// </summary>
    public class PocketRelateActivity : KeyedTable<Model.RedPocket.PocketRelateActivity, Guid>, IPocketRelateActivity
    {
        /// <summary>
        /// RelationId is the key column for KeyedTable.
        /// </summary>
        public PocketRelateActivity() : base("RelationId")
        {
        }

        public T[] Search<T>(Guid? RelationId, Guid? AppId, Guid? ActivityId, int? ActivityType, bool IsSearchPeriodId, Guid? PeriodId, bool IsSearchPeriodNum, int? PeriodNum, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo) where T : Model.RedPocket.PocketRelateActivity, new()
        {
            // Delegates to GetList and converts its rows to T.
            return Db.ToList<T>(GetList(RelationId, AppId, ActivityId, ActivityType, IsSearchPeriodId, PeriodId, IsSearchPeriodNum, PeriodNum, DeleteSign, IsSearchAddTime, AddTime, Creator, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? RelationId, Guid? AppId, Guid? ActivityId, int? ActivityType, bool IsSearchPeriodId, Guid? PeriodId, bool IsSearchPeriodNum, int? PeriodNum, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo)
        {
            // RelationId, AppId, ActivityId and ActivityType use Eq; PeriodId, PeriodNum and
            // AddTime are applied only through their flags.
            var filter = new Filter().Eq("RelationId", RelationId).Eq("AppId", AppId).Eq("ActivityId", ActivityId).Eq("ActivityType", ActivityType)
                .Flag(IsSearchPeriodId, "PeriodId", PeriodId).Flag(IsSearchPeriodNum, "PeriodNum", PeriodNum).Eq("DeleteSign", DeleteSign)
                .Flag(IsSearchAddTime, "AddTime", AddTime).Eq("Creator", Creator);
            // Newest AddTime first.
            return Db.Select("PocketRelateActivity", filter, pageInfo, "AddTime desc");
        }
    }
}
