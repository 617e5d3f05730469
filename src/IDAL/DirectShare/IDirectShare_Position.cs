/*
 * Contract linking a directed share to positions by GUID. It has an existence check, a bulk add,
 * removal of all links for a share and a content read.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace TortaVia.NetTrmp.Common.IDAL.DirectShare
{
    /// <summary>
    /// 定向共享岗位数据访问
    /// </summary>
    public interface IDirectShare_Position
    {
        bool Exists(Guid directId, Guid positionId);
        bool Add(Guid directId, List<Guid> positionIds);
        int DeleteByDirectId(Guid directId);
        DataTable GetDirectContent(Guid directId);
    }
}
