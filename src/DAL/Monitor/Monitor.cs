/*
 * Data access for proctoring rules: insert, update by MonitorID, delete by exam project, and a
 * typed, paged search on equality filters.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL.Monitor;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 监考规则数据访问类
    /// </summary>
    public class Monitor : IMonitor
    {
        public bool Add(Model.Monitor.Monitor model)
        {
            return Db.Insert("Monitor", model);
        }

        public bool Update(Model.Monitor.Monitor model)
        {
            return Db.Update("Monitor", model, "MonitorID");
        }

        /// <summary>
        /// 删除该考试项目的监考规则
        /// </summary>
        public bool Delete(Guid ProjID)
        {
            // Matches on ProjID, not MonitorID, so every rule of the project is removed; true only
            // if at least one row was.
            return Db.Execute("delete from Monitor where ProjID = @p0", ProjID) > 0;
        }

        public List<T> Search<T>(Guid? MonitorID, Guid? ProjID, string Username, Guid? Directional, int? ModelID, int? DelSign,
            string Creator, DateTime? AddTime, string Editor, DateTime? UpdateTime, PageInfo pageInfo) where T : Model.Monitor.Monitor, new()
        {
            // There are no IsSearch flags here: every argument goes straight to Eq.
            var filter = new Filter().Eq("MonitorID", MonitorID).Eq("ProjID", ProjID).Eq("Username", Username).Eq("Directional", Directional)
                .Eq("ModelID", ModelID).Eq("DelSign", DelSign).Eq("Creator", Creator).Eq("AddTime", AddTime).Eq("Editor", Editor).Eq("UpdateTime", UpdateTime);
            return Db.Search<T>("Monitor", filter, pageInfo);
        }
    }
}
