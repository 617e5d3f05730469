/*
 * Contract linking a directed share to companies identified by string IDs. It supports existence
 * checks, a bulk add, update, removal of all links for a share, search and content reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.DirectShare
{
    /// <summary>
    /// 定向共享单位数据访问
    /// </summary>
    public interface IDirectShare_com
    {
        bool Exists(Guid directId, string companyId);
        bool Add(Guid directId, List<string> companyIds);
        bool Update(Model.DirectShare.DirectShare_com model);
        int DeleteByDirectId(Guid directId);
        DataTable Search(Guid? ID, string Company, PageInfo pageInfo);
        DataTable GetDirectContent(Guid directId);
    }
}
