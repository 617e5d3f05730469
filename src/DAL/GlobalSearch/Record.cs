/*
 * Data access for users' search history. Exists and Delete share a key filter built from RecordID,
 * UserName, SearchText and CreatTime, while Update matches RecordID alone. GetList filters and
 * pages the rows, Search maps them to typed models, and GetListRecently returns a user's newest
 * undeleted entries.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.GlobalSearch;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 用户搜索记录数据访问类
    /// </summary>
    public class Record : IRecord
    {
        public bool Exists(Guid RecordID, string UserName, string SearchText, DateTime? CreatTime)
        {
            var filter = Key(RecordID, UserName, SearchText, CreatTime);
            return Db.Scalar("select exists(select 1 from Record" + filter.WhereClause + ")", filter.Parameters) is true;
        }

        public bool Add(Model.GlobalSearch.Record model)
        {
            return Db.Insert("Record", model);
        }

        public bool Update(Model.GlobalSearch.Record model)
        {
            // Matches on RecordID only, unlike Exists and Delete.
            return Db.Update("Record", model, "RecordID");
        }

        public bool Delete(Guid RecordID, string UserName, string SearchText, DateTime? CreatTime)
        {
            return Db.Delete("Record", Key(RecordID, UserName, SearchText, CreatTime));
        }

        public T[] Search<T>(Guid? RecordID, string UserName, string RelaName, string CompnayID, bool IsSearchSearchText, string SearchText, DateTime? CreatTime, int? DelSign, PageInfo pageInfo) where T : Model.GlobalSearch.Record, new()
        {
            // Wraps GetList, so the filters and paging are identical.
            return Db.ToList<T>(GetList(RecordID, UserName, RelaName, CompnayID, IsSearchSearchText, SearchText, CreatTime, DelSign, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? RecordID, string UserName, string RelaName, string CompnayID, bool IsSearchSearchText, string SearchText, DateTime? CreatTime, int? DelSign, PageInfo pageInfo)
        {
            // Only SearchText has an IsSearch flag; every other argument goes to Eq directly.
            var filter = new Filter().Eq("RecordID", RecordID).Eq("UserName", UserName).Eq("RelaName", RelaName).Eq("CompnayID", CompnayID)
                .Flag(IsSearchSearchText, "SearchText", SearchText).Eq("CreatTime", CreatTime).Eq("DelSign", DelSign);
            return Db.Select("Record", filter, pageInfo);
        }

        /// <summary>
        /// 用户最近的 top 条未删除搜索记录
        /// </summary>
        public DataTable GetListRecently(string userName, int top)
        {
            // top is bound as the LIMIT parameter, so 0 returns no rows.
            return Db.Query("select * from Record where UserName = @p0 and DelSign = 0 order by CreatTime desc limit @p1", userName, top);
        }

        /// <summary>
        /// Shared by Exists and Delete so both match rows in the same way.
        /// </summary>
        private static Filter Key(Guid RecordID, string UserName, string SearchText, DateTime? CreatTime)
        {
            return new Filter().Eq("RecordID", RecordID).Eq("UserName", UserName).Eq("SearchText", SearchText).Eq("CreatTime", CreatTime);
        }
    }
}
