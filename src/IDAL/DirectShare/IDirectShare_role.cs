/*
 * Contract linking a directed share to roles identified by int IDs. It supports existence checks,
 * a bulk add, update, removal of all links for a share, search and content reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.DirectShare
{
    /// <summary>
    /// 定向共享角色数据访问
    /// </summary>
    public interface IDirectShare_role
    {
        bool Exists(Guid directId, int roleId);
        bool Add(Guid directId, List<int> roleIds);
        bool Update(Model.DirectShare.DirectShare_role model);
        int DeleteByDirectId(Guid directId);
        DataTable Search(Guid? ID, int? RoleID, PageInfo pageInfo);
        DataTable GetDirectContent(Guid directId);
    }
}
