/*
 * Contract linking a directed share to tags. A single link or a list of tag GUIDs can be added,
 * and a single link is deleted by its own ID. Search returns a typed list, not a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.DirectShare
{
    /// <summary>
    /// 定向共享标签数据访问
    /// </summary>
    public interface IDirectshareTag
    {
        bool Add(Model.DirectShare.DirectShare_Tag model);
        bool Add(Guid directShareId, List<Guid> tagIds);
        bool Update(Model.DirectShare.DirectShare_Tag model);
        bool Delete(Guid ID);
        List<T> Search<T>(Guid? ID, Guid? TagId, PageInfo pageInfo) where T : Model.DirectShare.DirectShare_Tag, new();
        DataTable GetDirectContent(Guid directId);
    }
}
