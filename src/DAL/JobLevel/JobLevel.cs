/*
 * Data access for job positions: single-row operations come from the base keyed on ID, Search
 * returns typed rows, and GetList returns a page of undeleted positions. Both listings sort by
 * name and then by ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.JobLevel;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 岗位数据访问类
    /// </summary>
    public class JobLevel : KeyedTable<Model.JobLevel.JobLevel, Guid>, IJobLevel
    {
        public JobLevel() : base("ID")
        {
        }

        public List<T> Search<T>(Guid? ID, string LevelName, int? IsActive, string CompanyId, string Creator, DateTime? CreateTime,
            int? DeleteSign, PageInfo pageInfo) where T : Model.JobLevel.JobLevel, new()
        {
            var filter = new Filter().Eq("ID", ID).Eq("LevelName", LevelName).Eq("IsActive", IsActive).Eq("CompanyId", CompanyId)
                .Eq("Creator", Creator).Eq("CreateTime", CreateTime).Eq("DeleteSign", DeleteSign);
            // ID as the second sort key fixes the order among positions with equal names, so pages
            // stay stable.
            return Db.Search<T>("JobLevel", filter, pageInfo, "LevelName, ID");
        }

        /// <summary>
        /// 未删除的岗位，name 非空时按名称包含过滤
        /// </summary>
        public DataTable GetList(string name, PageInfo pageInfo)
        {
            // coalesce treats a null DeleteSign as not deleted.
            var filter = new Filter().Raw("coalesce(DeleteSign, 0) = 0").Contains(name, "LevelName");
            return Db.Select("JobLevel", filter, pageInfo, "LevelName, ID");
        }
    }
}
