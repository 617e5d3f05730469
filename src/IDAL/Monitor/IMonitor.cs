/*
 * Declares storage for proctoring rules: add, update, delete and a paged generic search that
 * returns the caller's Monitor subtype.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.Monitor
{
    /// <summary>
    /// 监考规则数据访问接口
    /// </summary>
    public interface IMonitor
    {
        bool Add(Model.Monitor.Monitor model);
        bool Update(Model.Monitor.Monitor model);
        /// <summary>
        /// Delete takes a project id, not a MonitorID.
        /// </summary>
        bool Delete(Guid ProjID);
        List<T> Search<T>(Guid? MonitorID, Guid? ProjID, string Username, Guid? Directional, int? ModelID, int? DelSign,
            string Creator, DateTime? AddTime, string Editor, DateTime? UpdateTime, PageInfo pageInfo) where T : Model.Monitor.Monitor, new();
    }
}
