/*
 * Data access for per-company search keyword statistics. Exists and Delete match KeyID and KeyName
 * together, while Update matches KeyID alone. GetList filters and pages the rows, Search maps them
 * to typed models, and GetListRecently reads a company's newest keywords.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.GlobalSearch;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 单位搜索关键字统计数据访问类
    /// </summary>
    public class KeyRecord : IKeyRecord
    {
        public bool Exists(Guid KeyID, string KeyName)
        {
            var filter = new Filter().Eq("KeyID", KeyID).Eq("KeyName", KeyName);
            // The pattern match turns anything but a boolean true, null included, into false.
            return Db.Scalar("select exists(select 1 from KeyRecord" + filter.WhereClause + ")", filter.Parameters) is true;
        }

        public bool Add(Model.GlobalSearch.KeyRecord model)
        {
            return Db.Insert("KeyRecord", model);
        }

        public bool Update(Model.GlobalSearch.KeyRecord model)
        {
            return Db.Update("KeyRecord", model, "KeyID");
        }

        public bool Delete(Guid KeyID, string KeyName)
        {
            return Db.Delete("KeyRecord", new Filter().Eq("KeyID", KeyID).Eq("KeyName", KeyName));
        }

        public T[] Search<T>(Guid? KeyID, string CompanyID, bool IsSearchKeyName, string KeyName, bool IsSearchCount, int? Count, DateTime? CreatTime, int? DelSign, PageInfo pageInfo) where T : Model.GlobalSearch.KeyRecord, new()
        {
            return Db.ToList<T>(GetList(KeyID, CompanyID, IsSearchKeyName, KeyName, IsSearchCount, Count, CreatTime, DelSign, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? KeyID, string CompanyID, bool IsSearchKeyName, string KeyName, bool IsSearchCount, int? Count, DateTime? CreatTime, int? DelSign, PageInfo pageInfo)
        {
            // Only KeyName and Count depend on their flags; the other arguments go to Eq directly.
            var filter = new Filter().Eq("KeyID", KeyID).Eq("CompanyID", CompanyID).Flag(IsSearchKeyName, "KeyName", KeyName)
                .Flag(IsSearchCount, "Count", Count).Eq("CreatTime", CreatTime).Eq("DelSign", DelSign);
            // No sort order is passed here, unlike GetListRecently.
            return Db.Select("KeyRecord", filter, pageInfo);
        }

        /// <summary>
        /// 单位最近的 top 个未删除关键字
        /// </summary>
        public DataTable GetListRecently(string companyID, int top)
        {
            // top is bound as the LIMIT parameter, so 0 returns no rows; CreatTime descending
            // makes the kept rows the newest.
            return Db.Query("select * from KeyRecord where CompanyID = @p0 and DelSign = 0 order by CreatTime desc limit @p1", companyID, top);
        }
    }
}
