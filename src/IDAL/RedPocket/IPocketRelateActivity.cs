/*
 * Declares storage for links between a red packet application and an activity, keyed by
 * RelationId, with AppId, ActivityId and optional period filters in two parallel searches.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.RedPocket
{
    /// <summary>
    /// 红包活动关联活动数据访问
    /// </summary>
    public interface IPocketRelateActivity
    {
        bool Exists(Guid RelationId);
        bool Add(Model.RedPocket.PocketRelateActivity model);
        bool Update(Model.RedPocket.PocketRelateActivity model);
        bool Delete(Guid RelationId);
        /// <summary>
        /// PeriodId, PeriodNum and AddTime are the filters paired with IsSearch flags; GetList
        /// accepts the same list.
        /// </summary>
        T[] Search<T>(Guid? RelationId, Guid? AppId, Guid? ActivityId, int? ActivityType, bool IsSearchPeriodId, Guid? PeriodId, bool IsSearchPeriodNum, int? PeriodNum, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo) where T : Model.RedPocket.PocketRelateActivity, new();
        DataTable GetList(Guid? RelationId, Guid? AppId, Guid? ActivityId, int? ActivityType, bool IsSearchPeriodId, Guid? PeriodId, bool IsSearchPeriodNum, int? PeriodNum, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, PageInfo pageInfo);
    }
}
