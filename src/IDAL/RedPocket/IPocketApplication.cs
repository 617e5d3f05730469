/*
 * Declares storage for red packet applications keyed by Guid, with a typed search and a DataTable
 * search whose filter lists differ.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.RedPocket
{
    /// <summary>
    /// 红包活动申请数据访问
    /// </summary>
    public interface IPocketApplication
    {
        bool Exists(Guid ID);
        bool Add(Model.RedPocket.PocketApplication model);
        bool Update(Model.RedPocket.PocketApplication model);
        bool Delete(Guid ID);
        /// <summary>
        /// T must derive from PocketApplication and have a parameterless constructor; arguments
        /// must follow the signature's order exactly.
        /// </summary>
        T[] Search<T>(Guid? ID, string Name, string ApplyUsername, string ApplyName, string Company, bool IsSearchReason, string Reason, int? DeleteSign, string Creator, bool IsSearchAddTime, DateTime? AddTime, bool IsSearchEndTime, DateTime? EndTime, int? IsRelateActivity, DateTime? StartTime, bool IsSearchPeopleStartTime, DateTime? PeopleStartTime, bool IsSearchPeopleEndTime, DateTime? PeopleEndTime, bool IsSearchisPass, int? isPass, PageInfo pageInfo) where T : Model.RedPocket.PocketApplication, new();
        /// <summary>
        /// Lacks the PeopleStartTime, PeopleEndTime and isPass filters that Search has, so those
        /// cannot narrow this result.
        /// </summary>
        DataTable GetList(Guid? ID, string Name, string ApplyUsername, string ApplyName, string Company, bool IsSearchReason, string Reason, int? DeleteSign, string Creator, bool IsSearchAddTime, DateTime? AddTime, bool IsSearchEndTime, DateTime? EndTime, int? IsRelateActivity, DateTime? StartTime, PageInfo pageInfo);
    }
}
