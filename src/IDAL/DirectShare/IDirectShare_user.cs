/*
 * Contract linking a directed share to users by string ID. Links can be removed all at once per
 * share with DeleteByDirectId, or one user at a time with DeleteUser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.DirectShare
{
    /// <summary>
    /// 定向共享用户数据访问
    /// </summary>
    public interface IDirectShare_user
    {
        bool Exists(Guid directId, string userId);
        bool Add(Guid directId, List<string> userIds);
        int DeleteByDirectId(Guid directId);
        DataTable Search(Guid? ID, string Username, PageInfo pageInfo);
        DataTable GetDirectContent(Guid directId);
        bool DeleteUser(Guid directId, string sUsername);
    }
}
