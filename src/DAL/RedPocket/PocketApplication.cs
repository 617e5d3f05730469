/*
 * Data access for the PocketApplication table, keyed by ID. Where builds the filter that both
 * queries share. Search adds the PeopleStartTime, PeopleEndTime and isPass conditions on top of it
 * and returns typed models through Db.Search. GetList returns the base filter's rows as a
 * DataTable. Both sort by AddTime descending, so for the same shared criteria they list rows in
 * the same order.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 红包活动申请数据访问类
    /// </summary>
    public class PocketApplication : KeyedTable<Model.RedPocket.PocketApplication, Guid>, IPocketApplication
    {
        public PocketApplication() : base("ID")
        {
        }

        public T[] Search<T>(Guid? ID, string Name, string ApplyUsername, string ApplyName, string Company, bool IsSearchReason, string Reason, int? DeleteSign, string Creator, bool IsSearchAddTime, DateTime? AddTime, bool IsSearchEndTime, DateTime? EndTime, int? IsRelateActivity, DateTime? StartTime, bool IsSearchPeopleStartTime, DateTime? PeopleStartTime, bool IsSearchPeopleEndTime, DateTime? PeopleEndTime, bool IsSearchisPass, int? isPass, PageInfo pageInfo) where T : Model.RedPocket.PocketApplication, new()
        {
            // The filter calls chain, so Where's result can be extended; the three extra
            // conditions apply only here, and GetList cannot filter on them.
            var filter = Where(ID, Name, ApplyUsername, ApplyName, Company, IsSearchReason, Reason, DeleteSign, Creator, IsSearchAddTime, AddTime, IsSearchEndTime, EndTime, IsRelateActivity, StartTime)
                .Flag(IsSearchPeopleStartTime, "PeopleStartTime", PeopleStartTime).Flag(IsSearchPeopleEndTime, "PeopleEndTime", PeopleEndTime)
                .Flag(IsSearchisPass, "isPass", isPass);
            // Unlike the sibling classes, this calls Db.Search<T> directly instead of mapping the
            // DataTable from GetList.
            return Db.Search<T>("PocketApplication", filter, pageInfo, "AddTime desc").ToArray();
        }

        public DataTable GetList(Guid? ID, string Name, string ApplyUsername, string ApplyName, string Company, bool IsSearchReason, string Reason, int? DeleteSign, string Creator, bool IsSearchAddTime, DateTime? AddTime, bool IsSearchEndTime, DateTime? EndTime, int? IsRelateActivity, DateTime? StartTime, PageInfo pageInfo)
        {
            var filter = Where(ID, Name, ApplyUsername, ApplyName, Company, IsSearchReason, Reason, DeleteSign, Creator, IsSearchAddTime, AddTime, IsSearchEndTime, EndTime, IsRelateActivity, StartTime);
            // Same table and order as Search, but without the three extra conditions.
            return Db.Select("PocketApplication", filter, pageInfo, "AddTime desc");
        }

        /// <summary>
        /// Holds the twelve column conditions that both queries share, so a change here alters both
        /// Search and GetList.
        /// </summary>
        private static Filter Where(Guid? ID, string Name, string ApplyUsername, string ApplyName, string Company, bool IsSearchReason, string Reason, int? DeleteSign, string Creator, bool IsSearchAddTime, DateTime? AddTime, bool IsSearchEndTime, DateTime? EndTime, int? IsRelateActivity, DateTime? StartTime)
        {
            // Reason, AddTime and EndTime go through Flag with their IsSearch switches; StartTime,
            // unlike EndTime, uses Eq and has no switch.
            return new Filter().Eq("ID", ID).Eq("Name", Name).Eq("ApplyUsername", ApplyUsername).Eq("ApplyName", ApplyName)
                .Eq("Company", Company).Flag(IsSearchReason, "Reason", Reason).Eq("DeleteSign", DeleteSign).Eq("Creator", Creator)
                .Flag(IsSearchAddTime, "AddTime", AddTime).Flag(IsSearchEndTime, "EndTime", EndTime)
                .Eq("IsRelateActivity", IsRelateActivity).Eq("StartTime", StartTime);
        }
    }
}
