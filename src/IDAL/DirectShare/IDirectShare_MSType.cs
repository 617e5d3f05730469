/*
 * Contract linking a directed share to personnel types by GUID. It offers an existence check, a
 * bulk add for one share, update, search and a content read. DeleteByDirectId drops every link of
 * a share at once and returns an int.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.DirectShare
{
    /// <summary>
    /// 定向共享人员类型数据访问
    /// </summary>
    public interface IDirectShare_MSType
    {
        bool Exists(Guid directId, Guid msId);
        bool Add(Guid directId, List<Guid> msIds);
        bool Update(Model.DirectShare.DirectShare_MSType model);
        int DeleteByDirectId(Guid directId);
        DataTable Search(Guid? ID, Guid? MSId, PageInfo pageInfo);
        DataTable GetDirectContent(Guid directId);
    }
}
