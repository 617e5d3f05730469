/*
 * Declares storage for red packet passwords keyed by Guid, with two searches that take identical
 * filters: one returns typed arrays, the other a DataTable.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.RedPocket
{
    /// <summary>
    /// 红包口令数据访问
    /// </summary>
    public interface IApplyPassword
    {
        bool Exists(Guid ID);
        bool Add(Model.RedPocket.ApplyPassword model);
        bool Update(Model.RedPocket.ApplyPassword model);
        bool Delete(Guid ID);
        /// <summary>
        /// T needs a parameterless constructor and must derive from ApplyPassword.
        /// </summary>
        T[] Search<T>(Guid? AppID, Guid? ID, string Password, DateTime? CreateTime, string Creator, bool IsSearchPassUsername, string PassUsername, PageInfo pageInfo) where T : Model.RedPocket.ApplyPassword, new();
        DataTable GetList(Guid? AppID, Guid? ID, string Password, DateTime? CreateTime, string Creator, bool IsSearchPassUsername, string PassUsername, PageInfo pageInfo);
    }
}
