/*
 * Contract for job levels keyed by a GUID, searchable by name, active flag, company, creator,
 * creation time and delete sign. GetList takes only a name. DataAccess looks this interface up as
 * DAL.JobLevel, ignoring its JobLevel sub-namespace.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.JobLevel
{
    /// <summary>
    /// 岗位数据访问接口
    /// </summary>
    public interface IJobLevel
    {
        bool Exists(Guid ID);
        bool Add(Model.JobLevel.JobLevel model);
        bool Update(Model.JobLevel.JobLevel model);
        bool Delete(Guid ID);
        List<T> Search<T>(Guid? ID, string LevelName, int? IsActive, string CompanyId, string Creator, DateTime? CreateTime,
            int? DeleteSign, PageInfo pageInfo) where T : Model.JobLevel.JobLevel, new();
        DataTable GetList(string name, PageInfo pageInfo);
    }
}
